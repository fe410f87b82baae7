using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PlexityHide.GTP.WEB;
using System.IO;
using PlexityHide.GTP;
using System.Data;

/// <summary>
/// Page for the weekly chart, built like the resource page but its gantt rows bind to dataSetDays
/// while bookings are read from and saved to dataSet1.
/// </summary>
public class WebAlmeFen_WeeklyPlanner : System.Web.UI.Page
{
    private Gantt_ASPSettings gantt_ASPSettings1;
    private AlmeFen_WeeklyPlanner_wf.Form1 f1;

    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager2;
    protected UpdatePanel UpdatePanel1;
    protected Gantt_ASP Gantt_ASP1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Initialize the object that establish user preferences
        gantt_ASPSettings1 = new Gantt_ASPSettings();

        gantt_ASPSettings1.Gantt_ASP = this.Gantt_ASP1;

        // create and fill our gantts
        f1 = new AlmeFen_WeeklyPlanner_wf.Form1();

        // Ganttwork: You need to fill the amount of nodes to load in the gantts before it is wraped. The rest of the data is in closed nodes.
        f1.gantt1.GridProperties.RootNodes_DataSource = null;
        // The week is built from this date; the initial view below is measured from the resulting
        // DateScaler start.
        f1.DoAllTheInitWork(new DateTime(2007, 2, 26));

        gantt_ASPSettings1.WrapGantt(f1.gantt1);
        f1.Height = 700;

        Gantt_ASP1.Height = 700;

        if (Page.IsPostBack == false)
        {
            // First visit only: show 7 hours after the scale start, spanning 8 hours.
            Gantt_ASP1.StartTime = f1.gantt1.DateScaler.StartTime.AddHours(7);
            Gantt_ASP1.StopTime = Gantt_ASP1.StartTime.AddHours(8);
        }

        MemoryStream ms;
        if (Page.Session["loaded_weekplan"] == null  || (bool)Page.Session["loaded_weekplan"] == false) //first time, load from file!
        {
            f1.dataSet1.ReadXml(Page.MapPath(".\\App_Data\\weekdata.xml"));

            // save to context - that might be the start to caching instead...
            ms = new MemoryStream();
            f1.dataSet1.WriteXml(ms);
            Page.Session.Add("thedata_weekplan", ms);
            Page.Session.Add("loaded_weekplan", true);
        }
        else
        {
            ms = Page.Session["thedata_weekplan"] as MemoryStream;
            // Rewind the stored stream: the last WriteXml left it at the end, and ReadXml from
            // there would read nothing.
            ms.Position = 0; // very important
            f1.dataSet1.ReadXml(ms);
        }

        //Data source must now be reset since otherwise it would point to the old dataset
        f1.gantt1.GridProperties.RootNodes_DataSource = f1.dataSetDays;

        // It is important to do this after the new data source has been set!
        f1.gantt1.OnTimeItem_AfterCreateByMouse += new TimeItemEvent(gantt1_OnTimeItem_AfterCreateByMouse);
    }

    /// <summary>
    /// Writes dataSet1 back to the session; bookings added by dragging reach this stream only
    /// through this handler.
    /// </summary>
    protected void Gantt_ASP1_OnClientSideChangesApplied(object sender, EventArgs e)
    {
        MemoryStream ms = new MemoryStream();
        f1.dataSet1.WriteXml(ms);
        Page.Session.Add("thedata_weekplan", ms);
    }

    /// <summary>
    /// Turns a dragged item into a new Booking row instead of keeping the item the gantt created.
    /// </summary>
    void gantt1_OnTimeItem_AfterCreateByMouse(Gantt aGantt, TimeItemEventArgs e)
    {
        // The default brash does not work on the web because we don't have a brash collection here so we must prevent it.
        e.Allow = false;

        // Check where we did... You should also update the database here prefferably
        GanttRow row = e.TimeItem.GanttRow;
        // A drag outside any row gives no row, and nothing is added.
        if (row != null)
        {
            // The row's bound record must be a DataRowView with an integer "Id" column, or this
            // cast throws.
            DataRowView dv = row.GridNode.ListItemWhenDataBound() as DataRowView;
            int nodeid = (int)dv["Id"];

            // Update dataset with a new row
            DataRow dr = f1.dataSet1.Tables["Booking"].NewRow();
            dr["Text"] = "Note This was created by click and drag";

            // Subtract the row's offset so the stored times are independent of the row.
            dr["Start"] = e.TimeItem.Start.Add(-row.TimeSpanOffset);
            dr["Stop"] = e.TimeItem.Stop.Add(-row.TimeSpanOffset);
            // Picks a random layout by name; Next's upper bound is exclusive, so the index stays
            // in range.
            dr["Color"] = aGantt.TimeItemLayouts[f1._rand.Next(0, aGantt.TimeItemLayouts.Count)].Name;

            f1.dataSet1.Tables["Booking"].Rows.Add(dr);
        }
    }
}

namespace LorraTec
{
    public class YouClickedATimeItem : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Label Label1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
