public partial class WebProjectPlanner
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::PlexityHide.GTP.WEB.Gantt_ASP Gantt_ASP1;
    protected global::System.Web.UI.WebControls.Button ButtonPrint;
}
