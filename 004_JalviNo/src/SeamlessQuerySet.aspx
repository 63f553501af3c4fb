<%@ Page Language="C#" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.ProCode.Adm.SeamlessQuerySet" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>无缝查询设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
                <asp:DropDownList ID="ddlDisMode" runat="server" />
                <asp:TextBox ID="txtIPAdress" runat="server" />
                <asp:TextBox ID="txtPort" runat="server" />
                <asp:TextBox ID="txtUseName" runat="server" />
                <asp:TextBox ID="txtPassword" runat="server" />
                <asp:TextBox ID="txtServerName" runat="server" />
                <asp:Button ID="btnTestCon" runat="server" Text="测试连接" OnClick="btnTestCon_Click" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnQuit" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
                <div style="display:none">
                    <asp:TextBox ID="txtEncIP" runat="server" />
                    <asp:TextBox ID="txtEncPort" runat="server" />
                    <asp:TextBox ID="txtEncName" runat="server" />
                    <asp:TextBox ID="txtEncPwd" runat="server" />
                    <asp:TextBox ID="hiddTxtID" runat="server" />
                    <asp:TextBox ID="hiddTxtPort" runat="server" />
                    <asp:TextBox ID="hiddTxUserN" runat="server" />
                    <asp:Button ID="hidenIDBtn" runat="server" OnClick="hidenBtn_Click" />
                    <asp:Button ID="hidenPortBtn" runat="server" OnClick="hidenBtn_Click" />
                    <asp:Button ID="hidenUserNBtn" runat="server" OnClick="hidenBtn_Click" />
                </div>
        </div>
    </form>
</body>
</html>
