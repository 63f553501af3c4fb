<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_VipAccClear" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员积分清零</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    <asp:Image ID="Image8" runat="server" />
                    <span id="sp_basic" runat="server">积分清零</span>
                    会员等级 <uc:UCBaseCode ID="txtVipType" runat="server" />
                    机构 <uc:UCBaseCode ID="txtBranchNo" runat="server" />
                    清零后有效期 <uc:UCCalendar ID="vip_end_date" runat="server" />
                    特殊密码 <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
                    <asp:Button ID="btnOperate" runat="server" Text="清零" OnClick="btnSign_Click" />
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
