<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_UpdateZJM" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>UpdateZJM</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"><tr><td></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" />
                <asp:Label ID="lblTitle" runat="server" />
                <asp:RadioButtonList ID="rbl" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rbl_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">助记码为空的商品</asp:ListItem><asp:ListItem Value="1">全部商品</asp:ListItem></asp:RadioButtonList>
                <asp:Button ID="btn1" runat="server" OnClick="btn1_Click" />
                <asp:Label ID="Label2" runat="server" />
                <asp:RadioButtonList ID="rb2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rb2_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">助记码为空的供应商</asp:ListItem><asp:ListItem Value="1">全部供应商</asp:ListItem></asp:RadioButtonList>
                <asp:Button ID="btn2" runat="server" OnClick="btn2_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
