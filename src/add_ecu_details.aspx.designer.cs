namespace GarviVan
{
    public partial class add_ecu_details
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual;

        protected global::System.Web.UI.WebControls.TextBox txt_ecu;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl option;

        protected global::System.Web.UI.WebControls.FileUpload FileUploadProduct;

        protected global::System.Web.UI.WebControls.Button btnAddDataset;
    }
}
