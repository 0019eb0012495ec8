/*
 * Signs a user in against tbl_master_user, puts their id, group, company, financial year and
 * branch hierarchy in the session, then fills the segment and client lists. The choices in those
 * lists go into the session keys that other pages read. ShowMenu runs after a sign-in, or on the
 * first load when the session already holds a user, and then calls both selection handlers itself.
 * The review button runs Fetch_ImportDetails for the chosen trade date and passes its result to
 * the product-details page through the session.
 */
using System;
using System.Data;
using System.Web.UI;

/// <summary>The start: sign in, choose the segment and the client, links to the pages.</summary>
public partial class Login : System.Web.UI.Page
{
    DBEngine oDBEngine = new DBEngine(string.Empty);

    protected void Page_Load(object sender, EventArgs e)
    {
        // A postback rebuilds nothing here, so the lists keep the items and selection held in view
        // state.
        if (!IsPostBack && Session["userid"] != null) ShowMenu();
    }


    protected void btnLogin_Click(object sender, EventArgs e)
    {
        // The query runs even for blank fields; the check below then rejects blank input and
        // unknown users with the same message.
        DataTable user = oDBEngine.Query("select user_id, user_group, user_compid, user_finyear, user_branchhierarchy from tbl_master_user where user_loginid = @p0 and user_password = @p1", txtLoginId.Text.Trim(), txtPassword.Text);
        if (txtLoginId.Text.Trim() == "" || txtPassword.Text == "" || user.Rows.Count == 0)
        {
            lblMessage.Text = "Wrong login id or password.";
            return;
        }
        DataRow row = user.Rows[0];
        Session["userid"] = row["user_id"].ToString();
        // The key is spelled "usergoup" because DBEngine's page-access check reads it under that
        // name.
        Session["usergoup"] = row["user_group"].ToString();
        Session["LastCompany"] = row["user_compid"].ToString();
        Session["LastFinYear"] = row["user_finyear"].ToString();
        Session["userbranchHierarchy"] = row["user_branchhierarchy"].ToString();
        ShowMenu();
    }

    void ShowMenu()
    {
        SignInPanel.Visible = false;
        MenuPanel.Visible = true;
        lblMessage.Text = "";
        // Only segments whose membership type matches a segment name for the user's company are
        // listed; the item value is the exchange id and the text is the segment name.
        ddlSegment.DataSource = oDBEngine.Query("select exch_internalid, seg_name from tbl_master_companyexchange join tbl_master_segment on exch_membershiptype = seg_name where exch_compid = @p0 order by seg_name", Session["LastCompany"].ToString());
        ddlSegment.DataTextField = "seg_name";
        ddlSegment.DataValueField = "exch_internalid";
        ddlSegment.DataBind();
        ddlClient.DataSource = oDBEngine.Query("select cnt_internalid, cnt_internalid + ' ' + isnull(cnt_firstname, '') + ' ' + isnull(cnt_lastname, '') as name from tbl_master_contact order by cnt_internalid");
        ddlClient.DataTextField = "name";
        ddlClient.DataValueField = "cnt_internalid";
        ddlClient.DataBind();
        // Restores the selection made before, so a later sign-in or fresh load shows the same
        // segment and client.
        if (Session["usersegid"] != null) ddlSegment.SelectedValue = Session["usersegid"].ToString();
        if (Session["KeyVal_InternalID"] != null) ddlClient.SelectedValue = Session["KeyVal_InternalID"].ToString();
        // The handlers are called directly so the session keys hold the current selection even
        // when the user never changes the lists.
        ddlSegment_SelectedIndexChanged(null, null);
        ddlClient_SelectedIndexChanged(null, null);
    }

    protected void ddlSegment_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlSegment.SelectedItem == null) return;
        // The name comes from the join in ShowMenu, so this lookup finds the row that Rows[0]
        // reads.
        DataTable seg = oDBEngine.Query("select seg_id, seg_name from tbl_master_segment where seg_name = @p0", ddlSegment.SelectedItem.Text);
        // The chained assignment stores the same exchange id under both keys.
        Session["usersegid"] = Session["ExchangeSegmentID"] = ddlSegment.SelectedValue;
        Session["userlastsegment"] = seg.Rows[0]["seg_id"].ToString();
        Session["Segmentname"] = seg.Rows[0]["seg_name"].ToString();
    }

    protected void ddlClient_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The client-group page reads it as KeyVal_InternalID, or as InternalId when opened from another form.
        if (ddlClient.SelectedItem != null) Session["KeyVal_InternalID"] = Session["InternalId"] = ddlClient.SelectedValue;
    }

    /// <summary>Leaves the chosen date's trades in Session["ImportDetails"] for the review page.</summary>
    protected void btnReview_Click(object sender, EventArgs e)
    {
        DateTime date;
        if (!DateTime.TryParse(txtTradeDate.Text, out date))
        {
            lblMessage.Text = "Enter a trade date.";
            return;
        }
        string[] names = { "CompanyID", "SegmentID", "TradeDate" };
        string[] types = { "V", "V", "V" };
        string[] values = { Session["LastCompany"].ToString(), Session["usersegid"].ToString(), date.ToString("yyyy-MM-dd") };
        // The procedure gets @CompanyID, @SegmentID and @TradeDate, all as varchar, with the date
        // as "yyyy-MM-dd" whatever format was typed.
        Session["ImportDetails"] = SQLProcedures.SelectProcedureArrDS("Fetch_ImportDetails", names, types, values);
        Response.Redirect("management/Product_Details.aspx");
    }
}
