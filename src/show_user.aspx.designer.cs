namespace GarviVan
{
    public partial class show_user
    {
        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
