/*
 * Page class with an empty load handler; it loads no data and runs no session check.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class material_info_list : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
          

        }
    }
}
