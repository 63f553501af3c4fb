<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Prc_GiftCertificateSet" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>礼券设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"><tr><td></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItem_clsno_SelectedNodeChanged" />
                <button id="btnQuery" runat="server" type="button" onserverclick="btnQuery_Click">查询</button>
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">新增</button>
                <button id="btnModify" runat="server" type="button">修改</button>
                <button id="btnCopy" runat="server" type="button">复制</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">删除</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">打印</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">列设置</button>
                <button id="btnReturn" runat="server" type="button">返回</button>
                <asp:TextBox ID="hidGiftNo" runat="server" />
                <asp:Image ID="Image3" runat="server" />
                <uc:UCOperDate ID="txtOperDate" runat="server" />
                <asp:TextBox ID="txtCertCode" runat="server" />
                <asp:DropDownList ID="ddlSendStatus" runat="server">
                    <asp:ListItem Value="" Text="全部" />
                    <asp:ListItem Value="0" Text="未发放" />
                    <asp:ListItem Value="1" Text="已发放" />
                </asp:DropDownList>
                <asp:DropDownList ID="ddlUsedScene" runat="server">
                    <asp:ListItem Value="" Text="全部" />
                </asp:DropDownList>
                <asp:TextBox ID="txtMemo" runat="server" />
                <asp:Image ID="Image4" runat="server" />
                <evw:GridViewEx ID="gvList" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvList_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="cert_code" HeaderText="券编码" />
                        <evw:BoundFieldEx DataField="cert_clsno" HeaderText="券类别" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="send_status" HeaderText="发放状态" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="usedscene" HeaderText="使用场景" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="memo" HeaderText="备注" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="oper_date" HeaderText="操作日期" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
