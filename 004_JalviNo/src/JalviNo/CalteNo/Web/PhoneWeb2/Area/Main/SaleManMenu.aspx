<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Main.SaleManMenu" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>营业员</h3>
<ul>
    <li><a href="../Rpt/RptSaleManPerAnalysis.aspx">营业员业绩</a></li>
    <li><a href="../Rpt/RptSellManTargetAnalysis.aspx">营业员目标完成</a></li>
    <li><a href="../Rpt/SaleManPlanAnalysis.aspx">营业员销售计划</a></li>
    <li><a href="../Rpt/RptSaleManCreateVipAnalysis.aspx">营业员会员销售</a></li>
</ul>
</asp:Content>
