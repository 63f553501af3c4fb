<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_BasItemListApp" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>新品申请</title>
    <script type="text/javascript">
        function Export(file) { window.location.href = file; }
        function Print() { window.open('RdlcDoc/ReportShow.aspx'); }
        function Picked(id) { if (document.getElementById(id).value.replace(/\s/g, '') != '') return true; alert('请先选择新品！'); return false; }
        function RunCheck(id) { return Picked(id) && confirm('确定删除所选新品？'); }
        function ModifyCheck(id) { return Picked(id); }
        function AppCheck(id) { return Picked(id) && confirm('确定审核所选新品？'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:HiddenField ID="IsDemoAndOver" runat="server" />
        <asp:HiddenField ID="hidMenuId" runat="server" />
        <asp:HiddenField ID="hideBranch" runat="server" />
        <asp:HiddenField ID="hidClsPPSup" runat="server" />
        <span id="Hnew_item_app" runat="server">保存时新品申请自动审核</span>
        <button type="button" id="btnInsert" runat="server" onserverclick="btnInsert_Click">新增</button>
        <button type="button" id="btnClothesAdd" runat="server" visible="false" onserverclick="btnClothesAdd_Click">多色多码</button>
        <button type="button" id="btnModify" runat="server" onserverclick="btnModify_Click">修改</button>
        <button type="button" id="btnDelete" runat="server" onserverclick="btnDelete_Click">删除</button>
        <button type="button" id="btnApprove" runat="server" onserverclick="btnApprove_Click">审核</button>
        <button type="button" id="btnImport" runat="server">导入</button>
        <button type="button" id="btnExport" runat="server" onserverclick="btnExport_Click">导出</button>
        <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">打印</button>
        <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">列设置</button>
        <asp:TextBox ID="txtItemNo" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
        <asp:TextBox ID="hidItemN0" runat="server" />
        <asp:TextBox ID="hidParentCls" runat="server" />
        <asp:Button ID="btnRefresh" runat="server" Text="刷新" OnClick="btnRefresh_Click" />
        <asp:Button ID="hidbtnOn" runat="server" Text="上一页" OnClick="hidbtnOn_Click" />
        <asp:Button ID="hidbtnNext" runat="server" Text="下一页" OnClick="hidbtnNext_Click" />
        <asp:DropDownList ID="ddlTreeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged">
            <asp:ListItem Text="类别" Value="0" />
            <asp:ListItem Text="品牌" Value="1" />
            <asp:ListItem Text="供应商" Value="2" />
        </asp:DropDownList>
        <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" OnTreeNodePopulate="TVItemType_OnTreeNodePopulate" />
        <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvOrderList_RowDataBound">
            <Columns>
                <evw:HyperLinkFieldEx DataTextField="item_no" HeaderText="货号" />
                <evw:BoundFieldEx DataField="item_subno" HeaderText="自编码" />
                <evw:BoundFieldEx DataField="item_name" HeaderText="品名" />
                <evw:BoundFieldEx DataField="item_clsname" HeaderText="类别" />
                <evw:BoundFieldEx DataField="brand_name" HeaderText="品牌" />
                <evw:BoundFieldEx DataField="unit_no" HeaderText="单位" />
                <evw:BoundFieldEx DataField="item_size" HeaderText="规格" />
                <evw:BoundFieldEx DataField="price" HeaderText="进价" />
                <evw:BoundFieldEx DataField="sale_price" HeaderText="零售价" />
                <evw:BoundFieldEx DataField="supcust_name" HeaderText="主供应商" />
                <evw:BoundFieldEx DataField="app_branch_name" HeaderText="申请分店" />
                <evw:BoundFieldEx DataField="build_date" HeaderText="申请时间" />
            </Columns>
        </evw:GridViewEx>
    </form>
</body>
</html>
