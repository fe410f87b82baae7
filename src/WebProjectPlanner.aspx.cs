/*
 * Hosts a project-planner Gantt by building a Form1 on every request, running its initialisation,
 * and wrapping its gantt1 with settings bound to Gantt_ASP1. The form's DataSet comes from
 * project.xml on the first request of a session. It is then kept in session as XML in a
 * MemoryStream and reread on each later request. After client-side changes are applied, the
 * DataSet is serialised back to session and the control is refreshed and resized. Click handlers
 * open a popup through registered script, and the print button returns the chart as a JPEG
 * download.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PlexityHide.GTP;
using PlexityHide.GTP.WEB;
using System.IO;
using AlmeFen_ProjectPlanner;
using System.Drawing;

public partial class WebProjectPlanner : System.Web.UI.Page
{
    Gantt_ASPSettings gantt_ASPSettings1;
    Form1 f1;

    protected void Page_Load(object sender, EventArgs e)
    {
        
        // For a WebForm connot use initialize....
        gantt_ASPSettings1 = new Gantt_ASPSettings();
        
        // WrapGantt is called only after DoAllTheInitWork, so the wrapped gantt1 is already set
        // up.
        gantt_ASPSettings1.Gantt_ASP = Gantt_ASP1;
        Gantt_ASP1.ClientSideTimeItemCreateMode = true;

        f1 = new Form1();
        f1.DoAllTheInitWork();
        gantt_ASPSettings1.WrapGantt(f1.gantt1); //"configures" the gannt with the settings in Gantt_ASP1
        f1.Height = 700; // refreshing math uses own height
        Gantt_ASP1.Height = 700;

        // This uses different session keys from the demo page, so the two pages keep separate
        // data.
        bool loaded = Page.Session["loaded_proj"] != null && (bool)Page.Session["loaded_proj"];

        if (!loaded)
        {
            f1.dataSet1.ReadXml(Page.MapPath(@".\App_Data\project.xml"));
            MemoryStream stream = new MemoryStream();
            // The stream is left at its end after writing. The else branch rewinds it before
            // ReadXml; without that, the read would start past the data.
            f1.dataSet1.WriteXml(stream);
            Page.Session.Add("thedata_proj", stream);
            Page.Session.Add("loaded_proj", true);
        }
        else
        {
            MemoryStream stream = Page.Session["thedata_proj"] as MemoryStream;
            stream.Position = 0;
            f1.dataSet1.ReadXml(stream);
        }
        
        if (!IsPostBack)
        {
            // Only on the first request, the grid is refreshed, every root node is expanded, and
            // sorting is set on column 1.
            this.Gantt_ASP1.Gantt.Grid.Refresh();

            foreach (GridNode colnode in Gantt_ASP1.Gantt.Grid.RootNodes)
            {
                Gantt_ASP1.SetExpandedStatusForGridNode(colnode, true);
            }

            Gantt_ASP1.SetSortColumn(true,1);
        }

        // The script ends with continueWithPostBack=false, so a time item click shows the alert
        // and sends no postback.
        PlexityHide.GTP.WEB.Gantt_ASP.ClientSideJavaScript_TimeItemClick = "alert('Ok, I clicked a timeitem (with UserString='+aClientTimeItem.UserString+'), And  I choose to supress the postback by setting continueWithPostBack=false');\r\n continueWithPostBack=false;";
        PlexityHide.GTP.WEB.Gantt_ASP.ClientSideJavaScript_TimeItemInit = "aImgElement.title=aClientTimeItem.UserString;\r\n";
        Gantt_ASP1.OnTimeItemUserStringPrepare += new TimeItemUserStringPrepareEvent(Gantt_ASP1_OnTimeItemUserStringPrepare);

        Gantt_ASP1.OnCellDivAttributesString += new CellDivAttributesStringEvent(Gantt_ASP1_OnCellDivAttributesString);

        Gantt_ASP1.Gantt.Grid.Columns[0].SortEnable = true;
        Gantt_ASP1.Gantt.Grid.Columns[1].SortEnable = true;
        
    }

    void Gantt_ASP1_OnCellDivAttributesString(PlexityHide.GTP.WEB.Gantt_ASP aGantt, CellDivArgs e)
    {
        // For cell index 2 with content "X", this gives title='A unique tooltip for this cell 2
        // X'.
        e.result = "title='A unique tooltip for this cell " + e.Cell.Index.ToString() + " " + e.Cell.Content.Value + "'";
    }

    void Gantt_ASP1_OnTimeItemUserStringPrepare(PlexityHide.GTP.WEB.Gantt_ASP aGantt, TimeItemUserStringPrepareArgs e)
    {
         e.result = "This time item starts st " + e.ti.Start.ToLongDateString() ;
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.gantt_ASPSettings1 = new PlexityHide.GTP.WEB.Gantt_ASPSettings();
        // 
        // gantt_ASPSettings1
        // 
        this.gantt_ASPSettings1.Gantt.AutoScrollGridEnable = true;
        this.gantt_ASPSettings1.Gantt.AutoScrollTimeEnable = true;
        this.gantt_ASPSettings1.Gantt.CollisionDetectionSyncron = true;
        this.gantt_ASPSettings1.Gantt.ContextMenuStripTimeItemArea = null;
        this.gantt_ASPSettings1.Gantt.DateScalerHeight = 46;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.ContextMenuStrip = null;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.FishEyeColor = System.Drawing.Color.AliceBlue;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.FishEyeenabled = false;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.FishEyeMagnification = PlexityHide.GTP.FishEyeMagnification.Off;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.LowerBound = new System.DateTime(1000, 1, 1, 0, 0, 0, 0);
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.MarkerTextColor = System.Drawing.Color.Black;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.ResizeType = PlexityHide.GTP.ResizingType.Auto;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.ScaleMarkerColor = System.Drawing.Color.Black;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.ShowWeekNumbers = false;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.SpanTextColor = System.Drawing.Color.SlateGray;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.StartOfWeek = System.DayOfWeek.Sunday;
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.StartTime = new System.DateTime(2007, 2, 5, 4, 40, 33, 773);
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.StopTime = new System.DateTime(2007, 2, 25, 7, 13, 44, 862);
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.UpperBound = new System.DateTime(8000, 1, 1, 0, 0, 0, 0);
        this.gantt_ASPSettings1.Gantt.DateScalerProperties.UseDayNumbersNotWeeks = true;
        this.gantt_ASPSettings1.Gantt.DrawPyjamas = true;
        this.gantt_ASPSettings1.Gantt.FocusedTimeItem = null;
        this.gantt_ASPSettings1.Gantt.GridProperties.AutoCreateColumnsFromDataset = false;
        this.gantt_ASPSettings1.Gantt.GridProperties.BackColor = System.Drawing.SystemColors.Control;
        this.gantt_ASPSettings1.Gantt.GridProperties.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.gantt_ASPSettings1.Gantt.GridProperties.BottomColor = System.Drawing.Color.White;
        this.gantt_ASPSettings1.Gantt.GridProperties.ContextMenuStrip = null;
        this.gantt_ASPSettings1.Gantt.GridProperties.DrawPyjamas = true;
        this.gantt_ASPSettings1.Gantt.GridProperties.HasHeader = true;
        this.gantt_ASPSettings1.Gantt.GridProperties.ImageList = null;
        this.gantt_ASPSettings1.Gantt.GridProperties.PyjamasColor = System.Drawing.SystemColors.ControlLight;
        this.gantt_ASPSettings1.Gantt.GridProperties.PyjamasGradientColor = System.Drawing.SystemColors.ControlLightLight;
        this.gantt_ASPSettings1.Gantt.GridProperties.RootNodes_DataMember = null;
        this.gantt_ASPSettings1.Gantt.GridProperties.RootNodes_DataSource = null;
        this.gantt_ASPSettings1.Gantt.GridWidth = 100;
        this.gantt_ASPSettings1.Gantt.ImageList = null;
        this.gantt_ASPSettings1.Gantt.Location = new System.Drawing.Point(0, 0);
        this.gantt_ASPSettings1.Gantt.Name = "Gantt";
        this.gantt_ASPSettings1.Gantt.PyjamasColor = System.Drawing.SystemColors.ControlLightLight;
        this.gantt_ASPSettings1.Gantt.PyjamasGradientColor = System.Drawing.SystemColors.ControlLight;
        this.gantt_ASPSettings1.Gantt.ScheduleMode = false;
        this.gantt_ASPSettings1.Gantt.Size = new System.Drawing.Size(408, 424);
        this.gantt_ASPSettings1.Gantt.TabIndex = 0;
        this.gantt_ASPSettings1.Gantt.TimeMoveMarkerDate = true;
        this.gantt_ASPSettings1.Gantt.TimeMoveMarkerRow = true;
        this.gantt_ASPSettings1.Gantt.TodayLine = true;
        this.gantt_ASPSettings1.Gantt.TodayLineColor = System.Drawing.Color.Black;
        this.gantt_ASPSettings1.Gantt.TurnOffAllCollisionDetect = true;
        this.gantt_ASPSettings1.Gantt.VerticalDayStripes = false;
        this.gantt_ASPSettings1.Gantt.VerticalDayStripes_Days = new bool[] {
        true,
        false,
        false,
        false,
        false,
        false,
        true};
        this.gantt_ASPSettings1.Gantt.VerticalDayStripesColor = System.Drawing.Color.LightGray;
        this.gantt_ASPSettings1.Gantt.VerticalLines = true;
        this.gantt_ASPSettings1.Gantt.VerticalLinesColor = System.Drawing.Color.Black;

    }

    protected void Gantt_ASP1_OnClientSideChangesApplied(object sender, EventArgs e)
    {
        // Session.Add with an existing key replaces the entry, so the next request rereads the
        // edited data.
        MemoryStream stream = new MemoryStream();
        f1.dataSet1.WriteXml(stream);
        Page.Session.Add("thedata_proj", stream);

        Gantt_ASP1.Gantt.Grid.Refresh();

        Gantt_ASP1.Gantt.TimeItemArea.Refresh();
        // The height is the last drawn node's bottom plus the date scaler height. For example, a
        // bottom of 400 and a scaler height of 46 give 446.
        if (Gantt_ASP1.Gantt.Grid.GridStructure.LastDrawnNode != null)
            Gantt_ASP1.Height = Gantt_ASP1.Gantt.Grid.GridStructure.LastDrawnNode.Rect().Bottom + Gantt_ASP1.Gantt.DateScalerHeight;
   
    }

    protected void Gantt_ASP1_OnTimeItem_ClientClick(PlexityHide.GTP.Gantt aGantt, PlexityHide.GTP.TimeItemEventArgs e)
    {
        // Both click handlers register under the same type and key, so only the first script
        // registered in a request is emitted.
        ScriptManager.RegisterClientScriptBlock(UpdatePanel1, typeof(UpdatePanel), "clientscript1", "window.open('YouClickedATimeItem.aspx?action=timeitem&id=" + (e.TimeItem.ListItemWhenDataBound() as DataRowView)["id"].ToString() + "')", true);
    }
    protected void Gantt_ASP1_OnGanttRow_ClientClick(PlexityHide.GTP.WEB.Gantt_ASP aGantt, GanttRowClickEventArgs e)
    {
        ScriptManager.RegisterClientScriptBlock(UpdatePanel1, typeof(UpdatePanel), "clientscript1", "window.open('YouClickedATimeItem.aspx?action=ganttrow&id=" + (e.Row.GridNode.ListItemWhenDataBound() as DataRowView)["id"].ToString() + "')", true);
    }
    protected void Timer1_Tick(object sender, EventArgs e)
    {

    }
    protected void Gantt_ASP1_OnCellDivAttributesString1(PlexityHide.GTP.WEB.Gantt_ASP aGantt, CellDivArgs e)
    {

    }
    protected void ButtonPrint_Click(object sender, EventArgs e)
    {
        // The image is the chart's width and 300 pixels plus the date scaler height. PrintPage
        // draws a single page into it.
        Bitmap image = new Bitmap(Gantt_ASP1.Gantt.Width, 300 + Gantt_ASP1.Gantt.DateScalerHeight);
        Graphics g = Graphics.FromImage(image);

        Rectangle rectBack = Rectangle.FromLTRB(0, 0, Gantt_ASP1.Gantt.Width, 300 + Gantt_ASP1.Gantt.DateScalerHeight);

        g.FillRectangle(System.Drawing.Brushes.White, rectBack);

        bool more = false;

        Gantt_ASP1.Gantt.PrintInit(null);
        Gantt_ASP1.Gantt.PrintPage(g, rectBack, Gantt_ASP1.Gantt.GridWidth + 10, Gantt_ASP1.Gantt.DateScalerHeight,  out more);
        Gantt_ASP1.Gantt.PrintEnd();

        // Clearing the response and calling Response.End afterwards makes the JPEG bytes the only
        // output.
        Response.Clear();
        Response.ContentType = "image/jpeg";
        Response.AddHeader("Content-Disposition", "attachment; filename=GanttASP.jpeg");
        image.Save(Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
        image.Dispose();
        g.Dispose();
        Response.End();
    }
}
