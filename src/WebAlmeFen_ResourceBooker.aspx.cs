using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PlexityHide.GTP.WEB;
using System.IO;
using PlexityHide.GTP;

/// <summary>
/// Page for the daily resource chart: each request builds a new Form1, wraps its gantt1 and reloads
/// this visitor's data from the session.
/// </summary>
public class WebAlmeFen_ResourceBooker : System.Web.UI.Page
{
    private Gantt_ASPSettings gantt_ASPSettings1;
    private AlmeFen_ResourceBooker_wf.Form1 f1;

    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager2;
    protected UpdatePanel UpdatePanel1;
    protected Gantt_ASP Gantt_ASP1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Initialize the object that establish user preferences
        gantt_ASPSettings1 = new Gantt_ASPSettings();

        gantt_ASPSettings1.Gantt_ASP = this.Gantt_ASP1;
        Gantt_ASP1.UseMetaFileToConserveMemoryUsageForLargeGantts = false;
        
        // create and fill our gantts
        f1 = new AlmeFen_ResourceBooker_wf.Form1();

        // Ganttwork: You need to fill the amount of nodes to load in the gantts before it is wraped. The rest of the data is in closed nodes.
        f1.gantt1.GridProperties.RootNodes_DataSource = null; 
        f1.DoAllTheInitWork();

        gantt_ASPSettings1.WrapGantt(f1.gantt1);
        f1.Height = 700;

        Gantt_ASP1.Height = 700;

        if (Page.IsPostBack == false)
        {
            // Only on the first visit: the view starts at 08:00 on the sample day and spans 18
            // hours, to 02:00 the next morning.
            Gantt_ASP1.StartTime = new DateTime(2007, 2, 26).AddHours(8);
            Gantt_ASP1.StopTime = Gantt_ASP1.StartTime.AddHours(18);
        }

        MemoryStream ms;
        // The flag is only set after the sample file has been copied into the session, so a
        // missing or false flag means this visitor has no saved data yet.
        if (Page.Session["loaded_resbook"] == null || (bool)Page.Session["loaded_resbook"] == false) //first time, load from file!
        {
            f1.dataSet1.ReadXml(Page.MapPath(".\\App_Data\\resourcedata.xml"));

            // save to context - that might be the start to caching instead...
            ms = new MemoryStream();
            f1.dataSet1.WriteXml(ms);
            Page.Session.Add("thedata_resbook", ms);
            Page.Session.Add("loaded_resbook", true);
        }
        else
        {
            ms = Page.Session["thedata_resbook"] as MemoryStream;
            // Rewind the stored stream: the last WriteXml left it at the end, and ReadXml from
            // there would read nothing.
            ms.Position = 0; // very important
            f1.dataSet1.ReadXml(ms);
        }

        //Data source must now be reset since otherwise it would point to the old dataset
        f1.gantt1.GridProperties.RootNodes_DataSource = f1.dataSet1;
    }

    /// <summary>
    /// Saves the dataset after browser edits, replacing the stream so the next request reloads the
    /// edited data.
    /// </summary>
    protected void Gantt_ASP1_OnClientSideChangesApplied(object sender, EventArgs e)
    {
        MemoryStream ms = new MemoryStream();
        f1.dataSet1.WriteXml(ms);
        Page.Session.Add("thedata_resbook", ms);
    }
}
