using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>Stored-procedure calls with a parameter "@"+name for each name up to the first empty one.</summary>
public class SQLProcedures
{
    /// <summary>Types: "V" varchar, "I" int.</summary>
    public static DataSet SelectProcedureArrDS(string procedure, string[] names, string[] types, string[] values)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand cmd = new SqlCommand(procedure, con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            for (int i = 0; i < names.Length && !string.IsNullOrEmpty(names[i]); i++)
            {
                bool isInt = types[i] == "I";
                cmd.Parameters.Add("@" + names[i], isInt ? SqlDbType.Int : SqlDbType.VarChar).Value =
                    values[i] == null ? DBNull.Value : isInt ? (object)Convert.ToInt32(values[i]) : values[i];
            }
            DataSet ds = new DataSet();
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }

    public static DataTable SelectProcedureArr(string procedure, string[] names, string[] types, string[] values)
    {
        DataSet ds = SelectProcedureArrDS(procedure, names, types, values);
        return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
    }
}
