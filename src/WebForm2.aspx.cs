/*
 * Login page: the click handler passes the typed username and password to the MappingLogin stored
 * procedure. On a match, it stores the user id, name and role in the session and redirects to the
 * home page. On first load only, Page_Load shows a one-time toastr error when another page has
 * left a permission message in the session. The page-level connection is opened in the click
 * handler and closed in its finally block.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;


namespace GarviVan
{
    public partial class WebForm2 : System.Web.UI.Page
    { 
        /// <summary>
        /// One connection per page instance; only btnLogin1_Click opens it.
        /// </summary>
        SqlConnection sqlConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                System.Diagnostics.Debug.WriteLine("Not Toast");
                if (Session["toastrMessage"] != null)
                {
                    System.Diagnostics.Debug.WriteLine("Toast");
                    System.Diagnostics.Debug.WriteLine("Role:"+Session["role"].ToString());
                    // The shown text is fixed in the script, so the session message acts only as a
                    // flag; clearing it below keeps the toast from appearing again.
                    ClientScript.RegisterStartupScript(GetType(), "toastr_message", "toastr.error('You donot have permission to access the page, login again with proper credential','Failed',{positionClass: 'toast-center-center'}); ", true);
                    Session["toastrMessage"] = null;
                }
            }
        }

        protected void btnLogin1_Click(object sender, EventArgs e)
        {
            try
            {

                string access = "";
                String role = "";
                int u_id = 0;
                sqlConnection.Open();
                SqlCommand cmd = new SqlCommand("MappingLogin", sqlConnection);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@Username", username.Text);
                cmd.Parameters.AddWithValue("@Password", password.Text);
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr.HasRows)
                    {
                        // If several rows come back, each overwrites the previous values, so the
                        // last row decides the id, access and name. Columns are read as int,
                        // string, string in that order.
                        while (rdr.Read())
                        {
                            u_id = rdr.GetInt32(0);
                            access = rdr.GetString(1);
                            role = rdr.GetString(2);
                        }
                        Session["id"] = u_id;
                        // The third column, read into role, is what is stored as the session name;
                        // the session role comes from the access column below.
                        Session["name"] = role;
                        System.Diagnostics.Debug.WriteLine("Role_FROMDB:" + access);
                        // An access value outside these four leaves Session role unset and no
                        // redirect happens, though Session id is already set.
                        if (access.Trim() == "Admin")
                        {
                            Session["role"] = "Admin";
                            Response.Redirect("homepage.aspx");
                            System.Diagnostics.Debug.WriteLine("Role_Assigned:" + Session["role"].ToString());
                        }
                        else if (access == "Workshop")
                        {
                            Session["role"] = "Workshop";
                            Response.Redirect("homepage.aspx");
                        }
                        else if (access == "Service")
                        {
                            Session["role"] = "Service";
                            Response.Redirect("homepage.aspx");
                        }
                        else if (access == "Plant")
                        {
                            Session["role"] = "Plant";
                            Response.Redirect("homepage.aspx");
                        }
                    }
                    else
                    {
                        Session["id"] = null;
                        // Clearing the id means a failed login also drops any earlier signed-in
                        // session, so other pages send the user back to login.
                        ClientScript.RegisterStartupScript(GetType(), "toastr_message", "toastr.error('Invalid Credentials.','Failed',{positionClass: 'toast-center-center'}); ", true);
                    }
                    rdr.Close();
                }
            }
            catch (Exception)
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('Failed, Please try again')", true);
            }
            finally
            {
                sqlConnection.Close();
            }

        }
    }
}
