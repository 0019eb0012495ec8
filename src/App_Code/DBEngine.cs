using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

/// <summary>
/// The pages' database helper. The table, field, where and set fragments that the pages pass are
/// given SQL and run as written.
/// </summary>
public class DBEngine
{
    readonly string connectionString;

    /// <summary>An empty connection string means DBConnectionDefault.</summary>
    public DBEngine(string connectionString)
    {
        this.connectionString = string.IsNullOrEmpty(connectionString) ? ConfigurationManager.AppSettings["DBConnectionDefault"] : connectionString;
    }

    DataTable Query(string sql)
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        {
            DataTable dt = new DataTable();
            new SqlDataAdapter(sql, con).Fill(dt);
            return dt;
        }
    }

    int Execute(string sql)
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        {
            con.Open();
            return new SqlCommand(sql, con).ExecuteNonQuery();
        }
    }

    /// <summary>The database's date and time.</summary>
    public DateTime GetDate()
    {
        return Convert.ToDateTime(Query("select getdate()").Rows[0][0]);
    }

    public DataTable GetDataTable(string table, string fields, string where)
    {
        return Query("select " + fields + " from " + table + (string.IsNullOrEmpty(where) ? "" : " where " + where));
    }

    public string[,] GetFieldValue(string table, string fields, string where, int columns)
    {
        return GetFieldValue(table, fields, where, columns, null);
    }

    /// <summary>The rows as strings, NULL read as ""; no row gives one row whose [0,0] is "n".</summary>
    public string[,] GetFieldValue(string table, string fields, string where, int columns, string orderBy)
    {
        DataTable dt = Query("select " + fields + " from " + table + (string.IsNullOrEmpty(where) ? "" : " where " + where) + (string.IsNullOrEmpty(orderBy) ? "" : " order by " + orderBy));
        if (dt.Rows.Count == 0)
        {
            string[,] none = new string[1, columns];
            none[0, 0] = "n";
            return none;
        }
        string[,] values = new string[dt.Rows.Count, columns];
        for (int i = 0; i < dt.Rows.Count; i++)
            for (int j = 0; j < columns; j++)
                values[i, j] = Convert.ToString(dt.Rows[i][j]);
        return values;
    }

    /// <summary>Column 0 is the item's value, column 1 its text.</summary>
    public void AddDataToDropDownList(string[,] values, DropDownList list)
    {
        for (int i = 0; i < values.GetLength(0); i++)
            list.Items.Add(new ListItem(values[i, 1], values[i, 0]));
    }

    public int InsurtFieldValue(string table, string fields, string values)
    {
        return Execute("insert into " + table + " (" + fields + ") values (" + values + ")");
    }

    public int DeleteValue(string table, string where)
    {
        return Execute("delete from " + table + " where " + where);
    }

    public int SetFieldValue(string table, string set, string where)
    {
        return Execute("update " + table + " set " + set + " where " + where);
    }

    /// <summary>
    /// A signed-in user whose group has no page-access row for the page's file name gets a plain
    /// "no access" text; with no user the page's SignOff takes over.
    /// </summary>
    public void Call_CheckPageaccessebility(string url)
    {
        HttpContext context = HttpContext.Current;
        if (context.Session == null || context.Session["userid"] == null) return;
        using (SqlConnection con = new SqlConnection(connectionString))
        {
            SqlCommand cmd = new SqlCommand("select count(*) from tbl_trans_pageaccess where pa_usergroup = @group and lower(pa_page) = lower(@page)", con);
            cmd.Parameters.AddWithValue("@group", Convert.ToString(context.Session["usergoup"]));
            cmd.Parameters.AddWithValue("@page", System.IO.Path.GetFileName(new Uri(url).AbsolutePath));
            con.Open();
            if (Convert.ToInt32(cmd.ExecuteScalar()) > 0) return;
        }
        context.Response.Clear();
        context.Response.ContentType = "text/plain";
        context.Response.Write("no access");
        context.Response.End();
    }
}
