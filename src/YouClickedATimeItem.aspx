<%@ Page Language="C#" AutoEventWireup="true" Inherits="LorraTec.YouClickedATimeItem" %>
<html>
<head runat="server"><title>You clicked</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" Text="You clicked a time item." />
</form>
</body>
</html>
