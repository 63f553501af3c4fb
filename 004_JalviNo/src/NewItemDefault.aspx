<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_NewItemDefault" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>NewItemDefault</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnSave" runat="server" />
        <asp:Button ID="btnDefault" runat="server" OnClick="btnDefault_Click" />
        <asp:Button ID="Button2" runat="server" />
        <uc:UCBaseCode ID="txtItemCls" runat="server" />
        <uc:UCBaseCode ID="txtSupNo" runat="server" />
        <asp:TextBox ID="txtSubName" runat="server" />
        <asp:TextBox ID="txtHelpCode" runat="server" />
        <asp:TextBox ID="txtUnitNo" runat="server" />
        <asp:TextBox ID="txtItemSize" runat="server" />
        <uc:UCBaseCode ID="txtBranch" runat="server" />
        <asp:DropDownList ID="ddlItemType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" />
        <asp:TextBox ID="txtPrice" runat="server" />
        <asp:TextBox ID="txtSalePrice" runat="server" />
        <asp:TextBox ID="txtBasePrice" runat="server" />
        <asp:TextBox ID="txtSaleMinPrice" runat="server" />
        <asp:TextBox ID="txtVipPrice" runat="server" />
        <asp:TextBox ID="txtSchemePrice" runat="server" />
        <asp:TextBox ID="txtPurchaseTax" runat="server" />
        <asp:TextBox ID="txtSaleTax" runat="server" />
        <asp:DropDownList ID="ddlListDpfmType" runat="server" />
        <asp:TextBox ID="txtRate" runat="server" />
        <asp:TextBox ID="txtPoCycle" runat="server" />
        <asp:RadioButtonList ID="rdoStock" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
        <asp:RadioButtonList ID="rdoChangePrice" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
        <asp:RadioButtonList ID="rdoPoint" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
        <asp:RadioButtonList ID="rdoBranchPrice" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
        <asp:RadioButtonList ID="rdoDiscount" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
        <asp:RadioButtonList ID="rdoPurchase" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
        <asp:RadioButtonList ID="rdoPosgive" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
        <asp:RadioButtonList ID="rdoPromotionFlag" runat="server"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList>
    </form>
</body>
</html>
