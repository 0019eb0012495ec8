/*
 * Drives the delivery processing page end to end. Each test signs in for a segment, loads the page
 * and posts a release account with the Show button. It then reads the rendered HTML or text and,
 * after a Process post, checks the stored transfer rows with SQL. Show bundles that load-and-post
 * sequence, so later posts in a test act on the same session and grid. Processing depends on a
 * prior Show in the same session, as the last test shows.
 */
using System.Text.RegularExpressions;

namespace BackOffice.Tests;

public class DeliveryTests
{
    /// <summary>
    /// Release-account option values posted verbatim as ddlReleaseAc: Margin pairs with the
    /// btnProcessing1 button and HoldBack with btnProcessing2.
    /// </summary>
    const string Margin = "801~COM001~IN300100~[MRGIN]~10000001~1", HoldBack = "802~COM001~IN300100~[HOLDBK]~10000002~1";

    /// <summary>
    /// Fetches the page before posting so the post goes to a loaded form. Caller pairs are appended
    /// after the account and Show fields, so a test can add filters such as the client radio and
    /// the hidden client list.
    /// </summary>
    static async Task<Site> Show(string segment, string account, params (string, string)[] values)
    {
        var site = await Site.SignIn(segment);
        await site.Get("management/DeliveryProcessing_New.aspx");
        await site.Post(new[] { ("ddlReleaseAc", account), ("btnshow", "Show") }.Concat(values).ToArray());
        return site;
    }

    [Fact]
    public async Task ShowListsTheStockHeldInTheMarginAccount()
    {
        var site = await Show("1", Margin);
        // fnRecord('3') marks that the list was shown; the blocked-show tests assert it is absent.
        Assert.Contains("fnRecord('3');", site.Html);
        Assert.Contains("Release From : </b> Margin NSE", site.Html);
        Assert.Contains("C0002 Vikram Shah INE902A01012 902 PHARMA 50 50 Vikram Shah DP 702 801", site.Text);
    }

    [Fact]
    public async Task SelectedClientsFromTheCallbackFilterTheList()
    {
        var site = await Site.SignIn();
        await site.Get("management/DeliveryProcessing_New.aspx");
        // The callback sends a code;display pair and the reply echoes the quoted code, which the
        // next Show sends back in HiddenField_Client to restrict the grid to that client.
        await site.Post(("__CALLBACKID", "__Page"), ("__CALLBACKPARAM", "Clients~C0002;C0002 Vikram Shah"));
        Assert.Equal("0|Clients~'C0002'", site.Html);
        site = await Show("1", Margin, ("client", "rdbClientSelected"), ("HiddenField_Client", "'C0002'"));
        Assert.Contains("PHARMA", site.Text);
        Assert.DoesNotContain("INE901A01011", site.Text);
    }

    [Fact]
    public async Task ProcessReleasesTheTickedQuantities()
    {
        var site = await Show("1", Margin);
        // Data rows start at ctl02 after the header, so the first client's row is 2 when C0001
        // appears before C0002 in the HTML, otherwise 3; C0001 first gives the prefix
        // grdHoldBackRelease$ctl02$.
        int row = site.Html.IndexOf("C0001") < site.Html.IndexOf("C0002") ? 2 : 3;
        string prefix = "grdHoldBackRelease$ctl0" + row + "$";
        await site.Post((prefix + "chkSelected", "on"), (prefix + "txtReleaseQty", "40"), ("btnProcessing1", "Process"));
        Assert.Contains("fnRecord('Processing Successfully !!');", site.Html);
        // Releasing 40 leaves 60 for C0001 in account 801, and the transfer row records target 701
        // with type M.
        Assert.Equal(60m, await Site.Sql("select sum(dematstocks_quantity) from trans_dematstocks where dematstocks_customerid = 'C0001' and dematstocks_ownaccountid = 801"));
        Assert.Equal("701 M", await Site.Sql("select dt_targetaccountid || ' ' || dt_type from trans_deliverytransfers where dt_customerid = 'C0001' and dt_quantity = 40"));

        // The typed client text differs from the hidden value, and the transfer goes to the hidden
        // 703 as type H; with no quantity posted, it carries 30.
        site = await Show("1", HoldBack);
        await site.Post(("grdHoldBackRelease$ctl02$chkSelected", "on"), ("grdHoldBackRelease$ctl02$txtClientAc", "typed"),
            ("grdHoldBackRelease$ctl02$txtClientAc_hidden", "703"), ("btnProcessing2", "Process"));
        Assert.Equal("703 H 30", await Site.Sql("select dt_targetaccountid || ' ' || dt_type || ' ' || dt_quantity from trans_deliverytransfers where dt_sourceaccountid = 802"));
    }

    [Fact]
    public async Task ClientAccountIsChosenByNameThroughTheLookup()
    {
        // Queries the lookup handler, whose reply lines read id;name. On a match, the name goes in
        // the text box and the id in the hidden field. Otherwise, the raw text is posted with an
        // empty hidden id, since a failed match yields empty group values.
        async Task<object> Release(string text, int quantity)
        {
            var site = await Site.SignIn();
            var match = Regex.Match(await site.Get("management/CallAjax.ashx?method=ShowClientFORMarginStocks&id=C0003&text="
                + Uri.EscapeDataString(text)), "^(\\d+);(.*)$", RegexOptions.Multiline);
            await site.Get("management/DeliveryProcessing_New.aspx");
            await site.Post(("ddlReleaseAc", Margin), ("btnshow", "Show"));
            // Finds the row by the client box's current value rather than by position and captures
            // its ctlNN$ prefix for the other fields of that row.
            string prefix = Regex.Match(site.Html, "value=\"Meera Iyer DP\" name=\"(grdHoldBackRelease\\$ctl\\d+\\$)txtClientAc\"").Groups[1].Value;
            await site.Post((prefix + "chkSelected", "on"), (prefix + "txtReleaseQty", quantity.ToString()), (prefix + "txtClientAc", match.Success ? match.Groups[2].Value : text),
                (prefix + "txtClientAc_hidden", match.Groups[1].Value), ("btnProcessing1", "Process"));
            return await Site.Sql("select dt_targetaccountid from trans_deliverytransfers where dt_customerid = 'C0003' and dt_quantity = $1", quantity);
        }
        // A name the lookup resolves sends the transfer to 705, while an unmatched name still
        // produces a transfer, to 704.
        Assert.Equal(705, await Release("meera iyer sec", 10));
        Assert.Equal(704, await Release("Nobody", 5));
    }

    [Fact]
    public async Task LiveRoutineBlocksShow()
    {
        // Segment 2 with its own account reports live routines through fnRecord('5') in place of
        // the list.
        var site = await Show("2", "804~COM001~IN300100~[MRGIN]~10000004~2");
        Assert.Contains("fnRecord('5');", site.Html);
        Assert.Contains("The Following Routines are live", site.Text);
        Assert.Contains("Obligation Processing", site.Text);
        Assert.DoesNotContain("fnRecord('3');", site.Html);
    }

    [Fact]
    public async Task MissingBillBlocksShow()
    {
        // Segment 3 reports a settlement whose bill is missing, naming its number, and again shows
        // no list.
        var site = await Show("3", "805~COM001~IN300100~[MRGIN]~10000005~3");
        Assert.Contains("Bills for following Settlements not generated", site.Text);
        Assert.Contains("2026999", site.Text);
        Assert.DoesNotContain("fnRecord('3');", site.Html);
    }

    [Fact]
    public async Task ProcessBeforeShowSaysLogFailed()
    {
        var site = await Site.SignIn();
        await site.Get("management/DeliveryProcessing_New.aspx");
        // Process is posted with no earlier Show in this session, and the page answers with a Log
        // Failed alert.
        await site.Post(("ddlReleaseAc", Margin), ("btnProcessing1", "Process"));
        Assert.Contains("alert('Log Failed');", site.Html);
    }
}
