/*
 * Covers two grid pages: the partner list, whose heading and rows follow the type query, and the
 * product grid, whose filter row stays hidden until a postback asks for it.
 */
namespace BackOffice.Tests;

public class GridPageTests
{
    [Fact]
    public async Task PartnerHeadingAndListFollowTheAskedTypes()
    {
        var site = await Site.SignIn();
        // Types 1,5,6 and 2,3,4 produce different headings and rows that do not overlap.
        await site.Get("management/cdslBpListShow.aspx?type=1,5,6");
        Assert.Contains("Other CDSL Partners", site.Text);
        Assert.Contains("Clearing Member Five", site.Text);
        Assert.DoesNotContain("Sample Depository Participant", site.Text);
        await site.Get("management/cdslBpListShow.aspx?type=2,3,4");
        Assert.Contains("Depository Participants", site.Text);
        Assert.Contains("Second Participant", site.Text);
        Assert.DoesNotContain("Registrar Six", site.Text);
    }

    [Fact]
    public async Task FilterRowNarrowsAndAllRestores()
    {
        var site = await Site.SignIn();
        await site.Get("management/frmProductIndicesNew.aspx");
        Assert.DoesNotContain("gridProduct$filter$", site.Html);
        // Argument s shows the filter row; Filter applies the typed value, which matches
        // case-insensitively since lower-case text finds an upper-case row; All clears it.
        await site.Post(("__EVENTTARGET", "gridProduct"), ("__EVENTARGUMENT", "s"));
        Assert.Contains("name=\"gridProduct$filter$productindices_name\"", site.Html);
        await site.Post(("gridProduct$filter$productindices_name", "nifty"), ("__EVENTTARGET", "gridProduct"), ("__EVENTARGUMENT", "Filter"));
        Assert.Contains("NIFTY BANK", site.Text);
        Assert.DoesNotContain("SENSEX", site.Text);
        await site.Post(("__EVENTTARGET", "gridProduct"), ("__EVENTARGUMENT", "All"));
        Assert.Contains("SENSEX", site.Text);
    }
}
