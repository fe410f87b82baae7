// Stand-in for the chart library's WinForms part (namespace PlexityHide.GTP), written from the
// site's calls. It binds the grid and time items to data and keeps the settings the site makes, but
// draws no real chart: settings that only change the drawing are plain properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PlexityHide.GTP
{
    public enum TimeItemStyle { Roundface }
    public enum BrushKind { Gradient_ColorTo_CC_GradientColor }
    public enum TimeItemLinkDrawStyle { ToStartToStop }
    public enum FishEyeMagnification { Off }
    public enum ResizingType { Auto }

    public delegate void TimeItemEvent(Gantt aGantt, TimeItemEventArgs e);
    public delegate void NodeEventHandler(Grid aGrid, NodeEventArgs e);

    public class TimeItemEventArgs : EventArgs
    {
        public TimeItem TimeItem { get; set; }
        public GanttRow NewGanttRow { get; set; }
        public TimeSpan Diff { get; set; }
        public bool Allow { get; set; } = true;
    }

    public class NodeEventArgs : EventArgs
    {
        public GridNode GridNode { get; set; }
    }

    public class TimeItemLayout
    {
        public string Name { get; set; }
        public Color Color { get; set; } = Color.SteelBlue;
        public Color GradientColor { get; set; }
        public Color SelectHandles { get; set; }
        public TimeItemStyle TimeItemStyle { get; set; }
        public BrushKind BrushKind { get; set; }
    }

    public class CellLayout
    {
        public string Name { get; set; }
        public Color BackgroundColor { get; set; }
        public bool BackgroundUse { get; set; }
    }

    public class CellLayouts : List<CellLayout>
    {
        public CellLayout GetFromName(string name) => Find(l => l.Name == name);
    }

    public class Column
    {
        public int Index { get; internal set; }
        public string DataSourceColumn { get; set; } = "";
        public bool Tree { get; set; }
        public bool SortEnable { get; set; }
    }

    public class Columns : List<Column>
    {
        public Column AddNew()
        {
            Column column = new Column { Index = Count };
            Add(column);
            return column;
        }
    }

    public class CellContent
    {
        public object Value { get; set; }
    }

    public class Cell
    {
        public Column Column { get; internal set; }
        public GridNode GridNode { get; internal set; }
        public int Index => Column.Index;
        public CellContent Content { get; } = new CellContent();
        internal CellLayout Layout { get; set; }
    }

    public class GridNode
    {
        internal readonly Grid grid;
        internal readonly GridNode parent;
        internal readonly int index;
        readonly object item;
        readonly List<Cell> cells;
        internal Rectangle rect;

        internal GridNode(Grid grid, GridNode parent, int index, object item)
        {
            this.grid = grid; this.parent = parent; this.index = index; this.item = item;
            cells = grid.Columns.Select(c => new Cell { Column = c, GridNode = this }).ToList();
            foreach (Cell cell in cells)
                cell.Content.Value = cell.Column.DataSourceColumn != "" && item is DataRowView row ? row[cell.Column.DataSourceColumn] : "";
            GanttRow = new GanttRow { GridNode = this };
        }

        internal GanttRow GanttRow { get; }
        internal List<GridNode> SubNodes { get; } = new List<GridNode>();
        public object ListItemWhenDataBound() => item;
        public Cell GetCell(int i) => cells[i];
        public string CellValueAsString(int i) => Convert.ToString(cells[i].Content.Value);
        public Rectangle Rect() => rect;
        public void SetCellLayoutOnAll(CellLayout layout) => cells.ForEach(c => c.Layout = layout);

        public object SubNodes_DataSource
        {
            set => grid.Bind(SubNodes, this, value as IList);
        }
    }

    public class TimeItem
    {
        internal object item;
        public DateTime Start { get; set; }
        public DateTime Stop { get; set; }
        public GanttRow GanttRow { get; internal set; }
        internal Layer Layer { get; set; }
        public object ListItemWhenDataBound() => item;
    }

    public class Layer
    {
        internal GanttRow row;
        public string TimeItemLayout { get; set; }
        public string NameInDS_Identity { get; set; }
        public string NameInDS_Start { get; set; }
        public string NameInDS_Stop { get; set; }
        /// <summary>The column naming each item's own layout; the layer's layout when unset.</summary>
        public string NameInDS_TimeItemLayout { get; set; }
        public DataView DataSource { get; set; }

        internal List<TimeItem> TimeItems =>
            (DataSource?.Cast<DataRowView>() ?? Enumerable.Empty<DataRowView>()).Select(v => new TimeItem
            {
                item = v, GanttRow = row, Layer = this,
                Start = Convert.ToDateTime(v[NameInDS_Start]) + row.TimeSpanOffset,
                Stop = Convert.ToDateTime(v[NameInDS_Stop]) + row.TimeSpanOffset,
            }).ToList();

        internal string LayoutName(TimeItem ti) =>
            NameInDS_TimeItemLayout != null ? Convert.ToString(((DataRowView)ti.item)[NameInDS_TimeItemLayout]) : TimeItemLayout;

        /// <summary>Adds a bound item with these times (the row's offset taken off).</summary>
        internal void Add(DateTime start, DateTime stop)
        {
            DataRowView v = DataSource.AddNew();
            v[NameInDS_Start] = start - row.TimeSpanOffset;
            v[NameInDS_Stop] = stop - row.TimeSpanOffset;
            v.EndEdit();
        }

        /// <summary>Shifts the bound item's times.</summary>
        internal void Move(TimeItem ti, TimeSpan diff)
        {
            DataRow r = ((DataRowView)ti.item).Row;
            r[NameInDS_Start] = Convert.ToDateTime(r[NameInDS_Start]) + diff;
            r[NameInDS_Stop] = Convert.ToDateTime(r[NameInDS_Stop]) + diff;
        }
    }

    public class GanttRow
    {
        public GanttRow() { Layers.Add(new Layer { row = this }); }
        public GridNode GridNode { get; internal set; }
        public List<Layer> Layers { get; } = new List<Layer>();
        public TimeSpan TimeSpanOffset { get; set; }
        public bool IncreaseRowHeightOnCollision { get; set; }
        public int IncreaseRow_SuggestedHeightPerItem { get; set; }
    }

    public class GridStructure
    {
        public List<GridNode> RootNodes { get; } = new List<GridNode>();
        public GridNode LastDrawnNode { get; internal set; }
    }

    /// <summary>The grid, which also holds the settings of Gantt.GridProperties.</summary>
    public class Grid
    {
        internal const int RowHeight = 20;
        readonly Gantt gantt;
        object boundSource;
        bool dirty;

        internal Grid(Gantt gantt) { this.gantt = gantt; }

        public event NodeEventHandler OnNodeInserted;
        public Columns Columns { get; } = new Columns();
        public CellLayouts CellLayouts { get; } = new CellLayouts();
        public GridStructure GridStructure { get; } = new GridStructure();
        public Cell FocusedCell { get; set; }
        public object RootNodes_DataSource { get; set; }
        public string RootNodes_DataMember { get; set; }
        public bool AutoCreateColumnsFromDataset { get; set; }
        public bool DrawPyjamas { get; set; }
        public bool HasHeader { get; set; }
        public Color BackColor { get; set; }
        public Color BottomColor { get; set; }
        public Color PyjamasColor { get; set; }
        public Color PyjamasGradientColor { get; set; }
        public BorderStyle BorderStyle { get; set; }
        public ContextMenuStrip ContextMenuStrip { get; set; }
        public ImageList ImageList { get; set; }

        /// <summary>The root nodes, bound again first when the data source or a bound list changed.</summary>
        public List<GridNode> RootNodes
        {
            get
            {
                object source = RootNodes_DataSource is DataSet set ? set.Tables[RootNodes_DataMember] : RootNodes_DataSource;
                if (source is DataTable table)
                    source = table.DefaultView;
                if (dirty || source != boundSource)
                {
                    boundSource = source;
                    Bind(GridStructure.RootNodes, null, source as IList);
                }
                return GridStructure.RootNodes;
            }
        }

        /// <summary>Binds again and lays the shown nodes out top-down.</summary>
        public void Refresh()
        {
            dirty = true;
            List<GridNode> shown = Shown();
            for (int i = 0; i < shown.Count; i++)
                shown[i].rect = new Rectangle(0, i * RowHeight, gantt.GridWidth, RowHeight);
            GridStructure.LastDrawnNode = shown.LastOrDefault();
        }

        internal void Bind(List<GridNode> nodes, GridNode parent, IList list)
        {
            dirty = false;
            nodes.Clear();
            if (list is IBindingList bindingList)
                bindingList.ListChanged += (s, e) => dirty = true;
            for (int i = 0; list != null && i < list.Count; i++)
            {
                GridNode node = new GridNode(this, parent, i, list[i]);
                nodes.Add(node);
                OnNodeInserted?.Invoke(this, new NodeEventArgs { GridNode = node });
            }
        }

        /// <summary>The nodes a user sees, top-down: siblings in sort order, subnodes of expanded nodes.</summary>
        internal List<GridNode> Shown()
        {
            List<GridNode> shown = new List<GridNode>();
            AddShown(RootNodes, shown);
            return shown;
        }

        void AddShown(List<GridNode> nodes, List<GridNode> shown)
        {
            IEnumerable<GridNode> sorted = nodes;
            if (gantt.SortColumn >= 0)
                sorted = gantt.SortAscending ? nodes.OrderBy(n => n.CellValueAsString(gantt.SortColumn))
                    : nodes.OrderByDescending(n => n.CellValueAsString(gantt.SortColumn));
            foreach (GridNode node in sorted)
            {
                shown.Add(node);
                if (gantt.IsExpanded(node))
                    AddShown(node.SubNodes, shown);
            }
        }
    }

    /// <summary>The time scale, which also holds the settings of Gantt.DateScalerProperties.</summary>
    public class DateScaler
    {
        readonly Gantt gantt;
        internal DateScaler(Gantt gantt) { this.gantt = gantt; }

        public DateTime StartTime { get; set; } = DateTime.Today;
        public DateTime StopTime { get; set; } = DateTime.Today.AddDays(7);
        public DateTime LowerBound { get; set; }
        public DateTime UpperBound { get; set; }
        public Color FishEyeColor { get; set; }
        public bool FishEyeenabled { get; set; }
        public FishEyeMagnification FishEyeMagnification { get; set; }
        public Color MarkerTextColor { get; set; }
        public Color ScaleMarkerColor { get; set; }
        public Color SpanTextColor { get; set; }
        public ResizingType ResizeType { get; set; }
        public bool ShowWeekNumbers { get; set; }
        public DayOfWeek StartOfWeek { get; set; }
        public bool UseDayNumbersNotWeeks { get; set; }
        public ContextMenuStrip ContextMenuStrip { get; set; }

        /// <summary>The time at x pixels into the time area, linear from StartTime to StopTime.</summary>
        public DateTime PixelToTime(int x) => StartTime + TimeSpan.FromTicks((StopTime - StartTime).Ticks * x / Math.Max(1, gantt.TimeAreaWidth));

        /// <summary>The x of a time in a time area this wide (the chart's own when not given).</summary>
        internal int TimeToPixel(DateTime time, int width = -1) =>
            (int)((time - StartTime).Ticks * (width < 0 ? gantt.TimeAreaWidth : width) / Math.Max(1, (StopTime - StartTime).Ticks));
    }

    public class TimeItemLinks
    {
        public TimeItemLinkDrawStyle CreationTimeItemLinkDrawStyle { get; set; }
        public string NameInDS_StartKey { get; set; }
        public string NameInDS_TargetKey { get; set; }
        public object DataSource { get; set; }
    }

    public class TimeItemArea
    {
        /// <summary>
        /// Empty in this stub, so nothing is redrawn; in the library, refreshing the time item area
        /// repaints it.
        /// </summary>
        public void Refresh() { }
    }

    public class Gantt : UserControl
    {
        public Gantt()
        {
            Grid = new Grid(this);
            DateScaler = new DateScaler(this);
        }

        public event TimeItemEvent OnTimeItem_ChangeRow;
        public event TimeItemEvent OnTimeItem_Move;
        public event TimeItemEvent OnTimeItem_AfterCreateByMouse;

        public Grid Grid { get; }
        public Grid GridProperties => Grid;
        public DateScaler DateScaler { get; }
        public DateScaler DateScalerProperties => DateScaler;
        public TimeItemArea TimeItemArea { get; } = new TimeItemArea();
        public TimeItemLinks TimeItemLinks { get; } = new TimeItemLinks();
        public List<TimeItemLayout> TimeItemLayouts { get; } = new List<TimeItemLayout>();
        public int GridWidth { get; set; } = 200;
        public int DateScalerHeight { get; set; } = 40;
        public bool ScheduleMode { get; set; }
        public Color PyjamasColor { get; set; }
        public Color PyjamasGradientColor { get; set; }
        public bool AutoScrollGridEnable { get; set; }
        public bool AutoScrollTimeEnable { get; set; }
        public bool CollisionDetectionSyncron { get; set; }
        public bool TurnOffAllCollisionDetect { get; set; }
        public ContextMenuStrip ContextMenuStripTimeItemArea { get; set; }
        public bool DrawPyjamas { get; set; }
        public TimeItem FocusedTimeItem { get; set; }
        public ImageList ImageList { get; set; }
        public bool TimeMoveMarkerDate { get; set; }
        public bool TimeMoveMarkerRow { get; set; }
        public bool TodayLine { get; set; }
        public Color TodayLineColor { get; set; }
        public bool VerticalDayStripes { get; set; }
        public bool[] VerticalDayStripes_Days { get; set; }
        public Color VerticalDayStripesColor { get; set; }
        public bool VerticalLines { get; set; }
        public Color VerticalLinesColor { get; set; }

        // What the web control that shows this chart keeps for it.
        internal bool HideGrid;
        internal int SortColumn = -1;
        internal bool SortAscending = true;
        internal Func<GridNode, bool> IsExpanded = node => false;
        internal int TimeAreaWidth => Width - (HideGrid ? 0 : GridWidth);

        public static GanttRow GanttRowFromGridNode(GridNode node) => node.GanttRow;

        internal TimeItemLayout Layout(string name) => TimeItemLayouts.Find(l => l.Name == name) ?? new TimeItemLayout();

        /// <summary>An item dropped on a row: ChangeRow when the row differs, then Move, which shifts it by Diff unless disallowed.</summary>
        internal void DropTimeItem(TimeItem ti, GanttRow newRow, TimeSpan diff)
        {
            if (newRow != ti.GanttRow)
                OnTimeItem_ChangeRow?.Invoke(this, new TimeItemEventArgs { TimeItem = ti, NewGanttRow = newRow, Diff = diff });
            TimeItemEventArgs move = new TimeItemEventArgs { TimeItem = ti, NewGanttRow = newRow, Diff = diff };
            OnTimeItem_Move?.Invoke(this, move);
            if (move.Allow)
                ti.Layer.Move(ti, move.Diff);
        }

        /// <summary>An item drawn by mouse on a row: added to the row's layer unless disallowed.</summary>
        internal void CreateTimeItem(GanttRow row, DateTime start, DateTime stop)
        {
            TimeItemEventArgs e = new TimeItemEventArgs { TimeItem = new TimeItem { GanttRow = row, Layer = row.Layers[0], Start = start, Stop = stop } };
            OnTimeItem_AfterCreateByMouse?.Invoke(this, e);
            if (e.Allow)
                row.Layers[0].Add(start, stop);
        }

        public void PrintInit(object printDocument) { }
        public void PrintEnd() { }

        /// <summary>Draws the shown rows from y down: the first cell's text left of x, the items as boxes right of x.</summary>
        public void PrintPage(Graphics g, Rectangle rect, int x, int y, out bool more)
        {
            List<GridNode> shown = Grid.Shown();
            int i = 0;
            for (; i < shown.Count && y + Grid.RowHeight <= rect.Bottom; i++, y += Grid.RowHeight)
            {
                g.DrawString(shown[i].CellValueAsString(0), Font, Brushes.Black, rect.Left, y + 3);
                foreach (TimeItem ti in shown[i].GanttRow.Layers[0].TimeItems)
                {
                    int left = x + DateScaler.TimeToPixel(ti.Start, rect.Right - x);
                    int right = x + DateScaler.TimeToPixel(ti.Stop, rect.Right - x);
                    using (Brush brush = new SolidBrush(Layout(ti.Layer.LayoutName(ti)).Color))
                        g.FillRectangle(brush, left, y + 2, Math.Max(2, right - left), Grid.RowHeight - 4);
                }
            }
            more = i < shown.Count;
        }
    }
}
