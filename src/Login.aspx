<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Login.aspx.cs" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Back office: sign in</title></head>
<body>
<form id="form1" runat="server">
  <asp:Panel ID="SignInPanel" runat="server">
    <h3>Sign in</h3>
    Login id <asp:TextBox ID="txtLoginId" runat="server" />
    Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
    <asp:Button ID="btnLogin" runat="server" Text="Sign in" OnClick="btnLogin_Click" />
  </asp:Panel>
  <asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
  <asp:Panel ID="MenuPanel" runat="server" Visible="false">
    <p>Segment <asp:DropDownList ID="ddlSegment" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSegment_SelectedIndexChanged" />
       Client <asp:DropDownList ID="ddlClient" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClient_SelectedIndexChanged" /></p>
    <p>Trade date <asp:TextBox ID="txtTradeDate" runat="server" /> (yyyy-mm-dd)
       <asp:Button ID="btnReview" runat="server" Text="Review trades" OnClick="btnReview_Click" /></p>
    <ul>
      <li><a href="management/DeliveryProcessing_New.aspx">Delivery processing</a></li>
      <li><a href="management/Import_NSECLSettlementsMap.aspx">NSE Clearing settlements import</a></li>
      <li><a href="management/frmScriptIsinNSE.aspx">NSE scrip import</a></li>
      <li><a href="management/cdslBpListShow.aspx?type=1,5,6">Other CDSL partners</a></li>
      <li><a href="management/cdslBpListShow.aspx?type=2,3,4">CDSL depository participants</a></li>
      <li><a href="management/frmProductIndicesNew.aspx">Product indices</a></li>
      <li><a href="management/frmNsdlClients_Groups.aspx">NSDL client groups</a></li>
      <li><a href="management/frmNsdlQBR_ClientDormants.aspx">Dormant accounts</a></li>
    </ul>
  </asp:Panel>
</form>
</body>
</html>
