<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_BranchPaySetting" %>
<%@ Register TagPrefix="uc" TagName="UCBranchNo" Src="~/Controls/UCBranchNo.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>门店独立线下支付设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <uc:UCBranchNo ID="txtBranchNo" runat="server" />
                <div id="Div6" runat="server"></div>
                <div id="Div8" runat="server"></div>
                <div id="Div9" runat="server"></div>
                <div id="Div10" runat="server"></div>
                <asp:RadioButton ID="rdoZfb1" runat="server" GroupName="rdoZfb" />
                <asp:RadioButton ID="rdoZfb2" runat="server" GroupName="rdoZfb" />
                <asp:CheckBox ID="UseAliPayAuthorization" runat="server" />
                <asp:CheckBox ID="ckSpayFaceFirst" runat="server" AutoPostBack="true" OnCheckedChanged="ckSpayFaceFirst_CheckedChanged" />
                <asp:CheckBox ID="cbxISYZFPrint" runat="server" />
                <asp:DropDownList ID="ddlDisMode" runat="server"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem></asp:DropDownList>
                <asp:TextBox ID="txtAppID" runat="server" />
                <asp:TextBox ID="txtAppsecret" runat="server" />
                <asp:TextBox ID="txtFaceAppId" runat="server" />
                <asp:TextBox ID="txtKEY" runat="server" />
                <asp:TextBox ID="txtMD5KEY" runat="server" />
                <asp:TextBox ID="txtMD5KEYNew" runat="server" />
                <asp:TextBox ID="txtOpenid" runat="server" />
                <asp:TextBox ID="txtPartnerID" runat="server" />
                <asp:TextBox ID="txtPayName" runat="server" />
                <asp:TextBox ID="txtPrivateKey" runat="server" />
                <asp:TextBox ID="txtPublicKey" runat="server" />
                <asp:TextBox ID="txtSYZappid" runat="server" />
                <asp:TextBox ID="txtShopno" runat="server" />
                <asp:TextBox ID="txtWAPI" runat="server" />
                <asp:TextBox ID="txtWAddr" runat="server" />
                <asp:TextBox ID="txtWGZH" runat="server" />
                <asp:TextBox ID="txtWSHH" runat="server" />
                <asp:TextBox ID="txtWZSHH" runat="server" />
                <asp:TextBox ID="txtYZFPrintNum" runat="server" />
                <asp:TextBox ID="txtYZFSHH" runat="server" />
                <asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
                <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
