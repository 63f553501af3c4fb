<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_VipAcc2SavAmtRules" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCOperDate" Src="~/Controls/UCOperDate.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>积分与储值金额规则</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    <div id="mydiv1" runat="server">
                        <evw:GridViewEx ID="gv1" runat="server" AutoGenerateColumns="false">
                            <Columns>
                                <evw:BoundFieldEx DataField="vip_acc" HeaderText="积分" ReadOnly="true" />
                                <evw:BoundFieldEx DataField="vip_amt" HeaderText="储值金额" ReadOnly="true" />
                            </Columns>
                        </evw:GridViewEx>
                    </div>
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
