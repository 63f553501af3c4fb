<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Stm_WareHouseSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>仓库设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
                <asp:RadioButton ID="rdoPDorZCbyHeadY" runat="server" GroupName="PDorZCbyHead" Text="是" />
                <asp:RadioButton ID="rdoPDorZCbyHeadN" runat="server" GroupName="PDorZCbyHead" Text="否" />
                <asp:RadioButton ID="rdoYPLinkageY" runat="server" GroupName="YPLinkage" Text="是" />
                <asp:RadioButton ID="rdoYPLinkageN" runat="server" GroupName="YPLinkage" Text="否" />
                <asp:RadioButton ID="rdoStoreY" runat="server" GroupName="Store" Text="是" AutoPostBack="true" OnCheckedChanged="rdoStoreY_CheckedChanged" />
                <asp:RadioButton ID="rdoStoreN" runat="server" GroupName="Store" Text="否" AutoPostBack="true" OnCheckedChanged="rdoStoreN_CheckedChanged" />
                <asp:RadioButton ID="rdoTips1" runat="server" GroupName="Tips" Text="提示" AutoPostBack="true" OnCheckedChanged="rdoTips1_CheckedChanged" />
                <asp:RadioButton ID="rdoTips2" runat="server" GroupName="Tips" Text="提示并不允许出库" AutoPostBack="true" OnCheckedChanged="rdoTips2_CheckedChanged" />
                <asp:CheckBox ID="cbxTips" runat="server" Text="仅总部" />
                <asp:RadioButton ID="rdoStockQueryY" runat="server" GroupName="StockQuery" Text="是" />
                <asp:RadioButton ID="rdoStockQueryN" runat="server" GroupName="StockQuery" Text="否" />
                <asp:RadioButton ID="rdoCHCheckQtyY" runat="server" GroupName="CHCheckQty" Text="是" />
                <asp:RadioButton ID="rdoCHCheckQtyN" runat="server" GroupName="CHCheckQty" Text="否" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
        </div>
    </form>
</body>
</html>
