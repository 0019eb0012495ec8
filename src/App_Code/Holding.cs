using System;
using System.Data;

/// <summary>The depositories' holding dates that the dormant-accounts report reads.</summary>
public class clsNsdlHolding
{
    /// <summary>The latest NSDL holding date, "yyyy-MM-dd"; "" with no holding.</summary>
    public string populateCmbDate()
    {
        return LatestDate("Trans_NsdlHolding", "NsdlHolding_HoldingDateTime");
    }

    internal static string LatestDate(string table, string field)
    {
        DataTable dt = new DBEngine(string.Empty).GetDataTable(table, "max(" + field + ")", null);
        return dt.Rows[0][0] == DBNull.Value ? "" : Convert.ToDateTime(dt.Rows[0][0]).ToString("yyyy-MM-dd");
    }
}

public class clsCdslHolding
{
    /// <summary>The latest CDSL holding date, "yyyy-MM-dd"; "" with no holding.</summary>
    public string populateCmbDate()
    {
        return clsNsdlHolding.LatestDate("Trans_CdslHolding", "CdslHolding_HoldingDateTime");
    }
}

namespace EReporting
{
    /// <summary>The report's Excel writer; the dormant-accounts page only creates it.</summary>
    public class ExcelFile
    {
    }
}
