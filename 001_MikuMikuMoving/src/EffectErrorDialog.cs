/*
 * Modal form that shows an effect's compile errors in a list, above the raw compiler message and
 * the effect source in a monospace box. Choosing a row in the list selects that error's source
 * line and scrolls to it. The errors list passed in is kept so that a selected list index maps
 * back to its entry, which depends on the items being added in the same order as the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// Lists the compile errors of an effect above the raw compiler output and the effect text.
    /// Selecting an error selects its line in the text.
    /// </summary>
    class EffectErrorDialog : XtraForm
    {
        private ListView errorListView;
        private TextBox messageTextBox;
        private TextBox fileTextBox;
        private SimpleButton closeButton;
        private List<EffectErrorMessage> errors;

        public EffectErrorDialog(string fileText, string message, List<EffectErrorMessage> _errors)
        {
            errors = _errors;

            errorListView = new ListView();
            errorListView.View = View.Details;
            errorListView.FullRowSelect = true;
            errorListView.HideSelection = false;
            // The untitled first column holds the error type; the other three columns take the
            // row, column and message sub-items, in that order.
            errorListView.Columns.Add("", 70);
            errorListView.Columns.Add("Line", 50);
            errorListView.Columns.Add("Col", 40);
            errorListView.Columns.Add("Message", 500);
            foreach (EffectErrorMessage err in errors)
            {
                ListViewItem item = new ListViewItem(err.ErrorType.ToString());
                item.SubItems.Add(err.Row.ToString());
                item.SubItems.Add(err.Column.ToString());
                item.SubItems.Add(err.Message);
                // Only entries of type Error are shown in red; other types keep the default
                // colour.
                if (err.ErrorType == EffectErrorType.Error) item.ForeColor = Color.Red;
                errorListView.Items.Add(item);
            }
            errorListView.SelectedIndexChanged += errorListView_SelectedIndexChanged;
            errorListView.Dock = DockStyle.Top;
            errorListView.Height = 140;

            messageTextBox = CreateTextBox(message);
            messageTextBox.Dock = DockStyle.Top;
            messageTextBox.Height = 80;

            fileTextBox = CreateTextBox(fileText);
            fileTextBox.Dock = DockStyle.Fill;
            fileTextBox.Font = new Font(FontFamily.GenericMonospace, 9f);

            closeButton = new SimpleButton();
            closeButton.Text = "OK";
            closeButton.DialogResult = DialogResult.OK;
            closeButton.Dock = DockStyle.Bottom;

            // Docking is laid out from the last-added control backwards. The Fill box is added
            // first so it takes only the space left over, and the list view, added after the
            // message box, ends up above it.
            this.Controls.Add(fileTextBox);
            this.Controls.Add(messageTextBox);
            this.Controls.Add(errorListView);
            this.Controls.Add(closeButton);
            this.AcceptButton = closeButton;
            this.ClientSize = new Size(720, 560);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "Effect error";
        }

        private static TextBox CreateTextBox(string text)
        {
            TextBox box = new TextBox();
            box.Multiline = true;
            box.ReadOnly = true;
            box.WordWrap = false;
            box.ScrollBars = ScrollBars.Both;
            box.HideSelection = false;
            // CRLF is folded to LF first so that existing pairs are not doubled. For example,
            // "a\r\nb\nc" becomes "a\nb\nc" and then uses Environment.NewLine throughout, which
            // the multiline box needs in order to break lines.
            box.Text = (text ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            return box;
        }

        private void errorListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (errorListView.SelectedIndices.Count == 0) return;
            // Error rows are 1-based while TextBox lines are 0-based, so Row 12 selects Lines[11];
            // a row of 0 or one past the last line is ignored.
            int row = errors[errorListView.SelectedIndices[0]].Row - 1;
            if (row < 0 || row >= fileTextBox.Lines.Length) return;
            int start = fileTextBox.GetFirstCharIndexFromLine(row);
            fileTextBox.Select(start, fileTextBox.Lines[row].Length);
            fileTextBox.ScrollToCaret();
        }
    }
}
