<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_VipBatchScoreEncourageVal" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>积分奖励值</title>
    <script type="text/javascript">
        function RetSelValue() { window.opener.SetScore(document.getElementById('txtPNum').value); window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    积分奖励值 <asp:TextBox ID="txtPNum" runat="server" />
                    <asp:Button ID="btnSave" runat="server" Text="确定" OnClick="btnSave_Click" />
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
