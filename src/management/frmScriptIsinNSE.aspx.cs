/*
 * Imports an uploaded NSE scrip text file through the IMPORT_NSESCRIP stored procedure and reports
 * the result in importstatus. BtnSave_Click saves the upload under the SaveCSV folder, copies it
 * to the SaveCSVsql folder whose path is passed to the procedure, runs the procedure when a user
 * is signed in, and then removes both copies. The shared Input arrays carry parameter names, type
 * codes and values to SQLProcedures.SelectProcedureArr, and ClearArray is called before they are
 * filled. Any exception ends the click with its message and a retry notice in the label.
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
using System.Data.SqlClient;
using System.IO;
using System.Data.OleDb;


public partial class management_frmScriptIsinNSE : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    public string[] InputName = new string[20];
    public string[] InputType = new string[20];
    public string[] InputValue = new string[20];
    public string[] InputName1 = new string[20];
    public string[] InputType1 = new string[20];
    public string[] InputValue1 = new string[20];
    public string[] InputName2 = new string[46];
    public string[] InputType2 = new string[46];
    public string[] InputValue2 = new string[46];
    
    private string trade_date;
    private string TableName;
    private string fileDate = "";
    private string t1;
    private string[] arrobj = new string[2];
    private string path;
    private string UploadPath1;
    private string[] farr = new string[2];
    private string[] srrd = new string[4];
    private string[] yy1 = new string[4];
    private System.Data.DataTable dt1 = new System.Data.DataTable();
    private string stringdate = "";

    private string bb;
    private System.IO.FileInfo FFIXCSV;
    private System.IO.FileInfo securitytxt;
    private System.IO.FileInfo IXCSV;
    private System.Data.DataTable dt = new System.Data.DataTable();
    private string[] arr;
    private string UploadPath;
    private int k = 0;
    private string[,] strdate;
    private DBEngine oDBEngine = new DBEngine(string.Empty);
    private GenericMethod oGM = new GenericMethod();
    #region Page_Load
    protected void Page_Load(object sender, System.EventArgs e)
    {

        if (!IsPostBack)
        {
            // Registered through ScriptManager only on the first request, so the height() script
            // is not added again on postbacks.
            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "JSct", "height();", true);
        }
    }
    #endregion
    #region BtnSave_Click
    protected void BtnSave_Click(object sender, System.EventArgs e)
    {
        try
        {
            if (OFDSelectFile.HasFile)
            {
                // The extension check ignores case: report.TXT passes, while report.csv gets the
                // only-.txt message. With no file posted nothing happens and the label keeps its
                // earlier text.
                string extn = System.IO.Path.GetExtension(OFDSelectFile.FileName);
                if (extn.ToLower() == ".txt")
                {
                    string fulloadPath = System.IO.Path.GetFullPath(OFDSelectFile.PostedFile.FileName);
                    string filename = System.IO.Path.GetFileName(OFDSelectFile.PostedFile.FileName);
                    // Only the file name of the posted path is kept, so the saved copy lands
                    // directly in the SaveCSV folder and replaces a same-named earlier upload.
                    UploadPath = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + filename);
                    OFDSelectFile.PostedFile.SaveAs(UploadPath);//uploading the file .....
                    FileInfo FICSVold = new FileInfo(UploadPath);

                    string Filepath = Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], filename);
                    FFIXCSV = new FileInfo(UploadPath);

                    // An existing file of the same name at the target is overwritten; Filepath,
                    // not UploadPath, is the path the procedure receives.
                    File.Copy(UploadPath, Filepath, true);  ///copying file to another path for sql server to accesss

                    if (IsValidFile(FICSVold))
                    {
                        // Without a userid in session the import is skipped with no message, but
                        // both copies are still deleted below.
                        if (Session["userid"] != null)
                        {

                            ClearArray();
                            string uid = Session["userlastsegment"].ToString();
                            // Each parameter takes the same index in all three arrays: its name,
                            // its type code and its value.
                            InputName[0] = "Module";
                            InputName[1] = "ModifyUser";
                            InputName[2] = "ExcSegmt";
                            InputName[3] = "FilePath";
                            InputType[0] = "V";
                            InputType[1] = "V";
                            InputType[2] = "I";
                            InputType[3] = "V";
                            InputValue[0] = "InsertTradeDataNSE";
                            InputValue[1] = Session["userid"].ToString();
                            InputValue[2] = HttpContext.Current.Session["ExchangeSegmentID"].ToString();
                            InputValue[3] = Filepath.ToString().Trim();
                            // The returned table decides the message: a first cell containing Old
                            // means newer data is already stored, and columns 1 and 2 then give
                            // who imported it and when.
                            DataTable checkFileDeTails = SQLProcedures.SelectProcedureArr("[IMPORT_NSESCRIP]", InputName, InputType, InputValue);
                            // When oGM.isObjNull returns true, success is reported without reading
                            // any row.
                            if (!oGM.isObjNull("DT", checkFileDeTails, 1))
                            {
                                if (checkFileDeTails.Rows[0][0].ToString().Contains("Old") == true)
                                {
                                    importstatus.ForeColor = System.Drawing.Color.Red;
                                    importstatus.Text = "Can Not Import Old File.\nLatest File Data already in Database.\nImport By : " + checkFileDeTails.Rows[0][1].ToString() + "\nOn Date :" + checkFileDeTails.Rows[0][2].ToString();
                                }
                                else
                                {
                                    importstatus.ForeColor = System.Drawing.Color.Green;
                                    importstatus.Text = "File:  " + filename + "  Successfully Uploaded !";
                                }
                            }
                            else
                            {
                                importstatus.ForeColor = System.Drawing.Color.Green;
                                importstatus.Text = "File:  " + filename + "  Successfully Uploaded !";
                            }
                        }
                        // Both copies are removed after the procedure step, whether or not the
                        // import ran.
                        if (System.IO.File.Exists(UploadPath))
                        {
                            System.IO.File.Delete(UploadPath);
                        }
                        if (System.IO.File.Exists(Filepath))
                        {
                            System.IO.File.Delete(Filepath);
                        }
                    }

                }
                else
                {
                    importstatus.Text = "Only .txt Files Allowed!";
                }

            }
        }
        catch (Exception ex)
        {
            // The exception text comes first, followed by a line break and the retry notice.
            importstatus.Text = ex.Message.ToString() + "<br>";

            importstatus.Text += "Error importing. Please try again";
        }
    }
    #endregion
    #region IsValidFile
    /// <summary>
    /// Returns false and sets the No File Selected message only when the FileInfo has an empty full
    /// name; otherwise returns true.
    /// </summary>
    private bool IsValidFile(FileInfo FICSV)
    {
        if (FICSV.FullName.Length <= 0)
        {
            importstatus.Text = "No File Selected!";
            return false;
        }
        return true;
    }
    #endregion
    #region ClearArray
    /// <summary>
    /// Runs before slots 0 to 3 are filled for IMPORT_NSESCRIP; BtnSave_Click overwrites those four
    /// slots after this call.
    /// </summary>
    public void ClearArray()
    {
        System.Array.Clear(InputName, 0, InputName.Length - 1);
        System.Array.Clear(InputType, 0, InputType.Length - 1);
        System.Array.Clear(InputValue, 0, InputValue.Length - 1);
    }
    #endregion

}
