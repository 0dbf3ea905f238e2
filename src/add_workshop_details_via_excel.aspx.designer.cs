namespace GarviVan
{
    public partial class add_workshop_details_via_excel
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl option;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton1;
        protected global::System.Web.UI.WebControls.FileUpload FileUploadProduct;
        protected global::System.Web.UI.WebControls.Button btnAddDealer;
    }
}
