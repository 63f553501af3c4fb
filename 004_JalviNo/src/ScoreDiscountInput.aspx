<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_ScoreDiscountInput" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>积分折扣</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:DropDownList ID="ddlVipType" runat="server" />
        <asp:TextBox ID="txtAccNum" runat="server" />
        <asp:TextBox ID="txtAccDisc" runat="server" />
        <asp:TextBox ID="txtMemo" runat="server" />
        <asp:Button ID="btnInsert" runat="server" Text="新增" OnClick="btnInsert_Click" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
        <asp:Button ID="btnClose" runat="server" Text="退出" OnClick="btnClose_Click" />
    </form>
</body>
</html>
