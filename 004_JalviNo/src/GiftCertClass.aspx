<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Prc_GiftCertClass" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>券类别</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <button type="button" id="btnInsert" runat="server" onserverclick="btnInsert_Click">btnInsert</button>
                <button type="button" id="btnModify" runat="server" onserverclick="btnModify_Click">btnModify</button>
                <button type="button" id="btnDelete" runat="server" onserverclick="btnDelete_Click">btnDelete</button>
                <button type="button" id="btnExport" runat="server" onserverclick="btnExport_Click">btnExport</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">btnSet</button>
                <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">btnPrint</button>
                <button type="button" id="btnReturn" runat="server">btnReturn</button>
                <table id="mainTB" runat="server"><tr><td></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItem_clsno_SelectedNodeChanged" />
                <asp:TextBox ID="txtQuery" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <evw:GridViewEx ID="gvItemCls" runat="server" AutoGenerateColumns="true" OnRowDataBound="gvItemCls_RowDataBound" />
                <asp:Panel ID="pnlInsert" runat="server" />
                <asp:Label ID="lblClsTitle" runat="server" />
                <asp:Label ID="lbItemCls" runat="server" />
                <asp:TextBox ID="txtClsNO" runat="server" />
                <asp:TextBox ID="txtClsName" runat="server" />
                <asp:TextBox ID="txtCompRate" runat="server" />
                <asp:CheckBox ID="chkDisplay_flag" runat="server" />
                <asp:CheckBox ID="chkInsert" runat="server" />
                <asp:Label ID="lbInfo" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:Button ID="btnBack" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
