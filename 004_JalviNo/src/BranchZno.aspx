<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_BranchZfb" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>分店字母编码</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <evw:GridViewEx ID="gvTendItemList" runat="server" AutoGenerateColumns="false" PageSize="20" OnCellEdit="gvTendItemList_CellEdit">
                    <Columns>
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="分店编码" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_name" HeaderText="分店名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_zno" HeaderText="字母编码" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    </form>
</body>
</html>
