<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemElementSet" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControlNew" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>混售商品成分设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table id="mainTB" runat="server"><tr><td></td></tr></table>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" />
                <button type="button" id="btnQuery" runat="server" onserverclick="btnQuery_Click">查询</button>
                <button type="button" id="btnSave" runat="server" onclick="__doPostBack('btnSave','SaveSheet');">保存</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">列设置</button>
                <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">打印</button>
                <button type="button" id="btnReturn" runat="server">返回</button>
                <asp:TextBox ID="hidOpenUrl" runat="server" style="display:none" />
                <asp:TextBox ID="hidSheet_No" runat="server" style="display:none" />
                <asp:TextBox ID="hidApprove_Flag" runat="server" style="display:none" />
                <asp:TextBox ID="hidOrder_Status" runat="server" style="display:none" />
                <input type="hidden" id="hidDetailData" runat="server" />
                <input type="hidden" id="hidSysParams" runat="server" />
                <asp:TextBox ID="txtQuery" runat="server" />
                <asp:Button ID="btnINQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
                <asp:TextBox ID="txtBranchNo" runat="server" />
                <asp:Button ID="btnSetCompose" runat="server" Text="复制成分" OnClick="btnSetCompose_Click" />
                <uc:UCCalendar ID="ucOperDate" runat="server" />
                <asp:Button ID="btnReSet" runat="server" Text="成分重算" OnClick="btnReSet_Click" />
                <asp:Image ID="Image4" runat="server" />
                <evw:GridViewEx ID="gvSheetQuery" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvSheetQuery_RowDataBound">
                    <Columns>
                        <evw:HyperLinkFieldEx ColName="item_no" DataTextField="item_no" HeaderText="货号" NavigateUrl="#" />
                        <evw:BoundFieldEx DataField="item_subno" HeaderText="自编码" />
                        <evw:BoundFieldEx DataField="item_name" HeaderText="品名" />
                        <evw:BoundFieldEx DataField="unit_no" HeaderText="单位" />
                        <evw:BoundFieldEx DataField="item_size" HeaderText="规格" />
                        <evw:BoundFieldEx DataField="sale_price" HeaderText="零售价" />
                    </Columns>
                </evw:GridViewEx>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
                <asp:Image ID="Image2" runat="server" />
                <asp:Button ID="ImgDeleteRow" runat="server" Text="删除行" OnClick="btnDeleteRow_Click" />
                <evw:GridViewEx ID="gvStandard" runat="server" AutoGenerateColumns="false" OnCellEdit="gvStandard_CellEdit">
                    <Columns>
                        <evw:BoundFieldEx DataField="item_no" HeaderText="货号" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="item_name" HeaderText="品名" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="sale_price" HeaderText="零售价" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="item_qty" HeaderText="数量" GlobalFormat="Number" />
                    </Columns>
                </evw:GridViewEx>
                <asp:Button ID="btnSelectRow" runat="server" OnClick="btnSelectRow_Click" style="display:none" />
                <asp:HiddenField ID="HSelectID" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
