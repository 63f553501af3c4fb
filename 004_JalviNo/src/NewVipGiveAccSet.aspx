<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_NewVipGiveAccSet" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>新会员赠送积分</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    会员等级 <asp:DropDownList ID="ddlviptype" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlviptype_SelectedIndexChanged" />
                    <asp:RadioButton ID="radScoreY" runat="server" GroupName="score" Text="赠送积分" AutoPostBack="true" OnCheckedChanged="radScore_OnCheckedChaged" />
                    <asp:RadioButton ID="radScoreN" runat="server" GroupName="score" Text="不赠送" AutoPostBack="true" OnCheckedChanged="radScore_OnCheckedChaged" />
                    积分 <asp:TextBox ID="txtScoreVal" runat="server" />
                    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
                    <asp:Button ID="btnCancel" runat="server" Text="关闭" OnClientClick="window.close();return false;" />
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
