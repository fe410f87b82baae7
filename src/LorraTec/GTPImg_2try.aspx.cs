/*
 * Serves a PNG for the "filename" query value, trying three sources in order: a MemoryStream held
 * in the page cache under that key, then a file of that name in the system temp folder, which is
 * deleted once sent, and finally a generated 300×50 bitmap reading "Cache miss:". A "log" query
 * value switches the page to ShowLog, which lists the cache's keys and values as an HTML table
 * instead. When Debug is true, hits and misses are stored in the cache under "DEBUG_"-prefixed
 * keys for 20 minutes, which ShowLog then lists.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.XPath;
using System.Threading;

namespace LorraTec
{
    public partial class GTPImg_2try : System.Web.UI.Page
    {
        private void Page_Load(object sender, EventArgs e)
        {
            Thread.Sleep(1500);
            string fileName = Request.QueryString.Get("filename");
            string logging = Request.QueryString.Get("log");
            // Any value of "log", even an empty one, selects the log view; only an absent
            // parameter goes on to image serving.
            if (logging != null)
            {
                ShowLog();
                return;
            }
            System.Diagnostics.Trace.WriteLine(fileName);
            
            MemoryStream ms_png, ms;            

            System.Drawing.Image _image = null;

            // The cast assumes anything cached under this key is a MemoryStream; an absent key
            // gives null and falls through to the temp folder.
            ms_png = (MemoryStream)Page.Cache.Get(fileName);

            if (ms_png != null)
            {
                if (Debug)
                    Page.Cache.Insert("DEBUG_" + fileName, "Fetched", null, DateTime.Now.AddMinutes(20), TimeSpan.Zero);
                Response.ContentType = "image/png";
                // WriteTo sends the whole buffer regardless of Position, and the stream stays
                // cached for later requests.
                ms_png.WriteTo(Response.OutputStream);
                return;
            }
            // Only image files in the temp folder are served (and then deleted).
            string filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(fileName));
            if (File.Exists(filePath))
            {
                _image = System.Drawing.Image.FromFile(filePath);

                Response.ContentType = "image/png";
                ms = new MemoryStream();
                _image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.WriteTo(Response.OutputStream);

                // Disposing comes before deleting because Image.FromFile keeps the file open while
                // the image exists.
                _image.Dispose();
                System.IO.File.Delete(filePath);
            }
            else
            {
                if (Debug)
                    Page.Cache.Insert("DEBUG_" + fileName, "Miss", null, DateTime.Now.AddMinutes(20), TimeSpan.Zero);
                // The fallback still returns a valid PNG, with the requested name drawn on it.
                _image = new Bitmap(300, 50);
                using (Graphics g = Graphics.FromImage(_image))
                using (Font font = new Font("Arial", 8))
                using (SolidBrush brush = new SolidBrush(Color.Black))
                using (StringFormat format = new StringFormat())
                    g.DrawString("Cache miss: " + fileName, font, brush, Rectangle.FromLTRB(0, 0, 300, 50), format);

                Response.ContentType = "image/png";
                ms = new MemoryStream();
                _image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.WriteTo(Response.OutputStream);
                _image.Dispose();
                ms.Close();
            }
        }

        public void ShowLog()
        {
            // Output is written only on the first load, not on postbacks.
            if (!IsPostBack)
            {
                string buffer = "<table border=1>";
                buffer += "<tr><td>Key</td><td>Value</td></tr>";
                System.Collections.IDictionaryEnumerator enumerator = Cache.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    buffer += "<tr><td>" + enumerator.Key + "</td>";
                    string v = enumerator.Value.ToString();
                    // Values are cut to their first 100 characters.
                    if (v.Length > 100)
                    v = v.Substring(0,100);
                    buffer += "<td>" + v + "</td></tr>";

                }
                buffer += "</table>";

                Response.Write(
    "<h2> " +
    "The Keys and Values of the 'Cache' object are:" +
    " </h2>");
                Response.Write(buffer);
            }
        }

        /// <summary>
        /// Off by default, so the DEBUG_ entries are written only when this is set to true.
        /// </summary>
        private Boolean Debug = false;
    }
}
