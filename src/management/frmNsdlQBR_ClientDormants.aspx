<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmNsdlQBR_ClientDormants.aspx.cs" Inherits="management_frmNsdlQBR_ClientDormants" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>Dormant accounts</title>
<script type="text/javascript">
function SignOff() { window.top.location.href = '../Login.aspx'; }
function height() { if (window.frameElement) window.frameElement.height = document.body.scrollHeight; }
function PageLoad() { document.getElementById('txtdormant').focus(); }
function ShowFilter() { <%= ClientScript.GetPostBackEventReference(gridHolding, "s") %>; }
function ShowAll() { <%= ClientScript.GetPostBackEventReference(gridHolding, "All") %>; }
function segmenttext() { document.title = 'Dormant accounts: ' + document.getElementById('litSegment').innerText; }
</script>
</head>
<body>
<form id="form1" runat="server">
  <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
  <h3>Dormant accounts of <span id="litSegment" runat="server"></span></h3>
  <asp:HiddenField ID="hiddenSegment" runat="server" /><asp:HiddenField ID="hiddendpid" runat="server" />
  Report <asp:DropDownList ID="ddlSlipType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSlipType_SelectedIndexChanged">
    <asp:ListItem Value="1">Client Related</asp:ListItem><asp:ListItem Value="2" Selected="True">Dormant Accounts</asp:ListItem>
    <asp:ListItem Value="3">Clients With No Holding</asp:ListItem><asp:ListItem Value="4">AMC Due Clients</asp:ListItem>
    <asp:ListItem Value="5">Banned Clients</asp:ListItem><asp:ListItem Value="6">Active Clients</asp:ListItem>
  </asp:DropDownList>
  As on <dxe:ASPxDateEdit ID="dtexec" runat="server" EditFormatString="dd-MM-yyyy" />
  No transaction for <asp:TextBox ID="txtdormant" runat="server" Width="40" /> months
  <asp:RadioButton ID="rdbSegSelected" runat="server" GroupName="seg" Checked="true" Text="This segment" />
  <asp:RadioButton ID="rdbSegAll" runat="server" GroupName="seg" Text="All segments" />
  <asp:Button ID="Button1" runat="server" Text="Show" OnClick="Button1_Click" />
  <asp:DropDownList ID="ddlExport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlExport_SelectedIndexChanged1">
    <asp:ListItem Value="Export">Export</asp:ListItem><asp:ListItem Value="E">Excel</asp:ListItem>
    <asp:ListItem Value="P">PDF</asp:ListItem><asp:ListItem Value="PM">PDF (mail)</asp:ListItem>
  </asp:DropDownList>
  <p><span id="spanrecord" runat="server">Record to display: </span>
    <asp:TextBox ID="PageSizeTxt" runat="server" Text="10" Width="40" /><asp:ImageButton ID="PageSizeImb" runat="server" AlternateText="Set" OnClick="PageSizeImb_Click" />
    <asp:LinkButton ID="lnkFirst" runat="server" CommandName="First" OnCommand="NavigationLink_Click">First</asp:LinkButton>
    <asp:LinkButton ID="lnkPrev" runat="server" CommandName="Prev" OnCommand="NavigationLink_Click">Prev</asp:LinkButton>
    Page <asp:Label ID="CurrentPage" runat="server" /> of <asp:Label ID="TotalPages" runat="server" />
    <asp:LinkButton ID="lnkNext" runat="server" CommandName="Next" OnCommand="NavigationLink_Click">Next</asp:LinkButton>
    <asp:LinkButton ID="lnkLast" runat="server" CommandName="Last" OnCommand="NavigationLink_Click">Last</asp:LinkButton>
    Go to <asp:TextBox ID="GoToPageTxt" runat="server" Width="40" /><asp:ImageButton ID="GoToPageImb" runat="server" AlternateText="Go" OnClick="GoToPageImb_Click" /></p>
  <a href="javascript:ShowFilter()">Show filter</a> | <a href="javascript:ShowAll()">All records</a>
  <dxwgv:ASPxGridView ID="gridHolding" runat="server" OnCustomCallback="gridHolding_CustomCallback" OnSelectedIndexChanged="gridHolding_SelectionChanged" EmptyDataText="No dormant account." />
</form>
</body>
</html>
