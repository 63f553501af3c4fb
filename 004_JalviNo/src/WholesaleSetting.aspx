<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Wsm_WholesaleSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>批发设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
                <asp:RadioButton ID="rdoSupNoY" runat="server" GroupName="SupNo" Text="是" AutoPostBack="true" OnCheckedChanged="rdoSupNoY_CheckedChanged" />
                <asp:RadioButton ID="rdoSupNoN" runat="server" GroupName="SupNo" Text="否" AutoPostBack="true" OnCheckedChanged="rdoSupNoN_CheckedChanged" />
                <asp:TextBox ID="txtSubNo" runat="server" />
                <asp:TextBox ID="txtSubNum" runat="server" />
                <asp:DropDownList ID="ddlPris" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPris_SelectedIndexChanged">
                    <asp:ListItem Value="0" Text="固定编码" />
                    <asp:ListItem Value="1" Text="按区域编码" />
                </asp:DropDownList>
                <div id="divSub1" runat="server">区域编码位数：<asp:TextBox ID="txtPreNum1" runat="server" /></div>
                <div id="divSub2" runat="server">固定编码：<asp:TextBox ID="txtPreNum2" runat="server" /></div>
                <asp:RadioButton ID="rdoBuyerDefaultY" runat="server" GroupName="BuyerDefault" Text="是" />
                <asp:RadioButton ID="rdoBuyerDefaultN" runat="server" GroupName="BuyerDefault" Text="否" />
                <asp:TextBox ID="txtSheetDate" runat="server" />
                <asp:RadioButton ID="rdoSheetExitY" runat="server" GroupName="SheetExit" Text="是" />
                <asp:RadioButton ID="rdoSheetExitN" runat="server" GroupName="SheetExit" Text="否" />
                <asp:RadioButton ID="rdoSheetPurY" runat="server" GroupName="SheetPur" Text="是" />
                <asp:RadioButton ID="rdoSheetPurN" runat="server" GroupName="SheetPur" Text="否" />
                <asp:RadioButton ID="rdoPrice2Y" runat="server" GroupName="Price2" Text="是" AutoPostBack="true" OnCheckedChanged="Price2_CheckedChanged" />
                <asp:RadioButton ID="rdoPrice2N" runat="server" GroupName="Price2" Text="否" AutoPostBack="true" OnCheckedChanged="Price2_CheckedChanged" />
                <asp:CheckBox ID="chkTip" runat="server" Text="提示" />
                <asp:CheckBox ID="chkNoSave" runat="server" Text="不允许保存" />
                <asp:CheckBox ID="chkNoApprove" runat="server" Text="不允许审核" />
                <asp:RadioButton ID="rdoShopCard2Y" runat="server" GroupName="ShopCard2" Text="是" />
                <asp:RadioButton ID="rdoShopCard2N" runat="server" GroupName="ShopCard2" Text="否" />
                <asp:RadioButton ID="rdoNum1Y" runat="server" GroupName="Num1" Text="是" />
                <asp:RadioButton ID="rdoNum1N" runat="server" GroupName="Num1" Text="否" />
                <asp:RadioButton ID="rdoStockNumY" runat="server" GroupName="StockNum" Text="是" />
                <asp:RadioButton ID="rdoStockNumN" runat="server" GroupName="StockNum" Text="否" />
                <asp:RadioButton ID="rdozidongSupY" runat="server" GroupName="zidongSup" Text="是" />
                <asp:RadioButton ID="rdozidongSupN" runat="server" GroupName="zidongSup" Text="否" />
                <asp:RadioButton ID="rdopresellqtyY" runat="server" GroupName="presellqty" Text="是" />
                <asp:RadioButton ID="rdopresellqtyN" runat="server" GroupName="presellqty" Text="否" />
                <asp:RadioButton ID="rdoAdmCustomer1" runat="server" GroupName="AdmCustomer" Text="模式1" AutoPostBack="true" OnCheckedChanged="AdmCustomer_CheckedChanged" />
                <asp:RadioButton ID="rdoAdmCustomer2" runat="server" GroupName="AdmCustomer" Text="模式2" AutoPostBack="true" OnCheckedChanged="AdmCustomer_CheckedChanged" />
                <asp:RadioButton ID="rdoAdmCustomer3" runat="server" GroupName="AdmCustomer" Text="模式3" AutoPostBack="true" OnCheckedChanged="AdmCustomer_CheckedChanged" />
                <asp:CheckBox ID="cbxJMD" runat="server" Text="加盟店" />
                <asp:RadioButton ID="rdoHeadquartersY" runat="server" GroupName="Headquarters" Text="是" />
                <asp:RadioButton ID="rdoHeadquartersN" runat="server" GroupName="Headquarters" Text="否" />
                <asp:RadioButton ID="rdoApproveForLowerLevelY" runat="server" GroupName="ApproveForLowerLevel" Text="是" />
                <asp:RadioButton ID="rdoApproveForLowerLevelN" runat="server" GroupName="ApproveForLowerLevel" Text="否" />
                <asp:RadioButton ID="rdoChangeWeiXinSheetY" runat="server" GroupName="ChangeWeiXinSheet" Text="是" />
                <asp:RadioButton ID="rdoChangeWeiXinSheetN" runat="server" GroupName="ChangeWeiXinSheet" Text="否" />
                <asp:RadioButton ID="rdoWMusevipY" runat="server" GroupName="WMusevip" Text="是" />
                <asp:RadioButton ID="rdoWMusevipN" runat="server" GroupName="WMusevip" Text="否" />
                <asp:RadioButton ID="rdoUnPromitOnLessCreditY" runat="server" GroupName="UnPromitOnLessCredit" Text="是" />
                <asp:RadioButton ID="rdoUnPromitOnLessCreditN" runat="server" GroupName="UnPromitOnLessCredit" Text="否" />
                <asp:RadioButton ID="rdoAdmManageCustomerY" runat="server" GroupName="AdmManageCustomer" Text="是" />
                <asp:RadioButton ID="rdoAdmManageCustomerN" runat="server" GroupName="AdmManageCustomer" Text="否" />
                <asp:RadioButton ID="rdoSoCheckY" runat="server" GroupName="SoCheck" Text="是" />
                <asp:RadioButton ID="rdoSoCheckN" runat="server" GroupName="SoCheck" Text="否" />
                <asp:RadioButton ID="rdoRateY" runat="server" GroupName="Rate" Text="是" />
                <asp:RadioButton ID="rdoRateN" runat="server" GroupName="Rate" Text="否" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
                <asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
        </div>
    </form>
</body>
</html>
