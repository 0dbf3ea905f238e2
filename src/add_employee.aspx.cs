/*
 * Adds one employee record from a web form. Page_Load sends visitors without a session id to
 * login.aspx. The button handler checks that code, name, contact, mail and location are non-blank,
 * then calls the InsertEmployeeDetails stored procedure with all eight text boxes. If a row is
 * reported, it clears the form and queues a success toast; a zero count or any exception produces
 * an error message instead. The page-level connection is opened on each click and is always closed
 * in the finally block.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;

namespace GarviVan
{
    public partial class add_employee : System.Web.UI.Page
    {
        /// <summary>
        /// Each page instance creates this object, so every request gets its own connection; it is
        /// opened only inside the click handler.
        /// </summary>
        SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
        }

        protected void btnAddDealer_Click(object sender, EventArgs e)
        {
            // Country, state and address may be blank. Whitespace-only input such as "   " counts
            // as empty because of Trim.
            if (code.Text.Trim() == "" || name.Text.Trim() == "" || contact.Text.Trim() == "" || mail.Text.Trim() == "" || location.Text.Trim() == "")
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Enter All Field.','Alert',{positionClass: 'toast-center-center'}); ", true);
            }
            else
            {
                try
                {
                   
                    sqlConnection.Open();
                    SqlCommand insertCmd = new SqlCommand("InsertEmployeeDetails", sqlConnection);
                    insertCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // Code, name, country, location, state and address are sent untrimmed, while
                    // mobile and email are trimmed.
                    insertCmd.Parameters.AddWithValue("@EmployeeId", code.Text);
                    insertCmd.Parameters.AddWithValue("@EmployeeName", name.Text);
                    insertCmd.Parameters.AddWithValue("@MobileNo", contact.Text.Trim());
                    insertCmd.Parameters.AddWithValue("@EmailId", mail.Text.Trim());
                    insertCmd.Parameters.AddWithValue("@Country", country.Text);
                    insertCmd.Parameters.AddWithValue("@Location", location.Text);
                    insertCmd.Parameters.AddWithValue("@State", state.Text);
                    insertCmd.Parameters.AddWithValue("@Address", address.Text);

                    int j = insertCmd.ExecuteNonQuery();

                    // ExecuteNonQuery returns the affected-row count the procedure reports. A
                    // procedure that inserts nothing, or runs with NOCOUNT on and returns -1,
                    // leads to the error toast.
                    if (j > 0)
                    {
                        code.Text = "";
                        name.Text = "";
                        contact.Text = "";
                        mail.Text = "";
                        location.Text = "";
                        state.Text = "";
                        country.Text = "";
                        address.Text = "";

                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Employee details added successfully.','Success',{positionClass: 'toast-center-center'}); ", true);

                    }
                    else
                    {

                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                    }
                    
                }
                catch (Exception)
                {
                    // Failures here use a browser alert rather than a toast, whether the exception
                    // came from opening the connection or from running the procedure.
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('Failed, Please try again')", true);
                }
                finally
                {
                    sqlConnection.Close();
                }
            }

        }
    }
}
