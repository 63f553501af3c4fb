<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_BranchArea" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>分店区域</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"></table>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" />
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">btnInsert</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:TextBox ID="txtQuery" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvItemFabric" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemFabric_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="branch_clsno" HeaderText="区域编码" />
                        <evw:BoundFieldEx DataField="branch_clsname" HeaderText="区域名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_cls_parent" HeaderText="上级区域" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Label ID="lbParentNo" runat="server" />
                <asp:TextBox ID="txtCodeID" runat="server" />
                <asp:TextBox ID="txtCodeName" runat="server" />
                <asp:TextBox ID="txtMemo" runat="server" />
                <asp:CheckBox ID="chkInsert" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" />
                <asp:Label ID="lbInfo" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
