using System.Text;

namespace Portal.Tests;

public class EcuDatasetTests
{
    const string Bucket = "your-project-id.appspot.com";
    /// <summary>
    /// Two blocks: BOOT covers addresses 0x0000 to 0x0003 (4 bytes) and APPL covers 0x10000 to
    /// 0x10001 (2 bytes); the hex test below is built to fill exactly these.
    /// </summary>
    const string Blocks = "[{\"name\":\"BOOT\",\"start\":\"0x0000\",\"end\":\"0x0003\"},{\"name\":\"APPL\",\"start\":\"0x10000\",\"end\":\"0x10001\"}]";

    static async Task<byte[]> StoredObject(string name)
    {
        using var client = new HttpClient();
        return await client.GetByteArrayAsync($"http://127.0.0.1:14380/storage/v1/b/{Bucket}/o/{Uri.EscapeDataString(name)}?alt=media");
    }

    static async Task<Browser> AddEcu(string ecu)
    {
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_ecu_details.aspx");
        browser.Set("txt_ecu", ecu).Attach("FileUploadProduct", "BlockDetails.json", Encoding.UTF8.GetBytes(Blocks));
        await browser.Click("btnAddDataset");
        return browser;
    }

    [Fact]
    public async Task AddEcuWithItsBlockDetails()
    {
        var ecu = Db.Unique("TestEcu");
        var browser = await AddEcu(ecu);
        Assert.Equal("success: ECU details added successfully", browser.Toastr);
        // file_url holds the bucket and the object path joined by a comma; the path after the
        // comma is the stored object's name.
        var url = $"{Bucket},FENBETO/Escan/Ecu_Json_Files/{ecu}/BlockDetails.json";
        Assert.Equal(url, Db.Scalar("SELECT file_url FROM ecu WHERE ecu_name = @p0", ecu));
        Assert.Equal(Blocks, Encoding.UTF8.GetString(await StoredObject(url.Split(',')[1])));

        // The same upload with no ECU name is refused.
        await browser.Get("add_ecu_details.aspx");
        browser.Attach("FileUploadProduct", "BlockDetails.json", Encoding.UTF8.GetBytes(Blocks));
        await browser.Click("btnAddDataset");
        Assert.Equal("warning: Enter ECU name to add new file", browser.Toastr);
    }

    [Fact]
    public async Task AddDatasetSplitsTheHexFile()
    {
        string ecu = Db.Unique("TestEcu"), dataset = Db.Unique("DS"), bad = Db.Unique("DS");
        var browser = await AddEcu(ecu);
        await browser.Get("add_dataset_details.aspx");
        await browser.Change("SelectEcu", ecu);
        Assert.Equal("", browser.Toastr);

        browser.Set("ecu_type", "Diesel").Set("stage", "BS6").Attach("FileUploadProduct", bad + ".txt", Encoding.ASCII.GetBytes("not a hex file\n"));
        await browser.Click("btnAddDealer");
        Assert.Equal("error: Please upload a valid File", browser.Toastr);
        // an upload is kept as a .hex, whatever its name ends with
        var site = Path.Combine(AppContext.BaseDirectory, "../../../../../src", ecu);
        Assert.True(File.Exists(Path.Combine(site, bad + ".hex")));
        Assert.False(File.Exists(Path.Combine(site, bad + ".txt")));

        // Intel HEX: 4 bytes 01 02 03 04 at 0x0000 fill BOOT; the type-04 record sets the upper
        // address to 0x0001, so AA BB at offset 0x0000 land at 0x10000 and fill APPL; the last
        // record ends the file.
        var hex = ":0400000001020304F2\n:020000040001F9\n:02000000AABB99\n:00000001FF\n";
        browser.Set("ecu_type", "Diesel").Set("stage", "BS6").Attach("FileUploadProduct", dataset + ".hex", Encoding.ASCII.GetBytes(hex));
        await browser.Click("btnAddDealer");
        Assert.Equal("success: Dataset files added successfully", browser.Toastr);
        // One dataset_file row for each block, so 2.
        Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM dataset_file WHERE dataset_name = @p0 AND ecu_name = @p1 AND stage = 'BS6' AND ecu_type = 'Diesel'", dataset, ecu));
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, await StoredObject($"FENBETO/Escan/Dataset_Files/{dataset}/BOOT"));
        Assert.Equal(new byte[] { 0xAA, 0xBB }, await StoredObject($"FENBETO/Escan/Dataset_Files/{dataset}/APPL"));

        await browser.Get("show_dataset_details.aspx");
        Assert.Contains(dataset, browser.Html);

        // a postback after the session ended goes to the login page and lists nothing
        var stranger = browser.Stranger();
        await stranger.PostBack();
        Assert.Equal("login.aspx", stranger.Page);
        Assert.DoesNotContain(dataset, stranger.Html);
    }

    [Fact]
    public async Task EcuWithoutJsonFileIsRefused()
    {
        var ecu = Db.Unique("TestEcu");
        // Inserted straight into the table, so this ECU has no file_url.
        Db.Exec("INSERT INTO ecu (ecu_name) VALUES (@p0)", ecu);
        var browser = await Browser.SignIn("Admin");
        await browser.Get("add_dataset_details.aspx");
        await browser.Change("SelectEcu", ecu);
        Assert.Equal("error: No JSON file is present for this ECU", browser.Toastr);
    }
}
