<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_SheetSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>单据设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
            <div id="divQuery">
                <asp:RadioButton ID="rdoSheetAutoSaveY" runat="server" GroupName="SheetAutoSave" Text="是" Checked="true" />
                <asp:RadioButton ID="rdoSheetAutoSaveN" runat="server" GroupName="SheetAutoSave" Text="否" />
                <asp:RadioButton ID="rdoSheetApproveY" runat="server" GroupName="SheetApprove" Text="是" />
                <asp:RadioButton ID="rdoSheetApproveN" runat="server" GroupName="SheetApprove" Text="否" />
                <asp:RadioButton ID="rdoShowNonInventoryY" runat="server" GroupName="ShowNonInventory" Text="是" />
                <asp:RadioButton ID="rdoShowNonInventoryN" runat="server" GroupName="ShowNonInventory" Text="否" />
                <asp:RadioButton ID="rdoSheetTitleY" runat="server" GroupName="SheetTitle" Text="是" />
                <asp:RadioButton ID="rdoSheetTitleN" runat="server" GroupName="SheetTitle" Text="否" />
                <asp:RadioButton ID="rodSheetViewControlY" runat="server" GroupName="SheetViewControl" Text="是" />
                <asp:RadioButton ID="rodSheetViewControlN" runat="server" GroupName="SheetViewControl" Text="否" />
                <asp:RadioButton ID="rdoQtyAmtY" runat="server" GroupName="QtyAmt" Text="是" />
                <asp:RadioButton ID="rdoQtyAmtN" runat="server" GroupName="QtyAmt" Text="否" />
                <asp:TextBox ID="txtFreshNo" runat="server" />
                <asp:TextBox ID="txtFreshAmt" runat="server" />
                <asp:TextBox ID="txtFreshWgt" runat="server" />
                <asp:TextBox ID="txtFreshQty" runat="server" />
                <asp:RadioButton ID="rdoCodeFmtY" runat="server" GroupName="CodeFmt" Text="是" AutoPostBack="true" OnCheckedChanged="rdoCodeFmt_CheckedChanged" />
                <asp:RadioButton ID="rdoCodeFmtN" runat="server" GroupName="CodeFmt" Text="否" AutoPostBack="true" OnCheckedChanged="rdoCodeFmt_CheckedChanged" />
                <asp:TextBox ID="txtWgtLen" runat="server" />
                <asp:TextBox ID="txtWgtxsw" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnDefault" runat="server" Text="还原默认" OnClick="btnDefault_Click" />
                <asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
                <asp:TextBox ID="hidDescription" runat="server" />
                <asp:TextBox ID="hidModifyValue" runat="server" />
            </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
