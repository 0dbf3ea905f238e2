/*
 * Lists ECU dataset names from EscanGetEcuDatasetName in a paged grid, only for sessions whose
 * role is Admin or Service. Page_Load sends any other session to the login page and binds the grid
 * on every request, postbacks included, so OnPaging binds a second time with the new page index.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class show_dataset_details : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //Condition Ensure Direct Visitors on this page will get redirect to Login page to submit user Form
            if (Session["id"] == null)
            {
                // Response.Redirect with only a URL ends the response, so the role check does not
                // run for a session without an id.
                Response.Redirect("login.aspx");
            }
            // The role must equal "Admin" or "Service" exactly, with case-sensitive and untrimmed
            // comparison.
            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Service")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");


            }
            //condition ends here
            //this Method belongs to call Bindgrid Method to populate grid when website loads
            this.BindGrid();


        }
        // After 1st Page Successfully Page change comeagain
        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            // The new index has to be set before rebinding, because the DataTable is not kept
            // between requests.
            GridView1.PageIndex = e.NewPageIndex;
            this.BindGrid();
        }
        // this method Will call to populate grid on load
        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                // here is New Procedure
                SqlCommand cmd = new SqlCommand("EscanGetEcuDatasetName", con);
                using (SqlDataAdapter sda = new SqlDataAdapter())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    sda.SelectCommand = cmd;
                    using (DataTable dt = new DataTable())
                    {
                        // Fill opens the closed connection itself and closes it again afterwards.
                        sda.Fill(dt);
                        // here it will populate grid

                        GridView1.DataSource = dt;
                        GridView1.DataBind();
                    }
                }
            }
        }




    }
}
