<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_DuductClsSet" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>类别提成设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TreeView ID="TVVipType" runat="server" OnSelectedNodeChanged="TVVip_Type_SelectedNodeChanged" />
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">btnInsert</button>
                <button id="btnCopy" runat="server" type="button" onserverclick="btnCopy_Click">btnCopy</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <button id="btnReturn" runat="server" type="button">btnReturn</button>
                <asp:TextBox ID="hidCardID" runat="server" />
                <asp:TextBox ID="hidBranchNo" runat="server" />
                <asp:TextBox ID="hidPageIndex" runat="server" />
                <asp:Button ID="btnRefresh" runat="server" Text="btnRefresh" OnClick="btnRefresh_Click" />
                <asp:TextBox ID="txtCardID" runat="server" />
                <asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvVipInfoList" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvVipInfoList_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="branch_no" HeaderText="机构编码" />
                        <evw:BoundFieldEx DataField="branch_name" HeaderText="机构名称" ReadOnly="true" />
                        <evw:HyperLinkFieldEx DataTextField="item_clsno" HeaderText="类别编码" />
                        <evw:BoundFieldEx DataField="item_clsname" HeaderText="类别名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="cls_rate" HeaderText="提成比例" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="memo" HeaderText="备注" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
