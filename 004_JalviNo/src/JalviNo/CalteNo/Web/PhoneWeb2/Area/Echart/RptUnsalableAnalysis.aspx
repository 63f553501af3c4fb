<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Echart.RptUnsalableAnalysis" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>商品进销存（滞销）</h3>
<div id="q" data-api="RptJxcDaySumQuery/Query" data-report="1">
    <label>从 <input name="start_date" type="date" /></label> <label>到 <input name="end_date" type="date" /></label> <label>分店 <input name="branch_no" /></label>
    <button type="button" onclick="M.run('q')">查询</button>
</div>
<table id="q_sum"></table>
<table id="q_out"></table>
</asp:Content>
<asp:Content ContentPlaceHolderID="scripts" runat="server">
<script>M.run('q');</script>
</asp:Content>
