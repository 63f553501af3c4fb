<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemPrintSettings" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>ItemPrintSettings</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:DropDownList ID="ddlTreeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">类别</asp:ListItem><asp:ListItem Value="1">品牌</asp:ListItem><asp:ListItem Value="2">供应商</asp:ListItem></asp:DropDownList>
                <asp:TreeView ID="TVItemType" runat="server" />
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <asp:TextBox ID="hidRolesNo" runat="server" />
                <asp:HiddenField ID="hidMenuId" runat="server" />
                <div id="divHead" runat="server"></div>
                <div id="divRight" runat="server"></div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
