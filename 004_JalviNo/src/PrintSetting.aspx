<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_PrintSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>打印设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
            <div id="divQuery">
                <asp:RadioButton ID="rdoPrintAutoWidthY" runat="server" GroupName="PrintAutoWidth" Text="是" />
                <asp:RadioButton ID="rdoPrintAutoWidthN" runat="server" GroupName="PrintAutoWidth" Text="否" />
                <asp:RadioButton ID="rdoPrintAutoLineY" runat="server" GroupName="PrintAutoLine" Text="是" />
                <asp:RadioButton ID="rdoPrintAutoLineN" runat="server" GroupName="PrintAutoLine" Text="否" />
                <asp:RadioButton ID="rdoSheetPrintY" runat="server" GroupName="SheetPrint" Text="是" />
                <asp:RadioButton ID="rdoSheetPrintN" runat="server" GroupName="SheetPrint" Text="否" />
                <asp:TextBox ID="txtFontSize" runat="server" />
                <asp:RadioButton ID="rdoPrintTipsY" runat="server" GroupName="PrintTips" Text="是" AutoPostBack="true" OnCheckedChanged="rdoPrintTipsY_CheckedChanged" />
                <asp:RadioButton ID="rdoPrintTipsN" runat="server" GroupName="PrintTips" Text="否" AutoPostBack="true" OnCheckedChanged="rdoPrintTipsY_CheckedChanged" />
                <asp:RadioButton ID="rdoPrintTipsOnly" runat="server" GroupName="PrintTipsMode" Text="仅提示" AutoPostBack="true" OnCheckedChanged="rdoPrintTipsOnly_CheckedChanged" />
                <asp:RadioButton ID="rdoPrintTipsLimit" runat="server" GroupName="PrintTipsMode" Text="提示并限制次数" AutoPostBack="true" OnCheckedChanged="rdoPrintTipsOnly_CheckedChanged" />
                <asp:TextBox ID="txtPrintLimit" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                <asp:Button ID="btnExit" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
            </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
