<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_JCType" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>计次类型</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"><tr><td></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" />
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">btnInsert</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <asp:TextBox ID="hidClsNo" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
                <evw:GridViewEx ID="gvItemFabric" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvItemFabric_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="code_id" HeaderText="编码" />
                        <evw:BoundFieldEx DataField="code_name" HeaderText="名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="memo" HeaderText="备注" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Label ID="lbItemCls" runat="server" />
                <asp:TextBox ID="txtCodeID" runat="server" />
                <asp:TextBox ID="txtCodeName" runat="server" />
                <asp:TextBox ID="txtMemo" runat="server" />
                <asp:TextBox ID="hidIsChanged" runat="server" />
                <asp:CheckBox ID="chkInsert" runat="server" />
                <asp:Label ID="lbInfo" runat="server" />
                <asp:Button ID="btnSave" runat="server" OnClick="btnSave_Click" />
                <asp:Button ID="btnBack" runat="server" OnClick="btnBack_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
