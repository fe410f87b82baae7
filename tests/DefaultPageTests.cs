/*
 * Drives Default.aspx, plus two rule cases, through partial postbacks to Gantt_ASP1, full
 * postbacks to __Page and button clicks. After each step it reads the tree HTML, the data-u item
 * texts or the LabelClickInfo label. Each test starts from a fresh Browser, but within one
 * Browser, added items, deletions and the selected row carry over to later postbacks. Some tests
 * reload with a GET to see that a change persisted.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class DefaultPageTests
{
    [Fact]
    public async Task OpensOnTheTreeAndItsItems()
    {
        Browser b = await Browser.Open("Default.aspx");
        Assert.Contains("<img src=\"happy.jpg\" alt=\"Design\" height=\"10px\" width=\"10px\"/>Design", b.Html);
        Assert.Contains(">Delete</a>", b.Html);
        Assert.Contains(">Select</a>", b.Html);
        Assert.DoesNotContain("Sketches", b.Html);
        // Sketches is absent from the first page and is rendered only after the E:0 postback.
        Assert.Equal(new[] { "This time item starts st Tuesday, 02 January 2007" }, b.Items("0"));
        await b.PostBack("Gantt_ASP1", "E:0");
        Assert.Contains("Sketches", b.Html);
    }

    [Fact]
    public async Task LeftClickInAStripAddsATwoDayItemThere()
    {
        Browser b = await Browser.Open("Default.aspx");
        await b.PostBack("Gantt_ASP1", "R:2:110:1");
        Assert.Equal("You clicked GanttRow with id 6", b.Label("LabelClickInfo"));
        // The new item sits at the clicked x of 110px and is 44px wide. The second click at 200px
        // adds another item to the same row, and the GET confirms that both were kept.
        Assert.Contains("data-t=\"2_1\" data-u=\"This time item starts st Saturday, 06 January 2007\" style=\"position:absolute;top:3px;height:12px;left:110px;width:44px", b.Html);
        await b.PostBack("Gantt_ASP1", "R:2:200:2");
        Assert.Equal(2, b.Items("2").Length);
        await b.Get();
        Assert.Equal(2, b.Items("2").Length);
    }

    [Fact]
    public async Task DraggedItemShiftsInItsRowAndKeepsItsTimesOnAnother()
    {
        Browser b = await Browser.Open("Default.aspx");
        // A 44px shift within the row moves the start from Tuesday 02 to Thursday 04 January, two
        // days later. The next move to row 1 passes -22px, yet the item keeps Thursday there.
        await b.PostBack("Gantt_ASP1", "M:0_0:0:44");
        Assert.Equal(new[] { "This time item starts st Thursday, 04 January 2007" }, b.Items("0"));
        await b.PostBack("Gantt_ASP1", "M:0_0:1:-22");
        Assert.Empty(b.Items("0"));
        Assert.Contains("This time item starts st Thursday, 04 January 2007", b.Items("1"));
    }

    [Fact]
    public async Task DeleteRemovesTheNode()
    {
        Browser b = await Browser.Open("Default.aspx");
        // The delete goes as a full postback to the page itself, not to the chart, and removes
        // node 0's text while Build remains.
        await b.FullPostBack("__Page", "DELETE:0");
        Assert.DoesNotContain("Design", b.Html);
        Assert.Contains("Build", b.Html);
    }

    [Fact]
    public async Task SelectPaintsTheRowYellowForLaterPostbacks()
    {
        Browser b = await Browser.Open("Default.aspx");
        await b.PostBack("Gantt_ASP1", "Select:1");
        await b.PostBack("Gantt_ASP1", "N:0");
        // The pattern matches each row whose markup contains background:Yellow before its closing
        // tr. Assert.Single requires exactly one such row, and it must still be row 1 after the
        // unrelated N:0 postback.
        MatchCollection yellow = Regex.Matches(b.Html, "<tr data-n=\"(\\d)\"(?:(?!</tr>).)*background:Yellow");
        Assert.Equal("1", Assert.Single(yellow).Groups[1].Value);
    }

    [Fact]
    public async Task ItemClickShowsItsStartDate()
    {
        Browser b = await Browser.Open("Default.aspx");
        await b.PostBack("Gantt_ASP1", "T:1_0");
        Assert.Equal("01/08/2007", b.Label("LabelClickInfo"));
    }

    [Fact]
    public async Task NodeClickShowsItsTextAndKey()
    {
        Browser b = await Browser.Open("Default.aspx");
        await b.PostBack("Gantt_ASP1", "N:1");
        Assert.Equal(" ClientClick:Build NodeKey:1", b.Label("LabelClickInfo"));
    }

    [Fact]
    public async Task AddMoreRowsAddsTwentyNodesWithSubnodes()
    {
        Browser b = await Browser.Open("Default.aspx");
        await b.Click("ButtonAddMoreRows");
        await b.PostBack("Gantt_ASP1", "E:3");
        Assert.Contains(">Demodata SubNode7</div>", b.Html);
        await b.PostBack("Gantt_ASP1", "N:22");
        Assert.Equal(" ClientClick:Demodata44 NodeKey:22", b.Label("LabelClickInfo"));
    }

    [Fact]
    public async Task GoToPageShowsTheFourthPage()
    {
        Browser b = await Browser.Open("Default.aspx");
        await b.Click("ButtonAddMoreRows");
        await b.Click("ButtonAddMoreRows");
        await b.Click("ButtonGotoPage");
        MatchCollection rows = Regex.Matches(b.Html, "<tr data-n=\"(\\d+)\"");
        // Collects the data-n of every rendered row. After two AddMoreRows clicks, the page shown
        // holds rows 39 to 42.
        Assert.Equal(new[] { "39", "40", "41", "42" }, System.Linq.Enumerable.Select(rows, r => r.Groups[1].Value));
    }

    [Fact]
    public async Task TheGridHidesAndShows()
    {
        Browser b = await Browser.Open("Default.aspx");
        await b.Click("Button1");
        await b.PostBack("Gantt_ASP1", "N:0");
        // With the grid hidden, the tree images are gone, while time items such as 0_0 still
        // render.
        Assert.DoesNotContain("happy.jpg", b.Html);
        Assert.Contains("data-t=\"0_0\"", b.Html);
        await b.Click("Button2");
        Assert.Contains("happy.jpg", b.Html);
    }
}

public class ChartRulesTests
{
    [Fact]
    public async Task AStaleNodeKeyIsSkipped()
    {
        Browser b = await Browser.Open("Default.aspx");
        // Node 7 is deleted first, so the later Select of 1-5 names a node that no longer exists.
        // The page must still render, with no row painted yellow.
        await b.FullPostBack("__Page", "DELETE:7");
        await b.PostBack("Gantt_ASP1", "Select:1-5");
        Assert.Contains("Design", b.Html);
        Assert.DoesNotContain("background:Yellow", b.Html);
    }

    [Fact]
    public async Task ASecondHeaderClickSortsDescending()
    {
        // This page opens sorted on column one, with top-level order 1, 2, 0, so S:1 is the second
        // click on that column. The pattern requires 0 before 2 before 1, the reverse order.
        Browser b = await Browser.Open("WebProjectPlanner.aspx");
        await b.PostBack("Gantt_ASP1", "S:1");
        Assert.Matches("data-n=\"0\"(.|\n)*data-n=\"2\"(.|\n)*data-n=\"1\"", b.Html);
    }
}
