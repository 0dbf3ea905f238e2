/*
 * Drives the tool pages end to end. Rows are seeded straight into the tool and workshop tables, a
 * signed-in browser posts the forms, and the assertions read toastr messages, page HTML and the
 * tables back. Every serial and workshop id is made unique per test, so tests sharing the database
 * never match each other's rows. Several tests also replay a postback from a browser whose session
 * has ended, and check that it lands on login and changes nothing.
 */
namespace Portal.Tests;

public class ToolTests
{
    /// <summary>
    /// Seeds a tool permitted only Diagnostics; by default it is active (status 1) and has no
    /// workshop.
    /// </summary>
    static void AddTool(string serial, string workshop = null, int status = 1) =>
        Db.Exec("INSERT INTO tool (tool_serial_no, status, workshop_id, permitted_activities) VALUES (@p0, @p1, @p2, 'Diagnostics')", serial, status, workshop);

    static void AddWorkshop(string id) =>
        Db.Exec("INSERT INTO workshop (workshop_id, workshop_name, type, country) VALUES (@p0, 'Garage', 'Domestic', 'India')", id);

    [Fact]
    public async Task ImportToolsFromWorkbook()
    {
        // stored exists beforehand with status 0, and the workbook lists first twice and stored
        // once. The import must therefore skip both the repeat and the existing serial.
        string stored = Db.Unique("T"), first = Db.Unique("T"), second = Db.Unique("T");
        AddTool(stored, status: 0);
        var browser = await Browser.SignIn("Plant");
        await browser.Get("add_material_info.aspx");
        browser.Attach("FileUploadProduct", "tools.xlsx", Workbook.Of(new[] { "Serial" }, new[] { first }, new[] { stored }, new[] { second }, new[] { first }));
        await browser.Click("btnAddMaterial");
        Assert.Equal("success: Material details added successfully.", browser.Toastr);
        // COUNT(*) comes back as a long, hence 2L. A count of exactly 2 shows first was stored
        // once despite its repeat, active, with no workshop and all four activities joined by ",
        // ".
        Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM tool WHERE tool_serial_no IN (@p0, @p1) AND status = 1 AND workshop_id IS NULL AND permitted_activities = 'Diagnostics, VCI Enable/Disable, Adjustment, Flashing'", first, second));
        // The pre-existing tool keeps status 0, so the import did not overwrite it.
        Assert.Equal(0, Db.Scalar("SELECT status FROM tool WHERE tool_serial_no = @p0", stored));

        // a row that can't be stored is reported
        await browser.Get("add_material_info.aspx");
        // Six serials joined by spaces make one over-long serial in a single cell.
        browser.Attach("FileUploadProduct", "tools.xlsx", Workbook.Of(new[] { "Serial" }, new[] { string.Join(" ", first, second, stored, first, second, stored) }));
        await browser.Click("btnAddMaterial");
        // The failure is looked for as a toastr.error call in the returned HTML.
        Assert.Contains("toastr.error('Failed, Please try again.'", browser.Html);
    }

    [Fact]
    public async Task ListAndSearchTools()
    {
        string one = Db.Unique("T"), two = Db.Unique("T");
        AddTool(one);
        AddTool(two);
        var browser = await Browser.SignIn("Admin");
        await browser.Get("show_material_info_form.aspx");
        Assert.Contains(one, browser.Html);
        Assert.Contains(two, browser.Html);
        // Changing txtSearch posts back, and the grid then holds only the matching serial.
        await browser.Change("txtSearch", two);
        Assert.Contains(two, browser.Html);
        Assert.DoesNotContain(one, browser.Html);

        // a postback after the session ended goes to the login page and lists nothing
        var stranger = browser.Stranger();
        await stranger.Change("txtSearch", one);
        Assert.Equal("login.aspx", stranger.Page);
        Assert.DoesNotContain(one, stranger.Html);
    }

    [Fact]
    public async Task AssignWorkshopToTool()
    {
        string serial = Db.Unique("T"), workshop = Db.Unique("W");
        AddTool(serial);
        AddWorkshop(workshop);
        var browser = await Browser.SignIn("Plant");
        await browser.Get("edit_material_info.aspx");
        // Tools without a workshop are offered in the dropdown; once assigned, the serial leaves
        // the list, as the last assertion checks.
        Assert.Contains($"<option value=\"{serial}\">", browser.Html);

        // An unknown workshop id is refused, and the tool keeps no workshop.
        browser.Set("ddlToolSerialNo", serial).Set("txtWorkshopId", "no-such-workshop");
        await browser.Click("btnUpdateWorkshopId");
        Assert.Equal("error: Failed, Workshop id does not exist", browser.Toastr);

        browser.Set("ddlToolSerialNo", serial).Set("txtWorkshopId", workshop);
        await browser.Click("btnUpdateWorkshopId");
        Assert.Equal("success: Workshop id added successfully with tool serial no.", browser.Toastr);
        // The stored workshop_id now equals the unique id seeded above.
        Assert.Equal(workshop, Db.Scalar("SELECT workshop_id FROM tool WHERE tool_serial_no = @p0", serial));
        Assert.DoesNotContain($"<option value=\"{serial}\">", browser.Html);
    }

    [Fact]
    public async Task SaveAndLoadPermittedActivities()
    {
        // Two workshops with one tool each. The other workshop's tool keeps the seeded
        // Diagnostics, so loading it later must show a different set of boxes.
        string serial = Db.Unique("T"), workshop = Db.Unique("W"), other = Db.Unique("W");
        AddWorkshop(workshop);
        AddTool(serial, workshop);
        AddWorkshop(other);
        AddTool(Db.Unique("T"), other);
        var browser = await Browser.SignIn("Admin");
        await browser.Get("edit_material_info.aspx");
        browser.Set("txtWorkshopId1", workshop).Set("chkVCI", "on").Set("chkFlashing", "on");
        await browser.Click("btnUpdatePermittedActivities");
        Assert.Equal("success: Permitted activities updated successfully with workshopid", browser.Toastr);
        // Checked boxes are saved comma-joined without spaces, VCI before Flashing, unlike the ",
        // " list the import writes.
        Assert.Equal("VCI Enable/Disable,Flashing", Db.Scalar("SELECT permitted_activities FROM tool WHERE tool_serial_no = @p0", serial));

        browser.Set("txtWorkshopId1", workshop);
        await browser.Click("btnEnter");
        // btnEnter loads the saved list back into the checkboxes: a checked box reads "on" and an
        // unchecked one reads empty.
        Assert.Equal("on", browser.Value("chkVCI"));
        Assert.Equal("on", browser.Value("chkFlashing"));
        Assert.Equal("", browser.Value("chkDiagnostics"));

        // another workshop loaded next shows its own activities only
        browser.Set("txtWorkshopId1", other);
        await browser.Click("btnEnter");
        Assert.Equal("on", browser.Value("chkDiagnostics"));
        Assert.Equal("", browser.Value("chkVCI"));
        Assert.Equal("", browser.Value("chkFlashing"));

        // activities that can't be read are reported
        var unread = Db.Unique("W");
        AddWorkshop(unread);
        // This tool is inserted without permitted_activities, leaving nothing the page can read
        // for that workshop.
        Db.Exec("INSERT INTO tool (tool_serial_no, workshop_id) VALUES (@p0, @p1)", Db.Unique("T"), unread);
        browser.Set("txtWorkshopId1", unread);
        await browser.Click("btnEnter");
        Assert.Equal("error: Failed, Please try again", browser.Toastr);
    }

    [Fact]
    public async Task DeactivateAndActivateTool()
    {
        var serial = Db.Unique("T");
        AddTool(serial);
        var browser = await Browser.SignIn("Plant");
        await browser.Get("edit_material_info.aspx");
        browser.Set("txtToolSerialNo", "no-such-tool");
        await browser.Click("btnEnterSerialNo");
        Assert.Equal("error: Failed, Tool Serial No. does not exist", browser.Toastr);

        browser.Set("txtToolSerialNo", serial);
        await browser.Click("btnEnterSerialNo");
        // The button label follows the status: an active tool offers Deactivate.
        Assert.Contains("value=\"Deactivate\"", browser.Html);
        // a postback after the session ended goes to the login page and changes nothing
        await browser.Stranger().Click("btnStatus");
        Assert.Equal(1, Db.Scalar("SELECT status FROM tool WHERE tool_serial_no = @p0", serial));
        // Each click of btnStatus flips status between 1 and 0, and the label swaps with it.
        await browser.Click("btnStatus");
        Assert.Equal("success: Status updated successfully with tool serial no.", browser.Toastr);
        Assert.Equal(0, Db.Scalar("SELECT status FROM tool WHERE tool_serial_no = @p0", serial));
        Assert.Contains("value=\"Activate\"", browser.Html);
        await browser.Click("btnStatus");
        Assert.Equal(1, Db.Scalar("SELECT status FROM tool WHERE tool_serial_no = @p0", serial));
    }
}
