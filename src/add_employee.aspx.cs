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
            if (code.Text.Trim() == "" || name.Text.Trim() == "" || contact.Text.Trim() == "" || mail.Text.Trim() == "" || location.Text.Trim() == "")
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Enter All Field.','Alert',{positionClass: 'toast-center-center'}); ", true);
            }
            else
            {
                try
                {
                   
                    sqlConnection.Open();
                    SqlCommand addressCmd = new SqlCommand("InsertEmployeeDetails", sqlConnection);
                    addressCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    addressCmd.Parameters.AddWithValue("@EmployeeId", code.Text);
                    addressCmd.Parameters.AddWithValue("@EmployeeName", name.Text);
                    addressCmd.Parameters.AddWithValue("@MobileNo", contact.Text.Trim());
                    addressCmd.Parameters.AddWithValue("@EmailId", mail.Text.Trim());
                    addressCmd.Parameters.AddWithValue("@Country", country.Text);
                    addressCmd.Parameters.AddWithValue("@Location", location.Text);
                    addressCmd.Parameters.AddWithValue("@State", state.Text);
                    addressCmd.Parameters.AddWithValue("@Address", address.Text);

                    int j = addressCmd.ExecuteNonQuery();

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
