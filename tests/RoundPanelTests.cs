/*
 * Shows a captioned RoundPanel through Host, draws it into a bitmap, then checks that it has a
 * region, its corner and top-edge colours, and dark caption pixels near the bottom-left.
 */
using System.Drawing;
using Xunit;

namespace Musicart.Tests
{
    public class RoundPanelTests
    {
        [Fact]
        public void PaintsRoundedBorderedPanelWithCaption()
        {
            RoundPanel panel = new RoundPanel();
            panel.Text = "Library";
            using (Host.Show(panel))
            using (Bitmap bitmap = new Bitmap(panel.Width, panel.Height))
            {
                panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
                Assert.NotNull(panel.Region);
                Assert.Equal(SystemColors.Control.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(panel.Width / 2, 0).ToArgb());
                bool caption = false;
                // Any pixel darker than brightness 0.3 in the 53-by-20 strip just above the bottom
                // edge counts as caption text.
                for (int x = 7; x < 60; x++)
                    for (int y = panel.Height - 22; y < panel.Height - 2; y++)
                        caption |= bitmap.GetPixel(x, y).GetBrightness() < 0.3f;
                Assert.True(caption);
            }
        }
    }
}
