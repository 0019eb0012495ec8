/*
 * Uploads files to the scrip and settlement import pages, then checks both the page message and
 * the database rows left behind. Each upload posts the file with the Import button on the page
 * just loaded. Later uploads in a test see the rows stored by earlier ones. The debugging test
 * instead watches a folder under the repository root for a newly written file.
 */
namespace BackOffice.Tests;

public class ImportTests
{
    /// <summary>
    /// Four levels up from the test output folder, used as the root so the src path resolves.
    /// </summary>
    static string Root => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

    [Fact]
    public async Task ScripFileAddsThenANewerUpdatesAndAnOlderIsRefused()
    {
        var site = await Site.SignIn("2");
        await site.Get("management/frmScriptIsinNSE.aspx");
        // The first line is the file date and each later line a pipe-separated scrip, so two lines
        // give two products for segment 2.
        await site.Upload("scrip1.txt", "10-Dec-2026\nALPHA|EQ|INE100A01011|Alpha Ltd\nBETA|EQ|INE100B01012|Beta Ltd\n", ("BtnSave", "Import"));
        Assert.Contains("File:  scrip1.txt  Successfully Uploaded !", site.Html);
        Assert.Equal(2L, await Site.Sql("select count(*) from master_products where products_exchangesegment = 2"));

        // A file dated after the last import updates an existing symbol's name, and CRLF line ends
        // are read as well.
        await site.Upload("scrip2.txt", "11-Dec-2026\r\nBETA|EQ|INE100B01012|Beta Limited\r\n", ("BtnSave", "Import"));
        Assert.Equal("Beta Limited", await Site.Sql("select products_name from master_products where products_symbol = 'BETA'"));

        // An earlier-dated file is refused in red with the importing user named, and none of its
        // rows is stored.
        await site.Upload("scrip0.txt", "01-Dec-2026\nGAMMA|EQ|INE100C01013|Gamma Ltd\n", ("BtnSave", "Import"));
        Assert.Contains("color:Red", site.Html);
        Assert.Contains("Can Not Import Old File.", site.Html);
        Assert.Contains("Import By : Administrator", site.Html);
        Assert.Equal(0L, await Site.Sql("select count(*) from master_products where products_symbol = 'GAMMA'"));
    }

    [Fact]
    public async Task ScripImportTakesOnlyTextFiles()
    {
        var site = await Site.SignIn("2");
        await site.Get("management/frmScriptIsinNSE.aspx");
        // The extension decides, so a csv is refused whatever its content.
        await site.Upload("scrip.csv", "10-Dec-2026\n", ("BtnSave", "Import"));
        Assert.Contains("Only .txt Files Allowed!", site.Html);
    }

    [Fact]
    public async Task SettlementsOfKnownProductsAreStoredOnceAndMissingOnesListed()
    {
        // Two rows of one settlement: one known product and one unknown product, which the missing
        // grid lists.
        const string file = "2026500,N,INFRA,EQ,10-Dec-2026,11-Dec-2026,12-Dec-2026\n2026500,N,NOSUCH,EQ,10-Dec-2026,11-Dec-2026,12-Dec-2026\n";
        var site = await Site.SignIn();
        await site.Get("management/Import_NSECLSettlementsMap.aspx");
        await site.Upload("sett.csv", file, ("BtnSave", "Import"));
        Assert.Contains("alert('1 settlement(s) imported.');", site.Html);
        Assert.Contains("HideShowGrid('1');", site.Html);
        Assert.Contains("2026500 N NOSUCH EQ", site.Text);
        // Reimporting with a changed payout date updates the single stored row instead of adding
        // another.
        await site.Upload("sett.csv", file.Replace("12-Dec-2026", "14-Dec-2026"), ("BtnSave", "Import"));
        Assert.Equal(1L, await Site.Sql("select count(*) from master_settlements where settlements_number = '2026500'"));
        Assert.Equal("2026-12-14", await Site.Sql("select settlements_payoutdate::text from master_settlements where settlements_number = '2026500'"));
        await site.Upload("sett.csv", file.Replace("10-Dec-2026", "10-Xyz-2026"), ("BtnSave", "Import"));
        // An unparseable date comes back quoted in an alert.
        Assert.Matches("alert\\('[^']*Xyz-2026", site.Html);
    }

    [Fact]
    public async Task DebugStateWritesTheCallToTheDebuggingFile()
    {
        string folder = Path.Combine(Root, "src/ExportFiles/ServerDebugging");
        // Files already present are excluded, so Single finds the one file this upload writes; it
        // throws if none or several appear.
        var before = Directory.GetFiles(folder);
        var site = await Site.SignIn("3");
        await site.Get("management/Import_NSECLSettlementsMap.aspx");
        await site.Upload("debug.csv", "2026501,N,PHARMA,EQ,10-Dec-2026,11-Dec-2026,12-Dec-2026\n", ("BtnSave", "Import"));
        string written = Directory.GetFiles(folder).Except(before).Single();
        Assert.StartsWith("exec Import_NSECL_Settlements @Module='NSECLSett', @FilePath='", File.ReadAllText(written));
    }
}
