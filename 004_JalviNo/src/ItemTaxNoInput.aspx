<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemTaxNoInput" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>ItemTaxNoInput</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="txtitem_no" runat="server" />
                <asp:TextBox ID="txttax_no" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
