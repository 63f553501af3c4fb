<%@ Page Language="C#" MasterPageFile="MRpt.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Rpt.SaleManPlanAnalysis" %>
<asp:Content ContentPlaceHolderID="query" runat="server">
<h3>营业员销售计划</h3>
<div id="q" data-api="Common/QuerySalemanTarget">
    <input type="hidden" name="rows" value="100" /><input type="hidden" name="page" value="1" /><label>查找 <input name="query" /></label>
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
