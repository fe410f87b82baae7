<%@ Page Language="C#" Inherits="LorraTec.GTPImg_2try" %>
<html>
<body>
<form id="form1" runat="server"></form>
</body>
</html>
