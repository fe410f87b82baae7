/*
 * Shows a week as seven chart rows, one per day, all drawn against a single day's scale so that
 * the days' hours line up. DoAllTheInitWork fills the day table from firstDay and sets the scale
 * to firstDay's one day. The handler then shifts each day row back by its index and binds its
 * first layer to that day's bookings, coloured by each booking's Color value.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PlexityHide.GTP;

namespace AlmeFen_WeeklyPlanner_wf
{
    /// <summary>A week, one row a day, each row showing its day's bookings on the first day's hours.</summary>
    public class Form1 : Form
    {
        public Gantt gantt1 = new Gantt();
        public DataSet dataSet1 = new DataSet("weekdata");
        public DataSet dataSetDays = new DataSet("days");
        public Random _rand = new Random();

        public Form1()
        {
            DataTable bookings = dataSet1.Tables.Add("Booking");
            bookings.Columns.Add("Text");
            bookings.Columns.Add("Start", typeof(DateTime));
            bookings.Columns.Add("Stop", typeof(DateTime));
            // Names one of the layouts Blue, Green or Pink added in DoAllTheInitWork; the layer
            // reads each booking's layout from this column.
            bookings.Columns.Add("Color");
            DataTable days = dataSetDays.Tables.Add("Day");
            days.Columns.Add("Id", typeof(int));
            days.Columns.Add("Day");
            days.Columns.Add("Date", typeof(DateTime));
            Controls.Add(gantt1);
        }

        public void DoAllTheInitWork(DateTime firstDay)
        {
            for (int i = 0; i < 7; i++)
                dataSetDays.Tables["Day"].Rows.Add(i, firstDay.AddDays(i).ToString("dddd d MMM", CultureInfo.InvariantCulture), firstDay.AddDays(i));
            gantt1.DateScaler.StartTime = firstDay;
            gantt1.DateScaler.StopTime = firstDay.AddDays(1);
            gantt1.Grid.Columns.AddNew().DataSourceColumn = "Day";
            gantt1.GridProperties.RootNodes_DataMember = "Day";
            gantt1.TimeItemLayouts.Add(new TimeItemLayout { Name = "Blue", Color = Color.LightSkyBlue });
            gantt1.TimeItemLayouts.Add(new TimeItemLayout { Name = "Green", Color = Color.LightGreen });
            gantt1.TimeItemLayouts.Add(new TimeItemLayout { Name = "Pink", Color = Color.Pink });
            gantt1.Grid.OnNodeInserted += new NodeEventHandler(Grid_OnNodeInserted);
        }

        void Grid_OnNodeInserted(Grid aGrid, NodeEventArgs e)
        {
            DataRowView day = e.GridNode.ListItemWhenDataBound() as DataRowView;
            GanttRow row = Gantt.GanttRowFromGridNode(e.GridNode);
            // Day Id 3, for example, gets an offset of minus three days, so a booking at 10:00 on
            // firstDay plus three is drawn at 10:00 on firstDay, inside the one-day scale.
            row.TimeSpanOffset = TimeSpan.FromDays(-(int)day["Id"]);
            Layer layer = row.Layers[0];
            layer.NameInDS_Start = "Start";
            layer.NameInDS_Stop = "Stop";
            layer.NameInDS_TimeItemLayout = "Color";
            // Keeps only the bookings that start on this row's date, sorted by start. Invariant
            // formatting keeps the literal slashes that the filter's #MM/dd/yyyy# date literals
            // need.
            layer.DataSource = new DataView(dataSet1.Tables["Booking"], string.Format(CultureInfo.InvariantCulture,
                "Start >= #{0:MM/dd/yyyy}# AND Start < #{1:MM/dd/yyyy}#", day["Date"], ((DateTime)day["Date"]).AddDays(1)), "Start", DataViewRowState.CurrentRows);
        }
    }
}
