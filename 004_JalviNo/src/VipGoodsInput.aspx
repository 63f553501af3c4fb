<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_VipGoodsInput" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>会员礼品</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:RadioButton ID="rdoItem" runat="server" GroupName="vgType" Text="商品" Checked="true" />
                <asp:RadioButton ID="rdoCert" runat="server" GroupName="vgType" Text="礼券" />
                <uc:UCBaseCode ID="txtVg" runat="server" />
                <uc:UCBaseCode ID="txtGiftCert" runat="server" />
                <input id="txtCertAmt" runat="server" type="text" readonly="readonly" />
                <asp:TextBox ID="txtBranchList" runat="server" />
                <img id="txtBranchImg" runat="server" alt="选择" src="" />
                <asp:TextBox ID="txtCount" runat="server" />
                <asp:TextBox ID="txtVipLimitTakeQty" runat="server" />
                <asp:TextBox ID="txtAcc" runat="server" />
                <asp:TextBox ID="txtMoney" runat="server" />
                <uc:UCCalendar ID="txtDate" runat="server" />
                <asp:Button ID="btnInsert" runat="server" Text="新增" OnClick="btnInsert_Click" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnClose" runat="server" Text="退出" OnClick="btnClose_Click" />
                <asp:HiddenField ID="hidRefreshid" runat="server" />
                <asp:HiddenField ID="HisSave" runat="server" />
                <asp:TextBox ID="hidBtnState" runat="server" style="display:none" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
