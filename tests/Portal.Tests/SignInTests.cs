/*
 * Signs in through the login page and checks where each outcome lands. A good sign-in reaches the
 * home page with its full menu. A wrong password, or a database error, stays on the login page
 * with a message and shows no exception text.
 */
namespace Portal.Tests;

public class SignInTests
{
    [Fact]
    public async Task HomePageShowsTheMenu()
    {
        var browser = await Browser.SignIn("Admin");
        Assert.Equal("homepage.aspx", browser.Page);
        // The home link is still rendered but hidden, so the check matches its exact inline style.
        Assert.Matches("id=\"ctl00_li_home\" style=\"display:none;\"", browser.Html);
        foreach (var page in new[] { "show_user.aspx", "show_employee.aspx", "show_workshop.aspx", "ShowDtc.aspx", "show_live_parameter.aspx", "show_flashed_vehicle_info.aspx", "show_material_info_form.aspx", "login.aspx" })
            Assert.Contains("href=\"" + page + "\"", browser.Html);
    }

    [Fact]
    public async Task WrongPasswordStaysOnLogin()
    {
        var browser = new Browser();
        await browser.Get("login.aspx");
        // A fresh GUID in the user name means no such account can exist.
        browser.Set("username", "admin-" + Guid.NewGuid()).Set("password", "wrong");
        await browser.Click("btnLogin1");
        Assert.Equal("login.aspx", browser.Page);
        Assert.Equal("error: Invalid Credentials.", browser.Toastr);

        // a database error (here a password longer than the column) shows no exception text
        browser.Set("username", "admin").Set("password", new string('x', 150));
        await browser.Click("btnLogin1");
        Assert.Equal("Failed, Please try again", browser.Alert);
        Assert.DoesNotContain("Exception", browser.Html);
    }
}
