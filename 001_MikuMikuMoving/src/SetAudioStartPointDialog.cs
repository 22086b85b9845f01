/*
 * A small dialog that takes a start frame. OK and Cancel set DialogResult and hide the form rather
 * than closing it, so the caller can still read Frame.
 */
using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal partial class SetAudioStartPointDialog : DevExpress.XtraEditors.XtraForm
    {
        public SetAudioStartPointDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// [はい]ボタンが押されたときのイベントハンドラ
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// [いいえ]ボタンが押されたときのイベントハンドラ
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        public double Frame
        {
            get
            {
                // Converts the spin editor's decimal to double.
                return (double)this.startFrameSpinEditor.Value;
            }
            set
            {
                // A cast of NaN, infinity or an out-of-range double to decimal throws
                // OverflowException.
                this.startFrameSpinEditor.Value = (decimal)value;
            }
        }
    }
}
