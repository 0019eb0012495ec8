<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmProductIndicesNew.aspx.cs" Inherits="management_frmProductIndicesNew" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView" TagPrefix="dxwgv" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>Product indices</title>
<script type="text/javascript">
function SignOff() { window.top.location.href = '../Login.aspx'; }
function height() { if (window.frameElement) window.frameElement.height = document.body.scrollHeight; }
function ShowFilter() { <%= ClientScript.GetPostBackEventReference(gridProduct, "s") %>; }
function ShowAll() { <%= ClientScript.GetPostBackEventReference(gridProduct, "All") %>; }
</script>
</head>
<body>
<form id="form1" runat="server">
  <h3>Product indices</h3>
  <a id="lnkFilter" href="javascript:ShowFilter()">Show filter</a> | <a id="lnkAll" href="javascript:ShowAll()">All records</a>
  <dxwgv:ASPxGridView ID="gridProduct" runat="server" DataSourceID="SqlIndices" AutoGenerateColumns="false" OnCustomCallback="gridEquity_CustomCallback">
    <Columns>
      <asp:BoundField DataField="productindices_name" HeaderText="Index" />
      <asp:BoundField DataField="productindices_exchange" HeaderText="Exchange" />
      <asp:BoundField DataField="productindices_description" HeaderText="Products / description" />
    </Columns>
  </dxwgv:ASPxGridView>
  <asp:SqlDataSource ID="SqlIndices" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
    SelectCommand="select productindices_name, productindices_exchange, productindices_description from master_productindices order by productindices_name" />
</form>
</body>
</html>
