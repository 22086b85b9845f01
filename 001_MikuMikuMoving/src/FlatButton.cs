/*
 * A PictureBox that turns light pink while the pointer is over it and transparent again when the
 * pointer leaves.
 */
using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// 平面的なボタン
    /// </summary>
    class FlatButton : PictureBox
    {
        #region イベント
        protected override void OnMouseEnter(EventArgs e)
        {
            base.BackColor = System.Drawing.Color.LightPink;
            
            // The color changes before the base handler raises MouseEnter, so subscribers already
            // see the highlight.
            base.OnMouseEnter(e);

        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.BackColor = System.Drawing.Color.Transparent;


            base.OnMouseLeave(e);
        }



        #endregion
    }
}
