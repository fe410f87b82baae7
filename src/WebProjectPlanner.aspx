<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebProjectPlanner" %>
<html>
<head runat="server"><title>Project planner</title></head>
<body>
<form id="form1" runat="server">
<ajax:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
<gtp:Gantt_ASP ID="Gantt_ASP1" runat="server" Width="900px"
    OnOnClientSideChangesApplied="Gantt_ASP1_OnClientSideChangesApplied" OnOnTimeItem_ClientClick="Gantt_ASP1_OnTimeItem_ClientClick"
    OnOnGanttRow_ClientClick="Gantt_ASP1_OnGanttRow_ClientClick" />
</ContentTemplate>
</asp:UpdatePanel>
<asp:Button ID="ButtonPrint" runat="server" Text="Print" OnClick="ButtonPrint_Click" />
</form>
</body>
</html>
