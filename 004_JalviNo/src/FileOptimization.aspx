<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_FileOptimization" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>FileOptimization</title>
    <script type="text/javascript">function Export(file) { window.location.href = file; }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <button id="btnCheck" runat="server" type="button" onserverclick="btnCheck_Click">检索</button>
        <button id="btnReturn" runat="server" type="button" onclick="history.back();">返回</button>
        <span id="lbDesc" runat="server"></span>
        <asp:Label ID="note" runat="server" />
        <table>
            <tr><td><asp:CheckBox ID="rd0" runat="server" Text="商品" /></td><td><asp:Label ID="lbItemNo" runat="server" /></td>
                <td><button id="btnYH" runat="server" type="button" onserverclick="btnYH_Click">优化</button> <button id="btnAbnormal" runat="server" type="button" onserverclick="btnAbnormal_Click">导出异常</button></td></tr>
            <tr><td><asp:CheckBox ID="rd1" runat="server" Text="类别" /></td><td><asp:Label ID="lbClase" runat="server" /></td>
                <td><button id="btnYH1" runat="server" type="button" onserverclick="btnYH_Click">优化</button> <button id="btnAbnormal1" runat="server" type="button" onserverclick="btnAbnormal_Click">导出异常</button></td></tr>
            <tr><td><asp:CheckBox ID="rd2" runat="server" Text="品牌" /></td><td><asp:Label ID="lbBrand" runat="server" /></td>
                <td><button id="btnYH2" runat="server" type="button" onserverclick="btnYH_Click">优化</button> <button id="btnAbnormal2" runat="server" type="button" onserverclick="btnAbnormal_Click">导出异常</button></td></tr>
            <tr><td><asp:CheckBox ID="rd3" runat="server" Text="供应商" /></td><td><asp:Label ID="lbSupper" runat="server" /></td>
                <td><button id="btnYH3" runat="server" type="button" onserverclick="btnYH_Click">优化</button> <button id="btnAbnormal3" runat="server" type="button" onserverclick="btnAbnormal_Click">导出异常</button></td></tr>
            <tr><td><asp:CheckBox ID="rd4" runat="server" Text="客户" /></td><td><asp:Label ID="lbClient" runat="server" /></td>
                <td><button id="btnYH4" runat="server" type="button" onserverclick="btnYH_Click">优化</button> <button id="btnAbnormal4" runat="server" type="button" onserverclick="btnAbnormal_Click">导出异常</button></td></tr>
            <tr><td><asp:CheckBox ID="rd5" runat="server" Text="组合商品" /></td><td><asp:Label ID="lbCombina" runat="server" /></td>
                <td><button id="btnYH5" runat="server" type="button" onserverclick="btnYH_Click">优化</button> <button id="btnAbnormal5" runat="server" type="button" onserverclick="btnAbnormal_Click">导出异常</button></td></tr>
        </table>
    </form>
</body>
</html>
