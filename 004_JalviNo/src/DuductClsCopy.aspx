<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_DuductClsCopy" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>类别提成复制</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="ucWarehouse" runat="server" />
                <uc:UCBaseCode ID="txtItemCls" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
                <asp:Button ID="btnClose" runat="server" Text="btnClose" OnClick="btnClose_Click" />
                <asp:TextBox ID="hidSave" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
