<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemBrand" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品品牌</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"><tr><td></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" />
                <button type="button" id="btnInsert" runat="server" onserverclick="btnInsert_Click">btnInsert</button>
                <button type="button" id="btnModify" runat="server" onserverclick="btnModify_Click">btnModify</button>
                <button type="button" id="btnDelete" runat="server" onserverclick="btnDelete_Click">btnDelete</button>
                <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">btnPrint</button>
                <button type="button" id="btnExport" runat="server" onserverclick="btnExport_Click">btnExport</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">btnSet</button>
                <button type="button" id="btnReturn" runat="server">btnReturn</button>
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:TextBox ID="txtQuery" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvItemFabric" runat="server" AutoGenerateColumns="true" />
                <asp:Panel ID="pnlInsert" runat="server" />
                <asp:Label ID="lblClsTitle" runat="server" />
                <asp:Label ID="lbItemCls" runat="server" />
                <asp:TextBox ID="txtCodeID" runat="server" />
                <asp:TextBox ID="txtCodeName" runat="server" />
                <uc:UCBaseCode ID="txtLic" runat="server" />
                <asp:TextBox ID="txtcomp_rate" runat="server" />
                <asp:CheckBox ID="chkInsert" runat="server" />
                <asp:Label ID="lbInfo" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
