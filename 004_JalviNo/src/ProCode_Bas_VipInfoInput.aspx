<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_VipInfoInput" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCBaseCode" Src="~/Controls/UCBaseCode.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCCalendar" Src="~/Controls/UCCalendar.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCBranchNo" Src="~/Controls/UCBranchNo.ascx" %>
<%@ Register TagPrefix="uc" TagName="UCPictureUpload" Src="~/Controls/UCPictureUpload.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员资料</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
            <asp:Button ID="btnCrtVip" runat="server" Text="生成会员码" />
            <asp:Button ID="btnAdd" runat="server" Text="新增" OnClick="btnInsert_Click" />
            <asp:Button ID="btnSaveForSendCard" runat="server" Text="发卡保存" OnClick="btnSave_Click" />
            <asp:Button ID="btnReturn" runat="server" Text="返回" OnClick="btnClose_Click" />
            <button id="hidBtnClose" runat="server" type="button" style="display:none"></button>
            <asp:TextBox ID="hidTxtSendCard" runat="server" style="display:none" />
            <asp:Button ID="btnBaseInfo" runat="server" Text="基本信息" />
            <asp:Button ID="btnOtherInfo" runat="server" Text="其它信息" />
            <asp:Button ID="btnOtherInfo1" runat="server" Text="健康信息1" />
            <asp:Button ID="btnOtherInfo2" runat="server" Text="健康信息2" />
            <asp:Button ID="btnPicture" runat="server" Text="照片" />
            <asp:Button ID="btnExtraInfo" runat="server" Text="附加信息" />
            <asp:Button ID="btnCosmeticInfo" runat="server" Text="妆品特性" />
            <asp:Button ID="btnMomBabyInfo" runat="server" Text="孕婴特性" />
            <asp:Button ID="btnVipLabel" runat="server" Text="会员标签" />
            <asp:DropDownList ID="card_type" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cardtype_SelectIndexChanged">
            </asp:DropDownList>
            <asp:TextBox ID="card_id" runat="server" />
            <asp:TextBox ID="card_no" runat="server" />
            <asp:TextBox ID="vip_name" runat="server" />
            <asp:TextBox ID="pass" runat="server" />
            <asp:TextBox ID="pass2" runat="server" />
            <asp:TextBox ID="txtZJM" runat="server" />
            <asp:TextBox ID="vip_tel" runat="server" />
            <asp:TextBox ID="mobile" runat="server" />
            <asp:RadioButtonList ID="vip_sex" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="男">男</asp:ListItem>
                <asp:ListItem Value="女">女</asp:ListItem>
            </asp:RadioButtonList>
            <asp:TextBox ID="vip_tax" runat="server" />
            <uc:UCCalendar ID="oper_date" runat="server" />
            <uc:UCCalendar ID="birthday" runat="server" />
            <asp:TextBox ID="txthiddate" runat="server" />
            <asp:DropDownList ID="bth_flag" runat="server">
                <asp:ListItem Value="0">公历</asp:ListItem>
                <asp:ListItem Value="1">农历</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="vip_email" runat="server" />
            <asp:TextBox ID="txtage" runat="server" />
            <asp:TextBox ID="residual_amt" runat="server" />
            <asp:TextBox ID="consum_count" runat="server" />
            <asp:TextBox ID="consum_amt" runat="server" />
            <asp:TextBox ID="acc_num" runat="server" />
            <asp:TextBox ID="dec_num" runat="server" />
            <asp:TextBox ID="now_acc_num" runat="server" />
            <asp:TextBox ID="use_num" runat="server" />
            <asp:DropDownList ID="card_status" runat="server">
                <asp:ListItem Value="0">正常</asp:ListItem>
                <asp:ListItem Value="1">充值待激活</asp:ListItem>
                <asp:ListItem Value="2">已挂失</asp:ListItem>
                <asp:ListItem Value="3">已退会</asp:ListItem>
                <asp:ListItem Value="4">挂失待激活</asp:ListItem>
                <asp:ListItem Value="5">换卡</asp:ListItem>
                <asp:ListItem Value="6">解除捆绑</asp:ListItem>
            </asp:DropDownList>
            <uc:UCCalendar ID="vip_start_date" runat="server" />
            <uc:UCCalendar ID="vip_end_date" runat="server" />
            <uc:UCBaseCode ID="ucOperman" runat="server" />
            <uc:UCCalendar ID="sav_start_date" runat="server" />
            <uc:UCCalendar ID="sav_end_date" runat="server" />
            <uc:UCBranchNo ID="txtBranchNo" runat="server" />
            <asp:TextBox ID="modify_name" runat="server" />
            <asp:TextBox ID="modify_oper" runat="server" />
            <asp:TextBox ID="modify_date" runat="server" />
            <asp:TextBox ID="save_amt" runat="server" />
            <asp:TextBox ID="father_card" runat="server" />
            <uc:UCBaseCode ID="ucSaleman" runat="server" />
            <asp:TextBox ID="txtCreditAmt" runat="server" />
            <uc:UCBaseCode ID="txtReferrerId" runat="server" />
            <table>
                <tr>
                    <td id="showGWQAmtTxt" runat="server">国味券金额</td>
                    <td id="showGWQAmtInp" runat="server">
                        <asp:TextBox ID="txtGWQAmt" runat="server" />
                    </td>
                </tr>
            </table>
            <asp:CheckBox ID="isWXVip" runat="server" />
            <asp:DropDownList ID="vip_credentials" runat="server">
                <asp:ListItem Value="1">身份证</asp:ListItem>
                <asp:ListItem Value="2">护照</asp:ListItem>
                <asp:ListItem Value="3">军官证</asp:ListItem>
                <asp:ListItem Value="4">其它</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="social_id" runat="server" AutoPostBack="true" OnTextChanged="SocialId_TextChanged" />
            <asp:DropDownList ID="nation" runat="server">
                <asp:ListItem Value="汉">汉</asp:ListItem>
                <asp:ListItem Value="回">回</asp:ListItem>
                <asp:ListItem Value="满">满</asp:ListItem>
                <asp:ListItem Value="蒙古">蒙古</asp:ListItem>
                <asp:ListItem Value="藏">藏</asp:ListItem>
                <asp:ListItem Value="维吾尔">维吾尔</asp:ListItem>
                <asp:ListItem Value="壮">壮</asp:ListItem>
                <asp:ListItem Value="其它">其它</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="marriage" runat="server">
                <asp:ListItem Value="未婚">未婚</asp:ListItem>
                <asp:ListItem Value="已婚">已婚</asp:ListItem>
            </asp:DropDownList>
            <div id="AreaContainer" runat="server">
                <uc:UCBaseCode ID="AreaId" runat="server" />
            </div>
            <asp:TextBox ID="degree" runat="server" />
            <asp:TextBox ID="vip_zip" runat="server" />
            <asp:RadioButtonList ID="rblwork" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="1">公务员</asp:ListItem>
                <asp:ListItem Value="2">教师</asp:ListItem>
                <asp:ListItem Value="3">医生</asp:ListItem>
                <asp:ListItem Value="4">职员</asp:ListItem>
                <asp:ListItem Value="5">工人</asp:ListItem>
                <asp:ListItem Value="6">学生</asp:ListItem>
                <asp:ListItem Value="7">自由职业</asp:ListItem>
                <asp:ListItem Value="8">其它</asp:ListItem>
            </asp:RadioButtonList>
            <asp:TextBox ID="homeplace" runat="server" />
            <asp:TextBox ID="reg_place" runat="server" />
            <asp:TextBox ID="live_place" runat="server" />
            <asp:DropDownList ID="salary_level" runat="server">
                <asp:ListItem Value=""></asp:ListItem>
                <asp:ListItem Value="2000以下">2000以下</asp:ListItem>
                <asp:ListItem Value="2000-5000">2000-5000</asp:ListItem>
                <asp:ListItem Value="5000-10000">5000-10000</asp:ListItem>
                <asp:ListItem Value="10000以上">10000以上</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="height" runat="server" />
            <asp:TextBox ID="weight" runat="server" />
            <asp:DropDownList ID="blood_type" runat="server">
                <asp:ListItem Value="A">A</asp:ListItem>
                <asp:ListItem Value="B">B</asp:ListItem>
                <asp:ListItem Value="AB">AB</asp:ListItem>
                <asp:ListItem Value="O">O</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="favor" runat="server" />
            <asp:TextBox ID="memo" runat="server" />
            <asp:RadioButtonList ID="vip_intent" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="1">高</asp:ListItem>
                <asp:ListItem Value="2">中</asp:ListItem>
                <asp:ListItem Value="3">低</asp:ListItem>
            </asp:RadioButtonList>
            <asp:TextBox ID="company" runat="server" />
            <asp:TextBox ID="txtVipAdd" runat="server" />
            <asp:DropDownList ID="dllEntityType" runat="server">
            </asp:DropDownList>
            <asp:TextBox ID="txtDishnAge" runat="server" />
            <asp:TextBox ID="txtIntroName" runat="server" />
            <asp:TextBox ID="txtIntroId" runat="server" />
            <asp:TextBox ID="txtIntroPhone" runat="server" />
            <asp:TextBox ID="txthbalc" runat="server" />
            <asp:TextBox ID="txtBloodSugar1" runat="server" />
            <asp:TextBox ID="txtBloodSugar2" runat="server" />
            <asp:TextBox ID="txtBSNum" runat="server" />
            <asp:CheckBox ID="chkHypertension" runat="server" />
            <asp:CheckBox ID="chekBPNormal" runat="server" />
            <asp:TextBox ID="txtBloodpressure" runat="server" />
            <asp:TextBox ID="txtBPNum" runat="server" />
            <asp:TextBox ID="txtBPAge" runat="server" />
            <asp:TextBox ID="txthypotensor" runat="server" />
            <asp:CheckBox ID="chkHyperlipidemia" runat="server" />
            <asp:CheckBox ID="chekLipidNormal" runat="server" />
            <asp:TextBox ID="txtLipidAge" runat="server" />
            <asp:TextBox ID="txtFibrate" runat="server" />
            <asp:CheckBox ID="chkHepatopathy" runat="server" />
            <asp:TextBox ID="txtLiverFun" runat="server" />
            <asp:CheckBox ID="chkGlycuresis" runat="server" />
            <asp:CheckBox ID="chkMGlycuresis" runat="server" />
            <asp:CheckBox ID="chkCGlycuresis" runat="server" />
            <asp:CheckBox ID="chkPRO" runat="server" />
            <asp:TextBox ID="txtPROValue" runat="server" />
            <asp:CheckBox ID="chkRicim" runat="server" />
            <asp:TextBox ID="txtRicimValue" runat="server" />
            <asp:TextBox ID="txtNowpharmacy" runat="server" />
            <asp:CheckBox ID="chkDoctorTrue" runat="server" />
            <asp:CheckBox ID="chkDoctorFlase" runat="server" />
            <asp:CheckBox ID="chkBier" runat="server" />
            <asp:TextBox ID="txtBierNum" runat="server" />
            <asp:CheckBox ID="chkAlcohol" runat="server" />
            <asp:TextBox ID="txtAlcoholNum" runat="server" />
            <asp:CheckBox ID="chkSmoke" runat="server" />
            <asp:TextBox ID="txtSmokeNum" runat="server" />
            <asp:TextBox ID="txtSportNum" runat="server" />
            <asp:TextBox ID="txtSportWay" runat="server" />
            <asp:CheckBox ID="chkWeak" runat="server" />
            <asp:TextBox ID="txtWeakNum" runat="server" />
            <asp:CheckBox ID="chkPolyphagia" runat="server" />
            <asp:CheckBox ID="chkPolydipsia" runat="server" />
            <asp:CheckBox ID="chkDiuresis" runat="server" />
            <asp:CheckBox ID="chkEmaciation" runat="server" />
            <asp:CheckBox ID="chkEyeDisease" runat="server" />
            <asp:CheckBox ID="chkAningeres" runat="server" />
            <asp:CheckBox ID="chkWeep" runat="server" />
            <asp:CheckBox ID="chkDim" runat="server" />
            <asp:CheckBox ID="chkFloaters" runat="server" />
            <asp:CheckBox ID="chkHemorrhage" runat="server" />
            <asp:CheckBox ID="chkPhotophoby" runat="server" />
            <asp:CheckBox ID="chkBlindness" runat="server" />
            <asp:CheckBox ID="chkHandCold" runat="server" />
            <asp:CheckBox ID="chkFootCold" runat="server" />
            <asp:CheckBox ID="chkDiabeticFoot" runat="server" />
            <asp:CheckBox ID="chiHeartDisease" runat="server" />
            <asp:TextBox ID="txtHDAage" runat="server" />
            <asp:CheckBox ID="chkCerebrovascular" runat="server" />
            <asp:TextBox ID="txtCereAage" runat="server" />
            <asp:CheckBox ID="chkInsomnia" runat="server" />
            <asp:CheckBox ID="chkDiarrhea" runat="server" />
            <asp:CheckBox ID="chkAstriction" runat="server" />
            <asp:CheckBox ID="chkDAReplace" runat="server" />
            <asp:CheckBox ID="chkHeartRate" runat="server" />
            <asp:CheckBox ID="chkCold" runat="server" />
            <asp:TextBox ID="txtColdAage" runat="server" />
            <asp:CheckBox ID="chkImmune" runat="server" />
            <asp:CheckBox ID="chkPruritus" runat="server" />
            <asp:CheckBox ID="chkBlister" runat="server" />
            <asp:CheckBox ID="chkTinnitus" runat="server" />
            <asp:CheckBox ID="chkGastralgia" runat="server" />
            <asp:TextBox ID="txtJL" runat="server" />
            <asp:TextBox ID="txtByProduct" runat="server" />
            <asp:TextBox ID="txtPhysicalTruth" runat="server" />
            <asp:TextBox ID="txtOtherRecord" runat="server" />
            <asp:TextBox ID="txtOtherDescribe" runat="server" />
            <asp:CheckBox ID="chikTeturnvisitTrue" runat="server" />
            <asp:CheckBox ID="chikTeturnvisitFlase" runat="server" />
            <uc:UCPictureUpload ID="upLoadImg" runat="server" />
            <asp:HiddenField ID="hidProCnt" runat="server" />
            <asp:Label ID="lblSpdaTips" runat="server" />
            <table>
                <tr id="trPro1" runat="server">
                    <td>
                        <asp:Label ID="lbZdy1" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode1" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode1" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr>
                    <td id="tdLabel1" runat="server"></td>
                    <td id="tdControl1" runat="server"></td>
                </tr>
            </table>
            <table>
                <tr id="trPro2" runat="server">
                    <td>
                        <asp:Label ID="lbZdy2" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode2" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode2" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr>
                    <td id="tdLabel2" runat="server"></td>
                    <td id="tdControl2" runat="server"></td>
                </tr>
            </table>
            <table>
                <tr id="trPro3" runat="server">
                    <td>
                        <asp:Label ID="lbZdy3" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode3" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode3" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trPro4" runat="server">
                    <td>
                        <asp:Label ID="lbZdy4" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode4" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode4" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trPro5" runat="server">
                    <td>
                        <asp:Label ID="lbZdy5" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode5" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode5" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trPro6" runat="server">
                    <td>
                        <asp:Label ID="lbZdy6" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode6" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode6" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trPro7" runat="server">
                    <td>
                        <asp:Label ID="lbZdy7" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode7" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode7" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trPro8" runat="server">
                    <td>
                        <asp:Label ID="lbZdy8" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode8" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode8" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trPro9" runat="server">
                    <td>
                        <asp:Label ID="lbZdy9" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode9" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode9" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trPro10" runat="server">
                    <td>
                        <asp:Label ID="lbZdy10" runat="server" />
                    </td>
                    <td>
                        <uc:UCBaseCode ID="txtProCode10" runat="server" />
                    </td>
                    <td>
                        <asp:TextBox ID="hidProCode10" runat="server" style="display:none" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trdate1" runat="server">
                    <td>
                        <asp:Label ID="lblProDate1" runat="server" />
                    </td>
                    <td>
                        <uc:UCCalendar ID="txtProDate1" runat="server" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trdate2" runat="server">
                    <td>
                        <asp:Label ID="lblProDate2" runat="server" />
                    </td>
                    <td>
                        <uc:UCCalendar ID="txtProDate2" runat="server" />
                    </td>
                </tr>
            </table>
            <table>
                <tr id="trdate3" runat="server">
                    <td>
                        <asp:Label ID="lblProDate3" runat="server" />
                    </td>
                    <td>
                        <uc:UCCalendar ID="txtProDate3" runat="server" />
                    </td>
                </tr>
            </table>
            <asp:RadioButtonList ID="radHZpfwt" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0">无</asp:ListItem>
                <asp:ListItem Value="1">干性</asp:ListItem>
                <asp:ListItem Value="2">油性</asp:ListItem>
                <asp:ListItem Value="3">混合性</asp:ListItem>
                <asp:ListItem Value="4">敏感性</asp:ListItem>
            </asp:RadioButtonList>
            <uc:UCCalendar ID="ucHZDate" runat="server" />
            <asp:TextBox ID="txtHZMemo" runat="server" />
            <asp:CheckBox ID="chkZZ1" runat="server" />
            <asp:CheckBox ID="chkZZ2" runat="server" />
            <asp:CheckBox ID="chkZZ3" runat="server" />
            <asp:CheckBox ID="chkZZ4" runat="server" />
            <asp:RadioButtonList ID="radHZqyy" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0">否</asp:ListItem>
                <asp:ListItem Value="1">是</asp:ListItem>
            </asp:RadioButtonList>
            <asp:CheckBox ID="chkPFFN1" runat="server" />
            <asp:CheckBox ID="chkPFFN2" runat="server" />
            <asp:CheckBox ID="chkPFFN3" runat="server" />
            <asp:CheckBox ID="chkPFFN4" runat="server" />
            <asp:CheckBox ID="chkPFFN5" runat="server" />
            <asp:CheckBox ID="chkPFFN6" runat="server" />
            <asp:CheckBox ID="chkPFFN7" runat="server" />
            <asp:CheckBox ID="chkPFFN8" runat="server" />
            <asp:CheckBox ID="chkPFFN9" runat="server" />
            <asp:CheckBox ID="chkPFFN10" runat="server" />
            <asp:CheckBox ID="chkGZSX1" runat="server" />
            <asp:CheckBox ID="chkGZSX2" runat="server" />
            <asp:CheckBox ID="chkGZSX3" runat="server" />
            <asp:CheckBox ID="chkGZSX4" runat="server" />
            <asp:CheckBox ID="chkGZSX5" runat="server" />
            <asp:Button ID="btnAddBaby" runat="server" Text="新增宝宝" OnClick="btnAddBaby_Click" />
            <asp:Button ID="btnSaveBaby" runat="server" Text="保存宝宝" OnClick="btnSaveBaby_Click" />
            <asp:Button ID="btnDeleteBaby" runat="server" Text="删除宝宝" OnClick="btnDeleteBaby_Click" />
            <evw:GridViewEx ID="gvBabyList" runat="server" AutoGenerateColumns="false" OnRowDataBound="OnRowDataBound" OnSelectedIndexChanged="OnSelectedIndexChanged">
                <Columns>
                    <evw:BoundFieldEx DataField="RowIndex" HeaderText="胎次" />
                    <evw:BoundFieldEx DataField="BabyName" HeaderText="宝宝姓名" />
                    <evw:BoundFieldEx DataField="BabySex" HeaderText="性别" />
                    <evw:BoundFieldEx DataField="BabyBirthday" HeaderText="出生日期" DataFormatString="{0:yyyy-MM-dd}" />
                </Columns>
            </evw:GridViewEx>
            <asp:TextBox ID="txtRowIndex" runat="server" />
            <asp:TextBox ID="txtBabyId" runat="server" />
            <asp:TextBox ID="txtMotherName" runat="server" />
            <uc:UCCalendar ID="ucPreBirth" runat="server" />
            <asp:DropDownList ID="ddlIsBirth" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlIsBirth_OnSelectedIndexChanged">
                <asp:ListItem Value="0">未出生</asp:ListItem>
                <asp:ListItem Value="1">已出生</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="txtBabyName" runat="server" />
            <asp:TextBox ID="txtBabyZJM" runat="server" />
            <uc:UCBaseCode ID="txtDiaperBrand" runat="server" />
            <asp:RadioButtonList ID="rdoBabySex" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="1">男</asp:ListItem>
                <asp:ListItem Value="0">女</asp:ListItem>
            </asp:RadioButtonList>
            <asp:TextBox ID="txtBabyWeight" runat="server" />
            <asp:TextBox ID="UCBabyBirth" runat="server" />
            <asp:TextBox ID="UCBabyBirthLunar" runat="server" />
            <asp:TextBox ID="txtUCBabyBirthLunar" runat="server" AutoPostBack="true" OnTextChanged="txtUCBabyBirthLunar_TextChanged" />
            <asp:TextBox ID="txtDiaperSize" runat="server" />
            <asp:TextBox ID="txtMilkStage" runat="server" />
            <asp:TextBox ID="txtFirstMilkBrand" runat="server" />
            <asp:TextBox ID="txtSecondMilkBrand" runat="server" />
            <asp:TextBox ID="txtThirdMilkBrand" runat="server" />
            <asp:Label ID="lblLabelTips" runat="server" />
            <asp:TextBox ID="hidBtnState" runat="server" style="display:none" />
            <asp:TextBox ID="hidCardID" runat="server" style="display:none" />
            <asp:TextBox ID="hidOPSTATE" runat="server" style="display:none" />
            <asp:TextBox ID="hidSocialIdIsChanged" runat="server" style="display:none" />
            <asp:TextBox ID="hidISSave" runat="server" style="display:none" />
            <asp:TextBox ID="hidAllLabels" runat="server" style="display:none" />
            <asp:TextBox ID="hidCheckLabels" runat="server" style="display:none" />
            <asp:TextBox ID="hidInitCheckLabels" runat="server" style="display:none" />
            <asp:TextBox ID="hidFormChanged" runat="server" style="display:none" />
            <asp:CheckBox ID="cbxAdd2" runat="server" />
            <asp:Button ID="btnCrtVipNormal" runat="server" Text="生成会员码" />
            <asp:Button ID="btnInsert" runat="server" Text="新增" OnClick="btnInsert_Click" />
            <asp:Button ID="btnUp" runat="server" Text="上一条" OnClick="btnUpDown_Click" />
            <asp:Button ID="btnDown" runat="server" Text="下一条" OnClick="btnUpDown_Click" />
            <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
            <asp:Button ID="btnClose" runat="server" Text="退出" OnClick="btnClose_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
