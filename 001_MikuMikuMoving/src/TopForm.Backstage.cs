/*
 * Handles the ribbon's backstage view and several other events of the main form. Opening the
 * backstage selects the info tab and rebuilds three views: a grid of *.mpj backups sorted by write
 * time, and the open and save-as panels of buttons for registered and recent project folders from
 * Controller.settings. Folder buttons carry their path in Tag, so one click handler per panel
 * serves every folder. The shared Updating flag is set around motion clip, render size and
 * floating view changes, and nested calls return at once while it is set. Other handlers keep the
 * render area at the output aspect ratio, move the render panel between a floating dock panel and
 * the main dock panel, pick the background colour, and start or stop a Neuron connection and its
 * recording.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using System.IO;
using DevExpress.XtraGrid.Views.Grid;
using System.Reflection;
using SlimDX;
namespace MikuMikuMoving
{
    /// <summary>
    /// メインフォームのクラス
    /// </summary>
    internal partial class TopForm : RibbonForm, IMessageFilter
    {
        #region メインリボンコントロールのイベント

        /// <summary>
        /// モーションクリップの開始可能フレームが更新されたときの処理
        /// </summary>
        private void mClipStartFrameSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // While Updating is set, nested calls return at once, so changes made inside
            // UpdateMotionClipProperties cannot re-run this handler.
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
        }

        /// <summary>
        /// モーションファイルからモーションクリップを作る
        /// </summary>
        private void importMotionAsClipButton_Click(object sender, EventArgs e)
        {
            Controller.ImportMotionFileAsClip(this);
        }

        /// <summary>
        /// モーションクリップを追加するトラックを作成
        /// </summary>
        private void addMotionClipTrackButton_Click(object sender, EventArgs e)
        {
            Controller.AddMotionClipTrack();
        }
        #endregion

        #region バックステージビューコントロールのイベント

        /// <summary>
        /// Runs before each showing, so the backstage always opens on the info tab, and the backup
        /// list and folder buttons reflect the current files and settings, including places added
        /// or removed since the last opening.
        /// </summary>
        private void mainRibbon_BeforeApplicationButtonContentControlShow(object sender, EventArgs e)
        {
            mainBackstageViewControl.SelectedTab = infoBackstageViewTabItem;

            UpdateBackup();
            UpdateOpenFolders();
            UpdateSaveAsFolders();
        }

        private void aboutBackstageViewClientControl_Load(object sender, EventArgs e)
        {
            Assembly currentrasm = System.Reflection.Assembly.GetExecutingAssembly();
            versionLabel.Text = string.Format("Version {0}", currentrasm.GetName().Version.ToString());
        }

        /// <summary>
        /// Rebuilds datalist, the list bound to the backup grid, from the files in the Backup
        /// folder.
        /// </summary>
        private void UpdateBackup()
        {
            // With one argument Path.Combine returns it unchanged, so this folder is resolved
            // against the current working directory, while OpenBackupProjectFile joins the name to
            // the application base directory.
            string backupPath = Path.Combine("Backup");

            // Clearing first means that if reading the folder fails, the grid shows an empty list
            // instead of old rows.
            datalist.Clear();

            try
            {
                // Only .mpj files directly in the folder are listed. A missing folder throws
                // DirectoryNotFoundException, which derives from IOException and is caught below,
                // so the list stays empty.
                var files = Directory.GetFiles(backupPath, "*.mpj", SearchOption.TopDirectoryOnly);

                List<BackupRowData> list = new List<BackupRowData>();
                for (int i = 0; i < files.Length; i++)
                {
                    // Each row keeps the last write time used for sorting and the bare file name
                    // that OpenBackupProjectFile later appends to the Backup path.
                    list.Add(new BackupRowData(i, File.GetLastWriteTime(files[i]), Path.GetFileName(files[i])));
                }
                // Ascending order puts the oldest backup first and the newest last; List.Sort is
                // unstable, so files with equal times may come in either order.
                list.Sort((x, y) => { return x.DateTime.CompareTo(y.DateTime); });

                for (int i = 0; i < list.Count; i++)
                {
                    // Rows are added to the existing datalist object rather than replacing it, so
                    // the grid is bound to the same list each time.
                    datalist.Add(list[i]);
                }
            }
            catch (IOException)
            {
            }

            mainGridControl.DataSource = datalist;

            // The open button is usable only while the grid has a selected row;
            // mainGridView_SelectionChanged keeps this in step afterwards.
            openBackupFileButton.Enabled = (mainGridView.SelectedRowsCount > 0);
        }

        private void mainGridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            openBackupFileButton.Enabled = (mainGridView.SelectedRowsCount > 0);
        }

        private void OpenBackupProjectFile(string filename)
        {
            // With unsaved changes the user must confirm discarding them; Cancel returns with the
            // backstage still open and nothing loaded.
            if (Controller.Changed)
            {
                if (MessageBox.Show(this, Properties.Resources.EditingDestroyContinueMessage,
                    Properties.Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return;
                }
            }

            mainRibbon.HideApplicationButtonContentControl();
            // AppDomain.BaseDirectory ends with a directory separator, so plain concatenation
            // gives a path such as base\Backup\name.mpj.
            Controller.LoadProjectFile(AppDomain.CurrentDomain.BaseDirectory + "Backup\\" + filename);
            // Both flags are set after LoadProjectFile returns, so they override whatever the load
            // left in them.
            Controller.Changed = true;
            Controller.settings.NewProject = true;
        }

        private void mainGridView_RowClick(object sender, RowClickEventArgs e)
        {
            // More than one click means a double-click opens the row; a single click only changes
            // the selection.
            if (e.Clicks > 1)
            {
                if (mainGridView.SelectedRowsCount > 0)
                {
                    // Only the first selected row is opened. The grid row handle is mapped to its
                    // index in datalist.
                    int index = mainGridView.GetDataSourceRowIndex(mainGridView.GetSelectedRows()[0]);
                    OpenBackupProjectFile(datalist[index].Filename);
                }
            }
        }

        private void openBackupFileButton_Click(object sender, EventArgs e)
        {
            if (mainGridView.SelectedRowsCount > 0)
            {
                // As with double-click, only the first selected row is used, and its grid handle
                // is mapped to the datalist index so the right file is found even if the grid
                // shows rows in another order.
                int index = mainGridView.GetDataSourceRowIndex(mainGridView.GetSelectedRows()[0]);
                OpenBackupProjectFile(datalist[index].Filename);
            }
        }

        private void UpdateSaveAsFolders()
        {
            // Looping from the end keeps RemoveAt from shifting controls not yet visited; the
            // computer button and the add-place button are the only left-panel controls kept.
            for (int i = saveAsBackstageLeftPanel.Controls.Count - 1; i >= 0; i--)
            {
                if (saveAsBackstageLeftPanel.Controls[i] != saveAsProjectFromComputerButton &&
                    saveAsBackstageLeftPanel.Controls[i] != saveAsAddPlaceButton)
                {
                    saveAsBackstageLeftPanel.Controls.RemoveAt(i);
                }
            }
            for (int i = saveAsBackstageRightPanel.Controls.Count - 1; i >= 0; i--)
            {
                // In the right panel only the recent-folders label survives; every earlier folder
                // button is removed before new ones are built.
                if (saveAsBackstageRightPanel.Controls[i] != saveAsRecentFoldersLabel)
                {
                    saveAsBackstageRightPanel.Controls.RemoveAt(i);
                }
            }
            // Both panels route clicks to saveAsButton_Click, which reads the target folder from
            // the button's Tag.
            SetRegistedFolder(saveAsBackstageLeftPanel, saveAsButton_Click);
            SetRecentFolder(saveAsBackstageRightPanel, saveAsButton_Click);

            // WinForms docks controls from the back of the z-order forward, so sending this button
            // to the back makes it dock before the new folder buttons.
            saveAsProjectFromComputerButton.SendToBack();
        }

        private void UpdateOpenFolders()
        {
            for (int i = openBackstageLeftPanel.Controls.Count - 1; i >= 0; i--)
            {
                if (openBackstageLeftPanel.Controls[i] != openProjectFromComputerButton &&
                    openBackstageLeftPanel.Controls[i] != openAddPlaceButton)
                {
                    openBackstageLeftPanel.Controls.RemoveAt(i);
                }
            }
            for (int i = openBackstageRightPanel.Controls.Count - 1; i >= 0; i--)
            {
                if (openBackstageRightPanel.Controls[i] != openRecentFoldersLabel)
                {
                    openBackstageRightPanel.Controls.RemoveAt(i);
                }
            }
            // Same rebuild as UpdateSaveAsFolders, but the buttons load from the folder instead of
            // saving into it.
            SetRegistedFolder(openBackstageLeftPanel, openButton_Click);
            SetRecentFolder(openBackstageRightPanel, openButton_Click);

            openProjectFromComputerButton.SendToBack();
        }

        private void saveAsButton_Click(object sender, EventArgs e)
        {
            // Tag holds the folder path set by SetRegistedFolder or SetRecentFolder; the as cast
            // yields null if Tag is not a string.
            Controller.SaveAs(this, ((SimpleButton)sender).Tag as string);
            mainRibbon.HideApplicationButtonContentControl();
        }

        private void saveAsProjectFromComputerButton_Click(object sender, EventArgs e)
        {
            Controller.SaveAs(this);
            mainRibbon.HideApplicationButtonContentControl();
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            // Unlike save-as, the backstage is hidden before the load starts rather than after it.
            mainRibbon.HideApplicationButtonContentControl();
            Controller.Load(this, ((SimpleButton)sender).Tag as string);

            //宙に浮いていたように見える不具合の対処
            timelineScrollableControl.ResumeLayout();
        }

        private void openProjectFromComputerButton_Click(object sender, EventArgs e)
        {
            mainRibbon.HideApplicationButtonContentControl();
            Controller.Load(this);
        }

        /// <summary>
        /// Adds one button per recent folder, showing the last path segment and, on a second line,
        /// the full path; the full path also goes into Tag for the click handler.
        /// </summary>
        private void SetRecentFolder(Control rightpanel, EventHandler clickevent)
        {
            for (int i = 0; i < Controller.settings.RecentProjectFolders.Count; i++)
            {
                SimpleButton button = new SimpleButton();
                button.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                button.Image = Properties.Resources.RecentFolder_L;
                // Path.GetFileName returns an empty first line for a path ending in a separator.
                button.Text = Path.GetFileName(Controller.settings.RecentProjectFolders[i]) +
                    Environment.NewLine + Controller.settings.RecentProjectFolders[i];
                button.Tag = Controller.settings.RecentProjectFolders[i];
                button.Dock = DockStyle.Top;
                button.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                button.Height = 48;
                button.Click += clickevent;

                rightpanel.Controls.Add(button);
                // Repeating BringToFront has the same effect as one call: the new button moves to
                // the front of the z-order, so it docks after, and below, the earlier buttons,
                // keeping the list order from top to bottom.
                for (int j = 0; j < i + 1; j++)
                {
                    button.BringToFront();
                }
            }
        }

        /// <summary>
        /// Builds one button per registered folder, each with a context menu whose item removes
        /// that folder again.
        /// </summary>
        private void SetRegistedFolder(Control leftpanel, EventHandler clickevent)
        {
            for (int i = 0; i < Controller.settings.RegistedProjectFolders.Count; i++)
            {
                var path = Controller.settings.RegistedProjectFolders[i];
                // The label is the text after the last backslash, for example "Scenes" for
                // C:\Work\Scenes; with no backslash LastIndexOf gives -1 and the whole path is
                // used, and a trailing backslash gives an empty label.
                string text = path.Substring(path.LastIndexOf('\\') + 1);

                ContextMenuStrip cms = new ContextMenuStrip();
                // The menu item's Tag holds the path so removePlace knows which entry to drop;
                // each button gets its own menu.
                cms.Items.Add(Properties.Resources.RemoveAudioMenuText, Properties.Resources.RemoveModel_s, removePlace).Tag = path;

                SimpleButton button = new SimpleButton();
                button.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                button.Image = Properties.Resources.RecentFolder_L;
                button.Text = text + Environment.NewLine + path;
                button.Tag = Controller.settings.RegistedProjectFolders[i];
                button.Dock = DockStyle.Top;
                button.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                button.Height = 48;
                button.ContextMenuStrip = cms;
                button.Click += clickevent;

                leftpanel.Controls.Add(button);
            }
        }

        /// <summary>
        /// Drops the folder from the settings and rebuilds both panels so open and save-as stay in
        /// step.
        /// </summary>
        private void removePlace(object obj, EventArgs args)
        {
            string path = (string)(obj as System.Windows.Forms.ToolStripItem).Tag;
            if (Controller.settings.RegistedProjectFolders.Contains(path))
            {
                // List.Remove deletes only the first matching entry, so a folder registered twice
                // leaves one copy behind.
                Controller.settings.RegistedProjectFolders.Remove(path);
            }
            UpdateOpenFolders();
            UpdateSaveAsFolders();
        }

        private void openAddPlaceButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // No duplicate check is made, so the same folder can be registered more than
                    // once.
                    Controller.settings.RegistedProjectFolders.Add(dialog.SelectedPath);
                    // The list is capped at ten: adding an eleventh entry removes index 0, the
                    // earliest added, leaving ten.
                    if(Controller.settings.RegistedProjectFolders.Count > 10)
                    {
                        Controller.settings.RegistedProjectFolders.RemoveAt(0);
                    }
                    UpdateOpenFolders();
                    UpdateSaveAsFolders();
                }
            }
        }

        #endregion

        #region メインフォームのイベント

        /// <summary>
        /// バーのドッキング先が変わったときの処理
        /// サイズを調整し直す
        /// </summary>
        private void barStripElement_DockChanged(object sender, EventArgs e)
        {
            //一度サイズを変更しないと正しい位置取りにならない
            Size = new Size(Size.Width, Size.Height - 1);
            // The net size is unchanged: the height drops by one pixel and is restored, and the
            // two assignments only force a layout pass.
            Size = new Size(Size.Width, Size.Height + 1);
        }

        private void backColorBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (ColorPickerDialog dialog = new ColorPickerDialog())
            {
                dialog.DrawAlpha = true;
                // Color4 channels run from 0 to 1 and are scaled to 0–255 and truncated, so 0.5
                // becomes 127; Color.FromArgb throws for a result outside 0–255.
                dialog.Color = Color.FromArgb(
                    (int)(Controller.BackgroundColor.Alpha * 255f),
                    (int)(Controller.BackgroundColor.Red * 255f),
                    (int)(Controller.BackgroundColor.Green * 255f),
                    (int)(Controller.BackgroundColor.Blue * 255f));

                if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // Converting back divides each channel by 255, so a value can change slightly
                    // after a round trip through the dialog.
                    Controller.BackgroundColor = new Color4(dialog.Color);
                }
            }
        }

        /// <summary>
        /// テキストボックスコントロールにマウスが乗った時の処理
        /// </summary>
        private void TextBox_Enter(object sender, EventArgs e)
        {
            // The as cast stores null if the sender is not a Control.
            EnteredControl = sender as Control;
        }

        /// <summary>
        /// テキストボックスコントロールからマウスが外れた時の処理
        /// </summary>
        private void TextBox_Leave(object sender, EventArgs e)
        {
            EnteredControl = null;
        }

        private void newAppBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void openAppBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void saveAppBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void saveAsAppBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void openBackupAppBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void exitAppBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void infoAppBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// レンダリング画面のサイズを変更したとき
        /// </summary>
        private void renderWidthEditItem_EditValueChanged(object sender, EventArgs e)
        {
            // Keeps the render area at the output aspect ratio and resizes the window or the
            // floating panel by the change in panel size.
            if (!Updating)
            {
                Updating = true;

                var nowWidth = mainPanel.Width;
                var nowHeight = mainPanel.Height;
                // EditValue is unboxed as decimal before the int conversion, so any other boxed
                // type throws InvalidCastException.
                var width = (int)(decimal)renderWidthEditItem.EditValue;
                // Integer division truncates: for a 1920x1080 output and width 640, height = 1080
                // * 640 / 1920 = 360.
                var height = Controller.settings.OutputScreenSize.Height * width / Controller.settings.OutputScreenSize.Width;

                if (floatingViewDockPanel == null)
                {
                    // The form grows or shrinks by the width difference so the panel reaches the
                    // requested width; the height only grows if the panel is too short, never
                    // shrinks.
                    this.Width = this.Width + (width - nowWidth);
                    if (nowHeight < height)
                    {
                        this.Height = this.Height + (height - nowHeight);
                        // Because Updating is set, this update to the height editor does not
                        // re-run its resize handler.
                        renderHeightEditItem.EditValue = height;
                    }
                }
                else
                {
                    // When the view floats, the same differences are applied to the floating
                    // panel's size instead of the form's.
                    nowWidth = floatingViewDockPanel.FloatSize.Width + (width - nowWidth);
                    if (nowHeight < height)
                    {
                        nowHeight = floatingViewDockPanel.FloatSize.Height + (height - nowHeight);
                        renderHeightEditItem.EditValue = height;
                    }
                    floatingViewDockPanel.FloatSize = new System.Drawing.Size(nowWidth, nowHeight);
                }

                // Called after every resize so the render panel picks up its new size.
                Controller.RenderPanel.ChangeScreenSize();

                Updating = false;
            }
        }

        /// <summary>
        /// レンダリング画面のサイズを変更したとき
        /// </summary>
        private void renderHeightEditItem_EditValueChanged(object sender, EventArgs e)
        {
            // Mirror of the width handler: height is the input and width is derived from it.
            if (!Updating)
            {
                Updating = true;

                var nowWidth = mainPanel.Width;
                var nowHeight = mainPanel.Height;
                var height = (int)(decimal)renderHeightEditItem.EditValue;
                // For a 1920x1080 output and height 540, width = 1920 * 540 / 1080 = 960.
                var width = Controller.settings.OutputScreenSize.Width * height / Controller.settings.OutputScreenSize.Height;

                if (floatingViewDockPanel == null)
                {
                    this.Height = this.Height + (height - nowHeight);
                    if (nowWidth < width)
                    {
                        this.Width = this.Width + (width - nowWidth);
                        renderWidthEditItem.EditValue = width;
                    }
                }
                else
                {
                    nowHeight = floatingViewDockPanel.FloatSize.Height + (height - nowHeight);
                    if (nowWidth < width)
                    {
                        nowWidth = floatingViewDockPanel.FloatSize.Width + width - nowWidth;
                        renderWidthEditItem.EditValue = width;
                    }
                    floatingViewDockPanel.FloatSize = new System.Drawing.Size(nowWidth, nowHeight);
                }

                Controller.RenderPanel.ChangeScreenSize();

                Updating = false;
            }
        }

        /// <summary>
        /// Both ports must parse as integers; if either fails, nothing is opened and the check item
        /// stays checked.
        /// </summary>
        private void neuronBarCheckItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (neuronBarCheckItem.Checked)
            {
                int dataPort;
                int calcPort;
                if (int.TryParse((string)neuronDataPortBarEditItem.EditValue, out dataPort) &&
                   int.TryParse((string)neuronCalcPortBarEditItem.EditValue, out calcPort))
                {
                    if (!Controller.OpenNeuron(this, (string)neuronIpAddrBarEditItem.EditValue, dataPort, calcPort))
                    {
                        // If the connection cannot be opened, the check item is reset so it
                        // matches the closed state.
                        neuronBarCheckItem.Checked = false;
                    }
                }
            }
            else
            {
                Controller.CloseNeuron();
            }
        }

        private void neuronRecordBarCheckItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (neuronRecordBarCheckItem.Checked)
            {
                // The stop glyph is set only when recording really starts; if starting fails, the
                // item stays checked with the start glyph.
                if (Controller.StartNeuronRecord())
                {
                    neuronRecordBarCheckItem.Glyph = Properties.Resources.StopCapturing;
                    neuronRecordBarCheckItem.LargeGlyph = Properties.Resources.StopCapturing_L;
                }
            }
            else
            {
                // Unchecking always restores the start glyph before stopping the recording.
                neuronRecordBarCheckItem.Glyph = Properties.Resources.StartKinectCapture;
                neuronRecordBarCheckItem.LargeGlyph = Properties.Resources.StartKinectCapture_L;
                Controller.StopNeuronRecord();
            }
        }

        /// <summary>
        /// Disposes the components container, then lets the base form release everything else.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// フローティング表示の切り替え
        /// </summary>
        private void floatingViewCheckItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            FloatingView(floatingViewCheckItem.Checked);
        }

        /// <summary>
        /// フローティング表示の切り替え
        /// </summary>
        /// <param name="enable">表示の有効化</param>
        protected void FloatingView(bool enable)
        {
            // Updating is set for the whole switch, so nested calls, such as the floating panel's
            // close event firing during removal, return at once.
            if (!Updating)
            {
                Updating = true;

                if (enable)
                {
                    //パネルを作成
                    for (int i = 0; i < mainDockManager.Panels.Count; i++)
                    {
                        // A dock panel with this fixed ID, if the dock manager already has one, is
                        // reused; only when none exists is a new floating panel created.
                        if (mainDockManager.Panels[i].ID == new System.Guid("00DA1D6F-AD9F-4FFD-9F53-4AF86AB299AF"))
                        {
                            floatingViewDockPanel = mainDockManager.Panels[i];
                            break;
                        }
                    }
                    if (floatingViewDockPanel == null)
                    {
                        floatingViewDockPanel = mainDockManager.AddPanel(DevExpress.XtraBars.Docking.DockingStyle.Float);
                        floatingViewDockPanel.ID = new System.Guid("00DA1D6F-AD9F-4FFD-9F53-4AF86AB299AF");
                        floatingViewDockPanel.Text = "View";
                        floatingViewDockPanel.FloatSize = mainPanel.Size;
                        floatingViewDockPanel.MakeFloat(mainPanel.Location);
                        // The new floating window is placed 10 pixels left of and above the render
                        // panel's current screen position.
                        floatingViewDockPanel.FloatLocation = mainPanel.PointToScreen(new System.Drawing.Point(-10, -10));
                        floatingViewDockPanel.Show();
                    }
                    floatingViewCheckItem.Checked = true;

                    //フローティング画面のクローズイベント設定
                    floatingViewDockPanel.ClosedPanel += (o, e) => { FloatingView(false); };

                    //表示Panel入れ替え
                    floatingViewDockPanel.Controls.Add(mainPanel);

                    // The float size grows by the gap between the panel's outer size and the
                    // render panel inside it; for example, a float size of 800x600 holding a
                    // 780x560 panel becomes 820x640.
                    floatingViewDockPanel.FloatSize = new Size(floatingViewDockPanel.FloatSize.Width * 2 - mainPanel.Size.Width,
                        floatingViewDockPanel.FloatSize.Height * 2 - mainPanel.Size.Height);

                    Controller.RenderPanel.ChangeScreenSize();
                }
                else
                {
                    if (floatingViewDockPanel != null)
                    {
                        floatingViewDockPanel.Hide();

                        //表示Panel入れ替え
                        mainDockPanel.Controls.Add(mainPanel);

                        //Hide後にRemovePanelを行うとエラーが起き、一度ドキュメントモードになってしまう為一旦非表示にしてからRemovePanelを行う
                        mainDockManager.RemovePanel(floatingViewDockPanel);
                        // Clearing the field makes the render size handlers resize the form again
                        // instead of the floating panel.
                        floatingViewDockPanel = null;
                        floatingViewCheckItem.Checked = false;

                        Controller.RenderPanel.ChangeScreenSize();
                    }
                }

                // Cleared only after all of the switching steps are done.
                Updating = false;
            }
        }
    }
}
