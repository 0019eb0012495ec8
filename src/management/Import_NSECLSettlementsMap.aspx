<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Import_NSECLSettlementsMap.aspx.cs" Inherits="management_Import_NSECLSettlementsMap" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>NSE Clearing settlements import</title>
<script type="text/javascript">
function SignOff() { window.top.location.href = '../Login.aspx'; }
function PageLoad() { HideShowGrid('0'); }
function HideShowGrid(show) { document.getElementById('divMissing').style.display = show == '1' ? 'block' : 'none'; }
</script>
</head>
<body>
<form id="form1" runat="server">
  <h3>Import NSE Clearing settlements (.csv)</h3>
  <asp:FileUpload ID="OFDSelectFile" runat="server" />
  <asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" />
  <div id="divMissing">
    <p>Products not found:</p>
    <asp:GridView ID="GvMissingProducts" runat="server" />
  </div>
</form>
</body>
</html>
