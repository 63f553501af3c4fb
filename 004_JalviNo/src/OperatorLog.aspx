<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_OperatorLog" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>操作日志</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <button id="btnQuery" runat="server" type="button" onserverclick="btnQuery_Click">btnQuery</button>
                <button id="btnDelect" runat="server" type="button" onserverclick="btnDelect_Click">btnDelect</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <button id="btnReturn" runat="server" type="button">btnReturn</button>
                <asp:TextBox ID="hidFlowId" runat="server" />
                <asp:Image ID="Image3" runat="server" />
                <uc:UCOperDate ID="ucDate" runat="server" />
                <uc:UCBaseCode ID="txtOperId" runat="server" />
                <uc:UCBaseCode ID="txtBranch" runat="server" />
                <asp:TextBox ID="txtTranNo" runat="server" />
                <asp:TextBox ID="txtDescription" runat="server" />
                <asp:Image ID="Image4" runat="server" />
                <evw:GridViewEx ID="gvRpt" runat="server" AutoGenerateColumns="false" PageSize="20">
                    <Columns>
                        <evw:BoundFieldEx DataField="flow_id" HeaderText="序号" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="oper_date" HeaderText="时间" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="oper_id" HeaderText="操作员" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="oper_name" HeaderText="姓名" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="机构" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="computer_name" HeaderText="电脑" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="trans_no" HeaderText="模块" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="modify_values" HeaderText="修改项目" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="modify_type" HeaderText="操作" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="description" HeaderText="说明" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="memo" HeaderText="备注" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
