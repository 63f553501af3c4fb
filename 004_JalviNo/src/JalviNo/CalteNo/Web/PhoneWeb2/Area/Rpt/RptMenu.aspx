<%@ Page Language="C#" MasterPageFile="MRpt.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt.RptMenu" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>报表</h3>
<ul>
    <li><a href="RptTodaySales.aspx">今日销售</a></li>
    <li><a href="RptSalesAmountOfToDayQuery.aspx">今日各门店销售</a></li>
    <li><a href="RptSaleQueryByItem.aspx">商品销售查询</a></li>
    <li><a href="RptSaleQueryByPos.aspx">收银机销售查询</a></li>
    <li><a href="RptSaleQueryByStore.aspx">门店销售查询</a></li>
    <li><a href="RptGoodSalesOrder.aspx">商品销售排行</a></li>
    <li><a href="RptMonthSaleSum.aspx">月度销售汇总</a></li>
    <li><a href="RptSaleAnalysisForBigClass.aspx">类别销售分析</a></li>
    <li><a href="RptStockQueryForBranch.aspx">门店库存</a></li>
    <li><a href="RptStockQueryForCls.aspx">类别库存</a></li>
    <li><a href="RptStockQueryForItem.aspx">商品库存</a></li>
    <li><a href="RptCashierBill.aspx">收银员账单</a></li>
    <li><a href="RptCashierBillPaysAnalysis.aspx">付款方式分析</a></li>
    <li><a href="RptBranchTargetAnalysis.aspx">门店目标完成</a></li>
    <li><a href="RptCustomerConsumeAnalysis.aspx">会员消费分析</a></li>
    <li><a href="RptBranchVipSaleOrders.aspx">门店会员销售</a></li>
    <li><a href="RptVipSaleRankAnalysis.aspx">会员消费排行</a></li>
    <li><a href="RptItemQuery.aspx">商品查询</a></li>
</ul>
</asp:Content>
