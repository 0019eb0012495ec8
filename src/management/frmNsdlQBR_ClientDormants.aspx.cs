/*
 * Shows a paged grid of dormant depository accounts for the NSDL or CDSL segment held in the
 * session, and opens a window that exports the same query. Page_Load turns the session segment
 * into hiddenSegment ("n" or "c"). initialize_viewstate turns that flag into an exchange id, main
 * account id, holding or end date and depository name, all kept in ViewState. BindGridView reads
 * those keys, together with the paging values and session data, to call
 * Sp_Fetch_DormantAccData_ForGridView, and then Navigation sets the pager labels. So
 * initialize_viewstate must run earlier in the same request than BindGridView or the export
 * handler, because both read its ViewState keys. The pager controls, the dormant-month button and
 * the slip-type list, which redirects to sibling reports, all trigger a rebind.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using EReporting;
using System.Web.Services;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using System.IO;

public partial class management_frmNsdlQBR_ClientDormants : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    public static string ServerVaraible1;

    /// <summary>
    /// Built from the same DBConnectionDefault setting that BindGridView uses for its own
    /// SqlConnection.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    DataTable dt = new DataTable();
    DataSet ds = new DataSet();
    DataTable dtExchSegId = new DataTable();
    DataTable dtBal = new DataTable();
    DataSet datatemp = new DataSet();
    /// <summary>
    /// Static, so one value is shared by every request in the application; Page_Load overwrites it
    /// on each first load, while each user's segment is kept in Session["dp"].
    /// </summary>
    public static string dp;
    public string sourceex = "";
    Converter oConverter = new Converter();
    clsNsdlHolding objclsNsdlHolding = new clsNsdlHolding();
    clsCdslHolding objclsCdslHolding = new clsCdslHolding();
    DataSet dsdormant = new DataSet();
    DataSet objDs = new DataSet();
    DataSet objDs1 = new DataSet();
    Converter oconverter = new Converter();
    ExcelFile objExcel = new ExcelFile();
    Converter objConverter = new Converter();
    Converter OConvert = new Converter();
    string[] InputName = new string[6];
    string[] InputType = new string[6];
    string[] InputValue = new string[6];

    public static string msg;

    public string usedDate;
    public string cancelledDate;


    #region Pagination Detail Code
    /// <summary>
    /// Kept in ViewState so it survives postbacks. A missing entry reads as 0 because
    /// Convert.ToInt16 returns 0 for null, and values are read back as 16-bit, so anything above
    /// 32767 throws OverflowException.
    /// </summary>
    public int PageNum
    {
        get
        {
            return Convert.ToInt16(ViewState["PageNum"]);
        }
        set
        {
            ViewState["PageNum"] = value;
        }
    }
    public int PageSize
    {
        get
        {
            // A PageSize of 0 shows one page in Navigation.
            return Convert.ToInt16(ViewState["PageSize"]);
        }
        set
        {
            ViewState["PageSize"] = value;
        }
    }
    #endregion

    public static int countforJsprop;
    string MainAcId;
    private static string BenType;
    private static decimal VALUE_Sum;


    protected void Page_Load(object sender, EventArgs e)
    {
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        // Without a logged-in user only the sign-off script is emitted, and the method returns
        // before any segment is chosen or any grid is bound.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            return;
        }
        if (!ClientScript.IsStartupScriptRegistered("Today"))
        {
            ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "Today", "<script>PageLoad();</script>");
        }
        if (!IsPostBack)
        {
            ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "segtext", "<script>segmenttext();</script>");
            // The default as-on date is the date returned by the database's GetDate.
            dtexec.Date = oDBEngine.GetDate();
            // Segmentname takes priority; userlastsegment is used only when Segmentname is absent
            // from the session.
            if (System.Web.HttpContext.Current.Session["Segmentname"] != null)
            {
                string sg = System.Web.HttpContext.Current.Session["Segmentname"].ToString();
                dp = sg;
                Session["dp"] = sg;
            }
            else
            {
                dp = System.Web.HttpContext.Current.Session["userlastsegment"].ToString();
                Session["dp"] = System.Web.HttpContext.Current.Session["userlastsegment"].ToString();
            }
            // "9" or "NSDL" selects "n", and "10" or "CDSL" selects "c". Any other value leaves
            // hiddenSegment unchanged, and the postback branch below then skips binding.
            if (Session["dp"].ToString() == "9" || Session["dp"].ToString() == "NSDL")
            {
                hiddenSegment.Value = "n";
                litSegment.InnerText = "NSDL";
            }
            else if (Session["dp"].ToString() == "10" || Session["dp"].ToString() == "CDSL")
            {
                hiddenSegment.Value = "c";
                litSegment.InnerText = "CDSL";
            }
            dsdormant.Clear();
            hiddendpid.Value = Session["usersegid"].ToString();
        }
        // Runs on every request, including the postback that triggers a button or export handler,
        // so the grid is queried again before those handlers run. A postback keeps its page, page
        // size and typed go-to page for the pager's handlers.
        if (!IsPostBack)
        {
            bindfordormant();
        }
        else if (hiddenSegment.Value == "n" || hiddenSegment.Value == "c")
        {
            string goToPage = GoToPageTxt.Text;
            initialize_viewstate();
            BindGridView();
            GoToPageTxt.Text = goToPage;
        }
    }

    /// <summary>
    /// Value "2" is this dormant report and causes no redirect. Response.Redirect(url) ends the
    /// response, so at most one branch takes effect.
    /// </summary>
    protected void ddlSlipType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSlipType.SelectedItem.Value.ToString() == "1")
        {
            Response.Redirect("frmNsdlQBR_ClientRelated.aspx");
        }
        if (ddlSlipType.SelectedItem.Value.ToString() == "3")
        {
            Response.Redirect("frmNsdlQBR_ClientNoHolding.aspx");
        }
        if (ddlSlipType.SelectedItem.Value.ToString() == "4")
        {
            Response.Redirect("frmNsdlQBR_AMCDueClients.aspx");
        }
        if (ddlSlipType.SelectedItem.Value.ToString() == "5")
        {
            Response.Redirect("frmClientsBannedCdslNsdl.aspx");
        }
        if (ddlSlipType.SelectedItem.Value.ToString() == "6")
        {
            Response.Redirect("ActiveClient_NSDL.aspx");
        }
    }
    private static DataTable pdfdt = new DataTable();
    private static DataTable pdfdt1 = new DataTable();
    /// <summary>
    /// Does not bind the grid; it builds a query string from the same inputs BindGridView passes to
    /// the stored procedure, without paging, and opens the export frame page in a popup.
    /// </summary>
    protected void ddlExport_SelectedIndexChanged1(object sender, EventArgs e)
    {
        // Refreshes the ViewState keys read below from the current hiddenSegment.
        initialize_viewstate();
        string sData = "";

        // The all-segments option sends dp=ALL; otherwise the depository name stored by
        // initialize_viewstate is sent.
        if (rdbSegAll.Checked)
        {
            sData = "dp=ALL";
        }
        else
        {
            sData = "dp=" + ViewState["strdp"].ToString();
        }

        sData = sData + "&AsOnDate=" + HttpUtility.UrlEncode(Convert.ToString(dtexec.Value));
        sData = sData + "&NoofMonth=" + HttpUtility.UrlEncode(txtdormant.Text);
        sData = sData + "&exchangesegmentid=" + ViewState["strdtExchSegId"].ToString();
        string branchid = System.Web.HttpContext.Current.Session["userbranchHierarchy"].ToString();
        sData = sData + "&branchid=" + branchid;
        sData = sData + "&MainAcId=" + ViewState["strMainAcId"].ToString();
        sData = sData + "&CompanyID=" + System.Web.HttpContext.Current.Session["LastCompany"].ToString();
        sData = sData + "&FinYear=" + System.Web.HttpContext.Current.Session["LastFinYear"].ToString();
        sData = sData + "&where_NsdlHolding_HoldingDateTime=" + ViewState["strHoldingDate"];
        sData = sData + "&user=" + System.Web.HttpContext.Current.Session["userid"].ToString();
        sData = sData + "&EndDate=" + ViewState["strEndDate"];

        // ExportTo is added only for the Dormant Accounts report when something other than the
        // "Export" placeholder is chosen: E maps to E, P maps to P, and any other value maps to
        // PM.
        if (ddlSlipType.SelectedItem.Text == "Dormant Accounts" && ddlExport.SelectedItem.Text != "Export")
        {
            if (ddlExport.SelectedValue.ToString() == "E")
            {
                sData += "&ExportTo=E";
            }
            else if (ddlExport.SelectedValue.ToString() == "P")
            {
                sData += "&ExportTo=P";
            }
            else
            {
                sData += "&ExportTo=PM";
            }
        }

        string newWin = "../management/frmNsdlQBR_ExporttoExcelFrame.aspx?" + sData;
        // The URL is JavaScript-string-encoded before it is placed between single quotes in
        // window.open, so a quote inside it cannot end the literal.
        string OpenWindow = "window.open('" + HttpUtility.JavaScriptStringEncode(newWin) + "', '_blank', 'height=200,width=400,left=400,top=400,screenX=400,screenY=400,status=yes,toolbar=no,menubar=no,location=no,scrollbars=yes,resizable=no,titlebar=no' );";

        // Registered through ScriptManager, which also emits the script on partial postbacks.
        ScriptManager.RegisterStartupScript(this, typeof(string), "OPEN_WINDOW", OpenWindow, true);
    }

    /// <summary>
    /// Resets hiddenSegment from Session["dp"] and, for the dormant slip type, rebinds from page 1.
    /// This replaces the bind Page_Load already did on this postback.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (Session["dp"].ToString() == "9" || Session["dp"].ToString() == "NSDL")
        {
            hiddenSegment.Value = "n";

        }
        else if (Session["dp"].ToString() == "10" || Session["dp"].ToString() == "CDSL")
        {
            hiddenSegment.Value = "c";
        }
        try
        {
            if (!ClientScript.IsStartupScriptRegistered("Today"))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "validate", "<script>PageLoad();</script>");
            }

            // Only slip type "2" rebinds. An empty month box shows an alert instead and leaves the
            // grid as Page_Load bound it.
            if (ddlSlipType.SelectedItem.Value.ToString() == "2")
            {
                if (txtdormant.Text != "")
                {
                    bindfordormant();
                }
                else
                {
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "msg", "alert('Please Enter Dormant For Month');", true);
                }

            }
            ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "Today", "<script>PageLoad();</script>");
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Fills ViewState with the depository-specific query inputs for hiddenSegment "n" or "c"; for
    /// any other flag value it changes nothing.
    /// </summary>
    private void initialize_viewstate()
    {
        if (hiddenSegment.Value == "n")
        {
            // The company id has single quotes doubled before it is concatenated into the filter.
            // Later only the first column of the first row is read, so an empty result throws at
            // Rows[0].
            dtExchSegId = oDBEngine.GetDataTable("tbl_master_companyexchange, tbl_master_segment", "exch_internalid", "exch_membershipType = seg_name and seg_id =(select seg_id from tbl_master_segment where seg_name='NSDL') and exch_compid='" + System.Web.HttpContext.Current.Session["LastCompany"].ToString().Replace("'", "''") + "'");
            ViewState["strMainAcId"] = null;
            ViewState["strdtExchSegId"] = null;
            ViewState["strHoldingDate"] = null;
            ViewState["strdp"] = null;
            ViewState["strEndDate"] = null;

            // NSDL passes a holding date and an empty end date, while CDSL passes the reverse.
            // BindGridView sends both keys as they are.
            ViewState["strEndDate"] = "";
            ViewState["strdp"] = "NSDL";
            ViewState["strHoldingDate"] = objclsNsdlHolding.populateCmbDate();
            ViewState["strMainAcId"] = "SYSTM00043";
            ViewState["strdtExchSegId"] = dtExchSegId.Rows[0][0].ToString();
        }
        if (hiddenSegment.Value == "c")
        {
            dtExchSegId = oDBEngine.GetDataTable("tbl_master_companyexchange, tbl_master_segment", "exch_internalid", "exch_membershipType = seg_name and seg_id =(select seg_id from tbl_master_segment where seg_name='CDSL') and exch_compid='" + System.Web.HttpContext.Current.Session["LastCompany"].ToString().Replace("'", "''") + "'");
            ViewState["strMainAcId"] = null;
            ViewState["strdtExchSegId"] = null;
            ViewState["strHoldingDate"] = null;
            ViewState["strdp"] = null;
            ViewState["strEndDate"] = null;

            ViewState["strdp"] = "CDSL";
            ViewState["strHoldingDate"] = "";
            ViewState["strEndDate"] = objclsCdslHolding.populateCmbDate();
            ViewState["strMainAcId"] = "SYSTM00042";
            ViewState["strdtExchSegId"] = dtExchSegId.Rows[0][0].ToString();
        }
    }
    /// <summary>
    /// Starts a fresh bind at page 1 using the size typed in PageSizeTxt; non-numeric text makes
    /// Convert.ToInt32 throw FormatException.
    /// </summary>
    private void bindfordormant()
    {
        initialize_viewstate();
        if (hiddenSegment.Value == "n")
        {
            PageNum = 1;
            PageSize = Convert.ToInt32(PageSizeTxt.Text);
            BindGridView();
        }

        if (hiddenSegment.Value == "c")
        {
            PageNum = 1;
            PageSize = Convert.ToInt32(PageSizeTxt.Text);
            BindGridView();

        }
        ScriptManager.RegisterStartupScript(this, this.GetType(), "hi", "height();", true);
    }

    /// <summary>
    /// Same restart as bindfordormant, but without refreshing ViewState, which Page_Load has
    /// already done on this postback.
    /// </summary>
    protected void PageSizeImb_Click(object sender, ImageClickEventArgs e)
    {
        PageNum = 1;
        PageSize = Convert.ToInt16(PageSizeTxt.Text);
        BindGridView();
    }
    /// <summary>
    /// Reads the page numbers from the CurrentPage and TotalPages labels that Navigation wrote. For
    /// example, with CurrentPage 3 and TotalPages 5, "Next" gives 4, while "Next" on page 5 or
    /// "Prev" on page 1 leaves PageNum unchanged. The grid is rebound in every case.
    /// </summary>
    protected void NavigationLink_Click(object sender, CommandEventArgs e)
    {
        switch (e.CommandName)
        {
            case "First":
                PageNum = 1;
                break;
            case "Last":
                PageNum = Convert.ToInt32(TotalPages.Text);
                break;
            case "Next":
                if (Convert.ToInt32(CurrentPage.Text) != Convert.ToInt32(TotalPages.Text))
                {
                    PageNum = Convert.ToInt32(CurrentPage.Text) + 1;
                }
                break;
            case "Prev":
                if (Convert.ToInt32(CurrentPage.Text) != 1)
                {
                    PageNum = Convert.ToInt32(CurrentPage.Text) - 1;
                }
                break;
        }
        BindGridView();
    }
    /// <summary>
    /// An empty box does nothing, and a number above TotalPages is ignored without rebinding.
    /// </summary>
    protected void GoToPageImb_Click(object sender, ImageClickEventArgs e)
    {
        if (GoToPageTxt.Text != "")
        {
            int totPages = Convert.ToInt32(TotalPages.Text);
            int goToPageNum = Convert.ToInt32(GoToPageTxt.Text);
            if (goToPageNum <= totPages)
            {
                PageNum = goToPageNum;
                BindGridView();
            }
        }
    }
    /// <summary>
    /// Runs the stored procedure for the current PageNum and PageSize, optionally adds the other
    /// depository's rows, stores the result as XML in ViewState["dSet"], binds gridHolding and
    /// updates the pager.
    /// </summary>
    private void BindGridView()
    {
        // Cleared first, so the XML stored later always belongs to this bind, and nothing is
        // stored if the query throws.
        this.ViewState["dSet"] = null;

        // objDs and objDs1 are fields shared within the request; their tables are cleared so Fill does
        // not add rows to tables left over from the bind that already ran in Page_Load.
        objDs.Tables.Clear();
        objDs1.Tables.Clear();
        int tot_rows = 0;

        using (SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            using (SqlDataAdapter myCommand = new SqlDataAdapter("Sp_Fetch_DormantAccData_ForGridView", myConnection))
            {
                myCommand.SelectCommand.CommandType = CommandType.StoredProcedure;
                myCommand.SelectCommand.Parameters.AddWithValue("@PageNum", PageNum);
                myCommand.SelectCommand.Parameters.AddWithValue("@PageSize", PageSize);
                myCommand.SelectCommand.Parameters.AddWithValue("@AsOnDate", dtexec.Value);
                myCommand.SelectCommand.Parameters.AddWithValue("@NoofMonth", txtdormant.Text);
                myCommand.SelectCommand.Parameters.AddWithValue("@exchangesegmentid", ViewState["strdtExchSegId"].ToString());
                string branchid = System.Web.HttpContext.Current.Session["userbranchHierarchy"].ToString();
                myCommand.SelectCommand.Parameters.AddWithValue("@branchid", branchid);
                myCommand.SelectCommand.Parameters.AddWithValue("@MainAcId", ViewState["strMainAcId"].ToString());
                myCommand.SelectCommand.Parameters.AddWithValue("@CompanyID", System.Web.HttpContext.Current.Session["LastCompany"].ToString());
                myCommand.SelectCommand.Parameters.AddWithValue("@FinYear", System.Web.HttpContext.Current.Session["LastFinYear"].ToString());
                myCommand.SelectCommand.Parameters.AddWithValue("@where_NsdlHolding_HoldingDateTime", ViewState["strHoldingDate"]);
                myCommand.SelectCommand.Parameters.AddWithValue("@user", System.Web.HttpContext.Current.Session["userid"].ToString());
                myCommand.SelectCommand.Parameters.AddWithValue("@EndDate", ViewState["strEndDate"]);
                myCommand.SelectCommand.Parameters.AddWithValue("@dp", ViewState["strdp"].ToString());

                myConnection.Open();
                myCommand.Fill(objDs);
                // Table 0 holds the page rows and table 1 holds the total record count in its
                // first cell; that count drives the page total.
                tot_rows = Convert.ToInt32(objDs.Tables[1].Rows[0][0]);

                // With the all-segments option, each depository is paged separately with the same
                // PageNum and PageSize, so one grid page can show up to twice PageSize rows.
                if (rdbSegAll.Checked)
                {
                    spanrecord.InnerText = "Record in each segment: ";
                    string seg = string.Empty;
                    if (ViewState["strdp"].ToString() == "CDSL")
                    {
                        seg = "NSDL";
                    }
                    else if (ViewState["strdp"].ToString() == "NSDL")
                    {
                        seg = "CDSL";
                    }
                    // When both depositories are requested the same command is re-run for the
                    // other one with that one's exchange id, main account, holding and end dates
                    // and @dp; the ViewState values of the current segment are then set again.
                    string ownSegment = hiddenSegment.Value;
                    hiddenSegment.Value = seg == "NSDL" ? "n" : "c";
                    initialize_viewstate();
                    myCommand.SelectCommand.Parameters["@exchangesegmentid"].Value = ViewState["strdtExchSegId"].ToString();
                    myCommand.SelectCommand.Parameters["@MainAcId"].Value = ViewState["strMainAcId"].ToString();
                    myCommand.SelectCommand.Parameters["@where_NsdlHolding_HoldingDateTime"].Value = ViewState["strHoldingDate"];
                    myCommand.SelectCommand.Parameters["@EndDate"].Value = ViewState["strEndDate"];
                    // @dp is removed and added again with the other depository's name. Parameters
                    // are bound by name, so the new position does not matter.
                    myCommand.SelectCommand.Parameters.RemoveAt("@dp");
                    myCommand.SelectCommand.Parameters.AddWithValue("@dp", seg);
                    myCommand.Fill(objDs1);
                    // Restoring the flag before initialize_viewstate runs again leaves ViewState
                    // describing the user's own segment, which later binds and exports read.
                    hiddenSegment.Value = ownSegment;
                    initialize_viewstate();
                    // The other depository's rows are merged into table 0, the table the grid
                    // binds to.
                    objDs.Tables[0].Merge(objDs1.Tables[0]);

                    // The larger of the two counts sets the page total; for example, NSDL 120 and
                    // CDSL 80 gives 120, which is 3 pages at PageSize 50.
                    if (Convert.ToInt32(objDs1.Tables[1].Rows[0][0]) > Convert.ToInt32(objDs.Tables[1].Rows[0][0]))
                    {
                        tot_rows = Convert.ToInt32(objDs1.Tables[1].Rows[0][0]);
                    }
                }
                else
                {
                    spanrecord.InnerText = "Record to display: ";
                }

                using (System.IO.StringWriter _sw = new System.IO.StringWriter())
                {
                    // The whole DataSet, both tables of the current segment plus the merged rows,
                    // is serialised so it is kept across postbacks.
                    objDs.WriteXml(_sw);
                    this.ViewState["dSet"] = _sw.ToString();
                }

                gridHolding.DataSource = objDs.Tables[0];
                gridHolding.DataBind();
            }
        }
        Navigation(tot_rows);
    }
    /// <summary>
    /// Derives the page total and copies PageNum and the total into the pager labels that the
    /// navigation handlers read back.
    /// </summary>
    private void Navigation(int totalRecords)
    {
        // For example, 45 records at PageSize 20 gives ceil(2.25) = 3. Zero records gives 0, which
        // the check below turns into 1, and a zero PageSize divides to Infinity or NaN, which is
        // also replaced by 1.
        double TPages = Math.Ceiling((Convert.ToDouble(totalRecords) / Convert.ToDouble(PageSize)));
        if (totalRecords == 1 || TPages == 0 || PageSize == 0)
        {
            TPages = 1;
        }
        // When all records fit on one page, that one page is the current page.
        if (PageSize > totalRecords)
        {
            PageNum = (int)TPages;
        }
        GoToPageTxt.Text = PageNum.ToString();
        CurrentPage.Text = PageNum.ToString();
        TotalPages.Text = TPages.ToString();
    }

    /// <summary>
    /// Parameter "s" turns on the filter row, and "All" clears any filter expression; any other
    /// parameter is ignored.
    /// </summary>
    protected void gridHolding_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        if (e.Parameters == "s")
        {
            gridHolding.Settings.ShowFilterRow = true;
        }

        if (e.Parameters == "All")
        {
            gridHolding.FilterExpression = string.Empty;
        }
    }
    protected void gridHolding_SelectionChanged(object sender, EventArgs e)
    {
    }
}
