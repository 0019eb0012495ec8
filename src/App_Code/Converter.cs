using System;
using System.Data;

/// <summary>Date formats and the data-table-to-XML conversion that the pages share.</summary>
public class Converter
{
    /// <summary>The format a date ("Date") is shown and typed in.</summary>
    public string GetDateFormat(string kind)
    {
        return "dd-MM-yyyy";
    }

    /// <summary>A date as text (as DateTime.ToString gives it) shown as "13 Dec 2026".</summary>
    public string ArrangeDate2(string date)
    {
        return Convert.ToDateTime(date).ToString("dd MMM yyyy");
    }

    /// <summary>The rows as &lt;NewDataSet&gt;&lt;Table&gt;...&lt;/Table&gt;&lt;/NewDataSet&gt;, one element a column.</summary>
    public string ConvertDataTableToXML(DataTable dt)
    {
        DataSet ds = new DataSet("NewDataSet");
        DataTable copy = dt.Copy();
        copy.TableName = "Table";
        ds.Tables.Add(copy);
        return ds.GetXml();
    }
}
