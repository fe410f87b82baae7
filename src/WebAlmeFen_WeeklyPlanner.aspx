<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAlmeFen_WeeklyPlanner" %>
<html>
<head runat="server"><title>WeeklyPlanner</title></head>
<body>
<form id="form1" runat="server">
<ajax:ToolkitScriptManager ID="ToolkitScriptManager2" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
<gtp:Gantt_ASP ID="Gantt_ASP1" runat="server" Width="900px" ClientSideTimeItemCreateMode="true" OnOnClientSideChangesApplied="Gantt_ASP1_OnClientSideChangesApplied" />
</ContentTemplate>
</asp:UpdatePanel>
</form>
</body>
</html>
