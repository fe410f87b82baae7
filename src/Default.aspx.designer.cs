public partial class _Default
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
    protected global::System.Web.UI.WebControls.Image Image1;
    protected global::PlexityHideAjax.Gantt_AjaxExtender Image1_Gantt_AjaxExtender;
    protected global::System.Web.UI.WebControls.CheckBox CheckBox1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::PlexityHide.GTP.WEB.Gantt_ASP Gantt_ASP1;
    protected global::System.Web.UI.WebControls.Label LabelClickInfo;
    protected global::System.Web.UI.WebControls.Button ButtonAddMoreRows;
    protected global::System.Web.UI.WebControls.Button ButtonGotoPage;
    protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
    protected global::System.Web.UI.WebControls.Button Button1;
    protected global::System.Web.UI.WebControls.Button Button2;
    protected global::AjaxControlToolkit.ReorderList ReorderList1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel2;
    protected global::PlexityHide.GTP.WEB.Gantt_ASP Gantt_ASP2;
    protected global::System.Web.UI.WebControls.Label Label1;
}
