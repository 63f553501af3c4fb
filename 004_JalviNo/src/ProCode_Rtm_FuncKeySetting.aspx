<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_FuncKeySetting" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>POS功能键设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"></table>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidPayType" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:Button ID="btnRefresh" runat="server" Text="btnRefresh" OnClick="btnRefresh_Click" />
                <evw:GridViewEx ID="gvItemFabric" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemFabric_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="func_id" HeaderText="功能编码" />
                        <evw:BoundFieldEx DataField="func_name" HeaderText="功能名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="func_udname" HeaderText="自定义名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="pos_key" HeaderText="POS键值" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:TextBox ID="txtFunId" runat="server" />
                <asp:TextBox ID="txtFunName" runat="server" />
                <asp:TextBox ID="txtFunUName" runat="server" />
                <asp:TextBox ID="txtPosKey" runat="server" />
                <asp:Label ID="lbInfo" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
                <asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
