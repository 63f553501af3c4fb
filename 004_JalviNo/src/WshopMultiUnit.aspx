<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_WshopMultiUnit" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>WshopMultiUnit</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <button type="button" id="btnQuery" runat="server" onserverclick="btnQuery_Click">btnQuery</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">btnSet</button>
                <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">btnPrint</button>
                <button type="button" id="btnExport" runat="server" onserverclick="btnExport_Click">btnExport</button>
                <button type="button" id="btnReturn" runat="server">btnReturn</button>
                <asp:TextBox ID="hidOpenUrl" runat="server" />
                <asp:TextBox ID="hidSheet_No" runat="server" />
                <asp:TextBox ID="hidApprove_Flag" runat="server" />
                <asp:TextBox ID="hidOrder_Status" runat="server" />
                <asp:Image ID="Image4" runat="server" />
                <evw:GridViewEx ID="gvUnitList" runat="server" AutoGenerateColumns="true" />
                <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
                <asp:Image ID="Image1" runat="server" />
                <evw:GridViewEx ID="gvStandard" runat="server" AutoGenerateColumns="true" />
                <asp:Button ID="btnSelectRow" runat="server" OnClick="btnSelectRow_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
