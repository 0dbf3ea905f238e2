/*
 * Uploads one file for an ECU name typed by the user to a Cloud Storage bucket, then records the
 * resulting bucket,object reference with that name through a stored procedure. The click handler
 * checks the name, calls UploadFileToFirebase and branches on the status string it returns. The
 * upload leaves the reference in the fileUrl field, which the insert then reads, so the two must
 * run in that order within one request. Page_Load applies the same session check and default
 * FirebaseApp setup as the dataset page.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Configuration;
using System.IO;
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
using System.Diagnostics;
using System.Windows.Forms;
using FirebaseAdmin;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Storage.V1;
using Google.Apis.Storage.v1;
using Google.Apis.Upload;
using System.IO.Packaging;



namespace GarviVan
{
    public partial class add_ecu_details : System.Web.UI.Page
    {
        /// <summary>
        /// Set by UploadFileToFirebase to bucket,objectPath on success and read by the click
        /// handler's insert; it stays empty when the upload did not succeed.
        /// </summary>
        private string fileUrl = "";
        private string file_name = "";

        string relativePathToKeyFile = System.Web.Hosting.HostingEnvironment.MapPath("~/firebase-service-account-key.json");
        /// <summary>
        /// Opened only after the upload has succeeded, and closed in the click handler's finally
        /// block.
        /// </summary>
        private SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        

       
        protected void Page_Load(object sender, EventArgs e)
       {
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            //  check firebase app initialized or not
            lock (typeof(FirebaseApp))
            {
                // Create is called only while no default app exists, and the check runs inside the
                // lock so that concurrent first requests do not both create the app.
                if (FirebaseApp.DefaultInstance == null)
                {
                    FirebaseApp.Create(new AppOptions()
                    {
                        Credential = GoogleCredential.FromFile(relativePathToKeyFile),
                    });

                }
            }
        }
        
        /// <summary>
        /// Returns a status string instead of throwing. The values are success; fail; file_null
        /// when no file or an empty one was posted; key_fail when the key file is missing; or the
        /// exception text when anything throws. The caller handles success, file_null and key_fail
        /// on their own and treats everything else as a generic failure.
        /// </summary>
        private string UploadFileToFirebase()
        {
            string upload_status = "";
            try
            {


                // check firebase json key file
                string firebaseKeyFilePath = System.Web.Hosting.HostingEnvironment.MapPath("~/firebase-service-account-key.json");
                if (File.Exists(firebaseKeyFilePath))
                {
                    HttpPostedFile fileToUpload = FileUploadProduct.PostedFile;
                    // custom values
                    string firebaseBucketPath = "your-project-id.appspot.com";

                    if (fileToUpload != null && fileToUpload.ContentLength > 0)
                    {
                        file_name = Path.GetFileName(fileToUpload.FileName);
                        string destinationPath = "FENBETO/Escan/Ecu_Json_Files/" + txt_ecu.Text.Trim() + "/" + Path.GetFileName(fileToUpload.FileName); // Specify the desired destination path in the storage bucket

                        using (var fileStream = fileToUpload.InputStream)
                        {
                            //  create a storage cilent to access the storage service
                            var storageClient = new StorageClientBuilder { Credential = GoogleCredential.FromFile(firebaseKeyFilePath), BaseUri = ConfigurationManager.AppSettings["StorageBaseUri"] }.Build();

                            var dataObject = storageClient.UploadObject(firebaseBucketPath, destinationPath, null, fileStream);
                            storageClient.Dispose();
                            if (dataObject != null)
                            {
                                upload_status = "success";
                                // Bucket and object path joined by a comma, the format GetJsonFile
                                // on the dataset page splits to download this file again.
                                fileUrl = firebaseBucketPath + "," + destinationPath;
                                string encodedFileUrl = HttpUtility.HtmlEncode(fileUrl);
                                // The encoded reference is written straight into the response
                                // output, ahead of the rendered page.
                                Response.Write("File uploaded successfully. File URL: <a href='" + encodedFileUrl + "' target='_blank'>" + encodedFileUrl + "</a><br>");

                            }
                            else 
                            {
                                upload_status = "fail";
                                Response.Write("File upload failed.");
                            }
                        }
                    }
                    else 
                    {
                        upload_status = "file_null";
                    }
                }
                else
                {
                    upload_status = "key_fail";
                }


            }
            catch (Exception ex)
            {
                // The exception text becomes the status, which never equals a value the caller
                // tests, so it ends in the generic failure branch.
                upload_status = ex.Message + "-------------------" + ex.ToString();
            }
            return upload_status;
          
        }
      

        protected void btnAddDataset_Click(object sender, EventArgs e)
        {
            // An empty ECU name stops here before any upload, so nothing reaches the bucket or the
            // database.
            if(txt_ecu.Text == "" || txt_ecu.Text == null)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Enter ECU name to add new file','Failed',{positionClass: 'toast-center-center'}); ", true);
            }
            else
            {
                  try
                   {


                        // ------------------- FIREBASE UPLOAD -------------------------------



                        string upload_status = UploadFileToFirebase();

                        Debug.WriteLine(upload_status); 
                   
                        // The connection is opened only on this branch; the Close in finally does
                        // nothing when the connection was never opened.
                        if (upload_status == "success")
                        {
                         sqlConnection.Open();
                        using (SqlCommand cmd = new SqlCommand("InsertFenbetoEcuJsonFile", sqlConnection))
                         {
                             cmd.CommandType = CommandType.StoredProcedure;
                             cmd.Parameters.AddWithValue("@FileUrl", fileUrl);
                             cmd.Parameters.AddWithValue("@EcuName", txt_ecu.Text.Trim());

                             int count = cmd.ExecuteNonQuery();

                             if (count > 0)
                             {
                                 ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('ECU details added successfully','Success',{positionClass: 'toast-center-center'}); ", true);

                             }
                             else
                             {

                                 ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed to upload  details','Failed',{positionClass: 'toast-center-center'}); ", true);

                             }
                         }
                     
                        }
                        else if (upload_status == "file_null")
                        {
                             ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Upload a valid File','Failed',{positionClass: 'toast-center-center'}); ", true);

                        }
                        else if (upload_status == "key_fail")
                        {
                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Key file does not exist','Failed',{positionClass: 'toast-center-center'}); ", true);

             }


                    else
                        {
                             ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed to upload ECU details','Failed',{positionClass: 'toast-center-center'}); ", true);

                        }



                    }

                     catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message + ex.ToString());
                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed to upload ECU details','Failed',{positionClass: 'toast-center-center'}); ", true);
                    }
                    finally 
                    { sqlConnection.Close(); }

                }
                        
            }
        



      
    }
}
