namespace GarviVan
{
    public partial class show_workshop
    {
        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.Calendar datepicker1;

        protected global::System.Web.UI.WebControls.Calendar datepicker2;

        protected global::System.Web.UI.WebControls.TextBox txtdtp1;

        protected global::System.Web.UI.WebControls.LinkButton lnkpickdate1;

        protected global::System.Web.UI.WebControls.TextBox txtdtp2;

        protected global::System.Web.UI.WebControls.LinkButton lnkpickdate2;

        protected global::System.Web.UI.WebControls.Button Button_date_data;

        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
