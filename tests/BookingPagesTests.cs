/*
 * Checks the resource booker and weekly planner pages. Each test opens a page with Browser and
 * checks the rendered HTML. The tests that change data post a partial postback to Gantt_ASP1 and
 * then reload with a plain GET, so the asserts see what the server kept and not only the delta
 * reply.
 */
using System.Threading.Tasks;
using Xunit;

public class BookingPagesTests
{
    [Fact]
    public async Task OpensOnResourcesAndTheirBookingsOfTheDay()
    {
        Browser b = await Browser.Open("WebAlmeFen_ResourceBooker.aspx");
        Assert.Contains("02/26/2007 08:00 - 02/27/2007 02:00", b.Html);
        Assert.Contains("<div >Meeting room</div>", b.Html);
        Assert.Contains("data-t=\"0_1\" data-u=\"\" style=\"position:absolute;top:3px;height:12px;left:427px;width:234px", b.Html);
    }

    [Fact]
    public async Task AMovedBookingKeepsItsNewTime()
    {
        // The second argument names the script manager whose form field carries the UpdatePanel
        // target. This page's manager is ToolkitScriptManager2, not the default.
        Browser b = await Browser.Open("WebAlmeFen_ResourceBooker.aspx", "ToolkitScriptManager2");
        await b.PostBack("Gantt_ASP1", "M:2_0:2:350");
        await b.Get();
        Assert.Contains("data-t=\"2_0\" data-u=\"\" style=\"position:absolute;top:3px;height:12px;left:350px;width:116px", b.Html);
    }

    [Fact]
    public async Task OpensOnSevenDaysEachWithItsBookingsInTheFirstDaysHours()
    {
        Browser b = await Browser.Open("WebAlmeFen_WeeklyPlanner.aspx");
        Assert.Contains("02/26/2007 07:00 - 02/26/2007 15:00", b.Html);
        Assert.Contains("<tr data-n=\"6\" style=\"height:20px\"><td style=\"overflow:hidden;white-space:nowrap\"><div >Sunday 4 Mar</div>", b.Html);
        Assert.Contains("data-t=\"3_0\" data-u=\"\" style=\"position:absolute;top:3px;height:12px;left:175px;width:437px;background:Pink", b.Html);
    }

    [Fact]
    public async Task ADragOnADayAddsABookingOnThatDay()
    {
        Browser b = await Browser.Open("WebAlmeFen_WeeklyPlanner.aspx", "ToolkitScriptManager2");
        // The asserted item starts at the first x of 350px and is 525 - 350 = 175px wide. The
        // pattern accepts any of three colours.
        await b.PostBack("Gantt_ASP1", "C:5:350:525");
        await b.Get();
        Assert.Matches("data-t=\"5_0\" data-u=\"\" style=\"position:absolute;top:3px;height:12px;left:350px;width:175px;background:(LightSkyBlue|LightGreen|Pink);", b.Html);
    }
}
