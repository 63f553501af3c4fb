<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_BasItemPic" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<%@ Register TagPrefix="uc" TagName="UCPictureUpload" Src="~/Controls/UCPictureUpload.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>商品图片</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:UCPictureUpload ID="upLoadImg" runat="server" />
    </form>
</body>
</html>
