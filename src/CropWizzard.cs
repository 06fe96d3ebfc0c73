using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Musicart
{
    /// <summary>
    /// Shows three crops of an image as previews. Choosing one closes with OK and SelectedCrop,
    /// leaving the image as it is closes with Cancel, removing the item closes with Abort.
    /// </summary>
    public class CropWizzard : Form
    {

        #region Components
        Label instructionLabel;
        Button topButton;
        Button middleButton;
        Button bottomButton;
        Button skipButton;
        Button removeButton;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Private members
        Bitmap _Image;
        List<Rectangle> _Options;
        Rectangle _SelectedCrop;
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The wizard owns the image it was given, and with it the open file.
                _Image.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.instructionLabel = new System.Windows.Forms.Label();
            this.topButton = new System.Windows.Forms.Button();
            this.middleButton = new System.Windows.Forms.Button();
            this.bottomButton = new System.Windows.Forms.Button();
            this.skipButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // instructionLabel
            // 
            this.instructionLabel.AutoSize = true;
            this.instructionLabel.Location = new System.Drawing.Point(9, 9);
            this.instructionLabel.Name = "instructionLabel";
            this.instructionLabel.Text = "Choose a crop, or leave the image as it is.";
            // 
            // topButton
            // 
            this.topButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.topButton.Location = new System.Drawing.Point(12, 32);
            this.topButton.Name = "topButton";
            this.topButton.Size = new System.Drawing.Size(150, 150);
            this.topButton.TabIndex = 0;
            this.topButton.Tag = 0;
            this.topButton.Click += new System.EventHandler(this.cropButton_Click);
            this.topButton.Paint += new System.Windows.Forms.PaintEventHandler(this.cropButton_Paint);
            // 
            // middleButton
            // 
            this.middleButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.middleButton.Location = new System.Drawing.Point(170, 32);
            this.middleButton.Name = "middleButton";
            this.middleButton.Size = new System.Drawing.Size(150, 150);
            this.middleButton.TabIndex = 1;
            this.middleButton.Tag = 1;
            this.middleButton.Click += new System.EventHandler(this.cropButton_Click);
            this.middleButton.Paint += new System.Windows.Forms.PaintEventHandler(this.cropButton_Paint);
            // 
            // bottomButton
            // 
            this.bottomButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bottomButton.Location = new System.Drawing.Point(328, 32);
            this.bottomButton.Name = "bottomButton";
            this.bottomButton.Size = new System.Drawing.Size(150, 150);
            this.bottomButton.TabIndex = 2;
            this.bottomButton.Tag = 2;
            this.bottomButton.Click += new System.EventHandler(this.cropButton_Click);
            this.bottomButton.Paint += new System.Windows.Forms.PaintEventHandler(this.cropButton_Paint);
            // 
            // skipButton
            // 
            this.skipButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.skipButton.Location = new System.Drawing.Point(232, 192);
            this.skipButton.Name = "skipButton";
            this.skipButton.Size = new System.Drawing.Size(120, 26);
            this.skipButton.TabIndex = 3;
            this.skipButton.Text = "Leave as it is";
            // 
            // removeButton
            // 
            this.removeButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.removeButton.Location = new System.Drawing.Point(358, 192);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(120, 26);
            this.removeButton.TabIndex = 4;
            this.removeButton.Text = "Remove item";
            // 
            // CropWizzard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.skipButton;
            this.ClientSize = new System.Drawing.Size(490, 230);
            this.Controls.Add(this.instructionLabel);
            this.Controls.Add(this.topButton);
            this.Controls.Add(this.middleButton);
            this.Controls.Add(this.bottomButton);
            this.Controls.Add(this.skipButton);
            this.Controls.Add(this.removeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CropWizzard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Crop";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Properties
        public Rectangle SelectedCrop
        {
            get { return _SelectedCrop; }
        }
        #endregion

        #region Constructors
        public CropWizzard(Bitmap image, List<Rectangle> options)
        {
            InitializeComponent();
            _Image = image;
            _Options = options;
        }
        #endregion

        #region Crop buttons
        void cropButton_Paint(object sender, PaintEventArgs e)
        {
            // The image cut to this button's option, scaled to fit inside the button.
            Button button = (Button)sender;
            Rectangle crop = _Options[(int)button.Tag];
            Rectangle inner = Rectangle.Inflate(button.ClientRectangle, -6, -6);
            float scale = Math.Min((float)inner.Width / crop.Width, (float)inner.Height / crop.Height);
            Size size = new Size((int)(crop.Width * scale), (int)(crop.Height * scale));
            Point corner = new Point(inner.X + (inner.Width - size.Width) / 2, inner.Y + (inner.Height - size.Height) / 2);
            e.Graphics.DrawImage(_Image, new Rectangle(corner, size), crop, GraphicsUnit.Pixel);
        }
        void cropButton_Click(object sender, EventArgs e)
        {
            _SelectedCrop = _Options[(int)((Button)sender).Tag];
        }
        #endregion
    }
}
