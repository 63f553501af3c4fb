<%@ Page Language="C#" AutoEventWireup="true" Inherits="RdlcDoc_ReportShow" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>打印预览</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Literal ID="litTitle" runat="server" /></h3>
        <div><asp:Literal ID="litParams" runat="server" /></div>
        <asp:Table ID="tblReport" runat="server" GridLines="Both" />
        <button type="button" onclick="window.print();">打印</button>
    </form>
</body>
</html>
