<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_SystemSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>系统设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
                <asp:RadioButton ID="rdoEvmetorOnlineY" runat="server" GroupName="EvmetorOnline" Text="是" />
                <asp:RadioButton ID="rdoEvmetorOnlineN" runat="server" GroupName="EvmetorOnline" Text="否" />
                <asp:RadioButton ID="rdoAdmNoMsgY" runat="server" GroupName="AdmNoMsg" Text="是" />
                <asp:RadioButton ID="rdoAdmNoMsgN" runat="server" GroupName="AdmNoMsg" Text="否" />
                <asp:RadioButton ID="rdoAdmNoSheetY" runat="server" GroupName="AdmNoSheet" Text="是" />
                <asp:RadioButton ID="rdoAdmNoSheetN" runat="server" GroupName="AdmNoSheet" Text="否" />
                <asp:RadioButton ID="rdoGrantY" runat="server" GroupName="Grant" Text="是" />
                <asp:RadioButton ID="rdoGrantN" runat="server" GroupName="Grant" Text="否" />
                <asp:RadioButton ID="rdoBatchY" runat="server" GroupName="Batch" Text="是" />
                <asp:RadioButton ID="rdoBatchN" runat="server" GroupName="Batch" Text="否" />
                <asp:RadioButton ID="rdoSheetFirstValibaleBatchY" runat="server" GroupName="SheetFirstValibaleBatch" Text="是" />
                <asp:RadioButton ID="rdoSheetFirstValibaleBatchN" runat="server" GroupName="SheetFirstValibaleBatch" Text="否" />
                <asp:RadioButton ID="rdoBrandNoY" runat="server" GroupName="BrandNo" Text="是" />
                <asp:RadioButton ID="rdoBrandNoN" runat="server" GroupName="BrandNo" Text="否" />
                <asp:RadioButton ID="rdoMonthSettleY" runat="server" GroupName="MonthSettle" Text="是" />
                <asp:RadioButton ID="rdoMonthSettleN" runat="server" GroupName="MonthSettle" Text="否" />
                <asp:RadioButton ID="rdoDPY" runat="server" GroupName="DP" Text="是" />
                <asp:RadioButton ID="rdoDPN" runat="server" GroupName="DP" Text="否" />
                <asp:RadioButton ID="rdoCDY" runat="server" GroupName="CD" Text="是" />
                <asp:RadioButton ID="rdoCDN" runat="server" GroupName="CD" Text="否" />
                <asp:RadioButton ID="rdoFeatureYearSeasonY" runat="server" GroupName="FeatureYearSeason" Text="是" />
                <asp:RadioButton ID="rdoFeatureYearSeasonN" runat="server" GroupName="FeatureYearSeason" Text="否" />
                <asp:RadioButton ID="rdoSaleManManageY" runat="server" GroupName="SaleManManage" Text="是" />
                <asp:RadioButton ID="rdoSaleManManageN" runat="server" GroupName="SaleManManage" Text="否" />
                <asp:RadioButton ID="rdoJMZBHCY" runat="server" GroupName="JMZBHC" Text="是" />
                <asp:RadioButton ID="rdoJMZBHCN" runat="server" GroupName="JMZBHC" Text="否" />
                <asp:RadioButton ID="rdoJMZBJCQHY" runat="server" GroupName="JMZBJCQH" Text="是" />
                <asp:RadioButton ID="rdoJMZBJCQHN" runat="server" GroupName="JMZBJCQH" Text="否" />
                <asp:TextBox ID="txtSheetDate" runat="server" />
                <asp:TextBox ID="txtReportDate" runat="server" />
                <asp:TextBox ID="txtPageSize" runat="server" />
                <asp:RadioButton ID="rdoItemExactMatchY" runat="server" GroupName="ItemExactMatch" Text="是" />
                <asp:RadioButton ID="rdoItemExactMatchN" runat="server" GroupName="ItemExactMatch" Text="否" />
                <asp:CheckBox ID="cbxShowItemNo" runat="server" />
                <asp:TextBox ID="txtWidthItemNo" runat="server" />
                <asp:CheckBox ID="cbxShowItemSubNo" runat="server" />
                <asp:TextBox ID="txtWidthItemSubNo" runat="server" />
                <asp:CheckBox ID="cbxShowItemName" runat="server" />
                <asp:TextBox ID="txtWidthItemName" runat="server" />
                <asp:CheckBox ID="cbxShowItemSize" runat="server" />
                <asp:TextBox ID="txtWidthItemSize" runat="server" />
                <asp:RadioButton ID="rdoForceLoginY" runat="server" GroupName="ForceLogin" Text="是" />
                <asp:RadioButton ID="rdoForceLoginN" runat="server" GroupName="ForceLogin" Text="否" />
                <asp:RadioButton ID="rdoMobleIsBillY" runat="server" GroupName="MobleIsBill" Text="是" />
                <asp:RadioButton ID="rdoMobleIsBillN" runat="server" GroupName="MobleIsBill" Text="否" />
                <asp:RadioButton ID="rdoMobleIsSpecY" runat="server" GroupName="MobleIsSpec" Text="是" />
                <asp:RadioButton ID="rdoMobleIsSpecN" runat="server" GroupName="MobleIsSpec" Text="否" />
                <asp:RadioButton ID="rdoServiceFeeY" runat="server" GroupName="ServiceFee" Text="是" />
                <asp:RadioButton ID="rdoServiceFeeN" runat="server" GroupName="ServiceFee" Text="否" />
                <asp:RadioButton ID="rdoZfb1" runat="server" GroupName="Zfb" Text="方式一" AutoPostBack="true" OnCheckedChanged="rdoZfb1_CheckedChanged" />
                <asp:RadioButton ID="rdoZfb2" runat="server" GroupName="Zfb" Text="方式二" AutoPostBack="true" OnCheckedChanged="rdoZfb1_CheckedChanged" />
                <asp:CheckBox ID="UseAliPayAuthorization" runat="server" />
                <asp:TextBox ID="txtPartnerID" runat="server" />
                <asp:TextBox ID="txtMD5KEY" runat="server" />
                <asp:TextBox ID="txtAppID" runat="server" />
                <asp:TextBox ID="txtPrivateKey" runat="server" />
                <asp:TextBox ID="txtPublicKey" runat="server" />
                <asp:DropDownList ID="ddlDisMode" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:DropDownList>
                <input type="button" id="btnSetBranch" runat="server" value="设置门店" />
                <asp:TextBox ID="txtWGZH" runat="server" />
                <asp:TextBox ID="txtWSHH" runat="server" />
                <asp:TextBox ID="txtWZSHH" runat="server" />
                <asp:TextBox ID="txtWAPI" runat="server" />
                <asp:TextBox ID="txtWAddr" runat="server" />
                <asp:TextBox ID="txtDay" runat="server" />
                <asp:DropDownList ID="ddlDateFormt" runat="server"></asp:DropDownList>
                <asp:DropDownList ID="ddlPriceFormt" runat="server"></asp:DropDownList>
                <asp:DropDownList ID="ddlMoneyFormt" runat="server"></asp:DropDownList>
                <asp:DropDownList ID="ddlNumFormt" runat="server"></asp:DropDownList>
                <asp:DropDownList ID="ddlRateFormt" runat="server"></asp:DropDownList>
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
                <asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
                <table>
                    <tr id="OpenSizeColor" runat="server"><td><asp:RadioButton ID="rdoOpenSizeColorY" runat="server" GroupName="OpenSizeColor" Text="是" /></td><td><asp:RadioButton ID="rdoOpenSizeColorN" runat="server" GroupName="OpenSizeColor" Text="否" /></td></tr>
                    <tr id="trWeekType" runat="server"><td><asp:DropDownList ID="ddlWeekType" runat="server"><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /></asp:DropDownList></td></tr>
                </table>
        </div>
    </form>
</body>
</html>
