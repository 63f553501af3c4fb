<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/RptMaster.master" Inherits="ProCode_Vip_RptVipInfoQuery" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCBranchNo" Src="~/Controls/UCBranchNo.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="MPContent" runat="server">
    <uc:UCOperDate ID="txtOperDate" runat="server" />
    <uc:UCBranchNo ID="txtBranch" runat="server" />
    <uc:UCBaseCode ID="txtCardType" runat="server" />
    <asp:TextBox ID="txtCardId" runat="server" />
    <asp:TextBox ID="txtCardNo" runat="server" />
    <asp:TextBox ID="txtTel" runat="server" />
    <evw:GridViewEx ID="gvRpt" runat="server" AutoGenerateColumns="false" PageSize="20">
        <Columns>
            <evw:BoundFieldEx DataField="card_id" HeaderText="会员卡号" ReadOnly="true" />
            <evw:BoundFieldEx DataField="card_no" HeaderText="卡面号" ReadOnly="true" />
            <evw:BoundFieldEx DataField="vip_name" HeaderText="会员姓名" ReadOnly="true" />
            <evw:BoundFieldEx DataField="type_name" HeaderText="会员等级" ReadOnly="true" />
            <evw:BoundFieldEx DataField="branch_name" HeaderText="发卡机构" ReadOnly="true" />
            <evw:BoundFieldEx DataField="mobile" HeaderText="手机" ReadOnly="true" />
            <evw:BoundFieldEx DataField="acc_num" HeaderText="积分" ReadOnly="true" />
            <evw:BoundFieldEx DataField="vip_start_date" HeaderText="开始日期" ReadOnly="true" />
            <evw:BoundFieldEx DataField="vip_end_date" HeaderText="结束日期" ReadOnly="true" />
            <evw:BoundFieldEx DataField="oper_date" HeaderText="建档日期" ReadOnly="true" />
        </Columns>
    </evw:GridViewEx>
</asp:Content>
