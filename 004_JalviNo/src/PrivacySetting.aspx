<%@ Page Language="C#" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.ProCode.Adm.PrivacySetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>隐私设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
            <div id="divQuery">
                <asp:RadioButton ID="rdoHiddenY" runat="server" GroupName="ShowType" Text="隐藏（点击可显示）" />
                <asp:RadioButton ID="rdoHiddenN" runat="server" GroupName="ShowType" Text="隐藏（点击不可显示）" />
                <asp:RadioButton ID="rdoShow" runat="server" GroupName="ShowType" Text="显示" />
                <asp:RadioButton ID="rdotelsixHiddenY" runat="server" GroupName="telsixHidden" Text="是" />
                <asp:RadioButton ID="rdotelsixHiddenN" runat="server" GroupName="telsixHidden" Text="否" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnExit" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
            </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
