/*
 * Shows a Gantt chart whose tree grid and time items are bound to an XML demo DataSet, which is
 * loaded once per session and then read back from session state. Page_Load rebuilds the layouts,
 * columns, handlers and bindings on every request. Grid_OnNodeInserted binds each node's children
 * and time items through the DataSet relations and adds a Delete link, while the cell tuning
 * handler adds a Select link. Both links post back with a "COMMAND:key" argument.
 * OnClientSideChangesApplied then performs the deferred delete and highlights the node whose key
 * was stored in ViewState.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using PlexityHide.GTP;
using System.Windows.Forms;
using System.Drawing;

using PlexityHide.GTP.WEB;

public partial class _Default : System.Web.UI.Page, System.Web.UI.IPostBackEventHandler
{
    /// <summary>
    /// Set by RaisePostBackEvent when a DELETE command arrives. The row is removed only when
    /// OnClientSideChangesApplied sees this flag. Page fields live for one request, so the flag
    /// starts false on each postback.
    /// </summary>
    private bool _deferActualDeleteUntilViewStateIsFullyApplied = false;
    private string _idToDelete;

    /// <summary>
    /// On later requests in the session, Page_Load replaces this empty set with the one stored
    /// under "thedata".
    /// </summary>
    DataSet dataSet1 = new DataSet();

    protected void Page_Load(object sender, EventArgs e)
    {
        Gantt_ASP1.OnGanttRow_ClientClick += new PlexityHide.GTP.WEB.GanttRowClickEvent(Gantt_ASP1_OnGanttRow_ClientClick);

        this.Gantt_ASP1.Gantt.Grid.GridStructure.RootNodes.Clear();   //good style to always clear preexisting nodes ???
        TimeItemLayout lay = new TimeItemLayout();
        Gantt_ASP1.Gantt.TimeItemLayouts.Add(lay);
        lay.TimeItemStyle = TimeItemStyle.Roundface;
        lay.Color = System.Drawing.Color.Honeydew;
        lay.GradientColor = System.Drawing.Color.GreenYellow;
        lay.BrushKind = BrushKind.Gradient_ColorTo_CC_GradientColor;
        lay.SelectHandles = System.Drawing.Color.Black;
        lay.Name = "spacy";

        // A missing session entry counts as not loaded, so the first request reads the XML file.
        bool loaded = Page.Session["loaded"] != null && (bool)Page.Session["loaded"];
        CellLayout layCell;

        if (!loaded)
        {
            dataSet1.ReadXml(Page.MapPath(@".\App_Data\DemoData.xml"));

            // These relation names are used by CreateChildView in Grid_OnNodeInserted. They are
            // added only on the first load, because the stored DataSet already has them and adding
            // the same name twice would throw.
            dataSet1.Relations.Add(new DataRelation("timeitems", dataSet1.Tables["gridnode"].Columns["id"], dataSet1.Tables["timeitem"].Columns["owner"]));
            dataSet1.Relations.Add(new DataRelation("subnodes", dataSet1.Tables["gridnode"].Columns["id"], dataSet1.Tables["gridnode"].Columns["owner"]));


            Page.Session.Add("thedata", dataSet1);
            Page.Session.Add("loaded", true);
        }
        else
            dataSet1 = Page.Session["thedata"] as DataSet;

        Gantt_ASP1.Gantt.PyjamasColor = System.Drawing.Color.WhiteSmoke;
        Gantt_ASP1.Gantt.PyjamasGradientColor = System.Drawing.Color.White;
        Gantt_ASP1.Gantt.BackColor = System.Drawing.Color.White;
        // Builds three columns. Column 0 is the tree bound to "text". Columns 1 and 2 are unbound
        // and receive the Delete and Select links.
        Gantt_ASP1.Gantt.Grid.Columns.Clear();
        Gantt_ASP1.Gantt.Grid.Columns.AddNew();
        Gantt_ASP1.Gantt.Grid.Columns[0].DataSourceColumn = "text";
        Gantt_ASP1.Gantt.Grid.Columns[0].Tree = true;

        Gantt_ASP1.Gantt.Grid.Columns.AddNew();
        Gantt_ASP1.Gantt.Grid.Columns[1].DataSourceColumn = "";

        Gantt_ASP1.Gantt.Grid.Columns.AddNew();
        Gantt_ASP1.Gantt.Grid.Columns[2].DataSourceColumn = "";

        Gantt_ASP1.OnPostBackEvent += new EventHandler(Gantt_ASP1_OnPostBackEvent);

        layCell = new CellLayout();
        layCell.BackgroundColor = System.Drawing.Color.Yellow;
        layCell.BackgroundUse = true;
        layCell.Name = "SelectedRow";
        Gantt_ASP1.Gantt.Grid.CellLayouts.Add(layCell);

        Gantt_ASP1.Gantt.Grid.OnNodeInserted += new NodeEventHandler(Grid_OnNodeInserted);

        Gantt_ASP1.Gantt.OnTimeItem_ChangeRow += new TimeItemEvent(Gantt_OnTimeItem_ChangeRow);
        Gantt_ASP1.Gantt.OnTimeItem_Move += new TimeItemEvent(Gantt_OnTimeItem_Move);

        Gantt_ASP1.Gantt.GridWidth = 350;

        // Only rows with no owner become root nodes; child nodes are bound later through the
        // "subnodes" relation.
        DataView mydataview = new DataView(dataSet1.Tables["gridnode"]);
        mydataview.RowFilter = "owner is null";
        Gantt_ASP1.Gantt.GridProperties.RootNodes_DataSource = mydataview;

        Gantt_ASP1.Gantt.TimeItemLinks.CreationTimeItemLinkDrawStyle = TimeItemLinkDrawStyle.ToStartToStop;

        // Each link row joins the time item keyed by its "owner" column to the one keyed by
        // "target".
        Gantt_ASP1.Gantt.TimeItemLinks.NameInDS_StartKey = "owner";
        Gantt_ASP1.Gantt.TimeItemLinks.NameInDS_TargetKey = "target";
        Gantt_ASP1.Gantt.TimeItemLinks.DataSource = new DataView(dataSet1.Tables["link"]);

        // Reapplied on every load from the checkbox state, because the handlers and layouts are
        // rebuilt per request.
        Gantt_ASP1.Gantt.ScheduleMode = CheckBox1.Checked;

        Gantt_ASP1.OnCellContentTuning += new CellContentTuningEvent(Gantt_ASP1_OnCellContentTuning);

        
        // The initial 25-day window is set only on the first request; postbacks leave the range
        // alone here.
        if (!IsPostBack)
        {
            this.Gantt_ASP1.StartTime = new DateTime(2007, 1, 1);
            this.Gantt_ASP1.StopTime = this.Gantt_ASP1.StartTime.AddDays(25);
        }

        
        // This is a static property, so the script applies to every Gantt_ASP instance. It copies
        // each item's UserString into its image tooltip.
        PlexityHide.GTP.WEB.Gantt_ASP.ClientSideJavaScript_TimeItemInit = "aImgElement.title=aClientTimeItem.UserString;\r\n";
    }

    /// <summary>
    /// Skips content that already contains "&lt;", so markup is not wrapped twice. Also skips cells
    /// that have no grid node.
    /// </summary>
    void Gantt_ASP1_OnCellContentTuning(PlexityHide.GTP.WEB.Gantt_ASP aGantt, CellContentTuningArgs e)
    {
        if (e.Cell.Column.Index == 0)
        {
            string content = e.Content;
            if (!content.Contains("<") && e.Cell.GridNode != null)
                e.Content = string.Format("<img src=\"happy.jpg\" alt=\"{0}\" height=\"10px\" width=\"10px\"/>{0}", content);
        }

        
        if (e.Cell.Column.Index == 2)
        {
            if (!e.Content.Contains("<") && e.Cell.GridNode != null)
            {
                // For node key K this builds "Select:K". The postback targets the Gantt control,
                // so Gantt_ASP1_OnPostBackEvent parses it.
                string s = "Select:" + Gantt_ASP1.GridNodeKey(e.Cell.GridNode);
                e.Content = "<a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(aGantt, s) + "\">Select</a>";
            }
        }
        
    }


    /// <summary>
    /// Focuses the selected node and stores its key in ViewState. OnClientSideChangesApplied reads
    /// that key to apply the "SelectedRow" highlight, which persists across later postbacks.
    /// </summary>
    void Gantt_ASP1_OnPostBackEvent(object sender, EventArgs e)
    {
        // The event argument is expected to hold "Select:<node key>" as built in the cell tuning
        // handler. Anything without a colon splits into one part and is ignored.
        string param = Page.Request.Params["__EVENTARGUMENT"];
        String[] split = param.Split(new Char[] { ':' });

        if (split.Length > 1) //it was not one intended (because it wasn't following the three-part structure, might have been registered with the controller from other components when an update occured.
        {
            if (split[0] == "Select")
            {
                // Only the text between the first and second colon is taken as the key.
                GridNode node = Gantt_ASP1.GridNodeFromKey(split[1]);

                if (node != null)
                {
                    Gantt_ASP1.Gantt.Grid.FocusedCell = node.GetCell(0);
                    ViewState["SelectedNode"] = split[1];

                }
            }
        }
        
    }


    /// <summary>
    /// A drag that changes rows keeps the item's times (Diff is zeroed). The row change itself goes
    /// through Gantt_OnTimeItem_ChangeRow.
    /// </summary>
    void Gantt_OnTimeItem_Move(PlexityHide.GTP.Gantt aGantt, TimeItemEventArgs e)
    {
        
        if (e.NewGanttRow!=null && e.NewGanttRow != e.TimeItem.GanttRow)
        {
            e.Diff = System.TimeSpan.Zero;
        }
        
    }

    void Gantt_ASP1_OnGanttRow_ClientClick(PlexityHide.GTP.WEB.Gantt_ASP aGantt, GanttRowClickEventArgs e)
    {
        // True only when the client reports mouse button 1 and the click selected no link. The new
        // item starts at the time under pixel X and ends two days later. Its owner is the clicked
        // row's "id".
        if (!(aGantt.MouseButton_ClientSide != 1 || e.ThisClickSelectedLink != null))  //if double click, then add new dataitem
        {
            DataRow row = dataSet1.Tables["timeitem"].NewRow();
            row["owner"] = (e.Row.GridNode.ListItemWhenDataBound() as DataRowView)["id"];
            row["start"] = aGantt.Gantt.DateScaler.PixelToTime(e.X);
            row["stop"] = aGantt.Gantt.DateScaler.PixelToTime(e.X).AddDays(2);

            dataSet1.Tables["timeitem"].Rows.Add(row);
        }

        // The label is updated for every click, whether or not an item was added.
        LabelClickInfo.Text = "You clicked GanttRow with id " + (e.Row.GridNode.ListItemWhenDataBound() as DataRowView)["id"].ToString();
    }


    void Gantt_OnTimeItem_ChangeRow(Gantt aGantt, TimeItemEventArgs e)
    {
        // The control's own row move is refused. Instead, the bound row's owner is rewritten to
        // the target node's id, so the item lands in the new row through its data binding.
        e.Allow = false;
        //Update data binding instead
        if (e.NewGanttRow != null)
        {

           
            (e.TimeItem.ListItemWhenDataBound() as DataRowView).BeginEdit();
            (e.TimeItem.ListItemWhenDataBound() as DataRowView)["owner"] = (e.NewGanttRow.GridNode.ListItemWhenDataBound() as DataRowView)["id"];
            (e.TimeItem.ListItemWhenDataBound() as DataRowView).EndEdit();
        }
        
        

    }

    void Grid_OnNodeInserted(Grid aGrid, NodeEventArgs e)
    {
        // Giving each inserted node a child view of "subnodes" lets the tree grow level by level
        // as the child nodes are inserted in turn.
        e.GridNode.SubNodes_DataSource = (e.GridNode.ListItemWhenDataBound() as DataRowView).CreateChildView("subnodes");

        string s = "DELETE:" +  Gantt_ASP1.GridNodeKey(e.GridNode);
        // Posts back to the page rather than the control, so "DELETE:key" reaches
        // RaisePostBackEvent.
        string commandString =  "<a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, s) + "\">Delete</a>";
        e.GridNode.GetCell(1).Content.Value = commandString;

        PlexityHide.GTP.GanttRow row = Gantt.GanttRowFromGridNode(e.GridNode);
        row.IncreaseRowHeightOnCollision = true;
        row.IncreaseRow_SuggestedHeightPerItem = 20;
        // Uses the "spacy" layout added in Page_Load. The layer's items come from this node's
        // "timeitems" child rows, with "id", "start" and "stop" as identity and times.
        row.Layers[0].TimeItemLayout = "spacy";
        row.Layers[0].NameInDS_Identity = "id";
        row.Layers[0].NameInDS_Start = "start";
        row.Layers[0].NameInDS_Stop = "stop";
        row.Layers[0].DataSource = (e.GridNode.ListItemWhenDataBound() as DataRowView).CreateChildView("timeitems");

    }

    private void InitializeComponent()
    {
    }

    protected void CheckBox1_CheckedChanged(object sender, EventArgs e)
    {
        Gantt_ASP1.Gantt.ScheduleMode = CheckBox1.Checked;
    }


    protected void Gantt_ASP1_OnTimeItem_ClientClick(PlexityHide.GTP.Gantt aGantt, TimeItemEventArgs e)
    {
        LabelClickInfo.Text = e.TimeItem.Start.ToShortDateString();
    }
    protected void Gantt_ASP1_OnNode_ClientClick(PlexityHide.GTP.Grid aGrid, NodeEventArgs e)
    {
        LabelClickInfo.Text += " ClientClick:" + e.GridNode.CellValueAsString(0);
    }

    

    protected void ButtonAddMoreRows_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < 20; i++)
        {
            // The name "GridNode" finds the table loaded as "gridnode" because DataTableCollection
            // falls back to a case-insensitive match.
            DataRow row = dataSet1.Tables["GridNode"].NewRow();
            row["text"] = "Demodata" + dataSet1.Tables["GridNode"].Rows.Count.ToString();
            // The id is 10000 plus the row count before each add. For example, with 50 rows the
            // parent gets text "Demodata50" and id 10050. The subnode then gets "Demodata
            // SubNode51", id 10051 and owner 10050. The loop adds 20 such pairs.
            row["id"] = dataSet1.Tables["GridNode"].Rows.Count + 10000;
            dataSet1.Tables["GridNode"].Rows.Add(row);

            DataRow rowsub = dataSet1.Tables["GridNode"].NewRow();
            rowsub["text"] = "Demodata SubNode" + dataSet1.Tables["GridNode"].Rows.Count.ToString();
            rowsub["id"] = dataSet1.Tables["GridNode"].Rows.Count + 10000;
            rowsub["owner"] = row["id"];
            dataSet1.Tables["GridNode"].Rows.Add(rowsub);
        }
      
        
    }
    protected void ButtonGotoPage_Click(object sender, EventArgs e)
    {
        Gantt_ASP1.CurrentPage = 3;
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        Gantt_ASP1.HideGrid = true;
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        Gantt_ASP1.HideGrid = false;
    }


    protected void Gantt_ASP1_OnTimeItemUserStringPrepare(Gantt_ASP aGantt, TimeItemUserStringPrepareArgs e)
    {
        e.result = "This time item starts st " + e.ti.Start.ToLongDateString() ;
    }


    protected void Gantt_ASP1_OnNode_ClientClick_NodeKey(object sender, ClientClick_NodeKeyArgs e)
    {
        LabelClickInfo.Text += " NodeKey:" + e.NodeKey;
    }


    /// <summary>
    /// This is reached because the page implements IPostBackEventHandler and is the target of the
    /// Delete links. It only records the key, leaving the actual delete to
    /// OnClientSideChangesApplied.
    /// </summary>
    public void RaisePostBackEvent(string eventArgument)
    {
        String[] split = eventArgument.Split(new Char[] { ':' });

        if (split.Length > 1) //it was not one intended (because it wasn't following the three-part structure, might have been registered with the controller from other components when an update occured.
        {
            if (split[0] == "DELETE")
            {
                _deferActualDeleteUntilViewStateIsFullyApplied = true;
                _idToDelete = split[1];
            }
        }

       
    }
    protected void Gantt_ASP1_OnClientSideChangesApplied(object sender, EventArgs e)
    {
        
        if (_deferActualDeleteUntilViewStateIsFullyApplied)
        {
            // A key that no longer resolves to a bound node is ignored. Otherwise, deleting the
            // DataRowView removes the underlying row from the session DataSet.
            GridNode node = Gantt_ASP1.GridNodeFromKey(_idToDelete);

            if (node != null && node.ListItemWhenDataBound() != null)
            {
                (node.ListItemWhenDataBound() as DataRowView).Delete();


            }
        }

        // The key was stored by Gantt_ASP1_OnPostBackEvent; it is null until a Select link has
        // been used.
        string nodekey = ViewState["SelectedNode"] as string;

        if (nodekey != null) 
        {
            GridNode node = Gantt_ASP1.GridNodeFromKey(nodekey);

            if (node != null)
            {
                node.SetCellLayoutOnAll(Gantt_ASP1.Gantt.Grid.CellLayouts.GetFromName("SelectedRow"));

            }
        }
    }


    protected void ToolkitScriptManager1_ResolveScriptReference(object sender, ScriptReferenceEventArgs e)
    {

    }
}
