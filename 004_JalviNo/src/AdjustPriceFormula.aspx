<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Bas_AdjustPriceFormula" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>调价公式</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
