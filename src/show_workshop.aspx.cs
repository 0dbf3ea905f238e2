/*
 * Workshop listing for Admin or Plant users, with a search by workshop id and a date-range filter
 * picked through two calendars. Page_Load checks the session and binds the grid on every request,
 * and BindGrid picks the stored procedure from the page's current inputs. The search box and date
 * button handlers then query again and rebind the same grid with their own results. The calendar
 * handlers copy the chosen date into the matching textbox and hide the calendar.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace GarviVan
{
    public partial class show_workshop : System.Web.UI.Page
    {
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
            // Binding runs on postbacks too, so the grid is refreshed from the current inputs
            // before any event handler rebinds it.
            this.BindGrid();
        }

        protected void OnPaging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            this.BindGrid();
        }
        private void BindGrid()
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("EscanGetAllWorkshopDetails", con))
                {
                    // Priority: a workshop id search wins; otherwise both dates must be filled for
                    // the date query; otherwise every workshop is listed. With only one date
                    // filled, the full list is shown.
                    if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                    {
                        cmd.CommandText = "EscanGetWorkshopDetails";
                        cmd.Parameters.AddWithValue("@WorkshopId", txtSearch.Text.Trim());
                    }
                    else if (!string.IsNullOrEmpty(txtdtp1.Text.Trim()) && !string.IsNullOrEmpty(txtdtp2.Text.Trim()))
                    {
                        cmd.CommandText = "GetEscanDTCByDate";
                        cmd.Parameters.AddWithValue("@p_from_date1", txtdtp1.Text.Trim());
                        cmd.Parameters.AddWithValue("@p_to_date1", txtdtp2.Text.Trim());
                    }
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        // Set after the choice above, so it applies to whichever procedure was
                        // picked.
                        cmd.CommandType = CommandType.StoredProcedure;


                        sda.SelectCommand = cmd;
                        using (DataTable dt = new DataTable())
                        {
                            sda.Fill(dt);
                            GridView1.DataSource = dt;
                            GridView1.DataBind();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Queries by the trimmed search text alone, even when it is empty, and replaces the grid
        /// bound in Page_Load.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("EscanGetWorkshopDetails", con))
                {
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@WorkshopId", txtSearch.Text.Trim());
                        cmd.Connection = con;
                        sda.SelectCommand = cmd;
                        
                        using (DataTable dt = new DataTable())
                        {                            
                            sda.Fill(dt);
                            GridView1.DataSource = dt;
                            GridView1.DataBind();
                        }
                    }
                }
            }
        }

        protected void datepicker1_SelectionChanged(object sender, EventArgs e)
        {
            // ToShortDateString uses the current culture's short date pattern, and that text is
            // passed as-is to the date procedure.
            txtdtp1.Text = datepicker1.SelectedDate.ToShortDateString();
            datepicker1.Visible = false;
        }

        protected void datepicker2_SelectionChanged(object sender, EventArgs e)
        {
            txtdtp2.Text = datepicker2.SelectedDate.ToShortDateString();
            datepicker2.Visible = false;
        }

        /// <summary>
        /// Shows the calendar; choosing a date hides it again.
        /// </summary>
        protected void lnkpickdate1_Click(object sender, EventArgs e)
        {
            datepicker1.Visible = true;
        }

        protected void lnkpickdate2_Click(object sender, EventArgs e)
        {
            datepicker2.Visible = true;
        }

        protected void Button_date_data_Click(object sender, EventArgs e)
        {

            using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString))
            {
                try
                {
                    // Runs the same query BindGrid uses when both dates are set, but skips
                    // BindGrid's search-box check, so the dates apply even if a workshop id is
                    // typed.
                    SqlCommand cmd = new SqlCommand("GetEscanDTCByDate", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@p_from_date1", txtdtp1.Text.Trim());
                    cmd.Parameters.AddWithValue("@p_to_date1", txtdtp2.Text.Trim());

                    // 0 removes the command time limit, so a long date-range query waits until it
                    // finishes.
                    cmd.CommandTimeout = 0;
                    SqlDataAdapter da = new SqlDataAdapter();
                    DataTable dt = new DataTable();
                    da.SelectCommand = cmd;
                    da.Fill(dt);
                    GridView1.DataSource = dt;
                    GridView1.DataBind();
                }
                catch (Exception) { throw; }
            }
        }
    }
}
