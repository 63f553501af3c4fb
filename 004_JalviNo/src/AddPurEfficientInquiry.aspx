<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Pur_Supplier" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>供应商</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:DropDownList ID="ddlTreeSelect" runat="server" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged" AutoPostBack="true">
                    <asp:ListItem Value="0">区域</asp:ListItem>
                    <asp:ListItem Value="1">经销方式</asp:ListItem>
                </asp:DropDownList>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItem_clsno_SelectedNodeChanged" />
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">btnInsert</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnCopy" runat="server" type="button" onserverclick="btnCopy_Click">btnCopy</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <button id="btnExport" runat="server" type="button" onserverclick="btnExport_Click">btnExport</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <button id="btnReturn" runat="server" type="button">btnReturn</button>
                <asp:TextBox ID="hidItemN0" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:TextBox ID="hidPageIndex" runat="server" />
                <asp:HiddenField ID="hidClsPPSup" runat="server" />
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvOrderList_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="supcust_no" HeaderText="编码" />
                        <evw:BoundFieldEx DataField="sup_name" HeaderText="名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="supcust_clsname" HeaderText="区域" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="sale_way_name" HeaderText="经销方式" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="机构" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
