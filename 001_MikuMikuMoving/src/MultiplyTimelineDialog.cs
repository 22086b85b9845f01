/*
 * Dialog asking for a start frame, an end frame and a rate, with small layout helpers that
 * PhysicsSettingsDialog also uses. Both helpers size their controls from the form's ClientSize, so
 * ClientSize must be set before they are called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// タイムラインの伸縮ダイアログ (開始・終了フレームと倍率)
    /// </summary>
    internal class MultiplyTimelineDialog : XtraForm
    {
        internal SpinEdit startSpinEditor;
        internal SpinEdit endSpinEditor;
        internal SpinEdit timelineSpinEditor;

        public MultiplyTimelineDialog(long lastFrame)
        {
            Text = "Multiply timeline";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(240, 140);
            // Frames are whole numbers from 0 up, and the end frame starts at the lastFrame passed
            // in. The rate is a decimal between 0.01 and 100 and defaults to 1.
            startSpinEditor = AddSpin(this, "Start frame", 10, 0, long.MaxValue, 0, false);
            endSpinEditor = AddSpin(this, "End frame", 40, 0, long.MaxValue, lastFrame, false);
            timelineSpinEditor = AddSpin(this, "Rate", 70, 0.01m, 100m, 1m, true);
            AddOkCancel(this, 105);
        }

        internal static SpinEdit AddSpin(Form form, string label, int y, decimal min, decimal max, decimal value, bool isFloat)
        {
            LabelControl l = new LabelControl();
            l.Text = label;
            // The label sits 3 pixels lower than its spin editor to line up with it.
            l.Location = new Point(10, y + 3);
            l.AutoSize = true;
            SpinEdit spin = new SpinEdit();
            spin.Properties.IsFloatValue = isFloat;
            spin.Properties.MinValue = min;
            spin.Properties.MaxValue = max;
            spin.Value = value;
            spin.Location = new Point(110, y);
            // The editor runs from x 110 to 10 pixels short of the right edge; at a width of 240
            // it is 120 pixels wide.
            spin.Size = new Size(form.ClientSize.Width - 120, 20);
            form.Controls.Add(l);
            form.Controls.Add(spin);
            return spin;
        }

        internal static void AddOkCancel(Form form, int y)
        {
            SimpleButton ok = new SimpleButton();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            // Buttons are placed from the right edge: at a width of 240, OK starts at 70 and
            // Cancel at 155, each 75 wide with 10 pixels between them.
            ok.Location = new Point(form.ClientSize.Width - 170, y);
            ok.Size = new Size(75, 25);
            SimpleButton cancel = new SimpleButton();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = new Point(form.ClientSize.Width - 85, y);
            cancel.Size = new Size(75, 25);
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            // Enter closes the form with OK and Escape closes it with Cancel.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }
    }
}
