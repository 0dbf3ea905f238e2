/*
 * Lists employee records in a paged, editable grid for any signed-in session. Every view change
 * ends in BindGrid, which rebuilds the grid from a fresh stored-procedure query: first load,
 * paging, entering or leaving edit mode, search, update and delete. BindGrid reads txtSearch on
 * every call, so a non-blank search box keeps the list narrowed to one employee id through paging
 * and edits. Update and delete take the row's key from the grid's DataKeys and the edited values
 * from the row's template text boxes, then rebind.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Security.Policy;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GarviVan
{
    public class show_employee : System.Web.UI.Page
    {
        protected TextBox txtSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lets long values wrap inside their cells instead of widening the table.
            GridView1.Attributes.Add("style", "word-break:break-all; word-wrap:break-word");
            // Session["id"] marks a signed-in user; without it the request goes to the login page,
            // and Response.Redirect(url) ends the response so nothing below runs.
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }

            // The grid binds only on the first request; on postbacks it comes back from view
            // state, and each handler rebinds itself after changing the page or edit index.
            if (!IsPostBack)
            {
                BindGrid();
            }

        }
        /// <summary>
        /// The new index must be set before rebinding, because the grid slices the full DataTable
        /// to that page: with a page size of 10, NewPageIndex 2 shows rows 21 to 30.
        /// </summary>
        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            BindGrid();

        }
        /// <summary>
        /// Picks the list or the by-id procedure from the trimmed search text and binds the result.
        /// The connection is left closed, so Fill opens it and closes it again itself.
        /// </summary>
        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("BelteroGetEmployeeDetails", con))
                {
                    // Trimming makes a whitespace-only box count as empty (full list), and "  42 "
                    // is sent as "42".
                    if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                    {
                        cmd.CommandText = "BelteroGetEmployeeDetailsById";
                        cmd.Parameters.AddWithValue("@EmployeeId", txtSearch.Text.Trim());
                    }
                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        // Set after the CommandText swap, so it applies to whichever procedure was
                        // chosen.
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
        /// Unlike BindGrid, always calls the by-id procedure; a blank box is sent as an empty
        /// string rather than falling back to the full list.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("BelteroGetEmployeeDetailsById", con))
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter())
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@EmployeeId", txtSearch.Text.Trim());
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
        /// Rebinding with EditIndex set renders that row with its edit template, whose text boxes
        /// OnRowUpdating later reads.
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
        /// <summary>
        /// Uses the page-level sqlConnection field; a new page object serves each request, so every
        /// update opens and closes its own connection.
        /// </summary>
        protected void OnRowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            try
            {
                Debug.WriteLine("Test1");
                GridViewRow row = GridView1.Rows[e.RowIndex];
                
                // e.RowIndex is the row's position on the current page, and Values[0] is the first
                // key field the grid stores for that row.
                string EmployeeId = GridView1.DataKeys[e.RowIndex].Values[0].ToString();
                // Each FindControl ID must match a control in the edit template; the employee name
                // comes from the box with ID txtWorkshopName.
                string EmployeeName = (row.FindControl("txtWorkshopName") as TextBox).Text;
                string MobileNumber = (row.FindControl("txtMobileNo") as TextBox).Text;
                string EmailId = (row.FindControl("txtEmailId") as TextBox).Text;
                string Location = (row.FindControl("txtLocation") as TextBox).Text;
                string state = (row.FindControl("txtState") as TextBox).Text;
                string Address = (row.FindControl("txtAddress") as TextBox).Text;
                string country = (row.FindControl("txtCountry") as TextBox).Text;
                SqlCommand cmdUpdate = new SqlCommand("UpdateEmployeeDetails", sqlConnection);
                cmdUpdate.CommandType = System.Data.CommandType.StoredProcedure;
                cmdUpdate.Connection = sqlConnection;

                sqlConnection.Open();
                cmdUpdate.Parameters.AddWithValue("@EmployeeId", EmployeeId);
                cmdUpdate.Parameters.AddWithValue("@EmployeeName", EmployeeName);
                cmdUpdate.Parameters.AddWithValue("@MobileNo", MobileNumber);
                cmdUpdate.Parameters.AddWithValue("@EmailId", EmailId);
                cmdUpdate.Parameters.AddWithValue("@Location", Location);
                cmdUpdate.Parameters.AddWithValue("@Country", country);
                cmdUpdate.Parameters.AddWithValue("@State", state);
                cmdUpdate.Parameters.AddWithValue("@Address", Address);



                cmdUpdate.ExecuteNonQuery();
                sqlConnection.Close();
                Debug.WriteLine("Test11");
                // Resetting to -1 returns every row to read mode before the reload shows the saved
                // values.
                GridView1.EditIndex = -1;
                BindGrid();
                Debug.WriteLine("Test111");
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.Message + ex.ToString());
                // Any failure, such as a missing control or a database error, is logged to debug
                // output and shown as a browser alert. EditIndex is not reset, so the row stays in
                // edit mode.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('Failed, Please try again')", true);
            }
            finally
            {
                // Runs on both paths; closing an already closed connection does nothing, so the
                // second Close after success is harmless.
                sqlConnection.Close();
            }
          
        }

        /// <summary>
        /// To Cancel the Edit operation
        /// Used onClick of Cancel link button in the Grid View
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnRowCancelingEdit(object sender, EventArgs e)
        {
            // Rebinding from the database throws away whatever was typed into the edit boxes.
            GridView1.EditIndex = -1;
            BindGrid();
        }
        /// <summary>
        /// To Delete the particular record from Grid View
        /// Used onClick of Delete link button in Grid View
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnRowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get the Id of the employee to be deleted
            string EmployeeId = GridView1.DataKeys[e.RowIndex].Values[0].ToString();

            // A separate using-scoped connection, so it is disposed even if the delete throws; the
            // grid is reloaded only when the delete succeeds.
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("DeleteEmployeeDetails", con);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@EmployeeId", EmployeeId);
                cmd.Connection = con;
                con.Open();
                cmd.ExecuteNonQuery();
                con.Close();
            } 

            //reload the grid after operation
            BindGrid();
        }

        /// <summary>
        /// Rebinding is enough because BindGrid reads the current search box itself.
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
