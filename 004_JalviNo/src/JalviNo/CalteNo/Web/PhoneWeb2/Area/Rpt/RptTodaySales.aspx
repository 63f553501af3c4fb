<%@ Page Language="C#" MasterPageFile="MRpt.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt.RptTodaySales" %>
<asp:Content ContentPlaceHolderID="query" runat="server">
<h3>今日销售</h3>
<div id="q" data-api="SalesStatistics/LoadDailySalesSummeries">
    <label>日期 <input name="date" type="date" /></label>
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
