/*
 * Handles a page where a file uploaded for a chosen ECU is saved as a .hex file in a server folder
 * named after that ECU. The page then runs autosplit-console.exe on that folder, uploads every
 * non-.hex file the tool leaves in a subfolder named after the dataset to a Cloud Storage bucket,
 * and records each one through the InsertSplittedDatasetFile procedure. Page_Load checks the
 * session, fills the ECU list once and makes sure a default FirebaseApp exists. Changing the ECU
 * selection calls GetJsonFile, which reads that ECU's stored bucket,object reference and keeps a
 * local copy of the object as BlockDetails.json. The upload handler shares the page-level
 * connection and the dataset_name and fileUrl fields across its steps. The user sees results only
 * through toastr scripts registered on the response.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Configuration;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Text;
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
    public partial class add_dataset_details : System.Web.UI.Page
    {
        private static string[] arr = new string[12];
        /// <summary>
        /// One connection per page object, opened at the start of btnAddDataset_Click and closed in
        /// its finally block; every per-file insert in that handler runs on it.
        /// </summary>
        private SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString);
        string destinationFilePath = "";
        /// <summary>
        /// The uploaded file's name without its extension; it names both the local subfolder the
        /// split tool is expected to produce and the storage prefix of the uploaded pieces.
        /// </summary>
        string dataset_name = "";
        /// <summary>
        /// Holds the last successful upload's reference as bucket,objectPath; it is overwritten for
        /// each piece just before that piece's row is inserted.
        /// </summary>
        string fileUrl = "";

        /// <summary>
        /// Resolved when the page object is constructed; Page_Load passes it to FirebaseApp.Create
        /// whenever a request finds no default app yet.
        /// </summary>
        string relativePathToKeyFile = System.Web.Hosting.HostingEnvironment.MapPath("~/firebase-service-account-key.json");
        
        protected void Page_Load(object sender, EventArgs e)
       {
            // Response.Redirect with a single argument ends the response, so a request without a
            // session id runs none of the code below.
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            if (!IsPostBack)
            {
                // On the first load this script clicks every element whose id contains
                // btnAddDataset once the DOM is ready, so that element's click runs in the browser
                // without user action.
                string script = "$(document).ready(function () { $('[id*=btnAddDataset]').click(); });";
                ClientScript.RegisterStartupScript(this.GetType(), "load", script, true);

                // Filled only on the first load, so postbacks do not append the same ECU names to
                // the list again.
                GetEcuDetails();
                // select ecu from database

            }

            // check firebase app initialized or not
            lock (typeof(FirebaseApp))
            {
                // FirebaseApp.Create fails when a default app already exists, so the null check
                // sits inside the lock to keep two concurrent first requests from both creating
                // it.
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
        /// Fills SelectEcu from the GetEcuName procedure: every non-empty cell of every returned
        /// column becomes an item with the same text and value, so a row holding ECU1 adds the item
        /// ECU1/ECU1. The adapter opens and closes the connection itself during Fill.
        /// </summary>
        private void GetEcuDetails()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("GetEcuName", conn))
                    {
                        using (SqlDataAdapter adp = new SqlDataAdapter())
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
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
                                            SelectEcu.Items.Add(new ListItem(st, st));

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
                // Errors go only to the console; the user gets a generic toastr error and the list
                // keeps whatever items were added before the failure.
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.ToString());
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
            }
        }

        /// <summary>
        /// Runs the whole pipeline for one upload: save under the ECU folder, split with the
        /// external tool, then upload and record each piece. Every failure path registers a toastr
        /// error, and the shared connection is closed in finally whatever happened.
        /// </summary>
        protected void btnAddDataset_Click(object sender, EventArgs e)
        {
            Debug.WriteLine("Inside Button Click");
            // HasFile is false when no file was chosen or the posted file is empty; in that case
            // nothing is written or opened and only the warning in the else branch is shown.
            if (FileUploadProduct.HasFile)
            {

                Debug.WriteLine("Inside Has File");

                try
                {
                    // Opened before any file work so the per-piece inserts further down can use
                    // it; only the finally block closes it.
                    sqlConnection.Open();


                    HttpPostedFile fileToSplit = FileUploadProduct.PostedFile;

                    //creating folder for ecu file details

                    string filename = Path.ChangeExtension(Path.GetFileName(fileToSplit.FileName), ".hex");
                    // The saved copy always gets a .hex extension and the dataset name is the bare
                    // upload name: data.bin is stored as data.hex, and dataset_name becomes data.
                    dataset_name = Path.GetFileNameWithoutExtension(fileToSplit.FileName);

    
                    Debug.WriteLine(filename);

                    // The folder is named after the selected ECU's value, e.g. ~/ECU1/, and maps
                    // to a physical path ending in a backslash; it is created if missing.
                    string subfolderPath = HostingEnvironment.MapPath("~/" + SelectEcu.SelectedValue + "/");
                    //Next create the destination path for our file
                    //First, check our subfolder exists and create it if it doesn't
                    if (!Directory.Exists(subfolderPath))
                    {
                        Directory.CreateDirectory(subfolderPath);
                    }


                    // File.Create below truncates an existing file, so uploading the same name
                    // again for the same ECU replaces the earlier copy.
                    destinationFilePath = System.IO.Path.Combine(subfolderPath , filename); 



                    //Save the file on our server
                    using (Stream fileStream = fileToSplit.InputStream)
                    {
                        using (FileStream targetStream = File.Create(destinationFilePath))
                        {
                            fileStream.CopyTo(targetStream);
                        }
                    }


                    // Run exe to split the uploaded file
            

                    string splitProcessPath = HostingEnvironment.MapPath("~/autosplit-console.exe");
                    // The tool is given the ECU folder as its only argument, not the path of the
                    // saved file.
                    Process ExternalProcess = new Process();

                    ExternalProcess.StartInfo.FileName = splitProcessPath;



                    // The trailing backslash is trimmed because a backslash just before the
                    // closing quote would make standard Windows argument parsing treat that quote
                    // as a literal character.
                    ExternalProcess.StartInfo.Arguments = "\"" + subfolderPath.TrimEnd('\\') + "\"";
                    Debug.WriteLine("Destination Folder:" + ExternalProcess.StartInfo.Arguments);


                    // Redirection needs shell execution off; both streams are read asynchronously
                    // below so the child cannot stall on a full pipe while this request waits for
                    // it.
                    ExternalProcess.StartInfo.UseShellExecute = false;
                    ExternalProcess.StartInfo.RedirectStandardOutput = true;
                    ExternalProcess.StartInfo.RedirectStandardError = true;
                    ExternalProcess.EnableRaisingEvents = true;

                    // Exited is raised only because EnableRaisingEvents is set; like the two
                    // output handlers, it only writes to the debug trace.
                    ExternalProcess.Exited += (sender1, e1) =>
                    {
                        Debug.WriteLine($"Process exited with code {ExternalProcess.ExitCode}");
                    };

                    ExternalProcess.OutputDataReceived += (sender1, e1) =>
                    {
                        Debug.WriteLine($"Output: {e1.Data}");
                    };

                    ExternalProcess.ErrorDataReceived += (sender1, e1) =>
                    {
                        Debug.WriteLine($"Error: {e1.Data}");
                    };

                    ExternalProcess.Start();
                    ExternalProcess.BeginOutputReadLine();
                    ExternalProcess.BeginErrorReadLine();
                    // Blocks the request thread until the tool has finished, so ExitCode is valid
                    // on the next line.
                    ExternalProcess.WaitForExit();

                    // Only exit code 0 counts as a successful split; any other code skips the
                    // upload entirely and shows the split failure message.
                    if (ExternalProcess.ExitCode == 0)
                    {
                        Debug.WriteLine("Successful");

                        // ------------------- FIREBASE UPLOAD -------------------------------



                        string upload_status = "";

                        //Get the service account key
                        string keyfile = HostingEnvironment.MapPath("~/firebase-service-account-key.json");

                        // Check if the file exists in the specified path
                        string sourceFilePath = System.IO.Path.Combine(HostingEnvironment.MapPath("~/" + SelectEcu.SelectedValue + "/"), dataset_name);

                        // Without the key file nothing is uploaded and the user sees a key error.
                        if (File.Exists(keyfile))
                        {
                        string bucket = "your-project-id.appspot.com";
                        
                        Debug.WriteLine(sourceFilePath);

                         // The split output is expected in a subfolder named after the dataset,
                         // e.g. ~/ECU1/data/; if that folder is absent the user is told to upload
                         // a valid file.
                         if (Directory.Exists(sourceFilePath))
                             {

                                    // BaseUri is read from the StorageBaseUri app setting, so the
                                    // client sends its requests to that endpoint.
                                    StorageClient storageClient = new StorageClientBuilder { Credential = GoogleCredential.FromFile(keyfile), BaseUri = ConfigurationManager.AppSettings["StorageBaseUri"] }.Build();

                                    string[] full_ecu_file_names = Directory.GetFiles(sourceFilePath);

                                    foreach(string full_ecu_file_name in full_ecu_file_names)
                                    {
                                        string ecu_file_name = Path.GetFileName(full_ecu_file_name);

                                        // Names containing .hex in any letter case are skipped:
                                        // part1.bin is uploaded but DATA.HEX is not. If nothing is
                                        // left after this filter, no row is inserted and no toastr
                                        // is registered.
                                        if (!ecu_file_name.ToLower().Contains(".hex"))
                                        {
                                            Debug.WriteLine(ecu_file_name);

                                            //---------- 1. upload splitted file to firebase ---------------

                                            string destinationPath = "FENBETO/Escan/Dataset_Files/" + dataset_name + "/" + ecu_file_name; // Specify the desired destination path in the storage bucket

                                            using (var fileStream = new FileStream(full_ecu_file_name, FileMode.Open))
                                            {
                                                var dataObject = storageClient.UploadObject(bucket, destinationPath, null, fileStream);
                                                if (dataObject != null)
                                                {
                                                    upload_status = "success";
                                                    // Stored as the bucket and object path joined by a
                                                    // comma, the same format GetJsonFile splits when it
                                                    // reads an ECU's reference.
                                                    fileUrl = bucket + "," + destinationPath;
                                                }
                                                else
                                                {
                                                    upload_status = "fail";
                                                }
                                            }


                                            // insert in db

                                            if (upload_status == "success")
                                            {
                                                // One row is inserted per uploaded piece, with the
                                                // ECU, stage and type taken from the form for every
                                                // piece alike.
                                                using (SqlCommand cmd = new SqlCommand("InsertSplittedDatasetFile", sqlConnection))
                                                {
                                                    cmd.CommandType = CommandType.StoredProcedure;
                                                    cmd.Parameters.AddWithValue("@EcuName", SelectEcu.SelectedValue);
                                                    cmd.Parameters.AddWithValue("@FileName", ecu_file_name);
                                                    cmd.Parameters.AddWithValue("@FileUrl", fileUrl);
                                                    cmd.Parameters.AddWithValue("@Stage", stage.Text);
                                                    cmd.Parameters.AddWithValue("@EcuType", ecu_type.Text);
                                                    // CreatedBy is the constant 1, not a value taken
                                                    // from the session.
                                                    cmd.Parameters.AddWithValue("@CreatedBy", 1);
                                                    cmd.Parameters.AddWithValue("@DatasetName", dataset_name);



                                                    int count = cmd.ExecuteNonQuery();

                                                    // Every toastr call here uses the key
                                                    // toastr_message, and the script manager registers a
                                                    // given type and key only once per request, so the
                                                    // user sees the outcome of the first piece only.
                                                    if (count > 0)
                                                    {
                                                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.success('Dataset files added successfully','Success',{positionClass: 'toast-center-center'}); ", true);

                                                    }
                                                    else
                                                    {

                                                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed to upload  dataset files','Failed',{positionClass: 'toast-center-center'}); ", true);

                                                    }
                                                }
                                            }
                                            

                                            else
                                            {
                                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed to upload dataset files','Failed',{positionClass: 'toast-center-center'}); ", true);

                                            }

                                        }
                                    }
                                    storageClient.Dispose();

                            }
                            else
                            {
                                upload_status = "folder_not_exist";
                                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Please upload a valid File','Failed',{positionClass: 'toast-center-center'}); ", true);
                            }

                        }
                        else
                        {
                            upload_status = "key_fail";
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Key file does not exist','Failed',{positionClass: 'toast-center-center'}); ", true);
                        }
                    }
                    else
                    {
                        Debug.WriteLine("Failed");

                        ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed to split the .hex file, Please try again.','Failed',{positionClass: 'toast-center-center'}); ", true);

                    }

                    }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message + ex.ToString());
                    // Any exception in saving, splitting, uploading or inserting ends up here with
                    // a generic message; rows already inserted for earlier pieces are kept.
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Failed',{positionClass: 'toast-center-center'}); ", true);
                }
                finally 
                { sqlConnection.Close(); }
            }
            else
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.warning('Please upload a valid file','Failed',{positionClass: 'toast-center-center'}); ", true);
            }
        }

       

        protected void Select2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs when the ECU selection changes and fetches that ECU's JSON file into its local
        /// folder.
        /// </summary>
        protected void SelectECU_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetJsonFile();


        }

        /// <summary>
        /// Reads the selected ECU's stored reference through GetEcuJsonFile and, when it names a
        /// bucket and an object, downloads that object into the ECU folder as BlockDetails.json.
        /// </summary>
        private void GetJsonFile()
        {

            // The item value NULL counts as no ECU chosen and only produces an error toastr.
            if (SelectEcu.SelectedValue != "NULL")
            {
                string url = "";
                using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("GetEcuJsonFile"))
                    {
                        con.Open();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@EcuName", SelectEcu.SelectedValue);
                        using (SqlDataReader sdr = cmd.ExecuteReader())
                        {
                            if (sdr.HasRows)
                            {
                                // If several rows come back, the first column of the last row is
                                // the one kept.
                                while (sdr.Read())
                                {

                                    url = sdr.GetString(0);

                                }
                                sdr.Close();

                            }
                            else
                            {

                                sdr.Close();

                            }

                        }

                    }
                }
                if (!string.IsNullOrEmpty(url))
                {
                    // The reference is split on commas: a,b gives bucket a and object b. With
                    // fewer than two parts nothing happens and no message is shown, and any parts
                    // after the second are ignored.
                    string[] bucket_and_filename = url.Split(',');
                    if (bucket_and_filename.Length >= 2)
                    {
                        // check firebase json key file
                        string firebaseKeyFilePath = HostingEnvironment.MapPath("~/firebase-service-account-key.json");
                        if (File.Exists(firebaseKeyFilePath))
                        {

                            string bucketName = bucket_and_filename[0];
                            string objectName = bucket_and_filename[1];

                            var storageClient = new StorageClientBuilder { Credential = GoogleCredential.FromFile(firebaseKeyFilePath), BaseUri = ConfigurationManager.AppSettings["StorageBaseUri"] }.Build();
                            // The whole object is buffered in memory before anything is written to
                            // disk.
                            var memoryStream = new MemoryStream();
                            storageClient.DownloadObject(bucketName, objectName, memoryStream);
                            storageClient.Dispose();

                            // get local folder path
                            string folderPath = HostingEnvironment.MapPath("~/" + SelectEcu.SelectedValue + "/");

                            string block_file_path = Path.Combine(folderPath, "BlockDetails.json");


                            if (!Directory.Exists(folderPath))
                            {
                                Directory.CreateDirectory(folderPath);
                            }

                            Debug.WriteLine(block_file_path);
                            // An existing BlockDetails.json is never overwritten, so the object is
                            // downloaded on every selection change but only the first copy written
                            // for that ECU folder is kept.
                            if (!File.Exists(block_file_path))
                            {
                                File.WriteAllBytes(block_file_path, memoryStream.ToArray());
                            }


                        }
                        else
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('JSON key file does not exist','Failed',{positionClass: 'toast-center-center'}); ", true);

                        }
                    }



                }

                else
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('No JSON file is present for this ECU','Failed',{positionClass: 'toast-center-center'}); ", true);

                }

            }
            else 
            {
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please select a valid ECU','Failed',{positionClass: 'toast-center-center'}); ", true);
            }


        }

    }
}
