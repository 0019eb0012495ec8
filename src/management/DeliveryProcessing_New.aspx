<%@ Page Language="C#" AutoEventWireup="true" CodeFile="DeliveryProcessing_New.aspx.cs" Inherits="management_DeliveryProcessing_New" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxEditors" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>Delivery processing</title>
<script type="text/javascript">
function SignOff() { window.top.location.href = '../Login.aspx'; }
function $id(id) { return document.getElementById(id); }
function Page_Load() { $id('DtTransferDate').focus(); }
function fnRecord(v) {
    if (v == '3') $id('divGrid').style.display = 'block';
    else if (v == '5') $id('divBlock').style.display = 'block';
    else alert(v);
}
function GroupChange() {
    var group = $id('ddlGroup').value == '1';
    $id('spanBranch').style.display = group ? 'none' : 'inline';
    $id('spanGroup').style.display = group ? 'inline' : 'none';
}
function SendList(kind, listId) {
    var items = [], list = $id(listId);
    for (var i = 0; i < list.options.length; i++)
        if (list.options[i].selected) items.push(list.options[i].value + ';' + list.options[i].text);
    if (items.length > 0) CallServer(kind + '~' + items.join(','), '');
}
function ReceiveServerData(rValue) {
    var part = rValue.split('~');
    $id(part[0] == 'Clients' ? 'HiddenField_Client' : part[0] == 'Scrips' ? 'HiddenField_Scrip' : 'HiddenField_Branch').value = part[1];
}
// Offers the client's DP accounts whose name starts with the text (CallAjax.ashx); choosing one leaves its id in txtClientAc_hidden.
function fn_callajax(box, clientId, method, e, kind) {
    var list = $id(box.id + '_list');
    if (!list) {
        var hidden = box.parentNode.querySelector('input[name$=txtClientAc_hidden]');
        list = document.createElement('datalist'); list.id = box.id + '_list'; box.parentNode.appendChild(list); box.setAttribute('list', list.id);
        box.oninput = function () {
            hidden.value = '';
            for (var i = 0; i < list.options.length; i++) if (list.options[i].value == box.value) hidden.value = list.options[i].getAttribute('data-id');
        };
    }
    var x = new XMLHttpRequest();
    x.open('GET', 'CallAjax.ashx?method=' + method + '&id=' + encodeURIComponent(clientId) + '&text=' + encodeURIComponent(box.value));
    x.onload = function () {
        list.innerHTML = '';
        x.responseText.split('\n').forEach(function (line) {
            var i = line.indexOf(';'), o = document.createElement('option');
            if (i < 0) return;
            o.value = line.substring(i + 1); o.setAttribute('data-id', line.substring(0, i)); list.appendChild(o);
        });
        box.oninput();
    };
    x.send();
}
function fn_Releaseqty(box, qty, value, releaseQty) {
    if (isNaN(value) || Number(value) < 0 || Number(value) > Number(qty)) { alert('Release quantity must be from 0 to ' + qty); box.value = releaseQty; }
}
function ChangeRowColor(rowId, rowCount) {
    document.querySelectorAll('tr[id^=row]').forEach(function (row) { row.style.backgroundColor = ''; });
    $id(rowId).style.backgroundColor = '#ffe4b5';
}
</script>
</head>
<body>
<form id="form1" runat="server">
  <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
  <h3>Delivery processing: release margin and hold-back stock</h3>
  <asp:HiddenField ID="HiddenField_Client" runat="server" /><asp:HiddenField ID="HiddenField_Scrip" runat="server" />
  <asp:HiddenField ID="HiddenField_Branch" runat="server" /><asp:HiddenField ID="HiddenField_Group" runat="server" />
  <p>Transfer date <dxe:ASPxDateEdit ID="DtTransferDate" runat="server" />
    Release from <asp:DropDownList ID="ddlReleaseAc" runat="server" /></p>
  <p>Clients <asp:RadioButton ID="rdbClientALL" runat="server" GroupName="client" Checked="true" Text="All" />
    <asp:RadioButton ID="rdbClientSelected" runat="server" GroupName="client" Text="Selected" />
    <asp:ListBox ID="lstClients" runat="server" SelectionMode="Multiple" DataSourceID="SqlClients" DataValueField="cnt_internalid" DataTextField="name" />
    <a href="javascript:SendList('Clients','lstClients')">Use</a></p>
  <p>Scrips <asp:RadioButton ID="rdbScripAll" runat="server" GroupName="scrip" Checked="true" Text="All" />
    <asp:RadioButton ID="rdbScripSelected" runat="server" GroupName="scrip" Text="Selected" />
    <asp:ListBox ID="lstScrips" runat="server" SelectionMode="Multiple" DataSourceID="SqlScrips" DataValueField="products_id" DataTextField="products_symbol" />
    <a href="javascript:SendList('Scrips','lstScrips')">Use</a></p>
  <p><asp:DropDownList ID="ddlGroup" runat="server" onchange="GroupChange(); if (this.value == '1') document.getElementById('btnhide').click();">
      <asp:ListItem Value="0">Branch</asp:ListItem><asp:ListItem Value="1">Group</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btnhide" runat="server" OnClick="btnhide_Click" Style="display:none" />
    <span id="spanBranch"><asp:RadioButton ID="rdbranchAll" runat="server" GroupName="branch" Checked="true" Text="All" />
      <asp:RadioButton ID="rdbranchSelected" runat="server" GroupName="branch" Text="Selected" />
      <asp:ListBox ID="lstBranch" runat="server" SelectionMode="Multiple" DataSourceID="SqlBranches" DataValueField="branch_id" DataTextField="branch_description" />
      <a href="javascript:SendList('Branch','lstBranch')">Use</a></span>
    <span id="spanGroup"><asp:DropDownList ID="ddlgrouptype" runat="server" AutoPostBack="true" />
      <asp:RadioButton ID="rdddlgrouptypeAll" runat="server" GroupName="group" Checked="true" Text="All" />
      <asp:RadioButton ID="rdddlgrouptypeSelected" runat="server" GroupName="group" Text="Selected" />
      <asp:ListBox ID="lstGroup" runat="server" SelectionMode="Multiple" DataSourceID="SqlGroups" DataValueField="gpm_id" DataTextField="gpm_description" />
      <a href="javascript:SendList('Group','lstGroup')">Use</a></span></p>
  <asp:Button ID="btnshow" runat="server" Text="Show" OnClick="btnshow_Click" />
  <div id="divBlock" style="display:none"><div id="Div_Activity" runat="server"></div><div id="Div_bill" runat="server"></div></div>
  <div id="divGrid" style="display:none">
    <div id="divdisplay" runat="server"></div>
    <asp:Button ID="btnProcessing1" runat="server" Text="Process" OnClick="btnProcessing1_Click" />
    <asp:GridView ID="grdHoldBackRelease" runat="server" AutoGenerateColumns="false" OnRowDataBound="grdHoldBackRelease_RowDataBound" OnRowCreated="grdHoldBackRelease_RowCreated">
      <Columns>
        <asp:TemplateField HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelected" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Client"><ItemTemplate><asp:Label ID="lblclientid" runat="server" Text='<%# Eval("CustomerID") %>' /> <%# Eval("ClientName") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="ISIN"><ItemTemplate><asp:Label ID="lblisinno" runat="server" Text='<%# Eval("ISIN") %>' /><asp:Label ID="lblproductid" runat="server" Text='<%# Eval("ProductID") %>' Style="display:none" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Scrip"><ItemTemplate><%# Eval("Scrip") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Quantity"><ItemTemplate><asp:Label ID="lblQty" runat="server" Text='<%# Eval("Quantity") %>' /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Release quantity"><ItemTemplate><asp:TextBox ID="txtReleaseQty" runat="server" Width="70" Text='<%# Eval("ReleaseQty") %>' /><asp:Label ID="lblReleaseQty" runat="server" Text='<%# Eval("ReleaseQty") %>' Style="display:none" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Client DP account"><ItemTemplate><asp:TextBox ID="txtClientAc" runat="server" Text='<%# Eval("AccName") %>' /><asp:TextBox ID="txtClientAc_hidden" runat="server" Style="display:none" /><asp:Label ID="lblacname" runat="server" Text='<%# Eval("AccName") %>' Style="display:none" /><asp:Label ID="lblclientacid" runat="server" Text='<%# Eval("ClientAccID") %>' Style="display:none" /><asp:Label ID="lbownacid" runat="server" Text='<%# Eval("OwnAccID") %>' Style="display:none" /></ItemTemplate></asp:TemplateField>
      </Columns>
    </asp:GridView>
    <asp:Button ID="btnProcessing2" runat="server" Text="Process" OnClick="btnProcessing2_Click" />
  </div>
  <script type="text/javascript">GroupChange();</script>
  <asp:SqlDataSource ID="SqlClients" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select cnt_internalid, cnt_internalid + ' ' + isnull(cnt_firstname, '') + ' ' + isnull(cnt_lastname, '') as name from tbl_master_contact order by cnt_internalid" />
  <asp:SqlDataSource ID="SqlScrips" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select products_id, products_symbol from master_products order by products_symbol" />
  <asp:SqlDataSource ID="SqlBranches" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select branch_id, branch_description from tbl_master_branch order by branch_description" />
  <asp:SqlDataSource ID="SqlGroups" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>" SelectCommand="select gpm_id, gpm_description from tbl_master_groupmaster where gpm_type = @type order by gpm_description">
    <SelectParameters><asp:ControlParameter Name="type" ControlID="ddlgrouptype" PropertyName="SelectedValue" Type="String" /></SelectParameters>
  </asp:SqlDataSource>
</form>
</body>
</html>
