/*
 * Admin-only page for viewing, searching, editing and deleting login users in a grid backed by
 * stored procedures. BindGrid loads all users, or only matching ones when the search box has text.
 * The paging, edit, cancel, update, delete and search handlers change the grid state and then call
 * it again. When a row enters edit mode, OnRowDataBound fills its role list from the login_role
 * table and preselects the row's role. A custom validator checks the new password and records a
 * failure in chk_Pass, which OnRowUpdating reads before saving.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class show_user : System.Web.UI.Page
    {
        /// <summary>
        /// Set by UserCustomValidate and read by OnRowUpdating within the same request. Each new
        /// page instance starts it at false, so an update proceeds if the validator has not run.
        /// </summary>
        bool chk_Pass;
        SqlConnection sqlConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);

        /// <summary>
        /// Rules are checked in order, stopping at the first failure: length 6 to 25, an ASCII
        /// uppercase letter, a lowercase letter, a digit, then a symbol from HasSpecialCharacters.
        /// For example, "Abc12!" passes every step and is valid, while "abc12!" fails at the
        /// uppercase check and sets chk_Pass.
        /// </summary>
        protected void UserCustomValidate(object source, ServerValidateEventArgs args)
        {
            chk_Pass = false;
            var data = args.Value;
            // Invalid by default; only the final branch turns it on.
            args.IsValid = false;
            // Both 6 and 25 are allowed; "Ab1!x", with 5 chars, fails here.
            if (data.Length  < 6 || data.Length > 25)
            {
                chk_Pass = true;
            }
            else
            {
                bool hasUpperCase = false;
                bool hasLowerCase, hasNumber, hasSpecialCharacter;
                foreach (var item in data)
                {
                    if (item >= 'A' && item <= 'Z')
                    {
                        hasUpperCase = true;
                        break;
                    }
                }
                if (!hasUpperCase)
                {
                    chk_Pass = true;
                }
                else
                {
                    hasLowerCase = false;
                    foreach (var item in data)
                    {
                        if (item >= 'a' && item <= 'z')
                        {
                            hasLowerCase = true;
                            break;
                        }
                    }
                    if (!hasLowerCase)
                    {
                        chk_Pass = true;
                    }

                    else
                    {

                        hasNumber = false;
                        foreach (var item in data)
                        {
                            if (item >= '0' && item <= '9')
                            {
                                hasNumber = true;
                                break;
                            }
                        }
                        if (!hasNumber)
                        {
                            chk_Pass = true;
                        }
                        else
                        {

                            hasSpecialCharacter = HasSpecialCharacters(data);
                            if (!hasSpecialCharacter)
                            {
                                chk_Pass = true;
                            }
                            else
                                args.IsValid = true; //Password is valid
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when at least one char of str is among the listed symbols, including the
        /// double quote appended at the end. For example, "Pass1word" gives IndexOfAny -1 and so
        /// false, while "Pass1word!" gives 9 and so true.
        /// </summary>
        public static bool HasSpecialCharacters(string str)
        {
            string specialCharacters = @"%!@#$%^&*()?/>.<,:;'\|}]{[_~`+=-" + "\"";
            char[] specialCharactersArray = specialCharacters.ToCharArray();
            int index = str.IndexOfAny(specialCharactersArray);
            //index == -1 no special characters
            if (index == -1)
                return false;
            else
                return true;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect ends the response, so a missing session never reaches the role
            // check.
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            if (Session["role"].ToString() != "Admin")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            // On postbacks the handlers bind the grid themselves after changing the page, edit
            // index or search.
            if (!IsPostBack)
            {
                this.BindGrid();
            }
        }
        
        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.CommandText = "GetUserDetails";
                    cmd.CommandType = CommandType.StoredProcedure;
                    // A search term switches to the search procedure with the trimmed text; for
                    // example, "  ram " is sent as "ram". Blank or whitespace-only text keeps the
                    // full list.
                    if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                    {
                        cmd.CommandText = "GetUserDetailsOnSearch";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@Name", txtSearch.Text.Trim());
                    }
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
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

        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            this.BindGrid();
        }

        protected void OnRowEditing(object sender, GridViewEditEventArgs e)
        {
            GridView1.EditIndex = e.NewEditIndex;
            this.BindGrid();
        }

        protected void OnRowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // chk_Pass true means the new password broke a rule, so nothing is saved and the row
            // stays in edit mode.
            if (chk_Pass)
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('Failed, Please try again')", true);
            }
            else
            {
                GridViewRow row = GridView1.Rows[e.RowIndex];
                // The id comes from the grid's data keys rather than a visible cell, so "id" must
                // be among the grid's DataKeyNames.
                string id = GridView1.DataKeys[e.RowIndex]["id"].ToString();
                // The edit row's controls are found by ID, so txtName, txtUserName, txtPassword
                // and ddlRole must exist in the edit template.
                string Name = (row.FindControl("txtName") as TextBox).Text;
                string Username = (row.FindControl("txtUserName") as TextBox).Text;
                string Password = (row.FindControl("txtPassword") as TextBox).Text;
                string Role = (row.FindControl("ddlRole") as DropDownList).Text;
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.CommandText = "UpdateUserDetails";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserId", id);
                    cmd.Parameters.AddWithValue("@Name", Name);
                    cmd.Parameters.AddWithValue("@UserName", Username);
                    cmd.Parameters.AddWithValue("@Password", Password);
                    cmd.Parameters.AddWithValue("@Role", Role);
                    // Uses the page's shared connection, opened just for this call and closed in
                    // finally even if the update fails.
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
                }
                // -1 leaves edit mode, so the rebound grid shows the saved values.
                GridView1.EditIndex = -1;
                this.BindGrid();
            }
        }

        protected void OnRowCancelingEdit(object sender, EventArgs e)
        {
            // Leaves edit mode without saving; the rebind restores the stored values.
            GridView1.EditIndex = -1;
            this.BindGrid();
        }

        protected void OnRowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The key is read before deleting, and the grid is rebound afterwards so the removed
            // user disappears.
            string id = GridView1.DataKeys[e.RowIndex]["id"].ToString();
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.CommandText = "DeleteUserDetails";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@Id", id);
                    cmd.Connection = con;
                    con.Open();
                    cmd.ExecuteNonQuery();
                    con.Close();
                }
            }
            this.BindGrid();
        }
        protected void OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    // RowState is a flags value; an edited alternating row prints as "Alternate,
                    // Edit", which is why both forms are tested.
                    if ((e.Row.RowState == DataControlRowState.Edit) || ((e.Row.RowState.ToString() == "Alternate, Edit")))
                    {

                        foreach (TableCell td in e.Row.Cells)
                        {
                            // Cell 6 holds two image buttons separated by a literal; only the
                            // tooltips and the spacer change, and any layout mismatch is swallowed
                            // by the empty catch below.
                            if (e.Row.Cells.GetCellIndex(td) == 6)//Edit Column
                            {

                                ((ImageButton)e.Row.Cells[6].Controls[0]).ToolTip = "UPDATE DATA";
                                ((LiteralControl)e.Row.Cells[6].Controls[1]).Text = "&nbsp;";
                                ((ImageButton)e.Row.Cells[6].Controls[2]).ToolTip = "CANCEL EDIT";

                            }
                        }

                    }
                    else
                    {

                        foreach (TableCell td in e.Row.Cells)
                        {
                            if (e.Row.Cells.GetCellIndex(td) == 6)//Edit Column
                            {

                                ((ImageButton)e.Row.Cells[6].Controls[0]).ToolTip = "EDIT DATA";
                                ((LiteralControl)e.Row.Cells[6].Controls[1]).Text = "&nbsp;";
                                ((ImageButton)e.Row.Cells[6].Controls[2]).ToolTip = "CHANGE STATUS TO ACTIVE/INACTIVE";

                            }
                        }

                    }

                }
            }
            catch (Exception) { }

            // Only the row being edited has ddlRole, so the role list is loaded from the database
            // just for that row.
            if ((e.Row.RowType == DataControlRowType.DataRow) && (GridView1.EditIndex == e.Row.RowIndex))
            {
                DropDownList ddlRole = (DropDownList)e.Row.FindControl("ddlRole");
                string query = "SELECT name FROM login_role";
                string constr = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString;
                using (SqlConnection con = new SqlConnection(constr))
                {
                    using (SqlDataAdapter sda = new SqlDataAdapter(query, con))
                    {
                        using (DataTable dt = new DataTable())
                        {
                            sda.Fill(dt);
                            ddlRole.DataSource = dt;
                            ddlRole.DataTextField = "name";
                            ddlRole.DataValueField = "name";
                            ddlRole.DataBind();
                            // Preselects the row's current role; if that value is not among the
                            // login_role names, the first list item stays selected.
                            string ddlRole_type = DataBinder.Eval(e.Row.DataItem, "role").ToString();
                            ListItem findList_ddlRole = ddlRole.Items.FindByValue(ddlRole_type);
                            if (findList_ddlRole != null) findList_ddlRole.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds with the current search box text, which BindGrid reads from txtSearch itself.
        /// </summary>
        protected void Search(object sender, EventArgs e)
        {
            this.BindGrid();
        }
    }

}
