/*
 * Lets a user review and correct imported exchange trades for one trade date. The trade date and
 * the lists of terminal IDs and customer UCCs come from the DataSet kept in session under
 * ImportDetails. Each action builds SQL conditions limited to that date and to the company and
 * segment held in session. The remove buttons delete trades for the ticked UCCs or terminal IDs,
 * and the client change moves the ticked UCCs' trades to another customer and fills in the branch.
 * Every action ends by clearing the ticks and rebinding the client grid, and the hidden date field
 * carries the trade date across postbacks, so all of it depends on Show having run on the first
 * request.
 */
#region Using Directives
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

#endregion
public partial class management_Exch_Product_Details : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    public string[] InputName = new string[20];
    public string[] InputType = new string[20];
    public string[] InputValue = new string[20];

    public string Id = string.Empty;
    public string Flag = string.Empty;
    public string ProductName = string.Empty;
    private Converter oconverter = new Converter();
    const string STR_Constant = "'";
    DateTime currentdate = Convert.ToDateTime(null);
    /// <summary>
    /// The connection string is read from the DBConnectionDefault app setting once per page
    /// instance, and every query on this page goes through this engine.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    #region Page_Load & Page_Init
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Access is checked only on the first request, using the full request URL including
            // any query string.
            string myPagepath = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(myPagepath);
        }

    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a userid in session the page only emits the SignOff script and returns, so no
        // list or grid is bound.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
            return;
        }
        Page.ClientScript.RegisterStartupScript(GetType(), "heightL", "<script>height();</script>");
        // Hidden on every load; btnChangeClient_Click shows it for the current response only, so
        // the client box disappears on the next postback unless shown again.
        td_CustTxt.Visible = false;
        
        // Lists and grid are bound only once; later postbacks rely on view state and on the
        // explicit BindGrid calls in each handler.
        if (!IsPostBack)
        {
            Show();
          BindGrid();
           
        }
      

    }
    #endregion

    #region Common Function Sectioon

    /// <summary>
    /// Copies the trade date from the first row of table 4 into hdnDate as yyyy-MM-dd, then binds
    /// table 5 to the terminal list and table 6 to the UCC list, using the same column for text and
    /// value. With no DataSet in session it returns before touching hdnDate, which leaves BindGrid
    /// with nothing to show.
    /// </summary>
    void Show()
    {
        DataSet dsCN = (DataSet)Session["ImportDetails"];
        if (dsCN == null)
            return;
        if (dsCN.Tables[4].Rows.Count > 0)
        {
            hdnDate.Value = Convert.ToDateTime(dsCN.Tables[4].Rows[0]["TradeDate"]).ToString("yyyy-MM-dd");
            
        }
        
        chkTerminalID.DataSource = dsCN.Tables[5];
        chkTerminalID.DataTextField = "ComExchangeTrades_TerminalID";
        chkTerminalID.DataValueField = "ComExchangeTrades_TerminalID";
        chkTerminalID.DataBind();
        chkUcc.DataSource = dsCN.Tables[6];
        chkUcc.DataTextField = "ComExchangeTrades_CustomerUcc";
        chkUcc.DataValueField = "ComExchangeTrades_CustomerUcc";
        chkUcc.DataBind();
    }
    #endregion
    #region Button Click btnUccRemove
    protected void btnUccRemove_Click(object sender, EventArgs e)
    {
        string Uccs = "";
        // Builds a quoted, comma-separated list of the ticked UCCs for an IN clause, doubling any
        // single quote so the value stays inside its literal; ticking A and O'B gives 'A','O''B'.
        for (int i = 0; i < chkUcc.Items.Count; i++)
        {
            if (chkUcc.Items[i].Selected == true)
            {
                if (Uccs == "")
                    Uccs = "'" + chkUcc.Items[i].Text.Replace("'", "''") + "'";
                else
                    Uccs = Uccs + "," + "'" + chkUcc.Items[i].Text.Replace("'", "''") + "'";

            }
        }
        // When no box is ticked nothing is deleted and no message is shown.
        if (Uccs != "")
        {
            // Deletion is limited to the stored trade date and to the company and segment in
            // session; Convert.ToDateTime throws if hdnDate is empty.
            oDBEngine.DeleteValue("Trans_ComExchangeTrades", "ComExchangeTrades_TradeDate='" + Convert.ToDateTime(hdnDate.Value).ToString("yyyy-MM-dd") + "' AND ComExchangeTrades_CompanyID='" + HttpContext.Current.Session["LastCompany"].ToString().Trim() + "' AND ComExchangeTrades_Segment='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "'AND ComExchangeTrades_CustomerUCC IN(" + Uccs.ToString() + ")");
            Page.ClientScript.RegisterStartupScript(GetType(), "PageScript", "<script language='javascript'>alert('Successfully Deleted!');</script>");
        }
      
        // Ticks are cleared and the grid rebound so the next request starts with no selection and
        // the grid no longer lists deleted trades.
        foreach (ListItem li in chkUcc.Items)
        {
            li.Selected = false;
        }
        BindGrid();
    }
    #endregion

    #region Button Click btnTerminalIDRemove
    /// <summary>
    /// Same flow as btnUccRemove_Click, but the IN list is built from ticked terminal IDs and
    /// matched against ComExchangeTrades_TerminalID.
    /// </summary>
    protected void btnTerminalIDRemove_Click(object sender, EventArgs e)
    {
        string TerminalIDs = "";
        for (int i = 0; i < chkTerminalID.Items.Count; i++)
        {
            if (chkTerminalID.Items[i].Selected == true)
            {
                if (TerminalIDs == "")
                    TerminalIDs = "'" + chkTerminalID.Items[i].Text.Replace("'", "''") + "'";
                else
                    TerminalIDs = TerminalIDs + "," + "'" + chkTerminalID.Items[i].Text.Replace("'", "''") + "'";

            }
        }
        if (TerminalIDs != "")
        {
            oDBEngine.DeleteValue("Trans_ComExchangeTrades", "ComExchangeTrades_TradeDate='" + Convert.ToDateTime(hdnDate.Value).ToString("yyyy-MM-dd") + "' AND ComExchangeTrades_CompanyID='" + HttpContext.Current.Session["LastCompany"].ToString().Trim() + "' AND ComExchangeTrades_Segment='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "'AND ComExchangeTrades_TerminalID IN(" + TerminalIDs.ToString() + ")");
            Page.ClientScript.RegisterStartupScript(GetType(), "PageScript", "<script language='javascript'>alert('Successfully Deleted!');</script>");
        }
     
        foreach (ListItem li in chkTerminalID.Items)
        {
            li.Selected = false;
        }
        BindGrid();
    }
    #endregion

    protected void btnChangeClient_Click(object sender, EventArgs e)
    {
        td_CustTxt.Visible = true;
    }
    /// <summary>
    /// Moves trades for the ticked UCCs to the customer whose ID is in txtClient_hidden; the
    /// visible txtClient only decides whether anything runs.
    /// </summary>
    protected void btnCust_Click(object sender, EventArgs e)
    {
        
        
        if (txtClient.Text != "")
        {
            string Uccs = "";
            for (int i = 0; i < chkUcc.Items.Count; i++)
            {
                if (chkUcc.Items[i].Selected == true)
                {
                    if (Uccs == "")
                        Uccs = "'" + chkUcc.Items[i].Text.Replace("'", "''") + "'";
                    else
                        Uccs = Uccs + "," + "'" + chkUcc.Items[i].Text.Replace("'", "''") + "'";

                }
            }
            if (Uccs != "")
            {
                // First update writes the new customer ID onto the matching trades of the stored
                // date, company and segment.
                oDBEngine.SetFieldValue("Trans_ComExchangeTrades", "ComExchangeTrades_CustomerID='" + txtClient_hidden.Text.Replace("'", "''") + "'", "ComExchangeTrades_TradeDate='" + Convert.ToDateTime(hdnDate.Value).ToString("yyyy-MM-dd") + "' AND ComExchangeTrades_CompanyID='" + HttpContext.Current.Session["LastCompany"].ToString().Trim() + "' AND ComExchangeTrades_Segment='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and ComExchangeTrades_CustomerUcc IN(" + Uccs.ToString() + ")");
                // Must run after the first update: it finds rows by the newly set customer ID and,
                // only where the branch is still null, copies Cnt_BranchID from the
                // Tbl_master_Contact row whose cnt_InternalID equals that ID, using the FROM
                // placed in the set text.
                oDBEngine.SetFieldValue("Trans_ComExchangeTrades", "ComExchangeTrades_BranchID=Cnt_BranchID from Tbl_master_Contact", "ComExchangeTrades_TradeDate='" + Convert.ToDateTime(hdnDate.Value).ToString("yyyy-MM-dd") + "' AND ComExchangeTrades_CompanyID='" + HttpContext.Current.Session["LastCompany"].ToString().Trim() + "' AND ComExchangeTrades_Segment='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "' and ComExchangeTrades_BranchID is null and ComExchangeTrades_CustomerID=cnt_InternalID and ComExchangeTrades_CustomerID='" + txtClient_hidden.Text.Replace("'", "''") + "'");
                Page.ClientScript.RegisterStartupScript(GetType(), "PageScript", "<script language='javascript'>alert('Updated Successfully!');</script>");
            }
        }
        foreach (ListItem li in chkUcc.Items)
        {
            li.Selected = false;
        }
        BindGrid();
       

    }
    /// <summary>
    /// Lists each distinct UCC with a client name made by joining first, middle and last name with
    /// null parts treated as empty, matched to contacts by customer ID for the stored date, company
    /// and segment. Returns without binding when hdnDate is empty.
    /// </summary>
    private void BindGrid()
    {
        if (hdnDate.Value == "")
            return;
        DataTable dtClients = oDBEngine.GetDataTable("tbl_Master_Contact,TRANS_COMEXCHANGETRADES", " distinct ComExchangeTrades_CustomerUcc,(isnull(cnt_firstname,'')+isnull(cnt_Middlename,'')+isnull(cnt_Lastname,''))as ClientName", "cnt_InternalID=ComExchangeTrades_CustomerID and ComExchangeTrades_TradeDate='" + Convert.ToDateTime(hdnDate.Value).ToString("yyyy-MM-dd") + "' AND ComExchangeTrades_CompanyID='" + HttpContext.Current.Session["LastCompany"].ToString().Trim() + "' AND ComExchangeTrades_Segment='" + HttpContext.Current.Session["usersegid"].ToString().Trim() + "'");
        gridCheque.DataSource = dtClients.DefaultView;
        gridCheque.DataBind();
    
    }
    protected void gridCheque_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
    {
        // The grid keeps no data across postbacks, so the new page index is set first and the data
        // is then fetched and bound again.
        gridCheque.PageIndex = e.NewPageIndex;
        BindGrid();
    }
}
