<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_AutoPosSetting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>自助收银小票设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
            <div id="divQuery">
                <asp:TextBox ID="txtpos_prn_title" runat="server" />
                <asp:TextBox ID="txtpos_prn_title1" runat="server" />
                <asp:TextBox ID="txtpos_prn_footer" runat="server" />
                <asp:TextBox ID="txtpos_prn_footer2" runat="server" />
                <asp:TextBox ID="txtpos_prn_footer3" runat="server" />
                <asp:TextBox ID="txtpos_prn_footer4" runat="server" />
                <asp:TextBox ID="txtpos_prn_footer5" runat="server" />
                <asp:TextBox ID="txtpos_prn_footer6" runat="server" />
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
