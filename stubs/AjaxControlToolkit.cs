// Stand-in for the AJAX Control Toolkit, which no registry here serves: only the types the site
// declares. The script manager is ASP.NET's own.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager { }

    public class ReorderList : WebControl { }
}
