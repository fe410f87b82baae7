namespace LorraTec
{
    public partial class GTPImg_2try
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
