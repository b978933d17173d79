/*
 * Shows a fixed 79 by 102 image button that paints a 79-pixel-wide strip of a bitmap copied from
 * the assembly's resources, with the strip moved 79 pixels right while the mouse is over it. Mouse
 * enter and leave, and the Selected setter, assign the bitmap to Image and set the hover flag that
 * OnPaint reads; entering also plays a sound file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELRIZO.Button {
    public class JJSC : PictureBox {
        /// <summary>
        /// Any write to Selected also clears the hover state and puts the bitmap into Image, so
        /// painting starts.
        /// </summary>
        public bool Selected {
            get { return _selected; }
            set {
                _selected = value;
                Image = null;
                Image = bmp;
                IsOver = false;
            }
        }

        private Bitmap bmp = null;
        private bool _selected = true;
        private bool IsOver = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public JJSC() {
            Width = 79;
            Height = 102;

            var imageManager = new System.Resources.ResourceManager("ZaldeBex.Images.ResourceButton", this.GetType().Assembly);
            // A copy of the resource image is made, so bmp is owned by this control and disposed
            // with it; the resource image itself is disposed at once.
            using (Image image = (Image)imageManager.GetObject("ButtonJJSC")) this.bmp = new Bitmap(image);

            this.BackgroundImage = this.bmp;

            this.MouseEnter += new EventHandler(JJSC_MouseEnter);
            this.MouseLeave += new EventHandler(JJSC_MouseLeave);
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing) bmp.Dispose();
        }

        /// <summary>
        /// Nothing is drawn here while Image is null; otherwise the source rectangle takes x 0 to
        /// 79 normally and x 79 to 158 on hover.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if (Image != null) {
                if (IsOver) {
                    e.Graphics.DrawImage(Image, 0, 0, new RectangleF(79, 0, 79, 102), GraphicsUnit.Pixel);
                } else {
                    e.Graphics.DrawImage(Image, 0, 0, new RectangleF(0, 0, 79, 102), GraphicsUnit.Pixel);
                }
            }
        }

        private void JJSC_MouseEnter(object sender, EventArgs e) {
            Image = null;
            Image = bmp;
            IsOver = true;
            Interop.Runtime.WavePlayer.PlaySound(AppDomain.CurrentDomain.BaseDirectory + "\\wav\\ir_end.wav");
        }

        private void JJSC_MouseLeave(object sender, EventArgs e) {
            Image = null;
            Image = bmp;
            IsOver = false;
        }
    }
}
