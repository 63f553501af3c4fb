<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_BasItemImput" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCPictureUpload" Src="~/Controls/UCPictureUpload.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table>
                <tr id="trProCode1" runat="server"><td></td></tr>
                <tr id="trProCode2" runat="server"><td></td></tr>
                <tr id="trProCode3" runat="server"><td></td></tr>
                <tr id="trProCode4" runat="server"><td></td></tr>
                <tr id="trProCode5" runat="server"><td></td></tr>
                <tr id="trProCode6" runat="server"><td></td></tr>
                <tr id="trProCode7" runat="server"><td></td></tr>
                <tr id="trProCode8" runat="server"><td></td></tr>
                <tr id="trProCode9" runat="server"><td></td></tr>
                <tr><td id="lbMeasureFlag" runat="server"></td></tr>
                </table>
                <asp:Panel ID="pnlData" runat="server" />
                <asp:Button ID="btn1ItemInfo" runat="server" />
                <asp:Button ID="btn1Attribute" runat="server" />
                <asp:Button ID="btn1PriceAttribute" runat="server" />
                <asp:Button ID="btn1ZdyAttribute" runat="server" />
                <asp:Button ID="btn1BranchPrice" runat="server" />
                <asp:Button ID="btn1AuxiliaryAttributes" runat="server" />
                <asp:Button ID="btn1Supcust" runat="server" />
                <asp:Button ID="btnCustomer" runat="server" />
                <asp:Button ID="btn1Picture" runat="server" />
                <asp:HiddenField ID="HLastID" runat="server" />
                <asp:HiddenField ID="HLastName" runat="server" />
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:TextBox ID="txtItemName" runat="server" />
                <asp:TextBox ID="txtSubNo" runat="server" />
                <asp:Label ID="zbm" runat="server" />
                <asp:TextBox ID="txtHelpCode" runat="server" />
                <uc:UCBaseCode ID="txtBranch" runat="server" />
                <asp:TextBox ID="txtSubName" runat="server" />
                <uc:UCBaseCode ID="txtItemCls" runat="server" />
                <asp:TextBox ID="txtItemSize" runat="server" />
                <uc:UCBaseCode ID="txtSupNo" runat="server" />
                <asp:TextBox ID="hidSupNo" runat="server" />
                <asp:TextBox ID="txtUnitNo" runat="server" />
                <asp:TextBox ID="txtSupFlag" runat="server" />
                <asp:Label ID="lblCombRate" runat="server" />
                <asp:TextBox ID="txtCombRate" runat="server" />
                <asp:TextBox ID="txtPurchaseSpec" runat="server" />
                <asp:TextBox ID="txtMlRate" runat="server" />
                <asp:DropDownList ID="ddlItemType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" />
                <asp:Button ID="hidBtnDelItem" runat="server" />
                <asp:HiddenField ID="hidSelectedItemType" runat="server" />
                <asp:DropDownList ID="ddlMeasureFlag" runat="server" />
                <asp:TextBox ID="txtPrice" runat="server" />
                <asp:TextBox ID="txtSalePrice" runat="server" />
                <asp:TextBox ID="txtBasePrice" runat="server" />
                <asp:TextBox ID="txtSaleMinPrice" runat="server" />
                <asp:TextBox ID="txtSchemePrice" runat="server" />
                <asp:TextBox ID="txtVipPrice" runat="server" />
                <asp:DropDownList ID="ddMilkStage" runat="server" />
                <asp:CheckBox ID="ckStock" runat="server" />
                <asp:CheckBox ID="ckDiscount" runat="server" />
                <asp:CheckBox ID="ckChangePrice" runat="server" />
                <asp:CheckBox ID="ckPresentPrice" runat="server" />
                <asp:CheckBox ID="ckPoint" runat="server" />
                <asp:CheckBox ID="ckBranchPrice" runat="server" />
                <asp:CheckBox ID="ckTryflag" runat="server" />
                <asp:CheckBox ID="ckDayClear" runat="server" />
                <asp:CheckBox ID="ckVipMarkPercentageCompute" runat="server" />
                <asp:CheckBox ID="ckFocus" runat="server" />
                <asp:CheckBox ID="ckHigh" runat="server" />
                <asp:CheckBox ID="ckIsMilk" runat="server" />
                <asp:CheckBox ID="ckPromotionFlag" runat="server" />
                <asp:TextBox ID="txtItemSupcust" runat="server" />
                <asp:TextBox ID="txtProductArea" runat="server" />
                <asp:TextBox ID="txtEnglishName" runat="server" />
                <asp:TextBox ID="txtValidDays" runat="server" />
                <asp:TextBox ID="txtPoCycle" runat="server" />
                <asp:TextBox ID="txtPurchaseTax" runat="server" />
                <asp:TextBox ID="txtSaleTax" runat="server" />
                <asp:DropDownList ID="ddlSaleFlag" runat="server" />
                <asp:TextBox ID="txtItemRemark" runat="server" />
                <asp:CheckBox ID="ckBaseSnFlag" runat="server" />
                <asp:DropDownList ID="ddlListDpfmType" runat="server" />
                <asp:TextBox ID="txtRate" runat="server" />
                <asp:DropDownList ID="ddlListStockType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlListStockType_SelectedIndexChanged" />
                <input type="hidden" id="stockTypeAlter" runat="server" />
                <asp:TextBox ID="txtVipAccNum" runat="server" />
                <asp:TextBox ID="txtUseDays" runat="server" />
                <asp:TextBox ID="txtPackageRatio" runat="server" />
                <asp:TextBox ID="txtNotSaleDays" runat="server" />
                <asp:TextBox ID="txtFirst_remind" runat="server" />
                <asp:TextBox ID="txtSecond_remind" runat="server" />
                <asp:TextBox ID="txtThird_remind" runat="server" />
                <asp:TextBox ID="txtBuildMan" runat="server" />
                <asp:TextBox ID="txtBuildNo" runat="server" />
                <asp:TextBox ID="txtBuildDate" runat="server" />
                <asp:TextBox ID="txtModiOper" runat="server" />
                <asp:TextBox ID="txtModiDate" runat="server" />
                <asp:TextBox ID="txtVipPrice2" runat="server" />
                <asp:TextBox ID="txtVipPrice3" runat="server" />
                <asp:TextBox ID="txtVipPrice4" runat="server" />
                <asp:TextBox ID="txtVipPrice5" runat="server" />
                <asp:TextBox ID="txtBasePrice1" runat="server" />
                <asp:TextBox ID="txtBasePrice2" runat="server" />
                <asp:TextBox ID="txtBasePrice3" runat="server" />
                <asp:TextBox ID="txtBasePrice4" runat="server" />
                <asp:TextBox ID="txtBasePrice5" runat="server" />
                <asp:TextBox ID="txtBasePrice6" runat="server" />
                <asp:TextBox ID="txtBasePrice7" runat="server" />
                <asp:TextBox ID="txtBasePrice8" runat="server" />
                <asp:TextBox ID="txtAddBarcode" runat="server" />
                <asp:Button ID="btnAddBarcode" runat="server" />
                <asp:Button ID="btn1DelBarcode" runat="server" />
                <asp:TextBox ID="hidNOCode" runat="server" />
                <asp:Label ID="lblBarcode" runat="server" />
                <evw:GridViewEx ID="gvBarcodeList" runat="server" AutoGenerateColumns="true" />
                <asp:Label ID="lbZdy1" runat="server" />
                <uc:UCBaseCode ID="txtProCode1" runat="server" />
                <asp:TextBox ID="hidProCode1" runat="server" />
                <asp:Label ID="lbZdy2" runat="server" />
                <uc:UCBaseCode ID="txtProCode2" runat="server" />
                <asp:TextBox ID="hidProCode2" runat="server" />
                <asp:Label ID="lbZdy3" runat="server" />
                <uc:UCBaseCode ID="txtProCode3" runat="server" />
                <asp:TextBox ID="hidProCode3" runat="server" />
                <asp:Label ID="lbZdy4" runat="server" />
                <uc:UCBaseCode ID="txtProCode4" runat="server" />
                <asp:TextBox ID="hidProCode4" runat="server" />
                <asp:Label ID="lbZdy5" runat="server" />
                <uc:UCBaseCode ID="txtProCode5" runat="server" />
                <asp:TextBox ID="hidProCode5" runat="server" />
                <asp:Label ID="lbZdy6" runat="server" />
                <uc:UCBaseCode ID="txtProCode6" runat="server" />
                <asp:TextBox ID="hidProCode6" runat="server" />
                <asp:Label ID="lbZdy7" runat="server" />
                <uc:UCBaseCode ID="ucProCode7" runat="server" />
                <asp:TextBox ID="txtProCode7" runat="server" />
                <asp:Label ID="lbZdy8" runat="server" />
                <uc:UCBaseCode ID="ucProCode8" runat="server" />
                <asp:TextBox ID="txtProCode8" runat="server" />
                <asp:Label ID="lbZdy9" runat="server" />
                <uc:UCBaseCode ID="ucProCode9" runat="server" />
                <asp:TextBox ID="txtProCode9" runat="server" />
                <uc:UCPictureUpload ID="upLoadImg" runat="server" />
                <div id="labRemark" runat="server"></div>
                <asp:Button ID="btn1AddSup" runat="server" />
                <asp:Button ID="btn1DelSup" runat="server" />
                <asp:TextBox ID="hidSupCode" runat="server" />
                <asp:TextBox ID="hidIsDeleteRow" runat="server" />
                <asp:Label ID="lblSupAlert" runat="server" />
                <evw:GridViewEx ID="gvSupList" runat="server" AutoGenerateColumns="true" />
                <asp:Button ID="btn1AddCustomer" runat="server" />
                <asp:Button ID="btn1DelCustomer" runat="server" />
                <asp:TextBox ID="hidCustomerCode" runat="server" />
                <asp:TextBox ID="hidCustomerIsDeleteRow" runat="server" />
                <evw:GridViewEx ID="gvCustomerList" runat="server" AutoGenerateColumns="true" />
                <asp:Label ID="lblBranchPrice" runat="server" />
                <evw:GridViewEx ID="gvBranchList" runat="server" AutoGenerateColumns="true" />
                <asp:HiddenField ID="txtColor" runat="server" />
                <asp:HiddenField ID="txtSize" runat="server" />
                <asp:HiddenField ID="hidItem" runat="server" />
                <asp:HiddenField ID="hidBtnState" runat="server" />
                <asp:HiddenField ID="hidDescription" runat="server" />
                <asp:TextBox ID="hidDelStock" runat="server" />
                <asp:Button ID="hidSupList" runat="server" OnClick="hidSupList_Click" />
                <asp:Button ID="hidBranchPrice" runat="server" />
                <asp:Button ID="btnHid" runat="server" />
                <table id="table2" runat="server"><tr><td></td></tr></table>
                <asp:CheckBox ID="cbxAdd" runat="server" />
                <asp:CheckBox ID="cbxuploadwxshop" runat="server" />
                <asp:CheckBox ID="cbxAdd2" runat="server" />
                <asp:CheckBox ID="cbxPrice" runat="server" />
                <asp:CheckBox ID="cbxCheckItem" runat="server" />
                <asp:Label ID="lblMsg" runat="server" />
                <asp:Button ID="btnInsert" runat="server" OnClick="btnInsert_Click" />
                <asp:Button ID="btnCopy" runat="server" OnClick="btnCopy_Click" />
                <asp:Button ID="btnUp" runat="server" />
                <asp:Button ID="btnDown" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:HiddenField ID="hidRefreshid" runat="server" />
                <asp:HiddenField ID="HisSave" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
