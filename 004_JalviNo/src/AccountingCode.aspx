<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_AccountingCode" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>账务代码</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table><tr id="trJf" runat="server"><td></td></tr><tr id="trJk" runat="server"><td></td></tr><tr id="trOpenDrawerFlag" runat="server"><td></td></tr><tr><td id="tdAcc_flag" runat="server"></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" />
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
                <evw:GridViewEx ID="gvItemFabric" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemFabric_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="pay_way" HeaderText="编码" />
                        <evw:BoundFieldEx DataField="pay_name" HeaderText="名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="rate" HeaderText="比率" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="pay_memo" HeaderText="备注" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="jf_flag_name" HeaderText="积分" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="jk_flag_name" HeaderText="加扣" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="acc_flag" HeaderText="启用" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="open_drawer_flag" HeaderText="开钱箱" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidPayType" runat="server" />
                <asp:Label ID="lbItemCls" runat="server" />
                <asp:TextBox ID="txtPayWay" runat="server" />
                <asp:TextBox ID="txtPayName" runat="server" />
                <asp:TextBox ID="txt_rate" runat="server" />
                <asp:TextBox ID="txtMemo" runat="server" />
                <asp:CheckBox ID="cbxJf_flag" runat="server" />
                <asp:CheckBox ID="cbxJk_flag" runat="server" />
                <div id="jk_tips" runat="server"></div>
                <asp:CheckBox ID="cbxAcc_Flag" runat="server" />
                <asp:CheckBox ID="cbxOpenDrawerFlag" runat="server" />
                <asp:CheckBox ID="chkInsert" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
        <asp:Button ID="btnInsert" runat="server" Text="新增" OnClick="btnInsert_Click" />
        <asp:Button ID="btnSet" runat="server" Text="列设置" OnClick="btnSet_Click" />
        <asp:Button ID="btnPrint" runat="server" Text="打印" OnClick="btnPrint_Click" />
        <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" />
    </form>
</body>
</html>
