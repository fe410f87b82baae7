/*
 * Exercises the project planner page: row order after sorting, popups from row and item clicks,
 * created and moved items surviving a reload, and the Print download. Row order is read from
 * data-n attributes, where child keys such as 1-0 follow their parent's row.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class ProjectPlannerTests
{
    /// <summary>
    /// Joins every rendered row's data-n in page order. At opening this gives
    /// 1,1-1,1-0,2,0,0-1,0-0.
    /// </summary>
    static string Rows(Browser b) => string.Join(",", Regex.Matches(b.Html, "<tr data-n=\"([^\"]+)\"").Select(m => m.Groups[1].Value));

    [Fact]
    public async Task OpensExpandedSortedOnColumnOneWithCellTooltips()
    {
        Browser b = await Browser.Open("WebProjectPlanner.aspx");
        Assert.Equal("1,1-1,1-0,2,0,0-1,0-0", Rows(b));
        Assert.Contains("<div title='A unique tooltip for this cell 1 Olof'>Olof</div>", b.Html);
    }

    [Fact]
    public async Task HeaderClickSortsOnThatColumn()
    {
        Browser b = await Browser.Open("WebProjectPlanner.aspx");
        await b.PostBack("Gantt_ASP1", "S:0");
        Assert.Equal("1,1-0,1-1,2,0,0-1,0-0", Rows(b));
    }

    [Fact]
    public async Task StripClickOpensThePopupOfTheRow()
    {
        Browser b = await Browser.Open("WebProjectPlanner.aspx");
        await b.PostBack("Gantt_ASP1", "R:1-0:100:1");
        // The popup arrives only as a script in the delta. A second Browser opens the same URL to
        // check that the target page answers.
        Assert.Contains("window.open('YouClickedATimeItem.aspx?action=ganttrow&id=5')", b.Html);
        Assert.Contains("You clicked", (await Browser.Open("YouClickedATimeItem.aspx?action=ganttrow&id=5")).Html);
    }

    [Fact]
    public async Task ItemClickRunsTheAlertAndAPostedOneOpensThePopup()
    {
        Browser b = await Browser.Open("WebProjectPlanner.aspx");
        Assert.Contains("continueWithPostBack=false;');", b.Html);
        await b.PostBack("Gantt_ASP1", "T:0-1_0");
        Assert.Contains("window.open('YouClickedATimeItem.aspx?action=timeitem&id=2')", b.Html);
    }

    [Fact]
    public async Task CreatedAndMovedItemsAreKeptAndTheHeightFitsTheRows()
    {
        Browser b = await Browser.Open("WebProjectPlanner.aspx");
        await b.PostBack("Gantt_ASP1", "C:0:300:390");
        // The chart's div height is checked as 180px after the new item is added.
        Assert.Contains("<div id=\"Gantt_ASP1\" style=\"height:180px\">", b.Html);
        await b.PostBack("Gantt_ASP1", "M:2_0:2:-60");
        await b.Get();
        Assert.Equal(new[] { "This time item starts st Thursday, 15 February 2007" }, b.Items("0"));
        Assert.Equal(new[] { "This time item starts st Monday, 19 February 2007" }, b.Items("2"));
    }

    [Fact]
    public async Task PrintAnswersAJpegDownload()
    {
        Browser b = await Browser.Open("WebProjectPlanner.aspx");
        // An empty target and argument plus a ButtonPrint field act as a click on Print in a full
        // postback. The reply is a file, not text, so Browser sets Response but leaves Html and
        // the hidden fields as they were.
        await b.FullPostBack("", "", new System.Collections.Generic.KeyValuePair<string, string>("ButtonPrint", "Print"));
        Assert.Equal("image/jpeg", b.Response.Content.Headers.ContentType.MediaType);
        Assert.Equal("attachment; filename=GanttASP.jpeg", string.Join(",", b.Response.Content.Headers.GetValues("Content-Disposition")));
        byte[] image = await b.Response.Content.ReadAsByteArrayAsync();
        // 0xFF 0xD8 is the JPEG start-of-image marker.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, image.Take(2));
    }
}
