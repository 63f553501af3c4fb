<%@ Page Language="C#" MasterPageFile="MRpt.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt.RptBranchVipSaleOrders" %>
<asp:Content ContentPlaceHolderID="query" runat="server">
<h3>门店会员销售</h3>
<div id="q" data-api="SalesStatistics/LoadMonthlyMemberSales">
    <label>月份 <input name="monthDesc" type="month" /></label> <label>分店 <input name="branch_no" value="ALL" /></label>
    <button type="button" onclick="M.run('q')">查询</button>
</div>
</asp:Content>
<asp:Content ContentPlaceHolderID="body" runat="server">
<table id="q_sum"></table>
<table id="q_out"></table>
</asp:Content>
<asp:Content ContentPlaceHolderID="scripts" runat="server">
<script>M.run('q');</script>
</asp:Content>
