<%@ Page Language="C#" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.AdminLogin" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>后台登录</title>
</head>
<body>
    <form id="form1" runat="server">
        <img id="PageLogo" runat="server" alt="" />
        <img id="EvmetorLogo" runat="server" alt="" />
        <div>
            操作员：<asp:TextBox ID="txtOperId" runat="server" />
        </div>
        <div>
            密码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        </div>
        <asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
        <asp:Label ID="lblMsg" runat="server" />
    </form>
</body>
</html>
