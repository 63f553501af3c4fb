<%@ Page Language="C#" MasterPageFile="../MSheetQueryPage.master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Rtm.MAOSheetQuery" %>
<asp:Content ContentPlaceHolderID="search" runat="server">
<h3>调价单查询</h3>
</asp:Content>
<asp:Content ContentPlaceHolderID="detail" runat="server">

</asp:Content>
