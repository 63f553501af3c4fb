<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.ElectronicScale.MScaleInfo" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>电子秤商品</h3>
<div id="q" data-api="Common/MQueryItems">
    <label>查找 <input name="searchVal" /></label><input type="hidden" name="transNo" value="Scale" /><input type="hidden" name="topNum" value="100" />
    <button type="button" onclick="M.run('q')">查询</button>
</div>
<table id="q_sum"></table>
<table id="q_out"></table>
</asp:Content>
<asp:Content ContentPlaceHolderID="scripts" runat="server">
<script>M.run('q');</script>
</asp:Content>
