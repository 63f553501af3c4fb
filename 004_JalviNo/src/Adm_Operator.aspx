<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_Operator" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>操作员</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:DropDownList ID="ddlTreeSelect" runat="server" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged" AutoPostBack="true" >
                    <asp:ListItem Value="0">角色</asp:ListItem>
                    <asp:ListItem Value="1">区域</asp:ListItem>
                    <asp:ListItem Value="2">分店</asp:ListItem>
                </asp:DropDownList>
                <asp:TreeView ID="TVOpertor" runat="server" OnSelectedNodeChanged="TVOpertor_SelectedNodeChanged" />
                <asp:Button ID="btnInsert" runat="server" OnClick="btnInsert_Click" />
                <asp:Button ID="btnModify" runat="server" OnClick="btnModify_Click" />
                <asp:Button ID="btnDelete" runat="server" />
                <asp:Button ID="btnCopy" runat="server" OnClick="btnCopy_Click" />
                <asp:Button ID="btnGrintCoty" runat="server" OnClick="btnGrintCoty_Click" />
                <asp:Button ID="btnColomnSetCopy" runat="server" OnClick="btnColomnSetCopy_Click" />
                <asp:Button ID="btnPrint" runat="server" OnClick="btnPrint_Click" />
                <asp:Button ID="btnSet" runat="server" OnClick="btnSet_Click" />
                <asp:Button ID="btnReturn" runat="server" />
                <asp:TextBox ID="hidIsSetClick" runat="server" />
                <asp:TextBox ID="hidRolesNo" runat="server" />
                <asp:TextBox ID="hidParentRole" runat="server" />
                <asp:TextBox ID="hidTic" runat="server" />
                <asp:TextBox ID="hidSelectRoleId" runat="server" />
                <asp:TextBox ID="hidBtnState" runat="server" />
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
                <asp:TextBox ID="hidOperatorID" runat="server" />
                <asp:TextBox ID="hidOperatorsID" runat="server" />
                <asp:TextBox ID="hidPar" runat="server" />
                <asp:TextBox ID="txtOperorId" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <evw:GridViewEx ID="gvOperorList" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="gvOperorList_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx DataTextField="oper_id" HeaderText="操作员编码" />
                        <evw:BoundFieldEx DataField="oper_name" HeaderText="姓名" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_no" HeaderText="机构" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_name" HeaderText="机构名称" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="role_name" HeaderText="角色" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Panel ID="pnlCopy" runat="server"></asp:Panel>
                <asp:TextBox ID="hidCheckedOper" runat="server" />
                <asp:TextBox ID="hidCopyType" runat="server" />
                <asp:Label ID="lblPnlTitle" runat="server" />
                <uc:UCBaseCode ID="txtRole" runat="server" />
                <asp:TextBox ID="hidbranchtype" runat="server" />
                <asp:TextBox ID="keyWord" runat="server" />
                <asp:Button ID="select" runat="server" OnClick="select_OnClick" />
                <evw:GridViewEx ID="gvOperaters" runat="server" PageSize="20" />
                <asp:Button ID="btnCopySave" runat="server" OnClick="btnCopySave_Click" />
                <asp:Button ID="btnCopyClose" runat="server" OnClick="btnCopyClose_Click" />
                <button id="btnDelect" runat="server" type="button" onserverclick="btnDelect_Click">删除</button>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
