namespace GarviVan
{
    public partial class Site1
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_home;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_login;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_dealer;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_employee;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_dtc;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_live_parameter;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_flashed_veh;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl li_material_info;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl logout;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
