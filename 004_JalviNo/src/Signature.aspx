<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_Signature" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>小票签名</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <input type="button" id="btnUpload1" runat="server" />
                <asp:Button ID="btnHeaderReset" runat="server" OnClick="btnHeaderReset_Click" />
                <input type="button" id="btnUpload2" runat="server" />
                <asp:Button ID="btnFooterReset" runat="server" OnClick="btnFooterReset_Click" />
                <img id="imgHeader" alt="" />
                <img id="imgFooter" alt="" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
