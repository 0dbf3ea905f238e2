/*
 * Bulk-loads workshops from an uploaded spreadsheet, for Admin and Plant sessions. The upload is
 * saved next to the page as .xlsx, and the rows after the first of the first worksheet are copied
 * into arr. Rows with a ten-digit mobile number and a plain email address are sent to
 * InsertWorkshopDetails. The workshop type is derived per row from the country column, and one
 * alert summarises the run after the loop.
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
    public partial class add_workshop_details_via_excel : System.Web.UI.Page
    {
        SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        /// <summary>
        /// Column c of the sheet is stored at arr[c - 1]; the loop writes indexes 0 to 10 and
        /// reuses the array for every row.
        /// </summary>
        private string[] arr = new string[14];
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }

            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Plant")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            if (!IsPostBack)
            {
                // Clicks the upload button once the DOM is ready. With no file chosen, HasFile is
                // false and the handler returns without touching the database.
                string script = "$(document).ready(function () { $('[id*=btnAddDealer]').click(); });";
                ClientScript.RegisterStartupScript(this.GetType(), "load", script, true);
            }
        }

        protected void btnAddDealer_Click1(object sender, EventArgs e)
        {


            if (FileUploadProduct.HasFile)
            {
                int j = 0;
                // j keeps only the last insert's affected count, and failed turns true on the
                // first row that throws; together they choose the final alert.
                bool failed = false;
                ExcelPackage excelPackage = null;
                try
                {
                    ////Open connection
                    sqlConnection.Open();
                    // Saved under the uploaded file's own name with the extension changed,
                    // replacing any earlier file of that name in the page folder.
                    string pathToExcelFile = Server.MapPath(".") + "\\" + Path.ChangeExtension(Path.GetFileName(FileUploadProduct.FileName), ".xlsx");
                    FileUploadProduct.SaveAs(pathToExcelFile);

                    OfficeOpenXml.ExcelPackage.LicenseContext = LicenseContext.NonCommercial;

                    excelPackage = new ExcelPackage(new FileInfo(pathToExcelFile));
                    ExcelWorksheet ws = excelPackage.Workbook.Worksheets[0];
                    // Starts one row below the first used row, so the heading row is never
                    // inserted. An empty sheet has no Dimension and lands in the outer catch.
                    for (var row = ws.Dimension.Start.Row + 1; row <= ws.Dimension.End.Row; row++)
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
                            var match = regex.Match(arr[3]);

                            if (match.Success)
                            {
                                if (IsValidEmail(arr[4]) == true)
                                {
                                    string type = "";
                                    // Exact, case-sensitive match on the trimmed value: "INDIA"
                                    // gives Domestic, while "India" or an empty cell gives
                                    // International.
                                    if (arr[5] == "INDIA")
                                    {
                                        type = "Domestic";
                                    }
                                    else
                                    {
                                        type = "International";
                                    }

                                    ////INSERT into dealer table
                                    SqlCommand insertCmd = new SqlCommand("InsertWorkshopDetails", sqlConnection);
                                    insertCmd.CommandType = System.Data.CommandType.StoredProcedure;
                                    // Column mapping: 2 id, 3 name, 4 mobile, 5 email, 6 country,
                                    // 7 state, 8 location, 9 address. Columns 1, 10 and 11 are
                                    // read but not sent.
                                    insertCmd.Parameters.AddWithValue("@Workshopid", arr[1]);
                                    insertCmd.Parameters.AddWithValue("@WorkshopName", arr[2]);
                                    insertCmd.Parameters.AddWithValue("@MobileNo", arr[3]);
                                    insertCmd.Parameters.AddWithValue("@EmailId", arr[4]);
                                    insertCmd.Parameters.AddWithValue("@Type", type);
                                    insertCmd.Parameters.AddWithValue("@Country", arr[5]);
                                    insertCmd.Parameters.AddWithValue("@Location", arr[7]);
                                    // Zone is always empty for spreadsheet rows.
                                    insertCmd.Parameters.AddWithValue("@Zone", "");
                                    insertCmd.Parameters.AddWithValue("@State", arr[6]);
                                    insertCmd.Parameters.AddWithValue("@Address", arr[8]);

                                    j = insertCmd.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing row is only flagged, and the loop goes on with the next
                            // row, so rows before and after it may still be saved.
                            failed = true;
                        }
                    }

                    // Example: rows 2 and 3 each insert one row and row 4 throws. j = 1, but
                    // failed is true, so the error alert shows although two workshops were saved.
                    if (j > 0 && !failed)
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('Dealer Details Uploaded Successfully')", true);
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
