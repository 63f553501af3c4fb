<%@ Page Language="C#" MasterPageFile="../MSheetPage.master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm.MSOSheet" %>
<asp:Content ContentPlaceHolderID="search" runat="server">
<h3>批发订单</h3>
<div id="s" data-api="Common/MQueryItems">
    <label>分店 <select name="branchNo" data-api="Common/MQueryBranchesForSheet" data-body='{"tradeType":"","filterTradeType":""}'></select></label>
    <input type="hidden" name="transNo" value="SO" /><input type="hidden" name="topNum" value="20" />
    <label>商品 <input name="searchVal" /></label>
    <button type="button" onclick="M.find('s', 'i')">查找商品</button>
</div>
<table id="s_out"></table>
</asp:Content>
<asp:Content ContentPlaceHolderID="detail" runat="server">
<div id="i" data-api="Common/MQueryItemSaleInfo"><input type="hidden" name="item_no" /><input type="hidden" name="branch_no" /></div>
<table id="i_out"></table>
</asp:Content>
<asp:Content ContentPlaceHolderID="scripts" runat="server">
<script>M.picks();</script>
</asp:Content>
