<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Wsm_Customer" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>客户</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItem_clsno_SelectedNodeChanged" />
                <button id="btnCopy" runat="server" type="button" onserverclick="btnCopy_Click">btnCopy</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <button id="btnExport" runat="server" type="button" onserverclick="btnExport_Click">btnExport</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
                <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvOrderList_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="supcust_no" HeaderText="编码" />
                        <evw:BoundFieldEx DataField="sup_name" HeaderText="名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="supcust_clsname" HeaderText="区域" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="机构" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:TextBox ID="hidItemN0" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:TextBox ID="txtItemNo" runat="server" />
        <asp:Button ID="btnInsert" runat="server" Text="新增" OnClick="btnInsert_Click" />
        <asp:Button ID="btnSet" runat="server" Text="列设置" OnClick="btnSet_Click" />
        <asp:Button ID="btnPrint" runat="server" Text="打印" OnClick="btnPrint_Click" />
    </form>
</body>
</html>
