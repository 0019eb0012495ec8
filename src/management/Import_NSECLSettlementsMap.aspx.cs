/*
 * Imports an uploaded settlements file by saving it on the web server, copying it to a folder
 * configured for the database server, and running the Import_NSECL_Settlements stored procedure
 * with that path and the current user id. The procedure's first result table supplies a message
 * shown in a browser alert. Its second table, when it has rows, is bound to the missing-products
 * grid, and a client script then shows the grid. Page_PreInit runs a page access check on the
 * first request, and Page_Load queues a SignOff() script when the session has no user id.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.SqlClient;
using DevExpress.Web.ASPxGridView;
public partial class management_Import_NSECLSettlementsMap : System.Web.UI.Page
{
    string FilePath = "";

    /// <summary>
    /// Built with an empty connection string and used here only for the page access check, until
    /// BtnSave_Click replaces it with an engine on the default connection.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(string.Empty);
    GenericStoreProcedure oGenericStoreProcedure;
    GenericMethod oGenericMethod;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string PageUrl = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(PageUrl);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }
        Page.ClientScript.RegisterStartupScript(this.GetType(), "PageLoad", "<script>PageLoad();</script>");
    }

    protected void BtnSave_Click(object sender, EventArgs e)
    {
        oGenericMethod = new GenericMethod();
        oGenericStoreProcedure = new GenericStoreProcedure();
        try
        {
            string fullPath = System.IO.Path.GetFullPath(OFDSelectFile.PostedFile.FileName);
            string filename = System.IO.Path.GetFileName(OFDSelectFile.PostedFile.FileName);

            // The SaveCSV setting is joined to the client-side file name by plain concatenation,
            // so the setting has to carry its own trailing separator.
            string strFileNameExt = Server.MapPath(System.Configuration.ConfigurationManager.AppSettings["SaveCSV"].ToString() + filename);
            OFDSelectFile.PostedFile.SaveAs(strFileNameExt);

            // Path.Combine adds the separator here, and this copy's path is the one passed to the
            // procedure as FilePath.
            string sqlServerPath = System.IO.Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], filename);

            String[] spData = new String[3];


            // Passing true lets a leftover file with the same name be overwritten instead of
            // making File.Copy throw.
            File.Copy(strFileNameExt, sqlServerPath, true);

            //Upload the file
            if (OFDSelectFile.HasFile)
            {           
                // The engine on the default connection is the one whose GetDate supplies the debug
                // file timestamp.
                oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
                oGenericStoreProcedure = new GenericStoreProcedure();
                oGenericMethod = new GenericMethod();
                if (Session["userid"] != null)
                {
                    // Each entry is a pipe-delimited descriptor of name, type, size, value and
                    // required flag, so Module carries the fixed value NSECLSett with size 100.
                    spData[0] = "Module|" + GenericStoreProcedure.ParamDBType.String + "|100|NSECLSett|" + GenericStoreProcedure.ParamType.requiredParameter;
                    spData[1] = "FilePath|" + GenericStoreProcedure.ParamDBType.String + "|250|"+ sqlServerPath.ToString().Trim() + "|" + GenericStoreProcedure.ParamType.requiredParameter;
                    spData[2] = "ModifyUser|" + GenericStoreProcedure.ParamDBType.String + "|50|" + Session["userid"].ToString() + "|" + GenericStoreProcedure.ParamType.requiredParameter;

                    DataSet ds = oGenericStoreProcedure.Procedure_DataSet(spData, "Import_NSECL_Settlements");
                    ViewState["dataset"] = ds;

                    // The setting key is the user's segment id, a tilde, then GS_DEBUGSTATE; a
                    // result of 1 writes the prepared call text to a file stamped yyyyMMddHHmmss.
                    if (oGenericMethod.CallGeneric_ScalerFunction_Int("GetGlobalSettingsValue", Session["UserSegID"].ToString() + "~" + "GS_DEBUGSTATE") == 1)
                    {
                        string extime = oDBEngine.GetDate().ToString("yyyyMMddHHmmss");
                        string debugFilename = "../ExportFiles/ServerDebugging/Import_NSECL_Settlements" + extime + ".txt";
                        oGenericMethod.WriteFile(oGenericStoreProcedure.PrepareExecuteSpContent(spData, "Import_NSECL_Settlements"), debugFilename, false);
                    }
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // The message is the first cell of the first table, JavaScript-encoded
                            // so quotes in it cannot end the alert string.
                            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript14", "<script language='javascript'>alert('" + HttpUtility.JavaScriptStringEncode(ds.Tables[0].Rows[0][0].ToString()) + "');</script>");                        
                        }
                        // The procedure is expected to return a second table listing missing
                        // products; HideShowGrid('1') then reveals the grid.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            GvMissingProducts.DataSource = ds.Tables[1];
                            GvMissingProducts.DataBind();
                            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript17", "<script language='javascript'>HideShowGrid('1');</script>");
                        }
                    }
                }
                // Both copies are removed after the import; an exception thrown earlier goes
                // straight to the catch, which does no removal.
                if (File.Exists(strFileNameExt)) { File.Delete(strFileNameExt); }
                if (File.Exists(sqlServerPath)) { File.Delete(sqlServerPath); }
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a missing setting or session value, appears as an alert with
            // the encoded exception message.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript15", "<script language='javascript'>alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "');</script>");
        }
    }
}
