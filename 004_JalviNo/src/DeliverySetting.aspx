<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_DCM_DeliverySetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>配送设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
                <asp:CheckBox ID="cbxDOOnly" runat="server" />
                <asp:CheckBox ID="chkFastInMD" runat="server" />
                <asp:CheckBox ID="chkFastInZB" runat="server" />
                <asp:RadioButton ID="rddySheetBoundIn_N" runat="server" GroupName="rddySheetBoundIn" Text="否" AutoPostBack="true" OnCheckedChanged="rddySheetBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rddySheetBoundIn_Y" runat="server" GroupName="rddySheetBoundIn" Text="是" AutoPostBack="true" OnCheckedChanged="rddySheetBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rddySheetBoundIn_Y1" runat="server" GroupName="rddySheetBoundIn" Text="Y1" AutoPostBack="true" OnCheckedChanged="rddySheetBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rddySheetBoundIn_Y2" runat="server" GroupName="rddySheetBoundIn" Text="Y2" AutoPostBack="true" OnCheckedChanged="rddySheetBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rdoApplyByHeadN" runat="server" GroupName="ApplyByHead" Text="否" />
                <asp:RadioButton ID="rdoApplyByHeadY" runat="server" GroupName="ApplyByHead" Text="是" />
                <asp:RadioButton ID="rdoChangeDySheetPriceN" runat="server" GroupName="ChangeDySheetPrice" Text="否" />
                <asp:RadioButton ID="rdoChangeDySheetPriceY" runat="server" GroupName="ChangeDySheetPrice" Text="是" />
                <asp:RadioButton ID="rdoDIDifferenceN" runat="server" GroupName="DIDifference" Text="否" />
                <asp:RadioButton ID="rdoDIDifferenceY" runat="server" GroupName="DIDifference" Text="是" />
                <asp:RadioButton ID="rdoDIPriceEqualDOPriceN" runat="server" GroupName="DIPriceEqualDOPrice" Text="否" />
                <asp:RadioButton ID="rdoDIPriceEqualDOPriceY" runat="server" GroupName="DIPriceEqualDOPrice" Text="是" />
                <asp:RadioButton ID="rdoDOOnlyHeadN" runat="server" GroupName="DOOnlyHead" Text="否" />
                <asp:RadioButton ID="rdoDOOnlyHeadY" runat="server" GroupName="DOOnlyHead" Text="是" />
                <asp:RadioButton ID="rdoDOUsePIOnlyOne_N" runat="server" GroupName="DOUsePIOnlyOne" Text="否" />
                <asp:RadioButton ID="rdoDOUsePIOnlyOne_Y" runat="server" GroupName="DOUsePIOnlyOne" Text="是" />
                <asp:RadioButton ID="rdoDOUsePIUpdateStatus_N" runat="server" GroupName="DOUsePIUpdateStatus" Text="否" />
                <asp:RadioButton ID="rdoDOUsePIUpdateStatus_Y" runat="server" GroupName="DOUsePIUpdateStatus" Text="是" />
                <asp:RadioButton ID="rdoDOUseStockQty_N" runat="server" GroupName="DOUseStockQty" Text="否" />
                <asp:RadioButton ID="rdoDOUseStockQty_Y" runat="server" GroupName="DOUseStockQty" Text="是" />
                <asp:RadioButton ID="rdoDYOnlyHeadN" runat="server" GroupName="DYOnlyHead" Text="否" />
                <asp:RadioButton ID="rdoDYOnlyHeadY" runat="server" GroupName="DYOnlyHead" Text="是" />
                <asp:RadioButton ID="rdoDYqtyN" runat="server" GroupName="DYqty" Text="否" />
                <asp:RadioButton ID="rdoDYqtyY" runat="server" GroupName="DYqty" Text="是" />
                <asp:RadioButton ID="rdoDcmBranchModeN" runat="server" GroupName="DcmBranchMode" Text="否" />
                <asp:RadioButton ID="rdoDcmBranchModeWareHouse" runat="server" GroupName="DcmBranchMode" Text="WareHouse" />
                <asp:RadioButton ID="rdoDcmBranchModeY" runat="server" GroupName="DcmBranchMode" Text="是" />
                <asp:RadioButton ID="rdoDcmFastInN" runat="server" GroupName="DcmFastIn" Text="否" AutoPostBack="true" OnCheckedChanged="rdoDcmFastIn_CheckedChanged" />
                <asp:RadioButton ID="rdoDcmFastInY" runat="server" GroupName="DcmFastIn" Text="是" AutoPostBack="true" OnCheckedChanged="rdoDcmFastIn_CheckedChanged" />
                <asp:RadioButton ID="rdoDcmInOutN" runat="server" GroupName="DcmInOut" Text="否" />
                <asp:RadioButton ID="rdoDcmInOutY" runat="server" GroupName="DcmInOut" Text="是" />
                <asp:RadioButton ID="rdoDeliveryOnlyAreaBranchN" runat="server" GroupName="DeliveryOnlyAreaBranch" Text="否" AutoPostBack="true" OnCheckedChanged="DeliveryOnlyAreaBranch_CheckedChanged" />
                <asp:RadioButton ID="rdoDeliveryOnlyAreaBranchY" runat="server" GroupName="DeliveryOnlyAreaBranch" Text="是" AutoPostBack="true" OnCheckedChanged="DeliveryOnlyAreaBranch_CheckedChanged" />
                <asp:RadioButton ID="rdoDoCheckN" runat="server" GroupName="DoCheck" Text="否" />
                <asp:RadioButton ID="rdoDoCheckY" runat="server" GroupName="DoCheck" Text="是" AutoPostBack="true" OnCheckedChanged="rdoDoCheckY_CheckedChanged" />
                <asp:RadioButton ID="rdoDySheetOneN" runat="server" GroupName="DySheetOne" Text="否" />
                <asp:RadioButton ID="rdoDySheetOneY" runat="server" GroupName="DySheetOne" Text="是" />
                <asp:RadioButton ID="rdoExchange1N" runat="server" GroupName="Exchange1" Text="否" />
                <asp:RadioButton ID="rdoExchange1Y" runat="server" GroupName="Exchange1" Text="是" />
                <asp:RadioButton ID="rdoExchange2N" runat="server" GroupName="Exchange2" Text="否" />
                <asp:RadioButton ID="rdoExchange2Y" runat="server" GroupName="Exchange2" Text="是" />
                <asp:RadioButton ID="rdoExchangeAreaN" runat="server" GroupName="ExchangeArea" Text="否" />
                <asp:RadioButton ID="rdoExchangeAreaY" runat="server" GroupName="ExchangeArea" Text="是" />
                <asp:RadioButton ID="rdoExchangeBrachN" runat="server" GroupName="ExchangeBrach" Text="否" />
                <asp:RadioButton ID="rdoExchangeBrachY" runat="server" GroupName="ExchangeBrach" Text="是" />
                <asp:RadioButton ID="rdoExchangeOneN" runat="server" GroupName="ExchangeOne" Text="否" AutoPostBack="true" OnCheckedChanged="rdoExchangeOneN_CheckedChanged" />
                <asp:RadioButton ID="rdoExchangeOneY" runat="server" GroupName="ExchangeOne" Text="是" AutoPostBack="true" OnCheckedChanged="rdoExchangeOneY_CheckedChanged" />
                <asp:RadioButton ID="rdoMyStockDisplayN" runat="server" GroupName="MyStockDisplay" Text="否" />
                <asp:RadioButton ID="rdoMyStockDisplayY" runat="server" GroupName="MyStockDisplay" Text="是" />
                <asp:RadioButton ID="rdoNoPriceWarmingN" runat="server" GroupName="NoPriceWarming" Text="否" />
                <asp:RadioButton ID="rdoNoPriceWarmingY" runat="server" GroupName="NoPriceWarming" Text="是" />
                <asp:RadioButton ID="rdoNotAllowStopBuyingItemN" runat="server" GroupName="NotAllowStopBuyingItem" Text="否" />
                <asp:RadioButton ID="rdoNotAllowStopBuyingItemY" runat="server" GroupName="NotAllowStopBuyingItem" Text="是" />
                <asp:RadioButton ID="rdoOtherStockDisplayN" runat="server" GroupName="OtherStockDisplay" Text="否" />
                <asp:RadioButton ID="rdoOtherStockDisplayY" runat="server" GroupName="OtherStockDisplay" Text="是" />
                <asp:RadioButton ID="rdoPriceOutCostPirceN" runat="server" GroupName="PriceOutCostPirce" Text="否" />
                <asp:RadioButton ID="rdoPriceOutCostPirceY" runat="server" GroupName="PriceOutCostPirce" Text="是" />
                <asp:RadioButton ID="rdoSaleToTryByHQN" runat="server" GroupName="SaleToTryByHQ" Text="否" />
                <asp:RadioButton ID="rdoSaleToTryByHQY" runat="server" GroupName="SaleToTryByHQ" Text="是" />
                <asp:RadioButton ID="rdoStockageBoundIN_N" runat="server" GroupName="StockageBoundIN" Text="否" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rdoStockageBoundIN_Y" runat="server" GroupName="StockageBoundIN" Text="是" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rdoStockageBoundIN_Y1" runat="server" GroupName="StockageBoundIN" Text="Y1" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rdoStockageBoundIN_Y2" runat="server" GroupName="StockageBoundIN" Text="Y2" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundIn_CheckedChanged" />
                <asp:RadioButton ID="rdoStockageBoundOut_N" runat="server" GroupName="StockageBoundOut" Text="否" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundOut_CheckedChanged" />
                <asp:RadioButton ID="rdoStockageBoundOut_Y" runat="server" GroupName="StockageBoundOut" Text="是" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundOut_CheckedChanged" />
                <asp:RadioButton ID="rdoStockageBoundOut_Y1" runat="server" GroupName="StockageBoundOut" Text="Y1" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundOut_CheckedChanged" />
                <asp:RadioButton ID="rdoStockageBoundOut_Y2" runat="server" GroupName="StockageBoundOut" Text="Y2" AutoPostBack="true" OnCheckedChanged="rdoStockageBoundOut_CheckedChanged" />
                <asp:RadioButton ID="rdoTranInBySheetN" runat="server" GroupName="TranInBySheet" Text="否" AutoPostBack="true" OnCheckedChanged="rdoTranInBySheet_CheckedChanged" />
                <asp:RadioButton ID="rdoTranInBySheetY" runat="server" GroupName="TranInBySheet" Text="是" AutoPostBack="true" OnCheckedChanged="rdoTranInBySheet_CheckedChanged" />
                <asp:RadioButton ID="rdoTranOutBySheetN" runat="server" GroupName="TranOutBySheet" Text="否" AutoPostBack="true" OnCheckedChanged="rdoTranOutBySheet_CheckedChanged" />
                <asp:RadioButton ID="rdoTranOutBySheetY" runat="server" GroupName="TranOutBySheet" Text="是" AutoPostBack="true" OnCheckedChanged="rdoTranOutBySheet_CheckedChanged" />
                <asp:TextBox ID="txtDYSheetDate" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
                <table>
                    <tr id="trExchangeBranchOnce" runat="server"><td id="tdExchangeBranchOnce" runat="server">门店间调拨只能调出一次：</td><td><asp:RadioButton ID="rdoExchangeBranchOnceY" runat="server" GroupName="ExchangeBranchOnce" Text="是" /></td><td><asp:RadioButton ID="rdoExchangeBranchOnceN" runat="server" GroupName="ExchangeBranchOnce" Text="否" /></td></tr>
                    <tr id="trDeliveryOnlyAreaBranchMore" runat="server"><td><asp:CheckBox ID="cbxDY" runat="server" /></td><td><asp:CheckBox ID="cbxDO" runat="server" /></td><td><asp:CheckBox ID="cbxAP" runat="server" /></td></tr>
                    <tr id="trDeliveryOnlyAreaBranchExcept" runat="server"><td><asp:CheckBox ID="cbxExcept" runat="server" /></td></tr>
                </table>
        </div>
    </form>
</body>
</html>
