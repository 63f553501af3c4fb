<%@ Page Language="C#" MasterPageFile="../MSheetQueryPage.master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Stm.MJOSheetQuery" %>
<asp:Content ContentPlaceHolderID="search" runat="server">
<h3>库存调整单查询</h3>
<div id="q" data-api="Common/MQueryCheckNos"><input type="hidden" name="rows" value="100" /><input type="hidden" name="page" value="1" /><label>盘点批号 <input name="query" /></label> <button type="button" onclick="M.run('q')">查询</button></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="detail" runat="server">
<table id="q_out"></table>
</asp:Content>
