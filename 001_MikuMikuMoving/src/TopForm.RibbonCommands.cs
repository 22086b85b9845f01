/*
 * Forwards ribbon, toolbar, backstage and keyboard commands from the main form to Controller, and
 * keeps the form's controls in step with Controller's state. Paired toggles (a ribbon element and
 * a bar button) copy their Checked state to each other, and the shared Updating flag guards each
 * handler so that this copying does not run its body a second time. Changing the mode tab moves
 * the shared interpolation controls (rInterop, xInterop and the others) onto the tab pages of the
 * incoming mode. It also picks that mode's object and SequenceMode on Controller and activates the
 * matching dock panel. Physics-recording start and stop events swap button glyphs and record the
 * pressed button in PushedPlayButton, and UpdateGUIwhenPlaying disables or re-enables everything
 * else. The interpolation copy and paste buttons find the InteropControls on the active mode's
 * page view and hand them to Controller.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

using SlimDX;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTab;
using System.Threading;

namespace MikuMikuMoving
{
    partial class TopForm : RibbonForm, IMessageFilter
    {
        /// <summary>
        /// Turns the form's editing UI on or off as a whole: b is false while a physics recording
        /// runs and true once it stops. The item held in PushedPlayButton is skipped in both the
        /// ribbon loop and the bar loop, so the button that started the run stays enabled.
        /// PushedPlayButton must therefore be assigned before this is called with false.
        /// </summary>
        private void UpdateGUIwhenPlaying(bool b)
        {
            modeTabControl.Enabled = b;

            // Each child of the three tool windows is disabled directly. ControlCollection
            // enumerates as object, so each item is cast back to Control.
            foreach (var item in sequenceToolWindow.Controls)
            {
                ((Control)item).Enabled = b;
            }
            foreach (var item in audioToolWindow.Controls)
            {
                ((Control)item).Enabled = b;
            }
            foreach (var item in captionToolWindow.Controls)
            {
                ((Control)item).Enabled = b;
            }
            // Items are compared by reference with PushedPlayButton. A null PushedPlayButton
            // matches nothing, so every ribbon item gets b.
            for (int i = 0; i < mainRibbon.Items.Count; i++)
            {
                if (mainRibbon.Items[i] != PushedPlayButton)
                {
                    mainRibbon.Items[i].Enabled = b;
                }
            }
            // Bars also enumerate as object and are cast to Bar. It is the link's underlying Item
            // that is toggled, so an item linked on several bars is set once per link.
            foreach (var items in mainBarManager.Bars)
            {
                foreach (DevExpress.XtraBars.BarItemLink item in ((DevExpress.XtraBars.Bar)items).ItemLinks)
                {
                    if (item.Item != PushedPlayButton)
                    {
                        item.Item.Enabled = b;
                    }
                }
            }
            undoBarButtonItem.Enabled = b;
            redoBarButtonItem.Enabled = b;
            saveBarButtonItem.Enabled = b;
        }
        /// <summary>
        /// The sender is cast to RecordPhysicsType, so whoever raises this event must pass the enum
        /// value as sender, not a control. The matching button gets its stop glyph and becomes
        /// PushedPlayButton before the UI is disabled, so it alone stays clickable. Any other enum
        /// value changes no glyph and leaves PushedPlayButton as it was.
        /// </summary>
        private void Controller_StartRecordPhysics(object sender, EventArgs e)
        {
            switch ((RecordPhysicsType)sender)
            {
                case RecordPhysicsType.None:
                    recordPhysicsButtonElement.Glyph = MikuMikuMoving.Properties.Resources.StopRecordPhysics_L;
                    PushedPlayButton = recordPhysicsButtonElement;
                    break;
                case RecordPhysicsType.Bookmark:
                    recordPhysicsBookmarkButtonElement.Glyph = MikuMikuMoving.Properties.Resources.RecordPhysics_BookmarkStop_L;
                    PushedPlayButton = recordPhysicsBookmarkButtonElement;
                    break;
            }
            UpdateGUIwhenPlaying(false);
        }

        /// <summary>
        /// Restores the idle glyph of the button picked by the same RecordPhysicsType sender, then
        /// re-enables the UI.
        /// </summary>
        private void Controller_StopRecordPhysics(object sender, EventArgs e)
        {
            switch ((RecordPhysicsType)sender)
            {
                case RecordPhysicsType.None:
                    recordPhysicsButtonElement.Glyph = MikuMikuMoving.Properties.Resources.RecordPhysics_L;
                    break;
                case RecordPhysicsType.Bookmark:
                    recordPhysicsBookmarkButtonElement.Glyph = MikuMikuMoving.Properties.Resources.RecordPhysics_Bookmark_L;
                    break;
            }
            UpdateGUIwhenPlaying(true);
            // This is cleared only after re-enabling. The pushed button was skipped while
            // disabling, so it never needs enabling again.
            PushedPlayButton = null;
        }
        private void registFrameBarButton_Click(object sender, ItemClickEventArgs e)
        {
            Controller.RegistFrame();
        }

        /// <summary>
        /// Routes shortcut keys. It first finds the innermost focused control by descending through
        /// nested ContainerControl.ActiveControl links. Text boxes and DevExpress combo editors
        /// keep every key except Return. Other keys go to Controller.PreviewKeyDown, unless
        /// SequencePage_PreviewKeyDown has already forwarded the same key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Control activectrl = null;
            // If the form's active control is not itself a ContainerControl, for example a text
            // box placed straight on the form, activectrl stays null and the text-editor exemption
            // below does not apply.
            ContainerControl actctrlcntrl = this.ActiveControl as ContainerControl;
            if (actctrlcntrl != null)
            {
                // The descent stops at the first active control that is not a container, or at a
                // container with nothing active. For example, Form, then a UserControl, then a
                // TextBox ends with actctrlcntrl being the UserControl and activectrl the TextBox.
                while ((actctrlcntrl.ActiveControl as ContainerControl) != null && actctrlcntrl.ActiveControl != null)
                {
                    actctrlcntrl = actctrlcntrl.ActiveControl as ContainerControl;
                }
                if (actctrlcntrl.ActiveControl != null)
                {
                    activectrl = actctrlcntrl.ActiveControl;
                }
            }
            if (activectrl != null)
            {
                // Returning false leaves the key to the editor's normal handling, so typing is not
                // taken as a shortcut. Return still falls through to the controller.
                if ((activectrl is TextBoxBase || activectrl is ComboBoxEdit) && Keys.Return != keyData)
                {
                    return false;
                }
            }
            // The controller's return value decides whether the key counts as handled and is
            // consumed here.
            if (Controller.keypreviewing == false)
            {
                return Controller.PreviewKeyDown(this, keyData, true);
            }
            else
            {
                // The sequence page's PreviewKeyDown already passed this key to the controller.
                // Resetting the flag stops a second call and readies the handling of the next key.
                Controller.keypreviewing = false;
            }

            Thread.Sleep(0);
            return false;
        }

        /// <summary>
        /// Sets keypreviewing and forwards the key at once, so ProcessCmdKey only resets the flag
        /// instead of sending the key again. IsInputKey = true makes WinForms treat keys such as
        /// arrows as input for the sequence page rather than focus navigation.
        /// </summary>
        private void SequencePage_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Controller.keypreviewing = true;
            Controller.PreviewKeyDown(this, e.KeyCode, true);
            e.IsInputKey = true;
        }


        protected override void OnKeyUp(KeyEventArgs e)
        {
            // The base call raises the form's KeyUp event before the controller sees the key.
            base.OnKeyUp(e);
            Controller.KeyUp(this, e);
        }

        private void selectAllBarButton_Click(object sender, ItemClickEventArgs e)
        {
            Controller.SelectAllKeyFrames();
        }

        /// <summary>
        /// Shared by the ribbon element and its bar twin. The sender decides which one is the
        /// source, its Checked value is copied to the other, and the ribbon element's Checked is
        /// then the only value sent to Controller. Updating stays true for the whole body, so a
        /// handler call caused by the copied Checked exits at the outer check.
        /// </summary>
        private void showAxisToggleButtonElement_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (sender == showAxisToggleButtonElement)
                {
                    showAxisdBarToggleButton.Checked = showAxisToggleButtonElement.Checked;
                }
                else
                {
                    showAxisToggleButtonElement.Checked = showAxisdBarToggleButton.Checked;
                }
                Controller.ShowGroundAndAxis = showAxisToggleButtonElement.Checked;
                Updating = false;
            }
        }

        /// <summary>
        /// Same two-way mirroring as the axis toggle, here for Controller.ShowInformation.
        /// </summary>
        private void showInfoToggleButtonElement_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (sender == showInfoToggleButtonElement)
                {
                    showInfoBarToggleButton.Checked = showInfoToggleButtonElement.Checked;
                }
                else
                {
                    showInfoToggleButtonElement.Checked = showInfoBarToggleButton.Checked;
                }
                Controller.ShowInformation = showInfoToggleButtonElement.Checked;
                Updating = false;
            }
        }

        /// <summary>
        /// Same mirroring pattern. Here the result goes through the ShowBoneMarker method, not a
        /// property.
        /// </summary>
        private void showBoneMarkerToggleButton_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (sender == showBoneMarkerToggleButtonElement)
                {
                    showBoneMarkerToggleButton.Checked = showBoneMarkerToggleButtonElement.Checked;
                }
                else
                {
                    showBoneMarkerToggleButtonElement.Checked = showBoneMarkerToggleButton.Checked;
                }
                Controller.ShowBoneMarker(showBoneMarkerToggleButtonElement.Checked);
                Updating = false;
            }
        }

        /// <summary>
        /// Same mirroring pattern, ending in Controller.PoseHandle.
        /// </summary>
        private void showPoseHandleToggleButtonElement_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (sender == showPoseHandleToggleButtonElement)
                {
                    showPoseHandleToggleButton.Checked = showPoseHandleToggleButtonElement.Checked;
                }
                else
                {
                    showPoseHandleToggleButtonElement.Checked = showPoseHandleToggleButton.Checked;
                }
                Controller.PoseHandle = showPoseHandleToggleButtonElement.Checked;
                Updating = false;
            }
        }

        /// <summary>
        /// Same mirroring pattern. The state goes to CaptionManager.Visible.
        /// </summary>
        private void showCaptionToggleButtonElement_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (sender == showCaptionToggleButtonElement)
                {
                    showCaptionToggleButton.Checked = showCaptionToggleButtonElement.Checked;
                }
                else
                {
                    showCaptionToggleButtonElement.Checked = showCaptionToggleButton.Checked;
                }
                Controller.CaptionManager.Visible = showCaptionToggleButtonElement.Checked;
                Updating = false;
            }
        }

        private void modeTabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs before the mode tab changes, and e.Page is the incoming page. The five shared
        /// interop controls are first detached from whatever page holds them, because one control
        /// instance serves both the model page and the accessory page. The incoming page then takes
        /// back the ones it uses.
        /// </summary>
        private void modeTabControl_SelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e)
        {
            // Explicit removal means pages that use none of these controls (camera, effect,
            // caption) leave none behind on the page being left.
            if (Controller.rInterop.Parent != null)
            {
                Controller.rInterop.Parent.Controls.Remove(Controller.rInterop);
            }
            if (Controller.xInterop.Parent != null)
            {
                Controller.xInterop.Parent.Controls.Remove(Controller.xInterop);
            }
            if (Controller.yInterop.Parent != null)
            {
                Controller.yInterop.Parent.Controls.Remove(Controller.yInterop);
            }
            if (Controller.zInterop.Parent != null)
            {
                Controller.zInterop.Parent.Controls.Remove(Controller.zInterop);
            }
            if (Controller.morphInterop.Parent != null)
            {
                Controller.morphInterop.Parent.Controls.Remove(Controller.morphInterop);
            }

            Controller.CaptionSequence.ClearAllSelectedCaption();

            // The model page gets all five controls, including morph. The accessory branch below
            // attaches only r, x, y and z, so morphInterop stays detached while the accessory page
            // is shown.
            if (e.Page == modelPageViewPage)
            {
                rInteropPageViewPage.Controls.Add(Controller.rInterop);
                Controller.rInterop.Dock = DockStyle.Fill;

                xInteropPageViewPage.Controls.Add(Controller.xInterop);
                Controller.xInterop.Dock = DockStyle.Fill;

                yInteropPageViewPage.Controls.Add(Controller.yInterop);
                Controller.yInterop.Dock = DockStyle.Fill;

                zInteropPageViewPage.Controls.Add(Controller.zInterop);
                Controller.zInterop.Dock = DockStyle.Fill;

                morphInteropPageViewPage.Controls.Add(Controller.morphInterop);
                Controller.morphInterop.Dock = DockStyle.Fill;

                // Edit sequences are switched on before the model selected by ModelIndex is made
                // active. The sequence tool window is then brought forward.
                Controller.EnableCameraSequence(SequenceMode.Edit);
                Controller.SelectModelObject(this.ModelIndex);
                mainDockManager.ActivePanel = sequenceToolWindow;
                Controller.CaptionManager.ClearAllSelections();
            }
            else if (e.Page == accPageViewPage)
            {
                rAccInteropPageViewPage.Controls.Add(Controller.rInterop);
                Controller.rInterop.Dock = DockStyle.Fill;

                xAccInteropPageViewPage.Controls.Add(Controller.xInterop);
                Controller.xInterop.Dock = DockStyle.Fill;

                yAccInteropPageViewPage.Controls.Add(Controller.yInterop);
                Controller.yInterop.Dock = DockStyle.Fill;

                zAccInteropPageViewPage.Controls.Add(Controller.zInterop);
                Controller.zInterop.Dock = DockStyle.Fill;

                Controller.EnableCameraSequence(SequenceMode.Edit);
                Controller.SelectModelObject(this.AccessoryIndex);
                mainDockManager.ActivePanel = sequenceToolWindow;
                Controller.CaptionManager.ClearAllSelections();
            }
            else if (e.Page == cameraPageViewPage)
            {
                // Camera mode selects the camera object, switches to Camera sequences, then
                // re-runs the sub-tab handler. That handler may replace the active object with the
                // light, project or filter object, depending on which property sub-tab is showing.
                Controller.SelectModelObject(this.CameraIndex);
                Controller.EnableCameraSequence(SequenceMode.Camera);
                camPropertyPageView_SelectedPageChanged(sender, e);
                SetCameraProperty(Controller.CameraObject);

                mainDockManager.ActivePanel = sequenceToolWindow;
                // Makes sure the camera sequence shows a selected track. Stage 0 is scanned for
                // any selected entry, and if none is found, entry 0 is selected. For example, with
                // StageCount[0] = 3 and nothing selected, track 0 becomes selected before the
                // titles are refreshed.
                if (Controller.ActiveObject != null && Controller.ActiveSequencePanel != null)
                {
                    bool hasSelect = false;
                    for (int i = 0; i < Controller.ActiveObject.CurrentSequence.StageCount[0]; i++)
                    {
                        if (Controller.ActiveObject.CurrentSequence.GetBoneSelect(0, i))
                        {
                            hasSelect = true;
                            break;
                        }
                    }

                    if (!hasSelect)
                    {
                        Controller.ActiveObject.CurrentSequence.SetBoneSelect(0, 0, true);
                        Controller.ActiveSequencePanel.UpdateSelectedTitles(Controller.CameraObject);
                    }
                    else
                    {
                        Controller.ActiveSequencePanel.UpdateSelectedTitles(Controller.CameraObject);
                    }

                }
                else
                {
                    Controller.ActiveSequencePanel.UpdateSelectedTitles(Controller.CameraObject);
                }
                // Refreshes the rest of the form from the newly active object, then gives focus to
                // the render panel.
                Controller_UpdateGUI(sender, e);
                Controller.CaptionManager.ClearAllSelections();
                Controller.RenderPanel.Focus();
            }
            else if (e.Page == effectPageViewPage)
            {
                // The effect page uses Edit sequences like the model page but attaches no interop
                // controls, so none show while it is active.
                Controller.EnableCameraSequence(SequenceMode.Edit);
                Controller.SelectModelObject(this.EffectIndex);
                mainDockManager.ActivePanel = sequenceToolWindow;
                Controller.CaptionManager.ClearAllSelections();
            }
            else if (e.Page == captionPageViewPage)
            {
                // Caption mode selects no model object. It switches to Caption sequences, brings
                // the caption tool window forward and reloads the caption property fields.
                Controller.EnableCameraSequence(SequenceMode.Caption);
                mainDockManager.ActivePanel = captionToolWindow;
                this.Controller_UpdateCaptionProperty(this, new EventArgs());
            }
        }

        /// <summary>
        /// Resets every InteropControl on the selected sub-tab of all three interop page views, not
        /// only the active mode's. Because the shared controls sit on just one of the model and
        /// accessory views at a time, the other view's selected tab is usually empty.
        /// </summary>
        private void initInteropButton_Click(object sender, EventArgs e)
        {
            foreach (var item in interopPageView.SelectedTabPage.Controls)
            {
                if (item is InteropControl)
                {
                    Controller.InitializeInteropValue(item as InteropControl);
                }
            }
            foreach (var item in accInteropPageView.SelectedTabPage.Controls)
            {
                if (item is InteropControl)
                {
                    Controller.InitializeInteropValue(item as InteropControl);
                }
            }
            foreach (var item in cameraInteropPageView.SelectedTabPage.Controls)
            {
                if (item is InteropControl)
                {
                    Controller.InitializeInteropValue(item as InteropControl);
                }
            }
        }

        /// <summary>
        /// Copies from the first InteropControl on the active mode's selected sub-tab; the break
        /// stops at that first one. On the effect and caption pages nothing is copied.
        /// </summary>
        private void copyInteropButton_Click(object sender, EventArgs e)
        {
            if (modeTabControl.SelectedTabPage == modelPageViewPage)
            {
                foreach (var item in interopPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.CopyInteropValue(item as InteropControl);
                        break;
                    }
                }
            }
            else if (modeTabControl.SelectedTabPage == accPageViewPage)
            {
                foreach (var item in accInteropPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.CopyInteropValue(item as InteropControl);
                        break;
                    }
                }
            }
            else if (modeTabControl.SelectedTabPage == cameraPageViewPage)
            {
                foreach (var item in cameraInteropPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.CopyInteropValue(item as InteropControl);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects every InteropControl on every tab of the view, in tab order and then child
        /// order. After a switch to the accessory page, for example, the model view's tabs are
        /// empty and this returns an empty list for it.
        /// </summary>
        private List<InteropControl> GetInterpolControlList(XtraTabControl pageview)
        {
            List<InteropControl> ret = new List<InteropControl>();
            for (int i = 0; i < pageview.TabPages.Count; i++)
            {
                for (int j = 0; j < pageview.TabPages[i].Controls.Count; j++)
                {
                    if (pageview.TabPages[i].Controls[j] is InteropControl)
                    {
                        ret.Add(pageview.TabPages[i].Controls[j] as InteropControl);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same mode dispatch as single copy, but Controller receives every interop control of the
        /// active mode's view.
        /// </summary>
        private void copyAllInterpolButton_Click(object sender, EventArgs e)
        {
            if (modeTabControl.SelectedTabPage == modelPageViewPage)
            {
                Controller.CopyAllInteropValue(GetInterpolControlList(interopPageView));
            }
            else if (modeTabControl.SelectedTabPage == accPageViewPage)
            {
                Controller.CopyAllInteropValue(GetInterpolControlList(accInteropPageView));
            }
            else if (modeTabControl.SelectedTabPage == cameraPageViewPage)
            {
                Controller.CopyAllInteropValue(GetInterpolControlList(cameraInteropPageView));
            }
        }

        /// <summary>
        /// Pastes into the first InteropControl on the active mode's selected sub-tab. The full
        /// list of that view's controls is passed along with it.
        /// </summary>
        private void pasteInteropButton_Click(object sender, EventArgs e)
        {
            if (modeTabControl.SelectedTabPage == modelPageViewPage)
            {
                foreach (var item in interopPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.PasteInteropValue(item as InteropControl, GetInterpolControlList(interopPageView));
                        break;
                    }
                }
            }
            else if (modeTabControl.SelectedTabPage == accPageViewPage)
            {
                foreach (var item in accInteropPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.PasteInteropValue(item as InteropControl, GetInterpolControlList(accInteropPageView));
                        break;
                    }
                }
            }
            else if (modeTabControl.SelectedTabPage == cameraPageViewPage)
            {
                foreach (var item in cameraInteropPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.PasteInteropValue(item as InteropControl, GetInterpolControlList(cameraInteropPageView));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies from the selected sub-tab's control, then pastes that value into a fixed set of
        /// four controls: x, y, z and r for models and accessories, and the four camera controls
        /// for the camera. When the source is one of those four, it is pasted onto itself too. A
        /// source of morphInterop is copied but not among the targets.
        /// </summary>
        private void allCopyInteropButton_Click(object sender, EventArgs e)
        {
            if (modeTabControl.SelectedTabPage == modelPageViewPage)
            {
                foreach (var item in interopPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.CopyInteropValue(item as InteropControl);
                        break;
                    }
                }
                Controller.PasteInteropValue(Controller.xInterop);
                Controller.PasteInteropValue(Controller.yInterop);
                Controller.PasteInteropValue(Controller.zInterop);
                Controller.PasteInteropValue(Controller.rInterop);
            }
            else if (modeTabControl.SelectedTabPage == accPageViewPage)
            {
                foreach (var item in accInteropPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.CopyInteropValue(item as InteropControl);
                        break;
                    }
                }
                Controller.PasteInteropValue(Controller.xInterop);
                Controller.PasteInteropValue(Controller.yInterop);
                Controller.PasteInteropValue(Controller.zInterop);
                Controller.PasteInteropValue(Controller.rInterop);
            }
            else if (modeTabControl.SelectedTabPage == cameraPageViewPage)
            {
                foreach (var item in cameraInteropPageView.SelectedTabPage.Controls)
                {
                    if (item is InteropControl)
                    {
                        Controller.CopyInteropValue(item as InteropControl);
                        break;
                    }
                }
                Controller.PasteInteropValue(Controller.moveCamInterop);
                Controller.PasteInteropValue(Controller.roteCamInterop);
                Controller.PasteInteropValue(Controller.fovCamInterop);
                Controller.PasteInteropValue(Controller.distCamInterop);
            }
        }

        private void newBackstageViewButtonItem_ItemClick(object sender, BackstageViewItemEventArgs e)
        {
            // After a new file, the form returns to the model tab.
            Controller.NewFile(this);
            modeTabControl.SelectedTabPage = modelPageViewPage;
        }

        /// <summary>
        /// Disables every backstage item and the save button while Load runs, so they cannot be
        /// used during loading. The finally block re-enables them even if Load throws. Backstage
        /// items always come back enabled, while save goes back to the state saved in b.
        /// </summary>
        private void openMenuItem_Click(object sender, EventArgs e)
        {
            bool b = saveBarButtonItem.Enabled;
            foreach (BarItem item in mainBackstageViewControl.Items)
            {
                item.Enabled = false;
            }
            saveBarButtonItem.Enabled = false;
            try
            {
                Controller.Load(this);
            }
            finally
            {
                foreach (BarItem item in mainBackstageViewControl.Items)
                {
                    item.Enabled = true;
                }
                saveBarButtonItem.Enabled = b;
            }
        }

        private void saveBackstageViewButtonItem_ItemClick(object sender, BackstageViewItemEventArgs e)
        {
            Controller.Save(this);
        }
        private void saveQuickButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            Controller.Save(this);
        }
        private void exitBackstageViewButtonItem_ItemClick(object sender, BackstageViewItemEventArgs e)
        {
            Close();
        }
        private void openAudioBarButton_Click(object sender, ItemClickEventArgs e)
        {
            Controller.OpenAudioFile(this);
            audioToolWindow.Select();
        }

        private void openVpdBarButton_Click(object sender, ItemClickEventArgs e)
        {
            Controller.OpenVpdFile(this);
        }

        /// <summary>
        /// Chooses the active object from the camera property sub-tab, matched by the page's Name
        /// string, so renaming a page in the designer silently turns its branch off. The whole body
        /// is skipped while Updating is true. Only the camera branch sets Updating itself. Light,
        /// project and filter objects also select their first track before the GUI and sequence
        /// panel refresh.
        /// </summary>
        private void camPropertyPageView_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            if (!Updating)
            {
                if (camPropertyPageView.SelectedTabPage.Name == "cameraPropPageViewPage" ||
                    camPropertyPageView.SelectedTabPage.Name == "camPropDataPageViewPage")
                {
                    Updating = true;
                    Controller.SelectModelObject(this.Controller.CameraObject);
                    if (Controller.ActiveObject is CameraObject)
                    {
                        Controller_UpdateGUI(this, new EventArgs());
                        Controller.ActiveSequencePanel.Refresh();
                    }
                    Updating = false;
                }
                else if (camPropertyPageView.SelectedTabPage.Name == "lightPropPageViewPage")
                {
                    // When SuspendUpdateProperty is set the light is not selected here, but the
                    // GUI still refreshes if the light is already the active object.
                    if (!SuspendUpdateProperty)
                    {
                        Controller.SelectModelObject(this.Controller.LightObject);
                    }
                    if (Controller.ActiveObject is LightObject)
                    {
                        (Controller.ActiveObject as LightObject).SelectFirstTrack();
                        Controller_UpdateGUI(this, new EventArgs());
                        Controller.ActiveSequencePanel.Refresh();
                    }
                }
                else if (camPropertyPageView.SelectedTabPage.Name == "selfShadowPageViewPage")
                {
                    Controller.SelectModelObject(this.Controller.ProjectObject);
                    if (Controller.ActiveObject is ProjectObject)
                    {
                        (Controller.ActiveObject as ProjectObject).SelectFirstTrack();
                        Controller_UpdateGUI(this, new EventArgs());
                        Controller.ActiveSequencePanel.Refresh();
                    }
                }
                else if (camPropertyPageView.SelectedTabPage.Name == "filterPageViewPage")
                {
                    Controller.SelectModelObject(this.Controller.FilterObject);
                    if (Controller.ActiveObject is FilterObject)
                    {
                        (Controller.ActiveObject as FilterObject).SelectFirstTrack();
                        Controller_UpdateGUI(this, new EventArgs());
                        Controller.ActiveSequencePanel.Refresh();
                    }
                }
            }
        }
        private void renderButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            // Both render dialogs are kept as fields and reused. Initialize runs before each
            // ShowDialog so the dialog shows current values.
            renderAviDialog.Initialize();
            renderAviDialog.ShowDialog(this);
        }

        private void renderPictureButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            renderPicDialog.Initialize();
            renderPicDialog.ShowDialog(this);
        }

        private void volumeTrackBar_ValueChanged(object sender, EventArgs e)
        {
            Controller.SetVolume(volumeTrackBar.Value);
        }

        /// <summary>
        /// Ground shadow and self shadow are kept mutually exclusive: each is always set to the
        /// opposite of the other. Unchecking ground shadow, for example, gives SelfShadow = true
        /// and checks the self-shadow button. Updating stops that button's own handler from
        /// flipping the pair back.
        /// </summary>
        private void groundShadowToggleButtonElement_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                Controller.settings.GroundShadow = groundShadowToggleButtonElement.Checked;
                Controller.settings.SelfShadow = !Controller.settings.GroundShadow;
                if (Controller.settings.SelfShadow)
                {
                    selfshadowToggleButtonElement.Checked = true;
                }
                else
                {
                    selfshadowToggleButtonElement.Checked = false;
                }
                // Settings are applied first, then the self-shadow switch follows the final
                // SelfShadow value.
                Controller.UpdateSettings();
                Controller.EnableSelfShadow(Controller.settings.SelfShadow);
                Updating = false;
            }
        }

        /// <summary>
        /// Mirror of the ground-shadow handler, with self shadow as the source.
        /// </summary>
        private void selfshadowToggleButtonElement_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                Controller.settings.SelfShadow = selfshadowToggleButtonElement.Checked;
                Controller.settings.GroundShadow = !Controller.settings.SelfShadow;
                if (Controller.settings.GroundShadow)
                {
                    groundShadowToggleButtonElement.Checked = true;
                }
                else
                {
                    groundShadowToggleButtonElement.Checked = false;
                }
                Controller.UpdateSettings();
                Controller.EnableSelfShadow(Controller.settings.SelfShadow);
                Updating = false;
            }
        }

        private void undoQuickButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            Controller.Undo();
        }

        private void redoBarButtonItem_Click(object sender, ItemClickEventArgs e)
        {
            Controller.Redo();
        }

        private void exportVmdButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            // Export depends on the current sequence mode: a camera export dialog in Camera mode
            // and a motion export dialog in Edit mode. Caption mode exports nothing. Each dialog
            // is disposed when the using block ends.
            if (Controller.RenderPanel.SequenceMode == SequenceMode.Camera)
            {
                using (ExportCameraDialog dlg = new ExportCameraDialog(Controller))
                {
                    dlg.ShowDialog(this);
                }
            }
            else if (Controller.RenderPanel.SequenceMode == SequenceMode.Edit)
            {
                using (ExportMotionDialog dlg = new ExportMotionDialog(Controller))
                {
                    dlg.ShowDialog(this);
                }
            }
        }

        private void bookmarkBarButton_Click(object sender, ItemClickEventArgs e)
        {
            Controller.Bookmark();
        }

        private void bookmarkBackBarButton_Click(object sender, ItemClickEventArgs e)
        {
            Controller.BookmarkBack();
        }

        private void bookmarkNextBarButton_Click(object sender, ItemClickEventArgs e)
        {
            Controller.BookmarkNext();
        }

        private void removeAllBookmarkCommandBarButton_Click(object sender, ItemClickEventArgs e)
        {
            // All bookmarks are removed only after the user confirms with OK.
            if (MessageBox.Show(this, MikuMikuMoving.Properties.Resources.RemoveAllBookmarksMessage, MikuMikuMoving.Properties.Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                Controller.RemoveAllBookmarks();
            }
        }

        /// <summary>
        /// The three physics buttons act as a radio group by unchecking the other two. The clicked
        /// button's own Checked state is left to the button itself.
        /// </summary>
        private void physicsAlwaysToggleButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            physicsPlayingToggleButtonElement.Checked = false;
            physicsNoneToggleButtonElement.Checked = false;
            Controller.PhysicsType = PhysicsType.Always;
        }

        private void physicsPlayingToggleButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            physicsAlwaysToggleButtonElement.Checked = false;
            physicsNoneToggleButtonElement.Checked = false;
            Controller.PhysicsType = PhysicsType.PlayingOnly;
        }

        private void physicsNoneToggleButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            physicsAlwaysToggleButtonElement.Checked = false;
            physicsPlayingToggleButtonElement.Checked = false;
            Controller.PhysicsType = PhysicsType.None;
        }

        private void bgWhiteToggleButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            Controller.BackgroundColor = new Color4(1, 1, 1);
        }

        private void bgBlackToggleButtonElement_Click(object sender, ItemClickEventArgs e)
        {
            Controller.BackgroundColor = new Color4(0, 0, 0);
        }

        private void antiariasToggleButtonElement_ToggleStateChanged(object sender, ItemClickEventArgs args)
        {
            // This toggle has no Updating guard. The settings object is passed back to
            // UpdateSettings along with true on every change.
            Controller.settings.AntiArias = antiariasToggleButtonElement.Checked;
            Controller.UpdateSettings(Controller.settings, true);
        }

        private void CharacterProperty_CheckBoxChanged(object sender, EventArgs args)
        {
            ChangeCharacterProperty();
        }

        private void modelEdgeWidthTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The track bar works in hundredths: a value of 150 becomes 1.5 in the spin editor,
            // after going through GetSpinEditorValue. SuspendUpdateProperty is held while the
            // editor is written, so the property change is applied only once, by the
            // ChangeCharacterProperty call after the flag is cleared.
            if (!SuspendUpdateProperty)
            {
                SuspendUpdateProperty = true;
                edgeWidthSpinEditor.Value = GetSpinEditorValue(this.edgeWidthSpinEditor, (decimal)(modelEdgeWidthTrackBar.Value / 100.0));
                SuspendUpdateProperty = false;
                ChangeCharacterProperty();
            }
        }
    }
}
