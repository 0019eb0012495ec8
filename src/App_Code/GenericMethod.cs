using System;
using System.Data;
using System.IO;
using System.Web;

/// <summary>Small helpers that several pages share.</summary>
public class GenericMethod
{
    /// <summary>Calls a scalar database function of one text argument; NULL gives 0.</summary>
    public int CallGeneric_ScalerFunction_Int(string function, string argument)
    {
        object value = new DBEngine(string.Empty).Query("select " + function + "(@p0)", argument).Rows[0][0];
        return value == DBNull.Value ? 0 : Convert.ToInt32(value);
    }

    /// <summary>Writes text to a file named relative to the current page.</summary>
    public void WriteFile(string content, string fileName, bool append)
    {
        string path = HttpContext.Current.Server.MapPath(fileName);
        if (append) File.AppendAllText(path, content);
        else File.WriteAllText(path, content);
    }

    /// <summary>"DT": whether the table is missing or, with checkRows 1, has no row.</summary>
    public bool isObjNull(string kind, object obj, int checkRows)
    {
        if (obj == null) return true;
        if (kind == "DT" && checkRows == 1) return ((DataTable)obj).Rows.Count == 0;
        return false;
    }
}
