<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Product_Details.aspx.cs" Inherits="management_Exch_Product_Details" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>Imported trades</title>
<script type="text/javascript">
function SignOff() { window.top.location.href = '../Login.aspx'; }
function height() { if (window.frameElement) window.frameElement.height = document.body.scrollHeight; }
</script>
</head>
<body>
<form id="form1" runat="server">
  <asp:HiddenField ID="hdnDate" runat="server" />
  <table>
    <tr><th>Terminal ids</th><th>Client codes (UCC)</th><th>Clients</th></tr>
    <tr>
      <td><asp:CheckBoxList ID="chkTerminalID" runat="server" /><asp:Button ID="btnTerminalIDRemove" runat="server" Text="Remove by terminal" OnClick="btnTerminalIDRemove_Click" /></td>
      <td><asp:CheckBoxList ID="chkUcc" runat="server" /><asp:Button ID="btnUccRemove" runat="server" Text="Remove by client code" OnClick="btnUccRemove_Click" />
        <asp:Button ID="btnChangeClient" runat="server" Text="Change client" OnClick="btnChangeClient_Click" /></td>
      <td><asp:GridView ID="gridCheque" runat="server" AllowPaging="true" PageSize="10" AutoGenerateColumns="false" OnPageIndexChanging="gridCheque_PageIndexChanging">
        <Columns><asp:BoundField DataField="ComExchangeTrades_CustomerUcc" HeaderText="Client code" /><asp:BoundField DataField="ClientName" HeaderText="Client" /></Columns>
      </asp:GridView></td>
    </tr>
    <tr><td colspan="3" id="td_CustTxt" runat="server">
      Client id <asp:TextBox ID="txtClient" runat="server" onkeyup="document.getElementById('txtClient_hidden').value = this.value;" />
      <asp:TextBox ID="txtClient_hidden" runat="server" Style="display:none" />
      <asp:Button ID="btnCust" runat="server" Text="Give the ticked client codes this client" OnClick="btnCust_Click" />
    </td></tr>
  </table>
</form>
</body>
</html>
