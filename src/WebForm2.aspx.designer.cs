namespace GarviVan
{
    public partial class WebForm2
    {
        protected global::System.Web.UI.WebControls.TextBox username;

        protected global::System.Web.UI.WebControls.TextBox password;

        protected global::System.Web.UI.WebControls.Button btnLogin1;
    }
}
