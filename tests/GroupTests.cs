/*
 * Checks the client groups page for client C0002 signed in under segment 4, whose rows are read
 * back under contact id 4C0002. Add renders one row per group type with a checkbox and a group
 * list. The tests locate the Family row by its label number rather than assuming its position.
 * Save writes the ticked rows to tbl_trans_group.
 */
namespace BackOffice.Tests;

public class GroupTests
{
    [Fact]
    public async Task ClientSeesItsGroupTickedInTheTable()
    {
        var site = await Site.SignIn("4", "C0002");
        await site.Get("management/frmNsdlClients_Groups.aspx");
        Assert.Contains("Shah Family", site.Text);
        await site.Post(("BtnAdd", "Add"));
        string family = System.Text.RegularExpressions.Regex.Match(site.Html, "id=\"lbl(\\d)\">Family<").Groups[1].Value;
        Assert.Matches("<input id=\"chk" + family + "\" type=\"checkbox\" name=\"chk" + family + "\" checked", site.Html);
        // CRLF pairs and tabs are removed first, because . in the pattern does not cross line
        // breaks; the Family list must already have group 2 selected.
        Assert.Matches("name=\"ddl" + family + "\"[^>]*>.*?<option selected=\"selected\" value=\"2\">Shah Family", site.Html.Replace("\r\n", "").Replace("\t", ""));
    }

    [Fact]
    public async Task SaveAddsNewlyTickedTypeAndKeepsTheExistingOne()
    {
        var site = await Site.SignIn("4", "C0002");
        await site.Get("management/frmNsdlClients_Groups.aspx");
        await site.Post(("BtnAdd", "Add"));
        string family = System.Text.RegularExpressions.Regex.Match(site.Html, "id=\"lbl(\\d)\">Family<").Groups[1].Value;
        // Picks whichever of indexes 0 and 1 the Family row does not use.
        string manager = family == "0" ? "1" : "0";
        // Ticks the other type with group 4 and changes Family's list to 1. Afterwards there are
        // two rows and Family still holds group 2, so an existing type keeps its stored group.
        await site.Post(("chk" + manager, "on"), ("ddl" + manager, "4"), ("ddl" + family, "1"), ("BtnSave", "Save"));
        Assert.Contains("RM South", site.Text);
        Assert.Equal(2L, await Site.Sql("select count(*) from tbl_trans_group where grp_contactid = '4C0002'"));
        Assert.Equal(2, await Site.Sql("select grp_groupmaster from tbl_trans_group where grp_contactid = '4C0002' and grp_grouptype = 'Family'"));
    }

    [Fact]
    public async Task OpenedFromAnotherFormTheOtherTabsAreDisabled()
    {
        var site = await Site.SignIn("4", "C0002");
        // The formtype=client query renders the other tabs grey and Groups as the active tab.
        await site.Get("management/frmNsdlClients_Groups.aspx?formtype=client");
        foreach (var tab in new[] { "General", "Joint Holders", "Bank Details", "Documents", "Nominee/POA", "Remarks", "Other Details" })
            Assert.Contains("style=\"color:gray\">" + tab + "</span>", site.Html);
        Assert.Contains("<b class=\"tab active\">Groups</b>", site.Html);
    }
}
