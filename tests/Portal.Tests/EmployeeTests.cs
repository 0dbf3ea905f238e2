/*
 * Tests adding, importing, listing, searching, editing and deleting employees, through a signed-in
 * Admin browser. After each action they check the page's toastr or alert text and the employee
 * table. Every test makes its own ids with Db.Unique, so tests don't collide over rows.
 */
namespace Portal.Tests;

public class EmployeeTests
{
    [Fact]
    public async Task AddEmployee()
    {
        var id = Db.Unique("E");
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_employee.aspx");
        browser.Set("code", id).Set("name", "Asha").Set("contact", "9876543210").Set("mail", "asha@example.com")
            .Set("country", "India").Set("state", "Kerala").Set("location", "Kochi").Set("address", "MG Road");
        await browser.Click("btnAddDealer");
        Assert.Equal("success: Employee details added successfully.", browser.Toastr);
        Assert.Equal("Kochi", Db.Scalar("SELECT location FROM employee WHERE employee_id = @p0", id));
        // After a successful add, the form comes back with its code field empty.
        Assert.Equal("", browser.Value("code"));
    }

    [Fact]
    public async Task AddEmployeeRefusesMissingFieldAndTakenId()
    {
        var id = Db.Unique("E");
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_employee.aspx");
        // The mail field is left out, so the page warns and stores nothing.
        browser.Set("code", id).Set("name", "Asha").Set("contact", "9876543210").Set("location", "Kochi");
        await browser.Click("btnAddDealer");
        Assert.Equal("warning: Enter All Field.", browser.Toastr);
        Assert.Null(Db.Scalar("SELECT employee_id FROM employee WHERE employee_id = @p0", id));

        // a MariaDB error comes back through the SQL Server stand-in as a SqlException that the page catches
        Db.Exec("INSERT INTO employee (employee_id, employee_name) VALUES (@p0, 'Taken')", id);
        browser.Set("code", id).Set("name", "Asha").Set("contact", "9876543210").Set("mail", "asha@example.com").Set("location", "Kochi");
        await browser.Click("btnAddDealer");
        // The page shows its own alert and no exception text, and the row inserted first is left
        // as it was.
        Assert.Equal("Failed, Please try again", browser.Alert);
        Assert.DoesNotContain("Exception", browser.Html);
        Assert.Equal("Taken", Db.Scalar("SELECT employee_name FROM employee WHERE employee_id = @p0", id));
    }

    [Fact]
    public async Task ImportEmployeesFromWorkbook()
    {
        string good1 = Db.Unique("X"), good2 = Db.Unique("X"), bad = Db.Unique("X"), noMail = Db.Unique("X");
        // The header row is skipped. bad has a 5-digit mobile number, and noMail lacks its Mail
        // cell; a value carried over from row 3's mail would let noMail be stored.
        var workbook = Workbook.Of(
            new[] { "No", "Id", "Name", "Mobile", "Mail" },
            new[] { "1", good1, "One", "9000000001", "one@example.com" },
            new[] { "2", bad, "Bad", "12345", "bad@example.com" },
            new[] { "3", good2, "Two", "9000000002", "two@example.com" },
            new[] { "4", noMail, "Four", "9000000009" });
        // A browser that has not signed in is sent to the login page from each of these pages.
        foreach (var page in new[] { "add_employee.aspx", "add_employee_details_via_excel.aspx", "show_employee.aspx" })
        {
            var visitor = new Browser();
            await visitor.Get(page);
            Assert.Equal("login.aspx", visitor.Page);
        }
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_employee_details_via_excel.aspx");
        browser.Attach("FileUploadProduct", "employees.xlsx", workbook);
        await browser.Click("btnAddDealer");
        Assert.Equal("Employee Details Uploaded Successfully", browser.Alert);
        // Only good1 and good2 are stored, so the count is 2.
        Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM employee WHERE employee_id IN (@p0, @p1, @p2)", good1, good2, bad));
        Assert.Null(Db.Scalar("SELECT employee_id FROM employee WHERE employee_id = @p0", bad));
        // an empty cell takes nothing from the row above
        Assert.Null(Db.Scalar("SELECT employee_id FROM employee WHERE employee_id = @p0", noMail));

        // a row that can't be stored, or no row stored at all, is reported
        foreach (var row in new[] { new[] { "5", good1, "Again", "9000000010", "a@example.com" }, new[] { "6", bad, "Bad", "12345", "bad@example.com" } })
        {
            await browser.Get("add_employee_details_via_excel.aspx");
            browser.Attach("FileUploadProduct", "employees.xlsx", Workbook.Of(new[] { "No", "Id", "Name", "Mobile", "Mail" }, row));
            await browser.Click("btnAddDealer");
            Assert.Equal("error", browser.Alert);
        }
    }

    [Fact]
    public async Task ListSearchEditAndDeleteEmployees()
    {
        string id = Db.Unique("L"), other = Db.Unique("L");
        foreach (var e in new[] { id, other })
            Db.Exec("INSERT INTO employee (employee_id, employee_name, mobile_no, email_id, country, state, location, address) VALUES (@p0, 'Ravi', '9000000003', 'r@example.com', 'India', 'Goa', 'Panaji', 'Street')", e);
        var browser = await Browser.SignIn("Admin");
        await browser.Get("show_employee.aspx");
        Assert.Contains(other, browser.Html);

        // The search box posts back on change and lists only the matching employee.
        await browser.Change("txtSearch", id);
        Assert.Contains(id, browser.Html);
        Assert.DoesNotContain(other, browser.Html);

        // Edit, Cancel, Update and Delete after the search act on the found row
        await browser.Link("Edit", id);
        await browser.Link("Cancel");
        Assert.DoesNotContain(other, browser.Html);
        await browser.Link("Edit", id);
        Assert.DoesNotContain(other, browser.Html);
        // An update with this mobile value fails with the page's alert and leaves the stored
        // number unchanged.
        browser.Set("txtMobileNo", "9000000003 / 9000000004 / 9000000005");
        await browser.Link("Update");
        Assert.Equal("Failed, Please try again", browser.Alert);
        Assert.Equal("9000000003", Db.Scalar("SELECT mobile_no FROM employee WHERE employee_id = @p0", id));
        browser.Set("txtMobileNo", "9000000003").Set("txtWorkshopName", "Ravi Kumar").Set("txtLocation", "Margao");
        // A valid update saves both the new name and the new location.
        await browser.Link("Update");
        Assert.Equal("Margao", Db.Scalar("SELECT location FROM employee WHERE employee_id = @p0 AND employee_name = 'Ravi Kumar'", id));

        // Deleting the found row removes it, and the list still shows only search results.
        await browser.Link("Delete", id);
        Assert.Null(Db.Scalar("SELECT employee_id FROM employee WHERE employee_id = @p0", id));
        Assert.DoesNotContain(other, browser.Html);
    }
}
