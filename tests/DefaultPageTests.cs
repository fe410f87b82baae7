using System.Threading.Tasks;
using Xunit;

public class DefaultPageTests
{
    [Fact]
    public async Task D1_OpensOnTheTreeAndItsItems()
    {
        Browser b = await Browser.Open("Default.aspx");
        Assert.Contains("<img src=\"happy.jpg\" alt=\"Design\" height=\"10px\" width=\"10px\"/>Design", b.Html);
        Assert.Contains(">Delete</a>", b.Html);
        Assert.Contains(">Select</a>", b.Html);
        Assert.DoesNotContain("Sketches", b.Html);
        Assert.Equal(new[] { "This time item starts st Tuesday, 02 January 2007" }, b.Items("0"));
        await b.PostBack("Gantt_ASP1", "E:0");
        Assert.Contains("Sketches", b.Html);
    }
}
