<%@ Page Language="C#" MasterPageFile="../MSheetQueryPage.master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Wsm.MSSSheetQuery" %>
<asp:Content ContentPlaceHolderID="search" runat="server">
<h3>批发销售单查询</h3>
</asp:Content>
<asp:Content ContentPlaceHolderID="detail" runat="server">

</asp:Content>
