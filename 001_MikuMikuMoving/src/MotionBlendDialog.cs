/*
 * Dialog for editing a blend curve shown by a MotionBlendCurveBezier control, with X and Y spin
 * editors kept in step with the point the curve reports as moving. The constructor optionally
 * loads the caller's points and then subscribes to PositionChanged. The shared updating flag stops
 * a change on one side from echoing back through the other side's event. Preset buttons replace
 * the whole point list. OK, Cancel and remove set the result to OK, Cancel or Abort and hide the
 * form, after which the caller reads PointList.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal partial class MotionBlendDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set while one side pushes a value into the other, so the change event that this triggers
        /// returns without writing back.
        /// </summary>
        private bool updating = false;

        public MotionBlendDialog(PointF[] pointlist )
        {
            InitializeComponent();

            // With null, the curve keeps the four points loaded from the designer resources.
            if( pointlist != null )
            {
                motionBlendCurve.SetPointList( pointlist );
            }

            motionBlendCurve.PositionChanged += new PointFEventHandler( motionBlendCurve_PositionChanged );
        }

        void motionBlendCurve_PositionChanged( PointF point )
        {
            if( !updating )
            {
                updating = true;

                // Setting Value raises EditValueChanged; the handler sees updating set and does
                // not move the curve again.
                xPosSpinEditor.Value = ( decimal )point.X;
                yPosSpinEditor.Value = ( decimal )point.Y;

                updating = false;
            }
        }

        private void xPosSpinEditor_ValueChanged( object sender, EventArgs e )
        {
            if( !updating )
            {
                updating = true;

                // Any PositionChanged raised by this call is ignored, because updating is still
                // true.
                motionBlendCurve.SetPositionX( ( float )xPosSpinEditor.Value );

                updating = false;
            }
        }

        private void yPosSpinEditor_ValueChanged( object sender, EventArgs e )
        {
            if( !updating )
            {
                updating = true;

                motionBlendCurve.SetPositionY( ( float )yPosSpinEditor.Value );

                updating = false;
            }
        }

        private void okButton_Click( object sender, EventArgs e )
        {
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }
        
        private void cancelButton_Click( object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }
      
        /// <summary>
        /// Read live from the curve control, so it holds every edit made before the dialog was
        /// hidden.
        /// </summary>
        public PointF[] PointList
        {
            get { return motionBlendCurve.PointList; }
        }

        private void initCurveButton_Click( object sender, EventArgs e )
        {
            // Straight diagonal from (0,0) to (1,1), with both inner points on the line.
            motionBlendCurve.SetPointList( new PointF[]
            {
                new PointF( 0.0f, 0.0f ),
                new PointF( 0.2f, 0.2f ),
                new PointF( 0.8f, 0.8f ),
                new PointF( 1.0f, 1.0f ),
            } );
        }

        private void NormalCurveButton_Click( object sender, EventArgs e )
        {
            // S-shaped ease: the inner points sit flat at y 0 and y 1, so the curve starts and
            // ends slowly.
            motionBlendCurve.SetPointList( new PointF[]
            {
                new PointF( 0.0f, 0.0f ),
                new PointF( 0.4f, 0.0f ),
                new PointF( 0.6f, 1.0f ),
                new PointF( 1.0f, 1.0f ),
            } );
        }

        private void InvertCurveButton_Click( object sender, EventArgs e )
        {
            // Mirror of the initial diagonal, falling from 1 to 0.
            motionBlendCurve.SetPointList( new PointF[]
            {
                new PointF( 0.0f, 1.0f ),
                new PointF( 0.2f, 0.8f ),
                new PointF( 0.8f, 0.2f ),
                new PointF( 1.0f, 0.0f ),
            } );
        }

        private void ConstantButton_Click( object sender, EventArgs e )
        {
            // For example, a spin value of 0.5 puts all four points at y 0.5, giving a flat line;
            // the designer caps this editor at 1.
            float height = ( float )constantSpinEditor.Value;

            motionBlendCurve.SetPointList( new PointF[]
            {
                new PointF( 0.0f, height ),
                new PointF( 0.2f, height ),
                new PointF( 0.8f, height ),
                new PointF( 1.0f, height ),
            } );
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // Abort lets the caller tell "remove" apart from an ordinary cancel.
            this.DialogResult = DialogResult.Abort;
            this.Hide();
        }
    }
}
