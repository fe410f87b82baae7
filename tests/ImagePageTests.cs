/*
 * Copies happy.jpg under a unique temp name and asks the image page for it by that name. It checks
 * that the reply is PNG, starting with the signature bytes 0x89 P N G, and that the temp file was
 * deleted.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

public class ImagePageTests
{
    [Fact]
    public async Task ServesAnImageOfTheTempFolderAsPngAndDeletesIt()
    {
        string name = "gtpimg-" + Guid.NewGuid() + ".jpg";
        string file = Path.Combine(Path.GetTempPath(), name);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "../../../../src/happy.jpg"), file);
        Browser b = await Browser.Open("LorraTec/GTPImg_2try.aspx?filename=" + name);
        Assert.Equal("image/png", b.Response.Content.Headers.ContentType.MediaType);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, (await b.Response.Content.ReadAsByteArrayAsync())[..4]);
        Assert.False(File.Exists(file));
    }
}
