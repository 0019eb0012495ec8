/*
 * Checks sign-in, refusal of a wrong password and per-group page access. After a failed sign-in no
 * management links appear, and each listed page answers with the SignOff script. The clerk user is
 * refused the partner list but can open the product page.
 */
namespace BackOffice.Tests;

public class LoginTests
{
    [Fact]
    public async Task SignInShowsTheSegmentsAndLinksToThePages()
    {
        var site = await Site.SignIn();
        Assert.Contains("NSDL", site.Text);
        Assert.Contains("href=\"management/cdslBpListShow.aspx?type=1,5,6\"", site.Html);
        await site.Get("management/frmProductIndicesNew.aspx");
        Assert.Contains("NIFTY BANK", site.Text);
    }

    [Fact]
    public async Task WrongPasswordKeepsTheUserOut()
    {
        var site = new Site();
        await site.Get("Login.aspx");
        await site.Post(("txtLoginId", "admin"), ("txtPassword", "nope"), ("btnLogin", "Sign in"));
        Assert.Contains("Wrong login id or password.", site.Text);
        Assert.DoesNotContain("management/", site.Html);
        foreach (var page in new[] { "frmProductIndicesNew", "frmNsdlQBR_ClientDormants", "DeliveryProcessing_New", "Product_Details" })
        {
            await site.Get("management/" + page + ".aspx");
            Assert.Contains("<script>SignOff();</script>", site.Html);
        }
    }

    [Fact]
    public async Task GroupWithoutThePageGetsNoAccess()
    {
        // Get returns the response body, so the denial is the whole text no access.
        var site = await Site.SignIn(user: "clerk");
        Assert.Equal("no access", await site.Get("management/cdslBpListShow.aspx?type=1,5,6"));
        Assert.Contains("NIFTY 50", await site.Get("management/frmProductIndicesNew.aspx"));
    }
}
