namespace GarviVan
{
    public partial class add_workshop
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual;
        protected global::System.Web.UI.WebControls.TextBox code;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual2;
        protected global::System.Web.UI.WebControls.TextBox name;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual4;
        protected global::System.Web.UI.WebControls.TextBox contact;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual5;
        protected global::System.Web.UI.WebControls.TextBox mail;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual7;
        protected global::System.Web.UI.WebControls.TextBox country;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual8;
        protected global::System.Web.UI.WebControls.TextBox state;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual9;
        protected global::System.Web.UI.WebControls.TextBox location;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual10;
        protected global::System.Web.UI.WebControls.TextBox address;
        protected global::System.Web.UI.WebControls.Button btnAddDealer;
    }
}
