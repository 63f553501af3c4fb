<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Stm_RptBranchStockQuery" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>门店库存分布报表</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    仓库 <uc:UCBaseCode ID="ucWarehouse" runat="server" />
                    货号 <asp:TextBox ID="txtItemNo" runat="server" />
                    自编码 <asp:TextBox ID="txtItemSubno" runat="server" />
                    类别 <uc:UCBaseCode ID="ucItemCls" runat="server" />
                    品牌 <uc:UCBaseCode ID="ucTrandMark" runat="server" />
                    供应商 <uc:UCBaseCode ID="ucSupplier" runat="server" />
                    区域 <uc:UCBaseCode ID="txtBranchArea" runat="server" />
                    <asp:Button ID="btnQuery" runat="server" Text="导出" OnClick="btnQuery_Click" />
                    <div id="SheetDetailDiv"></div>
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
