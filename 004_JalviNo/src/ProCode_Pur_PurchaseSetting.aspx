<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Pur_PurchaseSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>采购设置</title>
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
                <asp:TextBox ID="txtSheetDate" runat="server" />
                <asp:TextBox ID="txtPayDate" runat="server" />
                <asp:RadioButton ID="rdoMainSupperY" runat="server" GroupName="MainSupper" Text="是" />
                <asp:RadioButton ID="rdoMainSupperN" runat="server" GroupName="MainSupper" Text="否" />
                <asp:RadioButton ID="rdoSheetPurY" runat="server" GroupName="SheetPur" Text="是" />
                <asp:RadioButton ID="rdoSheetPurN" runat="server" GroupName="SheetPur" Text="否" />
                <asp:RadioButton ID="rdoSheetExitY" runat="server" GroupName="SheetExit" Text="是" />
                <asp:RadioButton ID="rdoSheetExitN" runat="server" GroupName="SheetExit" Text="否" />
                <asp:RadioButton ID="rdoPrice1Y" runat="server" GroupName="Price1" Text="是" />
                <asp:RadioButton ID="rdoPrice1N" runat="server" GroupName="Price1" Text="否" />
                <asp:RadioButton ID="rdoPrice2Y" runat="server" GroupName="Price2" Text="是" />
                <asp:RadioButton ID="rdoPrice2N" runat="server" GroupName="Price2" Text="否" />
                <asp:RadioButton ID="rdoPODuplicateY" runat="server" GroupName="PODuplicate" Text="是" />
                <asp:RadioButton ID="rdoPODuplicateN" runat="server" GroupName="PODuplicate" Text="否" />
                <asp:RadioButton ID="rdoPurCostSaveY" runat="server" GroupName="PurCostSave" Text="是" />
                <asp:RadioButton ID="rdoPurCostSaveN" runat="server" GroupName="PurCostSave" Text="否" />
                <asp:RadioButton ID="rdoAtuoPayY" runat="server" GroupName="AtuoPay" Text="是" />
                <asp:RadioButton ID="rdoAtuoPayN" runat="server" GroupName="AtuoPay" Text="否" />
                <asp:RadioButton ID="rdoItemPriceY" runat="server" GroupName="ItemPrice" Text="是" />
                <asp:RadioButton ID="rdoItemPriceN" runat="server" GroupName="ItemPrice" Text="否" />
                <asp:RadioButton ID="rdoPurInpSaveY" runat="server" GroupName="PurInpSave" Text="是" />
                <asp:RadioButton ID="rdoPurInpSaveN" runat="server" GroupName="PurInpSave" Text="否" />
                <asp:RadioButton ID="rdoNum1Y" runat="server" GroupName="Num1" Text="是" />
                <asp:RadioButton ID="rdoNum1N" runat="server" GroupName="Num1" Text="否" />
                <asp:RadioButton ID="rdoInPrice0Y" runat="server" GroupName="InPrice0" Text="是" />
                <asp:RadioButton ID="rdoInPrice0N" runat="server" GroupName="InPrice0" Text="否" />
                <asp:RadioButton ID="rdoPrice0Y" runat="server" GroupName="Price0" Text="是" />
                <asp:RadioButton ID="rdoPrice0N" runat="server" GroupName="Price0" Text="否" />
                <asp:RadioButton ID="rdozidongSupY" runat="server" GroupName="zidongSup" Text="是" />
                <asp:RadioButton ID="rdozidongSupN" runat="server" GroupName="zidongSup" Text="否" />
                <asp:RadioButton ID="rdoInOnlyOneY" runat="server" GroupName="InOnlyOne" Text="是" />
                <asp:RadioButton ID="rdoInOnlyOneN" runat="server" GroupName="InOnlyOne" Text="否" />
                <asp:RadioButton ID="rdoInSheetY" runat="server" GroupName="InSheet" Text="是" />
                <asp:RadioButton ID="rdoInSheetN" runat="server" GroupName="InSheet" Text="否" />
                <asp:RadioButton ID="rdoSheetReturnY" runat="server" GroupName="SheetReturn" Text="是" />
                <asp:RadioButton ID="rdoSheetReturnN" runat="server" GroupName="SheetReturn" Text="否" />
                <asp:RadioButton ID="rdoPurInOutY" runat="server" GroupName="PurInOut" Text="是" />
                <asp:RadioButton ID="rdoPurInOutN" runat="server" GroupName="PurInOut" Text="否" />
                <asp:RadioButton ID="rdoGenSheetY" runat="server" GroupName="GenSheet" Text="是" />
                <asp:RadioButton ID="rdoGenSheetN" runat="server" GroupName="GenSheet" Text="否" />
                <asp:RadioButton ID="rdoOverNotInY" runat="server" GroupName="OverNotIn" Text="是" />
                <asp:RadioButton ID="rdoOverNotInN" runat="server" GroupName="OverNotIn" Text="否" />
                <asp:RadioButton ID="rdoPurTaxInputY" runat="server" GroupName="PurTaxInput" Text="是" />
                <asp:RadioButton ID="rdoPurTaxInputN" runat="server" GroupName="PurTaxInput" Text="否" />
                <asp:RadioButton ID="rdoPurGuideChangeStockY" runat="server" GroupName="PurGuideChangeStock" Text="是" />
                <asp:RadioButton ID="rdoPurGuideChangeStockN" runat="server" GroupName="PurGuideChangeStock" Text="否" />
                <asp:RadioButton ID="rdoCombineSplitUsePromotionY" runat="server" GroupName="CombineSplitUsePromotion" Text="是" />
                <asp:RadioButton ID="rdoCombineSplitUsePromotionN" runat="server" GroupName="CombineSplitUsePromotion" Text="否" />
                <asp:RadioButton ID="rdoSalesQtyByBranchY" runat="server" GroupName="SalesQtyByBranch" Text="是" />
                <asp:RadioButton ID="rdoSalesQtyByBranchN" runat="server" GroupName="SalesQtyByBranch" Text="否" />
                <asp:RadioButton ID="rdoCreateFundsWithPurZeroY" runat="server" GroupName="CreateFundsWithPurZero" Text="是" />
                <asp:RadioButton ID="rdoCreateFundsWithPurZeroN" runat="server" GroupName="CreateFundsWithPurZero" Text="否" />
                <asp:RadioButton ID="rdoImportInPriceY" runat="server" GroupName="ImportInPrice" Text="是" />
                <asp:RadioButton ID="rdoImportInPriceN" runat="server" GroupName="ImportInPrice" Text="否" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
                <asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
        </div>
    </form>
</body>
</html>
