/*
 * Shows an exception in a modal dialog with its type and message on top, the full exception text
 * below, and Continue and Save and quit buttons. ShowErrorMessage builds the form on the owner's
 * UI thread, disposes it after use and returns the button's DialogResult. Only on Abort does it
 * first raise the static SaveRecoveryProject event, and a handler's exception is swallowed so
 * Abort is still returned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// Dialog for an unhandled exception: the message and stack trace, with Continue (Ignore)
    /// and Abort. Abort first raises SaveRecoveryProject so the open project can be saved.
    /// </summary>
    class cylelorError : XtraForm
    {
        /// <summary>
        /// Static, so one subscription covers every dialog; it is raised with a null sender on the
        /// thread that showed the dialog.
        /// </summary>
        public static event EventHandler SaveRecoveryProject;

        private cylelorError(Exception ex)
        {
            LabelControl messageLabel = new LabelControl();
            messageLabel.Text = ex.GetType().FullName + ": " + ex.Message;
            messageLabel.Dock = DockStyle.Top;
            messageLabel.Padding = new Padding(6);

            TextBox traceTextBox = new TextBox();
            traceTextBox.Multiline = true;
            traceTextBox.ReadOnly = true;
            traceTextBox.WordWrap = false;
            traceTextBox.ScrollBars = ScrollBars.Both;
            traceTextBox.Text = ex.ToString();
            traceTextBox.Dock = DockStyle.Fill;

            SimpleButton continueButton = new SimpleButton();
            continueButton.Text = "Continue";
            continueButton.DialogResult = DialogResult.Ignore;
            continueButton.Dock = DockStyle.Right;
            continueButton.Width = 100;

            SimpleButton abortButton = new SimpleButton();
            abortButton.Text = "Save and quit";
            abortButton.DialogResult = DialogResult.Abort;
            abortButton.Dock = DockStyle.Right;
            abortButton.Width = 120;

            Panel buttonPanel = new Panel();
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 32;
            buttonPanel.Padding = new Padding(4);
            buttonPanel.Controls.Add(continueButton);
            // Right-docked controls are laid out from the last added inwards, so Save and quit
            // sits at the far right with Continue to its left.
            buttonPanel.Controls.Add(abortButton);

            // The fill text box is added first so it is docked last and takes only the space the
            // label and button panel leave.
            this.Controls.Add(traceTextBox);
            this.Controls.Add(messageLabel);
            this.Controls.Add(buttonPanel);
            this.AcceptButton = continueButton;
            // Enter and Escape both choose Continue, and closing the window gives Cancel, so
            // neither keys nor closing trigger the save.
            this.CancelButton = continueButton;
            this.ClientSize = new Size(640, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Error";
        }

        public static DialogResult ShowErrorMessage(IWin32Window owner, Exception ex)
        {
            Control ownerControl = owner as Control;
            if (ownerControl != null && ownerControl.InvokeRequired)
            {
                // Invoke waits for the user's answer; the repeated call runs on the owner's
                // thread, where InvokeRequired is false.
                return (DialogResult)ownerControl.Invoke(new Func<DialogResult>(() => ShowErrorMessage(owner, ex)));
            }
            DialogResult result;
            using (cylelorError dlg = new cylelorError(ex))
            {
                result = dlg.ShowDialog(owner);
            }
            if (result == DialogResult.Abort && SaveRecoveryProject != null)
            {
                // A failing save must not keep the program from closing.
                try
                {
                    SaveRecoveryProject(null, EventArgs.Empty);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }
    }
}
