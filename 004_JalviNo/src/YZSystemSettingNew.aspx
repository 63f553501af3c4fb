<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Weixin_YZSystemSettingNew" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>有赞设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
                <asp:TextBox ID="txtAppID" runat="server" />
                <asp:TextBox ID="txtAppSecert" runat="server" />
                <asp:TextBox ID="txtBranchNo" runat="server" />
                <asp:TextBox ID="txtToken" runat="server" />
                <asp:Button ID="btnToken" runat="server" Text="获取Token" OnClick="btnToken_Click" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
        </div>
    </form>
</body>
</html>
