/*
 * Lets the user pick and edit interpolation curves. The constructor copies the default curve and
 * each given palette into new InterpolPalette controls. A row of check buttons then acts like a
 * radio group: the checked one decides which copy fills the panel. The reset button restores the
 * selected curve's two control points. OK and Cancel set DialogResult and hide the form. The
 * buttons list and InterpolPaletteList are matched by position, and the updating flag stops the
 * buttons from re-entering one another's handlers.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving {
    partial class InterpolPaletteConfigDialog : DevExpress.XtraEditors.XtraForm {
        /// <summary>
        /// Copies, not the caller's objects. Index 0 is the default curve and index i+1 is
        /// palette[i], so this order must match the buttons list.
        /// </summary>
        public List<InterpolPalette> InterpolPaletteList;
        public List<DevExpress.XtraEditors.CheckButton> buttons;
        /// <summary>
        /// Set while ShowInterpolControl unchecks the other buttons, so their CheckedChanged events
        /// return at once.
        /// </summary>
        public bool updating;

        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.PanelControl interpolPanel;
        private CheckButton interpol01ToggleButton;
        private CheckButton interpol02ToggleButton;
        private CheckButton interpol03ToggleButton;
        private CheckButton interpol04ToggleButton;
        private CheckButton interpol05ToggleButton;
        private CheckButton interpol06ToggleButton;
        private CheckButton interpolDefaultToggleButton;
        private SimpleButton initButton;

        public InterpolPaletteConfigDialog(List<InterpolPalette> palette, InterpolData defaultPalette) {
            InitializeComponent();

            this.InterpolPaletteList = new List<InterpolPalette>(palette.Count);
            // The default curve always gets index 0, separate from the indexes of the copied
            // palettes.
            var interpol = new InterpolPalette(0);
            interpol.SetPoints(defaultPalette.InterpolA, defaultPalette.InterpolB);
            this.InterpolPaletteList.Add(interpol);
            interpol.Dock = DockStyle.Fill;
            for (int i = 0; i < palette.Count; i++) {
                interpol = new InterpolPalette(palette[i].Index);
                interpol.SetPoints(palette[i].InterpolA, palette[i].InterpolB);
                this.InterpolPaletteList.Add(interpol);
                interpol.Dock = DockStyle.Fill;
            }

            // Filled before the Checked assignment below, because that assignment runs
            // ShowInterpolControl, which walks this list.
            this.buttons = new List<DevExpress.XtraEditors.CheckButton>();
            this.buttons.Add(this.interpolDefaultToggleButton);
            this.buttons.Add(this.interpol01ToggleButton);
            this.buttons.Add(this.interpol02ToggleButton);
            this.buttons.Add(this.interpol03ToggleButton);
            this.buttons.Add(this.interpol04ToggleButton);
            this.buttons.Add(this.interpol05ToggleButton);
            this.buttons.Add(this.interpol06ToggleButton);
            // Raises CheckedChanged, so the dialog opens with InterpolPaletteList[1] shown and
            // every other button unchecked.
            this.interpol01ToggleButton.Checked = true;
        }

        private void okButton_Click(object sender, EventArgs e) {
            // Moves focus off the active control before the dialog hides, so that control's leave
            // handling runs first.
            SelectNextControl(ActiveControl, true, true, true, true);
            DialogResult = DialogResult.OK;
            // Hide keeps the form undisposed, so its palette copies can still be read after the
            // dialog closes.
            Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Hide();
        }

        private void interpol01ToggleButton_ToggleStateChanged(object sender, EventArgs args) {
            this.ShowInterpolControl(sender as DevExpress.XtraEditors.CheckButton, 1);
        }
        private void interpol02ToggleButton_ToggleStateChanged(object sender, EventArgs args) {
            this.ShowInterpolControl(sender as DevExpress.XtraEditors.CheckButton, 2);
        }
        private void interpol03ToggleButton_ToggleStateChanged(object sender, EventArgs args) {
            this.ShowInterpolControl(sender as DevExpress.XtraEditors.CheckButton, 3);
        }
        private void interpol04ToggleButton_ToggleStateChanged(object sender, EventArgs args) {
            this.ShowInterpolControl(sender as DevExpress.XtraEditors.CheckButton, 4);
        }
        private void interpol05ToggleButton_ToggleStateChanged(object sender, EventArgs args) {
            this.ShowInterpolControl(sender as DevExpress.XtraEditors.CheckButton, 5);
        }
        private void interpol06ToggleButton_ToggleStateChanged(object sender, EventArgs args) {
            this.ShowInterpolControl(sender as DevExpress.XtraEditors.CheckButton, 6);
        }
        private void defaultToggleButton_ToggleStateChanged(object sender, EventArgs args) {
            this.ShowInterpolControl(sender as DevExpress.XtraEditors.CheckButton, 0);
        }

        /// <summary>
        ///  ボタンをクリックして補間曲線表示パネルに表示する
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="index"></param>
        private void ShowInterpolControl(DevExpress.XtraEditors.CheckButton ctrl, int index) {
            if (!this.updating) {
                this.updating = true; // 無限ループ避け

                // Events from a button being unchecked do nothing. Only the newly checked button
                // changes the panel.
                if (ctrl.Checked) {
                    // 他の補間ボタンを無効に
                    this.interpolPanel.Controls.Clear();
                    this.interpolPanel.Controls.Add(this.InterpolPaletteList[index]);
                    foreach (var b in this.buttons) {
                        if (!object.ReferenceEquals(b, ctrl)) {
                            b.Checked = false;
                        }
                    }
                }

                this.updating = false;
            }
        }

        private void initButton_Click(object sender, EventArgs e) {
            for (int i = 0; i < this.buttons.Count; i++) {
                // Relies on buttons[i] and InterpolPaletteList[i] matching. For example, with the
                // default button checked (i = 0), only the default curve is reset.
                if (this.buttons[i].Checked) {
                    this.InterpolPaletteList[i].InterpolA = new Point(20, 20);
                    this.InterpolPaletteList[i].InterpolB = new Point(107, 107);
                    // Refresh redraws the curve with its new points.
                    this.InterpolPaletteList[i].Refresh();
                }
            }
        }
    }
}
