<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_UpdateItemList" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品批量修改</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:DropDownList ID="ddlTreeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">类别</asp:ListItem><asp:ListItem Value="1">品牌</asp:ListItem><asp:ListItem Value="2">供应商</asp:ListItem></asp:DropDownList>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" OnTreeNodePopulate="TVItemType_OnTreeNodePopulate" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
                <button type="button" id="btnModify" runat="server" onserverclick="btnModify_Click">btnModify</button>
                <input type="text" id="hideFileName" runat="server" />
                <input type="file" id="fileUploadItemNo" runat="server" />
                <button type="button" id="btnImport" runat="server" onserverclick="Button1_Click">btnImport</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">btnSet</button>
                <button type="button" id="btnReturn" runat="server">btnReturn</button>
                <asp:TextBox ID="hidItemN0" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:TextBox ID="hidPageIndex" runat="server" />
                <asp:HiddenField ID="hidClsPPSup" runat="server" />
                <asp:HiddenField ID="hidMenuId" runat="server" />
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <input type="checkbox" id="chkItemOut" runat="server" />
                <input type="checkbox" id="chkItemAll" runat="server" /><span id="lbItemAll" runat="server">全部商品</span>
                <asp:TextBox ID="txtPageSize" runat="server" />
                <span id="labRemark" runat="server"></span>
                <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="true" OnRowDataBound="gvOrderList_RowDataBound" />
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
                <asp:TextBox ID="hidItemSheet_No" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
