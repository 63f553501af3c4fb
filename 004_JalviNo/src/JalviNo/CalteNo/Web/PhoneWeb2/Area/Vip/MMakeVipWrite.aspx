<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Vip.MMakeVipWrite" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>手机号是否已绑定会员</h3>
<div id="q" data-api="Common/IsBindMobile">
    <label>手机号 <input name="phone" /></label>
    <button type="button" onclick="M.run('q')">查询</button>
</div>
<table id="q_sum"></table>
<table id="q_out"></table>
</asp:Content>
<asp:Content ContentPlaceHolderID="scripts" runat="server">
<script>M.run('q');</script>
</asp:Content>
