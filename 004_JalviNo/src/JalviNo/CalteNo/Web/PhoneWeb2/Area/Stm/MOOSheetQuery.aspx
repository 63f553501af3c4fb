<%@ Page Language="C#" MasterPageFile="../MSheetQueryPage.master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Stm.MOOSheetQuery" %>
<asp:Content ContentPlaceHolderID="search" runat="server">
<h3>调出单查询</h3>
</asp:Content>
<asp:Content ContentPlaceHolderID="detail" runat="server">

</asp:Content>
