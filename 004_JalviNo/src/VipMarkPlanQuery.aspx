<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_VipMarkPlanQuery" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员营销方案查询</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <uc:UCOperDate ID="txtOperDate" runat="server" />
                <asp:TextBox ID="txtSheetNo" runat="server" />
                <uc:UCBaseCode ID="txtOperID" runat="server" />
                <asp:TextBox ID="txtPlanName" runat="server" />
                <asp:RadioButtonList ID="rblApproveFlag" runat="server" RepeatDirection="Horizontal">
                    <asp:ListItem Value="" Text="全部" />
                    <asp:ListItem Value="0" Text="未审核" Selected="True" />
                    <asp:ListItem Value="1" Text="已审核" />
                    <asp:ListItem Value="2" Text="已终止" />
                </asp:RadioButtonList>
                <button id="btnQuery" runat="server" type="button" onserverclick="btnQuery_Click">查询</button>
                <button id="btnInsert" runat="server" type="button">新增</button>
                <button id="btnCopy" runat="server" type="button" onserverclick="btnCopy_Click">复制</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">删除</button>
                <button id="btnApprove" runat="server" type="button" onserverclick="btnApprove_Click">审核</button>
                <button id="btnStop" runat="server" type="button" onserverclick="btnStop_ServerClick">终止</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">打印</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">列设置</button>
                <asp:TextBox ID="ctl00_hidSheet_No" runat="server" style="display:none" />
                <div id="SheetDetailDiv">
                    <evw:GridViewEx ID="gvSheetQuery" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvSheetQuery_RowDataBound">
                        <Columns>
                            <evw:HyperLinkFieldEx DataTextField="plan_no" HeaderText="方案号" />
                            <evw:BoundFieldEx DataField="plan_name" HeaderText="方案名称" ReadOnly="true" />
                            <evw:BoundFieldEx DataField="approve_flag" HeaderText="审核状态" ReadOnly="true" />
                            <evw:BoundFieldEx DataField="branch_name" HeaderText="机构" ReadOnly="true" />
                            <evw:BoundFieldEx DataField="oper_id" HeaderText="制单人" ReadOnly="true" />
                            <evw:BoundFieldEx DataField="oper_date" HeaderText="制单日期" ReadOnly="true" />
                            <evw:BoundFieldEx DataField="approve_man" HeaderText="审核人" ReadOnly="true" />
                            <evw:BoundFieldEx DataField="approve_date" HeaderText="审核日期" ReadOnly="true" />
                        </Columns>
                    </evw:GridViewEx>
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
