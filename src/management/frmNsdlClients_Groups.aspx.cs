/*
 * Shows and saves which group a client belongs to for each group type. Page_Load takes the
 * client's internal id from one of two session keys and rebuilds a table on every request. Each
 * table row has a checkbox, a label and a dropdown for one group type. The number of rows is kept
 * in the Counter label, so BtnSave_Click can find each row's controls by index after a postback.
 * Saving inserts a membership for each checked type that has none yet, then shows the grid.
 * BtnAdd_Click switches back to the table view.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxTabControl;


public partial class management_frmNsdlClients_Groups : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    DBEngine objEngine = new DBEngine(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]);
    private string InterNalId;
    protected void Page_Load(object sender, EventArgs e)
    {
        // When a formtype query value is present, the id comes from Session["InternalId"] and the
        // other tabs are disabled; otherwise it comes from Session["KeyVal_InternalID"].
        if(Request.QueryString["formtype"] != null)
        {
            InterNalId = Session["InternalId"].ToString();
            TabVisibility();
        }
        else
        {
            InterNalId = System.Web.HttpContext.Current.Session["KeyVal_InternalID"].ToString();
        }
        // The contact id used in every group query is usersegid joined directly to the internal
        // id.
        Session["KeyVal_InternalID_New"] = System.Web.HttpContext.Current.Session["usersegid"] + InterNalId;
        // This runs on postbacks too, so the dynamic chk/lbl/ddl controls exist again when
        // BtnSave_Click looks them up by ID.
        GroupMasterBind();
    }
    /// <summary>
    /// Doubles single quotes so a value can sit inside a '...' SQL literal, for example O'Neil
    /// becomes O''Neil; null becomes an empty string.
    /// </summary>
    private static string SqlQuote(object value)
    {
        return value == null ? "" : value.ToString().Replace("'", "''");
    }
    public void GroupMasterBind()
    {
        int i = 0;
        TableBind.Rows.Clear();
        // Each row pairs a distinct gpm_type with the group master this contact already holds for
        // that type, found by the subquery, so two columns are requested.
        string[,] GroupType = objEngine.GetFieldValue("tbl_master_groupMaster gpm", "distinct gpm_type,(select grp_groupMaster from tbl_trans_group where tbl_trans_group.grp_groupType = gpm_type and tbl_trans_group.grp_contactId = '" + SqlQuote(System.Web.HttpContext.Current.Session["usersegid"] + InterNalId) + "') as ID", null, 2);
        // The result is a two-column array, so Length / 2 is the row count; for example, 3 types
        // give Length 6 and j runs 0 to 2.
        for (int j = 0; j < GroupType.Length / 2; j++)
        {
            if (GroupType[j, 0] != null)
            {
                System.Web.UI.WebControls.CheckBox New_Checkbox = new System.Web.UI.WebControls.CheckBox();
                New_Checkbox.ID = "chk" + i.ToString();
                System.Web.UI.WebControls.Label New_Label = new System.Web.UI.WebControls.Label();
                New_Label.ID = "lbl" + i.ToString();
                New_Label.Text = GroupType[j,0];
                System.Web.UI.WebControls.DropDownList New_DropDown = new System.Web.UI.WebControls.DropDownList();
                New_DropDown.ID = "ddl" + i.ToString();
                New_DropDown.Width = 250;
                string[,] value = objEngine.GetFieldValue("tbl_master_groupMaster", "gpm_id,gpm_description", "gpm_Type='" + SqlQuote(GroupType[j, 0]) + "'", 2,"gpm_description");
                // A row is only added when the description lookup does not return "n" in its first
                // cell. Because i counts only added rows, the IDs chk0, chk1 and so on stay
                // consecutive even when a type is skipped.
                if (value[0,0] != "n")
                {
                    objEngine.AddDataToDropDownList(value, New_DropDown);
                    // An existing membership pre-checks the box and preselects that group in the
                    // dropdown.
                    if (GroupType[j, 1] != "")
                    {
                        New_Checkbox.Checked = true;
                        New_DropDown.SelectedValue = GroupType[j, 1];
                    }
                    System.Web.UI.WebControls.TableCell New_Cell_1 = new System.Web.UI.WebControls.TableCell();
                    System.Web.UI.WebControls.TableCell New_Cell_2 = new System.Web.UI.WebControls.TableCell();
                    System.Web.UI.WebControls.TableCell New_Cell_3 = new System.Web.UI.WebControls.TableCell();
                    System.Web.UI.WebControls.TableRow Row = new System.Web.UI.WebControls.TableRow();
                    New_Cell_3.HorizontalAlign = HorizontalAlign.Right;
                    New_Cell_3.Controls.Add(New_Checkbox);
                    Row.Cells.Add(New_Cell_3);
                    New_Cell_1.HorizontalAlign = HorizontalAlign.Right;
                    New_Cell_1.Controls.Add(New_Label);
                    Row.Cells.Add(New_Cell_1);
                    New_Cell_2.HorizontalAlign = HorizontalAlign.Left;
                    New_Cell_2.Controls.Add(New_DropDown);
                    Row.Cells.Add(New_Cell_2);
                    TableBind.Rows.Add(Row);
                    i = i + 1;
                }
            }
        }
        // Counter holds the number of rows built, which the save loop uses as its upper bound.
        Counter.Text = i.ToString();
    }
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        int Usr = Convert.ToInt32(HttpContext.Current.Session["userid"]);
        // Converting the date to a short date string and back drops the time part before it is
        // formatted as yyyy-MM-dd.
        DateTime Cdate = Convert.ToDateTime(objEngine.GetDate().ToShortDateString());
        for (int i = 0; i < Convert.ToInt32(Counter.Text); i++)
        {
          
            System.Web.UI.WebControls.Table TO=(System.Web.UI.WebControls.Table)TablePanel.FindControl("TableBind");
            System.Web.UI.WebControls.Label lb = (System.Web.UI.WebControls.Label)TO.FindControl("lbl" + i.ToString());
            System.Web.UI.WebControls.CheckBox chk = (System.Web.UI.WebControls.CheckBox)TO.FindControl("chk" + i.ToString());
            System.Web.UI.WebControls.DropDownList ddl =(System.Web.UI.WebControls.DropDownList)TO.FindControl("ddl" + i.ToString());
            ddl.Width.Equals(500);
            // Looks for a membership this contact already has for the row's group type.
            string[,] value = objEngine.GetFieldValue("tbl_trans_group", "grp_contactId", " grp_contactId='" + SqlQuote(HttpContext.Current.Session["usersegid"] + InterNalId) + "' and grp_groupType='" + SqlQuote(lb.Text) + "'", 1);
            // Only new, checked types are inserted; rows that already exist are neither changed
            // nor removed here.
            if (value[0,0] == "n")
            {
                if (chk.Checked == true)
                {
                    objEngine.InsurtFieldValue("tbl_trans_group", "grp_groupMaster,grp_contactId,grp_groupType,CreateDate,CreateUser", "'" + SqlQuote(ddl.SelectedItem.Value) + "','" + SqlQuote(HttpContext.Current.Session["usersegid"] + InterNalId) + "','" + SqlQuote(lb.Text) + "','" + Cdate.ToString("yyyy-MM-dd") + "','" + Usr + "'");

                }
            }
        }
        // After saving, the grid is rebound and replaces the entry table, and the Add button is
        // shown again.
        GroupMasterGrid.DataBind();
        TablePanel.Visible = false;
        GridPanel.Visible = true;
        BtnAdd.Visible = true;
    }
    protected void BtnAdd_Click(object sender, EventArgs e)
    {
        BtnAdd.Visible = false;
        GridPanel.Visible = false;
        TablePanel.Visible = true;
    }
    /// <summary>
    /// Used only in the formtype case; disables the seven named tabs of ASPxPageControl1, which
    /// leaves the groups view as the only one usable.
    /// </summary>
    public void TabVisibility()
    {
        TabPage tabDocs = this.ASPxPageControl1.TabPages.FindByName("Documents");
        tabDocs.Enabled = false;

        TabPage tabPers = this.ASPxPageControl1.TabPages.FindByName("General");
        tabPers.Enabled = false; 

        TabPage Joint = this.ASPxPageControl1.TabPages.FindByName("JointHolders");
        Joint.Enabled = false;

        TabPage tabpayInst = this.ASPxPageControl1.TabPages.FindByName("BankDetail");
        tabpayInst.Enabled = false;
     
        TabPage tabepos = this.ASPxPageControl1.TabPages.FindByName("Nominee_POA");
        tabepos.Enabled = false;

        TabPage remark = this.ASPxPageControl1.TabPages.FindByName("Remarks");
        remark.Enabled = false;

        TabPage other = this.ASPxPageControl1.TabPages.FindByName("OtherDetail");
        other.Enabled = false;
    }
}
