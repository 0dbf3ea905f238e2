/*
 * Handles a workshop registration form that only sessions with the role Admin or Plant may use.
 * Three dropdowns cascade: choosing a zone reloads the states through a stored procedure, and
 * choosing a state reloads the cities through a parameterized query. Each list is reset to its
 * placeholder item first. The add button checks the required fields, inserts the workshop through
 * InsertWorkshopDetails with the type fixed to Domestic and the country to India, and clears the
 * form on success. Every outcome is reported to the user as a toastr script.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Configuration;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services.Description;
using System.Data.Odbc;
using System.Web.Security;
using System.Web.UI.WebControls.WebParts;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Runtime.Remoting.Contexts;
using System.Web.UI.WebControls.Expressions;
using System.Web.Hosting;
using System.Web.Configuration;
using System.Web.Management;
using System.Web.UI.MobileControls;
using OfficeOpenXml;
using System.Web.UI.DataVisualization.Charting;
using System.Windows.Forms;
using FirebaseAdmin;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Storage.V1;
using Google.Apis.Storage.v1;
using Google.Apis.Upload;
using System.IO.Packaging;



namespace GarviVan
{
    public partial class add_domestic_workshop : System.Web.UI.Page
    {
        private static string[] arr = new string[12];
        private SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        private string sql1;
        /// <summary>
        /// Set by the dropdown handlers for the current request only; each request gets a new page
        /// object, so these values do not carry over between postbacks.
        /// </summary>
        private string selectedZone, selectedState;
        protected void Page_Load(object sender, EventArgs e)
       {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }

         
            else {

                // Only the roles Admin and Plant may stay; any other role gets a failure message
                // stored in the session under toastrMessage and is sent to the login page.
                if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Plant")
                {
                
                    Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                    Response.Redirect("login.aspx");
                }
            }
        }

        /// <summary>
        /// On a zone change the state list is reset to its placeholder and refilled for that zone;
        /// choosing the Select Zone placeholder leaves only the placeholder.
        /// </summary>
        protected void Select2_SelectedIndexChanged1(object sender, EventArgs e)
        {
            selectedZone = Select2.SelectedItem.Value;
            state1.Items.Clear();
            state1.Items.Add(new ListItem("Select State", "Select State"));
            if (selectedZone == "Select Zone")
            {


            }
            else
            {
                Get_State(selectedZone);
            }
        }

        /// <summary>
        /// On a state change the city list is reset to its placeholder and refilled for that state;
        /// choosing the Select State placeholder leaves only the placeholder.
        /// </summary>
        protected void state1_SelectedIndexChanged1(object sender, EventArgs e)
        {
            selectedState = state1.SelectedItem.Value;
            city.Items.Clear();
            city.Items.Add(new ListItem("Select City", "Select City"));
            if (selectedState == "Select State")
            {

            }
            else
            {
                Get_City(selectedState); 
            }

        }

        /// <summary>
        /// Adds every non-empty cell that EscanGetStateNameOnRegion returns for the zone as a state
        /// item with equal text and value, after the placeholder the caller added. On an error the
        /// user sees a generic toastr and the list keeps what was added so far.
        /// </summary>
        private void Get_State(string zone)
        {

            try
            {
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("EscanGetStateNameOnRegion", conn))
                    {
                        using (SqlDataAdapter adp = new SqlDataAdapter())
                        {

                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@Zone", zone);
                            adp.SelectCommand = cmd;

                            using (DataTable dt = new DataTable())
                            {
                                adp.Fill(dt);
                                string st = string.Empty;
                                foreach (DataRow dr in dt.Rows)
                                {
                                    foreach (DataColumn dc in dt.Columns)
                                    {
                                        st = dr[dc.ColumnName].ToString();
                                        if (!String.IsNullOrEmpty(st))
                                        {
                                            state1.Items.Add(new ListItem(st, st));

                                        }
                                    }
                                }

                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.ToString());
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
            }


        }

        protected void btnAddDealer_Click(object sender, EventArgs e)
        {
           

        }

        protected void btnAddWorkshop_Click(object sender, EventArgs e)
        {
            // Text fields that hold only whitespace count as empty. The city must be a real
            // choice: a DropDownList's Text is its selected value, and the placeholder's value is
            // Select City.
            if (code.Text.Trim() == "" || name.Text.Trim() == "" || contact.Text.Trim() == "" || mail.Text.Trim() == "" || city.Text.Trim() == "" || city.Text == "Select City")
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Enter All Field.','Alert',{positionClass: 'toast-center-center'}); ", true);
            }
            

            else
            {
                        try
                        {
                        string workshop_type = "Domestic";
                        sqlConnection.Open();
                        SqlCommand cmd = new SqlCommand("InsertWorkshopDetails", this.sqlConnection);
                        cmd.CommandType = CommandType.StoredProcedure;
                        // Code, name and address are sent as typed, while the mobile number and
                        // email are trimmed first.
                        cmd.Parameters.AddWithValue("@Workshopid", code.Text);
                        cmd.Parameters.AddWithValue("@WorkshopName", name.Text);
                        cmd.Parameters.AddWithValue("@MobileNo", contact.Text.Trim());
                        cmd.Parameters.AddWithValue("@EmailId", mail.Text.Trim());
                        // Type and country are fixed for this page, so every workshop saved here
                        // is recorded as Domestic in India.
                        cmd.Parameters.AddWithValue("@Type", workshop_type);
                        cmd.Parameters.AddWithValue("@Country", "India");
                        // Location, zone and state are the dropdowns' selected values, which for
                        // loaded items equal the names returned by Get_State and Get_City.
                        cmd.Parameters.AddWithValue("@Location", city.SelectedValue);
                        cmd.Parameters.AddWithValue("@Zone", Select2.SelectedValue);
                        cmd.Parameters.AddWithValue("@State", state1.SelectedValue);
                        cmd.Parameters.AddWithValue("@Address", address.Text);
                    

                        int count = cmd.ExecuteNonQuery();

                            // A positive affected-row count counts as success. The form is cleared
                            // only in that case, so a failed save keeps the entries for another
                            // try.
                            if (count > 0)
                            {
                                code.Text = "";
                                name.Text = "";
                                contact.Text = "";
                                mail.Text = "";
                                // Setting a DropDownList's Text selects the item with that value,
                                // which returns each list to its placeholder.
                                city.Text = "Select City";
                               

                            state1.Text = "Select State";


                                Select2.Text = "Select Zone";
                                address.Text = "";
                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Workshop details added successfully.','Success',{positionClass: 'toast-center-center'}); ", true);
                            }
                            else
                            {

                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);

                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                            Console.WriteLine(ex.ToString());
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                        }
                        finally
                        {
                            sqlConnection.Close();
                        }
        }
        }

        private void Get_City(string state)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("SELECT A.city_name from City_Name AS A LEFT JOIN ANDRSTATEZONE AS B ON(A.state_id = B.STATE_id) WHERE B.STATE = @State"))
                {
                    cmd.Parameters.AddWithValue("@State", state);

                    try
                    {
                        using (SqlDataAdapter adp = new SqlDataAdapter())
                        {
                            cmd.Connection = conn;
                            adp.SelectCommand = cmd;

                            using (DataTable dt = new DataTable())
                            {
                                adp.Fill(dt);
                                string st = string.Empty;
                                foreach (DataRow dr in dt.Rows)
                                {
                                    foreach (DataColumn dc in dt.Columns)
                                    {
                                        st = dr[dc.ColumnName].ToString();
                                        if (!String.IsNullOrEmpty(st))
                                        {
                                            city.Items.Add(new ListItem(st, st));

                                        }
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        Console.WriteLine(ex.ToString());
                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);


                    }

                }
            }

        }







        private bool IsValidEmail(string email)
        {
            try
            {
                MailAddress mail = new MailAddress(email);
                return mail.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
