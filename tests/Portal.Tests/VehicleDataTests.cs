/*
 * Checks the vehicle data pages. These are the DTC list with VIN, workshop and date filters and
 * paging, the plain DTC list, flashed vehicles, and live parameters rendered with names and units.
 * Rows go straight into Escan_DTC_INFO, flashing_status and live_parameter under unique VINs and
 * workshop ids. The assertions read the grid HTML that comes back.
 */
namespace Portal.Tests;

public class VehicleDataTests
{
    /// <summary>
    /// Seeds one DTC row. The workshop id goes into USER_ID, which the workshop search and the
    /// closing cleanup both match on.
    /// </summary>
    static void AddDtc(string vin, string workshop, DateTime date) =>
        Db.Exec("INSERT INTO Escan_DTC_INFO (USER_ID, DTC_CODES, DAT, USER_NAME, W_CITY, W_STATE, ZONE, IEMINO, LOCATION, MACID, ECUNAME, VIN) VALUES (@p0, 'P0101,P0234', @p1, 'Garage', 'Pune', 'Maharashtra', 'West', '356938035643809', 'Pune', '00:1B:44:11:3A:B7', 'EDC17CV53', @p2)", workshop, date, vin);

    /// <summary>
    /// Gives the day count from 1 January 2000, the argument an ASP.NET Calendar posts for a chosen
    /// day; 31 January 2000 gives "30".
    /// </summary>
    static string CalendarDay(DateTime date) => (date - new DateTime(2000, 1, 1)).Days.ToString();

    [Fact]
    public async Task DtcListFiltersByVinWorkshopAndDates()
    {
        var today = DateTime.Today;
        string inRange = Db.Unique("V"), before = Db.Unique("V"), workshop = Db.Unique("W");
        AddDtc(inRange, workshop, today.AddHours(9));
        // This row falls at 23:00 on the last day of the previous month, just outside a range
        // starting on the 1st.
        AddDtc(before, workshop, new DateTime(today.Year, today.Month, 1).AddDays(-1).AddHours(23));
        var browser = await Browser.SignIn("Service");
        await browser.Get("ShowDtc.aspx");
        Assert.Contains(inRange, browser.Html);
        Assert.Contains(before, browser.Html);

        await browser.Change("txtSearch", before);
        Assert.Contains(before, browser.Html);
        Assert.DoesNotContain(inRange, browser.Html);

        await browser.Get("ShowDtc.aspx");
        await browser.Change("txtSearchWorkshop", workshop);
        Assert.Contains(before, browser.Html);
        Assert.Contains(inRange, browser.Html);
        await browser.Change("txtSearchWorkshop", "no-such-workshop");
        Assert.DoesNotContain(inRange, browser.Html);

        await browser.Get("ShowDtc.aspx");
        await browser.Event("lnkpickdate1", "");
        // Each date is chosen by first opening its calendar through the link, then posting the day
        // number to that calendar.
        await browser.Event("datepicker1", CalendarDay(new DateTime(today.Year, today.Month, 1)));
        await browser.Event("lnkpickdate2", "");
        await browser.Event("datepicker2", CalendarDay(today));
        // The chosen end date is written into txtdtp2 as month/day/year, without leading zeros.
        Assert.Equal(today.ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture), browser.Value("txtdtp2"));
        // Ten more rows later the same day push the filtered result past one page, so inRange is
        // looked for on page 2.
        for (int i = 0; i < 10; i++) AddDtc(Db.Unique("V"), workshop, today.AddHours(10));
        await browser.Click("Button_date_data");
        Assert.DoesNotContain(before, browser.Html);
        await browser.Event("GridView1", "Page$2");
        Assert.Contains(inRange, browser.Html);
        Assert.DoesNotContain(before, browser.Html);
        // the plain DTC list keeps no order: leave it one page long
        Db.Exec("DELETE FROM Escan_DTC_INFO WHERE USER_ID = @p0", workshop);
    }

    [Fact]
    public async Task PlainDtcListShowsRows()
    {
        var vin = Db.Unique("V");
        AddDtc(vin, "W1", DateTime.Now);
        // A browser that has not signed in is sent to login from WebForm1.aspx.
        var visitor = new Browser();
        await visitor.Get("WebForm1.aspx");
        Assert.Equal("login.aspx", visitor.Page);
        var browser = await Browser.SignIn("Service");
        await browser.Get("WebForm1.aspx");
        Assert.Contains(vin, browser.Html);
        Assert.Contains("P0101,P0234", browser.Html);
    }

    [Fact]
    public async Task FlashedVehiclesListedAndSearchedByVin()
    {
        string one = Db.Unique("V"), two = Db.Unique("V");
        foreach (var vin in new[] { one, two })
            Db.Exec("INSERT INTO flashing_status (vin_number, ecu_name, dataset_name, workshop_id, status) VALUES (@p0, 'EDC17CV53', 'DS1', 'W1', 'Success')", vin);
        var browser = await Browser.SignIn("Admin");
        await browser.Get("show_flashed_vehicle_info.aspx");
        Assert.Contains(one, browser.Html);
        Assert.Contains(two, browser.Html);
        await browser.Change("txtSearch", one);
        Assert.Contains(one, browser.Html);
        Assert.DoesNotContain(two, browser.Html);

        // a postback after the session ended goes to the login page and lists nothing
        var stranger = browser.Stranger();
        await stranger.Change("txtSearch", two);
        Assert.Equal("login.aspx", stranger.Page);
        Assert.DoesNotContain(two, stranger.Html);
    }

    [Fact]
    public async Task LiveParametersShowNamesAndUnitsFromTheEcuFile()
    {
        var vin = Db.Unique("V");
        // long enough to cross several TDS packets on its way through the SQL Server stand-in
        var speeds = string.Concat(Enumerable.Range(0, 300).Select(i => ",{\"PARAMETERNAME\":\"LP004\",\"PARAMETERNAMEVAL\":\"" + i + "\"}"));
        Db.Exec("INSERT INTO live_parameter (vin_number, ecu_name, live_parameter_json) VALUES (@p0, 'EDC17CV53', @p1)", vin,
            "{\"LiveParmeter\":[{\"PARAMETERNAME\":\"LP001\",\"PARAMETERNAMEVAL\":\"1500\"},{\"PARAMETERNAME\":\"LP005\",\"PARAMETERNAMEVAL\":\"OFF\"},{\"PARAMETERNAME\":\"LP000\",\"PARAMETERNAMEVAL\":\"1.2\"}" + speeds + "]}");
        // Ten records dated a day back, each with only LP001, fill out the list so that page 2 has
        // rows to render.
        for (int i = 0; i < 10; i++)
            Db.Exec("INSERT INTO live_parameter (vin_number, ecu_name, live_parameter_json, created_on) VALUES (@p0, 'EDC17CV53', '{\"LiveParmeter\":[{\"PARAMETERNAME\":\"LP001\",\"PARAMETERNAMEVAL\":\"1500\"}]}', NOW() - INTERVAL 1 DAY)", vin);
        var browser = await Browser.SignIn("Service");
        await browser.Get("show_live_parameter.aspx");
        await browser.Change("txtSearch", vin);
        Assert.Contains("<td>Engine Speed: 1500rpm<br/>Fault Lamp Status: OFF<br/>Vehicle Speed: 0km/h<br/>", browser.Html);
        Assert.Contains("<br/>Vehicle Speed: 299km/h</td>", browser.Html);

        // page 2 goes through the ECU file too; a VIN without records empties the grid
        await browser.Event("GridView1", "Page$2");
        Assert.Contains("<td>Engine Speed: 1500rpm</td>", browser.Html);
        // No raw JSON reaches the cells on page 2.
        Assert.DoesNotContain("LiveParmeter", browser.Html);
        await browser.Change("txtSearch", Db.Unique("V"));
        Assert.DoesNotContain(vin, browser.Html);

        // records that can't be read are reported
        var unread = Db.Unique("V");
        // '{}' holds no LiveParmeter array, so the page has nothing to render and must report the
        // failure.
        Db.Exec("INSERT INTO live_parameter (vin_number, ecu_name, live_parameter_json) VALUES (@p0, 'EDC17CV53', '{}')", unread);
        await browser.Change("txtSearch", unread);
        Assert.Equal("error: Failed, Please try again.", browser.Toastr);
    }
}
