<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Main.VipAnalysis" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>会员分析</h3>
<ul>
    <li><a href="../Echart/RptVipChargeConsumeAnalysis.aspx">会员消费</a></li>
    <li><a href="../Echart/RptVipIntegralRecord.aspx">会员消费记录</a></li>
    <li><a href="../Echart/RptVipSaleRankAnalysis.aspx">会员消费排行</a></li>
    <li><a href="../Vip/MRptVipSale.aspx">会员销售</a></li>
    <li><a href="../Vip/MMakeVipCard.aspx">办卡</a></li>
</ul>
</asp:Content>
