namespace GarviVan
{
    public partial class add_dataset_details
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual7;

        protected global::System.Web.UI.WebControls.DropDownList SelectEcu;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual2;

        protected global::System.Web.UI.WebControls.TextBox ecu_type;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl manual9;

        protected global::System.Web.UI.WebControls.TextBox stage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl option;

        protected global::System.Web.UI.WebControls.FileUpload FileUploadProduct;

        protected global::System.Web.UI.WebControls.Button btnAddDealer;
    }
}
