<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Rtm_RegisteKLKLShop" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="act" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<%@ Register TagPrefix="uc" TagName="UCBranchNo" Src="~/Controls/UCBranchNo.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>考拉考拉门店登记</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <button id="btnInsert" runat="server" type="button" onserverclick="btnInsert_Click">btnInsert</button>
                <button id="btnModify" runat="server" type="button" onserverclick="btnModify_Click">btnModify</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_Click">btnDelete</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">btnPrint</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">btnSet</button>
                <button id="btnReturn" runat="server" type="button">btnReturn</button>
                <asp:TextBox ID="hidOpenUrl" runat="server" />
                <asp:TextBox ID="hidSheet_No" runat="server" />
                <asp:TextBox ID="hidApprove_Flag" runat="server" />
                <asp:TextBox ID="hidOrder_Status" runat="server" />
                <asp:TextBox ID="txtKeyword" runat="server" />
                <asp:Button ID="btnQuery" runat="server" Text="btnQuery" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvKLKLList" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvKLKLList_RowDataBound">
                    <Columns>
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="分店编码" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_name" HeaderText="分店名称" ReadOnly="true" />
                        <evw:HyperLinkFieldEx DataTextField="shopid" HeaderText="shopid" />
                        <evw:BoundFieldEx DataField="other" HeaderText="备注" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="oper_date" HeaderText="操作时间" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Panel ID="modalPanel" runat="server"></asp:Panel>
                <asp:Panel ID="panelHeader" runat="server"></asp:Panel>
                <asp:Label ID="lblClsTitle" runat="server" />
                <uc:UCBranchNo ID="txtBranchNo" runat="server" />
                <asp:TextBox ID="txtShopID" runat="server" />
                <asp:TextBox ID="txtMemo" runat="server" />
                <asp:CheckBox ID="chkInsert" runat="server" />
                <asp:Label ID="lbInfo" runat="server" />
                <asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
                <asp:Button ID="btnClose" runat="server" Text="btnClose" />
                <act:ModalPopupExtender ID="ModalPopupExtender" runat="server" TargetControlID="btnInsert" PopupControlID="modalPanel" />
                <asp:TextBox ID="hidIsNew" runat="server" />
                <asp:TextBox ID="hidBranchNo" runat="server" />
                <asp:TextBox ID="hidShopId" runat="server" />
                <asp:TextBox ID="hidGvColIndex" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
