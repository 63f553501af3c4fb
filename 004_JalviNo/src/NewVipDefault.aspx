<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_NewVipDefault" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>新会员默认值</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    会员等级 <uc:UCBaseCode ID="card_type" runat="server" />
                    营业员 <uc:UCBaseCode ID="sale_id" runat="server" />
                    性别 <asp:RadioButtonList ID="vip_sex" runat="server" RepeatDirection="Horizontal">
                        <asp:ListItem Value="男" Selected="True">男</asp:ListItem>
                        <asp:ListItem Value="女">女</asp:ListItem>
                    </asp:RadioButtonList>
                    密码 <asp:TextBox ID="pass" runat="server" TextMode="Password" />
                    会员开始 <uc:UCCalendar ID="vip_start_date" runat="server" />
                    会员截止 <uc:UCCalendar ID="vip_end_date" runat="server" />
                    储值开始 <uc:UCCalendar ID="sav_start_date" runat="server" />
                    储值截止 <uc:UCCalendar ID="sav_end_date" runat="server" />
                    信用额度 <asp:TextBox ID="vip_creditamt" runat="server" />
                    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnInsert_Click" />
                    <asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
