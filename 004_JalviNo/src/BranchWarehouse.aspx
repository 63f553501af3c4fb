<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_BranchWarehouse" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>机构仓库</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"></table>
                <asp:DropDownList ID="ddlArea" runat="server" OnTextChanged="ddlArea_TextChanged" AutoPostBack="true" />
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" />
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">btnInsert</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <button id="btnExport" runat="server" type="button" onserverclick="btnExport_Click">btnExport</button>
                <button id="btnUpWxd" runat="server" type="button" onserverclick="btnUpWxd_ServerClick">btnUpWxd</button>
                <button id="btnDownWxd" runat="server" type="button" onserverclick="btnDownWxd_ServerClick">btnDownWxd</button>
                <asp:Button ID="hidBtn" runat="server" OnClick="hidBtn_Click" />
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidParent" runat="server" />
                <asp:HiddenField ID="hidMenuId" runat="server" />
                <asp:HiddenField ID="hidTreeSelectedValue" runat="server" />
                <asp:TextBox ID="hidChkRow" runat="server" />
                <asp:TextBox ID="txtQuery" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvItemFabric" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemFabric_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="branch_no" HeaderText="编码" />
                        <evw:BoundFieldEx DataField="branch_name" HeaderText="名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_clsname" HeaderText="区域" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="trade_type" HeaderText="经营类型" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="address" HeaderText="地址" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_tel" HeaderText="电话" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="memo" HeaderText="备注" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="net_flag" HeaderText="网店状态" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
