<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_GoodSaleSetting" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>畅销商品设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="hidGGNO" runat="server" />
                <asp:TextBox ID="hidBFNO" runat="server" />
                <asp:TextBox ID="hidBFFileName" runat="server" />
                <input id="hidBFAdd" runat="server" type="button" value="hidBFAdd" onserverclick="hidBFAdd_Click" />
                <asp:TextBox ID="hidBFExistNames" runat="server" />
                <asp:RadioButton ID="rdoGoodSaleSetY" runat="server" GroupName="rdoGoodSaleSet" />
                <asp:RadioButton ID="rdoGoodSaleSetN" runat="server" GroupName="rdoGoodSaleSet" />
                <asp:TextBox ID="txtDays" runat="server" />
                <asp:TextBox ID="txtTop" runat="server" />
                <asp:Button ID="btnAuto" runat="server" Text="btnAuto" OnClick="btnAuto_Click" />
                <asp:Button ID="btnAddfBF" runat="server" Text="btnAddfBF" />
                <asp:Button ID="btnDelBF" runat="server" Text="btnDelBF" OnClick="btnDelBF_ServerClick" />
                <evw:GridViewEx ID="gvBF" runat="server" AutoGenerateColumns="false" PageSize="20" OnCellEdit="gvBF_CellEdit">
                    <Columns>
                        <evw:BoundFieldEx DataField="rownumber" HeaderText="行号" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="item_no" HeaderText="商品编码" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="item_name" HeaderText="商品名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="memo" HeaderText="备注" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
                <asp:Button ID="Button2" runat="server" Text="Button2" />
                <asp:HiddenField ID="HSelectItems" runat="server" />
                <asp:Button ID="btnItemSelect" runat="server" Text="btnItemSelect" OnClick="btnItemSelect_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
