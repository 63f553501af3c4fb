<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_SelectUsersForMac" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>请选择用户</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divDetail" runat="server"></div>
                <asp:Label ID="lblTitel" runat="server" />
                <asp:Label ID="lblQuery" runat="server" />
                <asp:TextBox ID="txtQuery" runat="server" />
                <asp:Button ID="hidQuery" runat="server" OnClick="hidQuery_Click" />
                <asp:Button ID="btnOK" runat="server" />
                <asp:Button ID="btnClose" runat="server" />
                <evw:GridViewEx ID="gvUsers" runat="server" AutoGenerateColumns="false" PageSize="20">
                    <Columns>
                        <evw:BoundFieldEx DataField="oper_id" HeaderText="操作员编码" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="oper_name" HeaderText="姓名" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="机构" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="is_grant" HeaderText="已授权" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
    </form>
</body>
</html>
