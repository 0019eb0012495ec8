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

    static SqlCommand Command(string sql, SqlConnection con, object[] values)
    {
        SqlCommand cmd = new SqlCommand(sql, con);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
        return cmd;
    }

    /// <summary>Runs a query; the values are its parameters @p0, @p1, ...</summary>
    public DataTable Query(string sql, params object[] values)
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        {
            DataTable dt = new DataTable();
            new SqlDataAdapter(Command(sql, con, values)).Fill(dt);
            return dt;
        }
    }

    /// <summary>Runs a statement, its values as @p0, @p1, ...; returns the rows affected.</summary>
    public int Execute(string sql, params object[] values)
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        {
            con.Open();
            return Command(sql, con, values).ExecuteNonQuery();
        }
    }

    /// <summary>The database's date and time.</summary>
    public DateTime GetDate()
    {
        return Convert.ToDateTime(Query("select getdate()").Rows[0][0]);
    }

    public DataTable GetDataTable(string table, string fields, string where)
    {
        return GetDataTable(table, fields, where, null);
    }

    DataTable GetDataTable(string table, string fields, string where, string orderBy)
    {
        return Query("select " + fields + " from " + table + (string.IsNullOrEmpty(where) ? "" : " where " + where) + (string.IsNullOrEmpty(orderBy) ? "" : " order by " + orderBy));
    }

    public string[,] GetFieldValue(string table, string fields, string where, int columns)
    {
        return GetFieldValue(table, fields, where, columns, null);
    }

    /// <summary>The rows as strings, NULL read as ""; no row gives one row whose [0,0] is "n".</summary>
    public string[,] GetFieldValue(string table, string fields, string where, int columns, string orderBy)
    {
        DataTable dt = GetDataTable(table, fields, where, orderBy);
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
        DataTable access = Query("select count(*) from tbl_trans_pageaccess where pa_usergroup = @p0 and lower(pa_page) = lower(@p1)",
            Convert.ToString(context.Session["usergoup"]), System.IO.Path.GetFileName(new Uri(url).AbsolutePath));
        if (Convert.ToInt32(access.Rows[0][0]) > 0) return;
        context.Response.Clear();
        context.Response.ContentType = "text/plain";
        context.Response.Write("no access");
        context.Response.End();
    }
}
