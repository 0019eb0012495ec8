using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

/// <summary>Keeps the data a routine is about to process in a log table.</summary>
public class Log_DataContainer
{
    /// <summary>1 when the data set held rows and was logged, else 0.</summary>
    public int Log_Container(DataSet ds)
    {
        if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) return 0;
        HttpContext context = HttpContext.Current;
        using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand cmd = new SqlCommand("insert into tbl_trans_logdatacontainer (ldc_page, ldc_user, ldc_data, ldc_datetime) values (@page, @user, @data, getdate())", con);
            cmd.Parameters.AddWithValue("@page", context.Request.Path);
            cmd.Parameters.AddWithValue("@user", Convert.ToString(context.Session["userid"]));
            cmd.Parameters.AddWithValue("@data", ds.GetXml());
            con.Open();
            return cmd.ExecuteNonQuery() > 0 ? 1 : 0;
        }
    }
}
