<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_AppearanceSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>外观设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    <div>
                        系统颜色：
                        <asp:RadioButton ID="rdoSysColorY" runat="server" GroupName="SysColor" Text="启用" />
                        <asp:RadioButton ID="rdoSysColorN" runat="server" GroupName="SysColor" Text="不启用" />
                        <div id="sysCol" runat="server"></div>
                        <input type="hidden" id="colorHide" runat="server" />
                    </div>
                    <div>
                        未打印单据颜色：
                        <asp:RadioButton ID="rdoSheetNotPrintColorY" runat="server" GroupName="SheetNotPrintColor" Text="启用" />
                        <asp:RadioButton ID="rdoSheetNotPrintColorN" runat="server" GroupName="SheetNotPrintColor" Text="不启用" />
                        <input type="text" id="txtSheetNotPrintColor" runat="server" />
                    </div>
                    <div>
                        单据选中行颜色：
                        <asp:RadioButton ID="rdoSheetRowSelectedStyleY" runat="server" GroupName="SheetRowSelectedStyle" Text="启用" />
                        <asp:RadioButton ID="rdoSheetRowSelectedStyleN" runat="server" GroupName="SheetRowSelectedStyle" Text="不启用" />
                        <input type="text" id="txtSheetRowSelectedStyle" runat="server" />
                    </div>
                    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                    <asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
