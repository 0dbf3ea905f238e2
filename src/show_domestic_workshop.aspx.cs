/*
 * Lists workshops of type Domestic and lets Admin or Plant sessions search by workshop id and edit
 * or delete rows in the grid. BindGrid is the only place the grid's data comes from: with an empty
 * search box it calls EscanGetWorkshopDetailsByType with @Type "Domestic", and otherwise
 * EscanGetWorkshopDetails with the typed id. Every edit, update, cancel, delete, paging and search
 * handler changes the grid's state and then calls BindGrid. The page binds only on its first load,
 * so on postbacks the grid shows its previous rows until a handler rebinds.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Security;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class show_domestic_workshop : System.Web.UI.Page
    {
        /// <summary>
        /// This shared connection is used only by OnRowUpdating; the other handlers create their
        /// own.
        /// </summary>
        SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        bool chk_Pass = false;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            // The role is trimmed before the comparison, so a stored value with spaces around
            // "Admin" or "Plant" passes here.
            if (Session["role"].ToString().Trim() != "Admin" && Session["role"].ToString().Trim() != "Plant")
            {
                Debug.WriteLine("Role:" + Session["role"].ToString().Trim());
                Debug.WriteLine("Role:Admin");
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            if (!IsPostBack)
            {
                // Binding happens only on the first load; on postbacks each event handler calls
                // BindGrid itself.
                this.BindGrid();
            }

        }
        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            this.BindGrid();
        }
        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("EscanGetWorkshopDetailsByType", con))
                {
                    cmd.Parameters.AddWithValue("@Type", "Domestic");
                    if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                    {
                        // With a search term, the procedure name is swapped and the parameters are
                        // cleared so that @Type is not sent. Searching for "W12" runs
                        // EscanGetWorkshopDetails with @WorkshopId "W12", and this code does not
                        // limit the result to Domestic workshops.
                        cmd.CommandText = "EscanGetWorkshopDetails";
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@WorkshopId", txtSearch.Text.Trim());
                    }
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        // The command type is set after the procedure is chosen, so it applies to
                        // either procedure.
                        cmd.CommandType = CommandType.StoredProcedure;
                        sda.SelectCommand = cmd;
                        using (DataTable dt = new DataTable())
                        {
                            sda.Fill(dt);

                            GridView1.DataSource = dt;
                            GridView1.DataBind();
                        }
                    }
                }
            }
        }

        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("EscanGetWorkshopDetails", con))
                {

                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // Runs the same query as BindGrid's search branch and binds the result
                        // directly.
                        cmd.Parameters.AddWithValue("@WorkshopId", txtSearch.Text.Trim());
                        cmd.Connection = con;
                        sda.SelectCommand = cmd;
                        using (DataTable dt = new DataTable())
                        {
                            sda.Fill(dt);

                            GridView1.DataSource = dt;
                            GridView1.DataBind();
                        }
                    }
                }
            }
        }

        protected void Button_date_data_Click(object sender, EventArgs e)
        {

        }
        protected void OnRowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex marks which row is rendered for editing; it takes effect only when
            // the grid is rebound.
            GridView1.EditIndex = e.NewEditIndex;
            this.BindGrid();
        }
        protected void OnRowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = GridView1.Rows[e.RowIndex];
            // The row's first data key is used as the workshop id.
            string srno = GridView1.DataKeys[e.RowIndex].Values[0].ToString();
            // Each FindControl result is cast to TextBox and read at once, so the edit row must
            // contain all of these ids. Country is read from a Label, so it is sent back
            // unchanged.
            string name = (row.FindControl("txtWorkshopName") as TextBox).Text;
            string mobileno = (row.FindControl("txtMobileNo") as TextBox).Text;
            string email = (row.FindControl("txtEmailId") as TextBox).Text;
            string location = (row.FindControl("txtLocation") as TextBox).Text;
            string zone = (row.FindControl("txtZone") as TextBox).Text;
            string state = (row.FindControl("txtState") as TextBox).Text;
            string address = (row.FindControl("txtAddress") as TextBox).Text;
            string country = (row.FindControl("lblCountry") as Label).Text;

            // Uses the shared connection field. There is no catch block, so a database error
            // propagates after finally closes the connection.
            SqlCommand cmd = new SqlCommand("UpdateWorkshopDetails", sqlConnection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@WorkshopId", srno);
            cmd.Parameters.AddWithValue("@WorkshopName", name);
            cmd.Parameters.AddWithValue("@MobileNo", mobileno);
            cmd.Parameters.AddWithValue("@EmailId", email);
            cmd.Parameters.AddWithValue("@Location", location);
            cmd.Parameters.AddWithValue("@Country", country);
            cmd.Parameters.AddWithValue("@Zone", zone);
            cmd.Parameters.AddWithValue("@State", state);
            cmd.Parameters.AddWithValue("@Address", address);
            cmd.Connection = sqlConnection;
            try
            {
                sqlConnection.Open();
                cmd.ExecuteNonQuery();
            }
            finally
            {
                sqlConnection.Close();
            }
            // An EditIndex of -1 leaves edit mode, and the rebind shows the saved values.
            GridView1.EditIndex = -1;
            this.BindGrid();
        }

        protected void OnRowCancelingEdit(object sender, EventArgs e)
        {
            GridView1.EditIndex = -1;
            this.BindGrid();
        }

        protected void OnRowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The workshop id comes from the row's first data key, as in OnRowUpdating.
            string id = GridView1.DataKeys[e.RowIndex].Values[0].ToString();
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("DeleteWorkshopDetails", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WorkshopId", id);
                cmd.Connection = con;
                // There is no catch here, so a failed delete propagates and the grid is not
                // rebound.
                con.Open();
                cmd.ExecuteNonQuery();
                con.Close();
            }
            this.BindGrid();
        }

        protected void Search(object sender, EventArgs e)
        {
            // BindGrid reads txtSearch itself, so this handler needs no arguments.
            this.BindGrid();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
    }
}
