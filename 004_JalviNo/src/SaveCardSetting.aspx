<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_SaveCardSetting" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>储值卡设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="hidNO1" runat="server" />
                <asp:RadioButton ID="rdo1" runat="server" />
                <asp:RadioButton ID="rdo1_2" runat="server" />
                <asp:RadioButton ID="rdoSaveAmtEqualY" runat="server" />
                <asp:RadioButton ID="rdoSaveAmtEqualN" runat="server" />
                <asp:RadioButton ID="rdoVip2SavAmtByAccMultipleOn" runat="server" />
                <asp:RadioButton ID="rdoVip2SavAmtByAccMultipleOff" runat="server" />
                <asp:TextBox ID="txtScore" runat="server" />
                <asp:TextBox ID="txtSavValue" runat="server" />
                <asp:Button ID="btnAdd1" runat="server" OnClick="btnAdd_Click" />
                <asp:Button ID="btnDel1" runat="server" OnClick="btnDel_Click" />
                <div id="mydiv1" runat="server"></div>
                <evw:GridViewEx ID="gv1" runat="server" AutoGenerateColumns="false"><Columns><evw:BoundFieldEx DataField="vip_acc" HeaderText="积分" ReadOnly="true" /><evw:BoundFieldEx DataField="vip_amt" HeaderText="储值金额" ReadOnly="true" /></Columns></evw:GridViewEx>
                <asp:TextBox ID="txtSavLimitAmt" runat="server" />
                <asp:TextBox ID="txtSavingGrantAmt" runat="server" />
                <asp:TextBox ID="txtVipSaveTopLimit" runat="server" />
                <asp:TextBox ID="txtVipSaveAmtTopLimit" runat="server" />
                <asp:TextBox ID="txtVipLowerAmtLimit" runat="server" />
                <asp:TextBox ID="txtVipRatioAmtTopLimit" runat="server" />
                <asp:RadioButton ID="rdoCardTKZFY" runat="server" />
                <asp:RadioButton ID="rdoCardTKZFN" runat="server" />
                <asp:TextBox ID="txtDayLimit" runat="server" />
                <asp:TextBox ID="txtMonthLimit" runat="server" />
                <asp:TextBox ID="txtReBateNum" runat="server" />
                <asp:RadioButton ID="rdoModifyPresentSpecY" runat="server" />
                <asp:RadioButton ID="rdoModifyPresentSpecN" runat="server" />
                <asp:RadioButton ID="rdoSpecPayY" runat="server" />
                <asp:RadioButton ID="rdoSpecPayN" runat="server" />
                <asp:RadioButton ID="rdoDiscountY" runat="server" AutoPostBack="true" OnCheckedChanged="rdoDiscountY_CheckedChanged" />
                <asp:RadioButton ID="rdoDiscountN" runat="server" AutoPostBack="true" OnCheckedChanged="rdoDiscountN_CheckedChanged" />
                <asp:RadioButton ID="rdoDisTips1" runat="server" />
                <asp:RadioButton ID="rdoDisTips2" runat="server" />
                <asp:RadioButton ID="rdoVipSavBranch" runat="server" />
                <asp:RadioButton ID="rdoVipSavBranch_2" runat="server" />
                <asp:RadioButton ID="rdo2" runat="server" />
                <asp:RadioButton ID="rdo2_2" runat="server" />
                <asp:RadioButton ID="rdo3" runat="server" />
                <asp:RadioButton ID="rdo3_2" runat="server" />
                <asp:RadioButton ID="rdoPosSavPrnAmtY" runat="server" />
                <asp:RadioButton ID="rdoPosSavPrnAmtN" runat="server" />
                <asp:RadioButton ID="rdoPosSpecSavPrnAmtY" runat="server" />
                <asp:RadioButton ID="rdoPosSpecSavPrnAmtN" runat="server" />
                <asp:TextBox ID="txtSavPrintNum" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:Button ID="Button2" runat="server" />
                <table>
                <tr id="Discount" runat="server"><td></td></tr>
                <tr id="DiscountTips" runat="server"><td></td></tr>
                </table>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
