<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_StoredSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>储值计次设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
                <asp:RadioButton ID="rdoJCAllowAllY" runat="server" GroupName="JCAllowAll" Text="是" />
                <asp:RadioButton ID="rdoJCAllowAllN" runat="server" GroupName="JCAllowAll" Text="否" />
                <asp:RadioButton ID="rdoJCConsumePrintSaleManY" runat="server" GroupName="JCConsumePrintSaleMan" Text="是" />
                <asp:RadioButton ID="rdoJCConsumePrintSaleManN" runat="server" GroupName="JCConsumePrintSaleMan" Text="否" />
                <asp:RadioButton ID="rdoJCCustomRechargeY" runat="server" GroupName="JCCustomRecharge" Text="是" />
                <asp:RadioButton ID="rdoJCCustomRechargeN" runat="server" GroupName="JCCustomRecharge" Text="否" />
                <asp:RadioButton ID="rdoAllowTFCustomSaleY" runat="server" GroupName="AllowTFCustomSale" Text="是" />
                <asp:RadioButton ID="rdoAllowTFCustomSaleN" runat="server" GroupName="AllowTFCustomSale" Text="否" />
                <asp:RadioButton ID="rdoJCConsumePrintWorkerY" runat="server" GroupName="JCConsumePrintWorker" Text="是" />
                <asp:RadioButton ID="rdoJCConsumePrintWorkerN" runat="server" GroupName="JCConsumePrintWorker" Text="否" />
                <asp:RadioButton ID="rdoPresellChangePriceY" runat="server" GroupName="PresellChangePrice" Text="是" />
                <asp:RadioButton ID="rdoPresellChangePriceN" runat="server" GroupName="PresellChangePrice" Text="否" />
                <asp:RadioButton ID="rdoXCreverseY" runat="server" GroupName="XCreverse" Text="是" />
                <asp:RadioButton ID="rdoXCreverseN" runat="server" GroupName="XCreverse" Text="否" />
                <asp:RadioButton ID="rdoJCReturnSHPY" runat="server" GroupName="JCReturnSHP" Text="是" />
                <asp:RadioButton ID="rdoJCReturnSHPN" runat="server" GroupName="JCReturnSHP" Text="否" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnClose" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
        </div>
    </form>
</body>
</html>
