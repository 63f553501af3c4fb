<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProCode_Adm_ChangeFiles" %>
<%@ Register TagPrefix="evw" Namespace="EVMETOR.WebControl" Assembly="JalviNo.CalteNo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>文件清理</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <evw:GridViewEx ID="gvFileList" runat="server" AutoGenerateColumns="false" PageSize="20">
                    <Columns>
                        <evw:BoundFieldEx DataField="file_name" HeaderText="文件名" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="oper_date" HeaderText="修改时间" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="file_length" HeaderText="大小" ReadOnly="true" />
                        <evw:BoundFieldEx DataField="file_ext" HeaderText="类型" ReadOnly="true" />
                    </Columns>
                </evw:GridViewEx>
                <asp:TextBox ID="hidPath" runat="server" />
                <button id="btnRefresh" runat="server" type="button" onserverclick="btnRefresh_ServerClick">刷新</button>
                <button id="btnDelete" runat="server" type="button" onserverclick="btnDelete_ServerClick">删除</button>
    </form>
</body>
</html>
