<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_RebatePercentage" %>
<%@ Register TagPrefix="uc" TagName="UCBranchNo" Src="~/Controls/UCBranchNo.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>返利计算</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="hidGGNO" runat="server" />
                <asp:TextBox ID="hidBFNO" runat="server" />
                <asp:TextBox ID="hidBFFileName" runat="server" />
                <asp:TextBox ID="hidBFExistNames" runat="server" />
                <asp:RadioButton ID="RadioButton5" runat="server" GroupName="Priority" />
                <asp:RadioButton ID="RadioButton6" runat="server" GroupName="Priority" />
                <uc:UCOperDate ID="ucOperDateStart" runat="server" />
                <uc:UCBranchNo ID="ucWarehouse" runat="server" />
                <asp:TextBox ID="txtRunDay" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="btnSave" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
