/*
 * Lets a user choose a transfer date, a release account and client, scrip and branch or group
 * filters, and then load delivery rows into an editable grid. Showing the grid first runs two
 * blocking checks, for routines that are live and for bills that are missing or not proper, and
 * renders any hits as HTML instead. The grid's dataset is kept in ViewState, so a processing
 * button on a later postback can log it and send the checked rows as XML to a stored procedure.
 * The shared ds field is overwritten by each check and by Procedure, so its contents depend on
 * which step ran last. A client callback turns a chosen list of codes into a comma-separated value
 * list.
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
using DevExpress.Web.ASPxEditors;
using System.Data.SqlClient;
using DevExpress.Web.ASPxGridView;

public partial class management_DeliveryProcessing_New : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    Converter oconverter = new Converter();
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Shared result holder, reassigned by CheckCurrentActivity, CheckBill and Procedure in turn
    /// during one request.
    /// </summary>
    DataSet ds = new DataSet();
    Log_DataContainer oDataContainer = new Log_DataContainer();
    /// <summary>
    /// One-slot parameter arrays filled by AccountFetch for its single Criteria argument.
    /// </summary>
    public String[] InputName = new String[1];
    public String[] InputType = new String[1];
    public String[] InputValue = new String[1];
    protected void Page_Load(object sender, EventArgs e)
    {
        // With no user in session the page asks the client to sign off and returns before the
        // callback script is registered.
        if (HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            return;
        }

        // Defaults and the release account list are loaded only on the first request, so user
        // choices survive postbacks.
        if (!IsPostBack)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript", "<script language='javascript'>Page_Load();</script>");
            date();
            AccountFetch();

        }
        // Defines a client function CallServer that sends its argument to RaiseCallbackEvent and
        // passes the returned text to ReceiveServerData.
        String cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");
        String callbackScript = "function CallServer(arg, context)" + "{ " + cbReference + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer", callbackScript, true);
    }
    /// <summary>
    /// Carries the callback result from RaiseCallbackEvent to GetCallbackResult within the same
    /// callback request.
    /// </summary>
    string data;
    /// <summary>
    /// Expects "Kind~item;label,item;label". Each item needs a ';', and there must be a '~', or
    /// indexing fails. Example: "Scrip~10;ABC,20;DEF" gives "Scrip~10,20".
    /// </summary>
    void ICallbackEventHandler.RaiseCallbackEvent(String eventArgument)
    {
        string eventArg = eventArgument.ToString();
        var array = eventArg.Split('~');
        var arraysplit = array[1].Split(',');
        string code = "";
        string codeDis = "";
        for (int k = 0; k < arraysplit.Length; k++)
        {
            // Client items keep only the part before '-' and are quoted: "Clients~C1-X;A,C2-Y;B"
            // gives "Clients~'C1','C2'".
            if (array[0] != "Clients")
            {
                var arraysplit1 = arraysplit[k].Split(';');
                if (code == "")
                {
                    code = arraysplit1[0];
                    codeDis = arraysplit1[0] + ";" + arraysplit1[1];
                }
                else
                {
                    code = code + "," + arraysplit1[0];
                    codeDis = codeDis + "," + arraysplit1[0] + ";" + arraysplit1[1];
                }
            }
            else
            {
                var array1split = arraysplit[k].Split(';');
                var arraysubsplit = array1split[0].Split('-');

                if (code == "")
                {
                    code = "'" + arraysubsplit[0] + "'";
                    codeDis = "'" + arraysubsplit[0] + "';" + array1split[1];
                }
                else
                {
                    code = code + ",'" + arraysubsplit[0] + "'";
                    codeDis = codeDis + ",'" + arraysubsplit[0] + "';" + array1split[1];
                }
            }
        }
        // The kind is echoed back first so the client script can tell which list the codes belong
        // to.
        data = array[0].ToString().Trim() + "~" + code;
    }
    string ICallbackEventHandler.GetCallbackResult()
    {
        return data;
    }
    /// <summary>
    /// Takes today's date from the database server, not the web server; the short date round trip
    /// drops the time part.
    /// </summary>
    private void date()
    {
        DtTransferDate.EditFormatString = oconverter.GetDateFormat("Date");
        DtTransferDate.Value = Convert.ToDateTime(oDBEngine.GetDate().ToShortDateString());
    }

    #region Page Events

    /// <summary>
    /// Group types are loaded only when Group (value "1") is selected and no group has been picked
    /// yet.
    /// </summary>
    protected void btnhide_Click(object sender, EventArgs e)
    {
        // For Group
        if (ddlGroup.SelectedItem.Value.ToString() == "1" && HiddenField_Group.Value.ToString().Trim() == "")
        {
            BindGroup();
        }
            
    }

    /// <summary>
    /// Fills the group type list with the distinct gpm_Type values. The "0" placeholder is added at
    /// the top whether or not any rows came back.
    /// </summary>
    public void BindGroup()
    {
        ddlgrouptype.Items.Clear();
        DataTable dt = oDBEngine.GetDataTable("tbl_master_groupmaster", "distinct gpm_Type", null);
        if (dt.Rows.Count > 0)
        {
            ddlgrouptype.DataSource = dt;
            ddlgrouptype.DataTextField = "gpm_Type";
            ddlgrouptype.DataValueField = "gpm_Type";
            ddlgrouptype.DataBind();
            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
            dt.Dispose();
        }
        else
            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
    }

    /// <summary>
    /// Any row returned means another routine is live and blocks this one. The segment is suffixed
    /// with "~CM" and Param is a fixed flag string.
    /// </summary>
    private DataSet CheckCurrentActivity()
    {
        String[] strname = new String[4];
        String[] strtype = new String[4];
        String[] strvalue = new String[4];

        strname[0] = "Companyid"; strname[1] = "Segment"; strname[2] = "Param"; strname[3] = "CreateUser";
        strtype[0] = "V"; strtype[1] = "V"; strtype[2] = "V"; strtype[3] = "V";
        strvalue[0] = Session["LastCompany"].ToString().Trim();
        strvalue[1] = Session["usersegid"].ToString().Trim() + "~CM";
        strvalue[2] = "N~Y~Y~Y~Y~Y~Y~Y~Y~Y~Y~Y";
        strvalue[3] = Session["userid"].ToString().Trim();
        DataSet dsCurrentActivity = SQLProcedures.SelectProcedureArrDS("Report_CheckCurrentActivity", strname, strtype, strvalue);

        return dsCurrentActivity;

    }

    /// <summary>
    /// The result has two tables: table 0 lists settlements with missing bills, and table 1 lists
    /// bills that are not proper; FnBillsCheck renders both.
    /// </summary>
    private DataSet CheckBill()
    {
        String[] strname = new String[4];
        String[] strtype = new String[4];
        String[] strvalue = new String[4];

        strname[0] = "Companyid"; strname[1] = "Segment"; strname[2] = "ForDate"; strname[3] = "FinYear";
        strtype[0] = "V"; strtype[1] = "V"; strtype[2] = "V"; strtype[3] = "V";
        strvalue[0] = Session["LastCompany"].ToString().Trim();
        strvalue[1] = Session["usersegid"].ToString().Trim() + "~CM";
        strvalue[2] = DtTransferDate.Value.ToString().Trim();
        strvalue[3] = Session["LastFinYear"].ToString().Trim();
        DataSet dsBillGenerate = SQLProcedures.SelectProcedureArrDS("Report_MissingBills", strname, strtype, strvalue);

        return dsBillGenerate;
    }

    /// <summary>
    /// Callers count rows from 1, so the first row is white and the second pink.
    /// </summary>
    protected string GetRowColor(int i)
    {
        if (i % 2 == 0)
        {
            return "#fff0f5";
        }

        return "White";
    }

    /// <summary>
    /// Both checks always run so that both blocking reports can appear together. The result is "Y"
    /// when either returns rows in its first table.
    /// </summary>
    private string FnChecking()
    {
        string strChecking = "N";
        //Check Current Activity
        ds = CheckCurrentActivity();
        if (ds.Tables[0].Rows.Count > 0)
        {
            FnCheckCurrentActivity(ds);
            strChecking = "Y";
        }

        //Check Bill
        ds = CheckBill();
        // Only table 0 decides here, so table 1 of the bill check is shown only when table 0 also
        // has rows.
        if (ds.Tables[0].Rows.Count > 0)
        {
            FnBillsCheck(ds);
            strChecking = "Y";
        }
        return strChecking;
    }

    /// <summary>
    /// The grid is loaded only when neither check found blocking rows. Otherwise the HTML reports
    /// written by the checks are what the user sees.
    /// </summary>
    private void DisPlay()
    {
        string strChecking = FnChecking();

        if (strChecking.ToString().Trim() == "N")
        {
            ds = Procedure();
            if (ds.Tables[0].Rows.Count > 0)
            {
                GridBind(ds);
            }
            else
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "fnNoRecord", "fnRecord('No Record Found !!');", true);

            }
        }
    }


    protected void btnshow_Click(object sender, EventArgs e)
    {
        DisPlay();
    }
    #endregion

    #region Current Activity
    /// <summary>
    /// Renders every column of the first table, with column names as headers and DBNull cells as
    /// blanks. Values are written into the HTML as they are.
    /// </summary>
    private void FnCheckCurrentActivity(DataSet ds)
    {
        String stringDataHeader = "<table width=\"100%\" border=" + Convert.ToChar(34) + 1 + Convert.ToChar(34)
                    + " cellpadding=" + 0 + " cellspacing=" + 0
                    + " class=" + Convert.ToChar(34) + "gridcellleft" + Convert.ToChar(34) + ">";

        stringDataHeader = stringDataHeader + "<tr>"
                + "<td style=\"color:Red;\" colspan=" + ds.Tables[0].Columns.Count + "><b>You Cannot Processed With This Routine as The Following Routines are live at this Moment......</b></td></tr>";

        stringDataHeader = stringDataHeader + "<tr style=\"background-color: #DBEEF3;\">";

        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
        {
            stringDataHeader = stringDataHeader + "<td align=\"center\" style=\"font-size:smaller;\" nowrap=nowrap;><b>" + ds.Tables[0].Columns[i].ColumnName + "</b></td>";
        }
        stringDataHeader = stringDataHeader + "</tr>";
        int rowCount = 0;
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            rowCount = rowCount + 1;
            stringDataHeader = stringDataHeader + "<tr style=\"background-color: " + GetRowColor(rowCount) + " ;text-align:center\">";
            for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
            {
                if (row[j] != System.DBNull.Value)
                {
                    stringDataHeader = stringDataHeader + "<td align=\"left\" style=\"font-size:smaller;\"  nowrap=nowrap; title=\"" + ds.Tables[0].Columns[j].ColumnName + "\">" + row[j] + "</td>";
                }
                else
                {
                    stringDataHeader = stringDataHeader + "<td>&nbsp;</td>";
                }
            }
            stringDataHeader = stringDataHeader + "</tr>";
        }

        stringDataHeader = stringDataHeader + "</table>";


        Div_Activity.InnerHtml = stringDataHeader;
        // Uses the same script key and argument as FnBillsCheck, so when both checks fire, one
        // registration gives the same client behaviour.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "fnNoRecord", "fnRecord('5');", true);
    }
    #endregion

    #region Check Bills
    /// <summary>
    /// Builds one HTML table with a section for missing bills and, when present, a section for
    /// improper bills; each section restarts its row colouring.
    /// </summary>
    private void FnBillsCheck(DataSet ds)
    {
        String stringDataHeader = "<table width=\"100%\" border=" + Convert.ToChar(34) + 1 + Convert.ToChar(34)
                    + " cellpadding=" + 0 + " cellspacing=" + 0
                    + " class=" + Convert.ToChar(34) + "gridcellleft" + Convert.ToChar(34) + ">";

        stringDataHeader = stringDataHeader + "<tr>"
                + "<td style=\"color:Red;\" colspan=" + ds.Tables[0].Columns.Count + "><b>Bills for following Settlements not generated.Please Generate These Bills to continue with the current routine....</b></td></tr>";

        stringDataHeader = stringDataHeader + "<tr style=\"background-color: #DBEEF3;\">";

        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
        {
            stringDataHeader = stringDataHeader + "<td align=\"center\" style=\"font-size:smaller;\" nowrap=nowrap;><b>" + ds.Tables[0].Columns[i].ColumnName + "</b></td>";
        }

        stringDataHeader = stringDataHeader + "</tr>";

        int rowCount = 0;
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            rowCount = rowCount + 1;
            stringDataHeader = stringDataHeader + "<tr style=\"background-color: " + GetRowColor(rowCount) + " ;text-align:center\">";
            for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
            {
                if (row[j] != System.DBNull.Value)
                {
                    stringDataHeader = stringDataHeader + "<td align=\"left\" style=\"font-size:smaller;\"  nowrap=nowrap; title=\"" + ds.Tables[0].Columns[j].ColumnName + "\">" + row[j] + "</td>";
                }
                else
                {
                    stringDataHeader = stringDataHeader + "<td>&nbsp;</td>";
                }
            }
            stringDataHeader = stringDataHeader + "</tr>";
        }
        int rowCount1 = 0;
        // The second section takes its colspan and headers from table 1's own columns, which may
        // differ from table 0's.
        if (ds.Tables[1].Rows.Count > 0)
        {
            stringDataHeader = stringDataHeader + "<tr>"
                + "<td style=\"color:Red;\" colspan=" + ds.Tables[1].Columns.Count + "><b>Bills for following Settlements not proper..Please Generate them before Proceeding further...</b></td></tr>";

            stringDataHeader = stringDataHeader + "<tr style=\"background-color: #DBEEF3;\">";

            for (int m = 0; m < ds.Tables[1].Columns.Count; m++)
            {
                stringDataHeader = stringDataHeader + "<td align=\"center\" style=\"font-size:smaller;\" nowrap=nowrap;><b>" + ds.Tables[1].Columns[m].ColumnName + "</b></td>";
            }

            stringDataHeader = stringDataHeader + "</tr>";

            foreach (DataRow row in ds.Tables[1].Rows)
            {
                rowCount1 = rowCount1 + 1;
                stringDataHeader = stringDataHeader + "<tr style=\"background-color: " + GetRowColor(rowCount1) + " ;text-align:center\">";
                for (int j = 0; j < ds.Tables[1].Columns.Count; j++)
                {
                    if (row[j] != System.DBNull.Value)
                    {
                        stringDataHeader = stringDataHeader + "<td align=\"left\" style=\"font-size:smaller;\"  nowrap=nowrap; title=\"" + ds.Tables[1].Columns[j].ColumnName + "\">" + row[j] + "</td>";
                    }
                    else
                    {
                        stringDataHeader = stringDataHeader + "<td>&nbsp;</td>";
                    }
                }
                stringDataHeader = stringDataHeader + "</tr>";
            }
        }

        stringDataHeader = stringDataHeader + "</table>";

        Div_bill.InnerHtml = stringDataHeader;
        ScriptManager.RegisterStartupScript(this, this.GetType(), "fnNoRecord", "fnRecord('5');", true);
    }
    #endregion

    #region Procedure
    /// <summary>
    /// Passes eleven parameters, all of type "V", to Report_DeliveryProcessing and keeps the result
    /// for the processing step.
    /// </summary>
    private DataSet Procedure()
    {
        // Procedure Parameters
        String[] strInputParam = new String[11];
        String[] inParamType = new String[11];
        String[] strInputvalues = new String[11];
        // Financial Year
        strInputParam[0] = "Finyear";
        // Company ID
        strInputParam[1] = "CompanyID";
        // Exchange Segment ID
        strInputParam[2] = "SegmentID";
        // PayOut Date
        strInputParam[3] = "PayoutDate";
        // Client
        strInputParam[4] = "Client";
        // Scrip
        strInputParam[5] = "Scrip";
        // Group ID
        
        strInputParam[6] = "GrpId";
        // Group Type
        strInputParam[7] = "GrpType";
        
        strInputParam[8] = "branchhiearchy";
        // Type
        strInputParam[9] = "Type";
        // Release Account Details
        strInputParam[10] = "ReleaseAcDetails";
        
        // -------------
        inParamType[0] = "V";
        inParamType[1] = "V";
        inParamType[2] = "V";
        inParamType[3] = "V";
        inParamType[4] = "V";
        inParamType[5] = "V";
        inParamType[6] = "V";
        inParamType[7] = "V";
        inParamType[8] = "V";
        inParamType[9] = "V";
        inParamType[10] = "V";
        
        // ----------
        strInputvalues[0] = Session["LastFinYear"].ToString().Trim();
        strInputvalues[1] = Session["LastCompany"].ToString().Trim();
        strInputvalues[2] = Session["usersegid"].ToString().Trim();
        strInputvalues[3] = DtTransferDate.Value.ToString().Trim();
        // "ALL" replaces the hidden-field code list whenever the All option is checked.
        if (rdbClientALL.Checked == true) { strInputvalues[4] = "ALL"; }
        else { strInputvalues[4] = HiddenField_Client.Value.ToString().Trim(); }

        if (rdbScripAll.Checked == true) { strInputvalues[5] = "ALL"; }
        else { strInputvalues[5] = HiddenField_Scrip.Value.ToString().Trim(); }

        // A value of "0" means branch mode and sends GrpType "BRANCH". In group mode the selected
        // group type text is sent instead, and both modes read the IDs from HiddenField_Branch.
        if (ddlGroup.SelectedItem.Value.ToString() == "0")
        {
            // For Branch
            if (rdbranchAll.Checked == true) { strInputvalues[6] = "ALL"; }
            else { strInputvalues[6] = HiddenField_Branch.Value.ToString().Trim(); }

            strInputvalues[7] = "BRANCH";
        }
        else
        {
            // For Group
            if (rdddlgrouptypeAll.Checked == true) { strInputvalues[6] = "ALL"; }
            else { strInputvalues[6] = HiddenField_Branch.Value.ToString().Trim(); }

            strInputvalues[7] = ddlgrouptype.SelectedItem.Text.ToString().Trim();
        }

        strInputvalues[8] = Session["userbranchHierarchy"].ToString().Trim();
        // The Type parameter is always "MH" on this page.
        strInputvalues[9] = "MH";
        strInputvalues[10] = ddlReleaseAc.SelectedItem.Value.ToString().Trim();
        ds = SQLProcedures.SelectProcedureArrDS("[Report_DeliveryProcessing]", strInputParam, inParamType, strInputvalues);
        // ProcessingSpCall runs on a later postback, so the dataset is kept in ViewState;
        // processing depends on this having run first.
        ViewState["dataset"] = ds;
        return ds;
    }

    /// <summary>
    /// Binds the first table to the grid and writes a one-line summary of the transfer date and
    /// release account above it.
    /// </summary>
    private void GridBind(DataSet ds)
    {
        grdHoldBackRelease.DataSource = ds.Tables[0];
        grdHoldBackRelease.DataBind();

        #region Display Records
        String stringDataHeader = "<table width=\"50%\" border=" + Convert.ToChar(34) + 1 + Convert.ToChar(34)
                    + " cellpadding=" + 0 + " cellspacing=" + 0
                    + " class=" + Convert.ToChar(34) + "gridcellleft" + Convert.ToChar(34) + ">";

        stringDataHeader = stringDataHeader + "<tr style=\"background-color:lavender ;text-align:left\">";

        stringDataHeader = stringDataHeader + "<td align=\"left\" nowrap=\"nowrap;\">";
        stringDataHeader = stringDataHeader + " ; <b>Transfer Date : </b> " + oconverter.ArrangeDate2(DtTransferDate.Value.ToString()) + "";
        stringDataHeader = stringDataHeader + " ; <b>Release From : </b> " + ddlReleaseAc.SelectedItem.Text.ToString().Trim() + "</td>";
        stringDataHeader = stringDataHeader + "</tr>";
        stringDataHeader = stringDataHeader + "</table>";


        divdisplay.InnerHtml = stringDataHeader;

        ScriptManager.RegisterStartupScript(this, this.GetType(), "fnNoRecord", "fnRecord('3');", true);
        #endregion
    }

    /// <summary>
    /// Wires client handlers on each data row. The account box clears on click and looks up
    /// accounts as the user types, scoped to the row's client ID. The release quantity is checked
    /// on focus loss against the row's quantity and its already-released quantity.
    /// </summary>
    protected void grdHoldBackRelease_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lblclientid = (Label)e.Row.FindControl("lblclientid");
            ((TextBox)e.Row.FindControl("txtClientAc")).Attributes.Add("onclick", "this.value='';");
            ((TextBox)e.Row.FindControl("txtClientAc")).Attributes.Add("onkeyup", "javascript:fn_callajax(this,'" + lblclientid.Text.ToString().Trim() + "','ShowClientFORMarginStocks',event,'ClientDP')");
            Label lblQty = (Label)e.Row.FindControl("lblQty");
            Label lblReleaseQty = (Label)e.Row.FindControl("lblReleaseQty");
            ((TextBox)e.Row.FindControl("txtReleaseQty")).Attributes.Add("onfocusout", "javascript:fn_Releaseqty(this,'" + lblQty.Text.ToString().Trim() + "',this.value,'" + lblReleaseQty.Text.ToString().Trim() + "')");
        }
    }
    /// <summary>
    /// Gives each data row the id "rowN" so that ChangeRowColor can find it on click.
    /// </summary>
    protected void grdHoldBackRelease_RowCreated(object sender, GridViewRowEventArgs e)
    {
        
        string strRowIndex = string.Empty;
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            strRowIndex = "row" + e.Row.RowIndex;
            e.Row.Attributes.Add("id", "row" + e.Row.RowIndex);
            e.Row.Attributes.Add("onclick", "ChangeRowColor('" + strRowIndex + "','" + grdHoldBackRelease.Rows.Count + "')");
        }
    }
    #endregion

    /// <summary>
    /// Reads the checked grid rows, as edited by the user, and sends them in one stored procedure
    /// call. The release account value must split on '~' into at least six fields. Field 3 chooses
    /// the mode and field 5 supplies the segment.
    /// </summary>
    private void MarginHolBackRelease()
    {
        var strCmbValue = ddlReleaseAc.SelectedItem.Value;
        string[] strCmbSplit = strCmbValue.Split('~');
        string strProcType = string.Empty;
        string strProc = string.Empty;
        string strClientID = null;
        int InsertValue = 0;

        // The second character picks the mode: "[MRGIN]" gives "M", so MARGIN/M, while "[HOLDBK]"
        // gives "H", so HLDBK/H.
        if (strCmbSplit[3].ToString().Trim().Substring(1, 1) == "M")
        {
            strProcType = "MARGIN";
            strProc = "M";
        }
        else
        {
            strProcType = "HLDBK";
            strProc = "H";
        }
        // Create Datatable to Save DeliveryOrders
        DataTable clientPayoutData = new DataTable();
        // Rows are filled by column index below, so the order of these columns must match the
        // dr[0]..dr[8] assignments.
        clientPayoutData.Columns.Add(new DataColumn("CustomerID", typeof(System.String)));
        clientPayoutData.Columns.Add(new DataColumn("ISIN", typeof(System.String)));
        clientPayoutData.Columns.Add(new DataColumn("ProductID", typeof(System.String)));
        clientPayoutData.Columns.Add(new DataColumn("Stock", typeof(System.Decimal)));
        clientPayoutData.Columns.Add(new DataColumn("DeliverTo", typeof(System.String)));
        clientPayoutData.Columns.Add(new DataColumn("AccName", typeof(System.String)));
        clientPayoutData.Columns.Add(new DataColumn("SourceAccID", typeof(System.String)));
        clientPayoutData.Columns.Add(new DataColumn("SettlementNumber", typeof(System.String)));
        clientPayoutData.Columns.Add(new DataColumn("SettlementType", typeof(System.String)));
        DataRow dr;
        foreach (GridViewRow row in grdHoldBackRelease.Rows)
        {
            Label lblclientid = (Label)row.FindControl("lblclientid");
            Label lblisinno = (Label)row.FindControl("lblisinno");
            Label lblproductid = (Label)row.FindControl("lblproductid");
            TextBox txtReleaseQty = (TextBox)row.FindControl("txtReleaseQty");
            TextBox txtClientAc = (TextBox)row.FindControl("txtClientAc");
            Label lblacname = (Label)row.FindControl("lblacname");
            TextBox txtClientAc_hidden = (TextBox)row.FindControl("txtClientAc_hidden");
            Label lblclientacid = (Label)row.FindControl("lblclientacid");

            // The typed account is used only when the text was changed from the original name and
            // the lookup set a hidden ID. Otherwise the row's original account ID is kept.
            if (txtClientAc.Text.ToString().Trim() != lblacname.Text.ToString().Trim() && txtClientAc_hidden.Text.ToString().Trim() != "")
            {
                strClientID = txtClientAc_hidden.Text.ToString().Trim();
            }
            else
            {
                strClientID = lblclientacid.Text.ToString().Trim();
            }
            Label lbownacid = (Label)row.FindControl("lbownacid");
            CheckBox chkSelected = (CheckBox)row.FindControl("chkSelected");
            // A row is sent only when it is checked and its trimmed release quantity text is not
            // exactly "0".
            if (chkSelected.Checked == true && txtReleaseQty.Text.ToString().Trim() != "0")
            {
                dr = clientPayoutData.NewRow();
                dr[0] = lblclientid.Text;
                dr[1] = lblisinno.Text;
                dr[2] = lblproductid.Text;
                dr[3] = txtReleaseQty.Text;
                dr[4] = "NA";
                // Columns 7 and 8 receive the mode name and the mode code, not settlement data
                // from the row.
                dr[5] = strClientID.ToString().Trim();
                dr[6] = lbownacid.Text;
                dr[7] = strProcType.ToString().Trim();
                dr[8] = strProc.ToString().Trim();
                clientPayoutData.Rows.Add(dr);
            }
        }

        // Pass as xml
        String xmlBillParent = oconverter.ConvertDataTableToXML(clientPayoutData);



        // Opens its own connection so the XML parameter and an unlimited timeout can be set
        // directly on the command.
        String strConnection = ConfigurationManager.AppSettings["DBConnectionDefault"];
        using (SqlConnection conDB = new SqlConnection(strConnection))
        {
            conDB.Open();
            SqlCommand cmd = new SqlCommand("DeliveryProcessingMarginHoldBack", conDB);            
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@clientPayoutData", xmlBillParent.ToString());
            cmd.Parameters.AddWithValue("@Finyear", Session["LastFinYear"].ToString());
            cmd.Parameters.AddWithValue("@compID", Session["LastCompany"].ToString());
            cmd.Parameters.AddWithValue("@segmentid", strCmbSplit[5].ToString().Trim());
            cmd.Parameters.AddWithValue("@TransferDate", Convert.ToDateTime(DtTransferDate.Value));
            cmd.Parameters.AddWithValue("@CreateUser", Session["userid"].ToString());
            // A timeout of 0 lets a long processing run finish without a client timeout.
            cmd.CommandTimeout = 0;
            // ExecuteNonQuery reports affected rows. No message is shown when it returns 0 or -1,
            // such as when the procedure suppresses row counts.
            InsertValue = cmd.ExecuteNonQuery();
            conDB.Close();
        }
            if (InsertValue > 0)
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "alertstatus", "fnRecord('Processing Successfully !!');", true);
            }
        

    }
    /// <summary>
    /// Both processing buttons share one path.
    /// </summary>
    protected void btnProcessing1_Click(object sender, EventArgs e)
    {
        ProcessingSpCall();
    }
    protected void btnProcessing2_Click(object sender, EventArgs e)
    {
        ProcessingSpCall();
    }
    /// <summary>
    /// The dataset saved by Procedure is logged first, and the release runs only when logging
    /// returns 1. A missing ViewState entry means Show was not run on this page.
    /// </summary>
    private void ProcessingSpCall()
    {
        int returnValue = oDataContainer.Log_Container((DataSet)ViewState["dataset"]);
        if (returnValue == 1)
        {
            MarginHolBackRelease();
        }
        else
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "alertstatus", "alert('Log Failed');", true);
        }

    }

    /// <summary>
    /// Loads open hold-back and margin accounts of the current company with a non-zero exchange
    /// segment. The company value has its quotes doubled because it is placed inside the criteria
    /// text. ShortName is shown and ID is used as the value.
    /// </summary>
    private void AccountFetch()
    {
        InputName[0] = "Criteria";
        InputType[0] = "V";
        InputValue[0] = " where rtrim(DPACCounts_AccountType) in ('[HOLDBK]','[MRGIN]') and DPACCounts_CompanyID='" + Session["LastCompany"].ToString().Replace("'", "''") + "' and dpaccounts_exchangesegmentid<>0 and isnull(DpAccounts_IsClosed,'O')<>'C'";
        DataTable dt = SQLProcedures.SelectProcedureArr("[Fetch_AccountName]", InputName, InputType, InputValue);
        ddlReleaseAc.DataTextField = "ShortName";
        ddlReleaseAc.DataValueField = "ID";
        ddlReleaseAc.DataSource = dt;
        ddlReleaseAc.DataBind();
    }
}
