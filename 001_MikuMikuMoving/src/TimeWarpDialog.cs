/*
 * Edits a four-point curve in a Bézier curve control and mirrors the dragged point's X and Y into
 * two spin editors, so the point can also be typed in. Edits flow both ways: the curve's
 * PositionChanged fills the spin editors, and each spin editor's change moves the point on the
 * curve. The caller reads PointList after the dialog is dismissed with OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    partial class TimeWarpDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set while one side pushes a value into the other, so the change event raised by the
        /// control being written returns early instead of writing back and looping.
        /// </summary>
        private bool updating = false;

        public TimeWarpDialog(PointF[] pointlist)
        {
            InitializeComponent();

            if (pointlist != null)
            {

                // A null list keeps the points loaded from the form's resources.
                motionBlendCurve.SetPointList(pointlist);
            }
            motionBlendCurve.PositionChanged += new PointFEventHandler(motionBlendCurve_PositionChanged);
        }
        private void motionBlendCurve_PositionChanged(PointF point)
        {
            if (!this.updating)
            {
                this.updating = true;
                xPosSpinEditor.Value = (decimal)(point.X);
                yPosSpinEditor.Value = (decimal)(point.Y);
                updating = false;
            }
        }
        private void xPosSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!this.updating)
            {
                this.updating = true;
                this.motionBlendCurve.SetPositionX((float)xPosSpinEditor.Value);
                updating = false;
            }
        }
        private void yPosSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                updating = true;
                this.motionBlendCurve.SetPositionY((float)yPosSpinEditor.Value);
                updating = false;
            }
        }
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            // Only hides the form, leaving it undisposed so PointList can still be read.
            this.Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        public PointF[] PointList
        {
            get
            {
                return motionBlendCurve.PointList;
            }
        }

        private void initCurveButton_Click(object sender, EventArgs e)
        {
            // Restores a straight rising diagonal from (0,0) to (1,1), with the inner control
            // points at 0.2 and 0.8.
            motionBlendCurve.SetPointList(new PointF[]
            {
                new PointF(0.0f, 0.0f),
                new PointF(0.2f, 0.2f),
                new PointF(0.8f, 0.8f),
                new PointF(1.0f, 1.0f)
            });
        }

        private void InvertCurveButton_Click(object sender, EventArgs e)
        {
            // Mirrors the default vertically, so the curve falls from (0,1) to (1,0).
            motionBlendCurve.SetPointList(new PointF[]
            {
                new PointF(0.0f, 1.0f),
                new PointF(0.2f, 0.8f),
                new PointF(0.8f, 0.2f),
                new PointF(1.0f, 0.0f)
            });

        }
    }
}
