/*
 * Exercises the workshop pages: domestic registration with cascading zone, state and city lists,
 * international entry, workbook import, and the per-type and combined lists with search, edit and
 * delete. AddWorkshop seeds complete rows directly, and every test uses unique ids so the shared
 * tables stay separable. Assertions pair toastr or alert messages with the stored columns. These
 * are often joined by CONCAT_WS into one string so a single comparison covers several fields.
 */
namespace Portal.Tests;

public class WorkshopTests
{
    /// <summary>
    /// Seeds a complete workshop of the given type and country, always in zone West.
    /// </summary>
    static void AddWorkshop(string id, string type, string country) =>
        Db.Exec("INSERT INTO workshop (workshop_id, workshop_name, mobile_no, email_id, type, country, zone, state, location, address) VALUES (@p0, 'Garage', '9000000004', 'g@example.com', @p1, @p2, 'West', 'Goa', 'Panaji', 'Road')", id, type, country);

    [Fact]
    public async Task RegisterDomesticWorkshop()
    {
        var id = Db.Unique("D");
        var browser = await Browser.SignIn("Plant");
        await browser.Get("domestic_workshop_registration.aspx");
        // Choosing a zone posts back and fills the state list, and choosing a state then fills the
        // city list, so these changes must come in this order.
        await browser.Change("Select2", "South");
        Assert.Contains("<option value=\"Kerala\">", browser.Html);
        await browser.Change("state1", "Kerala");
        Assert.Contains("<option value=\"Kochi\">", browser.Html);
        browser.Set("code", id).Set("name", "Kochi Motors").Set("contact", "9000000005").Set("mail", "k@example.com");
        await browser.Click("btnAddWorkshop");
        // City and address were left out, so the form warns and stores nothing.
        Assert.Equal("warning: Enter All Field.", browser.Toastr);
        Assert.Null(Db.Scalar("SELECT workshop_id FROM workshop WHERE workshop_id = @p0", id));
        browser.Set("code", id).Set("name", "Kochi Motors").Set("contact", "9000000005").Set("mail", "k@example.com")
            .Set("city", "Kochi").Set("address", "Marine Drive");
        await browser.Click("btnAddWorkshop");
        Assert.Equal("success: Workshop details added successfully.", browser.Toastr);
        // CONCAT_WS joins type, zone, state, location and country with spaces. This proves the
        // chosen zone, state and city were saved, together with the type and country the page sets
        // itself.
        Assert.Equal("Domestic South Kerala Kochi India", Db.Scalar("SELECT CONCAT_WS(' ', type, zone, state, location, country) FROM workshop WHERE workshop_id = @p0", id));

        // Submitting again right after a save meets empty fields, so the form no longer holds the
        // saved values.
        await browser.Click("btnAddWorkshop");
        Assert.Equal("warning: Enter All Field.", browser.Toastr);
    }

    [Fact]
    public async Task AddInternationalWorkshop()
    {
        var id = Db.Unique("I");
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_international_workshop.aspx");
        browser.Set("code", id).Set("name", "Dubai Motors").Set("contact", "9000000006").Set("mail", "d@example.com")
            .Set("country", "UAE").Set("state", "Dubai").Set("location", "Deira").Set("address", "Street 1");
        await browser.Click("btnAddDealer");
        Assert.Equal("success: Workshop details added successfully.", browser.Toastr);
        Assert.Equal("International", Db.Scalar("SELECT type FROM workshop WHERE workshop_id = @p0 AND country = 'UAE'", id));

        // The same id again, with no country, state or address given, ends in a plain failure
        // alert that shows no exception text.
        browser.Set("code", id).Set("name", "Other").Set("contact", "9000000006").Set("mail", "o@example.com").Set("location", "Deira");
        await browser.Click("btnAddDealer");
        Assert.Equal("Failed, Please try again", browser.Alert);
        Assert.DoesNotContain("Exception", browser.Html);
    }

    [Fact]
    public async Task ImportWorkshopsFromWorkbook()
    {
        string indian = Db.Unique("W"), foreign = Db.Unique("W"), noAddress = Db.Unique("W");
        // Columns follow this header: a running number, then id through address. The third data
        // row stops before Address.
        var header = new[] { "No", "Id", "Name", "Mobile", "Mail", "Country", "State", "Location", "Address" };
        var workbook = Workbook.Of(header,
            new[] { "1", indian, "Pune Motors", "9000000007", "p@example.com", "INDIA", "Maharashtra", "Pune", "FC Road" },
            new[] { "2", foreign, "Nepal Motors", "9000000008", "n@example.com", "NEPAL", "Bagmati", "Kathmandu", "Thamel" },
            new[] { "3", noAddress, "Goa Motors", "9000000009", "g@example.com", "INDIA", "Goa", "Panaji" });
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_workshop_details_via_excel.aspx");
        // an upload posted after the session ended goes to the login page and stores nothing
        await browser.Stranger().Attach("FileUploadProduct", "workshops.xlsx", workbook).Click("btnAddDealer");
        Assert.Null(Db.Scalar("SELECT workshop_id FROM workshop WHERE workshop_id = @p0", indian));
        browser.Attach("FileUploadProduct", "workshops.xlsx", workbook);
        await browser.Click("btnAddDealer");
        Assert.Equal("Dealer Details Uploaded Successfully", browser.Alert);
        // Country INDIA gives Domestic and NEPAL gives International; the missing address cell is
        // stored as an empty string.
        Assert.Equal("Domestic", Db.Scalar("SELECT type FROM workshop WHERE workshop_id = @p0", indian));
        Assert.Equal("International", Db.Scalar("SELECT type FROM workshop WHERE workshop_id = @p0", foreign));
        Assert.Equal("", Db.Scalar("SELECT address FROM workshop WHERE workshop_id = @p0", noAddress));

        // a row that can't be stored is reported
        await browser.Get("add_workshop_details_via_excel.aspx");
        // The indian id is already stored, so this row cannot be added and the page alerts just
        // "error".
        browser.Attach("FileUploadProduct", "workshops.xlsx", Workbook.Of(header, new[] { "1", indian, "Again", "9000000007", "a@example.com", "INDIA", "Goa", "Panaji", "Road" }));
        await browser.Click("btnAddDealer");
        Assert.Equal("error", browser.Alert);
    }

    /// <summary>
    /// Runs once per list page. editedBox is the one field besides the name that each edit changes,
    /// and edited is the expected name|country|zone after Update.
    /// </summary>
    [Theory]
    [InlineData("show_domestic_workshop.aspx", "Domestic", "txtZone", "Renamed|India|Edited")]
    [InlineData("show_international_workshop.aspx", "International", "txtCountry", "Renamed|Edited|West")]
    public async Task ListSearchEditAndDeleteWorkshops(string page, string type, string editedBox, string edited)
    {
        string id = Db.Unique("S"), other = Db.Unique("S"), otherType = Db.Unique("S");
        AddWorkshop(id, type, "India");
        AddWorkshop(other, type, "India");
        // A third workshop of the opposite type must not appear on this page.
        AddWorkshop(otherType, type == "Domestic" ? "International" : "Domestic", "India");
        var browser = await Browser.SignIn("Admin");
        await browser.Get(page);
        Assert.Contains(other, browser.Html);
        Assert.DoesNotContain(otherType, browser.Html);

        await browser.Change("txtSearch", id);
        Assert.Contains(id, browser.Html);
        Assert.DoesNotContain(other, browser.Html);

        // Edit, Cancel, Update and Delete after the search act on the found row
        await browser.Link("Edit", id);
        await browser.Link("Cancel");
        Assert.DoesNotContain(other, browser.Html);
        await browser.Link("Edit", id);
        Assert.DoesNotContain(other, browser.Html);
        browser.Set("txtWorkshopName", "Renamed").Set(editedBox, "Edited");
        await browser.Link("Update");
        // CONCAT_WS joins name, country and zone with "|", so a single comparison checks the
        // renamed workshop and the changed field together.
        Assert.Equal(edited, Db.Scalar("SELECT CONCAT_WS('|', workshop_name, country, zone) FROM workshop WHERE workshop_id = @p0", id));

        // a postback after the session ended goes to the login page and deletes nothing
        await browser.Stranger().Link("Delete", id);
        Assert.NotNull(Db.Scalar("SELECT workshop_id FROM workshop WHERE workshop_id = @p0", id));
        await browser.Link("Delete", id);
        Assert.Null(Db.Scalar("SELECT workshop_id FROM workshop WHERE workshop_id = @p0", id));
        // After the delete the list keeps the search filter, so other is still hidden.
        Assert.DoesNotContain(other, browser.Html);
    }

    [Fact]
    public async Task ListAndSearchAllWorkshops()
    {
        string domestic = Db.Unique("A"), international = Db.Unique("A");
        AddWorkshop(domestic, "Domestic", "India");
        AddWorkshop(international, "International", "Oman");
        var browser = await Browser.SignIn("Admin");
        await browser.Get("show_workshop.aspx");
        Assert.Contains(domestic, browser.Html);
        Assert.Contains(international, browser.Html);
        await browser.Change("txtSearch", international);
        Assert.Contains(international, browser.Html);
        Assert.DoesNotContain(domestic, browser.Html);

        // the search, and then a date range, stay in force on the next postback (the grid's BindGrid, as paging)
        await browser.Event("lnkpickdate1", "");
        Assert.DoesNotContain(domestic, browser.Html);
        // The search is cleared and a short range entered that the newly added rows are not
        // expected to match. After the next postback, domestic must still be hidden.
        browser.Set("txtSearch", "").Set("txtdtp1", "1/1/2001").Set("txtdtp2", "1/31/2001");
        await browser.Click("Button_date_data");
        await browser.Event("lnkpickdate1", "");
        Assert.DoesNotContain(domestic, browser.Html);
    }
}
