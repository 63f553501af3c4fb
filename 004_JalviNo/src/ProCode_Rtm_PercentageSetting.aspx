<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_PercentageSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>提成设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="hidGGNO" runat="server" />
                <asp:TextBox ID="hidBFNO" runat="server" />
                <asp:TextBox ID="hidBFFileName" runat="server" />
                <asp:TextBox ID="hidBFExistNames" runat="server" />
                <asp:RadioButton ID="RadioButton1" runat="server" GroupName="Scale" />
                <asp:RadioButton ID="RadioButton2" runat="server" GroupName="Scale" />
                <asp:RadioButton ID="RadioButton3" runat="server" GroupName="Scale" />
                <asp:RadioButton ID="RadioButton4" runat="server" GroupName="Scale" AutoPostBack="true" OnCheckedChanged="RadioButton4_CheckedChanged" />
                <asp:RadioButton ID="RadioButton5" runat="server" GroupName="Priority" />
                <asp:RadioButton ID="RadioButton6" runat="server" GroupName="Priority" />
                <asp:CheckBox ID="chkSpecNotT" runat="server" AutoPostBack="true" OnCheckedChanged="chkSpecNotT_CheckedChanged" />
                <asp:CheckBox ID="chkVipPriceP" runat="server" />
                <asp:CheckBox ID="chkCompon" runat="server" />
                <asp:CheckBox ID="chkSaveCard" runat="server" />
                <asp:CheckBox ID="chkVipJf" runat="server" />
                <asp:TextBox ID="txtSaleRate" runat="server" />
                <asp:RadioButton ID="rdoCoverByProject" runat="server" GroupName="Cover" />
                <asp:RadioButton ID="rodCoverByDetail" runat="server" GroupName="Cover" />
                <asp:RadioButton ID="rdoAutoCalcY" runat="server" GroupName="rdoAutoCalc" />
                <asp:RadioButton ID="rdoAutoCalcN" runat="server" GroupName="rdoAutoCalc" />
                <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
                <asp:Button ID="Button2" runat="server" Text="Button2" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
