/*
 * Draws a panel with 8-pixel rounded corners, a translucent black fill, a black border and its
 * Text as a caption near the bottom-left. OnPaint rebuilds the rounded Region on every paint and
 * sets it again after the base paint. OnPaintBackground is left empty so that OnPaint does all the
 * drawing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Extended;
using System.Windows.Forms;

namespace Musicart
{
    public class RoundPanel : Panel
    {
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // RoundPanel
            // 
            this.Name = "RoundPanel";
            this.Size = new System.Drawing.Size(395, 244);
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components = null;

        public RoundPanel()
        {
            InitializeComponent();
            this.BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Clears to the system Control colour; the 30-alpha black fill drawn on top darkens it
            // slightly.
            e.Graphics.Clear(Color.FromKnownColor(KnownColor.Control));            
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            ExtendedGraphics eGraphics = new ExtendedGraphics(e.Graphics);

            //borders
            Pen pen = new Pen(Brushes.Black);
            pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            //shading
            SolidBrush shadingBrush = new SolidBrush(Color.FromArgb(30, Color.Black));

            //round region
            System.Drawing.Drawing2D.GraphicsPath path = eGraphics.GetRoundedRect(new RectangleF(0, 0, this.Width, this.Height), 8);
            // Building the region on each paint makes it follow size changes, and it clips the
            // control to the rounded shape.
            Region rgn = new Region(path);
            path.Dispose();
            this.Region = rgn;

            //draw backgroudn shaddow
            eGraphics.FillRoundRectangle(shadingBrush, 0, 0, this.Width-1, this.Height-1, 8);

            //draw round border
            eGraphics.DrawRoundRectangle(pen, 0, 0, this.Width-1, this.Height-1, 8);
            pen.Dispose(); shadingBrush.Dispose();

            //draw label
            using (Font font = new Font("Tahoma", 10)) e.Graphics.DrawString(this.Text, font, Brushes.Black, new PointF(7f, this.Height - 22));

            base.OnPaint(e);

            //mantain region after base.OnPaint(e) overwrites the controls's region
            this.Region = rgn;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
    }
}
