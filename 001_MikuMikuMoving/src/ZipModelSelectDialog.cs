/*
 * Lets the user pick one entry from a list of zip entries through one radio button per entry, and
 * exposes the chosen position in the list as ModelIndex. The form grows taller when the buttons
 * need more room than the group box gives. The OK button sets DialogResult.OK and hides the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ionic.Zip;


namespace MikuMikuMoving
{
    class ZipModelSelectDialog : DevExpress.XtraEditors.XtraForm
    {
        private IContainer components;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.GroupControl modelGroupBox;

        #region プロパティ

        public int ModelIndex
        {
            get;
            protected set;
        }

        #endregion

        #region コンストラクタ

        public ZipModelSelectDialog(List<ZipEntry> modellist)
        {
            InitializeComponent();

            int sum = 0;
            RadioButton radio;
            // Entries are added from last to first because each new top-docked control lands above
            // the earlier ones, which leaves entry 0 at the top. Each button's Tag carries its
            // list index.
            for (int i = modellist.Count-1; i >= 0; i--)
            {
                radio = new RadioButton();
                radio.Dock = DockStyle.Top;
                radio.Text = modellist[i].FileName;
                radio.Tag = i;
                radio.CheckedChanged += new EventHandler(radio_CheckedChanged);
                radio.BackColor = modelGroupBox.BackColor;
                modelGroupBox.Controls.Add(radio);
                radio.Checked = (i == 0);
                sum += radio.Height;
            }

            // Also covers an empty list, where no button exists to set the index.
            ModelIndex = 0;

            // For example, five buttons of 24 pixels need 120; with a 100-pixel group box, 14
            // pixels of which are kept out, the form grows by 34 pixels.
            int h = sum - (modelGroupBox.Height - 14);
            if (h > 0)
            {
                this.Height += h;
            }
        }

        #endregion

        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio != null && radio.Checked == true)
            {
                ModelIndex = (int)radio.Tag;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            this.Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ZipModelSelectDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.modelGroupBox = new DevExpress.XtraEditors.GroupControl();
            ((ISupportInitialize)(this.modelGroupBox)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            // 
            // modelGroupBox
            // 
            resources.ApplyResources(this.modelGroupBox, "modelGroupBox");
            this.modelGroupBox.Name = "modelGroupBox";
            // 
            // ZipModelSelectDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.modelGroupBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZipModelSelectDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            ((ISupportInitialize)(this.modelGroupBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
