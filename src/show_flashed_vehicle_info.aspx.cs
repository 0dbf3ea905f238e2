/*
 * Shows the flashing status of vehicles in a paged grid, open only to sessions whose role is Admin
 * or Service. BindGrid runs on every request, postbacks included. It shows the full status list
 * when the search box is blank and the entry for one VIN otherwise. The text-changed handler
 * always queries by VIN and rebinds.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Policy;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GarviVan
{
    public class show_flashed_vehicle_info : System.Web.UI.Page
    {
        protected TextBox txtSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect(url) ends the response, so a session without an id never reaches
            // the role check.
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            // Only the two listed role values pass; any other role stores a message for the login
            // page to show and redirects there.
            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Service")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            // Bind the GridView with data when the page loads
            BindGrid();
        }
        /// <summary>
        /// Page_Load has already bound once on this postback; binding again after setting PageIndex
        /// shows the requested page.
        /// </summary>
        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            BindGrid();

        }
        /// <summary>
        /// Each call opens a new connection through Fill, and the trimmed search box picks the
        /// procedure: blank gives all rows, otherwise one VIN.
        /// </summary>
        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                // Check if search text is null or empty
                if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
                {
                    using (SqlCommand cmd = new SqlCommand("BelteroGetFlashingStatus", con))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter())
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            adapter.SelectCommand = cmd;
                            using (DataTable dt = new DataTable())
                            {
                                adapter.Fill(dt);
                                this.GridView1.DataSource = dt;
                                this.GridView1.DataBind();
                            }
                        }
                    }
                }
                else
                {
                    // The VIN is sent trimmed, so surrounding spaces typed into the box do not
                    // affect the match.
                    using (SqlCommand cmd = new SqlCommand("BelteroGetFlashingStatusByVin", con))
                    {
                        cmd.Parameters.AddWithValue("@VinNumber", txtSearch.Text.Trim());
                        using (SqlDataAdapter adapter = new SqlDataAdapter())
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            adapter.SelectCommand = cmd;
                            using (DataTable dt = new DataTable())
                            {
                                adapter.Fill(dt);
                                this.GridView1.DataSource = dt;
                                this.GridView1.DataBind();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Always queries by VIN, even for a blank box, where it sends an empty string.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("BelteroGetFlashingStatusByVin", con))
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@VinNumber", txtSearch.Text.Trim());
                        cmd.Connection = con;
                        adapter.SelectCommand = cmd;
                        using (DataTable dt = new DataTable())
                        {
                            adapter.Fill(dt);
                            this.GridView1.DataSource = dt;
                            this.GridView1.DataBind();
                        }
                    }
                }
            }
        }
       


    }
}
