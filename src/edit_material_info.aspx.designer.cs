namespace GarviVan
{
    public partial class edit_material_info
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddlToolSerialNo;
        protected global::System.Web.UI.WebControls.TextBox txtWorkshopId;
        protected global::System.Web.UI.WebControls.Button btnUpdateWorkshopId;
        protected global::System.Web.UI.WebControls.TextBox txtWorkshopId1;
        protected global::System.Web.UI.WebControls.Button btnEnter;
        protected global::System.Web.UI.WebControls.CheckBox chkDiagnostics;
        protected global::System.Web.UI.WebControls.CheckBox chkVCI;
        protected global::System.Web.UI.WebControls.CheckBox chkAdjustment;
        protected global::System.Web.UI.WebControls.CheckBox chkFlashing;
        protected global::System.Web.UI.WebControls.Button btnUpdatePermittedActivities;
        protected global::System.Web.UI.WebControls.TextBox txtToolSerialNo;
        protected global::System.Web.UI.WebControls.Button btnEnterSerialNo;
        protected global::System.Web.UI.WebControls.Button btnStatus;
    }
}
