<%@ Page Language="C#" AutoEventWireup="true" CodeFile="cdslBpListShow.aspx.cs" Inherits="management_cdslBpListShow" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>CDSL business partners</title>
<script type="text/javascript">
function SignOff() { window.top.location.href = '../Login.aspx'; }
function height() { if (window.frameElement) window.frameElement.height = document.body.scrollHeight; }
function ShowFilter() { <%= ClientScript.GetPostBackEventReference(gridProduct, "s") %>; }
function ShowAll() { <%= ClientScript.GetPostBackEventReference(gridProduct, "All") %>; }
</script>
</head>
<body>
<form id="form1" runat="server">
  <h3 id="s1" runat="server">CDSL business partners</h3>
  <a href="javascript:ShowFilter()">Show filter</a> | <a href="javascript:ShowAll()">All records</a>
  <dxwgv:ASPxGridView ID="gridProduct" runat="server" DataSourceID="SqlPartners" AutoGenerateColumns="false" OnCustomCallback="gridEquity_CustomCallback">
    <Columns>
      <asp:BoundField DataField="cdslbp_id" HeaderText="Id" />
      <asp:BoundField DataField="cdslbp_name" HeaderText="Name" />
      <asp:BoundField DataField="cdslbp_type" HeaderText="Type" />
      <asp:BoundField DataField="cdslbp_city" HeaderText="City" />
    </Columns>
  </dxwgv:ASPxGridView>
  <asp:SqlDataSource ID="SqlPartners" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
    SelectCommand="select cdslbp_id, cdslbp_name, cdslbp_type, cdslbp_city from master_cdslbusinesspartner where ',' + @type + ',' like '%,' + cast(cdslbp_type as varchar) + ',%' order by cdslbp_name">
    <SelectParameters><asp:QueryStringParameter Name="type" QueryStringField="type" Type="String" /></SelectParameters>
  </asp:SqlDataSource>
</form>
</body>
</html>
