<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_BasItemImputApp" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCPictureUpload" Src="~/Controls/UCPictureUpload.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>新品申请</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table>
                <tr><td id="lbMeasureFlag" runat="server"></td></tr>
                <tr id="trProCode1" runat="server"><td></td></tr>
                <tr id="trProCode2" runat="server"><td></td></tr>
                <tr id="trProCode3" runat="server"><td></td></tr>
                <tr id="trProCode4" runat="server"><td></td></tr>
                <tr id="trProCode5" runat="server"><td></td></tr>
                <tr id="trProCode6" runat="server"><td></td></tr>
                <tr id="trProCode7" runat="server"><td></td></tr>
                <tr id="trProCode8" runat="server"><td></td></tr>
                <tr id="trProCode9" runat="server"><td></td></tr>
                </table>
                <asp:Button ID="btn1ItemInfo" runat="server" />
                <asp:Button ID="btn1Attribute" runat="server" />
                <asp:Button ID="btn1PriceAttribute" runat="server" />
                <asp:Button ID="btn1Picture" runat="server" />
                <asp:Button ID="btn1ZdyAttribute" runat="server" />
                <asp:HiddenField ID="HLastID" runat="server" />
                <asp:HiddenField ID="HLastName" runat="server" />
                <asp:HiddenField ID="Hnew_item_app" runat="server" />
                <asp:HiddenField ID="HAutoJoin" runat="server" />
                <asp:HiddenField ID="HAutoSelft" runat="server" />
                <asp:Panel ID="pnlData" runat="server">
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:TextBox ID="txtItemName" runat="server" />
                <asp:TextBox ID="txtSubNo" runat="server" />
                <asp:TextBox ID="txtHelpCode" runat="server" />
                <uc:UCBaseCode ID="txtBranch" runat="server" />
                <asp:TextBox ID="txtSubName" runat="server" />
                <uc:UCBaseCode ID="txtItemCls" runat="server" />
                <asp:TextBox ID="txtItemSize" runat="server" />
                <uc:UCBaseCode ID="txtSupNo" runat="server" />
                <asp:TextBox ID="hidSupNo" runat="server" />
                <asp:TextBox ID="txtSupFlag" runat="server" />
                <asp:Label ID="lblCombRate" runat="server" />
                <asp:TextBox ID="txtCombRate" runat="server" />
                <asp:DropDownList ID="ddlItemType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged"><asp:ListItem Value="0" Text="普通" /><asp:ListItem Value="1" Text="捆绑" /><asp:ListItem Value="2" Text="制单组合" /><asp:ListItem Value="3" Text="制单拆分" /><asp:ListItem Value="A" Text="混售" /></asp:DropDownList>
                <asp:TextBox ID="txtMlRate" runat="server" />
                <asp:TextBox ID="txtPrice" runat="server" />
                <asp:TextBox ID="txtSalePrice" runat="server" />
                <asp:TextBox ID="txtBasePrice" runat="server" />
                <asp:TextBox ID="txtSaleMinPrice" runat="server" />
                <asp:TextBox ID="txtSchemePrice" runat="server" />
                <asp:TextBox ID="txtVipPrice" runat="server" />
                <asp:DropDownList ID="ddlMeasureFlag" runat="server"><asp:ListItem Value="0" Text="普通" /><asp:ListItem Value="1" Text="计重" /><asp:ListItem Value="2" Text="计数" /></asp:DropDownList>
                <asp:CheckBox ID="ckStock" runat="server" AutoPostBack="true" OnCheckedChanged="ckStock_CheckedChanged" />
                <asp:CheckBox ID="ckPurchase" runat="server" />
                <asp:CheckBox ID="ckDiscount" runat="server" />
                <asp:CheckBox ID="ckChangePrice" runat="server" />
                <asp:CheckBox ID="ckPresentPrice" runat="server" />
                <asp:CheckBox ID="ckPoint" runat="server" />
                <asp:TextBox ID="txtItemSupcust" runat="server" />
                <asp:TextBox ID="txtProductArea" runat="server" />
                <asp:TextBox ID="txtUnitNo" runat="server" />
                <asp:TextBox ID="txtValidDays" runat="server" />
                <asp:TextBox ID="txtPoCycle" runat="server" />
                <asp:TextBox ID="txtPurchaseSpec" runat="server" />
                <asp:TextBox ID="txtPurchaseTax" runat="server" />
                <asp:TextBox ID="txtSaleTax" runat="server" />
                <asp:DropDownList ID="ddlSaleFlag" runat="server"><asp:ListItem Value="0" Text="正常" /><asp:ListItem Value="1" Text="停售" /><asp:ListItem Value="2" Text="淘汰" /><asp:ListItem Value="3" Text="停购" /></asp:DropDownList>
                <asp:TextBox ID="txtItemRemark" runat="server" />
                <asp:DropDownList ID="ddlListDpfmType" runat="server"><asp:ListItem Value="0" Text="按比例" /><asp:ListItem Value="1" Text="按金额" /></asp:DropDownList>
                <asp:TextBox ID="txtRate" runat="server" />
                <asp:DropDownList ID="ddlListStockType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlListStockType_SelectedIndexChanged"><asp:ListItem Value="B" Text="标准" /><asp:ListItem Value="P" Text="批次" /></asp:DropDownList>
                <asp:TextBox ID="txtVipAccNum" runat="server" />
                <asp:CheckBox ID="ckBranchPrice" runat="server" AutoPostBack="true" OnCheckedChanged="ckBranchPrice_SelectedIndexChanged" />
                <asp:CheckBox ID="ckBaseSnFlag" runat="server" AutoPostBack="true" OnCheckedChanged="ckBaseSnFlag_SelectedIndexChanged" />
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
                <asp:TextBox ID="txtBranchNo" runat="server" />
                </asp:Panel>
                <asp:HiddenField ID="txtColor" runat="server" />
                <asp:HiddenField ID="txtSize" runat="server" />
                <asp:HiddenField ID="hidItem" runat="server" />
                <asp:HiddenField ID="hidBtnState" runat="server" />
                <asp:HiddenField ID="hidDescription" runat="server" />
                <asp:Button ID="btnHid" runat="server" OnClick="btnHid_Click" />
                <asp:CheckBox ID="cbxAdd" runat="server" />
                <asp:CheckBox ID="cbxAdd2" runat="server" />
                <asp:CheckBox ID="cbxCheckItem" runat="server" AutoPostBack="true" OnCheckedChanged="cbxCheckItem_CheckedChanged" />
                <asp:Label ID="lblMsg" runat="server" />
                <asp:Button ID="btnInsert" runat="server" OnClick="btnInsert_Click" />
                <asp:Button ID="btnCopy" runat="server" OnClick="btnCopy_Click" />
                <asp:Button ID="btnUp" runat="server" OnClick="btnUpDown_Click" />
                <asp:Button ID="btnDown" runat="server" OnClick="btnUpDown_Click" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:HiddenField ID="hidRefreshid" runat="server" />
                <asp:HiddenField ID="hidMenuId" runat="server" />
                <asp:HiddenField ID="HisSave" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
