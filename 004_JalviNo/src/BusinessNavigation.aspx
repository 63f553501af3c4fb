<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_BusinessNavigation" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>业务导航</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Literal ID="literContent" runat="server" />
                <asp:HiddenField ID="hidMenu" runat="server" />
                <asp:HiddenField ID="hidIsShowRpt" runat="server" />
    </form>
</body>
</html>
