namespace GarviVan
{
    public partial class show_dataset_details
    {
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
