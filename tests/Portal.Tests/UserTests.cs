/*
 * Covers the user pages through a signed-in Admin browser: adding, listing, searching, editing and
 * deleting accounts in login_user, and turning away a Plant user. AddUserPage and SearchUser
 * bundle the steps several tests repeat. Assertions read login_user back to check that roles and
 * names are saved and that passwords are stored hashed. They then sign in with the new credentials
 * to prove the stored hash works.
 */
namespace Portal.Tests;

public class UserTests
{
    /// <summary>
    /// Signs in as Admin and submits the add-user form with the given user name and password and
    /// the Service role. It returns the browser on the resulting page.
    /// </summary>
    static async Task<Browser> AddUserPage(string userName, string password)
    {
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_user.aspx");
        browser.Set("name", "Test User").Set("username", userName).Set("password", password).Set("Select1", "Service");
        await browser.Click("btnAddUSer");
        return browser;
    }

    [Fact]
    public async Task AddUser()
    {
        var user = Db.Unique("add");
        var browser = await AddUserPage(user, "Good@123");
        Assert.Equal("success: User details added successfully.", browser.Toastr);
        Assert.Equal("Service", Db.Scalar("SELECT role FROM login_user WHERE user_name = @p0", user));
        // the password is kept hashed, and signs in
        Assert.DoesNotContain("Good@123", (string)Db.Scalar("SELECT password FROM login_user WHERE user_name = @p0", user));
        Assert.Equal("homepage.aspx", (await Browser.SignIn(user, "Good@123")).Page);
    }

    [Fact]
    public async Task AddUserRefusesWeakPasswordAndTakenName()
    {
        var user = Db.Unique("weak");
        // Each candidate lacks one thing: length, an upper-case letter, a digit, a special
        // character, or any text at all.
        foreach (var weak in new[] { "Ab1@", "alllower1@", "NoDigits@", "NoSpecial12", "" })
        {
            // The same user name is used every time, so a single accepted password would create
            // the row checked below.
            var browser = await AddUserPage(user, weak);
            Assert.Equal("error: Failed, Please try again.", browser.Toastr);
        }
        Assert.Null(Db.Scalar("SELECT id FROM login_user WHERE user_name = @p0", user));

        // With the name already present as a Plant user, the form must refuse a valid password
        // too.
        Browser.AddUser(user, "Plant");
        var taken = await AddUserPage(user, "Good@123");
        Assert.StartsWith("error: Username already exists", taken.Toastr);
    }

    static async Task<Browser> SearchUser(string user)
    {
        var browser = await Browser.SignIn("Admin");
        await browser.Get("show_user.aspx");
        await browser.Change("txtSearch", user);
        return browser;
    }

    [Fact]
    public async Task ListAndSearchUsers()
    {
        string first = Db.Unique("list"), second = Db.Unique("list");
        foreach (var user in new[] { first, second })
            Browser.AddUser(user, "Plant");
        var browser = await Browser.SignIn("Admin");
        await browser.Get("show_user.aspx");
        Assert.Contains(first, browser.Html);
        await browser.Change("txtSearch", second);
        Assert.Contains(second, browser.Html);
        Assert.DoesNotContain(first, browser.Html);
    }

    [Fact]
    public async Task EditUserNameAndRole()
    {
        var user = Db.Unique("edit");
        Browser.AddUser(user, "Plant");
        var browser = await SearchUser(user);
        // Edit opens the row the search found; Update saves the name, the role and, if filled, the
        // password.
        await browser.Link("Edit");
        browser.Set("txtName", "After").Set("ddlRole", "Workshop");
        await browser.Link("Update");
        Assert.Equal("Workshop", Db.Scalar("SELECT role FROM login_user WHERE user_name = @p0 AND name = 'After'", user));
        // a password left empty stays; a new one is kept hashed, and the old one no longer signs in
        Assert.Equal("homepage.aspx", (await Browser.SignIn(user, "Test@123")).Page);
        await browser.Link("Edit");
        browser.Set("txtPassword", "Newer@456");
        await browser.Link("Update");
        Assert.DoesNotContain("Newer@456", (string)Db.Scalar("SELECT password FROM login_user WHERE user_name = @p0", user));
        Assert.Equal("homepage.aspx", (await Browser.SignIn(user, "Newer@456")).Page);
        Assert.Equal("login.aspx", (await Browser.SignIn(user, "Test@123")).Page);
    }

    [Fact]
    public async Task DeleteUser()
    {
        var user = Db.Unique("del");
        Browser.AddUser(user, "Plant");
        var browser = await SearchUser(user);
        // a postback after the session ended goes to the login page and deletes nothing
        await browser.Stranger().Link("Delete");
        Assert.NotNull(Db.Scalar("SELECT id FROM login_user WHERE user_name = @p0", user));
        await browser.Link("Delete");
        Assert.Null(Db.Scalar("SELECT id FROM login_user WHERE user_name = @p0", user));
    }

    [Fact]
    public async Task PlantUserIsSentBackToLogin()
    {
        var browser = await Browser.SignIn("Plant");
        await browser.Get("show_user.aspx");
        Assert.Equal("login.aspx", browser.Page);
        // The Plant role has no access to the user list, so the page redirects to login with a
        // permission error.
        Assert.StartsWith("error: You donot have permission", browser.Toastr);
    }
}
