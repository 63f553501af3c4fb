<%@ Page Language="C#" MasterPageFile="MRpt.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt.RptSellManTargetAnalysis" %>
<asp:Content ContentPlaceHolderID="query" runat="server">
<h3>营业员目标完成</h3>
<div id="q" data-api="RptTargetSellManDay/Query" data-report="1">
    <label>从 <input name="start_date" type="date" /></label> <label>到 <input name="end_date" type="date" /></label> <label>分店 <input name="branch_no" /></label>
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
