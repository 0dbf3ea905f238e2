/*
 * Page whose code-behind contains only an empty Page_Load, so no server-side processing of the
 * form's fields happens here.
 */
using System;
using Google.Cloud.Storage.V1;
using Newtonsoft.Json;
using System.Data.SqlClient;
using OfficeOpenXml;

namespace GarviVan
{
    public partial class add_workshop : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
