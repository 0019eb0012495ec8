/*
 * Runs stored procedures on the DBConnectionDefault connection and returns every result set they
 * give. SelectProcedureArrDS turns parallel name, type and value arrays into parameters and hands
 * them to Fill, SelectProcedureArr keeps only the first table, and Fill also takes ready-made
 * parameters from other helpers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>Stored-procedure calls with a parameter "@"+name for each name up to the first empty one.</summary>
public class SQLProcedures
{
    /// <summary>Types: "V" varchar, "I" int.</summary>
    public static DataSet SelectProcedureArrDS(string procedure, string[] names, string[] types, string[] values)
    {
        List<SqlParameter> parameters = new List<SqlParameter>();
        // The arrays are read in step, so types and values must be at least as long as the names
        // used; names {"A", "", "B"} send only @A.
        for (int i = 0; i < names.Length && !string.IsNullOrEmpty(names[i]); i++)
        {
            bool isInt = types[i] == "I";
            SqlParameter p = new SqlParameter("@" + names[i], isInt ? SqlDbType.Int : SqlDbType.VarChar);
            // A null value goes as SQL NULL; an "I" value that is not a whole number makes
            // Convert.ToInt32 throw before the call.
            p.Value = values[i] == null ? DBNull.Value : isInt ? (object)Convert.ToInt32(values[i]) : values[i];
            parameters.Add(p);
        }
        return Fill(procedure, parameters.ToArray());
    }

    /// <summary>Runs a stored procedure with these parameters; its result sets in order.</summary>
    public static DataSet Fill(string procedure, SqlParameter[] parameters)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand cmd = new SqlCommand(procedure, con);
            cmd.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 lets the procedure run with no time limit.
            cmd.CommandTimeout = 0;
            cmd.Parameters.AddRange(parameters);
            DataSet ds = new DataSet();
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }

    public static DataTable SelectProcedureArr(string procedure, string[] names, string[] types, string[] values)
    {
        DataSet ds = SelectProcedureArrDS(procedure, names, types, values);
        // A procedure that returns no result set gives an empty table rather than null.
        return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
    }
}
