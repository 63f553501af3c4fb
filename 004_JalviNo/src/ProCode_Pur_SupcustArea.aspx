<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Pur_SupcustArea" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>区域</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"><tr><td id="tdleft" runat="server"></td><td id="tdright" runat="server"></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItem_clsno_SelectedNodeChanged" />
                <asp:Button ID="btnInsert" runat="server" OnClick="btnInsert_Click" />
                <asp:Button ID="btnModify" runat="server" OnClick="btnModify_Click" />
                <asp:Button ID="btnDelete" runat="server" OnClick="btnDelete_Click" />
                <asp:Button ID="btnPrint" runat="server" OnClick="btnPrint_Click" />
                <asp:Button ID="btnExport" runat="server" OnClick="btnExport_Click" />
                <asp:Button ID="btnSet" runat="server" OnClick="btnSet_Click" />
                <asp:Button ID="btnReturn" runat="server" />
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:TextBox ID="txtQuery" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvItemCls" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemCls_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="supcust_clsno" HeaderText="区域编码" />
                        <evw:BoundFieldEx DataField="supcust_clsname" HeaderText="区域名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="supcust_cls_parent" HeaderText="上级区域" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Panel ID="pnlInsert" runat="server"></asp:Panel>
                <asp:Label ID="lblClsTitle" runat="server" />
                <asp:Label ID="lbItemCls" runat="server" />
                <asp:TextBox ID="txtClsNO" runat="server" />
                <asp:TextBox ID="txtClsName" runat="server" />
                <asp:CheckBox ID="chkInsert" runat="server" />
                <asp:Label ID="lbInfo" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:Button ID="btnBack" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
