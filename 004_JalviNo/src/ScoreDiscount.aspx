<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_ScoreDiscount" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>积分折扣</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:Button ID="btnInsert" runat="server" Text="新增" OnClick="btnInsert_Click" />
        <asp:Button ID="btnModify" runat="server" Text="修改" OnClick="btnModify_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="btnDelete_Click" />
        <asp:Button ID="btnRefresh" runat="server" Text="刷新" OnClick="btnRefresh_Click" />
        <asp:Button ID="btnPrint" runat="server" Text="打印" OnClick="btnPrint_Click" />
        <asp:Button ID="btnSet" runat="server" Text="列设置" OnClick="btnSet_Click" />
        <asp:TextBox ID="hidTypeId" runat="server" style="display:none" />
        <asp:TextBox ID="hidAccNum" runat="server" style="display:none" />
        <evw:GridViewEx ID="gvScoreDiscount" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvScoreDiscount_RowDataBound">
            <Columns>
                <evw:HyperLinkFieldEx DataTextField="vip_type" HeaderText="会员类别" />
                <evw:BoundFieldEx DataField="type_name" HeaderText="类别名称" ReadOnly="true" />
                <evw:BoundFieldEx DataField="acc_disc" HeaderText="折扣" ReadOnly="true" />
                <evw:BoundFieldEx DataField="acc_num" HeaderText="积分" ReadOnly="true" />
                <evw:BoundFieldEx DataField="memo" HeaderText="备注" ReadOnly="true" />
            </Columns>
        </evw:GridViewEx>
    </form>
</body>
</html>
