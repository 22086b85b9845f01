/*
 * Dialog with one spin editor for the physics random seed. It is built with the
 * MultiplyTimelineDialog helpers after ClientSize is set, because they size controls from it.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// 物理演算の設定ダイアログ (乱数シード)
    /// </summary>
    internal class PhysicsSettingsDialog : XtraForm
    {
        internal SpinEdit randomSeedSpinEditor;

        public PhysicsSettingsDialog(uint seed)
        {
            Text = "Physics settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(240, 80);
            // The range 0 to uint.MaxValue keeps the entered seed within a uint.
            randomSeedSpinEditor = MultiplyTimelineDialog.AddSpin(this, "Random seed", 10, 0, uint.MaxValue, seed, false);
            MultiplyTimelineDialog.AddOkCancel(this, 45);
        }
    }
}
