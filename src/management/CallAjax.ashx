<%@ WebHandler Language="C#" Class="CallAjax" %>
using System.Data;
using System.Web;
using System.Web.SessionState;

/// <summary>
/// The lookups that the pages' fn_callajax asks for as the user types, by method name; the answer
/// is one "id;name" line a match. ShowClientFORMarginStocks: the DP accounts of the client (id)
/// whose name starts with the text typed.
/// </summary>
public class CallAjax : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        if (context.Session["userid"] == null || context.Request.QueryString["method"] != "ShowClientFORMarginStocks") return;
        DataTable dt = new DBEngine(string.Empty).Query("select dpd_id, dpd_accountname from tbl_master_contactdpdetails where dpd_cntid = @p0 and lower(dpd_accountname) like lower(@p1) order by dpd_accountname",
            context.Request.QueryString["id"] ?? "", (context.Request.QueryString["text"] ?? "").Trim() + "%");
        foreach (DataRow row in dt.Rows) context.Response.Write(row["dpd_id"] + ";" + row["dpd_accountname"] + "\n");
    }
}
