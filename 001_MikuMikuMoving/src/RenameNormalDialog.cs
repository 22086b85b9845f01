/*
 * Small rename dialog whose Name property reads and writes the text box directly. The caller sets
 * Name before showing the dialog and reads it again after OK, which returns DialogResult.OK.
 * Cancel returns Cancel; both buttons hide the form rather than closing it.
 */
using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal partial class RenameNormalDialog : DevExpress.XtraEditors.XtraForm
    {

        public RenameNormalDialog()
        {
            InitializeComponent();
        }

        public string Name
        {
            get { return this.nameTextBox.Text; }

            set { this.nameTextBox.Text = value; }
        }

        private void okButton_Click( object sender, EventArgs e )
        {
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        private void cancelButton_Click( object sender, EventArgs e )
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }
    }
}
