using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Musicart.Tests
{
    /// <summary>
    /// What the tests share: a temporary library, a shown Form and the message loop.
    /// </summary>
    static class Host
    {
        // The libraries of the run before are deleted as this run starts.
        static readonly string Root = Path.Combine(Path.GetTempPath(), "musicart-tests");

        static Host()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
        }

        /// <summary>A new empty library folder.</summary>
        public static string Library()
        {
            string library = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(library);
            return library;
        }

        /// <summary>A folder below the library, holding solid images of the named files and sizes.</summary>
        public static string Folder(string library, string relative, params object[] nameWidthHeight)
        {
            string folder = Path.Combine(library, relative);
            Directory.CreateDirectory(folder);
            for (int i = 0; i < nameWidthHeight.Length; i += 3)
            {
                Image(Path.Combine(folder, (string)nameWidthHeight[i]), (int)nameWidthHeight[i + 1], (int)nameWidthHeight[i + 2], Color.Gray);
            }
            return folder;
        }

        public static void Image(string path, int width, int height, Color color)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
                bitmap.Save(path, path.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
            }
        }

        public static Size SizeOf(string path)
        {
            using (Image image = System.Drawing.Image.FromFile(path)) return image.Size;
        }

        /// <summary>The colour an indicator shows, or Empty where it shows none.</summary>
        public static Color Indicator(ArtItem item, string name)
        {
            Bitmap image = (Bitmap)((PictureBox)item.Controls[name]).Image;
            return image == null ? Color.Empty : image.GetPixel(3, 3);
        }

        /// <summary>Shows the controls on a Form, as a caller places them.</summary>
        public static Form Show(params Control[] controls)
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Form form = new Form();
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.Dock = DockStyle.Fill;
            flow.Controls.AddRange(controls);
            form.Controls.Add(flow);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Runs the message loop until done is true or the time is up.</summary>
        public static bool PumpUntil(Func<bool> done, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
