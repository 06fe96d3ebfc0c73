using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Musicart.Tests
{
    public class ArtItemTests
    {
        static readonly Color Plain = Color.FromArgb(255, 255, 255);
        static readonly Color Selected = Color.FromArgb(180, 255, 92);

        [Fact]
        public void TileNamesItsFolderAndFindsItsArt()
        {
            string library = Host.Library();
            string album = Host.Folder(library, Path.Combine("Artist", "Album (Remastered) [2001]"), "folder.jpg", 10, 10, "folder.png", 10, 10);
            ArtItem item = new ArtItem(album, library);
            using (Host.Show(item))
            {
                Assert.Equal("Artist Album", item.SearchTerm);
                Assert.Contains("q=Artist+Album&", item.URI.ToString());
                Assert.Equal(Path.Combine(album, "folder.png"), item.FolderImagePath);
                Assert.Equal("", item.BackdropImagesPath);
                Assert.Equal(Color.FromArgb(255, 0, 0), Host.Indicator(item, "folderindicatorPB"));
                Assert.Equal(Color.Empty, Host.Indicator(item, "backdropindicatorPB"));
            }
        }

        [Fact]
        public void SelectedPaintsTheSelectedColour()
        {
            string library = Host.Library();
            ArtItem item = new ArtItem(Host.Folder(library, "Artist"), library);
            using (Host.Show(item))
            {
                item.Selected = true;
                Assert.True(Near(Selected, PaintedColour(item)));
                item.Selected = false;
                Assert.True(Near(Plain, PaintedColour(item)));
            }
        }

        [Fact]
        public void PointerFadesAnUnselectedTile()
        {
            string library = Host.Library();
            ArtItem item = new ArtItem(Host.Folder(library, "Artist"), library);
            using (Host.Show(item))
            {
                Raise(item, "OnMouseEnter");
                Assert.True(Host.PumpUntil(() => item.BackColor == Selected));
                Raise(item, "OnMouseLeave");
                Assert.True(Host.PumpUntil(() => item.BackColor == Plain));

                item.Selected = true;
                Raise(item, "OnMouseLeave");
                Host.PumpUntil(() => false, 400);
                Assert.Equal(Selected, item.BackColor);
            }
        }

        [Fact]
        public void FilterHidesItemsOfTheFilteredType()
        {
            string library = Host.Library();
            ArtItem artist = new ArtItem(Host.Folder(library, "Artist"), library);
            ArtItem album = new ArtItem(Host.Folder(library, "Album"), library);
            artist.ItemType = ArtItemType.Artist;
            album.ItemType = ArtItemType.Album;
            using (Host.Show(artist, album))
            {
                artist.FilterItem(new List<ArtItemFilter> { ArtItemFilter.Artist });
                album.FilterItem(new List<ArtItemFilter> { ArtItemFilter.Artist });
                Assert.False(artist.Visible || artist.Enabled);
                Assert.True(album.Visible && album.Enabled);

                artist.FilterItem(new List<ArtItemFilter>());
                Assert.True(artist.Visible && artist.Enabled);
            }
        }

        [Fact]
        public void MissingArtFiltersHideItemsThatHaveTheArt()
        {
            string library = Host.Library();
            ArtItem none = new ArtItem(Host.Folder(library, "None"), library);
            ArtItem folder = new ArtItem(Host.Folder(library, "Folder", "folder.jpg", 10, 10), library);
            ArtItem backdrop = new ArtItem(Host.Folder(library, "Backdrop", "backdrop.png", 16, 9), library);
            ArtItem both = new ArtItem(Host.Folder(library, "Both", "folder.png", 10, 10, "backdrop.jpg", 16, 9), library);
            ArtItem[] items = { none, folder, backdrop, both };
            using (Host.Show(items))
            {
                Assert.Equal(new[] { folder, both }, Hidden(items, ArtItemFilter.MissingFolder));
                Assert.Equal(new[] { backdrop, both }, Hidden(items, ArtItemFilter.MissingBackdrop));
                Assert.Equal(new[] { both }, Hidden(items, ArtItemFilter.MissingFolder, ArtItemFilter.MissingBackdrop));
            }
        }

        [Fact]
        public void DeleteArtDeletesTheChosenArt()
        {
            string library = Host.Library();
            string album = Host.Folder(library, "Album", "folder.jpg", 10, 10, "backdrop.jpg", 16, 9);
            ArtItem item = new ArtItem(album, library);
            using (Host.Show(item))
            {
                item.DeleteArt(true, false);
                Assert.False(File.Exists(Path.Combine(album, "folder.jpg")));
                Assert.True(File.Exists(Path.Combine(album, "backdrop.jpg")));
                Assert.Equal(Color.Empty, Host.Indicator(item, "folderindicatorPB"));
            }
        }

        static List<ArtItem> Hidden(ArtItem[] items, params ArtItemFilter[] filters)
        {
            List<ArtItem> hidden = new List<ArtItem>();
            foreach (ArtItem item in items)
            {
                item.FilterItem(new List<ArtItemFilter>(filters));
                if (!item.Visible) hidden.Add(item);
            }
            return hidden;
        }

        static void Raise(Control control, string method)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { System.EventArgs.Empty });
        }

        static bool Near(Color expected, Color actual)
        {
            return System.Math.Abs(expected.R - actual.R) + System.Math.Abs(expected.G - actual.G) + System.Math.Abs(expected.B - actual.B) < 15;
        }

        static Color PaintedColour(Control control)
        {
            using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
                return bitmap.GetPixel(control.Width / 2, 2);
            }
        }
    }
}
