/*
 * Registers tool serial numbers from an uploaded spreadsheet, for Admin and Plant sessions. Each
 * data row after the first is read, and its serial is looked up with
 * EscanGetToolDetailsBySerialNo. Only serials not found are inserted through
 * EscanInsertToolDetails, each with a fixed list of permitted activities; existing serials are
 * skipped without notice. Results are reported per row as toasts registered under shared keys.
 * Every database call runs on the one page-level connection opened for the whole upload.
 */
using OfficeOpenXml;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class add_material_info : System.Web.UI.Page
    {
        SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        /// <summary>
        /// Row buffer; only arr[1] is filled and read by the loop below.
        /// </summary>
        private string[] arr = new string[12];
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
                string script = "$(document).ready(function () { $('[id*=btnAddMaterial]').click(); });";
                ClientScript.RegisterStartupScript(this.GetType(), "load", script, true);
            }
        }

        protected void btnAddMaterial_Click(object sender, EventArgs e)
        {
            try
            {
                if (FileUploadProduct.HasFile)
                {
                    // Every inserted serial gets this same comma-separated activity list, and
                    // nothing in the sheet changes it.
                    string permittedActivities = "Diagnostics, VCI Enable/Disable, Adjustment, Flashing";

                    int j = 0;
                    ExcelPackage excelPackage = null;
                    try
                    {
                        //Open connection
                        sqlConnection.Open();

                        //get the physical path of excel file
                        string pathToExcelFile = Server.MapPath(".") + "\\" + Path.ChangeExtension(Path.GetFileName(FileUploadProduct.FileName), ".xlsx");

                        //upload excel file in the specified folder
                        FileUploadProduct.SaveAs(pathToExcelFile);

                        OfficeOpenXml.ExcelPackage.LicenseContext = LicenseContext.NonCommercial;

                        excelPackage = new ExcelPackage(new FileInfo(pathToExcelFile));
                        ExcelWorksheet ws = excelPackage.Workbook.Worksheets[0];

                        // Skips the first used row, treating it as headings. An empty sheet has no
                        // Dimension, which throws into the catch below.
                        for (var row = ws.Dimension.Start.Row + 1; row <= ws.Dimension.End.Row; row++)
                        {
                            // Reads columns from the sheet's first used column up to column 1
                            // only, storing each value at arr[col]. For a sheet starting at column
                            // A, column A therefore ends up in arr[1].
                            for (var col = ws.Dimension.Start.Column; col < 2; col++)
                            {
                                try
                                {
                                    var value = ws.Cells[row, col].Value;
                                    if (value != null)
                                    {
                                        arr[col] = value.ToString().Trim();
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
                                // The look-up comes before the insert: a serial that is already
                                // present returns rows and is left alone, so re-uploading the same
                                // sheet inserts nothing new.
                                using (SqlCommand check = new SqlCommand("EscanGetToolDetailsBySerialNo", sqlConnection))
                                {
                                    check.CommandType = System.Data.CommandType.StoredProcedure;
                                    check.Parameters.AddWithValue("@ToolSerialNo", arr[1]);

                                    using (SqlDataReader readCheck = check.ExecuteReader())
                                    {
                                        if (!readCheck.HasRows)
                                        {
                                            // An open reader blocks other commands on the same
                                            // connection unless multiple active result sets are
                                            // enabled. The reader is therefore closed here, before
                                            // the insert, rather than left to the using block.
                                            readCheck.Close();
                                            SqlCommand insertCmd = new SqlCommand("EscanInsertToolDetails", sqlConnection);
                                            insertCmd.CommandType = System.Data.CommandType.StoredProcedure;
                                            insertCmd.Parameters.AddWithValue("@ToolSerialNo", arr[1]);
                                            insertCmd.Parameters.AddWithValue("@PermittedActivities", permittedActivities);

                                            j = insertCmd.ExecuteNonQuery();

                                            // Every inserted row registers a toast under the same
                                            // key, and ClientScript keeps only the first script
                                            // per key, so only the first insert's result is shown.
                                            if (j > 0)
                                            {
                                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Material details added successfully.','Success',{positionClass: 'toast-center-center'}); ", true);
                                            }
                                            else
                                            {
                                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Failed',{positionClass: 'toast-center-center'}); ", true);
                                            }
                                        }
                                        else
                                        {
                                            readCheck.Close();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.Write(ex.ToString());
                                // This toast uses its own key, so a row failure can appear
                                // alongside an earlier success toast. The loop then continues with
                                // the next row.
                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_error", "toastr.error('Failed, Please try again.','Failed',{positionClass: 'toast-center-center'}); ", true);
                            }
                        }

                        ws.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // Catches failures while opening the connection or while saving or opening
                        // the file. The finally block still closes the connection and disposes the
                        // package.
                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Failed',{positionClass: 'toast-center-center'}); ", true);
                    }
                    finally
                    {
                        sqlConnection.Close();
                        excelPackage?.Dispose();
                    }

                    

                }
            }
            catch (Exception ex)
            {
                // Outer handler for anything thrown outside the inner try, such as reading
                // HasFile.
                Debug.Write(ex.ToString());
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Failed',{positionClass: 'toast-center-center'}); ", true);
            }
        }
    }
}
