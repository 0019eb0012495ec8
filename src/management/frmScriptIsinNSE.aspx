<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmScriptIsinNSE.aspx.cs" Inherits="management_frmScriptIsinNSE" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>NSE scrip import</title>
<script type="text/javascript">
function height() { if (window.frameElement) window.frameElement.height = document.body.scrollHeight; }
</script>
</head>
<body>
<form id="form1" runat="server">
  <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
  <h3>Import the NSE scrip master (.txt)</h3>
  <asp:FileUpload ID="OFDSelectFile" runat="server" />
  <asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" />
  <p><asp:Label ID="importstatus" runat="server" Style="white-space:pre-line" /></p>
</form>
</body>
</html>
