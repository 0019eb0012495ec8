/*
 * Serves a product grid page: Page_PreInit runs a page access check on the first request, and
 * Page_Load queues a SignOff() script when the session has no user id, plus a height() script. The
 * grid's custom callback acts on parameters sent from the client.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxGridView;

public partial class management_frmProductIndicesNew : System.Web.UI.Page
{
    DBEngine oDBEngine = new DBEngine(string.Empty);
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string PageUrl = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(PageUrl);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
    }

    protected void gridEquity_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        // A parameter of "s" turns on the filter row and "All" clears any filter expression; any
        // other value leaves the grid unchanged.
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
