/*
 * Shows CDSL partner records in a DevExpress grid. The first request is checked for page access.
 * The heading comes from the type query value, and grid callbacks turn on the filter row or clear
 * the filter.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using DevExpress.Web.ASPxGridView;

public partial class management_cdslBpListShow : System.Web.UI.Page
{

    DBEngine oDBEngine = new DBEngine(string.Empty);

    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string url = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");

        }
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        if (Request.QueryString["type"] != null)
        {
            string stype = Request.QueryString["type"];

            // Only the exact value "1,5,6" selects the partner heading; any other type shows
            // depository participants.
            if (stype == "1,5,6")
            {
                s1.InnerText = "Other CDSL Partners";
            }
            else
            {
                s1.InnerText = "Depository Participants";
            }
        }
    }
    protected void gridEquity_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        // "s" turns on the filter row and "All" clears the current filter.
        if (e.Parameters == "s")
        {
            gridProduct.Settings.ShowFilterRow = true;
        }
        if (e.Parameters == "All")
        {
            gridProduct.FilterExpression = string.Empty;
        }
    }
}
