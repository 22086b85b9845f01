/*
 * Partial TopForm code that ties the ribbon window to the shared Controller, mostly through
 * Controller event handlers. It keeps ribbon buttons, toggles, tab pages and plugin entries in
 * step with Controller state, and it handles window start-up, language switching, mouse-wheel
 * scrolling and closing. Plugins appear as paired items, a large ribbon button plus a small strip
 * button; for resident plugins the two check items mirror each other and the plugin's enabled
 * state. The Updating and PluginButtonUpdating flags mark spans where the form itself is changing
 * controls, so that the handlers that check them return early instead of re-entering.
 */
using System;
using MikuMikuMoving.Properties;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Globalization;
using System.Reflection;
using MikuMikuMoving;
using DevExpress.XtraBars;

namespace MikuMikuMoving
{
    partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm, IMessageFilter
    {
        /// <summary>
        /// Restores resident-plugin check states saved with a project. For each GUID in
        /// pluginEnableDic it scans the resident ribbon group for a BarCheckItem whose Tag holds
        /// that GUID. Setting Checked there runs the CheckedChanged handler added in
        /// Controller_AddResidentPlugin, which enables or disables the plugin and mirrors the state
        /// to its small strip button. GUIDs with no matching item are skipped.
        /// </summary>
        void Controller_LoadedProjectFile(object sender, EventArgs e)
        {
            foreach (Guid guid in Controller.settings.pluginEnableDic.Keys)
            {
                for (int i = 0; i < residentPluginRibbonPageGroup.ItemLinks.Count; i++)
                {
                    // Only the large ribbon check items are in this group; the strip copies carry
                    // the same Tag but live in pluginBarStripElement and follow through the
                    // handler.
                    if (residentPluginRibbonPageGroup.ItemLinks[i].Item is BarCheckItem && residentPluginRibbonPageGroup.ItemLinks[i].Item.Tag != null && residentPluginRibbonPageGroup.ItemLinks[i].Item.Tag is Guid)
                    {
                        if ((Guid)residentPluginRibbonPageGroup.ItemLinks[i].Item.Tag == guid)
                        {
                            if (Controller.settings.pluginEnableDic[guid])
                            {
                                (residentPluginRibbonPageGroup.ItemLinks[i].Item as BarCheckItem).Checked = true;
                            }
                            else
                            {
                                (residentPluginRibbonPageGroup.ItemLinks[i].Item as BarCheckItem).Checked = false;
                            }
                        }
                    }
                }
            }
        }

        public void InitControlsLayout()
        {

        }
        /// <summary>
        /// Applies the saved ribbon and window state once the form is ready to be shown.
        /// </summary>
        public void StartForm()
        {
            
            mainRibbon.Minimized = !RibbonExpanded;
            // Resizing to one pixel short and then to the real size makes at least one of the two
            // assignments differ from the current size. A resize and layout pass therefore happens
            // even when the form already has settingSize.
            this.Size = new System.Drawing.Size(settingSize.Width - 1, settingSize.Height - 2);
            this.Size = new System.Drawing.Size(settingSize.Width, settingSize.Height);
        }

        public void WindowSizeChangedFromMinimize()
        {
            // Pushes the current settings back through the Controller after the window returns
            // from minimized.
            Controller.UpdateSettings(Controller.settings, true);
        }

        /// <summary>
        /// Switches the program's language at run time. The string "ja" selects Language.ja, and
        /// any other value selects Language.en.
        /// </summary>
        void changeCulture(string _language)
        {
            Language lang;
            if (_language == "ja")
            {
                lang = Language.ja;
            }
            else
            {
                lang = Language.en;
            }
            SystemController.Language = lang;

            CultureInfo cul;

            // The CultureInfo constructor throws for an unknown culture name; in that case the
            // current culture is kept, so resources still resolve.
            try
            {
                cul = new CultureInfo(_language);
            }
            catch (System.Exception)
            {
                cul = System.Globalization.CultureInfo.CurrentCulture;
            }

            // Only the current thread's UI culture changes, so the localized lookups that follow
            // must run on this thread.
            Thread.CurrentThread.CurrentUICulture = cul;
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MikuMikuMoving.TopForm));
            // Re-applies the TopForm resources in the new culture to the form's controls.
            mmmLocalization.ChangeCulture(this, resources);
            // Read after the UI culture change, so the frame label gets the text for the new
            // language.
            Controller.framelabel.Text = Resources.FrameLabelText;
        }

        void timelineScrollableControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel input is ignored while no sequence page is active.
            if (ActiveSequencePage != null)
            {
                // Moves the scroll value by the wheel delta. For example, one notch of 120 scrolls
                // up by 20, and -120 scrolls down by 20, kept within the scroll range.
                int newValue = ActiveSequencePage.VerticalScroll.Value - e.Delta / 6;
                newValue = Math.Max(ActiveSequencePage.VerticalScroll.Minimum, Math.Min(ActiveSequencePage.VerticalScroll.Maximum, newValue));
                ActiveSequencePage.VerticalScroll.Value = newValue;
            }
        }

        /// <summary>
        /// Message filter that runs before messages are dispatched; returning true swallows the
        /// message.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                // 0x104 is the Win32 WM_SYSKEYDOWN message. Swallowing it for Alt keeps Alt
                // presses from reaching the form's normal key handling.
                case 0x104:
                    if ((int)m.WParam == (int)18) // キーコードの18はAltキーを指す
                    {
                        return true;
                    }
                    break;
                // 0x020B is WM_XBUTTONDOWN. The high word of WParam tells which extra mouse button
                // was pressed, 1 for the first and 2 for the second.
                case 0x020B:
                    int sender = (int)m.WParam >> 16;

                    // The first extra button, often the "back" side button, steps to the previous
                    // key frame and the second steps to the next. Any other value falls through
                    // and the message passes on.
                    if (sender == 1)
                    {
                        Controller.BackKeyFrame();
                        return true;
                    }
                    else if (sender == 2)
                    {
                        Controller.NextKeyFrame();
                        return true;
                    }

                    break;
            }
            return false;
        }

        /// <summary>
        /// Moves keyboard focus to the render panel when the wheel turns over it, so the panel
        /// receives wheel input.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {

            // The event location is relative to the form, so it is converted to screen coordinates
            // and then into the render panel's client space before the bounds test.
            if (Controller.RenderPanel.ClientRectangle.Contains(Controller.RenderPanel.PointToClient(this.PointToScreen(e.Location))))
            {
                Controller.RenderPanel.Focus();
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Resets per-project form state when a new project starts. It clears the index maps, sets
        /// the selected model, accessory, effect and camera indexes to -1, and lowers the busy
        /// flags.
        /// </summary>
        void Controller_NewProject(object sender, EventArgs e)
        {
            RelatedModelButtonToModel.Clear();
            RelatedBoneIndexToBoneIndex.Clear();
            EffectRelatedBoneIndexToBoneIndex.Clear();
            ModelIndex = -1;
            AccessoryIndex = -1;
            EffectIndex = -1;
            CameraIndex = -1;
            ButtonCliking = false;
            SuspendUpdateProperty = false;
            Updating = false;
            // Counts down and stops at index 1, so entry 0 of each related-model list is kept and
            // only the added model entries are removed.
            for (int i = relatedModelDropDownList.Properties.Items.Count - 1; i > 0; i--)
            {
                relatedModelDropDownList.Properties.Items.RemoveAt(i);
            }
            for (int i = effRelatedModelDropDownList.Properties.Items.Count - 1; i > 0; i--)
            {
                effRelatedModelDropDownList.Properties.Items.RemoveAt(i);
            }
            for (int i = camRelatedModelDropDownList.Properties.Items.Count - 1; i > 0; i--)
            {
                camRelatedModelDropDownList.Properties.Items.RemoveAt(i);
            }
            // Iterates a copy of the collection, because disposing a WinForms control removes it
            // from its parent's Controls while the loop runs.
            foreach (Control c in effectOffscreenPanel.Controls.Cast<Control>().ToList())
            {
                c.Dispose();
            }

            effectOffscreenPanel.Controls.Clear();
            
                
        }

        /// <summary>
        /// The three focus handlers do nothing while their sequence page is null.
        /// </summary>
        void Controller_FocusActiveSequence(object sender, EventArgs e)
        {
            if (ActiveSequencePage != null)
            {
                ActiveSequencePage.Focus();
            }
        }
        void Controller_FocusCaptionSequence(object sender, EventArgs e)
        {
            if (CaptionSequencePage != null)
            {
                CaptionSequencePage.Focus();
            }
        }
        void Controller_FocusAudioSequence(object sender, EventArgs e)
        {
            if (AudioSequencePage != null)
            {
                AudioSequencePage.Focus();
            }
        }


        /// <summary>
        /// Shows the interop tab that matches the given type. Move and rotate types go to the
        /// accessory interop view when the accessory mode tab is open, and to the model interop
        /// view otherwise.
        /// </summary>
        void Controller_ChangeInteropSequenceType(InteropType type)
        {
            switch (type)
            {
                case InteropType.MoveX:
                    if (modeTabControl.SelectedTabPage == accPageViewPage)
                    {
                        accInteropPageView.SelectedTabPage = xAccInteropPageViewPage;
                        
                    }
                    else interopPageView.SelectedTabPage = xInteropPageViewPage;

                    break;
                case InteropType.MoveY:
                    if (modeTabControl.SelectedTabPage == accPageViewPage)
                    {
                        accInteropPageView.SelectedTabPage = yAccInteropPageViewPage;

                    }
                    else interopPageView.SelectedTabPage = yInteropPageViewPage;
                    break;
                case InteropType.MoveZ:
                    if (modeTabControl.SelectedTabPage == accPageViewPage)
                    {
                        accInteropPageView.SelectedTabPage = zAccInteropPageViewPage;

                    }
                    else interopPageView.SelectedTabPage = zInteropPageViewPage;
                    break;
                case InteropType.Rotate:
                    if (modeTabControl.SelectedTabPage == accPageViewPage)
                    {
                        accInteropPageView.SelectedTabPage = rAccInteropPageViewPage;

                    }
                    else interopPageView.SelectedTabPage = rInteropPageViewPage;
              
                    break;
                // Morph always uses the model interop view, and the camera types always use the
                // camera interop view, whatever the mode tab.
                case InteropType.Morph:
                    interopPageView.SelectedTabPage = morphInteropPageViewPage;
                    break;
                case InteropType.CameraRotate:
                    cameraInteropPageView.SelectedTabPage = rCamInteropPageViewPage;
                    break;
                case InteropType.CameraDist:
                    cameraInteropPageView.SelectedTabPage = dCamInteropPageViewPage;
                    break;
                case InteropType.CameraFov:
                    cameraInteropPageView.SelectedTabPage = fovCamInteropPageViewPage;
                    break;
                case InteropType.CameraMove:
                    cameraInteropPageView.SelectedTabPage = mCamInteropPageViewPage;
                    break;
            }
        }

        /// <summary>
        /// Brings the tab page that holds the target control to the front, searching the model,
        /// accessory and camera interop views in that order and stopping at the first match.
        /// </summary>
        void Controller_FocusInteropControl(InteropControl target, bool force)
        {
            // Without force, enabled becomes the negation of Enable of the last InteropControl
            // found on the current model tab page. For example, a current page holding a control
            // whose Enable is true gives false, and the model view is left where it is. A page
            // with no InteropControl leaves it true.
            bool enabled = true;
            if (!force)
            {
                foreach (Control c in interopPageView.SelectedTabPage.Controls)
                {
                    if (c is InteropControl)
                    {
                        enabled = !(c as InteropControl).Enable;
                    }
                }
            }
            foreach (DevExpress.XtraTab.XtraTabPage page in interopPageView.TabPages)
            {
                foreach (Control c in page.Controls)
                {
                    if (c == target)
                    {
                        // The enabled check only gates the model interop view; matches in the
                        // accessory and camera views always switch.
                        if (enabled)
                        {
                            interopPageView.SelectedTabPage = page;
                        }
                        return;
                    }
                }
            }
            foreach (DevExpress.XtraTab.XtraTabPage page in accInteropPageView.TabPages)
            {
                foreach (Control c in page.Controls)
                {
                    if (c == target)
                    {
                        accInteropPageView.SelectedTabPage = page;
                        return;
                    }
                }
            }
            foreach (DevExpress.XtraTab.XtraTabPage page in cameraInteropPageView.TabPages)
            {
                foreach (Control c in page.Controls)
                {
                    if (c == target)
                    {
                        cameraInteropPageView.SelectedTabPage = page;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// After the base load, checks for a recovery project and then restores the saved window
        /// position.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The splash form is passed while it exists, so the recovery prompt is raised against
            // whichever window is on screen.
            if (SplashForm.Form != null)
            {
                Controller.CheckExistRecoveryProject(SplashForm.Form);
            }
            else
            {
                Controller.CheckExistRecoveryProject(this);
            }
            
            
            // -1 in either coordinate means no usable saved position, so the default placement is
            // kept.
            if (settingLocation.X != -1 && settingLocation.Y != -1)
            {
                this.Location = settingLocation;    
            }
        }

        /// <summary>
        /// Shows the backup-completed text and starts completeTimer.
        /// </summary>
        private void CompleteBackupStatusLabel()
        {
            autoSaveLabel.Text = Resources.AutoBackupCompletedMessage;
            completeTimer.Enabled = true;
            completeTimer.Start();
        }

        /// <summary>
        /// Adds a command plugin as two buttons that both run the plugin: a large button in the
        /// ribbon group and a small one in the plugin strip. Plugins whose flags lack Command are
        /// ignored.
        /// </summary>
        void Controller_AddCommandPlugin(PluginProxy plugin)
        {
            if (plugin == null || (plugin.PluginType & PluginType.Command) == 0) 
                return;

            System.Drawing.Image img = plugin.Image;
            // Missing plugin images fall back to the built-in large and small plugin icons.
            if (img == null) img = Resources.PluginIcon_L;

            BarButtonItem barbutton;
            // The caption follows the program language, using Text for Japanese and EnglishText
            // for everything else.
            if (SystemController.Language == Language.ja)
            {
                barbutton = new BarButtonItem(mainBarManager, plugin.Text);
            }
            else
            {
                barbutton = new BarButtonItem(mainBarManager, plugin.EnglishText);
            }
            barbutton.Glyph = img;
            commandPluginRibbonPageGroup.ItemLinks.Add(barbutton);
            
            barbutton.ItemClick += ((o, e) =>
            {
                Controller.RunCommandPlugin(plugin);
            });

            barbutton.Hint = plugin.Description;

            BarButtonItem barbutton2 = new BarButtonItem();
            img = plugin.SmallImage;
            if (img == null) img = Resources.PluginIcon;
            barbutton2.Glyph = img;
            // The small button's hint always uses plugin.Text, whatever the language.
            barbutton2.Hint = plugin.Text;
            barbutton2.ItemClick += ((o, e) =>
            {
                Controller.RunCommandPlugin(plugin);
            });
            pluginBarStripElement.ItemLinks.Add(barbutton2);
            // The strip button is tracked in PluginCommandBarList so the list can be emptied when
            // plugins are reloaded.
            PluginCommandBarList.Add(barbutton2);
        }

        /// <summary>
        /// Adds a resident plugin as two linked check items, one in the ribbon group and one in the
        /// plugin strip. Plugins whose flags lack Resident are ignored. Both items start unchecked.
        /// </summary>
        void Controller_AddResidentPlugin(PluginProxy plugin)
        {
            if (plugin == null || (plugin.PluginType & PluginType.Resident) == 0) 
                return;

            System.Drawing.Image img = plugin.Image;
            if (img == null) img = Resources.PluginIcon_L;

            BarCheckItem barbutton = new BarCheckItem(mainBarManager, false);
            barbutton.Glyph = img;
            if (SystemController.Language == Language.ja)
            {
                barbutton.Description = plugin.Text;
                barbutton.Caption = plugin.Text;
            }
            else
            {
                barbutton.Description = plugin.EnglishText;
                barbutton.Caption = plugin.EnglishText;
                
            }
            
            residentPluginRibbonPageGroup.ItemLinks.Add(barbutton);
            // The GUID in Tag is what Controller_LoadedProjectFile matches against saved plugin
            // states.
            barbutton.Tag = plugin.GUID;
            barbutton.Hint = plugin.Description;
            BarCheckItem barbutton2 = new BarCheckItem();
            img = plugin.SmallImage;
            if (img == null) img = Resources.PluginIcon;
            barbutton2.Glyph = img;
            barbutton2.Hint = plugin.Text;
            barbutton2.Tag = plugin.GUID;
            // Each check item's handler sets the other item's Checked, which fires that item's
            // handler in turn. PluginButtonUpdating is raised first, so the second handler does
            // nothing and the pair does not bounce back and forth.
            barbutton.CheckedChanged += ((o, e) =>
            {
                if(!PluginButtonUpdating)
                {
                    PluginButtonUpdating = true;
                    bool check = (o as BarCheckItem).Checked;
                    // Enabled or Disabled is called only when the new check state differs from
                    // plugin.Enable. Re-checking an already enabled plugin therefore does not
                    // enable it twice.
                    if (check != plugin.Enable)
                    {
                        if (check) plugin.Enabled();
                        else plugin.Disabled();
                        plugin.Enable = check;
                       
                    }
                    barbutton2.Checked = (o as BarCheckItem).Checked;
                    PluginButtonUpdating = false;
                }
            });

            // Mirror of the large item's handler for clicks on the strip item.
            barbutton2.CheckedChanged += ((o, e) =>
            {
                if(!PluginButtonUpdating)
                {
                    PluginButtonUpdating = true;
                    bool check = (o as BarCheckItem).Checked;
                    if (check != plugin.Enable)
                    {
                        if (check) plugin.Enabled();
                        else plugin.Disabled();
                        plugin.Enable = check;
                    }
                    barbutton.Checked = (o as BarCheckItem).Checked;
                    PluginButtonUpdating = false;
                }
            });

            pluginBarStripElement.ItemLinks.Add(barbutton2);
            PluginCommandBarList.Add(barbutton2);
        }

        /// <summary>
        /// Hosts a plugin's control on a new tab of pluginPageView. Nothing is added once that view
        /// has been disposed.
        /// </summary>
        void Controller_AddPluginControl(PluginProxy plugin, UserControl ctrl)
        {
            if (!pluginPageView.IsDisposed)
            {
                DevExpress.XtraTab.XtraTabPage tab = new DevExpress.XtraTab.XtraTabPage();
                // The tab has no text; it is identified by its image and a tooltip in the current
                // language.
                tab.Text = "";
                if (SystemController.Language == Language.ja)
                {
                    tab.Tooltip = plugin.Text;
                }
                else
                {
                    tab.Tooltip = plugin.EnglishText;
                }
                if (plugin.SmallImage == null)
                {
                    tab.Image = Resources.PluginIcon;
                }
                else
                {
                    tab.Image = plugin.SmallImage;
                }
                // The tab takes the control's back color, so any area the control does not cover
                // matches it.
                tab.BackColor = ctrl.BackColor;

                tab.Controls.Add(ctrl);
                ctrl.Location = new Point(0, 0);
                pluginPageView.TabPages.Add(tab);

                // AutoScroll lets controls larger than the tab be scrolled.
                tab.AutoScroll = true;
            }
        }

        /// <summary>
        /// Removes every plugin and its UI, then loads the plugins again. The Controller's plugins
        /// are cleared before the buttons and tabs, and the UI is re-populated afterwards by
        /// LoadPlugins and SetPluginControls.
        /// </summary>
        void ReloadPlugin()
        {
            Controller.ClearPlugins();
            PluginCommandBarList.Clear();
            commandPluginRibbonPageGroup.ItemLinks.Clear();
            residentPluginRibbonPageGroup.ItemLinks.Clear();
            // Walks backwards so RemoveAt does not shift the links not yet visited. The reload
            // button itself is kept in the strip.
            for (int i = pluginBarStripElement.ItemLinks.Count - 1; i >= 0; i--)
            {
                if (pluginBarStripElement.ItemLinks[i].Item != (BarItem)reloadPluginButtonElement)
                {
                    pluginBarStripElement.ItemLinks.RemoveAt(i);
                }
            }
            if (!pluginPageView.IsDisposed)
            {
                pluginPageView.TabPages.Clear();
            }
            Controller.LoadPlugins(this);
            Controller.SetPluginControls();
        }

        private void reloadPluginBarButton_Click(object sender, ItemClickEventArgs e)
        {
            ReloadPlugin();
        }

        void Controller_SavedFileNameChanged(object sender, EventArgs e)
        {
            UpdateTitleText();
        }

        /// <summary>
        /// Builds the title from the saved file name without folder or extension. For example,
        /// "dance.mmm" gives "MikuMikuMoving - dance", and with unsaved changes "MikuMikuMoving -
        /// dance *".
        /// </summary>
        void UpdateTitleText()
        {
            this.Text = "MikuMikuMoving - " + Path.GetFileNameWithoutExtension(Controller.settings.SavedFileName);
            if (Controller.Changed)
            {
                this.Text = this.Text + " *";
            }
        }

        /// <summary>
        /// Sets both bone-marker toggles, the ribbon one and the toolbar one, to the given state.
        /// Updating stays true while they change, and Controller_UpdateGUI returns early during
        /// that time.
        /// </summary>
        void Controller_ChangeBoneMarkerShow(bool enable)
        {
            Updating = true;
            if (enable)
            {
                showBoneMarkerToggleButtonElement.Checked = true;
                showBoneMarkerToggleButton.Checked = true;
            }
            else
            {
                showBoneMarkerToggleButtonElement.Checked = false;
                showBoneMarkerToggleButton.Checked = false;
            }
            Updating = false;
        }

        /// <summary>
        /// Same pattern as the bone-marker handler, for the two pose-handle toggles.
        /// </summary>
        void Controller_ChangePoseHandleShow(bool enable)
        {
            Updating = true;
            if (enable)
            {
                showPoseHandleToggleButtonElement.Checked = true;
                showPoseHandleToggleButton.Checked = true;
            }
            else
            {
                showPoseHandleToggleButtonElement.Checked = false;
                showPoseHandleToggleButton.Checked = false;
            }
            Updating = false;
        }

        /// <summary>
        /// Undo and redo are enabled only while their stacks hold at least one entry.
        /// </summary>
        void UndoSystem_UpdateCount(object sender, EventArgs e)
        {
            undoBarButtonItem.Enabled = Controller.UndoSystem.UndoCount > 0;
            redoBarButtonItem.Enabled = Controller.UndoSystem.RedoCount > 0;
        }

        /// <summary>
        /// Refreshes the enabled and checked states of the ribbon and toolbar from the Controller.
        /// It returns at once when GUI updates are suppressed or an update is already running.
        /// </summary>
        void Controller_UpdateGUI(object sender, EventArgs e)
        {
            if (Controller.noGuiUpdate || Updating) return;
            Updating = true;

            
            // Removal is offered only for characters, accessories and effect objects. Other active
            // objects such as the camera leave it disabled.
            removeModelCommandButton.Enabled = Controller.ActiveObject != null && (Controller.ActiveObject is Character ||
                                                                                Controller.ActiveObject is Accessory || Controller.ActiveObject is EffectObject);
            removeModelButtonElement.Enabled = Controller.ActiveObject != null && (Controller.ActiveObject is Character ||
                                                                                Controller.ActiveObject is Accessory || Controller.ActiveObject is EffectObject);
            exportVmdButtonElement.Enabled = Controller.ActiveObject != null;
            exportPoseButtonElement.Enabled = Controller.ActiveObject != null && Controller.ActiveObject is Character;
            importVmdButton.Enabled = Controller.ActiveObject != null;
            loadVmdButtonElement.Enabled = Controller.ActiveObject != null;
            openVpdBarButton.Enabled = Controller.ActiveObject != null && Controller.ActiveObject is Character;
            loadPoseButtonElement.Enabled = Controller.ActiveObject != null && Controller.ActiveObject is Character;

            // The bookmark buttons are enabled only while at least one bookmark exists.
            bookmarkRemoveAllButtonElement.Enabled = Controller.markerPanel.bookmarks.Count > 0;
            bookmarkNextBarButton.Enabled = Controller.markerPanel.bookmarks.Count > 0;
            bookmarkNextButtonElement.Enabled = Controller.markerPanel.bookmarks.Count > 0;
            bookmarkBackBarButton.Enabled = Controller.markerPanel.bookmarks.Count > 0;
            bookmarkBackButtonElement.Enabled = Controller.markerPanel.bookmarks.Count > 0;

            loadVsqButtonElement.Enabled = Controller.ActiveObject is Character;

            if (Controller.ShowGroundAndAxis)
            {
                showAxisdBarToggleButton.Checked = true;
                showAxisToggleButtonElement.Checked = true;
            }
            else
            {
                showAxisdBarToggleButton.Checked = false;
                showAxisToggleButtonElement.Checked = false;
            }

            if (Controller.Translucently)
            {
                transToggleButtonElement.Checked = true;
            }
            else
            {
                transToggleButtonElement.Checked = false;
            }

            // Soft shadow needs pixel shader model 3 or higher and a floating texture format other
            // than A8R8G8B8.
            softShadowToggleButtonElement.Enabled = Controller.RenderPanel.PixelShaderVersion.Major >= 3 && !(Controller.RenderPanel.FloatingTextureFormat == SlimDX.Direct3D9.Format.A8R8G8B8);

            if (Controller.EnableObjectScreen)
            {
                enableScreenToggleButtonElement.Checked = true;
            }
            else
            {
                enableScreenToggleButtonElement.Checked = false;
            }
            
            SequenceControl unused;
            bool registSequence = false;
            bool selected = false;
            // Both stay false without an active object or sequence panel. registSequence needs at
            // least one selected row in the panel, and selected needs at least one selected key
            // frame.
            if(Controller.ActiveObject != null && Controller.ActiveSequencePanel != null)
            {
                registSequence = Controller.ActiveSequencePanel.IsSelect(out unused) > 0;
                selected = Controller.selectedKeyFrames != null && Controller.selectedKeyFrames.Count > 0;
            }

            registFrameBarButton.Enabled = registSequence;
            registKeyFrameButtonElement.Enabled = registSequence;
            cutBarButton.Enabled = selected;
            cutButtonElement.Enabled = selected;
            copyBarButton.Enabled = selected;
            copyButtonElement.Enabled = selected;
            removeButtonElement.Enabled = selected;
            pasteBarButton.Enabled = Controller.ActiveObject != null;
            pasteButtonElement.Enabled = Controller.ActiveObject != null;
            posAdjustButtonElement.Enabled = Controller.ActiveObject != null;
            centerBiasButtonElement.Enabled = Controller.ActiveObject != null && Controller.ActiveObject is Character;
            insertColumnButtonElement.Enabled = Controller.ActiveObject != null;
            removeColumnButtonElement.Enabled = Controller.ActiveObject != null;
            selectAllButtonElement.Enabled = Controller.ActiveObject != null;
            selectAllTitleButtonElement.Enabled = Controller.ActiveObject != null;
            selectColumnButtonElement.Enabled = Controller.ActiveObject != null;
            selectUnregistButtonElement.Enabled = Controller.ActiveObject != null;
            rangeSelectButton.Enabled = Controller.ActiveObject != null;
            adjustAngleButtonElement.Enabled = Controller.ActiveObject != null;
            multiplyTimelineButtonElement.Enabled = Controller.ActiveObject != null;
            
            // Exactly one property view family is enabled, matching the active object's type.
            // Camera, light, project and filter objects share the camera property view. The
            // property panel is then refreshed for that object.
            if (Controller.ActiveObject != null)
            {
                motionPropPageView.Enabled = Controller.ActiveObject is Character;
                accPropPageView.Enabled = Controller.ActiveObject is Accessory;
                camPropertyPageView.Enabled = Controller.ActiveObject is CameraObject || Controller.ActiveObject is LightObject || Controller.ActiveObject is ProjectObject || Controller.ActiveObject is FilterObject;
                effPropPageView.Enabled = Controller.ActiveObject is EffectObject;
                Controller_UpdateProperty(Controller.ActiveObject);
            }
            else
            {
                motionPropPageView.Enabled = false;
                accPropPageView.Enabled = false;
                camPropertyPageView.Enabled = false;
                effPropPageView.Enabled = false;
            }
            // Cleared at the end so later GUI updates can run again.
            Updating = false;
        }

        /// <summary>
        /// The Controller is disposed before the base close handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Controller.Dispose();
            base.OnClosed(e);
        }

    }
}
