/*
 * Admin or Plant page that runs three tasks through stored procedures: it assigns a workshop id to
 * a tool serial number picked from a dropdown, it loads and saves a workshop's permitted
 * activities as a comma-separated list shown in four checkboxes, and it looks up a tool's status
 * and toggles it. The dropdown is filled on the first load and again after an assignment attempt.
 * Most handlers share one SqlConnection field, which they open and close within a single handler.
 * Failures are shown to the user as toastr or alert scripts and are not thrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class edit_material_info : System.Web.UI.Page
    {
        /// <summary>
        /// Set to true when the assign handler starts and back to false when it ends.
        /// </summary>
        private bool isButtonClicked = false;
        /// <summary>
        /// Holds the workshop id last loaded by UpdateActivities. A new page object is created for
        /// each request, so the value lasts only for that request.
        /// </summary>
        private string workshop_id_global = "";
        /// <summary>
        /// Created with each page object and shared by the handlers, each of which closes it in a
        /// finally block.
        /// </summary>
        private SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);


        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            // Unlike the DTC pages, the second role allowed here is "Plant".
            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Plant")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            // The list is filled only on the first load. Refilling it on every postback would
            // replace the items before the click handler reads the selected value.
            if (!IsPostBack)
            {
                UpdateSerialNoList();
            }
        }
        private void UpdateSerialNoList()
        {
            using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                try
                {
                    // The command is created without a connection; conn is attached inside the
                    // inner try.
                    using (SqlCommand cmd = new SqlCommand("EscanGetUnassignedToolDetails"))
                    {
                        //refer : https://www.codeproject.com/Questions/786582/How-to-Bind-Datatable-to-Dropdownlist-in-Csharp ;
                        cmd.CommandType = CommandType.StoredProcedure;
                        SqlDataAdapter da = new SqlDataAdapter();
                        try
                        {
                            cmd.Connection = conn;
                            // The connection is opened explicitly, and Fill leaves an already open
                            // connection open, so the finally block closes it.
                            conn.Open();
                            da.SelectCommand = cmd;
                            DataSet ds = new DataSet();
                            da.Fill(ds);
                            // A placeholder row is inserted at index 0 with the same text as its
                            // display text and its value. btnUpdateWorkshopId_Click rejects that
                            // value; the row's other columns stay null.
                            DataRow dr = ds.Tables[0].NewRow();
                            dr["tool_serial_no"] = "Select Tool Serial No";
                            ds.Tables[0].Rows.InsertAt(dr, 0);
                            ddlToolSerialNo.DataSource = ds;
                            ddlToolSerialNo.DataTextField = "tool_serial_no";
                            ddlToolSerialNo.DataValueField = "tool_serial_no";
                            ddlToolSerialNo.DataBind();
                        }
                        catch (Exception ex)
                        {
                            // Errors from the query or from binding are caught here and shown as
                            // an alert, so they do not reach the outer toastr handler.
                            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('Failed, Please try again')", true);
                        }
                    }
                }
                catch (Exception)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                }
                finally { conn.Close(); }
            }
        }

        protected void btnUpdateWorkshopId_Click(object sender, EventArgs e)
        {
            isButtonClicked = true;
            // HtmlSelect.Value returns the selected item's value, and for the placeholder that is
            // the text "Select Tool Serial No".
            string ToolSerialNo = ddlToolSerialNo.Value;
            if (string.IsNullOrEmpty(ToolSerialNo) || ToolSerialNo == "Select Tool Serial No")
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Please Select The Tool Serial No.','Failed',{positionClass: 'toast-center-center'}); ", true);
            }
            else if (txtWorkshopId.Text == "" || txtWorkshopId.Text == null)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Please Enter the Workshop Id','Failed',{positionClass: 'toast-center-center'}); ", true);
            }
            else
            {
                // The connection is opened before the try block, so an error while opening leaves
                // the handler without a toastr and without resetting isButtonClicked.
                sqlConnection.Open();
                try
                {
                    //check if workshop id already exists
                    SqlCommand cmd;
                    cmd = new SqlCommand("EscanGetWorkshopDetails", sqlConnection);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@WorkshopId", txtWorkshopId.Text);
                    // Any returned row counts as proof that the workshop id exists.
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            // The reader has to be closed before another command runs on the same
                            // connection, because a connection allows only one open reader unless
                            // MARS is enabled.
                            reader.Close();
                            cmd = new SqlCommand("AssignWorkshopToTool", sqlConnection);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@WorkshopId", txtWorkshopId.Text);
                            cmd.Parameters.AddWithValue("@ToolSerialNo", ToolSerialNo);

                            // More than zero affected rows counts as success; zero is treated as a
                            // failure.
                            int i = cmd.ExecuteNonQuery();


                            if (i > 0)
                            {
                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Workshop id added successfully with tool serial no.','Success',{positionClass: 'toast-center-center'}); ", true);
                                // The box is cleared and the dropdown is reloaded from
                                // EscanGetUnassignedToolDetails, so the list matches the database
                                // after the change. The reload uses its own connection.
                                txtWorkshopId.Text = "";
                                //refresh dropdown
                                UpdateSerialNoList();
                            }
                            else
                            {
                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                            }
                        }
                        else
                        {

                            // For an unknown workshop id the box is cleared and the list is
                            // reloaded, which also resets the selected serial number.
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Workshop id does not exist','Error',{positionClass: 'toast-center-center'}); ", true);
                            txtWorkshopId.Text = "";
                            //refresh dropdown
                            UpdateSerialNoList();
                            reader.Close();
                        }
                    }
                }
                catch (Exception)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again','Error',{positionClass: 'toast-center-center'}); ", true);
                }

                finally
                {
                    sqlConnection.Close();
                }
            }
            // Reached on every path except an exception thrown by Open.
            isButtonClicked = false;
        }


        protected void btnUpdatePermittedActivities_Click(object sender, EventArgs e)
        {
            // Find the ContentPlaceHolder control
            ContentPlaceHolder contentPlaceHolder = (ContentPlaceHolder)Page.Master.FindControl("ContentPlaceHolder1");

            // The checkboxes are looked up through the master page's ContentPlaceHolder1; if it is
            // not found, nothing is saved.
            if (contentPlaceHolder != null)
            {
                string selectedActivities = "";
                List<string> selectedActivityIds = new List<string>();
                List<string> selectedActivityNames = new List<string>();
                // Each name maps to a checkbox id of "chk" plus the name without spaces:
                // "Diagnostics" gives chkDiagnostics and "Flashing" gives chkFlashing. "VIC
                // Enable/Disable" is special-cased to chkVCI.
                List<string> activities = new List<string>() { "Diagnostics", "VCI Enable/Disable", "Adjustment", "Flashing" };
                // Find controls all checkboxes inside the ContentPlaceHolder
                if (contentPlaceHolder != null)
                {
                    foreach (string activity in activities)
                    {
                        CheckBox chkBox;
                        if (activity.Contains("VCI"))
                        {
                            chkBox = contentPlaceHolder.FindControl("chkVCI") as CheckBox;
                        }
                        else
                        {
                            chkBox = contentPlaceHolder.FindControl("chk" + activity.Replace(" ", "")) as CheckBox;
                        }                       
                        // All four checkbox ids must exist in the placeholder, because chkBox is
                        // used here without a null check.
                        if (chkBox.Checked)
                        {
                            // The ids are kept so that the same boxes can be unchecked after a
                            // successful save.
                            selectedActivityIds.Add(chkBox.ID);
                            // The saved names come from each checkbox's Text caption, not from the
                            // activities list. With Diagnostics and Flashing checked, the list is
                            // those two captions joined by a comma.
                            selectedActivityNames.Add(chkBox.Text);
                        }
                    }


                }
                if (selectedActivityNames != null)
                {
                    Debug.WriteLine(selectedActivityIds.Count);
                    // With nothing checked, the join gives an empty string, which is saved as the
                    // workshop's activities.
                    selectedActivities = string.Join(",", selectedActivityNames);
                    Debug.WriteLine(selectedActivities);
                }

                try
                {
                    sqlConnection.Open();
                    using (SqlCommand cmd1 = new SqlCommand("EscanUpdatePermittedActivitiesById", sqlConnection))
                    {
                        cmd1.CommandType = CommandType.StoredProcedure;
                        // The workshop id comes from txtWorkshopId1, the box UpdateActivities
                        // reads, but nothing here requires that it was loaded first.
                        cmd1.Parameters.AddWithValue("@WorkshopId", txtWorkshopId1.Text);
                        cmd1.Parameters.AddWithValue("@PermittedActivites", selectedActivities);
                        //Refer : https://stackoverflow.com/questions/13555394/how-to-get-the-selected-checkbox-values-in-asp-net ;
                        int i = cmd1.ExecuteNonQuery();


                        // Zero affected rows, for example when no row matches the workshop id, is
                        // reported as a failure.
                        if (i > 0)
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Permitted activities updated successfully with workshopid','Success',{positionClass: 'toast-center-center'}); ", true);
                            txtWorkshopId1.Text = "";
                            // Uncheck checkboxes if update was successful
                            if (selectedActivityIds != null)
                            {
                                // Only the boxes that were checked need clearing, so after a
                                // successful save all four are unchecked.
                                foreach (var item in selectedActivityIds)
                                {
                                    CheckBox checkBox = contentPlaceHolder.FindControl(item) as CheckBox;
                                    if (checkBox != null)
                                    {
                                        checkBox.Checked = false;
                                    }
                                }
                            }

                        }
                        else
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                        }

                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                    Debug.WriteLine(ex.ToString());
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again','Error',{positionClass: 'toast-center-center'}); ", true);
                }
                finally
                {
                    sqlConnection.Close();
                }
            }
        }
        /// <summary>
        /// Loads a workshop's saved activities into the checkboxes, mapping names to ids the same
        /// way the save handler does.
        /// </summary>
        private void UpdateActivities()
        {
            try
            {
                // Stores the id that the checkboxes are about to reflect.
                workshop_id_global = txtWorkshopId1.Text;
                // All boxes are cleared first, so activities missing from the saved list, or a
                // workshop with no rows, show as unchecked.
                chkDiagnostics.Checked = chkVCI.Checked = chkAdjustment.Checked = chkFlashing.Checked = false;
                String savedChoices = "";
                sqlConnection.Open();
                SqlCommand cmd;
                cmd = new SqlCommand("EscanGetPermittedActivitiesById", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@WorkshopId", txtWorkshopId1.Text);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Column 0 must be a non-null string. With several rows, each row adds
                            // its own checks and no row clears the checks set by an earlier row.
                            savedChoices = reader.GetString(0);
                            //Add result to list
                            //Ref: https://learn.microsoft.com/en-us/dotnet/api/system.linq.enumerable.tolist?view=net-7.0 ;
                            List<string> dividedValues = savedChoices.Split(',').ToList();
                            ContentPlaceHolder contentPlaceHolder = (ContentPlaceHolder)Page.Master.FindControl("ContentPlaceHolder1");

                            if (contentPlaceHolder != null)
                            {
                                foreach (var item in dividedValues)
                                {
                                    CheckBox chkBox;
                                    if (item.Contains("VCI"))
                                    {
                                        chkBox = contentPlaceHolder.FindControl("chkVCI") as CheckBox;
                                    }
                                    else
                                    {
                                        // Replace also strips the space that follows a comma:
                                        // "Diagnostics, Flashing" splits into " Flashing", which
                                        // becomes chkFlashing. Names with no matching checkbox are
                                        // skipped by the null check below.
                                        chkBox = contentPlaceHolder.FindControl("chk" + item.Replace(" ", "")) as CheckBox;
                                    }
                                    if (chkBox != null)
                                    {
                                        chkBox.Checked = true;
                                    }
                                }
                            }
                        }
                        reader.Close();
                    }
                    else
                    {
                        reader.Close();
                    }
                }
            }
            catch (Exception)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again','Error',{positionClass: 'toast-center-center'}); ", true);
            }
            finally
            {
                sqlConnection.Close();
            }
        }

        protected void btnEnter_Click(object sender, EventArgs e)
        {
            // Loads the workshop typed in txtWorkshopId1 into the checkboxes.
            UpdateActivities();
        }

        protected void btnEnterSerialNo_Click(object sender, EventArgs e)
        {
            // As in the assign handler, the connection is opened before the try block, so an error
            // while opening is not turned into a toastr.
            sqlConnection.Open();
            try
            {
                SqlCommand cmd;
                cmd = new SqlCommand("EscanGetToolDetailsBySerialNo", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@ToolSerialNo", txtToolSerialNo.Text);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Column 1 must be an int; a different type throws, and the catch
                            // below reports the error. A status of 1 makes the button offer
                            // "Deactivate", and any other value makes it offer "Activate".
                            int stat = reader.GetInt32(1);
                            if (stat == 1)
                            {
                                //Button clicked would deactivate it
                                btnStatus.Text = "Deactivate";
                            }
                            else { btnStatus.Text = "Activate"; }
                        }
                        reader.Close();
                    }
                    else
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Tool Serial No. does not exist','Error',{positionClass: 'toast-center-center'}); ", true);
                        // An unknown serial number clears the box, and the button caption stays as
                        // it was.
                        txtToolSerialNo.Text = "";
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.ToString());
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again','Error',{positionClass: 'toast-center-center'}); ", true);
            }

            finally
            {
                sqlConnection.Close();
            }
        }

        protected void btnStatus_Click(object sender, EventArgs e)
        {
            try
            {
                sqlConnection.Open();
                SqlCommand cmd;
                cmd = new SqlCommand("EscanUpdateToolStatus", sqlConnection);
                cmd.CommandType = CommandType.StoredProcedure;
                // This uses the current text in the box, which may differ from the serial number
                // looked up earlier if the box was edited in between.
                cmd.Parameters.AddWithValue("@ToolSerialNo", txtToolSerialNo.Text);

                int i = cmd.ExecuteNonQuery();


                if (i > 0)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Status updated successfully with tool serial no.','Success',{positionClass: 'toast-center-center'}); ", true);
                    // On success the caption is flipped locally rather than read back, so it stays
                    // correct only if it matched the tool's state before the click.
                    if (btnStatus.Text == "Activate")
                    { btnStatus.Text = "Deactivate"; }
                    else { btnStatus.Text = "Activate"; }
                }

                else
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                Debug.WriteLine(ex.ToString());
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again','Error',{positionClass: 'toast-center-center'}); ", true);
            }
            finally
            {
                sqlConnection.Close();
            }
        }
    }
}
