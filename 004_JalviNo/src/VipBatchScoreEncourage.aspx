<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Vip_VipBatchScoreEncourage" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCBranchNo" Src="~/Controls/UCBranchNo.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员批量积分奖励</title>
    <script type="text/javascript">
        // 勾选的会员卡号交给积分奖励值窗口，它返回的奖励值随“ctl00_MPContent_btnSet”回发保存（页面的ExecFunc）
        function GiftScore() {
            var ids = [];
            var boxes = document.querySelectorAll('#gvVip input[type=checkbox]:checked');
            for (var i = 0; i < boxes.length; i++) { ids.push(boxes[i].parentNode.parentNode.cells[1].innerText.trim()); }
            if (ids.length == 0) { alert('请选择要奖励积分的会员！'); return; }
            document.getElementById('hidVipSheet_No').value = ids.join(',');
            window.open('VipBatchScoreEncourageVal.aspx', 'scoreVal', 'width=400,height=200');
        }
        function SetScore(num) {
            document.getElementById('hidNum').value = num;
            __doPostBack('ctl00_MPContent_btnSet', 'SaveInfo');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input type="file" id="fileUploadItemNo" runat="server" onchange="document.getElementById('hideFileName').value=this.value" />
        <input type="text" id="hideFileName" runat="server" style="display:none" />
        <button id="btnImport" runat="server" type="button" onserverclick="Button1_Click">导入</button>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div id="divQuery">
                    <uc:UCBranchNo ID="txtBranch" runat="server" />
                    <uc:UCBaseCode ID="txtCardType" runat="server" />
                    <asp:TextBox ID="txtCardId" runat="server" />
                    <asp:CheckBox ID="chkSYJF" runat="server" Text="剩余积分≥" /><asp:TextBox ID="txtSYJF" runat="server" />
                    <asp:CheckBox ID="chkXFJED" runat="server" Text="消费金额≥" /><asp:TextBox ID="txtXFJED" runat="server" />
                    <asp:CheckBox ID="chkXFJEX" runat="server" Text="消费金额≤" /><asp:TextBox ID="txtXFJEX" runat="server" />
                </div>
                <button id="btnQuery" runat="server" type="button" onserverclick="btnQuery_Click">查询</button>
                <button id="btnGift" runat="server" type="button" onclick="GiftScore()">积分奖励</button>
                <button id="btnPrint" runat="server" type="button" onserverclick="btnPrint_Click">打印</button>
                <button id="btnSet" runat="server" type="button" onserverclick="btnSet_Click">列设置</button>
                <button id="btnReturn" runat="server" type="button">返回</button>
                <asp:TextBox ID="hidGvID" runat="server" style="display:none" />
                <asp:TextBox ID="hidVipSheet_No" runat="server" style="display:none" />
                <asp:TextBox ID="hidNum" runat="server" style="display:none" />
                <evw:GridViewEx ID="gvVip" runat="server" AutoGenerateColumns="false" PageSize="20">
                    <Columns>
                        <evw:TemplateFieldEx HeaderText="选择"><ItemTemplate><input type="checkbox" /></ItemTemplate></evw:TemplateFieldEx>
                        <evw:BoundFieldEx DataField="card_id" HeaderText="会员卡号" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="card_no" HeaderText="卡面号" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vip_name" HeaderText="会员姓名" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="type_name" HeaderText="会员等级" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="branch_name" HeaderText="发卡机构" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="mobile" HeaderText="手机" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="acc_num" HeaderText="剩余积分" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="consum_count" HeaderText="消费金额" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="vip_end_date" HeaderText="有效期" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
