/*
 * Keeps a project of tasks and their time items in an in-memory data set and shows it in a Gantt
 * chart. The constructor builds the task and item tables and links them. DoAllTheInitWork then
 * sets up the chart and binds the root tasks. For each node the grid inserts, the handler binds
 * that task's subtasks below it and binds its items to the row's first layer, both through the
 * relations.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PlexityHide.GTP;

namespace AlmeFen_ProjectPlanner
{
    /// <summary>The project plan: tasks in a tree, each with its time items.</summary>
    public class Form1 : Form
    {
        public Gantt gantt1 = new Gantt();
        public DataSet dataSet1 = new DataSet("project");

        public Form1()
        {
            DataTable tasks = dataSet1.Tables.Add("task");
            tasks.Columns.Add("id", typeof(int));
            tasks.Columns.Add("parent", typeof(int));
            tasks.Columns.Add("name");
            tasks.Columns.Add("responsible");
            DataTable items = dataSet1.Tables.Add("item");
            DataColumn id = items.Columns.Add("id", typeof(int));
            // Item ids number themselves, so items can be added without one, and the layer later
            // names this column as the items' identity.
            id.AutoIncrement = true;
            items.Columns.Add("task", typeof(int));
            items.Columns.Add("start", typeof(DateTime));
            items.Columns.Add("stop", typeof(DateTime));
            // Tasks link to themselves: the relation makes task ids unique, and a parent must be
            // an existing task id or null. A null parent marks a root task, which is the row the
            // filter in DoAllTheInitWork keeps.
            dataSet1.Relations.Add("subtasks", tasks.Columns["id"], tasks.Columns["parent"]);
            dataSet1.Relations.Add("items", tasks.Columns["id"], items.Columns["task"]);
            Controls.Add(gantt1);
        }

        public void DoAllTheInitWork()
        {
            gantt1.GridWidth = 300;
            gantt1.DateScaler.StartTime = new DateTime(2007, 2, 5);
            gantt1.DateScaler.StopTime = new DateTime(2007, 2, 25);
            Column name = gantt1.Grid.Columns.AddNew();
            name.DataSourceColumn = "name";
            name.Tree = true;
            gantt1.Grid.Columns.AddNew().DataSourceColumn = "responsible";
            gantt1.TimeItemLayouts.Add(new TimeItemLayout { Name = "task", Color = Color.CornflowerBlue });
            // Attached before the roots are bound, so that nodes inserted from them reach the
            // handler.
            gantt1.Grid.OnNodeInserted += new NodeEventHandler(Grid_OnNodeInserted);
            DataView roots = new DataView(dataSet1.Tables["task"]);
            roots.RowFilter = "[parent] is null";
            gantt1.GridProperties.RootNodes_DataSource = roots;
        }

        void Grid_OnNodeInserted(Grid aGrid, NodeEventArgs e)
        {
            DataRowView task = e.GridNode.ListItemWhenDataBound() as DataRowView;
            // Each node must come from a view of task rows, or the cast gives null; the child view
            // holds the rows whose parent equals this task's id.
            e.GridNode.SubNodes_DataSource = task.CreateChildView("subtasks");
            Layer layer = Gantt.GanttRowFromGridNode(e.GridNode).Layers[0];
            layer.TimeItemLayout = "task";
            layer.NameInDS_Identity = "id";
            layer.NameInDS_Start = "start";
            layer.NameInDS_Stop = "stop";
            layer.DataSource = task.CreateChildView("items");
        }
    }
}
