<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Default" %>
<html>
<head runat="server"><title>Gantt demo</title></head>
<body>
<form id="form1" runat="server">
<ajax:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
<asp:CheckBox ID="CheckBox1" runat="server" Text="Schedule mode" AutoPostBack="true" OnCheckedChanged="CheckBox1_CheckedChanged" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
<gtp:Gantt_ASP ID="Gantt_ASP1" runat="server" Width="900px" Height="300px"
    OnOnTimeItem_ClientClick="Gantt_ASP1_OnTimeItem_ClientClick" OnOnNode_ClientClick="Gantt_ASP1_OnNode_ClientClick"
    OnOnNode_ClientClick_NodeKey="Gantt_ASP1_OnNode_ClientClick_NodeKey" OnOnTimeItemUserStringPrepare="Gantt_ASP1_OnTimeItemUserStringPrepare"
    OnOnClientSideChangesApplied="Gantt_ASP1_OnClientSideChangesApplied" />
<asp:Label ID="LabelClickInfo" runat="server" /><br />
<asp:Button ID="ButtonAddMoreRows" runat="server" Text="add more rows" OnClick="ButtonAddMoreRows_Click" />
<asp:Button ID="ButtonGotoPage" runat="server" Text="go to page 3" OnClick="ButtonGotoPage_Click" />
<asp:Button ID="Button1" runat="server" Text="hide grid" OnClick="Button1_Click" />
<asp:Button ID="Button2" runat="server" Text="show grid" OnClick="Button2_Click" />
</ContentTemplate>
</asp:UpdatePanel>
</form>
</body>
</html>
