using System;
using System.Data;
using System.Web;

/// <summary>Keeps the data a routine is about to process in a log table.</summary>
public class Log_DataContainer
{
    /// <summary>1 when the data set held rows and was logged, else 0.</summary>
    public int Log_Container(DataSet ds)
    {
        if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) return 0;
        HttpContext context = HttpContext.Current;
        int written = new DBEngine(string.Empty).Execute("insert into tbl_trans_logdatacontainer (ldc_page, ldc_user, ldc_data, ldc_datetime) values (@p0, @p1, @p2, getdate())",
            context.Request.Path, Convert.ToString(context.Session["userid"]), ds.GetXml());
        return written > 0 ? 1 : 0;
    }
}
