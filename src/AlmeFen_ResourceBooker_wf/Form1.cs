/*
 * Holds resources and their bookings in an in-memory data set and shows one chart row per
 * resource. The constructor builds the two tables and links them. DoAllTheInitWork adds the name
 * column and the orange layout and attaches the handler. The handler binds each inserted row's
 * first layer to the bookings of its own resource.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PlexityHide.GTP;

namespace AlmeFen_ResourceBooker_wf
{
    /// <summary>The resources, one row each, with their bookings.</summary>
    public class Form1 : Form
    {
        public Gantt gantt1 = new Gantt();
        public DataSet dataSet1 = new DataSet("resourcedata");

        public Form1()
        {
            DataTable resources = dataSet1.Tables.Add("Resource");
            resources.Columns.Add("Id", typeof(int));
            resources.Columns.Add("Name");
            DataTable bookings = dataSet1.Tables.Add("Booking");
            bookings.Columns.Add("ResourceId", typeof(int));
            bookings.Columns.Add("Text");
            bookings.Columns.Add("Start", typeof(DateTime));
            bookings.Columns.Add("Stop", typeof(DateTime));
            // The relation makes resource ids unique, and each booking's ResourceId must be an
            // existing id or null.
            dataSet1.Relations.Add("ResourceBookings", resources.Columns["Id"], bookings.Columns["ResourceId"]);
            Controls.Add(gantt1);
        }

        public void DoAllTheInitWork()
        {
            gantt1.Grid.Columns.AddNew().DataSourceColumn = "Name";
            gantt1.GridProperties.RootNodes_DataMember = "Resource";
            gantt1.TimeItemLayouts.Add(new TimeItemLayout { Name = "booking", Color = Color.Orange });
            gantt1.Grid.OnNodeInserted += new NodeEventHandler(Grid_OnNodeInserted);
        }

        void Grid_OnNodeInserted(Grid aGrid, NodeEventArgs e)
        {
            Layer layer = Gantt.GanttRowFromGridNode(e.GridNode).Layers[0];
            layer.TimeItemLayout = "booking";
            layer.NameInDS_Start = "Start";
            layer.NameInDS_Stop = "Stop";
            // The child view holds only the bookings whose ResourceId equals this row's Id.
            layer.DataSource = (e.GridNode.ListItemWhenDataBound() as DataRowView).CreateChildView("ResourceBookings");
        }
    }
}
