<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品档案设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divQuery">
                <asp:RadioButton ID="rdoAutoItemNOY" runat="server" GroupName="AutoItemNO" Text="是" AutoPostBack="true" OnCheckedChanged="rdoAutoItemNOY_CheckedChanged" />
                <asp:RadioButton ID="rdoAutoItemNON" runat="server" GroupName="AutoItemNO" Text="否" AutoPostBack="true" OnCheckedChanged="rdoAutoItemNON_CheckedChanged" />
                <asp:TextBox ID="txtItemNoNum" runat="server" />
                <asp:TextBox ID="txtNoNum" runat="server" />
                <asp:DropDownList ID="ddlItemNoPreType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlItemNoPreType_SelectedIndexChanged"><asp:ListItem Value="0" Text="固定编码" /><asp:ListItem Value="1" Text="按类别编码" /></asp:DropDownList>
                <div id="divbm1" runat="server"></div>
                <asp:TextBox ID="txtPreNums1" runat="server" />
                <div id="divbm2" runat="server"></div>
                <asp:TextBox ID="txtPreNums2" runat="server" />
                <asp:TextBox ID="txtVenderNo" runat="server" />
                <asp:RadioButton ID="rdoSubNoY" runat="server" GroupName="SubNo" Text="是" AutoPostBack="true" OnCheckedChanged="rdoSubNoY_CheckedChanged" />
                <asp:RadioButton ID="rdoSubNoN" runat="server" GroupName="SubNo" Text="否" AutoPostBack="true" OnCheckedChanged="rdoSubNoN_CheckedChanged" />
                <asp:TextBox ID="txtSubNo" runat="server" />
                <asp:TextBox ID="txtSubNum" runat="server" />
                <asp:DropDownList ID="ddlPris" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPris_SelectedIndexChanged"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /></asp:DropDownList>
                <div id="divSub1" runat="server"></div>
                <asp:TextBox ID="txtPreNum1" runat="server" />
                <div id="divSub2" runat="server"></div>
                <asp:TextBox ID="txtPreNum2" runat="server" />
                <div id="divSub3" runat="server"></div>
                <asp:TextBox ID="txtPreNum3" runat="server" />
                <div id="divSub4" runat="server"></div>
                <asp:TextBox ID="txtPreNum4" runat="server" />
                <asp:CheckBox ID="ckGetItemNo" runat="server" AutoPostBack="true" OnCheckedChanged="ckGetItemNo_CheckedChanged" />
                <asp:RadioButton ID="rdoSupplierNameY" runat="server" GroupName="SupplierName" Text="是" />
                <asp:RadioButton ID="rdoSupplierNameN" runat="server" GroupName="SupplierName" Text="否" />
                <asp:RadioButton ID="rdoStockSupplierY" runat="server" GroupName="StockSupplier" Text="是" />
                <asp:RadioButton ID="rdoStockSupplierN" runat="server" GroupName="StockSupplier" Text="否" />
                <asp:RadioButton ID="rdoCustNameY" runat="server" GroupName="CustName" Text="是" />
                <asp:RadioButton ID="rdoCustNameN" runat="server" GroupName="CustName" Text="否" />
                <asp:RadioButton ID="rdoItemNameY" runat="server" GroupName="ItemName" Text="是" />
                <asp:RadioButton ID="rdoItemNameN" runat="server" GroupName="ItemName" Text="否" />
                <asp:RadioButton ID="rdoOneOwnCodingY" runat="server" GroupName="OneOwnCoding" Text="是" />
                <asp:RadioButton ID="rdoOneOwnCodingN" runat="server" GroupName="OneOwnCoding" Text="否" />
                <asp:RadioButton ID="rdoSalePriceY" runat="server" GroupName="SalePrice" Text="是" />
                <asp:RadioButton ID="rdoSalePriceN" runat="server" GroupName="SalePrice" Text="否" />
                <asp:RadioButton ID="rdoItmePluY" runat="server" GroupName="ItmePlu" Text="是" />
                <asp:RadioButton ID="rdoItmePluN" runat="server" GroupName="ItmePlu" Text="否" />
                <asp:RadioButton ID="rdoItemsubNoY" runat="server" GroupName="ItemsubNo" Text="是" />
                <asp:RadioButton ID="rdoItemsubNoN" runat="server" GroupName="ItemsubNo" Text="否" />
                <asp:RadioButton ID="rdoZJMUpdateY" runat="server" GroupName="ZJMUpdate" Text="是" />
                <asp:RadioButton ID="rdoZJMUpdateN" runat="server" GroupName="ZJMUpdate" Text="否" />
                <asp:RadioButton ID="rdoStoeDisY" runat="server" GroupName="StoeDis" Text="是" />
                <asp:RadioButton ID="rdoStoeDisN" runat="server" GroupName="StoeDis" Text="否" />
                <asp:RadioButton ID="rdoWarnAppItemZeroY" runat="server" GroupName="WarnAppItemZero" Text="是" />
                <asp:RadioButton ID="rdoWarnAppItemZeroN" runat="server" GroupName="WarnAppItemZero" Text="否" />
                <asp:RadioButton ID="rdoInPriceByGoodsY" runat="server" GroupName="InPriceByGoods" Text="是" />
                <asp:RadioButton ID="rdoInPriceByGoodsN" runat="server" GroupName="InPriceByGoods" Text="否" />
                <asp:TextBox ID="txtItemNoPreciseLength" runat="server" />
                <asp:RadioButton ID="rdoBatchSafeLengthY" runat="server" GroupName="BatchSafeLength" Text="是" AutoPostBack="true" OnCheckedChanged="rdoBatchSafeLengthY_CheckedChanged" />
                <asp:RadioButton ID="rdoBatchSafeLengthN" runat="server" GroupName="BatchSafeLength" Text="否" AutoPostBack="true" OnCheckedChanged="rdoBatchSafeLengthN_CheckedChanged" />
                <asp:TextBox ID="txtBatchSafeLength" runat="server" />
                <asp:RadioButton ID="rdoItemZeroCanChangeStockY" runat="server" GroupName="ItemZeroCanChangeStock" Text="是" />
                <asp:RadioButton ID="rdoItemZeroCanChangeStockN" runat="server" GroupName="ItemZeroCanChangeStock" Text="否" />
                <asp:RadioButton ID="rdoItemDieOutWithJoinGroupY" runat="server" GroupName="ItemDieOutWithJoinGroup" Text="是" />
                <asp:RadioButton ID="rdoItemDieOutWithJoinGroupN" runat="server" GroupName="ItemDieOutWithJoinGroup" Text="否" />
                <asp:RadioButton ID="rdoCheckItemSalePriceY" runat="server" GroupName="CheckItemSalePrice" Text="是" AutoPostBack="true" OnCheckedChanged="rdoCheckItemSalePriceY_CheckedChanged" />
                <asp:RadioButton ID="rdoCheckItemSalePriceN" runat="server" GroupName="CheckItemSalePrice" Text="否" AutoPostBack="true" OnCheckedChanged="rdoCheckItemSalePriceN_CheckedChanged" />
                <asp:TextBox ID="txtCheckItemSalePrice" runat="server" />
                <asp:DropDownList ID="ddlItemType" runat="server"><asp:ListItem Value="1" Text="1级" /><asp:ListItem Value="2" Text="2级" /><asp:ListItem Value="3" Text="3级" /><asp:ListItem Value="4" Text="4级" /><asp:ListItem Value="5" Text="5级" /><asp:ListItem Value="6" Text="6级" /></asp:DropDownList>
                <div id="div1" runat="server"></div>
                <asp:TextBox ID="txtType" runat="server" />
                <asp:RadioButton ID="rdoItemTypeEndY" runat="server" GroupName="ItemTypeEnd" Text="是" />
                <asp:RadioButton ID="rdoItemTypeEndN" runat="server" GroupName="ItemTypeEnd" Text="否" />
                <asp:Panel ID="Panel4" runat="server"></asp:Panel>
                <asp:RadioButton ID="rdoAllPrcChangeY" runat="server" GroupName="AllPrcChange" Text="是" />
                <asp:RadioButton ID="rdoAllPrcChangeN" runat="server" GroupName="AllPrcChange" Text="否" />
                <asp:RadioButton ID="rdoPrcChangeItem" runat="server" GroupName="PrcChangeItem" Text="" />
                <asp:RadioButton ID="rdoPrcChangeSheet" runat="server" GroupName="PrcChangeSheet" Text="" />
                <asp:DropDownList ID="ddlVipPriceNum" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlVipPriceNumSelected_Changed"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /></asp:DropDownList>
                <asp:DropDownList ID="ddlWsPriceNum" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlWsPriceNumSelected_Changed"><asp:ListItem Value="0" Text="0" /><asp:ListItem Value="1" Text="1" /><asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" /><asp:ListItem Value="5" Text="5" /><asp:ListItem Value="6" Text="6" /><asp:ListItem Value="7" Text="7" /><asp:ListItem Value="8" Text="8" /></asp:DropDownList>
                <asp:CheckBox ID="ckOutPrice" runat="server" />
                <asp:CheckBox ID="ckInprice" runat="server" />
                <asp:CheckBox ID="ckExchagePrice" runat="server" />
                <asp:CheckBox ID="ckWhPrice" runat="server" />
                <asp:CheckBox ID="ckWhPrice1" runat="server" />
                <asp:CheckBox ID="ckWhPrice2" runat="server" />
                <asp:CheckBox ID="ckWhPrice3" runat="server" />
                <asp:CheckBox ID="ckWhPrice4" runat="server" />
                <asp:CheckBox ID="ckWhPrice5" runat="server" />
                <asp:CheckBox ID="ckWhPrice6" runat="server" />
                <asp:CheckBox ID="ckWhPrice7" runat="server" />
                <asp:CheckBox ID="ckWhPrice8" runat="server" />
                <asp:CheckBox ID="ckVipPrice" runat="server" />
                <asp:CheckBox ID="ckVipPrice2" runat="server" />
                <asp:CheckBox ID="ckVipPrice3" runat="server" />
                <asp:CheckBox ID="ckVipPrice4" runat="server" />
                <asp:CheckBox ID="ckVipPrice5" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY1Y" runat="server" GroupName="ItemTypeZDY1" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY1Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY1N" runat="server" GroupName="ItemTypeZDY1" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY1N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName1" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY2Y" runat="server" GroupName="ItemTypeZDY2" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY2Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY2N" runat="server" GroupName="ItemTypeZDY2" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY2N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName2" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY3Y" runat="server" GroupName="ItemTypeZDY3" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY3Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY3N" runat="server" GroupName="ItemTypeZDY3" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY3N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName3" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY4Y" runat="server" GroupName="ItemTypeZDY4" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY4Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY4N" runat="server" GroupName="ItemTypeZDY4" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY4N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName4" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY5Y" runat="server" GroupName="ItemTypeZDY5" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY5Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY5N" runat="server" GroupName="ItemTypeZDY5" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY5N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName5" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY6Y" runat="server" GroupName="ItemTypeZDY6" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY6Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY6N" runat="server" GroupName="ItemTypeZDY6" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY6N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName6" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY7Y" runat="server" GroupName="ItemTypeZDY7" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY7Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY7N" runat="server" GroupName="ItemTypeZDY7" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY7N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName7" runat="server" />
                <asp:CheckBox ID="chkItemTypeZDY7" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY8Y" runat="server" GroupName="ItemTypeZDY8" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY8Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY8N" runat="server" GroupName="ItemTypeZDY8" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY8N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName8" runat="server" />
                <asp:CheckBox ID="chkItemTypeZDY8" runat="server" />
                <asp:RadioButton ID="rdoItemTypeZDY9Y" runat="server" GroupName="ItemTypeZDY9" Text="是" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY9Y_CheckedChanged" />
                <asp:RadioButton ID="rdoItemTypeZDY9N" runat="server" GroupName="ItemTypeZDY9" Text="否" AutoPostBack="true" OnCheckedChanged="rdoItemTypeZDY9N_CheckedChanged" />
                <asp:TextBox ID="txtTypeName9" runat="server" />
                <asp:CheckBox ID="chkItemTypeZDY9" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
                <asp:Button ID="Button2" runat="server" Text="Button2" />
                <table>
                    <tr id="TrPriceAlter" runat="server"><td><asp:RadioButton ID="RdPriceAlterY" runat="server" GroupName="RdPriceAlter" Text="是" /></td><td><asp:RadioButton ID="RdPriceAlterN" runat="server" GroupName="RdPriceAlter" Text="否" /></td></tr>
                </table>
        </div>
    </form>
</body>
</html>
