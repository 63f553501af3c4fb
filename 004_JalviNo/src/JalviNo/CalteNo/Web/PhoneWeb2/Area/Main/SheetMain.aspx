<%@ Page Language="C#" MasterPageFile="../../MStandard.Master" AutoEventWireup="true" Inherits="JalviNo.CalteNo.Web.PhoneWeb2.Area.Main.SheetMain" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3>单据</h3>
<ul>
    <li><a href="../Pur/MPOSheet.aspx">采购订单</a></li>
    <li><a href="../Pur/MPISheet.aspx">采购收货</a></li>
    <li><a href="../Pur/MROSheet.aspx">采购退货</a></li>
    <li><a href="../Rtm/MAOSheet.aspx">调价单</a></li>
    <li><a href="../Stm/MJOSheet.aspx">库存调整</a></li>
    <li><a href="../Stm/MOOSheet.aspx">调出单</a></li>
    <li><a href="../Wsm/MSOSheet.aspx">批发订单</a></li>
    <li><a href="../Wsm/MSSSheet.aspx">批发销售</a></li>
    <li><a href="../Wsm/MRISheet.aspx">批发退货</a></li>
    <li><a href="../ElectronicScale/MScaleInfo.aspx">电子秤商品</a></li>
</ul>
</asp:Content>
