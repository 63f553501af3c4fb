<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_GZCustomerDetail" %>
<%@ Register TagPrefix="uc" TagName="UCBranchNo" Src="~/Controls/UCBranchNo.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>客户档案编辑</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="txtCust_No" runat="server" />
                <asp:TextBox ID="txtCust_Name" runat="server" />
                <uc:UCBranchNo ID="txtBranchNo" runat="server" />
                <asp:TextBox ID="txtCust_Tel" runat="server" />
                <asp:TextBox ID="txtCust_Man" runat="server" />
                <asp:TextBox ID="txtCust_Addr" runat="server" />
                <asp:TextBox ID="txtCust_Memo1" runat="server" />
                <asp:TextBox ID="txtCust_Memo2" runat="server" />
                <asp:TextBox ID="hidIsChanged" runat="server" />
                <asp:CheckBox ID="cbxAdd" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnInsert_Click" />
                <asp:TextBox ID="hidBranchNo" runat="server" />
                <asp:Button ID="btnClose" runat="server" Text="关闭" OnClick="btnClose_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
