<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_SaleSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>前台销售设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divQuery">
                <asp:RadioButton ID="rdoSpePriceSingleY" runat="server" GroupName="SpePriceSingle" Text="是" />
                <asp:RadioButton ID="rdoSpePriceSingleN" runat="server" GroupName="SpePriceSingle" Text="否" />
                <asp:RadioButton ID="rdoSpePriceAllY" runat="server" GroupName="SpePriceAll" Text="是" />
                <asp:RadioButton ID="rdoSpePriceAllN" runat="server" GroupName="SpePriceAll" Text="否" />
                <asp:RadioButton ID="rdoSingleSpePriceY" runat="server" GroupName="SingleSpePrice" Text="是" />
                <asp:RadioButton ID="rdoSingleSpePriceN" runat="server" GroupName="SingleSpePrice" Text="否" />
                <asp:RadioButton ID="rdoPriceNewAllY" runat="server" GroupName="PriceNewAll" Text="是" />
                <asp:RadioButton ID="rdoPriceNewAllN" runat="server" GroupName="PriceNewAll" Text="否" />
                <asp:RadioButton ID="rdoDisNewAllY" runat="server" GroupName="DisNewAll" Text="是" />
                <asp:RadioButton ID="rdoDisNewAllN" runat="server" GroupName="DisNewAll" Text="否" />
                <asp:RadioButton ID="rdoAllPrcAlowMinY" runat="server" GroupName="AllPrcAlowMin" Text="是" />
                <asp:RadioButton ID="rdoAllPrcAlowMinN" runat="server" GroupName="AllPrcAlowMin" Text="否" />
                <asp:RadioButton ID="rdoVipDctItemY" runat="server" GroupName="VipDctItem" Text="是" />
                <asp:RadioButton ID="rdoVipDctItemN" runat="server" GroupName="VipDctItem" Text="否" />
                <asp:RadioButton ID="rdoSingleAmtReduceY" runat="server" GroupName="SingleAmtReduce" Text="是" />
                <asp:RadioButton ID="rdoSingleAmtReduceN" runat="server" GroupName="SingleAmtReduce" Text="否" />
                <asp:RadioButton ID="rdoAllAmtReduceY" runat="server" GroupName="AllAmtReduce" Text="是" />
                <asp:RadioButton ID="rdoAllAmtReduceN" runat="server" GroupName="AllAmtReduce" Text="否" />
                <asp:RadioButton ID="rdoDisOnSourcePrcY" runat="server" GroupName="DisOnSourcePrc" Text="是" />
                <asp:RadioButton ID="rdoDisOnSourcePrcN" runat="server" GroupName="DisOnSourcePrc" Text="否" />
                <asp:RadioButton ID="rdoFullAmtOnSourceY" runat="server" GroupName="FullAmtOnSource" Text="是" />
                <asp:RadioButton ID="rdoFullAmtOnSourceN" runat="server" GroupName="FullAmtOnSource" Text="否" />
                <asp:RadioButton ID="rdoSpePriceJoinFullY" runat="server" GroupName="SpePriceJoinFull" Text="是" />
                <asp:RadioButton ID="rdoSpePriceJoinFullN" runat="server" GroupName="SpePriceJoinFull" Text="否" />
                <asp:RadioButton ID="rdoSaleJszY" runat="server" GroupName="SaleJsz" Text="是" />
                <asp:RadioButton ID="rdoSaleJszN" runat="server" GroupName="SaleJsz" Text="否" />
                <asp:RadioButton ID="radYCTJY" runat="server" GroupName="radYCTJ" Text="是" />
                <asp:RadioButton ID="radYCTJN" runat="server" GroupName="radYCTJ" Text="否" />
                <asp:RadioButton ID="radSelectMoreCXY" runat="server" GroupName="radSelectMoreCX" Text="是" />
                <asp:RadioButton ID="radSelectMoreCXN" runat="server" GroupName="radSelectMoreCX" Text="否" />
                <asp:RadioButton ID="radPromotionOddOnSaleOn" runat="server" GroupName="radPromotionOddOnSaleOn" Text="" />
                <asp:RadioButton ID="radPromotionOddOnSaleOff" runat="server" GroupName="radPromotionOddOnSaleOff" Text="" />
                <asp:RadioButton ID="radSendGWQeffectY" runat="server" GroupName="radSendGWQeffect" Text="是" />
                <asp:RadioButton ID="radSendGWQeffectN" runat="server" GroupName="radSendGWQeffect" Text="否" />
                <asp:RadioButton ID="rdoCheckPlusLimitY" runat="server" GroupName="CheckPlusLimit" Text="是" />
                <asp:RadioButton ID="rdoCheckPlusLimitN" runat="server" GroupName="CheckPlusLimit" Text="否" />
                <asp:RadioButton ID="rdoPosCalQtyY" runat="server" GroupName="PosCalQty" Text="是" />
                <asp:RadioButton ID="rdoPosCalQtyN" runat="server" GroupName="PosCalQty" Text="否" />
                <asp:RadioButton ID="radPosSaleNoAccY" runat="server" GroupName="radPosSaleNoAcc" Text="是" />
                <asp:RadioButton ID="radPosSaleNoAccN" runat="server" GroupName="radPosSaleNoAcc" Text="否" />
                <asp:RadioButton ID="radVipAccPayFlagY" runat="server" GroupName="radVipAccPayFlag" Text="是" />
                <asp:RadioButton ID="radVipAccPayFlagN" runat="server" GroupName="radVipAccPayFlag" Text="否" />
                <asp:RadioButton ID="radCertAccPayFlagY" runat="server" GroupName="radCertAccPayFlag" Text="是" />
                <asp:RadioButton ID="radCertAccPayFlagN" runat="server" GroupName="radCertAccPayFlag" Text="否" />
                <asp:RadioButton ID="radPromotionNoAccY" runat="server" GroupName="radPromotionNoAcc" Text="是" />
                <asp:RadioButton ID="radPromotionNoAccN" runat="server" GroupName="radPromotionNoAcc" Text="否" />
                <asp:RadioButton ID="rdoScorePayRetY" runat="server" GroupName="ScorePayRet" Text="是" />
                <asp:RadioButton ID="rdoScorePayRetN" runat="server" GroupName="ScorePayRet" Text="否" />
                <asp:RadioButton ID="rdoCjAccKeyY" runat="server" GroupName="CjAccKey" Text="是" />
                <asp:RadioButton ID="rdoCjAccKeyN" runat="server" GroupName="CjAccKey" Text="否" />
                <asp:DropDownList ID="ddlMoneyType" runat="server"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1.0" Text="1.0" /><asp:ListItem Value="0.1" Text="0.1" /><asp:ListItem Value="0.5" Text="0.5" /><asp:ListItem Value="0.05" Text="0.05" /><asp:ListItem Value="0.9" Text="0.9" /></asp:DropDownList>
                <asp:RadioButton ID="rdoStoteTipY" runat="server" GroupName="StoteTip" Text="是" />
                <asp:RadioButton ID="rdoStoteTipN" runat="server" GroupName="StoteTip" Text="否" />
                <asp:RadioButton ID="rdoStoteSaleY" runat="server" GroupName="StoteSale" Text="是" AutoPostBack="true" OnCheckedChanged="rdoStoteSale_Y_CheckedChanged" />
                <asp:RadioButton ID="rdoStoteSaleN" runat="server" GroupName="StoteSale" Text="否" AutoPostBack="true" OnCheckedChanged="rdoStoteSale_N_CheckedChanged" />
                <asp:CheckBox ID="cbStandardItems" runat="server" />
                <asp:CheckBox ID="cbBatchItems" runat="server" />
                <asp:RadioButton ID="rdoPriceZeroY" runat="server" GroupName="PriceZero" Text="是" />
                <asp:RadioButton ID="rdoPriceZeroN" runat="server" GroupName="PriceZero" Text="否" />
                <asp:RadioButton ID="rdoRetPrcAlertY" runat="server" GroupName="RetPrcAlert" Text="是" />
                <asp:RadioButton ID="rdoRetPrcAlertN" runat="server" GroupName="RetPrcAlert" Text="否" />
                <asp:RadioButton ID="rdoSaleManInputY" runat="server" GroupName="SaleManInput" Text="是" />
                <asp:RadioButton ID="rdoSaleManInputN" runat="server" GroupName="SaleManInput" Text="否" />
                <asp:RadioButton ID="rdoTendSaleManInputY" runat="server" GroupName="TendSaleManInput" Text="是" />
                <asp:RadioButton ID="rdoTendSaleManInputN" runat="server" GroupName="TendSaleManInput" Text="否" />
                <asp:RadioButton ID="rdoWOrderPromoteSaleIdY" runat="server" GroupName="WOrderPromoteSaleId" Text="是" />
                <asp:RadioButton ID="rdoWOrderPromoteSaleIdN" runat="server" GroupName="WOrderPromoteSaleId" Text="否" />
                <asp:RadioButton ID="rdoWOrderSaleManInputY" runat="server" GroupName="WOrderSaleManInput" Text="是" />
                <asp:RadioButton ID="rdoWOrderSaleManInputN" runat="server" GroupName="WOrderSaleManInput" Text="否" />
                <asp:RadioButton ID="rdoWXNotAllBranchY" runat="server" GroupName="WXNotAllBranch" Text="是" />
                <asp:RadioButton ID="rdoWXNotAllBranchN" runat="server" GroupName="WXNotAllBranch" Text="否" />
                <asp:RadioButton ID="rdoQuickSheetY" runat="server" GroupName="QuickSheet" Text="是" />
                <asp:RadioButton ID="rdoQuickSheetN" runat="server" GroupName="QuickSheet" Text="否" />
                <asp:RadioButton ID="rdoMoreSaleManY" runat="server" GroupName="MoreSaleMan" Text="是" />
                <asp:RadioButton ID="rdoMoreSaleManN" runat="server" GroupName="MoreSaleMan" Text="否" />
                <asp:RadioButton ID="rdoExitSheetY" runat="server" GroupName="ExitSheet" Text="是" />
                <asp:RadioButton ID="rdoExitSheetN" runat="server" GroupName="ExitSheet" Text="否" />
                <asp:RadioButton ID="rdoAllExitY" runat="server" GroupName="AllExit" Text="是" />
                <asp:RadioButton ID="rdoAllExitN" runat="server" GroupName="AllExit" Text="否" />
                <asp:RadioButton ID="rdoExitOnlyY" runat="server" GroupName="ExitOnly" Text="是" />
                <asp:RadioButton ID="rdoExitOnlyN" runat="server" GroupName="ExitOnly" Text="否" />
                <asp:RadioButton ID="rdoSaleManStopY" runat="server" GroupName="SaleManStop" Text="是" />
                <asp:RadioButton ID="rdoSaleManStopN" runat="server" GroupName="SaleManStop" Text="否" />
                <asp:RadioButton ID="rdoReturnWashY" runat="server" GroupName="ReturnWash" Text="是" />
                <asp:RadioButton ID="rdoReturnWashN" runat="server" GroupName="ReturnWash" Text="否" />
                <asp:RadioButton ID="rdoBackitemCrossY" runat="server" GroupName="BackitemCross" Text="是" />
                <asp:RadioButton ID="rdoBackitemCrossN" runat="server" GroupName="BackitemCross" Text="否" />
                <asp:RadioButton ID="rdorRecAcctimeY" runat="server" GroupName="rRecAcctime" Text="是" AutoPostBack="true" OnCheckedChanged="RecAcctime_CheckedChanged" />
                <asp:RadioButton ID="rdorRecAcctimeN" runat="server" GroupName="rRecAcctime" Text="否" AutoPostBack="true" OnCheckedChanged="RecAcctime_CheckedChanged" />
                <asp:RadioButton ID="rdoDZPrintY" runat="server" GroupName="DZPrint" Text="是" />
                <asp:RadioButton ID="rdoDZPrintN" runat="server" GroupName="DZPrint" Text="否" />
                <asp:RadioButton ID="rdoAccontTimeY" runat="server" GroupName="AccontTime" Text="是" />
                <asp:RadioButton ID="rdoAccontTimeN" runat="server" GroupName="AccontTime" Text="否" />
                <asp:RadioButton ID="rdoPOSCashierBillY" runat="server" GroupName="POSCashierBill" Text="是" />
                <asp:RadioButton ID="rdoPOSCashierBillN" runat="server" GroupName="POSCashierBill" Text="否" />
                <asp:CheckBox ID="cbCashierBillRMB" runat="server" />
                <asp:RadioButton ID="rdoRmbPayAllY" runat="server" GroupName="RmbPayAll" Text="是" />
                <asp:RadioButton ID="rdoRmbPayAllN" runat="server" GroupName="RmbPayAll" Text="否" />
                <asp:RadioButton ID="rdoTotRollBackY" runat="server" GroupName="TotRollBack" Text="是" />
                <asp:RadioButton ID="rdoTotRollBackN" runat="server" GroupName="TotRollBack" Text="否" />
                <asp:RadioButton ID="rdoVipNoInputY" runat="server" GroupName="VipNoInput" Text="是" />
                <asp:RadioButton ID="rdoVipNoInputN" runat="server" GroupName="VipNoInput" Text="否" />
                <asp:RadioButton ID="rdoSaleVipNoInputY" runat="server" GroupName="SaleVipNoInput" Text="是" AutoPostBack="true" OnCheckedChanged="SaleVipNoInput_CheckedChanged" />
                <asp:RadioButton ID="rdoSaleVipNoInputN" runat="server" GroupName="SaleVipNoInput" Text="否" AutoPostBack="true" OnCheckedChanged="SaleVipNoInput_CheckedChanged" />
                <asp:CheckBox ID="ckbSaleVipAutoJalviNo" runat="server" AutoPostBack="true" OnCheckedChanged="SaleVipAutoJalviNo_CheckedChanged" />
                <asp:CheckBox ID="ckbSaleVipAutoKZ" runat="server" AutoPostBack="true" OnCheckedChanged="SaleVipAutoKZ_CheckedChanged" />
                <asp:RadioButton ID="rdoVipNoY" runat="server" GroupName="VipNo" Text="是" />
                <asp:RadioButton ID="rdoVipNoN" runat="server" GroupName="VipNo" Text="否" />
                <asp:RadioButton ID="rdoChuzhiNoY" runat="server" GroupName="ChuzhiNo" Text="是" />
                <asp:RadioButton ID="rdoChuzhiNoN" runat="server" GroupName="ChuzhiNo" Text="否" />
                <asp:RadioButton ID="rdoVipMsgGZY" runat="server" GroupName="VipMsgGZ" Text="是" />
                <asp:RadioButton ID="rdoVipMsgGZN" runat="server" GroupName="VipMsgGZ" Text="否" />
                <asp:RadioButton ID="rdoVipJZFirstY" runat="server" GroupName="VipJZFirst" Text="是" />
                <asp:RadioButton ID="rdoVipJZFirstN" runat="server" GroupName="VipJZFirst" Text="否" />
                <asp:RadioButton ID="rdoIsLikeY" runat="server" GroupName="IsLike" Text="是" />
                <asp:RadioButton ID="rdoIsLikeN" runat="server" GroupName="IsLike" Text="否" />
                <asp:CheckBox ID="chkCardID" runat="server" />
                <asp:CheckBox ID="chkCardNo" runat="server" />
                <asp:CheckBox ID="chkMobile" runat="server" />
                <asp:CheckBox ID="chkTel" runat="server" />
                <asp:CheckBox ID="chkVipName" runat="server" />
                <asp:CheckBox ID="chkVipZJM" runat="server" />
                <asp:CheckBox ID="chkCard_Id" runat="server" />
                <asp:TextBox ID="txtnum1" runat="server" />
                <asp:CheckBox ID="chkVip_Name" runat="server" />
                <asp:TextBox ID="txtnum2" runat="server" />
                <asp:CheckBox ID="chkLevel" runat="server" />
                <asp:TextBox ID="txtnum3" runat="server" />
                <asp:CheckBox ID="chkPhone" runat="server" />
                <asp:TextBox ID="txtnum4" runat="server" />
                <asp:CheckBox ID="chkBirthday" runat="server" />
                <asp:TextBox ID="txtnum5" runat="server" />
                <asp:CheckBox ID="chkScore" runat="server" />
                <asp:TextBox ID="txtnum6" runat="server" />
                <asp:CheckBox ID="chkUsedate" runat="server" />
                <asp:TextBox ID="txtnum7" runat="server" />
                <asp:CheckBox ID="chkMemo" runat="server" />
                <asp:TextBox ID="txtnum8" runat="server" />
                <asp:CheckBox ID="chkBranch_No" runat="server" />
                <asp:TextBox ID="txtnum9" runat="server" />
                <asp:CheckBox ID="chkSaleMan" runat="server" />
                <asp:TextBox ID="txtnum10" runat="server" />
                <asp:RadioButton ID="rdoVipSavSameY" runat="server" GroupName="VipSavSame" Text="是" />
                <asp:RadioButton ID="rdoVipSavSameN" runat="server" GroupName="VipSavSame" Text="否" />
                <asp:RadioButton ID="rdoPosChgSavY" runat="server" GroupName="PosChgSav" Text="是" />
                <asp:RadioButton ID="rdoPosChgSavN" runat="server" GroupName="PosChgSav" Text="否" />
                <asp:RadioButton ID="rdoShpPayChgN" runat="server" GroupName="ShpPayChg" Text="否" />
                <asp:RadioButton ID="rdoShpPayChgY" runat="server" GroupName="ShpPayChg" Text="是" />
                <asp:RadioButton ID="rdoCheckShpY" runat="server" GroupName="CheckShp" Text="是" />
                <asp:RadioButton ID="rdoCheckShpN" runat="server" GroupName="CheckShp" Text="否" />
                <asp:RadioButton ID="rdoReturnGiftCertY" runat="server" GroupName="ReturnGiftCert" Text="是" />
                <asp:RadioButton ID="rdoReturnGiftCertN" runat="server" GroupName="ReturnGiftCert" Text="否" />
                <asp:RadioButton ID="rdosPosApproveY" runat="server" GroupName="sPosApprove" Text="是" />
                <asp:RadioButton ID="rdosPosApproveN" runat="server" GroupName="sPosApprove" Text="否" />
                <asp:RadioButton ID="rdReturnBySheetY" runat="server" GroupName="rdReturnBySheet" Text="是" />
                <asp:RadioButton ID="rdReturnBySheetN" runat="server" GroupName="rdReturnBySheet" Text="否" />
                <asp:RadioButton ID="rdosZJMY" runat="server" GroupName="sZJM" Text="是" />
                <asp:RadioButton ID="rdosZJMN" runat="server" GroupName="sZJM" Text="否" />
                <asp:RadioButton ID="rdoSetUserPopCouponWhenPay_Y" runat="server" GroupName="SetUserPopCouponWhenPay" Text="是" AutoPostBack="true" OnCheckedChanged="rdoSetUserPopCouponWhenPay_CheckedChanged" />
                <asp:RadioButton ID="rdoSetUserPopCouponWhenPay_N" runat="server" GroupName="SetUserPopCouponWhenPay" Text="否" AutoPostBack="true" OnCheckedChanged="rdoSetUserPopCouponWhenPay_CheckedChanged" />
                <asp:RadioButton ID="rdoSetUserPopCouponWhenPayTip_Y" runat="server" GroupName="SetUserPopCouponWhenPayTip" Text="是" />
                <asp:RadioButton ID="rdoSetUserPopCouponWhenPayTip_N" runat="server" GroupName="SetUserPopCouponWhenPayTip" Text="否" />
                <asp:RadioButton ID="rdoSetUserPopSavPayWhenPay_Y" runat="server" GroupName="SetUserPopSavPayWhenPay" Text="是" AutoPostBack="true" OnCheckedChanged="rdoSetUserPopSavPayWhenPay_CheckedChanged" />
                <asp:RadioButton ID="rdoSetUserPopSavPayWhenPay_N" runat="server" GroupName="SetUserPopSavPayWhenPay" Text="否" AutoPostBack="true" OnCheckedChanged="rdoSetUserPopSavPayWhenPay_CheckedChanged" />
                <asp:RadioButton ID="rdoSetUserPopSavPayWhenPayTip_Y" runat="server" GroupName="SetUserPopSavPayWhenPayTip" Text="是" />
                <asp:RadioButton ID="rdoSetUserPopSavPayWhenPayTip_N" runat="server" GroupName="SetUserPopSavPayWhenPayTip" Text="否" />
                <asp:RadioButton ID="rdoTotAutoUseSavCard_Y" runat="server" GroupName="TotAutoUseSavCard" Text="是" />
                <asp:RadioButton ID="rdoTotAutoUseSavCard_N" runat="server" GroupName="TotAutoUseSavCard" Text="否" />
                <asp:RadioButton ID="rdoAutoCardY" runat="server" GroupName="AutoCard" Text="是" />
                <asp:RadioButton ID="rdoAutoCardN" runat="server" GroupName="AutoCard" Text="否" />
                <asp:RadioButton ID="rdoSaleKeyY" runat="server" GroupName="SaleKey" Text="是" />
                <asp:RadioButton ID="rdoSaleKeyN" runat="server" GroupName="SaleKey" Text="否" />
                <asp:RadioButton ID="rdoScalQtyModifyY" runat="server" GroupName="ScalQtyModify" Text="是" />
                <asp:RadioButton ID="rdoScalQtyModifyN" runat="server" GroupName="ScalQtyModify" Text="否" />
                <asp:RadioButton ID="rdoVipPosSalemanY" runat="server" GroupName="VipPosSaleman" Text="是" />
                <asp:RadioButton ID="rdoVipPosSalemanN" runat="server" GroupName="VipPosSaleman" Text="否" />
                <asp:RadioButton ID="rdoVipBindSaleManY" runat="server" GroupName="VipBindSaleMan" Text="是" />
                <asp:RadioButton ID="rdoVipBindSaleManN" runat="server" GroupName="VipBindSaleMan" Text="否" />
                <asp:RadioButton ID="rdoSavPaySavReturnY" runat="server" GroupName="SavPaySavReturn" Text="是" AutoPostBack="true" OnCheckedChanged="rdoSavPaySavReturnY_CheckedChanged" />
                <asp:RadioButton ID="rdoSavPaySavReturnN" runat="server" GroupName="SavPaySavReturn" Text="否" AutoPostBack="true" OnCheckedChanged="rdoSavPaySavReturnN_CheckedChanged" />
                <asp:CheckBox ID="chkNoMsg" runat="server" />
                <asp:RadioButton ID="rdoReturnAmtTips_Y" runat="server" GroupName="ReturnAmtTips" Text="是" />
                <asp:RadioButton ID="rdoReturnAmtTips_N" runat="server" GroupName="ReturnAmtTips" Text="否" />
                <asp:RadioButton ID="rhoOblyVIPUseJCY" runat="server" GroupName="rhoOblyVIPUseJC" Text="是" />
                <asp:RadioButton ID="rhoOblyVIPUseJCN" runat="server" GroupName="rhoOblyVIPUseJC" Text="否" />
                <asp:RadioButton ID="rhoOnlyBranchUseJCY" runat="server" GroupName="rhoOnlyBranchUseJC" Text="是" />
                <asp:RadioButton ID="rhoOnlyBranchUseJCN" runat="server" GroupName="rhoOnlyBranchUseJC" Text="否" />
                <asp:TextBox ID="JCLimitDays" runat="server" />
                <asp:RadioButton ID="rdoDetainGoodsY" runat="server" GroupName="DetainGoods" Text="是" />
                <asp:RadioButton ID="rdoDetainGoodsN" runat="server" GroupName="DetainGoods" Text="否" />
                <asp:RadioButton ID="rdoJCNoPointY" runat="server" GroupName="JCNoPoint" Text="是" />
                <asp:RadioButton ID="rdoJCNoPointN" runat="server" GroupName="JCNoPoint" Text="否" />
                <asp:RadioButton ID="rdoYFHYQKY" runat="server" GroupName="YFHYQK" Text="是" />
                <asp:RadioButton ID="rdoYFHYQKN" runat="server" GroupName="YFHYQK" Text="否" />
                <asp:RadioButton ID="rdoBBSRQKY" runat="server" GroupName="BBSRQK" Text="是" />
                <asp:RadioButton ID="rdoBBSRQKN" runat="server" GroupName="BBSRQK" Text="否" />
                <asp:TextBox ID="txtYCQTXSJ" runat="server" />
                <asp:RadioButton ID="rdoCustOrderSavPayReturnSavY" runat="server" GroupName="CustOrderSavPayReturnSav" Text="是" />
                <asp:RadioButton ID="rdoCustOrderSavPayReturnSavN" runat="server" GroupName="CustOrderSavPayReturnSav" Text="否" />
                <asp:RadioButton ID="rdoDJQServalUseY" runat="server" GroupName="DJQServalUse" Text="是" />
                <asp:RadioButton ID="rdoDJQServalUseN" runat="server" GroupName="DJQServalUse" Text="否" />
                <asp:RadioButton ID="rdoCKSQY" runat="server" GroupName="CKSQ" Text="是" />
                <asp:RadioButton ID="rdoCKSQN" runat="server" GroupName="CKSQ" Text="否" />
                <asp:TextBox ID="txtPosChgAmt" runat="server" />
                <asp:Label ID="lbPosChgNoLimitAmt" runat="server" />
                <asp:RadioButton ID="rdoPosVipScanCodeY" runat="server" GroupName="PosVipScanCode" Text="是" />
                <asp:RadioButton ID="rdoPosVipScanCodeN" runat="server" GroupName="PosVipScanCode" Text="否" />
                <asp:RadioButton ID="rdoPromptOfInsufficientBalY" runat="server" GroupName="PromptOfInsufficientBal" Text="是" />
                <asp:RadioButton ID="rdoPromptOfInsufficientBalN" runat="server" GroupName="PromptOfInsufficientBal" Text="否" />
                <asp:RadioButton ID="rdOnlyMembersDebtsY" runat="server" GroupName="rdOnlyMembersDebts" Text="是" />
                <asp:RadioButton ID="rdOnlyMembersDebtsN" runat="server" GroupName="rdOnlyMembersDebts" Text="否" />
                <asp:RadioButton ID="rdNoJCEnterY" runat="server" GroupName="rdNoJCEnter" Text="是" />
                <asp:RadioButton ID="rdNoJCEnterN" runat="server" GroupName="rdNoJCEnter" Text="否" />
                <asp:RadioButton ID="rdJCTechEnterY" runat="server" GroupName="rdJCTechEnter" Text="是" />
                <asp:RadioButton ID="rdJCTechEnterN" runat="server" GroupName="rdJCTechEnter" Text="否" />
                <asp:RadioButton ID="rdOpenDrawerByPayWayY" runat="server" GroupName="rdOpenDrawerByPayWay" Text="是" />
                <asp:RadioButton ID="rdOpenDrawerByPayWayN" runat="server" GroupName="rdOpenDrawerByPayWay" Text="否" />
                <asp:RadioButton ID="rdPosCashierAllBranchUse_Y" runat="server" GroupName="rdPosCashierAllBranchUse" Text="是" AutoPostBack="true" OnCheckedChanged="rdPosCashierAllBranchUse_Y_CheckedChanged" />
                <asp:RadioButton ID="rdPosCashierAllBranchUse_N" runat="server" GroupName="rdPosCashierAllBranchUse" Text="否" AutoPostBack="true" OnCheckedChanged="rdPosCashierAllBranchUse_N_CheckedChanged" />
                <asp:CheckBox ID="chkIsHead" runat="server" />
                <asp:RadioButton ID="rdoQROpenApprove_Y" runat="server" GroupName="QROpenApprove" Text="是" />
                <asp:RadioButton ID="rdoQROpenApprove_N" runat="server" GroupName="QROpenApprove" Text="否" />
                <asp:RadioButton ID="rdoGWQSelect_Y" runat="server" GroupName="GWQSelect" Text="是" />
                <asp:RadioButton ID="rdoGWQSelect_N" runat="server" GroupName="GWQSelect" Text="否" />
                <asp:RadioButton ID="rdoDefaultAmount_Y" runat="server" GroupName="DefaultAmount" Text="是" />
                <asp:RadioButton ID="rdoDefaultAmount_N" runat="server" GroupName="DefaultAmount" Text="否" />
                <asp:RadioButton ID="rdoBankPayRequireCardNo_Y" runat="server" GroupName="BankPayRequireCardNo" Text="是" />
                <asp:RadioButton ID="rdoBankPayRequireCardNo_N" runat="server" GroupName="BankPayRequireCardNo" Text="否" />
                <asp:RadioButton ID="RadioSendBranchY" runat="server" GroupName="RadioSendBranch" Text="是" />
                <asp:RadioButton ID="RadioSendBranchN" runat="server" GroupName="RadioSendBranch" Text="否" />
                <asp:RadioButton ID="rdoOnlySearchLastOrder_Y" runat="server" GroupName="OnlySearchLastOrder" Text="是" />
                <asp:RadioButton ID="rdoOnlySearchLastOrder_N" runat="server" GroupName="OnlySearchLastOrder" Text="否" />
                <asp:RadioButton ID="rdoBanInputBatchSale_Y" runat="server" GroupName="BanInputBatchSale" Text="是" />
                <asp:RadioButton ID="rdoBanInputBatchSale_N" runat="server" GroupName="BanInputBatchSale" Text="否" />
                <asp:RadioButton ID="rdoRMBPayY" runat="server" GroupName="RMBPay" Text="是" />
                <asp:RadioButton ID="rdoRMBPayN" runat="server" GroupName="RMBPay" Text="否" />
                <asp:RadioButton ID="rdoPayCorrespond_Y" runat="server" GroupName="PayCorrespond" Text="是" AutoPostBack="true" OnCheckedChanged="rdoPayCorrespond_Y_CheckedChanged" />
                <asp:RadioButton ID="rdoPayCorrespond_N" runat="server" GroupName="PayCorrespond" Text="否" AutoPostBack="true" OnCheckedChanged="rdoPayCorrespond_N_CheckedChanged" />
                <asp:CheckBox ID="cbNoTipsUnVip" runat="server" />
                <asp:RadioButton ID="rdoNoUserGiftGroup_Y" runat="server" GroupName="NoUserGiftGroup" Text="是" />
                <asp:RadioButton ID="rdoNoUserGiftGroup_N" runat="server" GroupName="NoUserGiftGroup" Text="否" />
                <asp:RadioButton ID="rdoGiftOnlyUseOne_Y" runat="server" GroupName="GiftOnlyUseOne" Text="是" />
                <asp:RadioButton ID="rdoGiftOnlyUseOne_N" runat="server" GroupName="GiftOnlyUseOne" Text="否" />
                <asp:TextBox ID="TxtOnlineGfitNum" runat="server" />
                <asp:RadioButton ID="rdoToBeCancel_Y" runat="server" GroupName="ToBeCancel" Text="是" />
                <asp:RadioButton ID="rdoToBeCancel_N" runat="server" GroupName="ToBeCancel" Text="否" />
                <asp:RadioButton ID="rdoGiftQueryNoLimit_Y" runat="server" GroupName="GiftQueryNoLimit" Text="是" />
                <asp:RadioButton ID="rdoGiftQueryNoLimit_N" runat="server" GroupName="GiftQueryNoLimit" Text="否" />
                <asp:RadioButton ID="rdoVipSaleQueryAllY" runat="server" GroupName="VipSaleQueryAll" Text="是" />
                <asp:RadioButton ID="rdoVipSaleQueryAllN" runat="server" GroupName="VipSaleQueryAll" Text="否" />
                <asp:RadioButton ID="rdoAsyncTotY" runat="server" GroupName="AsyncTot" Text="是" />
                <asp:RadioButton ID="rdoAsyncTotN" runat="server" GroupName="AsyncTot" Text="否" />
                <asp:RadioButton ID="rdoCommonVipInputY" runat="server" GroupName="CommonVipInput" Text="是" />
                <asp:RadioButton ID="rdoCommonVipInputN" runat="server" GroupName="CommonVipInput" Text="否" />
                <asp:RadioButton ID="rdoReturnNotModSaleManY" runat="server" GroupName="ReturnNotModSaleMan" Text="是" />
                <asp:RadioButton ID="rdoReturnNotModSaleManN" runat="server" GroupName="ReturnNotModSaleMan" Text="否" />
                <asp:RadioButton ID="rdoFlowNoPrintNewTypeY" runat="server" GroupName="FlowNoPrintNewType" Text="是" />
                <asp:RadioButton ID="rdoFlowNoPrintNewTypeN" runat="server" GroupName="FlowNoPrintNewType" Text="否" />
                <asp:RadioButton ID="rdoPlusWelcomeTipsY" runat="server" GroupName="PlusWelcomeTips" Text="是" />
                <asp:RadioButton ID="rdoPlusWelcomeTipsN" runat="server" GroupName="PlusWelcomeTips" Text="否" />
                <asp:RadioButton ID="rdoPlusAuthenticationY" runat="server" GroupName="PlusAuthentication" Text="是" />
                <asp:RadioButton ID="rdoPlusAuthenticationN" runat="server" GroupName="PlusAuthentication" Text="否" />
                <asp:RadioButton ID="rdPosKZVipOffline_Y" runat="server" GroupName="rdPosKZVipOffline" Text="是" />
                <asp:RadioButton ID="rdPosKZVipOffline_N" runat="server" GroupName="rdPosKZVipOffline" Text="否" />
                <asp:RadioButton ID="rdPosKZVipStHid_Y" runat="server" GroupName="rdPosKZVipStHid" Text="是" />
                <asp:RadioButton ID="rdPosKZVipStHid_N" runat="server" GroupName="rdPosKZVipStHid" Text="否" />
                <asp:RadioButton ID="rdPosKZPlatform_Pro" runat="server" GroupName="rdPosKZPlatform_Pro" Text="" AutoPostBack="true" OnCheckedChanged="rdPosKZPlatform_Pro_CheckedChanged" />
                <asp:RadioButton ID="rdPosKZPlatform_Plat" runat="server" GroupName="rdPosKZPlatform_Plat" Text="" AutoPostBack="true" OnCheckedChanged="rdPosKZPlatform_Plat_CheckedChanged" />
                <asp:CheckBox ID="cbEnableSIXUNVIP" runat="server" />
                <asp:CheckBox ID="cbEnableKZYTH" runat="server" />
                <asp:TextBox ID="txtJKAmtDown" runat="server" />
                <asp:RadioButton ID="rdoJKAmtDownN" runat="server" GroupName="JKAmtDown" Text="否" />
                <asp:RadioButton ID="rdoJKAmtDownY" runat="server" GroupName="JKAmtDown" Text="是" />
                <asp:RadioButton ID="rdoJKAmtDownY1" runat="server" GroupName="JKAmtDown" Text="Y1" />
                <asp:TextBox ID="txtJKAmtUp" runat="server" />
                <asp:RadioButton ID="rdoJKAmtUpN" runat="server" GroupName="JKAmtUp" Text="否" />
                <asp:RadioButton ID="rdoJKAmtUpY" runat="server" GroupName="JKAmtUp" Text="是" />
                <asp:RadioButton ID="rdoJKAmtUpY1" runat="server" GroupName="JKAmtUp" Text="Y1" />
                <asp:RadioButton ID="rdoJKAmtFsY" runat="server" GroupName="JKAmtFs" Text="是" />
                <asp:RadioButton ID="rdoJKAmtFsN" runat="server" GroupName="JKAmtFs" Text="否" />
                <input type="radio" id="ChangSalePriceY" name="ChangSalePrice" runat="server" />
                <input type="radio" id="ChangSalePriceN" name="ChangSalePrice" runat="server" />
                <input type="radio" id="TakeGoodsY" name="TakeGoods" runat="server" />
                <input type="radio" id="TakeGoodsN" name="TakeGoods" runat="server" />
                <input type="text" id="txtServerName" runat="server" />
                <input type="text" id="txtServerPort" runat="server" />
                <input type="text" id="txtServerLoginName" runat="server" />
                <input type="text" id="txtServerLoginPassword" runat="server" />
                <input type="text" id="txtDbName" runat="server" />
                <asp:RadioButton ID="rdoAndroidPromY" runat="server" GroupName="AndroidProm" Text="是" AutoPostBack="true" OnCheckedChanged="rdoAndroidProm_CheckedChanged" />
                <asp:RadioButton ID="rdoAndroidPromN" runat="server" GroupName="AndroidProm" Text="否" AutoPostBack="true" OnCheckedChanged="rdoAndroidProm_CheckedChanged" />
                <asp:RadioButton ID="rdoAndroidPromPlanY" runat="server" GroupName="AndroidPromPlan" Text="是" />
                <asp:RadioButton ID="rdoAndroidPromPlanN" runat="server" GroupName="AndroidPromPlan" Text="否" />
                <asp:RadioButton ID="rdoAndroidDiscountInPromY" runat="server" GroupName="AndroidDiscountInProm" Text="是" />
                <asp:RadioButton ID="rdoAndroidDiscountInPromN" runat="server" GroupName="AndroidDiscountInProm" Text="否" />
                <asp:RadioButton ID="rdoAndroidOnlyOneInSameRangeY" runat="server" GroupName="AndroidOnlyOneInSameRange" Text="是" />
                <asp:RadioButton ID="rdoAndroidOnlyOneInSameRangeN" runat="server" GroupName="AndroidOnlyOneInSameRange" Text="否" />
                <asp:RadioButton ID="rdoAndroidModifyQtyWhenSendY" runat="server" GroupName="AndroidModifyQtyWhenSend" Text="是" />
                <asp:RadioButton ID="rdoAndroidModifyQtyWhenSendN" runat="server" GroupName="AndroidModifyQtyWhenSend" Text="否" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="Button2" runat="server" Text="Button2" />
                <table>
                    <tr id="tr2" runat="server"><td><asp:RadioButton ID="rdoDiscountByCuXiao_Y" runat="server" GroupName="DiscountByCuXiao" Text="是" /></td><td><asp:RadioButton ID="rdoDiscountByCuXiao_N" runat="server" GroupName="DiscountByCuXiao" Text="否" /></td></tr>
                    <tr id="JCLimitDaysShow" runat="server"><td><asp:RadioButton ID="rdoJCLimitDaysY" runat="server" GroupName="JCLimitDays" Text="是" AutoPostBack="true" OnCheckedChanged="rdoJCLimitDaysY_CheckedChanged" /></td><td><asp:RadioButton ID="rdoJCLimitDaysN" runat="server" GroupName="JCLimitDays" Text="否" AutoPostBack="true" OnCheckedChanged="rdoJCLimitDaysN_CheckedChanged" /></td></tr>
                    <tr id="trOutGoods" runat="server"><td><asp:RadioButton ID="rdoOutGoods_Y" runat="server" GroupName="OutGoods" Text="是" /></td><td><asp:RadioButton ID="rdoOutGoods_N" runat="server" GroupName="OutGoods" Text="否" /></td></tr>
                    <tr id="trCodeSearchLike" runat="server"><td><asp:RadioButton ID="rdoCodeSearchLike_Y" runat="server" GroupName="CodeSearchLike" Text="是" /></td><td><asp:RadioButton ID="rdoCodeSearchLike_N" runat="server" GroupName="CodeSearchLike" Text="否" /></td></tr>
                    <tr id="trAlertRMBPay" runat="server"><td><asp:RadioButton ID="rdoAlertRMBPay_Y" runat="server" GroupName="AlertRMBPay" Text="是" /></td><td><asp:RadioButton ID="rdoAlertRMBPay_N" runat="server" GroupName="AlertRMBPay" Text="否" /></td></tr>
                    <tr id="trQHCheckMode" runat="server"><td><asp:RadioButton ID="rdoQHCheckMode_Y" runat="server" GroupName="QHCheckMode" Text="是" /></td><td><asp:RadioButton ID="rdoQHCheckMode_N" runat="server" GroupName="QHCheckMode" Text="否" /></td></tr>
                    <tr id="trQHCheckModifyMobile" runat="server"><td><asp:RadioButton ID="rdoQHCheckModifyMobile_Y" runat="server" GroupName="QHCheckModifyMobile" Text="是" /></td><td><asp:RadioButton ID="rdoQHCheckModifyMobile_N" runat="server" GroupName="QHCheckModifyMobile" Text="否" /></td></tr>
                    <tr id="trAutomaticGetbill" runat="server"><td><asp:RadioButton ID="rdoAutomaticGetbill_Y" runat="server" GroupName="AutomaticGetbill" Text="是" /></td><td><asp:RadioButton ID="rdoAutomaticGetbill_N" runat="server" GroupName="AutomaticGetbill" Text="否" /></td></tr>
                </table>
        </div>
    </form>
</body>
</html>
