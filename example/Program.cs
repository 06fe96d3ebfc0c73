using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Musicart.Example
{
    /// <summary>
    /// Opens a window with a RoundPanel holding an ArtItem for each folder below the library
    /// folder named on the command line.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: Example.exe LIBRARY_FOLDER");
                return 1;
            }
            // ArtItem drops one separator after the library path, so the path carries none.
            string library = args[0].TrimEnd(Path.DirectorySeparatorChar);

            Form form = new Form();
            form.Text = library;
            form.Size = new Size(520, 480);

            RoundPanel panel = new RoundPanel();
            panel.Text = library;
            panel.Dock = DockStyle.Fill;
            panel.Padding = new Padding(8, 8, 8, 28);

            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.Dock = DockStyle.Fill;
            flow.AutoScroll = true;
            flow.BackColor = Color.FromKnownColor(KnownColor.Control);

            string[] folders = Directory.GetDirectories(library, "*", SearchOption.AllDirectories);
            Array.Sort(folders, StringComparer.Ordinal);
            foreach (string folder in folders)
            {
                ArtItem item = new ArtItem(folder, library);
                item.onStatusUpadte += delegate(string status) { form.Text = library + ": " + status; };
                item.onItemUpdate += delegate { form.Text = library + ": " + item.Path + " updated"; };
                item.Click += delegate { item.Selected = !item.Selected; };
                item.DoubleClick += delegate { if (item.promptCrop()) flow.Controls.Remove(item); };
                flow.Controls.Add(item);
            }

            panel.Controls.Add(flow);
            form.Controls.Add(panel);
            Application.Run(form);
            return 0;
        }
    }
}
