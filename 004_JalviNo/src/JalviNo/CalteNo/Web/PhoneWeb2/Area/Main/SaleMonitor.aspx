<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Main.SaleMonitor" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>销售监控</h3>
<div id="q" data-api="SalesStatistics/LoadDailyRates">
    <label>日期 <input name="date" type="date" /></label>
    <button type="button" onclick="M.run('q')">查询</button>
</div>
<table id="q_sum"></table>
<table id="q_out"></table>
</asp:Content>
<asp:Content ContentPlaceHolderID="scripts" runat="server">
<script>M.run('q');</script>
</asp:Content>
