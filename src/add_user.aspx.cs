/*
 * Creates login users for Admin sessions. Page_Load redirects everyone else, fills the role
 * drop-down from login_role on the first request, then clicks the add button from script. On a
 * postback, UserCustomValidate checks the password and records the outcome in chk_Pass, which
 * btnAddUSer_Click reads afterwards. The handler rejects a user name that UserExists reports;
 * otherwise it calls InsertUserdata with the name, username, password and selected role.
 */
using System;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace GarviVan
{
    public partial class add_user : System.Web.UI.Page
    {
        /// <summary>
        /// Used only by the click handler; Page_Load opens its own connection for the role list.
        /// </summary>
        SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        /// <summary>
        /// True means the password failed a rule. The field lives on the page instance, so it
        /// starts false on every request and is set only if the validator runs before the click
        /// event.
        /// </summary>
        private bool chk_Pass;
        /// <summary>
        /// Checks, in order: length 6 to 15, at least one A-Z, one a-z, one 0-9 and one listed
        /// symbol, stopping at the first rule that fails. Example: "Abcdef1!" passes; "abcdef1!"
        /// fails at the capital check; "Abcdefgh1" fails at the symbol check.
        /// </summary>
        protected void UserCustomValidate(object source, ServerValidateEventArgs args)
        {
            ////Validate (6-15) Characters or Digits
            chk_Pass = false;
            string passwd = args.Value;
            // Starts invalid and becomes valid only at the end of the chain, so every failing
            // branch leaves IsValid false and chk_Pass true.
            args.IsValid = false;
            if (passwd.Length < 6 || passwd.Length > 15)
            {
                chk_Pass = true;
            }
            else
            {
                ////At LEAST 1 Captial Alphabet
                bool captial = false;
                foreach (char c in passwd)
                {
                    // Plain ASCII ranges, so accented letters and other Unicode letters count as
                    // neither capital nor small.
                    if (c >= 'A' && c <= 'Z')
                    {
                        captial = true;
                        break;
                    }
                }
                if (!captial)
                {
                    chk_Pass = true;
                }
                else
                {
                    ////At LEAST 1 Small Alphabet
                    bool small = false;
                    foreach (char c in passwd)
                    {
                        if (c >= 'a' && c <= 'z')
                        {
                            small = true;
                            break;
                        }
                    }
                    if (!small)
                    {
                        chk_Pass = true;
                    }
                    else
                    {

                        bool digit = false;
                        foreach (char c in passwd)
                        {
                            if (c >= '0' && c <= '9')
                            {
                                digit = true;
                                break;
                            }
                        }
                        if (!digit)
                        {
                            chk_Pass = true;
                        }
                        else
                        {
                            bool spl_char = HasSpecialCharacters(passwd);
                            if (!spl_char)
                            {
                                chk_Pass = true;
                            }
                            else
                                args.IsValid = true;
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Returns true when str contains at least one character from the list, found with
        /// IndexOfAny. Space is not in the list, so "Abc def1" has no symbol.
        /// </summary>
        public static bool HasSpecialCharacters(string str)
        {
            // A verbatim string keeps the backslash literal; the double quote is concatenated
            // separately rather than doubled inside the literal.
            string specialCharacters = @"%!@#$%^&*()?/>.<,:;'\|}]{[_~`+=-" + "\"";
            char[] specialCharactersArray = specialCharacters.ToCharArray();

            int index = str.IndexOfAny(specialCharactersArray);
            if (index == -1)
                return false;
            else
                return true;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }

            // Only Admin reaches the rest of Page_Load. The role is read only after the id check
            // because the single-argument redirect above ends the request.
            if (Session["role"].ToString() != "Admin")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }

            if (!IsPostBack)
            {
                using (SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
                {
                    // Each drop-down item's text and value are both the role name, so the role
                    // sent on insert is the name as stored in login_role.
                    using (SqlCommand cmd = new SqlCommand("SELECT name FROM login_role"))
                    {

                        SqlDataAdapter da = new SqlDataAdapter();
                        try
                        {
                            cmd.Connection = sqlCon;
                            sqlCon.Open();

                            da.SelectCommand = cmd;
                            System.Data.DataSet ds = new System.Data.DataSet();
                            da.Fill(ds);
                            Select1.DataSource = ds;
                            Select1.DataTextField = "name";
                            Select1.DataValueField = "name";
                            Select1.DataBind();
                        }
                        catch (Exception)
                        {
                            // A failed load leaves the drop-down empty and shows an error toast.
                            // With no items, reading the selected role in the click handler later
                            // throws into its catch.
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Error, Try Again.','Failed',{positionClass: 'toast-center-center'}); ", true);
                        }
                        finally
                        {
                            sqlCon.Close();
                        }
                    }


                }


                // Clicks the add button once the DOM is ready, which posts back to
                // btnAddUSer_Click with the form as it stands then.
                string script = "$(document).ready(function () { $('[id*=btnAddUSer]').click(); });";
                ClientScript.RegisterStartupScript(this.GetType(), "load", script, true);
            }
        }

        protected void btnAddUSer_Click(object sender, EventArgs e)
        {
            try
            {

                ////Check the login_user form chk_Pass == true
                if (chk_Pass == true)
                {
                    // Reached when UserCustomValidate marked the password as failing in this same
                    // request; the handler reads chk_Pass rather than Page.IsValid.
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                }
                else
                {
                    ////Check Username with Database 
                    sqlConnection.Open();
                    SqlCommand checkusername = new SqlCommand("UserExists", sqlConnection);
                    checkusername.CommandType = System.Data.CommandType.StoredProcedure;
                    checkusername.Parameters.AddWithValue("@UserName", username.Text);

                    // HasRows is the only test: any row returned by UserExists counts as an
                    // existing user name.
                    SqlDataReader check = checkusername.ExecuteReader();
                    if (check.HasRows == true)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Username already exists, Please try with different username.','Error',{positionClass: 'toast-center-center'}); ", true);


                        sqlConnection.Close();
                    }
                    else
                    {
                        ////Close Data Reader
                        sqlConnection.Close();
                        ////Insert into login_user
                        sqlConnection.Open();
                        // The connection was closed to release the UserExists reader and then
                        // reopened, since an open reader blocks another command on it.
                        SqlCommand insertlogin_user = new SqlCommand("InsertUserdata", sqlConnection);
                        insertlogin_user.CommandType = System.Data.CommandType.StoredProcedure;
                        insertlogin_user.Parameters.AddWithValue("@Name", name.Text);
                        insertlogin_user.Parameters.AddWithValue("@UserName", username.Text);
                        insertlogin_user.Parameters.AddWithValue("@Password", password.Text);
                        // Reads the text of the selected item. If the list is empty, SelectedIndex
                        // is -1 and this throws into the catch below.
                        insertlogin_user.Parameters.AddWithValue("@Role", Select1.Items[Select1.SelectedIndex].Text);
                        
                        int i = insertlogin_user.ExecuteNonQuery();

                        if (i > 0)
                        {
                            // Only the text boxes are cleared; the role selection is kept.
                            name.Text = "";
                            username.Text = "";
                            password.Text = "";
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('User details added successfully.','Success',{positionClass: 'toast-center-center'}); ", true);

                        }
                        else
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Failed',{positionClass: 'toast-center-center'}); ", true);
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {

                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Error, Try Again.','Failed',{positionClass: 'toast-center-center'}); ", true);
            }
            finally
            {
                sqlConnection.Close();
            }
        }
    }
}
