<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_OperatorStop" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControlNew" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>在线操作员</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divQuery">
            操作员：<uc:UCBaseCode ID="txtOperId" runat="server" />
            <asp:Image ID="Image3" runat="server" AlternateText="" />
            电脑：<asp:TextBox ID="txtComputer" runat="server" />
            <asp:Image ID="Image4" runat="server" AlternateText="" />
            <button id="btnQuery" runat="server" type="button" onserverclick="btnQuery_Click">查询</button>
            <button id="btnDelect" runat="server" type="button" onserverclick="btnDelect_Click">踢出</button>
            <asp:TextBox ID="hidFlowId" runat="server" style="display:none" />
        </div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <evw:GridViewEx ID="gvRpt" runat="server" PageSize="20" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
