/*
 * Shows a model's Japanese and English comments in two tabs, opens the tab that suits the UI
 * language, pulls a readme file name out of the English comment, and lists the text files that
 * ModelFile.GetTextFromFile finds for the model. Double-clicking a list entry or pressing the
 * readme button passes a path to ModelFile.ExecuteFile together with the model's two file names.
 * The constructor fills controls that InitializeComponent creates, so that call must run first.
 */
using System;
using System.IO;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    class ModelInfoDialog : XtraForm
    {
        /// <summary>
        /// Set once in the constructor and read by both click handlers to locate files.
        /// </summary>
        private ModelFile modelfile = null;

        private System.ComponentModel.IContainer components = null;
        private SimpleButton okButton;
        private DevExpress.XtraTab.XtraTabControl modelInfoPageView;
        private DevExpress.XtraTab.XtraTabPage japanesePageViewPage;
        private DevExpress.XtraTab.XtraTabPage englishPageViewPage;
        private GroupControl textFilesGroup;
        private System.Windows.Forms.ListView textListView;
        private SimpleButton cancelButton;
        private MemoEdit japaneseTextBox;
        private MemoEdit englishTextBox;
        private GroupControl readmeGroupControl;
        private LabelControl readmeFileNameLabel;
        private SimpleButton readmeOpenButton;

        public ModelInfoDialog(ModelFile _modelfile)
        {
            InitializeComponent();

            modelfile = _modelfile;

            // Each comment gets a leading newline, and its "\n" breaks become Environment.NewLine
            // so the memo shows them as line breaks.
            japaneseTextBox.Text = Environment.NewLine + modelfile.Comment.Replace("\n", Environment.NewLine);
            if (!String.IsNullOrEmpty(modelfile.CommentEnglish))
            {
                englishTextBox.Text = Environment.NewLine + modelfile.CommentEnglish.Replace("\n", Environment.NewLine);
            }
            else
            {
                englishTextBox.Text = "";
            }

            // The English tab opens only when the UI language is not ja and the English text has
            // non-whitespace content.
            if (SystemController.Language == Language.ja ||
                String.IsNullOrEmpty(englishTextBox.Text.Trim()))
            {
                modelInfoPageView.SelectedTabPage = japanesePageViewPage;
            }
            else
            {
                modelInfoPageView.SelectedTabPage = englishPageViewPage;
            }

            bool existReadme = false;
            if (!String.IsNullOrEmpty(_modelfile.CommentEnglish))
            {
                string cmtstr = _modelfile.CommentEnglish.ToLower();
                // The tags are searched in a lowercased copy, so "<ReadMe>" also matches, but the
                // name is cut from the original text and keeps its casing. For
                // "x<readme>a.txt</readme>", pos is 1 and the name starts at 9 (the tag is 8
                // characters), pos2 is 14, and the length is 14 - 9 = 5, giving "a.txt".
                int pos = cmtstr.IndexOf("<readme>");

                if (pos >= 0)
                {
                    int pos2 = cmtstr.IndexOf("</readme>");

                    if (pos2 >= 0)
                    {
                        string readme = _modelfile.CommentEnglish.Substring(pos + 8, (pos2 - (pos + 8)));

                        readmeFileNameLabel.Text = readme;

                        existReadme = true;
                    }
                }
            }
            readmeOpenButton.Enabled = existReadme;

            // With no readme, the group is hidden and the label is cleared, which makes
            // readmeOpenButton_Click do nothing. The form height is also set to a fixed value.
            if (!existReadme)
            {
                readmeGroupControl.Visible = false;
                readmeFileNameLabel.Text = "";

                this.Height = 551;
            }

            System.Collections.Generic.List<string> textFiles = ModelFile.GetTextFromFile(modelfile.FileName, modelfile.ModelFileName);

            for (int i = 0; i < textFiles.Count; i++)
            {
                // The list shows only the file name, while Tag keeps the full string that the
                // double-click handler passes on.
                System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(Path.GetFileName(textFiles[i]));
                item.Tag = textFiles[i];
                textListView.Items.Add(item);
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.SelectNextControl(this.ActiveControl, true, true, true, true);

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void textListView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // MultiSelect is false, so this skips double-clicks that leave no item selected.
            if (textListView.SelectedItems.Count == 1)
            {
                ModelFile.ExecuteFile(modelfile.FileName, modelfile.ModelFileName, ((string)textListView.SelectedItems[0].Tag));
            }
        }

        private void readmeOpenButton_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(readmeFileNameLabel.Text))
            {
                // The path joins the directory of modelfile.FileName and the label text with a
                // backslash.
                ModelFile.ExecuteFile(modelfile.FileName, modelfile.ModelFileName, Path.GetDirectoryName(modelfile.FileName) + "\\" + readmeFileNameLabel.Text);
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelInfoDialog));
            this.okButton = new SimpleButton();
            this.modelInfoPageView = new DevExpress.XtraTab.XtraTabControl();
            this.japanesePageViewPage = new DevExpress.XtraTab.XtraTabPage();
            this.japaneseTextBox = new MemoEdit();
            this.englishPageViewPage = new DevExpress.XtraTab.XtraTabPage();
            this.englishTextBox = new MemoEdit();
            this.textFilesGroup = new GroupControl();
            this.textListView = new System.Windows.Forms.ListView();
            this.cancelButton = new SimpleButton();
            this.readmeGroupControl = new GroupControl();
            this.readmeFileNameLabel = new LabelControl();
            this.readmeOpenButton = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.modelInfoPageView)).BeginInit();
            this.modelInfoPageView.SuspendLayout();
            this.japanesePageViewPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.japaneseTextBox.Properties)).BeginInit();
            this.englishPageViewPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.englishTextBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textFilesGroup)).BeginInit();
            this.textFilesGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.readmeGroupControl)).BeginInit();
            this.readmeGroupControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // modelInfoPageView
            // 
            resources.ApplyResources(this.modelInfoPageView, "modelInfoPageView");
            this.modelInfoPageView.Name = "modelInfoPageView";
            this.modelInfoPageView.SelectedTabPage = this.japanesePageViewPage;
            this.modelInfoPageView.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.japanesePageViewPage,
            this.englishPageViewPage});
            // 
            // japanesePageViewPage
            // 
            this.japanesePageViewPage.Controls.Add(this.japaneseTextBox);
            this.japanesePageViewPage.Name = "japanesePageViewPage";
            resources.ApplyResources(this.japanesePageViewPage, "japanesePageViewPage");
            // 
            // japaneseTextBox
            // 
            resources.ApplyResources(this.japaneseTextBox, "japaneseTextBox");
            this.japaneseTextBox.Name = "japaneseTextBox";
            this.japaneseTextBox.UseOptimizedRendering = true;
            // 
            // englishPageViewPage
            // 
            this.englishPageViewPage.Controls.Add(this.englishTextBox);
            this.englishPageViewPage.Name = "englishPageViewPage";
            resources.ApplyResources(this.englishPageViewPage, "englishPageViewPage");
            // 
            // englishTextBox
            // 
            resources.ApplyResources(this.englishTextBox, "englishTextBox");
            this.englishTextBox.Name = "englishTextBox";
            this.englishTextBox.UseOptimizedRendering = true;
            // 
            // textFilesGroup
            // 
            resources.ApplyResources(this.textFilesGroup, "textFilesGroup");
            this.textFilesGroup.Controls.Add(this.textListView);
            this.textFilesGroup.Name = "textFilesGroup";
            // 
            // textListView
            // 
            resources.ApplyResources(this.textListView, "textListView");
            this.textListView.MultiSelect = false;
            this.textListView.Name = "textListView";
            this.textListView.UseCompatibleStateImageBehavior = false;
            this.textListView.View = System.Windows.Forms.View.List;
            this.textListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.textListView_MouseDoubleClick);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // readmeGroupControl
            // 
            resources.ApplyResources(this.readmeGroupControl, "readmeGroupControl");
            this.readmeGroupControl.Controls.Add(this.readmeFileNameLabel);
            this.readmeGroupControl.Controls.Add(this.readmeOpenButton);
            this.readmeGroupControl.Name = "readmeGroupControl";
            // 
            // readmeFileNameLabel
            // 
            resources.ApplyResources(this.readmeFileNameLabel, "readmeFileNameLabel");
            this.readmeFileNameLabel.Name = "readmeFileNameLabel";
            // 
            // readmeOpenButton
            // 
            resources.ApplyResources(this.readmeOpenButton, "readmeOpenButton");
            this.readmeOpenButton.Name = "readmeOpenButton";
            this.readmeOpenButton.Click += new System.EventHandler(this.readmeOpenButton_Click);
            // 
            // ModelInfoDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textFilesGroup);
            this.Controls.Add(this.readmeGroupControl);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.modelInfoPageView);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModelInfoDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.modelInfoPageView)).EndInit();
            this.modelInfoPageView.ResumeLayout(false);
            this.japanesePageViewPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.japaneseTextBox.Properties)).EndInit();
            this.englishPageViewPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.englishTextBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textFilesGroup)).EndInit();
            this.textFilesGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.readmeGroupControl)).EndInit();
            this.readmeGroupControl.ResumeLayout(false);
            this.readmeGroupControl.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
