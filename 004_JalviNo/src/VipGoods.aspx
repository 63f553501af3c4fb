<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_VipGoods" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员礼品</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"><tr><td></td></tr></table>
                <asp:TextBox ID="hidFlowId" runat="server" style="display:none" />
                <asp:TextBox ID="hidVgNo" runat="server" style="display:none" />
                <asp:TextBox ID="hidBranchNo" runat="server" style="display:none" />
                <asp:TextBox ID="hidbdate" runat="server" style="display:none" />
                <asp:TextBox ID="hidedate" runat="server" style="display:none" />
                <asp:TextBox ID="hidParentCls" runat="server" style="display:none" />
                <asp:Button ID="btnRefresh" runat="server" style="display:none" OnClick="btnRefresh_Click" />
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">新增</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">修改</button>
                <button id="btnCopy" runat="server" type="button" onserverclick="btnCopy_Click">复制</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">删除</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">打印</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">列设置</button>
                <button id="btnReturn" runat="server" type="button">返回</button>
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvItemGift" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemGift_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="item_no" HeaderText="礼品编码" />
                        <evw:BoundFieldEx DataField="item_name" HeaderText="礼品名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vg_type" HeaderText="礼品类型" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="cert_amt" HeaderText="券面额" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vg_num" HeaderText="数量" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vip_limit_qty" HeaderText="每人限领" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vg_vip_num" HeaderText="积分" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vg_vip_cash" HeaderText="现金" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_name" HeaderText="分店名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="分店" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vg_bdate" HeaderText="开始日期" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vg_edate" HeaderText="结束日期" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_flag" HeaderText="设置分店" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="flow_id" HeaderText="流水号" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
