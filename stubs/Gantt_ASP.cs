// Stand-in for the chart library's web control (namespace PlexityHide.GTP.WEB), written from the
// site's calls. It renders the chart's grid and time items as plain HTML that a browser can click and
// drag, posts those actions back, and raises the events the pages handle; it draws no real chart.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PlexityHide.GTP;

namespace PlexityHide.GTP.WEB
{
    public delegate void GanttRowClickEvent(Gantt_ASP aGantt, GanttRowClickEventArgs e);
    public delegate void CellContentTuningEvent(Gantt_ASP aGantt, CellContentTuningArgs e);
    public delegate void CellDivAttributesStringEvent(Gantt_ASP aGantt, CellDivArgs e);
    public delegate void TimeItemUserStringPrepareEvent(Gantt_ASP aGantt, TimeItemUserStringPrepareArgs e);
    public delegate void ClientClick_NodeKeyEvent(object sender, ClientClick_NodeKeyArgs e);

    public class GanttRowClickEventArgs : EventArgs
    {
        public GanttRow Row { get; set; }
        public int X { get; set; }
        public object ThisClickSelectedLink { get; set; }
    }

    public class CellContentTuningArgs : EventArgs
    {
        public Cell Cell { get; set; }
        public string Content { get; set; }
    }

    public class CellDivArgs : EventArgs
    {
        public Cell Cell { get; set; }
        public string result { get; set; }
    }

    public class TimeItemUserStringPrepareArgs : EventArgs
    {
        public TimeItem ti { get; set; }
        public string result { get; set; }
    }

    public class ClientClick_NodeKeyArgs : EventArgs
    {
        public string NodeKey { get; set; }
    }

    /// <summary>Puts a chart made elsewhere (on a form) into a web control.</summary>
    public class Gantt_ASPSettings
    {
        Gantt gantt;
        public Gantt_ASP Gantt_ASP { get; set; }
        public Gantt Gantt => gantt ?? (gantt = new Gantt());
        public void WrapGantt(Gantt g) => Gantt_ASP.Gantt = g;
    }

    public class Gantt_ASP : WebControl, IPostBackEventHandler
    {
        Gantt gantt;

        public static string ClientSideJavaScript_TimeItemInit = "";
        public static string ClientSideJavaScript_TimeItemClick = "";

        public event GanttRowClickEvent OnGanttRow_ClientClick;
        public event CellContentTuningEvent OnCellContentTuning;
        public event CellDivAttributesStringEvent OnCellDivAttributesString;
        public event TimeItemUserStringPrepareEvent OnTimeItemUserStringPrepare;
        public event TimeItemEvent OnTimeItem_ClientClick;
        public event NodeEventHandler OnNode_ClientClick;
        public event ClientClick_NodeKeyEvent OnNode_ClientClick_NodeKey;
        public event EventHandler OnPostBackEvent;
        public event EventHandler OnClientSideChangesApplied;

        public bool ClientSideTimeItemCreateMode { get; set; }
        public bool UseMetaFileToConserveMemoryUsageForLargeGantts { get; set; }
        public int MouseButton_ClientSide { get; private set; }

        public Gantt Gantt
        {
            get => gantt ?? (Gantt = new Gantt());
            internal set { gantt = value; Apply(); }
        }

        public DateTime StartTime
        {
            get => Gantt.DateScaler.StartTime;
            set { ViewState["StartTime"] = value; Apply(); }
        }

        public DateTime StopTime
        {
            get => Gantt.DateScaler.StopTime;
            set { ViewState["StopTime"] = value; Apply(); }
        }

        public int CurrentPage
        {
            get => (int)(ViewState["CurrentPage"] ?? 0);
            set => ViewState["CurrentPage"] = value;
        }

        public bool HideGrid
        {
            get => (bool)(ViewState["HideGrid"] ?? false);
            set { ViewState["HideGrid"] = value; Apply(); }
        }

        string Expanded => (string)ViewState["Expanded"] ?? "|";

        public void SetExpandedStatusForGridNode(GridNode node, bool expanded)
        {
            string key = "|" + GridNodeKey(node) + "|";
            ViewState["Expanded"] = expanded ? Expanded.Replace(key, "|") + key.Substring(1) : Expanded.Replace(key, "|");
        }

        public void SetSortColumn(bool ascending, int column)
        {
            ViewState["SortColumn"] = column;
            ViewState["SortAscending"] = ascending;
            Apply();
        }

        /// <summary>A node's key: the indexes of it and its parents in their bound lists, joined by '-'.</summary>
        public string GridNodeKey(GridNode node) => (node.parent == null ? "" : GridNodeKey(node.parent) + "-") + node.index;

        /// <summary>The node of a key, or null when the key no longer names one.</summary>
        public GridNode GridNodeFromKey(string key)
        {
            GridNode node = null;
            foreach (string part in key.Split('-'))
            {
                List<GridNode> nodes = node == null ? Gantt.Grid.RootNodes : node.SubNodes;
                if (!int.TryParse(part, out int i) || i < 0 || i >= nodes.Count)
                    return null;
                node = nodes[i];
            }
            return node;
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            Apply();
        }

        /// <summary>Hands what this control keeps in its view state to its chart.</summary>
        void Apply()
        {
            if (gantt == null)
                return;
            if (ViewState["StartTime"] != null)
                gantt.DateScaler.StartTime = (DateTime)ViewState["StartTime"];
            if (ViewState["StopTime"] != null)
                gantt.DateScaler.StopTime = (DateTime)ViewState["StopTime"];
            if (!Width.IsEmpty)
                gantt.Width = (int)Width.Value;
            gantt.HideGrid = HideGrid;
            gantt.SortColumn = (int)(ViewState["SortColumn"] ?? -1);
            gantt.SortAscending = (bool)(ViewState["SortAscending"] ?? true);
            gantt.IsExpanded = node => Expanded.Contains("|" + GridNodeKey(node) + "|");
        }

        TimeItem TimeItemFromKey(string key)
        {
            string[] parts = key.Split('_');
            return GridNodeFromKey(parts[0]).GanttRow.Layers[0].TimeItems[int.Parse(parts[1])];
        }

        /// <summary>
        /// The browser's actions: N:node (a click on a grid row), R:node:x:button (a click in a row's
        /// strip), T:item (a click on an item), M:item:node:dx (an item dragged onto a row),
        /// C:node:x1:x2 (an item drawn on a row), S:column (sort), E:node (open or close a node).
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            string[] a = eventArgument.Split(':');
            switch (a[0])
            {
                case "N":
                    GridNode node = GridNodeFromKey(a[1]);
                    OnNode_ClientClick?.Invoke(Gantt.Grid, new NodeEventArgs { GridNode = node });
                    OnNode_ClientClick_NodeKey?.Invoke(this, new ClientClick_NodeKeyArgs { NodeKey = a[1] });
                    break;
                case "R":
                    MouseButton_ClientSide = int.Parse(a[3]);
                    OnGanttRow_ClientClick?.Invoke(this, new GanttRowClickEventArgs { Row = GridNodeFromKey(a[1]).GanttRow, X = int.Parse(a[2]) });
                    break;
                case "T":
                    OnTimeItem_ClientClick?.Invoke(Gantt, new TimeItemEventArgs { TimeItem = TimeItemFromKey(a[1]) });
                    break;
                case "M":
                    Gantt.DropTimeItem(TimeItemFromKey(a[1]), GridNodeFromKey(a[2]).GanttRow,
                        Gantt.DateScaler.PixelToTime(int.Parse(a[3])) - Gantt.DateScaler.StartTime);
                    break;
                case "C":
                    Gantt.CreateTimeItem(GridNodeFromKey(a[1]).GanttRow, Gantt.DateScaler.PixelToTime(int.Parse(a[2])), Gantt.DateScaler.PixelToTime(int.Parse(a[3])));
                    break;
                case "S":
                    int column = int.Parse(a[1]);
                    SetSortColumn(!(Gantt.SortColumn == column && Gantt.SortAscending), column);
                    break;
                case "E":
                    GridNode toggled = GridNodeFromKey(a[1]);
                    SetExpandedStatusForGridNode(toggled, !Gantt.IsExpanded(toggled));
                    break;
            }
            OnPostBackEvent?.Invoke(this, EventArgs.Empty);
        }

        const string Script = @"function gtpInit(id,uid,create,init,click){
var c=document.getElementById(id),d=null;init=new Function('aImgElement','aClientTimeItem',init);
click=new Function('aImgElement','aClientTimeItem','var continueWithPostBack=true;'+click+'\nreturn continueWithPostBack;');
function up(e,a){for(;e&&e!=c;e=e.parentNode)if(e.getAttribute&&e.getAttribute(a)!=null)return e;return null;}
function pb(a){__doPostBack(uid,a);}
function ci(t){return{UserString:t.getAttribute('data-u')};}
var its=c.querySelectorAll('[data-t]');for(var i=0;i<its.length;i++)init(its[i],ci(its[i]));
c.onmousedown=function(ev){var s=up(ev.target,'data-r');if(!s)return;d={s:s,t:up(ev.target,'data-t'),x:ev.clientX,b:ev.button};ev.preventDefault();};
c.onmousemove=function(ev){if(d&&d.t)d.t.style.transform='translateX('+(ev.clientX-d.x)+'px)';};
c.onmouseup=function(ev){if(!d)return;var o=d;d=null;var s=up(ev.target,'data-r')||o.s,k=s.getAttribute('data-r'),l=o.s.getBoundingClientRect().left,dx=ev.clientX-o.x;
if(o.t){if(Math.abs(dx)>2||s!=o.s)pb('M:'+o.t.getAttribute('data-t')+':'+k+':'+dx);else if(click(o.t,ci(o.t)))pb('T:'+o.t.getAttribute('data-t'));}
else if(s!=o.s)return;else if(create&&Math.abs(dx)>2)pb('C:'+k+':'+(Math.min(o.x,ev.clientX)-l|0)+':'+(Math.max(o.x,ev.clientX)-l|0));
else pb('R:'+k+':'+(ev.clientX-l|0)+':'+(o.b==0?1:2));};
c.onclick=function(ev){var n=up(ev.target,'data-n');if(n&&!up(ev.target,'href')&&!up(ev.target,'data-r'))pb('N:'+n.getAttribute('data-n'));};
c.oncontextmenu=function(ev){return !up(ev.target,'data-r');};}";

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.IsPostBack)
                OnClientSideChangesApplied?.Invoke(this, EventArgs.Empty);
            Page.ClientScript.GetPostBackEventReference(this, "");
            ScriptManager.RegisterClientScriptBlock(this, typeof(Gantt_ASP), "gtpInit", Script, true);
            ScriptManager.RegisterStartupScript(this, typeof(Gantt_ASP), ClientID, string.Format("gtpInit('{0}','{1}',{2},'{3}','{4}');",
                ClientID, UniqueID, ClientSideTimeItemCreateMode ? "true" : "false",
                HttpUtility.JavaScriptStringEncode(ClientSideJavaScript_TimeItemInit), HttpUtility.JavaScriptStringEncode(ClientSideJavaScript_TimeItemClick)), true);
        }

        static string Css(Color c) => ColorTranslator.ToHtml(c);

        protected override void Render(HtmlTextWriter w)
        {
            Grid grid = Gantt.Grid;
            int rowsPerPage = Math.Max(1, ((int)Height.Value - Gantt.DateScalerHeight) / Grid.RowHeight);
            List<GridNode> shown = grid.Shown().Skip(CurrentPage * rowsPerPage).Take(rowsPerPage).ToList();
            int columnWidth = Gantt.GridWidth / Math.Max(1, grid.Columns.Count);
            w.Write("<div id=\"{0}\" style=\"height:{1}px\"><table style=\"table-layout:fixed;border-collapse:collapse;font:12px sans-serif\"><tr style=\"height:{2}px\">",
                ClientID, Height.Value, Gantt.DateScalerHeight);
            if (!HideGrid)
                foreach (Column column in grid.Columns)
                    w.Write("<th style=\"width:{0}px\">{1}</th>", columnWidth, column.SortEnable
                        ? string.Format("<a href=\"{0}\">{1}</a>", Page.ClientScript.GetPostBackClientHyperlink(this, "S:" + column.Index), HttpUtility.HtmlEncode(column.DataSourceColumn))
                        : HttpUtility.HtmlEncode(column.DataSourceColumn));
            w.Write("<th style=\"width:{0}px\">{1:g} - {2:g}</th></tr>", Gantt.TimeAreaWidth, StartTime, StopTime);
            foreach (GridNode node in shown)
            {
                string key = GridNodeKey(node);
                w.Write("<tr data-n=\"{0}\" style=\"height:{1}px\">", key, Grid.RowHeight);
                for (int i = 0; !HideGrid && i < grid.Columns.Count; i++)
                {
                    Cell cell = node.GetCell(i);
                    CellContentTuningArgs content = new CellContentTuningArgs { Cell = cell, Content = node.CellValueAsString(i) };
                    OnCellContentTuning?.Invoke(this, content);
                    CellDivArgs attributes = new CellDivArgs { Cell = cell, result = "" };
                    OnCellDivAttributesString?.Invoke(this, attributes);
                    string tree = "";
                    if (cell.Column.Tree)
                    {
                        int level = 0;
                        for (GridNode p = node.parent; p != null; p = p.parent)
                            level++;
                        tree = string.Format("<span style=\"display:inline-block;width:{0}px\"></span>", level * 12 + (node.SubNodes.Count > 0 ? 0 : 12));
                        if (node.SubNodes.Count > 0)
                            tree += string.Format("<a href=\"{0}\">{1}</a> ", Page.ClientScript.GetPostBackClientHyperlink(this, "E:" + key), Gantt.IsExpanded(node) ? "-" : "+");
                    }
                    w.Write("<td style=\"overflow:hidden;white-space:nowrap{0}\"><div {1}>{2}{3}</div></td>",
                        cell.Layout != null && cell.Layout.BackgroundUse ? ";background:" + Css(cell.Layout.BackgroundColor) : "", attributes.result, tree, content.Content);
                }
                w.Write("<td data-r=\"{0}\" style=\"position:relative;overflow:hidden;border-top:1px solid #ddd\">", key);
                List<TimeItem> items = node.GanttRow.Layers[0].TimeItems;
                for (int i = 0; i < items.Count; i++)
                {
                    TimeItemUserStringPrepareArgs user = new TimeItemUserStringPrepareArgs { ti = items[i], result = "" };
                    OnTimeItemUserStringPrepare?.Invoke(this, user);
                    int left = Gantt.DateScaler.TimeToPixel(items[i].Start), right = Gantt.DateScaler.TimeToPixel(items[i].Stop);
                    w.Write("<div data-t=\"{0}_{1}\" data-u=\"{2}\" style=\"position:absolute;top:3px;height:{3}px;left:{4}px;width:{5}px;background:{6};border:1px solid #666\"></div>",
                        key, i, HttpUtility.HtmlAttributeEncode(user.result), Grid.RowHeight - 8, left, Math.Max(2, right - left), Css(Gantt.Layout(items[i].Layer.LayoutName(items[i])).Color));
                }
                w.Write("</td></tr>");
            }
            w.Write("</table></div>");
        }
    }
}

namespace PlexityHideAjax
{
    /// <summary>Stand-in: the type of the chart's AJAX extender, which the site declares but does not use.</summary>
    public class Gantt_AjaxExtender : Control { }
}
