namespace GarviVan
{
    public partial class add_domestic_workshop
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

        protected global::System.Web.UI.WebControls.DropDownList Select2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual8;

        protected global::System.Web.UI.WebControls.DropDownList state1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual6;

        protected global::System.Web.UI.WebControls.DropDownList city;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual10;

        protected global::System.Web.UI.WebControls.TextBox address;

        protected global::System.Web.UI.WebControls.Button btnAddWorkshop;
    }
}
