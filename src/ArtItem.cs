/*
 * Shows one music folder as a selectable row that tracks, downloads and crops its cover art and
 * backdrop art. ProcessPath turns the folder path into a display label, a plain search term and a
 * search URI. Setting FolderUrl or BackdropUrl starts a BackgroundWorker that downloads the image.
 * Its completion handler then replaces folder.jpg or backdrop.jpg, clears the URL, raises
 * onItemUpdate and flashes the row. setArtState redraws the two small indicators from which files
 * exist and which downloads are pending. FilterItem hides rows by type or by missing art, and
 * promptCrop checks each image's aspect ratio and runs CropWizzard to cut it to shape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Musicart
{
    /// <summary>
    /// Only the two-argument constructor sets Path and creates the downloaders, and most members
    /// read Path, so that constructor is the one to use outside the designer.
    /// </summary>
    public class ArtItem : UserControl
    {

        #region Colors
        Color ArtItemColor = Color.FromArgb(255, 255, 255);
        Color ArtItemColorSelected = Color.FromArgb(180, 255, 92);
        Color ArtItemColorHightlight = Color.FromArgb(180, 255, 92);
        Color ArtItemColorFlash = Color.FromArgb(70,125,210);
        Color ArtItemColorFilteredOut = Color.FromArgb(20, 20, 20);
        #endregion        

        #region Constants
        /// <summary>
        /// Search address template; ProcessPath swaps __SEARCHTERM__ for the escaped search term to
        /// build URI.
        /// </summary>
        const string _URL = "http://images.google.com/images?q=__SEARCHTERM__&gbv=2&hl=en&sa=G";
        #endregion

        #region Components
        /// <summary>
        /// 7x7 indicators set by setArtState: no image when the file is absent, the red resource
        /// when it exists, and the blue resource while a download URL is pending.
        /// </summary>
        PictureBox folderindicatorPB;
        PictureBox backdropindicatorPB;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Events
        public delegate void statusUpdate(string status);
        /// <summary>
        /// BackdropUrl raises this without a null check, so a handler must be attached before a
        /// non-empty backdrop URL is set.
        /// </summary>
        public event statusUpdate onStatusUpadte;

        public delegate void itemUpdate();
        /// <summary>
        /// Raised by FlashAnimation after each successful download, also without a null check.
        /// </summary>
        public event itemUpdate onItemUpdate;
        #endregion

        #region Private members
        ArtItemType _ItemType;
        string _SearchTerm;
        string _Displaylabel;
        Uri _URI;
        string _Path;
        string _FolderUrl;
        string _BackdropUrl;
        bool _Selected;

        /// <summary>
        /// One worker per art kind. Setting a URL again while that worker is still busy makes
        /// RunWorkerAsync throw, since a BackgroundWorker cannot run twice at once.
        /// </summary>
        BackgroundWorker backdropDownloader;
        BackgroundWorker folderDownloader;
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.backdropindicatorPB = new System.Windows.Forms.PictureBox();
            this.folderindicatorPB = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.backdropindicatorPB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.folderindicatorPB)).BeginInit();
            this.SuspendLayout();
            // 
            // backdropindicatorPB
            // 
            this.backdropindicatorPB.Location = new System.Drawing.Point(207, 3);
            this.backdropindicatorPB.Name = "backdropindicatorPB";
            this.backdropindicatorPB.Size = new System.Drawing.Size(7, 7);
            this.backdropindicatorPB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.backdropindicatorPB.TabIndex = 2;
            this.backdropindicatorPB.TabStop = false;
            // 
            // folderindicatorPB
            // 
            this.folderindicatorPB.Location = new System.Drawing.Point(198, 3);
            this.folderindicatorPB.Name = "folderindicatorPB";
            this.folderindicatorPB.Size = new System.Drawing.Size(7, 7);
            this.folderindicatorPB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.folderindicatorPB.TabIndex = 1;
            this.folderindicatorPB.TabStop = false;
            // 
            // ArtItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.backdropindicatorPB);
            this.Controls.Add(this.folderindicatorPB);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ArtItem";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Size = new System.Drawing.Size(218, 28);
            ((System.ComponentModel.ISupportInitialize)(this.backdropindicatorPB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.folderindicatorPB)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties
        public ArtItemType ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }
        public string SearchTerm
        {
            get { return _SearchTerm; }
            set { _SearchTerm = value; }
        }
        private string displaylabel
        {
            get { return _Displaylabel; }
            set { _Displaylabel = value; }
        }
        public Uri URI
        {
            get { return _URI; }
            set { _URI = value; }
        }
        public string Path
        {
            get
            {
                return _Path;
            }
            set
            {
                _Path = value;
            }
        }
        /// <summary>
        /// A non-empty value marks the folder indicator blue and starts the download. The
        /// completion handler sets this back to null, which refreshes the indicator and starts
        /// nothing, because null and "" skip RunWorkerAsync.
        /// </summary>
        public string FolderUrl
        {
            get
            {
                return _FolderUrl;
            }
            set
            {
                _FolderUrl = value;
                setArtState();
                if (value != "" && value != null) folderDownloader.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Same cycle as FolderUrl, with a status message sent before the worker starts.
        /// </summary>
        public string BackdropUrl
        {
            get
            {
                return _BackdropUrl;
            }
            set
            {
                _BackdropUrl = value;
                setArtState();
                if (value != "" && value != null)
                {
                    onStatusUpadte("starting download thread");
                    backdropDownloader.RunWorkerAsync();
                }
            }
        }
        /// <summary>
        /// Full path of folder.png, else folder.jpg, else an empty string.
        /// </summary>
        public string FolderImagePath
        {
            get
            {
                return getFolderPath();
            }
        }
        public string BackdropImagesPath
        {
            get
            {
                return getBackdropPath();
            }
        }

        /// <summary>
        /// Setting this snaps BackColor at once; the mouse handlers skip their fades while
        /// selected, so the selected colour is not overwritten by hovering.
        /// </summary>
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                if (Selected)
                {
                    this.BackColor = ArtItemColorSelected;
                }
                else
                {
                    this.BackColor = ArtItemColor;
                }
            }
            
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Designer constructor: Path and both workers stay null, so the art members cannot be used
        /// on an instance made this way.
        /// </summary>
        public ArtItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// path is the item folder and selectedPath the root it sits under. ProcessPath must run
        /// before setArtState because setArtState reads Path. setArtState can run before the
        /// workers exist because it only reads the URL fields, which are still null here.
        /// </summary>
        public ArtItem(string path,string selectedPath)
        {
            InitializeComponent();

            this.DoubleBuffered = true;

            ProcessPath(path, selectedPath);
            setArtState();

            ToolTip toolTip1 = new ToolTip();
            toolTip1.SetToolTip(this.folderindicatorPB, "Folder state");

            ToolTip toolTip2 = new ToolTip();
            toolTip2.SetToolTip(this.backdropindicatorPB, "Backdrop state");

            ToolTip toolTip3 = new ToolTip();
            // The row tooltip shows the full folder path.
            toolTip3.SetToolTip(this, Path);

            //setup folder downloader BG
            folderDownloader = new BackgroundWorker();
            folderDownloader.DoWork+=new DoWorkEventHandler(folderDownloader_DoWork);
            folderDownloader.RunWorkerCompleted+=new RunWorkerCompletedEventHandler(folderDownloader_RunWorkerCompleted);

            //setup backdrop downloader BG
            backdropDownloader = new BackgroundWorker();
            backdropDownloader.DoWork += new DoWorkEventHandler(backdropDownloader_DoWork);
            backdropDownloader.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(backdropDownloader_RunWorkerCompleted);

            this.MouseEnter+=new EventHandler(ArtItem_MouseEnter);
            this.MouseLeave+=new EventHandler(ArtItem_MouseLeave);
        }
        #endregion

        #region Mouse events
        void ArtItem_MouseEnter(object sender, EventArgs e)
        {
            if (Selected)
            {
                return;
            }
            // Animates BackColor by property name through the Transitions library with a linear
            // transition of length 200; MouseLeave runs the reverse.
            Transitions.Transition.run(this, "BackColor", ArtItemColorHightlight, new Transitions.TransitionType_Linear(200));
        }
        void ArtItem_MouseLeave(object sender, EventArgs e)
        {
            if (Selected)
            {
                return;
            }
            Transitions.Transition.run(this, "BackColor", ArtItemColor, new Transitions.TransitionType_Linear(200));
        }
        #endregion

        #region Download code
        /// <summary>
        /// Runs off the UI thread and reads FolderUrl there, so the URL must stay unchanged until
        /// completion. No proxy is used. Any network or decode exception ends the run and arrives
        /// as e.Error in the completion handler.
        /// </summary>
        void folderDownloader_DoWork(object sender, DoWorkEventArgs e)
        {
            using (WebClient wc = new WebClient())
            {
                wc.Proxy = null;
                
                using (System.IO.Stream st = wc.OpenRead(FolderUrl))
                using (Bitmap streamed = new Bitmap(st))
                {
                    // GDI+ reads a bitmap's stream for as long as the bitmap lives, so a copy is
                    // handed on to be saved after the stream closes.
                    Bitmap bmp = new Bitmap(streamed);
                    st.Flush();
                    st.Close();

                    e.Result = bmp;
                }
            }
        }
        /// <summary>
        /// On error nothing changes: the old art stays and FolderUrl stays set, so the indicator
        /// stays blue.
        /// </summary>
        void folderDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                //do nothing
            }
            else
            {
                // Deleting first matters when a folder.png exists: getFolderPath prefers png, so
                // leaving it would hide the new folder.jpg.
                DeleteFolder();
                saveJpeg("folder.jpg", (Bitmap)e.Result, 80);
                ((Bitmap)e.Result).Dispose();

                // Clearing the URL lets setArtState show the new file as red; null does not
                // restart the worker.
                FolderUrl = null;
                FlashAnimation();
            }
        }

        /// <summary>
        /// Mirrors the folder download, reading BackdropUrl on the worker thread.
        /// </summary>
        void backdropDownloader_DoWork(object sender, DoWorkEventArgs e)
        {
            using (WebClient wc = new WebClient())
            {
                wc.Proxy = null;
                using (System.IO.Stream st = wc.OpenRead(BackdropUrl))
                using (Bitmap streamed = new Bitmap(st))
                {
                    Bitmap bmp = new Bitmap(streamed);
                    st.Flush();
                    st.Close();
                    e.Result = bmp;
                }
            }
        }
        /// <summary>
        /// Same flow as the folder handler; on error BackdropUrl stays set and the backdrop
        /// indicator stays blue.
        /// </summary>
        void backdropDownloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                //do nothing
            }
            else
            {
                DeleteBackdrop();
                saveJpeg("backdrop.jpg", (Bitmap)e.Result, 80);
                ((Bitmap)e.Result).Dispose();

                BackdropUrl = null;
                FlashAnimation();
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Background painting is skipped; OnPaint clears to the parent's colour itself, so the
        /// control must have a parent when it paints.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            return;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            //clear parent BC
            e.Graphics.Clear(this.Parent.BackColor);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            //call base which should draw the background/backcolor.
            base.OnPaint(e);

            //extended graphics
            System.Drawing.Extended.ExtendedGraphics eGraphics = new System.Drawing.Extended.ExtendedGraphics(e.Graphics);

            //border pen
            Pen pen = new Pen(Brushes.Gray);
            pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;

            //compute alternate color for background
            int R = 0;
            // Darker end of the gradient: each channel drops by 20, or becomes 0 when that would
            // go negative. For example, the selected colour (180,255,92) gives (160,235,72), and
            // white gives (235,235,235).
            int G = 0;
            int B = 0;

            if ((this.BackColor.R - 20) >= 0) R = this.BackColor.R - 20;
            if ((this.BackColor.G - 20) >= 0) G = this.BackColor.G - 20;
            if ((this.BackColor.B - 20) >= 0) B = this.BackColor.B - 20;

            Color c = Color.FromArgb(R, G, B);

            // At 90 degrees the gradient runs from BackColor at the top to the darker colour at
            // the bottom.
            Brush bgGradient = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, this.Width, this.Height), this.BackColor, c, 90.0F);

            //background gradient
            eGraphics.FillRoundRectangle(bgGradient, 0, 0, this.Width-1, this.Height-1, 4);

            //border
            eGraphics.DrawRoundRectangle(pen, 0, 0, this.Width-1, this.Height-1, 4);
            pen.Dispose(); bgGradient.Dispose();

            //
            // print label.. if it is wider than the control then shrink label and add "..."
            //
            string labelText = displaylabel;
            bool ellipsis = false;
            Font labelFont = new Font("Tahoma", 10);
            // Drops one character at a time until the Tahoma 10 text fits the control width. Three
            // more are then cut for the "...", so a label trimmed to 20 characters becomes 17
            // characters plus dots.
            while (e.Graphics.MeasureString(labelText, labelFont).Width > this.Width)
            {
                ellipsis = true;
                labelText = labelText.Substring(0, (labelText.Length-1));
            }
            if(ellipsis)
            {
                labelText=labelText.Substring(0,labelText.Length-3);
                labelText=labelText.Insert(labelText.Length,"...");
            }
            e.Graphics.DrawString(labelText, labelFont, Brushes.Black, new PointF(5f, 10f));
            labelFont.Dispose();
        }
        #endregion
        /// <summary>
        /// Example: path C:\Music\Rock\Band (1999)\Album [Live] under root C:\Music. Bracketed
        /// parts become spaces, giving \Rock\Band  \Album, so the search term is "Rock Band Album"
        /// and the query is Rock+Band+Album. The lazy pattern matches from an opening ( or [ to the
        /// nearest ) or ], so mixed pairs also match.
        /// </summary>
        private void ProcessPath(string path, string selectedPath)
        {
            const string regexpattern = @"[\[\(].+?[\]\)]";
            Regex r = new Regex(regexpattern);

            Path = path;

            // Every occurrence of selectedPath is removed, not only the leading one.
            string relativePath = path.Replace(selectedPath, "");
            relativePath = r.Replace(relativePath, " ");

            // Substring(1) drops the separator left where the root was cut; path must therefore be
            // longer than selectedPath. Each remaining separator becomes " - " in the label.
            displaylabel = relativePath.Substring(1).Replace(System.IO.Path.DirectorySeparatorChar.ToString()," - ");

            // Separators and hyphens both become spaces before trimming, and the loop below
            // collapses runs of spaces to one.
            relativePath = relativePath.Replace(System.IO.Path.DirectorySeparatorChar, ' ').Replace("-", " ").Trim();

            while (relativePath.Contains("  ")) relativePath = relativePath.Replace("  ", " ");

            SearchTerm = relativePath;
            // EscapeDataString writes spaces as %20, which are then swapped for + in the query
            // string.
            relativePath = Uri.EscapeDataString(relativePath).Replace("%20", "+");

            URI = new Uri(_URL.Replace("__SEARCHTERM__", relativePath));
        }
        /// <summary>
        /// Resets the row to enabled and visible, then hides it when its type matches a type
        /// filter. The missing-art filters hide rows that already have that art. With both
        /// missing-art filters set, a row is hidden only when it has both, so rows missing either
        /// kind stay, and the return skips the single-filter checks. Art filters only ever hide, so
        /// they never undo a type hide.
        /// </summary>
        public void FilterItem(List<ArtItemFilter> filters)
        {
            //assume visible by default
            this.Enabled = true;
            Maximize();

            //determin state
            bool hasBackdrop = getBackdropPath() != "" ? true : false;
            bool hasFolder = getFolderPath() != "" ? true : false;



            if (filters.Contains(ArtItemFilter.Genre))
            {
                if (ItemType == ArtItemType.Genre)
                {
                    this.Enabled = false;
                    Minimize();
                }
            }
            if (filters.Contains(ArtItemFilter.Artist))
            {
                if (ItemType == ArtItemType.Artist)
                {
                    this.Enabled = false;
                    Minimize();
                }
            }
            if (filters.Contains(ArtItemFilter.Album))
            {
                if (ItemType == ArtItemType.Album)
                {
                    this.Enabled = false;
                    Minimize();
                }
            }

            if (filters.Contains(ArtItemFilter.MissingFolder) && filters.Contains(ArtItemFilter.MissingBackdrop))
            {
                if (hasBackdrop && hasFolder)
                {
                    this.Enabled = false;
                    Minimize();
                }
                return;
            }

            if (filters.Contains(ArtItemFilter.MissingFolder))
            {
                if (hasFolder)
                {
                    this.Enabled = false;
                    Minimize();
                }
            }
            if (filters.Contains(ArtItemFilter.MissingBackdrop))
            {
                if (hasBackdrop)
                {
                    this.Enabled = false;
                    Minimize();
                }
            }
        }

        /// <summary>
        /// Works in two passes: file state sets empty or red, then a non-null URL overrides it with
        /// blue. Because it reads the URL fields rather than a busy flag, the indicator stays blue
        /// after a failed download.
        /// </summary>
        private void setArtState()
        {
            
            if (getBackdropPath() == "")
            {
                backdropindicatorPB.Image =  null;
            }
            else
            {
                backdropindicatorPB.Image = Resources.Resource.red;
            }
            if (getFolderPath() == "")
            {
                folderindicatorPB.Image = null;
            }
            else
            {
                folderindicatorPB.Image = Resources.Resource.red;
            }

            if (BackdropUrl != null)
            {
                backdropindicatorPB.Image = Resources.Resource.blue;
            }
            if (FolderUrl != null)
            {
                folderindicatorPB.Image = Resources.Resource.blue;
            }
        }

        /// <summary>
        /// Deletes only the file getFolderPath or getBackdropPath finds (png before jpg); a second
        /// file of the same kind remains.
        /// </summary>
        public void DeleteArt(bool folder, bool backdrop)
        {
            if (System.IO.File.Exists(getFolderPath()) && folder) DeleteFolder();
            if (System.IO.File.Exists(getBackdropPath()) && backdrop) DeleteBackdrop();
        }

        /// <summary>
        /// returns true when the crop wizard was aborted and the item is to be removed
        /// </summary>
        /// <returns></returns>
        public bool promptCrop()
        {
            // Folder art is handled first, then the backdrop. Abort on either wizard returns true
            // at once, so no backdrop wizard follows a folder abort. Any result other than OK or
            // Abort leaves that image uncut.
            if (getFolderPath() != "" && dettermineFolderCrop())
            {
                bool cropIt=false;
                Rectangle crop = new Rectangle();
                using (CropWizzard cw = new CropWizzard((Bitmap)Image.FromFile(getFolderPath()), getFolderCropOptions()))
                {

                    DialogResult selectedResult = cw.ShowDialog();
                    if (selectedResult == DialogResult.OK)
                    {
                        cropIt = true;
                        crop = cw.SelectedCrop;
                    }
                    else if (selectedResult == DialogResult.Abort)
                    {
                        //return default result (remove selected item)
                        return true;
                    }
                    //else do not crop
                }
                // The crop runs only after the wizard has been disposed.
                if(cropIt) CropFolder(crop);
            }

            if (getBackdropPath() != "" && dettermineBackdropCrop())
            {
                bool cropIt=false;
                Rectangle crop=new Rectangle();
                using (CropWizzard cw = new CropWizzard((Bitmap)Image.FromFile(getBackdropPath()), getBackdropCropOptions()))
                {
                    DialogResult selectedResult = cw.ShowDialog();
                    if (selectedResult== DialogResult.OK)
                    {
                        cropIt = true;
                        crop = cw.SelectedCrop;
                    }
                    else if(selectedResult == DialogResult.Abort)
                    {
                        //return default result (remove selected item)
                        return true;
                    }
                    //else do not crop
                }
                if (cropIt) CropBackdrop(crop);
            }
            return false;
        }

        /// <summary>
        /// True when folder art is more than 15% off square, that is, width/height below 0.85 or
        /// above 1.15. For example, 500x400 gives 1.25 and needs a crop.
        /// </summary>
        public bool dettermineFolderCrop()
        {
            if (getFolderPath() != "")
            {
                Bitmap bm = (Bitmap)Image.FromFile(getFolderPath());
                float ratio = (float)bm.Width / bm.Height;
                bm.Dispose();

                if (ratio < 0.85f || ratio > 1.15f) return true;
            }
            return false;
        }

        /// <summary>
        /// True when the backdrop is narrower than 1.6:1. For example, 1280x1024 gives 1.25 and
        /// needs a crop.
        /// </summary>
        public bool dettermineBackdropCrop()
        {
            if (getBackdropPath() != "")
            {
                Bitmap bm = (Bitmap)Image.FromFile(getBackdropPath());
                float ratio = (float)bm.Width / bm.Height;
                bm.Dispose();

                if (ratio < 1.6f) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns three same-sized candidates aligned to the start, centre and end of the long
        /// side. The side is trimmed in 15-pixel steps until the ratio target is reached. Example,
        /// wide 1280x1024: fifteen steps bring the height to 799, giving 1.602, with rectangles at
        /// y 0, 112 and 225. Disposes bm, so callers pass a bitmap they no longer need.
        /// </summary>
        private List<Rectangle> getCropOptions(Bitmap bm, bool wide)
        {
            List<Rectangle> options = new List<Rectangle>();
            float newRatio;
            if (wide)
            {
                //crop out from side to side
                float ratio = (float)bm.Width / bm.Height;
                float newHeight = bm.Height;

                // The wide branch keeps full width and shrinks the height until width/height is at
                // least 1.6.
                while (ratio < 1.6f)
                {
                    newHeight -= 15;
                    ratio = bm.Width / newHeight;
                }

                //add left
                options.Add(new Rectangle(0, 0, bm.Width, (int)newHeight));
                options.Add(new Rectangle(0, ((int)(bm.Height - newHeight) / 2), bm.Width, (int)newHeight));
                options.Add(new Rectangle(0, bm.Height - ((int)newHeight), bm.Width, (int)newHeight));
            }
            else
            {
                // A square image takes the portrait branch; its ratio of 1.0 already meets 0.9, so
                // all three options are the full image.
                if (bm.Width > bm.Height)
                {
                    //dealing with landscape, move up and down on side			
                    newRatio = (float)bm.Width / bm.Height;
                    float newWidth = bm.Width;

                    // Landscape narrows until width/height is at most 1.1; portrait shortens until
                    // it is at least 0.9.
                    while (newRatio > 1.1f)
                    {
                        newWidth -= 15;
                        newRatio = newWidth / bm.Height;
                    }

                    options.Add(new Rectangle(0, 0, (int)newWidth, bm.Height));
                    options.Add(new Rectangle((bm.Width - (int)newWidth) / 2, 0, (int)newWidth, bm.Height));
                    options.Add(new Rectangle(bm.Width - ((int)newWidth), 0, (int)newWidth, bm.Height));
                }
                else
                {
                    //dealing with Portrait, move up and down
                    newRatio = (float)bm.Width / bm.Height;
                    float newHeight = bm.Height;

                    while (newRatio < 0.9f)
                    {
                        newHeight -= 15;
                        newRatio = bm.Width / newHeight;
                    }

                    options.Add(new Rectangle(0, 0, bm.Width, (int)newHeight));
                    options.Add(new Rectangle(0, ((int)(bm.Height - newHeight) / 2), bm.Width, (int)newHeight));
                    options.Add(new Rectangle(0, bm.Height - ((int)newHeight), bm.Width, (int)newHeight));
                }
            }

            bm.Dispose();

            return options;
        }

        /// <summary>
        /// Loads a fresh bitmap that getCropOptions disposes.
        /// </summary>
        private List<Rectangle> getFolderCropOptions()
        {
            return getCropOptions((Bitmap)Image.FromFile(getFolderPath()), false);
        }

        private List<Rectangle> getBackdropCropOptions()
        {
            return getCropOptions((Bitmap)Image.FromFile(getBackdropPath()), true);
        }

        /// <summary>
        /// Copies the crop rectangle of the current folder image to the origin of a bitmap the size
        /// of the crop, then writes it as folder.jpg at quality 80. The source must be disposed
        /// before DeleteFolder because Image.FromFile keeps the file open. A folder.png source ends
        /// up as folder.jpg.
        /// </summary>
        public void CropFolder(Rectangle crop)
        {
            //setup new bitmap
            Bitmap cBitmap = new Bitmap(crop.Width, crop.Height);
            Graphics gObj = Graphics.FromImage(cBitmap);

            //setup original bitmap
            Image originalBitmap = Image.FromFile(getFolderPath());

            //perform crop
            gObj.DrawImage(originalBitmap, 0, 0, crop, GraphicsUnit.Pixel);
            gObj.Dispose();
            originalBitmap.Dispose();

            //delete original file
            DeleteFolder();

            //save new cropped image
            saveJpeg("folder.jpg", cBitmap, 80);

            //loose cBitmap
            cBitmap.Dispose();
        }
        /// <summary>
        /// Same steps as CropFolder for the backdrop, ending in backdrop.jpg.
        /// </summary>
        public void CropBackdrop(Rectangle crop)
        {   
            MessageBox.Show(crop.Width.ToString() + " - " + crop.Height.ToString());
            Image originalBitmap = Image.FromFile(getBackdropPath());
            
            // Keeps the source pixel format and resolution so DrawImage copies at 1:1 and does not
            // rescale by DPI; a JPEG without a density reads as 0 under Mono and keeps the default.
            Bitmap cBitmap = new Bitmap(crop.Width, crop.Height, originalBitmap.PixelFormat);
            
            if (originalBitmap.HorizontalResolution > 0) cBitmap.SetResolution(originalBitmap.HorizontalResolution, originalBitmap.VerticalResolution);
            Graphics gObj = Graphics.FromImage(cBitmap);
            MessageBox.Show(originalBitmap.Width.ToString() + " - " + originalBitmap.Height.ToString());
            gObj.DrawImage(originalBitmap,0,0,crop,GraphicsUnit.Pixel);            
            gObj.Dispose(); originalBitmap.Dispose();

            //delete original file
            DeleteBackdrop();

            //save new cropped image
            saveJpeg("backdrop.jpg", cBitmap, 80);

            //loose cBitmap
            cBitmap.Dispose();            
        }
        /// <summary>
        /// Removes whichever file getFolderPath finds and refreshes the indicators; with no file it
        /// only refreshes.
        /// </summary>
        private void DeleteFolder()
        {
            if (getFolderPath() != "") System.IO.File.Delete(getFolderPath());
            setArtState();
        }
        /// <summary>
        /// Same as DeleteFolder for the backdrop file.
        /// </summary>
        private void DeleteBackdrop()
        {
            if (getBackdropPath() != "") System.IO.File.Delete(getBackdropPath());
            setArtState();
        }
        /// <summary>
        /// Raises onItemUpdate, then runs a flash transition on BackColor using the flash colour.
        /// </summary>
        private void FlashAnimation()
        {
            onItemUpdate();
            Transitions.Transition.run(this, "BackColor", ArtItemColorFlash, new Transitions.TransitionType_Flash(3, 400));
            
        }
        /// <summary>
        /// FilterItem filters a row out by hiding it, and Maximize makes it visible again.
        /// </summary>
        private void Minimize()
        {
            
            this.Visible = false;

        }
        private void Maximize()
        {
            this.Visible = true;
        }

        /// <summary>
        /// folder.png wins when both files exist; an empty string, not null, means no art.
        /// </summary>
        private string getFolderPath()
        {
            if (System.IO.File.Exists(System.IO.Path.Combine(Path, "folder.png")))
            {
                return System.IO.Path.Combine(Path, "folder.png");
            }
            else if (System.IO.File.Exists(System.IO.Path.Combine(Path, "folder.jpg")))
            {
                return System.IO.Path.Combine(Path, "folder.jpg");
            }
            return "";
        }
        private string getBackdropPath()
        {
            if (System.IO.File.Exists(System.IO.Path.Combine(Path, "backdrop.png")))
            {
                return System.IO.Path.Combine(Path, "backdrop.png");
            }
            else if (System.IO.File.Exists(System.IO.Path.Combine(Path, "backdrop.jpg")))
            {
                return System.IO.Path.Combine(Path, "backdrop.jpg");
            }
            return "";
        }

        /// <summary>
        /// Writes img as JPEG at the given quality (80 in every call here). If no JPEG encoder is
        /// found, it returns without writing anything.
        /// </summary>
        private void saveJpeg(string path, Bitmap img, long quality)
        {
            System.Drawing.Imaging.EncoderParameter qualityParam =
                new System.Drawing.Imaging.EncoderParameter(
                System.Drawing.Imaging.Encoder.Quality, quality);

            System.Drawing.Imaging.ImageCodecInfo jpegCodec = this.getEncoderInfo("image/jpeg");

            if (jpegCodec == null)
                return;

            System.Drawing.Imaging.EncoderParameters encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;

            // path is a file name, joined onto the item folder.
            img.Save(System.IO.Path.Combine(Path, path), jpegCodec, encoderParams);
        }

        /// <summary>
        /// Linear search of the installed encoders by MIME type; returns null when none matches.
        /// </summary>
        private System.Drawing.Imaging.ImageCodecInfo getEncoderInfo(string mimeType)
        {
            System.Drawing.Imaging.ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
    }
}
