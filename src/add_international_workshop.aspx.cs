/*
 * Adds one workshop record of type International from a form, for sessions whose role is Admin or
 * Plant only. Page_Load redirects other visitors to login.aspx and, on the first GET, clicks the
 * add button from script. The click handler validates the required fields and calls
 * InsertWorkshopDetails with the form values. It then clears the form on success or shows an
 * error.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;

namespace GarviVan
{
    public partial class add_international_workshop : System.Web.UI.Page
    {
        SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }

            // This check runs only when a session id exists, because the single-argument
            // Response.Redirect above ends the request. Any other role is sent back to login, with
            // a message left in session state.
            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Plant")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            if (!IsPostBack)
            {
                // Clicks the add button once the DOM is ready, so the handler runs with whatever
                // the form holds at that moment.
                string script = "$(document).ready(function () { $('[id*=btnAddDealer]').click(); });";
                ClientScript.RegisterStartupScript(this.GetType(), "load", script, true);
            }
        }

        protected void btnAddDealer_Click(object sender, EventArgs e)
        {
            if (code.Text.Trim() == "" || name.Text.Trim() == "" || contact.Text.Trim() == "" || mail.Text.Trim() == "" || location.Text.Trim() == "")
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Enter All Field.','Alert',{positionClass: 'toast-center-center'}); ", true);
            }
            else
            {
                try
                {
                    // The type is fixed: this page always records International, unlike the
                    // spreadsheet upload, which derives the type from the country column.
                    string type = "International";
                    sqlConnection.Open();
                    SqlCommand insertCmd = new SqlCommand("InsertWorkshopDetails", sqlConnection);
                    insertCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    insertCmd.Parameters.AddWithValue("@Workshopid", code.Text);
                    insertCmd.Parameters.AddWithValue("@WorkshopName", name.Text);
                    insertCmd.Parameters.AddWithValue("@MobileNo", contact.Text.Trim());
                    insertCmd.Parameters.AddWithValue("@EmailId", mail.Text.Trim());
                    insertCmd.Parameters.AddWithValue("@Type", type);
                    insertCmd.Parameters.AddWithValue("@Country", country.Text);
                    insertCmd.Parameters.AddWithValue("@Location", location.Text);
                    // Zone is always sent empty from this form.
                    insertCmd.Parameters.AddWithValue("@Zone", "");
                    insertCmd.Parameters.AddWithValue("@State", state.Text);
                    insertCmd.Parameters.AddWithValue("@Address", address.Text);

                    int j = insertCmd.ExecuteNonQuery();

                    // The text boxes are cleared only after a reported insert; on failure the
                    // entered values stay for correction.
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

                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Workshop details added successfully.','Success',{positionClass: 'toast-center-center'}); ", true);

                    }
                    else
                    {

                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                    }
                  
                }
                catch (Exception)
                {
                    // Any exception, including a failed Open, is reported as a browser alert, and
                    // the finally block still closes the connection.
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
