<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_ItemOut" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品淘汰及恢复</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <table>
                <tr id="queryShow" runat="server"><td></td></tr>
                <tr id="trYearSeason" runat="server"><td></td></tr>
                <tr id="trSaleFlag" runat="server"><td></td></tr>
                </table>
                <asp:RadioButtonList ID="rdoItemState" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rdoItemState_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">正常商品</asp:ListItem><asp:ListItem Value="1">停售停购商品</asp:ListItem></asp:RadioButtonList>
                <asp:DropDownList ID="ddlTreeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTreeSelect_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">类别</asp:ListItem><asp:ListItem Value="1">品牌</asp:ListItem><asp:ListItem Value="2">供应商</asp:ListItem><asp:ListItem Value="3">年份</asp:ListItem><asp:ListItem Value="4">季节</asp:ListItem></asp:DropDownList>
                <asp:TreeView ID="TVItemType" runat="server" />
                <button type="button" id="btnComeBack" runat="server" onserverclick="btnComeBack_Click">btnComeBack</button>
                <button type="button" id="btnStop" runat="server" onserverclick="btnStop_Click">btnStop</button>
                <button type="button" id="btnStopBuy" runat="server" onserverclick="btnStopBuy_Click">btnStopBuy</button>
                <button type="button" id="btnOut" runat="server" onserverclick="btnOut_Click">btnOut</button>
                <button type="button" id="btnRecover" runat="server" onserverclick="btnRecover_Click">btnRecover</button>
                <input type="text" id="hideFileName" runat="server" />
                <input type="text" id="hideBranchList" runat="server" />
                <input type="file" id="fileUploadItemNo" runat="server" />
                <button type="button" id="btnImport" runat="server" onserverclick="btnImport_Click">btnImport</button>
                <button type="button" id="btnExport" runat="server" onserverclick="btnExport_Click">btnExport</button>
                <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_Click">btnPrint</button>
                <button type="button" id="btnSet" runat="server" onserverclick="btnSet_Click">btnSet</button>
                <button type="button" id="btnReturn" runat="server">btnReturn</button>
                <asp:TextBox ID="hidItemN0" runat="server" />
                <asp:TextBox ID="hidParentCls" runat="server" />
                <asp:TextBox ID="hidPageIndex" runat="server" />
                <asp:TextBox ID="hidText" runat="server" />
                <asp:TextBox ID="hidChkRow" runat="server" />
                <asp:TextBox ID="txtBranchList" runat="server" />
                <asp:Button ID="btnNO" runat="server" />
                <uc:UCBaseCode ID="ucCls" runat="server" />
                <uc:UCBaseCode ID="ucBrand" runat="server" />
                <input type="checkbox" id="chkSaleNum" runat="server" />
                <uc:UCCalendar ID="txtBeginAndEnd" runat="server" />
                <asp:TextBox ID="txtSaleNum" runat="server" />
                <input type="checkbox" id="chkPurchaseNum" runat="server" />
                <uc:UCCalendar ID="txtPurchaseNum" runat="server" />
                <uc:UCBaseCode ID="txtSupNo" runat="server" />
                <asp:TextBox ID="txtItemNo" runat="server" />
                <asp:Button ID="btnQuery" runat="server" OnClick="btnQuery_Click" />
                <input type="checkbox" id="chkStockNotNil" runat="server" />
                <uc:UCBaseCode ID="ucYear" runat="server" />
                <uc:UCBaseCode ID="ucSeason" runat="server" />
                <input type="checkbox" id="chkTS" runat="server" />
                <input type="checkbox" id="chkTG" runat="server" />
                <evw:GridViewEx ID="gvOrderList" runat="server" AutoGenerateColumns="true" />
                <asp:Button ID="hidbtnNext" runat="server" />
                <asp:Button ID="hidbtnOn" runat="server" />
                <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_Click" />
                <asp:HiddenField ID="hidClsPPSup" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
