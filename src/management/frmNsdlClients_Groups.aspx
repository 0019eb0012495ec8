<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmNsdlClients_Groups.aspx.cs" Inherits="management_frmNsdlClients_Groups" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxTabControl" TagPrefix="dxtc" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>NSDL client groups</title></head>
<body>
<form id="form1" runat="server">
  <dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server" ActiveTabIndex="7">
    <TabPages>
      <dxtc:TabPage Name="General" Text="General" />
      <dxtc:TabPage Name="JointHolders" Text="Joint Holders" />
      <dxtc:TabPage Name="BankDetail" Text="Bank Details" />
      <dxtc:TabPage Name="Documents" Text="Documents" />
      <dxtc:TabPage Name="Nominee_POA" Text="Nominee/POA" />
      <dxtc:TabPage Name="Remarks" Text="Remarks" />
      <dxtc:TabPage Name="OtherDetail" Text="Other Details" />
      <dxtc:TabPage Name="Groups" Text="Groups" />
    </TabPages>
  </dxtc:ASPxPageControl>
  <asp:Panel ID="GridPanel" runat="server">
    <asp:GridView ID="GroupMasterGrid" runat="server" DataSourceID="SqlGroups" AutoGenerateColumns="false" EmptyDataText="No group assigned.">
      <Columns>
        <asp:BoundField DataField="grp_grouptype" HeaderText="Group Type" />
        <asp:BoundField DataField="gpm_description" HeaderText="Group" />
      </Columns>
    </asp:GridView>
  </asp:Panel>
  <asp:Button ID="BtnAdd" runat="server" Text="Add" OnClick="BtnAdd_Click" />
  <asp:Panel ID="TablePanel" runat="server" Visible="false">
    <asp:Table ID="TableBind" runat="server" />
    <asp:Label ID="Counter" runat="server" Style="display:none" />
    <asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
  </asp:Panel>
  <asp:SqlDataSource ID="SqlGroups" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
    SelectCommand="select grp_grouptype, gpm_description from tbl_trans_group join tbl_master_groupmaster on grp_groupmaster = gpm_id where grp_contactid = @contact order by grp_grouptype">
    <SelectParameters><asp:SessionParameter Name="contact" SessionField="KeyVal_InternalID_New" Type="String" /></SelectParameters>
  </asp:SqlDataSource>
</form>
</body>
</html>
