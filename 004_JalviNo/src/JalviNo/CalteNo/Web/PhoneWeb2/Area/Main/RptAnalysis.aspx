<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Main.RptAnalysis" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>销售分析</h3>
<ul>
    <li><a href="../Echart/RptTodaySale.aspx">今日分时销售</a></li>
    <li><a href="../Echart/RptUnsalableAnalysis.aspx">滞销分析</a></li>
    <li><a href="../Echart/SaleManPlanAnalysis.aspx">营业员目标完成</a></li>
    <li><a href="../Rpt/RptMenu.aspx">报表</a></li>
</ul>
</asp:Content>
