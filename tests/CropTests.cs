using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Musicart.Tests
{
    public class CropTests
    {
        [Fact]
        public void PromptCropDoesWhatTheWizardAnswers()
        {
            string library = Host.Library();
            string album = Host.Folder(library, "Album");
            string art = Path.Combine(album, "folder.jpg");
            // 500x400, red in the left 60 columns and blue in the right 60.
            using (Bitmap bitmap = new Bitmap(500, 400))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, 0, 0, 60, 400);
                g.FillRectangle(Brushes.Blue, 440, 0, 60, 400);
                bitmap.Save(art, ImageFormat.Jpeg);
            }
            ArtItem item = new ArtItem(album, library);
            using (Host.Show(item))
            {
                Assert.True(Answer(item, "removeButton"));
                Assert.Equal(new Size(500, 400), Host.SizeOf(art));
                Assert.False(Answer(item, "skipButton"));
                Assert.Equal(new Size(500, 400), Host.SizeOf(art));

                Assert.False(Answer(item, "middleButton"));
                using (Bitmap cropped = new Bitmap(art))
                {
                    // The middle option is 440x400 from x = 30: red at its left, blue at its right.
                    Assert.Equal(new Size(440, 400), cropped.Size);
                    Assert.True(cropped.GetPixel(5, 200).R > 200 && cropped.GetPixel(5, 200).B < 60);
                    Assert.True(cropped.GetPixel(434, 200).B > 200 && cropped.GetPixel(434, 200).R < 60);
                }
            }
        }

        [Fact]
        public void PromptCropCropsABackdropTooNarrow()
        {
            string library = Host.Library();
            string album = Host.Folder(library, "Album", "folder.jpg", 400, 400, "backdrop.jpg", 1024, 768);
            ArtItem item = new ArtItem(album, library);
            using (Host.Show(item))
            {
                Assert.False(Answer(item, "bottomButton"));
                Assert.Equal(new Size(1024, 633), Host.SizeOf(Path.Combine(album, "backdrop.jpg")));
            }
        }

        [Fact]
        public void CropIsOfferedForArtOutOfProportion()
        {
            string library = Host.Library();
            ArtItem wide = new ArtItem(Host.Folder(library, "Wide", "folder.jpg", 500, 400, "backdrop.jpg", 1024, 768), library);
            ArtItem fitting = new ArtItem(Host.Folder(library, "Fitting", "folder.jpg", 400, 400, "backdrop.jpg", 1920, 1080), library);
            Assert.True(wide.dettermineFolderCrop());
            Assert.True(wide.dettermineBackdropCrop());
            Assert.False(fitting.dettermineFolderCrop());
            Assert.False(fitting.dettermineBackdropCrop());
        }

        /// <summary>
        /// Runs promptCrop, clicking the named button of the wizard once it opens and closing the
        /// message boxes that cropping a backdrop shows.
        /// </summary>
        static bool Answer(ArtItem item, string button)
        {
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form is CropWizzard && form.Visible)
                        {
                            ((Button)form.Controls[button]).PerformClick();
                            return;
                        }
                        if (form.Modal)
                        {
                            form.Close();
                            return;
                        }
                    }
                };
                timer.Start();
                return item.promptCrop();
            }
        }
    }
}
