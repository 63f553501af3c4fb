<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_EvmetorPaySetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>恒通Pay设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="txtShopno" runat="server" />
                <asp:CheckBox ID="ckSpayFaceFirst" runat="server" AutoPostBack="true" OnCheckedChanged="ckSpayFaceFirst_CheckedChanged" />
                <asp:Button ID="btnGetShopno" runat="server" Text="btnGetShopno" OnClick="btnGetShopno_Click" />
                <asp:TextBox ID="txtPayName" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="btnDefault" OnClick="btnDefault_Click" />
                <asp:Button ID="Button2" runat="server" Text="Button2" />
                <asp:TextBox ID="hidDescription" runat="server" />
                <asp:TextBox ID="hidModifyValue" runat="server" />
                <asp:TextBox ID="hidapply" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
