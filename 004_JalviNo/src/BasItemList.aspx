<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_BasItemList" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品资料</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:DropDownList ID="ddlTreeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">类别</asp:ListItem><asp:ListItem Value="1">品牌</asp:ListItem><asp:ListItem Value="2">供应商</asp:ListItem></asp:DropDownList>
                <asp:TreeView ID="TVItemType" runat="server" OnSelectedNodeChanged="TVItemType_SelectedNodeChanged" OnTreeNodePopulate="TVItemType_OnTreeNodePopulate" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
                <button type="button" id="btnInsert" runat="server" onserverclick="btnInsert_Click">新增</button>
                <button type="button" id="btnClothesAdd" runat="server" visible="false" onserverclick="btnClothesAdd_Click">服装新增</button>
                <button type="button" id="btnCopy" runat="server" onserverclick="btnCopy_Click">复制</button>
                <button type="button" id="btnModify" runat="server" onserverclick="btnModify_Click">修改</button>
                <button type="button" id="btnDelete" runat="server" onserverclick="btnDelete_Click">删除</button>
                <button type="button" id="btnFilter" runat="server" onserverclick="btnFilter_Click">过滤</button>
                <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">打印</button>
                <button type="button" id="btnExport" runat="server" onserverclick="btnExport_Click">导出</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">列设置</button>
                <button type="button" id="btnUpWxd" runat="server" visible="false" onserverclick="btnUpWxd_ServerClick">上架</button>
                <button type="button" id="btnDownWxd" runat="server" visible="false" onserverclick="btnDownWxd_ServerClick">下架</button>
                <button type="button" id="btnReturn" runat="server">返回</button>
                <asp:TextBox ID="txtFiltrateOther" runat="server" style="display:none" />
                <asp:Button ID="btnfil" runat="server" OnClick="btnfil_Click" style="display:none" />
                <asp:TextBox ID="hidItemN0" runat="server" style="display:none" />
                <asp:TextBox ID="hidParentCls" runat="server" style="display:none" />
                <asp:TextBox ID="hidPageIndex" runat="server" style="display:none" />
                <asp:HiddenField ID="hidClsPPSup" runat="server" />
                <asp:HiddenField ID="hidMenuId" runat="server" />
                <asp:TextBox ID="hidChkRow" runat="server" style="display:none" />
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
                <input type="checkbox" id="chkItemOut" runat="server" />显示停售、淘汰、停购
                <input type="checkbox" id="chkPreciseMatch" runat="server" />精确匹配
                <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvOrderList_RowDataBound">
                    <Columns>
                        <evw:TemplateFieldEx ColName="row_number" HeaderText="行号" ColFlag="1"><ItemTemplate><%# Container.DataItemIndex + 1 %></ItemTemplate></evw:TemplateFieldEx>
                        <evw:CheckBoxFieldEx ColName="chk" HeaderText="选择" Visible="false" />
                        <evw:HyperLinkFieldEx ColName="item_no" DataTextField="item_no" HeaderText="货号" NavigateUrl="#" />
                        <evw:BoundFieldEx DataField="item_subno" HeaderText="自编码" />
                        <evw:BoundFieldEx DataField="item_name" HeaderText="品名" />
                        <evw:BoundFieldEx DataField="item_clsname" HeaderText="类别" />
                        <evw:BoundFieldEx DataField="item_brand" HeaderText="品牌" />
                        <evw:BoundFieldEx DataField="main_supcust" HeaderText="主供应商" />
                        <evw:BoundFieldEx DataField="unit_no" HeaderText="单位" />
                        <evw:BoundFieldEx DataField="item_size" HeaderText="规格" />
                        <evw:BoundFieldEx DataField="price" HeaderText="进价" PriceGrant="CostPrice" />
                        <evw:BoundFieldEx DataField="sale_price" HeaderText="零售价" PriceGrant="RetailPrice" />
                        <evw:BoundFieldEx DataField="vip_price" HeaderText="会员价" PriceGrant="RetailPrice" />
                        <evw:BoundFieldEx DataField="sale_flag" HeaderText="状态" />
                        <evw:BoundFieldEx DataField="net_flag" HeaderText="网店" Visible="false" />
                        <evw:TemplateFieldEx ColName="edit_url" HeaderText="网店商品" Visible="false"><ItemTemplate></ItemTemplate></evw:TemplateFieldEx>
                    </Columns>
                </evw:GridViewEx>
                <asp:Button ID="hidbtnNext" runat="server" OnClick="hidbtnNext_Click" style="display:none" />
                <asp:Button ID="hidbtnOn" runat="server" OnClick="hidbtnOn_Click" style="display:none" />
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" style="display:none" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
