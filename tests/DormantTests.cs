/*
 * Exercises the dormant-client report page. Show signs in for a segment, loads the page and posts
 * a month count of 6 with the Show button. Each test then reads that result or posts back on it,
 * so paging, filtering and export all act on the grid the first Show produced. Segment 4 and
 * segment 5 list different account formats, and the all-segments choice merges the other segment's
 * accounts in.
 */
using System.Text.RegularExpressions;

namespace BackOffice.Tests;

public class DormantTests
{
    /// <summary>
    /// Caller pairs follow the defaults txtdormant=6 and Button1; EmptyMonthsAsksForThem depends on
    /// its empty txtdormant reaching the page instead of 6.
    /// </summary>
    static async Task<Site> Show(string segment, params (string, string)[] values)
    {
        var site = await Site.SignIn(segment);
        await site.Get("management/frmNsdlQBR_ClientDormants.aspx");
        await site.Post(new[] { ("txtdormant", "6"), ("Button1", "Show") }.Concat(values).ToArray());
        return site;
    }

    [Fact]
    public async Task NsdlListsClientsWithoutRecentTransactions()
    {
        var site = await Show("4");
        Assert.Contains("IN30000001 Dormant One Head Office &nbsp; 1500.50", site.Text);
        Assert.Contains("IN30000003 Dormant Three", site.Text);
        // IN30000002 is left out of the segment 4 list, and the 16-digit account appears only in
        // segment 5's report.
        Assert.DoesNotContain("IN30000002", site.Text);
        Assert.DoesNotContain("1201060000000001", site.Text);
    }

    [Fact]
    public async Task PagesFollowThePageSize()
    {
        // Three records at page size 2 give two pages: the first two records on page 1 and
        // IN30000004 alone on page 2.
        var site = await Show("4", ("PageSizeTxt", "2"));
        Assert.Contains("Page 1 of 2", site.Text);
        Assert.DoesNotContain("IN30000004", site.Text);
        await site.Post(("__EVENTTARGET", "lnkNext"));
        Assert.Contains("Page 2 of 2", site.Text);
        Assert.Contains("IN30000004", site.Text);
        await site.Post(("__EVENTTARGET", "lnkFirst"));
        await site.Post(("__EVENTTARGET", "lnkLast"));
        Assert.Contains("IN30000004", site.Text);
        // The go-to-page box is submitted through the image button, posted as its .x and .y click
        // coordinates.
        await site.Post(("GoToPageTxt", "1"), ("GoToPageImb.x", "1"), ("GoToPageImb.y", "1"));
        Assert.Contains("Page 1 of 2", site.Text);
        Assert.Contains("IN30000001", site.Text);
        // Resizing through the image button re-pages: at size 1 the three records make three
        // pages, so two Next clicks reach Page 3 of 3 and Prev returns to 2.
        await site.Post(("PageSizeTxt", "1"), ("PageSizeImb.x", "1"), ("PageSizeImb.y", "1"));
        await site.Post(("__EVENTTARGET", "lnkNext"));
        await site.Post(("__EVENTTARGET", "lnkNext"));
        Assert.Contains("Page 3 of 3", site.Text);
        await site.Post(("__EVENTTARGET", "lnkPrev"));
        Assert.Contains("Page 2 of 3", site.Text);
        await site.Post(("GoToPageTxt", "3"), ("GoToPageImb.x", "1"), ("GoToPageImb.y", "1"));
        Assert.Contains("IN30000004", site.Text);
        // At size 10 all three records fit on one page, so Last stays on Page 1 of 1 and both ends
        // of the list show.
        await site.Post(("PageSizeTxt", "10"), ("PageSizeImb.x", "1"), ("PageSizeImb.y", "1"));
        await site.Post(("__EVENTTARGET", "lnkLast"));
        Assert.Contains("Page 1 of 1", site.Text);
        Assert.Contains("IN30000001", site.Text);
        Assert.Contains("IN30000004", site.Text);
    }

    [Fact]
    public async Task CdslUsesItsOwnEndDate()
    {
        var site = await Show("5");
        Assert.Contains("1201060000000001 Cdsl Dormant Head Office &nbsp; 700.00", site.Text);
        Assert.DoesNotContain("IN30000001", site.Text);
    }

    [Fact]
    public async Task AllSegmentsAddsTheOtherDepositoryOnce()
    {
        // Posting rdbSegSelected as null and seg as rdbSegAll selects all segments. The other
        // segment's account must then appear exactly once, with a per-segment record count line.
        var site = await Show("4", ("rdbSegSelected", null), ("seg", "rdbSegAll"));
        Assert.Contains("IN30000001", site.Text);
        Assert.Single(Regex.Matches(site.Text, "1201060000000001"));
        Assert.Contains("1201060000000001 Cdsl Dormant Head Office &nbsp; 700.00", site.Text);
        Assert.Contains("Record in each segment:", site.Text);
    }

    [Fact]
    public async Task FilterLinksNarrowTheAccountsAndAllRecordsRestores()
    {
        var site = await Show("4");
        // Checks that the named link is rendered, then reads its __doPostBack target and argument
        // from the generated script and posts them, as a browser click would.
        async Task Click(string link)
        {
            Assert.Contains("href=\"javascript:" + link + "()\"", site.Html);
            var call = Regex.Match(site.Html, "function " + link + "\\(\\) \\{ __doPostBack\\('(\\w+)','(\\w+)'\\)");
            await site.Post(("__EVENTTARGET", call.Groups[1].Value), ("__EVENTARGUMENT", call.Groups[2].Value));
        }
        await Click("ShowFilter");
        // Filtering the client name column with Three keeps only the matching holder, and ShowAll
        // brings the rest back.
        await site.Post(("gridHolding$filter$Client Name", "Three"), ("__EVENTTARGET", "gridHolding"), ("__EVENTARGUMENT", "Filter"));
        Assert.Contains("Dormant Three", site.Text);
        Assert.DoesNotContain("Dormant One", site.Text);
        await Click("ShowAll");
        Assert.Contains("Dormant One", site.Text);
        Assert.Contains("Dormant Three", site.Text);
    }

    [Fact]
    public async Task EmptyMonthsAsksForThem()
    {
        var site = await Show("4", ("txtdormant", ""));
        Assert.Contains("alert('Please Enter Dormant For Month');", site.Html);
    }

    [Fact]
    public async Task ExportOpensTheWindowWithTheSearch()
    {
        var site = await Show("4");
        // Choosing E in the export list posts back. The page answers with a window.open script
        // whose query carries month count 6, segment 4, branches 1,2 and the export type.
        await site.Post(("ddlExport", "E"), ("__EVENTTARGET", "ddlExport"));
        Assert.Matches("window.open\\('../management/frmNsdlQBR_ExporttoExcelFrame.aspx\\?dp=NSDL&AsOnDate=[^&]+&NoofMonth=6&exchangesegmentid=4&branchid=1,2&.*&ExportTo=E'", site.Html);
    }
}
