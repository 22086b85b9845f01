/*
 * Connects the main form's ribbon, command bar, dock window and editor events to the Controller,
 * and copies Controller state back into those controls. Most handlers pass one control value to
 * one Controller member. Paired toggles and the motion clip editors share the form's Updating
 * flag, so values the code writes into controls are not sent back as user edits. The motion clip
 * editors work in both directions: SetMotionClipProperties loads a MotionSequence into the
 * editors, and UpdateMotionClipProperties turns the editors back into one Controller call. The
 * effect debugger runs from a Controller callback, moved onto the UI thread, into a rebuilt
 * variable list and command panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.CSharp;

namespace MikuMikuMoving
{
    internal partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm, IMessageFilter
    {
        /// <summary>
        /// Puts the command bars back into the layout stored in the DefaultBarLayout resource. The
        /// resource bytes are wrapped in a MemoryStream and handed to the bar manager. Any docking
        /// or ordering the user changed is replaced.
        /// </summary>
        internal void ResetCommandBarLayout()
        {
            using (var stream = new MemoryStream(Properties.Resources.DefaultBarLayout))
            {
                mainBarManager.RestoreLayoutFromStream(stream);
                stream.Close();
            }
        }
        private void initCurveButton_Click(object sender, EventArgs e)
        {
            // Resets the RGB tone curve editor to its initial curve. If that raises the panel's
            // ValueChanged, the new curve reaches the filter through
            // rgbToneCurvePanel_ValueChanged.
            rgbToneCurvePanel.Initialize();
        }
        /// <summary>
        /// Runs when the Controller reports a volume change, so the track bar follows volume set
        /// from elsewhere. The cast reaches the DevExpress Value property.
        /// </summary>
        private void Controller_ChangeVolume(object sender, EventArgs e)
        {
            ((DevExpress.XtraEditors.TrackBarControl)volumeTrackBar).Value = Controller.Volume;
        }

        private void colorCompensationCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
        }

        private void rgbToneCurvePanel_ValueChanged(object sender, EventArgs e)
        {
            // Updating is raised around UpdateFilterProperties, so controls that method touches do
            // not re-enter this handler or the other guarded handlers. When Updating is already
            // set, the change came from code and is ignored.
            if (!Updating)
            {
                Updating = true;
                UpdateFilterProperties();
                Updating = false;
            }
        }

        private void showLocusToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            // The ribbon toggle and the command bar toggle both control locus display and are kept
            // equal. Whichever one raised the event sets Controller.ShowLocus, and its state is
            // copied to the other. If setting the other's Checked raises this handler again, the
            // Updating guard turns the nested call into a no-op.
            if (!Updating)
            {
                Updating = true;
                if (sender == showLocusToggleButtonElement)
                {
                    Controller.ShowLocus = showLocusToggleButtonElement.Checked;
                    locusCmdBarToggleButton.Checked = showLocusToggleButtonElement.Checked;
                }
                else if (sender == locusCmdBarToggleButton)
                {
                    Controller.ShowLocus = locusCmdBarToggleButton.Checked;
                    showLocusToggleButtonElement.Checked = locusCmdBarToggleButton.Checked;
                }
                Updating = false;
            }
        }

        private void recordPhysicsButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The checkbox state is passed as the argument to the physics recording call. The
            // bookmark variant below passes the same checkbox value.
            Controller.RecordPhysics(selectedRowRecordPhysicsCheckBoxElement.Checked);
        }

        private void recordPhysicsBookmarkButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.RecordPhysics_Bookmark(selectedRowRecordPhysicsCheckBoxElement.Checked);
        }

        private void softShadowToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.SoftShadow = softShadowToggleButtonElement.Checked;
        }

        private void transToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.Translucently = transToggleButtonElement.Checked;
        }

        private void TopForm_ResizeEnd(object sender, EventArgs e)
        {
            // Runs once after an interactive resize ends, rather than on every Resize step. It
            // forces one repaint and one layout pass for the new size.
            Invalidate();
            PerformLayout();
        }

        private void TopForm_Resize(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// The finger trackbars work in hundredths. Each handler divides by 100, so a trackbar at
        /// 50 sends 0.5f. Every right-hand call sends the changed value together with the current
        /// RFingerOpenTrackBar value.
        /// </summary>
        private void RFingerHoldTrackBar_ValueChanged(object sender, EventArgs e)
        {
            Controller.RightFingerHold(this.RFingerHoldTrackBar.Value/100.0f, this.RFingerOpenTrackBar.Value/100.0f);
        }

        private void RFingerOpenTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The open amount is passed with the full hold value, so moving the open bar
            // re-applies it against the current hold setting.
            Controller.RightFingerOpen(this.RFingerHoldTrackBar.Value / 100.0f, this.RFingerOpenTrackBar.Value / 100.0f);
        }

        private void RFingerHalfHoldTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Half hold is paired with the same open trackbar as full hold; the full hold trackbar
            // value is not passed here.
            Controller.RightFingerHalfHold(this.RFingerHalfHoldTrackBar.Value / 100.0f, this.RFingerOpenTrackBar.Value / 100.0f);
        }

        /// <summary>
        /// These are the left-hand counterparts of the right-hand handlers above. Each uses the L
        /// trackbars and the same divide by 100 scale.
        /// </summary>
        private void LFingerHoldTrackBar_ValueChanged(object sender, EventArgs e)
        {
            Controller.LeftFingerHold(this.LFingerHoldTrackBar.Value / 100.0f, this.LFingerOpenTrackBar.Value / 100.0f);
        }

        private void LFingerOpenTrackBar_ValueChanged(object sender, EventArgs e)
        {
            Controller.LeftFingerOpen(this.LFingerHoldTrackBar.Value / 100.0f, this.LFingerOpenTrackBar.Value / 100.0f);
        }

        private void LFingerHalfHoldTrackBar_ValueChanged(object sender, EventArgs e)
        {
            Controller.LeftFingerHalfHold(this.LFingerHalfHoldTrackBar.Value / 100.0f, this.LFingerOpenTrackBar.Value / 100.0f);
        }

        private void showResultBarButton_Click(object sender, EventArgs e)
        {
            // Clearing the shader tree texture to null is the only action of this button.
            Controller.RenderPanel.ShaderTreeTexture = null;
        }

        private void sequenceToolWindow_CustomButtonClick(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
        {
            // Header buttons are matched by position in CustomHeaderButtons. Index 0 opens the
            // sequence settings, index 2 adds a motion clip track, and index 1 is handled by the
            // Checked and Unchecked handlers further down.
            if (e.Button == this.sequenceToolWindow.CustomHeaderButtons[0])
            {
                //Settting dialog
                if (Controller.ActiveObject != null && Controller.ActiveObject is Character)
                {
                    // The dialog opens only when the active object is a Character. The using block
                    // disposes the dialog whether or not it was accepted.
                    using (SequenceSettingDialog dialog = new SequenceSettingDialog(Controller.ActiveObject as Character))
                    {
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            var chara = Controller.ActiveObject as Character;
                            // On OK, the dialog's display frame choice is written into the model
                            // file. The display frame and the motion layers are then rebuilt from
                            // it. ActiveObject is cleared before the same character is passed to
                            // SelectModelObject.
                            chara.modelfile.DisplayFrames = dialog.displayFrame;
                            Controller.UpdateDisplayFrame(chara);
                            Controller.UpdateMotionLayer(chara);
                            Controller.ActiveObject = null;
                            Controller.SelectModelObject(chara);
                        }
                    }
                }
            }
            else if (e.Button == this.sequenceToolWindow.CustomHeaderButtons[2])
            {
                //Add motion layer
                Controller.AddMotionClipTrack();
            }
        }

        private void frameTimelineButton_Click(object sender, EventArgs e)
        {
            // The mid panel is either collapsed at height 0 or open at 25. The property dock panel
            // grows or shrinks by the same amount to match. For example, opening changes 0 to 25
            // and adds 25 to the dock panel. Closing subtracts the panel's current height before
            // zeroing it, so the two heights stay in step. The triangle image shows which action
            // the next click performs.
            if (frameMidPanel.Height == 0)
            {
                frameMidPanel.Height = 25;
                propertyDockPanel.Height += 25;
                frameTimelineButton.Image = global::MikuMikuMoving.Properties.Resources.DownTriangle_s;
            }
            else
            {
                propertyDockPanel.Height -= frameMidPanel.Height;
                frameMidPanel.Height = 0;
                frameTimelineButton.Image = global::MikuMikuMoving.Properties.Resources.UpTriangle_s;
            }
        }

        private void softBodyToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.EnableSoftBodyPhysics = softBodyToggleButtonElement.Checked;
        }


        private void sequenceToolWindow_CustomButtonChecked(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
        {
            // Checking header button 1 shows the form's interpolation host panel at height 200 and
            // moves the Controller's split container into it. The Controller's interpolation panel
            // goes into that container's Panel2 and is enabled. In WinForms, adding a control to a
            // new Controls collection removes it from its previous parent.
            if (e.Button == this.sequenceToolWindow.CustomHeaderButtons[1])
            {
                this.interopSequencePanel.Height = 200;
                this.interopSequencePanel.Show();
                this.interopSequencePanel.Controls.Add(Controller.interopSequenceSplitContainer);
                Controller.interopSequenceSplitContainer.Panel2.Controls.Add(Controller.interopSequencePanel);
                Controller.interopSequencePanel.Enable = true;
            }
        }

        private void sequenceToolWindow_CustomButtonUnchecked(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
        {
            // Unchecking reverses the checked case: the host is hidden, Panel2 is emptied so the
            // interpolation panel is detached, and the panel is disabled. The split container
            // stays in the hidden host.
            if (e.Button == this.sequenceToolWindow.CustomHeaderButtons[1])
            {
                this.interopSequencePanel.Hide();
                Controller.interopSequenceSplitContainer.Panel2.Controls.Clear();
                Controller.interopSequencePanel.Enable = false;
            }
        }

        private void cameraInteropPageView_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // Maps the selected camera tab to the interpolation curve type and checks one of the
            // Controller's four radio buttons for it. For camera tabs the pairing is rotate with
            // x, move with r, distance with y and FOV with z. Changing this pairing changes which
            // radio a camera tab selects.
            if (cameraInteropPageView.SelectedTabPage == this.rCamInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.CameraRotate;
                Controller.xInterpolRadioBtn.Checked = true;
            }
            else if (cameraInteropPageView.SelectedTabPage == this.mCamInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.CameraMove;
                Controller.rInterpolRadioBtn.Checked = true;
            }
            else if (cameraInteropPageView.SelectedTabPage == this.dCamInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.CameraDist;
                Controller.yInterpolRadioBtn.Checked = true;
            }
            else if (cameraInteropPageView.SelectedTabPage == this.fovCamInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.CameraFov;
                Controller.zInterpolRadioBtn.Checked = true;
            }
        }

        private void interopPageView_SelectedTabPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // The model tabs pair rotate with r and X, Y, Z moves with x, y, z. The morph tab sets
            // InteropType.None and clears all four radios, so no curve channel is selected for
            // morphs.
            if (interopPageView.SelectedTabPage == this.rInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.Rotate;
                Controller.rInterpolRadioBtn.Checked = true;
            }
            else if (interopPageView.SelectedTabPage == this.xInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.MoveX;
                Controller.xInterpolRadioBtn.Checked = true;
            }
            else if (interopPageView.SelectedTabPage == this.yInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.MoveY;
                Controller.yInterpolRadioBtn.Checked = true;
            }
            else if (interopPageView.SelectedTabPage == this.zInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.MoveZ;
                Controller.zInterpolRadioBtn.Checked = true;
            }
            else if (interopPageView.SelectedTabPage == this.morphInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.None;
                Controller.rInterpolRadioBtn.Checked = false;
                Controller.xInterpolRadioBtn.Checked = false;
                Controller.yInterpolRadioBtn.Checked = false;
                Controller.zInterpolRadioBtn.Checked = false;
            }
        }

        private void accInteropPageView_SelectedTabPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // The accessory tabs use the same type and radio pairing as the model tabs. They have
            // no morph case, so an unmatched tab leaves the current type and radios as they were.
            if (accInteropPageView.SelectedTabPage == this.rAccInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.Rotate;
                Controller.rInterpolRadioBtn.Checked = true;
            }
            else if (accInteropPageView.SelectedTabPage == this.xAccInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.MoveX;
                Controller.xInterpolRadioBtn.Checked = true;
            }
            else if (accInteropPageView.SelectedTabPage == this.yAccInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.MoveY;
                Controller.yInterpolRadioBtn.Checked = true;
            }
            else if (accInteropPageView.SelectedTabPage == this.zAccInteropPageViewPage)
            {
                Controller.interopSequencePanel.Type = InteropType.MoveZ;
                Controller.zInterpolRadioBtn.Checked = true;
            }
        }

        private void screenPropertyButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Applies the screen dialog only on OK. A background image or movie is reopened only
            // when its path differs from what the render panel already holds, so an unchanged path
            // is not reloaded.
            ScreenImageDialog dialog = new ScreenImageDialog(Controller);
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                if (Controller.RenderPanel.backgroundImageControl.ImageFileName != dialog.imageFileTextBox.Text)
                {
                    Controller.OpenBackgroundImage(this, dialog.imageFileTextBox.Text);
                }
                if (Controller.RenderPanel.backgroundMovieControl.ImageFileName != dialog.movieFileTextBox.Text)
                {
                    Controller.OpenBackgroundMovie(this, dialog.movieFileTextBox.Text);
                }
                // screenRadioGroup index 0 turns off both the picture and the movie but still
                // loads any existing files into their controls. Index 1 shows the picture if its
                // file exists and hides the movie. Index 2 shows the movie and hides the picture.
                // Index 3 hides both and routes a camera to the screen. Every branch except 3
                // clears CameraToScreen.
                if (dialog.screenRadioGroup.SelectedIndex == 0)
                {
                    Controller.EnableBackgroundMovie(false);
                    Controller.EnableBackgroundPicture(false);
                    if (File.Exists(dialog.movieFileTextBox.Text))
                    {
                        Controller.RenderPanel.backgroundMovieControl.SetMovieFile(null, dialog.movieFileTextBox.Text);
                    }
                    if (File.Exists(dialog.imageFileTextBox.Text))
                    {
                        // Image.FromFile loads the picture from the path typed in the dialog, and
                        // only after File.Exists has confirmed that path.
                        Controller.RenderPanel.backgroundImageControl.SetImage(Image.FromFile(dialog.imageFileTextBox.Text), dialog.imageFileTextBox.Text);
                    }
                    Controller.RenderPanel.CameraToScreen = null;
                }
                else if (dialog.screenRadioGroup.SelectedIndex == 1)
                {
                    if (File.Exists(dialog.imageFileTextBox.Text))
                    {
                        Controller.EnableBackgroundPicture(true);
                        Controller.RenderPanel.backgroundImageControl.SetImage(Image.FromFile(dialog.imageFileTextBox.Text), dialog.imageFileTextBox.Text);
                    }
                    else
                    {
                        Controller.EnableBackgroundPicture(false);
                    }
                    Controller.EnableBackgroundMovie(false);
                    Controller.RenderPanel.CameraToScreen = null;
                }
                else if (dialog.screenRadioGroup.SelectedIndex == 2)
                {
                    Controller.EnableBackgroundMovie(true);
                    Controller.EnableBackgroundPicture(false);
                    // Unlike index 0, this branch does not check that the movie file exists before
                    // passing its path on.
                    Controller.RenderPanel.backgroundMovieControl.SetMovieFile(null, dialog.movieFileTextBox.Text);
                    Controller.RenderPanel.CameraToScreen = null;
                }
                else if (dialog.screenRadioGroup.SelectedIndex == 3)
                {
                    Controller.EnableBackgroundMovie(false);
                    Controller.EnableBackgroundPicture(false);
                    // The camera choice is the Value of the selected TextListBoxItem, cast to
                    // string. It is stored as the name of the camera that renders to the screen.
                    Controller.RenderPanel.CameraToScreen = (string)(dialog.cameraDropDownList.SelectedItem as TextListBoxItem).Value;
                }
                // The attach option and the Changed flag are applied after whichever background
                // mode was chosen, including when none of the four indexes matched.
                Controller.MovieScreen(dialog.attachScreenCheckBox.Checked);

                Controller.Changed = true;
            }
        }

        private void camPropRegistButton_Click(object sender, EventArgs e)
        {
            Controller.RegistCameraPropertyFrame();
        }

        private void enableScreenToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.EnableObjectScreen = enableScreenToggleButtonElement.Checked;
        }

        private void debugEffectToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            DebugEffectEnable(debugEffectToggleButtonElement.Checked);
        }


        void DebugEffectEnable(bool enable)
        {
            // Showing the debug window also makes it the active tab of the timeline container.
            // Hiding it moves the active tab back to the sequence window only if the debug window
            // was the active one, so a user's other tab choice is kept.
            if (enable)
            {
                debugEffectToolWindow.Show();
                timelinePanelContainer.ActiveChild = debugEffectToolWindow;
            }
            else
            {
                debugEffectToolWindow.Hide();
                if (timelinePanelContainer.ActiveChild == debugEffectToolWindow)
                {
                    timelinePanelContainer.ActiveChild = sequenceToolWindow;
                }
            }
        }

        private void varListView_SizeChanged(object sender, EventArgs e)
        {
        }

        private void debugEffPlayCommandBarButton_Click(object sender, EventArgs e)
        {
            // The button image and the play bar state are chosen from DebuggingEffect as read
            // before PlayEffectDebug is called. When a session is not running, play bar items are
            // disabled and the image becomes Play. Otherwise they are re-enabled, the image
            // becomes Pause, and the variable list and command panel are emptied.
            if (!Controller.DebuggingEffect)
            {
                this.debugEffPlayCommandBarButton.Image = Properties.Resources.Play;
                foreach (DevExpress.XtraBars.BarItemLink item in playBarStripElement.ItemLinks)
                {
                    item.Item.Enabled = false;
                }

            }
            else
            {
                this.debugEffPlayCommandBarButton.Image = Properties.Resources.Pause;
                foreach (DevExpress.XtraBars.BarItemLink item in playBarStripElement.ItemLinks)
                {
                    item.Item.Enabled = true;
                }
                varListView.Items.Clear();
                this.debugEffectCommandPanel.SetCommands("", new List<MMECommand>(0), 0);
            }
            Controller.PlayEffectDebug();

        }


        private void Controller_DebugCommandProcessing(MikuMikuEffect effect, IMMECommandParent technique, MMECommand command, int commandIndex, ModelObject model, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // The Controller raises this callback with the technique typed as IMMECommandParent.
            // Control.Invoke runs DebugCommandProcessing on the thread that owns the form and
            // waits until it returns, so the list views are only touched from the UI thread.
            this.Invoke(new DebugEffectInvokeHandler(DebugCommandProcessing), effect, technique, command, commandIndex, model, attid, mat, currentSurface);
        }

        void DebugCommandProcessing(MikuMikuEffect effect, MMETechnique technique, MMECommand command, int commandIndex, ModelObject model, int attid, PmxMaterial mat, MMESurface currentSurface)
        {

            // The list is rebuilt from scratch for every debugged command. The index of the first
            // visible row is saved first so the view can return to the same scroll position
            // afterwards.
            varListView.SuspendLayout();
            varListView.BeginUpdate();
            int topItem = 0;
            if (varListView.TopItem != null)
            {
                topItem = varListView.TopItem.Index;
            }

            varListView.Items.Clear();
            // The command panel is filled only when the technique has commands. It is then
            // scrolled to the current command's YPosition, but only when that position lies within
            // the vertical scroll range; a value outside the range is skipped rather than
            // assigned.
            if (technique.Commands != null && technique.Commands.Count > 0)
            {
                this.debugEffectCommandPanel.SetCommands(technique.Name, technique.Commands, commandIndex);
                if (this.debugEffectSplitContainer.Panel1.VerticalScroll.Minimum
                    <= this.debugEffectCommandPanel.YPosition
                    && this.debugEffectCommandPanel.YPosition <= this.debugEffectSplitContainer.Panel1.VerticalScroll.Maximum)
                {
                    this.debugEffectSplitContainer.Panel1.VerticalScroll.Value = this.debugEffectCommandPanel.YPosition;
                }
            }

            // The main group holds fixed facts about the current draw: the effect file name
            // without its folder, the technique, the command and its index, the model, the
            // material index and the material's colour values. Ambient, emissive and specular are
            // formatted with MikuMikuEffect.GetValueString; diffuse and specular power use their
            // own ToString.
            ListViewGroup mainGroup = new ListViewGroup(Properties.Resources.Debug_MainGroup);
            ListViewItem item = new ListViewItem(new string[] { Properties.Resources.Debug_EffectName, Path.GetFileName(effect.EffectFileName) }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Technique, technique.Name }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Command, command.Name }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_CommandIndex, commandIndex.ToString() }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Model, model.Name }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_MaterialIndex, attid.ToString() }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Material, mat.Name }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Diffuse, mat.Diffuse.ToString() }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Ambient, MikuMikuEffect.GetValueString(mat.Ambient) }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Emissive, MikuMikuEffect.GetValueString(mat.Emissive) }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_Specular, MikuMikuEffect.GetValueString(mat.Specular) }, mainGroup);
            varListView.Items.Add(item);
            item = new ListViewItem(new string[] { Properties.Resources.Debug_SpecularPower, mat.SpecularPower.ToString() }, mainGroup);
            varListView.Items.Add(item);

            mainGroup = new ListViewGroup(Properties.Resources.Debug_ParamsGroup);
            // The parameters group lists every effect parameter that is not a NormalParameter or a
            // StandardGlobalParameter, showing each one's current ValueString.
            foreach (MMEParameter entry in effect.ParameterDic.Values)
            {
                if (!(entry is NormalParameter) && !(entry is StandardGlobalParameter))
                {
                    item = new ListViewItem(new string[] { entry.Name, entry.ValueString }, mainGroup);
                    varListView.Items.Add(item);
                }
            }

            // The saved top row is restored only if the new list still has that many rows. For
            // example, a saved index of 12 is skipped when the rebuilt list has 10 items, and the
            // view then starts at the top.
            if (topItem < varListView.Items.Count)
            {
                varListView.TopItem = varListView.Items[topItem];
            }
            varListView.ResumeLayout();
            varListView.EndUpdate();
        }


        private void nextCommandBarButton_Click(object sender, EventArgs e)
        {
            // Each step button passes one DebugStep value to the Controller. The variable list is
            // refreshed when the Controller next raises DebugCommandProcessing.
            Controller.SetEffectDebugStep(DebugStep.NextStep);

        }

        private void stepOutCommandBarButton_Click(object sender, EventArgs e)
        {
            Controller.SetEffectDebugStep(DebugStep.StepOut);
        }

        private void showExBoneToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            // Mirrors the two "expanded bones only" toggles in the same way as the locus toggles.
            // The sender decides which control's state is the source, and Updating stops the
            // mirrored assignment from re-entering.
            if (!Updating)
            {
                Updating = true;
                if (sender == showExBoneToggleButtonElement)
                {
                    Controller.ShowOnlyExpandedBone = showExBoneToggleButtonElement.Checked;
                    showOnlyExCmdBarToggleButton.Checked = showExBoneToggleButtonElement.Checked;
                }
                else if (sender == showOnlyExCmdBarToggleButton)
                {
                    Controller.ShowOnlyExpandedBone = showOnlyExCmdBarToggleButton.Checked;
                    showExBoneToggleButtonElement.Checked = showOnlyExCmdBarToggleButton.Checked;
                }
                Updating = false;
            }
        }

        private void exportSceneButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.ExportScene(this);
        }

        private void camSplineCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            // The checkbox state becomes a CheckType: On when checked, Off when unchecked. The
            // form's UpdateCameraProperties runs before the Controller's, both inside the Updating
            // guard.
            if (!Updating)
            {
                Updating = true;
                CheckType type;
                if (camSplineCheckBox.Checked)
                {
                    type = CheckType.On;
                }
                else if (!camSplineCheckBox.Checked)
                {
                    type = CheckType.Off;
                }
                else
                {
                    type = CheckType.NoSelected;
                }
                UpdateCameraProperties();
                Controller.UpdateCameraProperties(type);
                Updating = false;
            }
        }

        private void showCameraToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.ShowCamera = showCameraToggleButtonElement.Checked;
        }

        private void camLocusToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.ShowCameraLocus = camLocusToggleButtonElement.Checked;
        }

        private void posAdjustButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.PastePositionOnly(this);
        }

        private void fullscreenButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.ToggleFullScreen();
        }

        private void oculusRiftToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            // Follow camera and record camera options are read from their checkboxes at the moment
            // the toggle changes. Changing those checkboxes later has no effect until the toggle
            // is used again.
            Controller.SetOculusRift(this.oculusRiftToggleButtonElement.Checked, new OculusRiftOptions(this.followCameraOculusCheckBoxElement.Checked, this.recordCameraOculusCheckBoxElement.Checked));
            UpdateOculusRift();
        }
        private void UpdateOculusRift()
        {
            // The toggle is set from Controller.OculusRift rather than from the click, so it shows
            // whatever state the Controller reports after SetOculusRift.
            if (Controller.OculusRift)
            {
                this.oculusRiftToggleButtonElement.Checked = true;
            }
            else
            {
                this.oculusRiftToggleButtonElement.Checked = false;
            }
        }

        private void Controller_ChangeOculusRift(bool enable)
        {
            // The enable argument is not read; the toggle is synced from Controller.OculusRift
            // instead.
            UpdateOculusRift();
        }

        private void zoomTimeLineSlideBar_EditValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // The slider holds the keyframe width times ten. For example, a slider value of 25
                // asks the sequence for width 2.5. UpdateTimelineSlideBar does the reverse, so
                // width 2.5 puts the slider back at 25. Both sides use Updating so that writing
                // into one does not send the value straight back.
                Controller.UpdateSequenceSize((float)zoomTimeLineSlideBar.Value / 10);
                Updating = false;
            }
        }
        private void UpdateTimelineSlideBar()
        {
            if (!Updating)
            {
                Updating = true;
                // The cast to int truncates. A width of 2.57 gives 25, and the next slider edit
                // would resize to 2.5.
                this.zoomTimeLineSlideBar.Value = (int)(SequenceControl.KeyFrameSize.Width * 10);
                Updating = false;
            }
        }

        private void zoomOutFlatButton_MouseDown(object sender, MouseEventArgs e)
        {
            // The zoom buttons step the slider by one, which is 0.1 of keyframe width. The lower
            // stop is 1, which is width 0.1, and the upper stop is the slider's Maximum. The
            // Controller is reached through the slider's EditValueChanged handler.
            if (zoomTimeLineSlideBar.Value > 1)
            {
                zoomTimeLineSlideBar.Value -= 1;
            }
        }

        private void zoomInFlatButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (zoomTimeLineSlideBar.Value < zoomTimeLineSlideBar.Properties.Maximum)
            {
                zoomTimeLineSlideBar.Value += 1;
            }

        }
        internal void SetMotionClipProperties(MotionSequence seq)
        {
            // Loads a clip into the editors with Updating raised, so their change handlers do not
            // write the values back through UpdateMotionClipProperties. Each spin editor is
            // assigned only when the value lies within its MinValue and MaxValue, so an
            // out-of-range value leaves the editor showing its previous number.
            if (!Updating)
            {
                Updating = true;
                mClipNameBox.Text = seq.ClipName;
                if (this.mClipStartFrameSpinEditor.Properties.MinValue <= (decimal)seq.StartClipFrame && this.mClipStartFrameSpinEditor.Properties.MaxValue >= (decimal)seq.StartClipFrame)
                {
                    this.mClipStartFrameSpinEditor.Value = (decimal)seq.StartClipFrame;
                }
                if (this.mClipWeightSpinEditor.Properties.MinValue <= (decimal)seq.MotionWeight && this.mClipWeightSpinEditor.Properties.MaxValue >= (decimal)seq.MotionWeight)
                {
                    this.mClipWeightSpinEditor.Value = (decimal)seq.MotionWeight;
                }
                // A negative ClipFrameLength means the clip's own length and selects width option
                // 0. Otherwise option 1 is selected and the explicit frame count goes into the
                // width editor.
                if (seq.ClipFrameLength < 0)
                {
                    mClipWidthRadioGroup.SelectedIndex = 0;
                }
                else
                {
                    mClipWidthRadioGroup.SelectedIndex = 1;
                    if (this.mClipFrameWidthSpinEditor.Properties.MinValue <= (decimal)seq.ClipFrameLength && this.mClipFrameWidthSpinEditor.Properties.MaxValue >= (decimal)seq.ClipFrameLength)
                    {
                        mClipFrameWidthSpinEditor.Value = (decimal)seq.ClipFrameLength;
                    }
                }
                if ((float)this.mClipWidthScaleSpinEditor.Properties.MinValue <= seq.Scale && (float)this.mClipWidthScaleSpinEditor.Properties.MaxValue >= seq.Scale)
                {
                    mClipWidthScaleSpinEditor.Value = (decimal)seq.Scale;
                }
                // Repeat maps to the radio group this way: a negative value is option 1, exactly 1
                // is option 0, and anything else is option 2 with the count editor. For example,
                // Repeat 3 selects option 2 and shows 3. Repeat 0 also lands in option 2.
                if (seq.Repeat < 0)
                {
                    this.mClipRepeatRadioGroup.SelectedIndex = 1;
                }
                else if (seq.Repeat == 1)
                {
                    this.mClipRepeatRadioGroup.SelectedIndex = 0;
                }
                else
                {
                    this.mClipRepeatRadioGroup.SelectedIndex = 2;
                    if (this.mClipRepeatCountSpinEditor.Properties.MinValue <= (decimal)seq.Repeat && this.mClipRepeatCountSpinEditor.Properties.MaxValue >= (decimal)seq.Repeat)
                    {
                        this.mClipRepeatCountSpinEditor.Value = (decimal)seq.Repeat;
                    }
                }
                Updating = false;
            }
        }
        /// <summary>
        /// Builds the Controller call from the current editor values. Width option 0 sends -1,
        /// otherwise the frame width editor value. Repeat option 0 sends 1, option 1 sends -1, and
        /// any other index sends the count editor value. This is the reverse of the mapping in
        /// SetMotionClipProperties, so the two must change together.
        /// </summary>
        private void UpdateMotionClipProperties()
        {
            long width;
            if (this.mClipWidthRadioGroup.SelectedIndex == 0)
            {
                width = -1;
            }
            else
            {
                width = (long)this.mClipFrameWidthSpinEditor.Value;
            }
            int repeat;
            if (this.mClipRepeatRadioGroup.SelectedIndex == 0)
            {
                repeat = 1;
            }
            else if (this.mClipRepeatRadioGroup.SelectedIndex == 1)
            {
                repeat = -1;
            }
            else
            {
                repeat = (int)this.mClipRepeatCountSpinEditor.Value;
            }
            Controller.UpdateMotionClipProperties(mClipNameBox.Text, (float)mClipStartFrameSpinEditor.Value, (float)mClipWeightSpinEditor.Value, width, repeat, (float)mClipWidthScaleSpinEditor.Value);
        }
        private void mClipWidthRadioGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
            // Runs whether or not Updating is set, so the repeat controls follow the width choice
            // even during a programmatic load. With no width option selected (index below 0),
            // repeat is forced to option 0 and locked.
            if (mClipWidthRadioGroup.SelectedIndex < 0)
            {
                mClipRepeatRadioGroup.SelectedIndex = 0;
                mClipRepeatRadioGroup.Enabled = false;
            }
            else
            {
                mClipRepeatRadioGroup.Enabled = true;
            }
        }

        private void mClipFrameWidthRadioButton_ToggleStateChanged(object sender, System.EventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
        }

        private void mClipFrameWidthSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
        }

        private void mClipWidthScaleSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
        }

        private void mClipRepeatRadioGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
            // The count editor is usable only while the third repeat option is selected. This runs
            // even when Updating is set, so loading a clip also updates it.
            this.mClipRepeatCountSpinEditor.Enabled = mClipRepeatRadioGroup.SelectedIndex == 2;
        }

        private void mClipRepeatCountSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
        }

        private void addMotionClipButton_Click_1(object sender, EventArgs e)
        {
            // Adds a new motion clip through the Controller.
            Controller.AddMotionClip();
        }

        private void mClipNameBox_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke in the name box sends the full property set, name included, to the
            // Controller.
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
        }

        private void mClipWeightSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateMotionClipProperties();
                Updating = false;
            }
        }
    }
}
