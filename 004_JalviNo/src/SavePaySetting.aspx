<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_SavePaySetting" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>储值付款设置</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:CheckBox ID="chkEnableSavePay" runat="server" Text="启用储值付款比例" />
                会员等级 <asp:DropDownList ID="ddlVipType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlVipType_SelectChanged" />
                <asp:RadioButton ID="rdoCls" runat="server" GroupName="setType" Text="类别" Checked="true" AutoPostBack="true" OnCheckedChanged="rdoCls_CheckedChanged" />
                <asp:RadioButton ID="rdoBrand" runat="server" GroupName="setType" Text="品牌" AutoPostBack="true" OnCheckedChanged="rdoCls_CheckedChanged" />
                <uc:UCBaseCode ID="ucItemCls" runat="server" />
                <uc:UCBaseCode ID="ucItemBrand" runat="server" Visible="false" />
                付款比例 <asp:TextBox ID="txtPayRate" runat="server" />
                <asp:Button ID="btnAdd" runat="server" Text="添加" OnClick="btnAdd_Click" />
                <asp:TextBox ID="hidDelTypeNo" runat="server" />
                <asp:Button ID="btnDel" runat="server" Text="删除" OnClick="btnDel_Click" />
                <asp:GridView ID="gvPaySet" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:BoundField DataField="type_no" HeaderText="编码" />
                        <asp:BoundField DataField="type_name" HeaderText="名称" />
                        <asp:BoundField DataField="pay_rate" HeaderText="付款比例" />
                    </Columns>
                </asp:GridView>
                <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnInsert_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
