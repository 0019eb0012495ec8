/*
 * Tests the trade review flow. Review signs in and posts a trade date with the review button.
 * Later posts act on the terminal, client code and client grids that date produced. Remove and
 * change-client actions need a ticked code, and SQL checks confirm what was deleted or reassigned.
 */
using System.Text.RegularExpressions;

namespace BackOffice.Tests;

public class ReviewTests
{
    static async Task<Site> Review(string date)
    {
        var site = await Site.SignIn();
        await site.Post(("txtTradeDate", date), ("btnReview", "Review trades"));
        return site;
    }

    [Fact]
    public async Task ReviewListsTheDatesTerminalsAndClientCodes()
    {
        var site = await Review("2026-11-20");
        foreach (var value in new[] { "T0", "T1", "T2", "UCC1", "UCC12" })
            Assert.Contains("value=\"" + value + "\"", site.Html);
        Assert.Contains("TradeClient", site.Text);
        // A date without trades, like a session with no review, leaves the product page with its
        // client code section but no client rows.
        foreach (var empty in new[] { await Review("2026-01-01"), await Site.SignIn() })
        {
            await empty.Get("management/Product_Details.aspx");
            Assert.Contains("Client codes (UCC)", empty.Text);
            Assert.DoesNotContain("TradeClient", empty.Text);
        }
    }

    [Fact]
    public async Task ClientGridPages()
    {
        var site = await Review("2026-11-20");
        // Ten client rows fit on a page, so Page$2 holds the remaining two.
        Assert.Equal(10, Regex.Matches(site.Html, "TradeClient").Count);
        await site.Post(("__EVENTTARGET", "gridCheque"), ("__EVENTARGUMENT", "Page$2"));
        Assert.Equal(2, Regex.Matches(site.Html, "TradeClient").Count);
    }

    [Fact]
    public async Task RemoveByClientCodeAndByTerminal()
    {
        var site = await Review("2026-11-21");
        // Removing with nothing ticked keeps every code and shows no success message.
        foreach (var button in new[] { "btnUccRemove", "btnTerminalIDRemove" })
        {
            await site.Post((button, "Remove"));
            Assert.Contains("UCCC", site.Text);
            Assert.DoesNotContain("Successfully Deleted!", site.Html);
        }
        // Checkbox values carry the code or terminal; removing UCCA and then terminal T6 leaves
        // only UCCB for that date.
        await site.Post(("chkUcc$0", "UCCA"), ("btnUccRemove", "Remove"));
        Assert.Contains("alert('Successfully Deleted!');", site.Html);
        await site.Post(("chkTerminalID$1", "T6"), ("btnTerminalIDRemove", "Remove"));
        Assert.Equal("UCCB", await Site.Sql("select string_agg(comexchangetrades_customerucc, ',') from trans_comexchangetrades where comexchangetrades_tradedate = '2026-11-21'"));
    }

    [Fact]
    public async Task ChangeClientGivesTheCodeTheClientAndItsBranch()
    {
        var site = await Review("2026-11-22");
        await site.Post(("btnChangeClient", "Change client"));
        Assert.Contains("id=\"txtClient\"", site.Html);
        // Give needs both a ticked code and a chosen client: without the client, and later without
        // the tick, nothing is updated and the code stays listed.
        await site.Post(("chkUcc$0", "UCCX"), ("txtClient", ""), ("btnCust", "Give"));
        Assert.DoesNotContain("Updated Successfully!", site.Html);
        await site.Post(("btnChangeClient", "Change client"));
        await site.Post(("txtClient", "C0011"), ("txtClient_hidden", "C0011"), ("btnCust", "Give"));
        Assert.Contains("UCCX", site.Text);
        Assert.DoesNotContain("Updated Successfully!", site.Html);
        await site.Post(("btnChangeClient", "Change client"));
        await site.Post(("chkUcc$0", "UCCX"), ("txtClient", "C0011"), ("txtClient_hidden", "C0011"), ("btnCust", "Give"));
        Assert.Contains("alert('Updated Successfully!');", site.Html);
        // The update stores the client together with its branch, 2.
        Assert.Equal("C0011 2", await Site.Sql("select comexchangetrades_customerid || ' ' || comexchangetrades_branchid from trans_comexchangetrades where comexchangetrades_customerucc = 'UCCX'"));
    }
}
