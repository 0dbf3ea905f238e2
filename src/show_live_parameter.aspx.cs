/*
 * Shows live parameters for a vehicle looked up by VIN, open only to Admin and Service roles. The
 * grid is filled only from txtSearch_TextChanged, which paging also calls. For each returned row
 * it picks an XML definition file from the row's ecu_name and parses the row's JSON list of
 * parameter id and value pairs. It looks up each id's display name and unit in that XML and
 * replaces the JSON cell with readable lines. Any failure shows a toast and leaves the grid
 * unbound.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security.Policy;
using System.Xml;

namespace GarviVan
{
    public class show_live_parameter : System.Web.UI.Page
    {
        protected TextBox txtSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Response.Redirect(url) ends the response, so the role check below only runs for
            // signed-in sessions.
            if (Session["id"] == null)
            {
                Response.Redirect("login.aspx");
            }
            if (Session["role"].ToString() != "Admin" && Session["role"].ToString() != "Service")
            {
                Session["toastrMessage"] = "Failed, You don't have permission to access the page";
                Response.Redirect("login.aspx");
            }
            // Page_Load does no binding, so the grid stays empty until a VIN is searched.
            GridView1.Attributes.Add("style", "word-break:break-all; word-wrap:break-word");
        }
        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            // No separate bind method exists here, so paging reruns the full lookup and XML
            // translation with the current search text.
            txtSearch_TextChanged(sender, e);

        }

        /// <summary>
        /// Shape of each JSON item: PARAMETERNAME holds the id matched against the XML, and
        /// PARAMETERNAMEVAL holds the raw value.
        /// </summary>
        public class LiveParameter
        {
            public string PARAMETERNAME { get; set; }
            public string PARAMETERNAMEVAL { get; set; }

        }
        public class Parameter
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// One database call brings every row for the VIN; each row is rewritten in memory before
        /// the DataTable is bound.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("BelteroGetLiveParameterByVin", con))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter())
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@VinNumber", txtSearch.Text.Trim());
                            cmd.Connection = con;
                            adapter.SelectCommand = cmd;
                            using (DataTable dt = new DataTable())
                            {
                                adapter.Fill(dt);

                                if (dt != null)
                                {
                                    foreach (DataRow row in dt.Rows)
                                    {
                                        string ecuType = row["ecu_name"].ToString();
                                        string Filename = "";

                                        // Each known ecu_name maps to one XML file under
                                        // ~/FENBETO_XML.
                                        switch (ecuType)
                                        {
                                            case "BOSCH MD1CS018 OBD-I":
                                                Filename = "md1cs018_smlbsvi_070723.xml";
                                                break;
                                            case "BOSCH MD1CS018 OBD-II":
                                                Filename = "md1cs018_smlbsvi_obdii_20062023.xml";
                                                break;
                                            case "CNG A43B OBD-II":
                                                Filename = "cng_a43b_smlbsvi_obdii_20062023.xml";
                                                break;
                                            case "WABCO ESC OBD-II":
                                                Filename = "wabco_abs_esc_smlbsvi_obdii.xml";
                                                break;
                                            case "EDC17CV53":
                                                Filename = "edc17cv53_21082023.xml";
                                                break;
                                            case "CNG AF36":
                                                Filename = "afs_a36_30082023.xml";
                                                break;
                                            case "CNG AF34":
                                                Filename = "afs_a34_30082023.xml";
                                                break;
                                            // Any unmatched ecu_name falls back to the same file
                                            // as the last named case.
                                            default:
                                                Filename = "afs_a34_30082023.xml";
                                                break;
                                        }

                                        string jsonString = row["live_parameter_json"].ToString();
                                        
                                        // The JSON must be an object whose properties are arrays
                                        // of LiveParameter items; other shapes throw and are
                                        // handled by the outer catch.
                                        var jsonData = JsonConvert.DeserializeObject<Dictionary<string, List<LiveParameter>>>(jsonString);

                                        // Access the desired data by hierarchy
                                        List<LiveParameter> parameterList = jsonData["LiveParmeter"];

                                        List<string> resultList = new List<string>();
                                        XmlDocument xmlDoc = new XmlDocument();
                                        // The file is reloaded for every row, even when
                                        // consecutive rows share the same ECU file.
                                        xmlDoc.Load(Server.MapPath("~/FENBETO_XML/"+ Filename)); // Load XML document
                                        XmlNodeList xmlNodes = xmlDoc.SelectNodes("//parameter[ancestor::parameter_set[(@command='ESLD')]]");

                                  

                                        // Iterate through the LiveParameter items
                                        foreach (LiveParameter liveParameter in parameterList)
                                        {
                                            // Skips any parameter_set named 'ECU Details' and
                                            // matches on the child id element's text. If several
                                            // sets contain the id, the first match in document
                                            // order wins.
                                            XmlNode nameNode = xmlDoc.SelectSingleNode("//parameter_set[not(@name='ECU Details')]/parameter[id='"+ liveParameter.PARAMETERNAME+ "']/name");
                                            XmlNode unitNode = xmlDoc.SelectSingleNode("//parameter_set[not(@name='ECU Details')]/parameter[id='"+ liveParameter.PARAMETERNAME+"']/unit");
                                            // Ids with no matching name in the XML are dropped
                                            // from the output.
                                            if (nameNode != null)
                                            {
                                                string name = nameNode.InnerText;
                                                // A unit of "-" means none. Otherwise the unit is
                                                // appended with no space: name "Speed", value "40"
                                                // and unit "km/h" give "Speed: 40km/h", while unit
                                                // "-" gives "Speed: 40".
                                                if(unitNode != null && unitNode.InnerText!="-")
                                                {
                                                    string unit = unitNode.InnerText;
                                                    resultList.Add(name + ": " + liveParameter.PARAMETERNAMEVAL+unit);
                                                } 
                                                else
                                                {
                                                    resultList.Add(name + ": " + liveParameter.PARAMETERNAMEVAL);
                                                }
                                            }
                                        }
                                        // The cell's JSON is replaced by the joined lines, so the
                                        // grid shows one "name: value" line per parameter.
                                        row["live_parameter_json"] = string.Join("<br/>", resultList);

                                    }
                                    this.GridView1.DataSource = dt;
                                    this.GridView1.DataBind();
                                }


                            }
                        }
                    }
                }
            }


            catch (Exception)
            {
                // Any failure, such as a database error, malformed JSON, a missing key or a
                // missing XML file, is reported as a toast, and the grid is not rebound.
                ClientScript.RegisterStartupScript(this.GetType(), "toastr_message", "toastr.error('Failed, Please try again.','Error',{positionClass: 'toast-center-center'}); ", true);
            }
        }
    }
}
