<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_JCPlan" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>计次方案</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table>
                    <tr id="trToolbar" runat="server"><td>
                        <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">新增</button>
                        <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">修改</button>
                        <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">删除</button>
                        <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">列设置</button>
                        <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">打印</button>
                    </td></tr>
                </table>
                <button id="btnSelect" runat="server" type="button">选择</button>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" />
                <asp:TextBox ID="txtQuery" runat="server" Text="关键字可输入编号、名称进行查询" />
                <button id="btnQuery" runat="server" type="button" onserverclick="btnQuery_Click">查询</button>
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidParent" runat="server" />
                <asp:HiddenField ID="hidMenuId" runat="server" />
                <asp:HiddenField ID="hidTreeSelectedValue" runat="server" />
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
                <asp:Button ID="hidBtn" runat="server" OnClick="hidBtn_Click" />
                <evw:GridViewEx ID="gvItemFabric" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemFabric_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="server_no" HeaderText="方案编号" />
                        <evw:BoundFieldEx DataField="server_name" HeaderText="方案名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="建立机构" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="store_count" HeaderText="次数" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="store_amt" HeaderText="金额" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="valid_days" HeaderText="有效天数" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="memo" HeaderText="备注" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
