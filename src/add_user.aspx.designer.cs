namespace GarviVan
{
    public partial class add_user
    {
        protected global::System.Web.UI.WebControls.TextBox name;
        protected global::System.Web.UI.WebControls.TextBox username;
        protected global::System.Web.UI.WebControls.TextBox password;
        protected global::System.Web.UI.WebControls.CustomValidator CustomValidator1;
        protected global::System.Web.UI.HtmlControls.HtmlSelect Select2;
        protected global::System.Web.UI.WebControls.DropDownList Select1;
        protected global::System.Web.UI.WebControls.Button btnAddUSer;
    }
}
