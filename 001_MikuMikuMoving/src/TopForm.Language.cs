/*
 * Ribbon, toolbar and panel event handlers for the main form, which pass user actions on to the
 * shared Controller: camera interpolation presets, effect loading and assignment, display toggles,
 * audio and caption tracks, Kinect capture, interface language and caption font styling. Most
 * handlers either copy a control's checked state into a Controller property or make one Controller
 * call. Language changes go through ChangeLanguage, and the Updating flag keeps the check-state
 * changes it makes from re-entering it. The caption styling handlers first update their own
 * control and then call UpdateCaptionProperty.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    internal partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm, IMessageFilter
    {
        /// <summary>
        /// Each numbered camera interpolation button applies a preset to the selected tab page,
        /// using the button number minus one as the index, so 03 passes 2 and 06 passes 5.
        /// </summary>
        private void camInterop03Button_Click(object sender, System.EventArgs e)
        {
            SetInterpolPalette(cameraInteropPageView.SelectedTabPage, 2);
        }

        private void camInterop04Button_Click(object sender, System.EventArgs e)
        {
            SetInterpolPalette(cameraInteropPageView.SelectedTabPage, 3);
        }

        private void camInterop05Button_Click(object sender, System.EventArgs e)
        {
            SetInterpolPalette(cameraInteropPageView.SelectedTabPage, 4);
        }

        private void camInterop06Button_Click(object sender, System.EventArgs e)
        {
            SetInterpolPalette(cameraInteropPageView.SelectedTabPage, 5);
        }

        private void loadEffectButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The form is cast to Control and passed as the owner of the effect file open.
            Controller.OpenEffectFile((Control)this);
        }

        private void assignEffectButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (EffectAssignDialog dlg = new EffectAssignDialog(Controller.RenderPanel.modellist, Controller))
            {
                // While the dialog is open, Update re-applies its current model, material and
                // post-effect assignments through the overload that takes no effect list.
                dlg.Update += delegate (object o, ControlEventArgs args) {
                    Controller.AssignEffect(this, dlg.ModelEffectAssign, dlg.MaterialEffectAssign, dlg.PostEffectMainScreenList);
                };
                // OK commits the assignments together with dlg.EffectList. Any other result
                // re-applies the o_ assignment properties, which replaces whatever Update applied
                // during the session.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    Controller.AssignEffect(this, dlg.EffectList, dlg.ModelEffectAssign, dlg.MaterialEffectAssign, dlg.PostEffectMainScreenList);
                    // The project is marked as changed only when the dialog is confirmed with OK.
                    Controller.Changed = true;
                }
                else
                    Controller.AssignEffect(this, dlg.o_ModelEffectAssign, dlg.o_MaterialEffectAssign, dlg.o_PostEffectMainScreenList);
            }
        }

        private void assignEffectCommandBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The command bar button reuses the ribbon handler, so both entry points behave the
            // same.
            this.assignEffectButtonElement_Click(sender, e);
        }

        private void autoZSortToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            if (this.autoZSortToggleButtonElement.Checked)
                Controller.AutoZSort = true;
            else
                Controller.AutoZSort = false;
        }

        private void showPhysicsBoneToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.ShowPhysicsBoneMarker = this.showPhysicsBoneToggleButtonElement.Checked;
        }

        private void langJaToggleButtonElement_CheckedChanged(object sender, EventArgs e)
        {
            // Updating stops re-entry. ChangeLanguage sets Checked on the language toggles and
            // buttons, which raises these handlers again, and while Updating is true they return
            // at once.
            if (!Updating)
            {
                Updating = true;
                // The Japanese handler skips the switch when Japanese is already active. The
                // English handler has no such check and always runs ChangeLanguage("en").
                if (SystemController.Language != Language.ja)
                {
                    ChangeLanguage("ja");
                }
                Updating = false;
            }
        }

        private void langEnToggleButtonElement_CheckedChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                ChangeLanguage("en");
                Updating = false;
            }
        }

        private void langButton_ToggleStateChanged(object sender, EventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                // The language code is read from the Tag of the sending control, so each language
                // button's Tag must hold its code as a string.
                ChangeLanguage((sender as Control).Tag as string);
                Updating = false;
            }
        }

        /// <summary>
        /// The culture is switched first so that layout and text reloads use the new language. Then
        /// the sequence panels are refreshed, plugins are reloaded and the language controls are
        /// synced to the new choice.
        /// </summary>
        private void ChangeLanguage(string lang)
        {
            changeCulture(lang);
            this.InitControlsLayout();
            this.UpdateLanguage();
            if (Controller.ActiveSequencePanel != null)
                Controller.ActiveSequencePanel.Refresh();
            Controller.AudioSequence.Refresh();
            Controller.CaptionSequence.Refresh();
            ReloadPlugin();
            // Only "ja" and "en" update the two ribbon toggles. Any other code leaves those
            // toggles unchanged, but the loop below still checks the matching button.
            if (lang == "ja")
            {
                langJaToggleButtonElement.Checked = true;
                langEnToggleButtonElement.Checked = false;
            }
            else if (lang == "en")
            {
                langJaToggleButtonElement.Checked = false;
                langEnToggleButtonElement.Checked = true;
            }
            // Every CheckButton in the group is checked when its Tag equals lang and unchecked
            // otherwise, so at most one matching code stays checked. Controls that are not
            // CheckButtons are skipped.
            foreach (Control c in langGroupControl.Controls)
            {
                if (c is CheckButton)
                {
                    CheckButton cb = (c as CheckButton);
                    if (cb.Tag as string != lang)
                        cb.Checked = false;
                    else
                        cb.Checked = true;
                }
            }
        }

        private void onlineHelpButtonElement_Click(object sender, System.EventArgs e)
        {
            // Japanese opens the Japanese manual, and every other language opens the English one.
            if(SystemController.Language == Language.ja)
                Process.Start("https://help.example/manual/ja");
            else
                Process.Start("https://help.example/manual/en");
        }

        private void modelInfoButton_Click(object sender, System.EventArgs e)
        {
            // The information dialog appears only for a Character or Accessory. A null active
            // object, or any other object type, does nothing.
            if(Controller.ActiveObject != null)
            {
                if(Controller.ActiveObject is Character || Controller.ActiveObject is Accessory)
                {
                    using(ItemInformationDialog dlg = new ItemInformationDialog(Controller.ActiveObject.modelfile))
                    {
                        dlg.ShowDialog(this);
                    }
                }
            }
        }

        private void addAudioTrackBarButton_Click(object sender, EventArgs e)
        {
            Controller.AddAudioTrack();
        }

        private void removeAudioTrackBarButton_Click(object sender, EventArgs e)
        {
            Controller.RemoveAudioTrack(true);
        }

        private void showAudioWaveBarToggleButton_ToggleStateChanged(object sender, EventArgs args)
        {
            UpdateShowAudioWave();
        }
        /// <summary>
        /// The wave panel's visibility and the split container's height change together: visible
        /// means a height of 80, hidden means a height of 30.
        /// </summary>
        private void UpdateShowAudioWave()
        {
            if (showAudioWaveBarToggleButton.Checked)
            {
                Controller.audioWavePanel.Visible = true;
                Controller.audioMarkerSplitContainer.Height = 80;
            }
            else
            {
                Controller.audioWavePanel.Visible = false;
                Controller.audioMarkerSplitContainer.Height = 30;
            }
        }

        private void addCaptionTrackBarButton_Click(object sender, EventArgs e)
        {
            Controller.AddCaptionTrack();
        }

        private void removeCaptionTrackBarButton_Click(object sender, EventArgs e)
        {
            Controller.RemoveCaptionTrack();
        }

        private void enableEffectsToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.EnableEffects = enableEffectsToggleButtonElement.Checked;
        }

        private void enableKinectToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.EnableKinect(this, enableKinectToggleButtonElement.Checked);
        }

        private void startKinectCaptureButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // One button both starts and stops capture, depending on KinectCapturing. The
            // play-when-capture and capture-when-track options are read from their check boxes
            // only when a capture starts.
            if (Controller.KinectCapturing)
                Controller.EndKinectCapture();
            else
            {
                Controller.PlayWhenCapture = playWhenCaptureCheckBoxElement.Checked;
                Controller.CaptureWhenTrack = captureWhenTrackCheckBoxElement.Checked;
                Controller.StartKinectCapture();
            }
        }

        private void reverseKinectBoneToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.ReverseKinectBone = reverseKinectBoneToggleButtonElement.Checked;
        }

        private void initKinectLostBoneToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.InitLostBone = initKinectLostBoneToggleButtonElement.Checked;
        }

        private void showKinectPlayerToggleButtonElement6_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.ShowKinectPlayer = showKinectPlayerToggleButtonElement6.Checked;
        }

        void Controller_ChangeKinectEnable(object sender, EventArgs e)
        {
            // The capture button is enabled only while Kinect is enabled.
            startKinectCaptureButtonElement.Enabled = Controller.KinectEnabled;
        }

        void Controller_StartKinectCapturing(object sender, EventArgs e)
        {
            // During capture the button shows the stop icons and the other Kinect and playback
            // controls are disabled. Controller_EndKinectCapturing reverses both.
            startKinectCaptureButtonElement.Glyph = MikuMikuMoving.Properties.Resources.StopCapturing;
            startKinectCaptureButtonElement.LargeGlyph = MikuMikuMoving.Properties.Resources.StopCapturing_L;
            SetKinectGUI(false);
        }

        void Controller_EndKinectCapturing(object sender, EventArgs e)
        {
            startKinectCaptureButtonElement.Glyph = MikuMikuMoving.Properties.Resources.StartKinectCapture;
            startKinectCaptureButtonElement.LargeGlyph = MikuMikuMoving.Properties.Resources.StartKinectCapture_L;
            SetKinectGUI(true);
        }

        /// <summary>
        /// The enable-Kinect toggle and the controls handled by UpdateGUIwhenPlaying follow the
        /// flag. The capture button is set enabled afterwards, whatever UpdateGUIwhenPlaying did to
        /// it, so a running capture can still be stopped from it.
        /// </summary>
        private void SetKinectGUI(bool enable)
        {
            enableKinectToggleButtonElement.Enabled = enable;
            UpdateGUIwhenPlaying(enable);
            startKinectCaptureButtonElement.Enabled = true;
        }

        /// <summary>
        /// Changes to the font face, bold state and size each rebuild the selected caption's
        /// properties from the current controls.
        /// </summary>
        private void fontDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCaptionProperty();
        }
        private void boldFontCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            UpdateCaptionProperty();
        }
        private void fontSizeSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            UpdateCaptionProperty();
        }

        private void fontColorPanel_Click(object sender, EventArgs e)
        {
            // With no selected caption, clicking does nothing. Otherwise the picker opens on the
            // caption's TextBorderColor with alpha hidden, and a confirmed colour is written to
            // the clicked panel's BackColor before the caption is updated.
            if (SelectedCaption != null)
            {
                using (ColorPickerDialog dlg = new ColorPickerDialog())
                {
                    dlg.DrawAlpha = false;
                    dlg.Color = SelectedCaption.TextBorderColor;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        (sender as ColorPanel).BackColor = dlg.Color;
                        UpdateCaptionProperty();
                    }
                }
            }
        }

        private void fontColorButton_Click(object sender, EventArgs e)
        {
            if (SelectedCaption != null)
            {
                using (ColorPickerDialog dlg = new ColorPickerDialog())
                {
                    dlg.DrawAlpha = false;
                    // The picker opens on the caption's TextColor, and a confirmed colour is
                    // stored on the clicked FontColorButton before the caption is updated.
                    dlg.Color = SelectedCaption.TextColor;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        (sender as FontColorButton).Color = dlg.Color;
                        UpdateCaptionProperty();
                    }
                }
            }
        }

        /// <summary>
        /// The three alignment toggles act like radio buttons. For example, checking left while
        /// center is checked clears center and right. Unchecking the sender matches no branch, so
        /// all three can end up unchecked. UpdateCaptionProperty runs on every change either way.
        /// </summary>
        private void centerAlignToggleButton_ToggleStateChanged(object sender, System.EventArgs args)
        {
            if (sender == centerAlignToggleButton && centerAlignToggleButton.Checked)
            {
                leftAlignToggleButton.Checked = false;
                rightAlignToggleButton.Checked = false;
            }
            else if (sender == leftAlignToggleButton && leftAlignToggleButton.Checked)
            {
                centerAlignToggleButton.Checked = false;
                rightAlignToggleButton.Checked = false;
            }
            else if (sender == rightAlignToggleButton && rightAlignToggleButton.Checked)
            {
                centerAlignToggleButton.Checked = false;
                leftAlignToggleButton.Checked = false;
            }
            UpdateCaptionProperty();
        }
    }
}
