<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemOutDis" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品废弃及恢复</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table><tr id="trYearSeason" runat="server" visible="false"><td></td></tr></table>
                <asp:RadioButtonList ID="rdoItemState" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rdoItemState_SelectedIndexChanged"><asp:ListItem Value="1" Selected="True">正常商品</asp:ListItem><asp:ListItem Value="0">废弃商品</asp:ListItem></asp:RadioButtonList>
                <asp:DropDownList ID="ddlTreeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">类别</asp:ListItem><asp:ListItem Value="1">品牌</asp:ListItem><asp:ListItem Value="2">供应商</asp:ListItem></asp:DropDownList>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItem_clsno_SelectedNodeChanged" />
                <button type="button" id="btnOut" runat="server" onserverclick="btnOut_Click">btnOut</button>
                <button type="button" id="btnRecover" runat="server" onserverclick="btnRecover_Click">btnRecover</button>
                <input type="text" id="hideFileName" runat="server" />
                <input type="file" id="fileUploadItemNo" runat="server" />
                <button type="button" id="btnImport" runat="server" onserverclick="btnImport_Click">btnImport</button>
                <button type="button" id="btnExport" runat="server" onserverclick="btnExport_Click">btnExport</button>
                <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">btnPrint</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">btnSet</button>
                <button type="button" id="btnReturn" runat="server">btnReturn</button>
                <asp:TextBox ID="hidChkRow" runat="server" />
                <uc:UCBaseCode ID="ucCls" runat="server" />
                <uc:UCBaseCode ID="ucBrand" runat="server" />
                <uc:UCBaseCode ID="txtSupNo" runat="server" />
                <uc:UCBaseCode ID="txtItemNo" runat="server" />
                <uc:UCBaseCode ID="ucYear" runat="server" />
                <uc:UCBaseCode ID="ucSeason" runat="server" />
                <asp:TextBox ID="txtMonth" runat="server" />
                <uc:UCCalendar ID="txtBuildDate" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="true" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
