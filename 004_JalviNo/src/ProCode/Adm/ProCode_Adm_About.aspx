<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_About" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>关于</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divQuery">
            <div>数据库版本：<asp:Label ID="lblVersion" runat="server" /></div>
            <div>POS版本：<asp:Label ID="lblPOSVersion" runat="server" Text="未知" /></div>
            <div>POS编译：<asp:Label ID="lblPOSBuild" runat="server" /></div>
            <div>用户：<asp:Label ID="lblUser" runat="server" /></div>
            <div>站点数：<asp:Label ID="lblSiteNumber" runat="server" /></div>
            <div>授权锁号：<asp:Label ID="lblDogNumber" runat="server" /></div>
            <div>注册日：<asp:Label ID="lblRegDate" runat="server" /></div>
            <div>客户：<asp:Label ID="lblCustom" runat="server" /></div>
            <div>区域码：<asp:Label ID="lblArea" runat="server" /></div>
        </div>
    </form>
</body>
</html>
