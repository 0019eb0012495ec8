using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

/// <summary>Stored-procedure calls whose parameters come as "name|type|size|value|kind" entries
/// (type String, a varchar of that size).</summary>
public class GenericStoreProcedure
{
    public enum ParamDBType { String }
    public enum ParamType { requiredParameter }

    public DataSet Procedure_DataSet(string[] spData, string procedure)
    {
        SqlParameter[] parameters = new SqlParameter[spData.Length];
        for (int i = 0; i < spData.Length; i++)
        {
            string[] part = spData[i].Split('|');
            parameters[i] = new SqlParameter("@" + part[0], SqlDbType.VarChar, Convert.ToInt32(part[2]));
            parameters[i].Value = part[3];
        }
        return SQLProcedures.Fill(procedure, parameters);
    }

    /// <summary>The call as the text an operator could run.</summary>
    public string PrepareExecuteSpContent(string[] spData, string procedure)
    {
        StringBuilder text = new StringBuilder("exec " + procedure);
        for (int i = 0; i < spData.Length; i++)
        {
            string[] part = spData[i].Split('|');
            text.Append(i == 0 ? " " : ", ").Append("@" + part[0] + "='" + part[3].Replace("'", "''") + "'");
        }
        return text.ToString();
    }
}
