<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemTaxNo" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>ItemTaxNo</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <button type="button" id="btnInsert" runat="server" onserverclick="btnInsert_Click">btnInsert</button>
        <button type="button" id="btnModify" runat="server" onserverclick="btnModify_Click">btnModify</button>
        <button type="button" id="btnDelete" runat="server" onserverclick="btnDelete_Click">btnDelete</button>
        <input type="text" id="hideFileName" runat="server" />
        <input type="file" id="fileUploadItemNo" runat="server" />
        <button type="button" id="btnImport" runat="server">btnImport</button>
        <button type="button" id="btnReturn" runat="server">btnReturn</button>
        <asp:TextBox ID="hidItemN0" runat="server" />
        <asp:TextBox ID="hidPageIndex" runat="server" />
        <asp:HiddenField ID="hidMenuId" runat="server" />
        <asp:TextBox ID="txtItemNo" runat="server" />
        <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
        <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="true" />
    </form>
</body>
</html>
