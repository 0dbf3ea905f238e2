/*
 * Bulk-loads employees from an uploaded spreadsheet. The file is saved beside the page with an
 * .xlsx extension, opened with EPPlus, and every row of the first worksheet is read into the
 * shared arr buffer. Rows whose fourth column is exactly ten digits and whose fifth column is a
 * plain email address go to InsertEmployeeDetails, with empty country, location, state and
 * address. One summary alert reports the outcome after all rows. On the first GET the page clicks
 * its own upload button from script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using OfficeOpenXml;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace GarviVan
{
    public partial class add_employee_details_via_excel : System.Web.UI.Page
    {
        SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        /// <summary>
        /// Row buffer reused for every row: column c of the sheet lands in arr[c - 1], and the loop
        /// writes only indexes 0 to 10.
        /// </summary>
        private string[] arr = new string[14];
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            if (!IsPostBack)
            {
                // Clicks any element whose id contains btnAddDealer once the DOM is ready. With no
                // file chosen, HasFile is false and the handler does nothing.
                string script = "$(document).ready(function () { $('[id*=btnAddDealer]').click(); });";
                ClientScript.RegisterStartupScript(this.GetType(), "load", script, true);
            }
        }

        protected void btnAddDealer_Click1(object sender, EventArgs e)
        {


            if (FileUploadProduct.HasFile)
            {
                // j keeps the count from the most recent insert only, and failed records whether
                // any row threw. Rows skipped by validation change neither value.
                int j=0;
                bool failed = false;
                ExcelPackage excelPackage = null;
                try
                {
                    ////Open connection
                    sqlConnection.Open();
                    // Only the file-name part of the upload is kept, with its extension forced to
                    // .xlsx, so a later upload with the same name overwrites the earlier copy in
                    // the page folder.
                    string pathToExcelFile = Server.MapPath(".") + "\\" + Path.ChangeExtension(Path.GetFileName(FileUploadProduct.FileName), ".xlsx");
                    FileUploadProduct.SaveAs(pathToExcelFile);

                    OfficeOpenXml.ExcelPackage.LicenseContext =LicenseContext.NonCommercial;

                    excelPackage = new ExcelPackage(new FileInfo(pathToExcelFile));
                    ExcelWorksheet ws = excelPackage.Workbook.Worksheets[0];
                    // The loop starts at the first used row, so a heading row goes through the
                    // same checks and is inserted only if it passes them. An empty sheet has no
                    // Dimension and ends in the outer catch.
                    for (var row = ws.Dimension.Start.Row; row <= ws.Dimension.End.Row; row++)
                    {
                        for (var col = ws.Dimension.Start.Column; col <= 11; col++)
                        {
                            try
                            {
                                // Cleared first so that an empty cell gives "" rather than the
                                // value from the previous row.
                                arr[col - 1] = "";
                                var value = ws.Cells[row, col].Value;
                                if (value != null)
                                {
                                    arr[col - 1] = value.ToString().Trim();
                                }
                            }
                            catch (Exception ex)
                            {
                                arr[col - 1] = " ";
                                System.Diagnostics.Debug.Print("Error:" + ex.ToString());
                            }
                        }

                        try
                        {
                            var pattern = @"^\d{10}$";
                            var regex = new Regex(pattern);
                            // arr[3] is column 4. "0123456789" matches; "12345" or "+910123456789"
                            // does not, and that row is skipped without notice.
                            var match = regex.Match(arr[3]);

                            if (match.Success)
                            {
                                if (IsValidEmail(arr[4]) == true)
                                {
                                    ////INSERT into employee table
                                    SqlCommand insertCmd = new SqlCommand("InsertEmployeeDetails", sqlConnection);
                                    insertCmd.CommandType = System.Data.CommandType.StoredProcedure;
                                    // arr[1] and arr[2] are columns 2 and 3; column 1 (arr[0]) is
                                    // read but not sent.
                                    insertCmd.Parameters.AddWithValue("@EmployeeId", arr[1]);
                                    insertCmd.Parameters.AddWithValue("@EmployeeName", arr[2]);
                                    insertCmd.Parameters.AddWithValue("@MobileNo", arr[3]);
                                    insertCmd.Parameters.AddWithValue("@EmailId", arr[4]);
                                    insertCmd.Parameters.AddWithValue("@Country", "");
                                    insertCmd.Parameters.AddWithValue("@Location", "");
                                    insertCmd.Parameters.AddWithValue("@State", "");
                                    insertCmd.Parameters.AddWithValue("@Address", "");

                                    j = insertCmd.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            failed = true;
                        }
                    }

                    // Example: three valid rows that each insert one row leave j = 1 and failed =
                    // false, so the success alert shows. If any insert threw, the error alert
                    // shows even though the other rows were saved.
                    if (j > 0 && !failed)
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('Employee Details Uploaded Successfully')", true);
                    }
                    else
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('error')", true);
                    }

                    ws.Dispose();
                }
                catch (Exception ex)
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('error')", true);

                }
                finally
                {
                    sqlConnection.Close();
                    excelPackage?.Dispose();
                }
            }
        }

        private bool IsValidEmail(string email)
        {
            try
            {
                System.Net.Mail.MailAddress addr = new System.Net.Mail.MailAddress(email);
                return (addr.Address == email);
            }
            catch
            {
                return false;
            }
        }
    }

}
