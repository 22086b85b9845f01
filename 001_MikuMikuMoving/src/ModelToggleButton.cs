/*
 * A check button that draws an optional thumbnail centred over its normal painting.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    class ModelToggleButton : CheckButton
    {
        private Image thumbnail = null;

        public ModelToggleButton()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Integer division centres the image: a 48-wide button with a 32-wide image draws at x
            // = 8.
            if (thumbnail != null)
                e.Graphics.DrawImage(thumbnail, new Point((Width - thumbnail.Width) / 2, (Height - thumbnail.Height) / 2));
        }

        /// <summary>
        /// The setter only stores the image, so it appears on the next paint.
        /// </summary>
        public Image Thumbnail { get { return thumbnail; } set { thumbnail = value; } }
    }
}
