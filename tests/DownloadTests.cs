using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Musicart.Tests
{
    /// <summary>
    /// Downloads from a small HttpListener on 127.0.0.1 that serves a 40x30 PNG at /art.png and
    /// answers 404 elsewhere.
    /// </summary>
    public class DownloadTests : System.IDisposable
    {
        HttpListener server = new HttpListener();
        string url;
        int answered;

        public DownloadTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            server.Prefixes.Add(url);
            server.Start();
            MemoryStream png = new MemoryStream();
            using (Bitmap art = new Bitmap(40, 30)) art.Save(png, ImageFormat.Png);
            new Thread(delegate ()
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = server.GetContext(); } catch (HttpListenerException) { return; }
                    if (context.Request.Url.AbsolutePath == "/art.png")
                        context.Response.OutputStream.Write(png.ToArray(), 0, (int)png.Length);
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                    Interlocked.Increment(ref answered);
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            server.Close();
        }

        [Fact]
        public void FolderUrlReplacesTheFolderArt()
        {
            string library = Host.Library();
            string album = Host.Folder(library, "Album", "folder.png", 10, 10);
            ArtItem item = new ArtItem(album, library);
            bool updated = false;
            item.onItemUpdate += delegate { updated = true; };
            using (Host.Show(item))
            {
                item.FolderUrl = url + "art.png";
                Assert.True(Host.PumpUntil(() => item.FolderUrl == null));
                Assert.Equal(new Size(40, 30), Host.SizeOf(Path.Combine(album, "folder.jpg")));
                Assert.False(File.Exists(Path.Combine(album, "folder.png")));
                Assert.True(updated);
                Assert.Equal(Color.FromArgb(255, 0, 0), Host.Indicator(item, "folderindicatorPB"));

                item.FolderUrl = url + "missing.png";
                Host.PumpUntil(() => answered == 2);
                Host.PumpUntil(() => false, 500);
                Assert.Equal(url + "missing.png", item.FolderUrl);
                Assert.Equal(Color.FromArgb(0, 0, 255), Host.Indicator(item, "folderindicatorPB"));
                Assert.Equal(new Size(40, 30), Host.SizeOf(Path.Combine(album, "folder.jpg")));
            }
        }

        [Fact]
        public void BackdropUrlDownloadsTheBackdrop()
        {
            string library = Host.Library();
            string album = Host.Folder(library, "Album");
            ArtItem item = new ArtItem(album, library);
            List<string> status = new List<string>();
            item.onStatusUpadte += status.Add;
            item.onItemUpdate += delegate { };
            using (Host.Show(item))
            {
                item.BackdropUrl = url + "art.png";
                Assert.True(Host.PumpUntil(() => item.BackdropUrl == null));
                Assert.Equal(new Size(40, 30), Host.SizeOf(Path.Combine(album, "backdrop.jpg")));
                Assert.Equal(new[] { "starting download thread" }, status);
            }
        }
    }
}
