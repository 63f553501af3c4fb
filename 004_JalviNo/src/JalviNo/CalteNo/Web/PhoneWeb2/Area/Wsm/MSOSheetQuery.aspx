<%@ Page Language="C#" MasterPageFile="../MSheetQueryPage.master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm.MSOSheetQuery" %>
<asp:Content ContentPlaceHolderID="search" runat="server">
<h3>批发订单查询</h3>
<div>
    <label>分店 <select name="branchNo" data-api="Common/MQueryBranchesForSheet" data-body='{"tradeType":"","filterTradeType":""}'></select></label>
    <label>客户 <select name="custNo" data-api="Common/MQueryBalanceCustomers"><option value=""></option></select></label>
    <label>从 <input name="start_date" type="date" /></label> <label>到 <input name="end_date" type="date" /></label>
</div>
</asp:Content>
<asp:Content ContentPlaceHolderID="detail" runat="server">

</asp:Content>
<asp:Content ContentPlaceHolderID="scripts" runat="server">
<script>M.picks();</script>
</asp:Content>
