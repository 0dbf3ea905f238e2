/*
 * Lists every row of the DTC table in a paged grid for signed-in Admin or Service users, and sends
 * anyone else back to the login page with a permission message stored in the session. Page_Load
 * checks the session, then BindGrid queries and binds on every request; OnPaging changes the page
 * index and binds again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect ends the response, so a visitor without a session id never reaches
            // the role check or the query.
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Service")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            BindGrid();
        }

        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    string s1 = "SELECT USER_ID,DTC_CODES,DAT,USER_NAME,W_CITY,W_STATE,ZONE,IEMINO,LOCATION,MACID,ECUNAME,VIN FROM Escan_DTC_INFO";
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        cmd.CommandText = s1;
                        cmd.Connection = con;
                        sda.SelectCommand = cmd;
                        using (DataTable dt = new DataTable())
                        {
                            // Fill opens and closes the connection itself, so no explicit Open is
                            // needed.
                            sda.Fill(dt);
                            GridView1.DataSource = dt;
                            GridView1.DataBind();
                        }
                    }
                }
            }
        }

        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            this.BindGrid();
        }
    }
}
