/*
 * Lists workshops of type "International" in a paged, editable grid, open only to Admin and Plant
 * roles. Every change of page, edit state, search, update or delete ends in BindGrid. BindGrid
 * either lists workshops by type or, when the search box holds text, fetches one workshop by id.
 * Updates read the row key from DataKeys and the values from the edit template, then write them
 * back through a stored procedure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Policy;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GarviVan
{
    public class show_international_workshop : System.Web.UI.Page
    {
        protected TextBox txtSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect(url) ends the response, so unauthenticated requests never reach
            // the role check.
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            // Any role other than Admin or Plant is sent back to login with a message stored in
            // the session.
            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Plant")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            // Binds only on first load; postbacks restore the grid from view state, and handlers
            // rebind after their changes.
            if (!IsPostBack)
            {
                BindGrid();
            }

        }
        /// <summary>
        /// The index is set first so the rebind slices the fresh DataTable to the requested page.
        /// </summary>
        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            BindGrid();

        }
        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("EscanGetWorkshopDetailsByType", con))
                {
                    cmd.Parameters.AddWithValue("@Type", "International");
                    if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                    {
                        cmd.CommandText = "EscanGetWorkshopDetails";
                        // Clearing removes the @Type parameter added above, which the by-id
                        // procedure is not given.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@WorkshopId", txtSearch.Text.Trim());
                    }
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
        /// <summary>
        /// Always fetches by id, sending an empty string when the box is blank, and does not apply
        /// the International type filter.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("EscanGetWorkshopDetails", con))
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@WorkshopId", txtSearch.Text.Trim());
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


        protected void Button_date_data_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Rebinding with EditIndex set renders the row's edit template, which OnRowUpdating reads.
        /// </summary>
        protected void OnRowEditing(object sender, GridViewEditEventArgs e)
        {
            GridView1.EditIndex = e.NewEditIndex;

            BindGrid();
        }


        /// <summary>
        /// To Modify the relevant records based on primary key value
        /// Used onClick of Update link button in the Grid View
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
     
        private SqlConnection sqlConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        private bool chk_Pass = false;
        /// <summary>
        /// Builds all nine parameters before opening the connection, so a missing control fails
        /// before any database work.
        /// </summary>
        protected void OnRowUpdating(object sender, GridViewUpdateEventArgs e)
        {

            GridViewRow row = GridView1.Rows[e.RowIndex];

            // Values[0] is the first key field stored for the row at this index on the current
            // page.
            string WorkshopId = GridView1.DataKeys[e.RowIndex].Values[0].ToString();
            string WorkshopName = (row.FindControl("txtWorkshopName") as TextBox).Text;
            string MobileNumber = (row.FindControl("txtMobileNo") as TextBox).Text;
            string EmailId = (row.FindControl("txtEmailId") as TextBox).Text;
            string Location = (row.FindControl("txtLocation") as TextBox).Text;
            // Zone is read from a Label, not a text box, so it is resent unchanged rather than
            // edited.
            string Zone = (row.FindControl("lblZone") as Label).Text;
            string state = (row.FindControl("txtState") as TextBox).Text;
            string Address = (row.FindControl("txtAddress") as TextBox).Text;
            string country = (row.FindControl("txtCountry") as TextBox).Text;
            SqlCommand cmdUpdate = new SqlCommand("UpdateWorkshopDetails", sqlConnection);
            cmdUpdate.CommandType = System.Data.CommandType.StoredProcedure;
            cmdUpdate.Parameters.AddWithValue("@WorkshopId", WorkshopId);
            cmdUpdate.Parameters.AddWithValue("@WorkshopName", WorkshopName);
            cmdUpdate.Parameters.AddWithValue("@MobileNo", MobileNumber);
            cmdUpdate.Parameters.AddWithValue("@EmailId", EmailId);
            cmdUpdate.Parameters.AddWithValue("@Location", Location);
            cmdUpdate.Parameters.AddWithValue("@Country", country);
            cmdUpdate.Parameters.AddWithValue("@Zone", Zone);
            cmdUpdate.Parameters.AddWithValue("@State", state);
            cmdUpdate.Parameters.AddWithValue("@Address", Address);
           
          
            cmdUpdate.Connection = sqlConnection;

            // There is no catch, so a database error propagates after finally closes the
            // connection. The lines that leave edit mode and rebind then do not run.
            try
            {
                sqlConnection.Open();
                cmdUpdate.ExecuteNonQuery();
            }
            finally
            {
                sqlConnection.Close();
            }

            // Runs only after a successful update; resetting to -1 returns all rows to read mode
            // before the reload.
            GridView1.EditIndex = -1;
            BindGrid();
        }

        /// <summary>
        /// To Cancel the Edit operation
        /// Used onClick of Cancel link button in the Grid View
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnRowCancelingEdit(object sender, EventArgs e)
        {
            // Rebinding from the database discards values typed into the edit boxes.
            GridView1.EditIndex = -1;
            BindGrid();
        }
        /// <summary>
        /// To Delete the particular record from Grid View
        /// Used onClick of Delete link button in Grid View
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        ///
        protected void OnRowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get the Id of the workshop to be deleted
            string WorkshopId = GridView1.DataKeys[e.RowIndex].Values[0].ToString();

            // The using block disposes the connection even if the delete throws, and in that case
            // the grid is not reloaded.
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("DeleteWorkshopDetails", con);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WorkshopId", WorkshopId);
                cmd.Connection = con;
                con.Open();
                cmd.ExecuteNonQuery();
                con.Close();
            } 

            //reload the grid after operation
            BindGrid();
        }

        /// <summary>
        /// BindGrid reads the search box itself, so a rebind applies the current search.
        /// </summary>
        protected void Search(object sender, EventArgs e)
        {
            BindGrid();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }
    }
}
