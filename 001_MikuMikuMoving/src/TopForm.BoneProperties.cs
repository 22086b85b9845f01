/*
 * Forwards edits made in the main window's ribbon and property panels to Controller, the object
 * that owns the scene, timeline and settings. Trackbars and spin editors are kept in sync in
 * pairs, usually at a scale of 100 to 1, and then one update call carries the new values on. Two
 * flags stop loops when one control's change sets its partner: SuspendUpdateProperty guards the
 * effect panel and the bone and accessory update helpers, and Updating guards the bone, camera and
 * accessory handlers. Related-model and related-bone drop-downs keep a dictionary from list
 * position to bone index, which the effect and camera property builders read. Closing, settings
 * and export dialogs are also run here, and their results are passed to Controller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Controls;
using MikuMikuMoving.Properties;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// メインウインドウ
    /// </summary>
    internal partial class TopForm : RibbonForm, IMessageFilter
    {

        /// <summary>
        /// カメラ関連モデルコンボボックスのSelectedIndexChangedイベントハンドラです。
        /// </summary>
        private void camRelatedModelDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list-to-bone map is emptied before anything else, so it never holds entries from
            // the model that was selected before.
            CameraRelatedBoneIndexToBoneIndex.Clear();
            // The bone list is filled only when the selected item is a known model entry.
            // Otherwise the else branch leaves the bone list empty with nothing selected.
            if (camRelatedModelDropDownList.SelectedItem != null &&
                RelatedModelButtonToModel.ContainsKey(camRelatedModelDropDownList.SelectedItem
                    as ImageComboBoxItem))
            {
                // Old bone names are removed so that list positions start again at 0 and match the
                // new map entries added below.
                camRelatedBoneDropDownList.Properties.Items.Clear();
                ModelObject modelobj =
                    Controller.GetModel(
                        RelatedModelButtonToModel[camRelatedModelDropDownList.SelectedItem as ImageComboBoxItem
                            ]);
                if (modelobj != null)
                {
                    for (int i = 0; i < modelobj.Bones.Length; i++)
                    {
                        // The key is the list count read before the Add below, which is the
                        // position the bone name is about to take. Because every bone is added,
                        // the map is the identity: for three bones it is 0→0, 1→1, 2→2.
                        CameraRelatedBoneIndexToBoneIndex.Add(
                            camRelatedBoneDropDownList.Properties.Items.Count, i);
                        camRelatedBoneDropDownList.Properties.Items.Add(modelobj.Bones[i].DisplayName);
                    }

                    // Selecting the first bone can raise the bone list's SelectedIndexChanged
                    // event, which runs ChangeCameraProperty with the new model and bone. A model
                    // with no bones leaves the list empty and unselected.
                    if (
                        camRelatedBoneDropDownList.Properties.Items.Count > 0)
                    {
                        camRelatedBoneDropDownList.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // The selection is set to -1 before the items are cleared, so a bone-change
                // handler that runs here sees "no bone" and not a stale index.
                camRelatedBoneDropDownList.SelectedIndex = -1;
                camRelatedBoneDropDownList.Properties.Items.Clear();
            }
        }

        /// <summary>
        /// カメラ関連ボーンコンボボックスのSelectedIndexChangedイベントハンドラです。
        /// </summary>
        private void camRelatedBoneDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any bone choice, including -1 when the list is reset, is passed on to
            // ChangeCameraProperty, which reads CameraRelatedBoneIndexToBoneIndex.
            ChangeCameraProperty();
        }

        /// <summary>
        /// エフェクト関連プロパティの変更を反映させます。
        /// </summary>
        private void ChangeEffectProperty()
        {
            // Nothing is sent while another handler is syncing controls (SuspendUpdateProperty),
            // or when the active object is not an effect. Because of this, callers must clear the
            // flag before they call this method.
            if (SuspendUpdateProperty || !(Controller.ActiveObject is EffectObject))
            {
                return;
            }

            EffectObject effobj = Controller.ActiveObject as EffectObject;
            // The visible, additive-blend and shadow check boxes and the scale and alpha editors
            // are packed into one new property record, together with the effect's UIParameters
            // list.
            EffectPropertyData propdata = new EffectPropertyData(-1, 0, effPropVisibleCheckBox.Checked,
                effPropAddBlendCheckBox.Checked, effPropShadowCheckBox.Checked,
                (float)effScaleSpinEditor.Value, (float)effAlphaSpinEditor.Value, effobj.UIParameters);

            // Each parameter value is copied by index from the effectPropData field into the new
            // record. effectPropData.parameters must therefore have at least as many entries as
            // propdata.parameters.
            for (int i = 0; i < propdata.parameters.Count; i++)
            {
                propdata.parameters[i].SetValue(effectPropData.parameters[i].GetValue());
            }
            // A negative bone selection means the effect is being detached from its related bone.
            // This branch always ends by storing a record with model and bone IDs of -1.
            if (effRelatedBoneDropDownList.SelectedIndex < 0)
            {
                EffectPropertyData oldEffectPropData =
                    (Controller.ActiveObject as EffectObject).propSequence.Propdata;
                // The previous relation is read from the active effect's stored property sequence.
                // Its model ID must be non-negative and point to an object with a loaded model
                // file before any pose is read from it.
                if (oldEffectPropData.relatedList[0].RelatedModelID >= 0 &&
                    Controller.ObjectList[oldEffectPropData.relatedList[0].RelatedModelID] != null &&
                    Controller.ObjectList[oldEffectPropData.relatedList[0].RelatedModelID].modelfile != null)
                {
                    // The bone's current position is read from the model file's frame list, using
                    // the stored bone ID as the index.
                    Vector3 pos =
                        Controller.ObjectList[oldEffectPropData.relatedList[0].RelatedModelID].modelfile.
                            FrameList[oldEffectPropData.relatedList[0].RelatedBoneID].Position;
                    // The bone's rotation matrix is turned into a quaternion, because
                    // AdjustBonePosition takes its rotation in that form.
                    Quaternion rot =
                        Quaternion.RotationMatrix(
                            Controller.ObjectList[oldEffectPropData.relatedList[0].RelatedModelID].modelfile.
                                FrameList[oldEffectPropData.relatedList[0].RelatedBoneID].RotationMatrix);
                    // The related bone's current position and rotation are passed to
                    // AdjustBonePosition for the active effect, with 0 for both of the next two
                    // arguments. This happens before the relation is cleared below.
                    Controller.AdjustBonePosition(Controller.ActiveObject.ID, 0, 0, pos, rot);
                }
                // Model and bone IDs of -1 mark the record as having no related bone. Both are set
                // together so the pair stays consistent.
                propdata.relatedList[0].RelatedModelID = -1;
                propdata.relatedList[0].RelatedBoneID = -1;
                Controller.SetActiveProperty(propdata);
                return;
            }
            // When the selected model item is not a key of RelatedModelButtonToModel, no record is
            // sent at all.
            if (
                RelatedModelButtonToModel.ContainsKey(effRelatedModelDropDownList.SelectedItem as ImageComboBoxItem)
                )
            {
                ModelObject modelObj =
                    Controller.GetModel(
                        RelatedModelButtonToModel[effRelatedModelDropDownList.SelectedItem as ImageComboBoxItem]);
                if (modelObj != null)
                {
                    // The stored model ID comes from the model object, not from the list position.
                    // The bone ID is looked up through EffectRelatedBoneIndexToBoneIndex, so the
                    // bone list must have been filled for this same model.
                    propdata.relatedList[0].RelatedModelID = modelObj.ID;
                    propdata.relatedList[0].RelatedBoneID = EffectRelatedBoneIndexToBoneIndex[effRelatedBoneDropDownList.SelectedIndex];
                    Controller.SetActiveProperty(propdata);
                }
                else
                {
                    // If the map entry no longer resolves to a model, the relation is cleared with
                    // -1 and -1, the same as in the detach branch, but no pose is adjusted.
                    propdata.relatedList[0].RelatedModelID = -1;
                    propdata.relatedList[0].RelatedBoneID = -1;
                    Controller.SetActiveProperty(propdata);
                }
            }
        }

        /// <summary>
        /// エフェクト関連モデルコンボボックスのSelectedIndexChangedイベントハンドラです。
        /// </summary>
        private void effRelatedModelDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This follows the same steps as the camera model handler above, but fills
            // EffectRelatedBoneIndexToBoneIndex and the effect bone list.
            EffectRelatedBoneIndexToBoneIndex.Clear();
            if (effRelatedModelDropDownList.SelectedItem != null &&
                RelatedModelButtonToModel.ContainsKey(effRelatedModelDropDownList.SelectedItem
                    as ImageComboBoxItem))
            {
                effRelatedBoneDropDownList.Properties.Items.Clear();
                ModelObject modelobj =
                    Controller.GetModel(
                        RelatedModelButtonToModel[effRelatedModelDropDownList.SelectedItem as ImageComboBoxItem
                            ]);
                if (modelobj != null)
                {
                    for (int i = 0; i < modelobj.Bones.Length; i++)
                    {
                        // This records list position → bone index before the name is added. The
                        // result is an identity map over all of the model's bones.
                        EffectRelatedBoneIndexToBoneIndex.Add(
                            effRelatedBoneDropDownList.Properties.Items.Count, i);
                        effRelatedBoneDropDownList.Properties.Items.Add(modelobj.Bones[i].DisplayName);
                    }

                    if (
                        effRelatedBoneDropDownList.Properties.Items.Count > 0)
                    {
                        effRelatedBoneDropDownList.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // The selection is set to -1 before clearing. If this raises the bone handler,
                // ChangeEffectProperty sees a negative index and takes its detach branch.
                effRelatedBoneDropDownList.SelectedIndex = -1;
                effRelatedBoneDropDownList.Properties.Items.Clear();
            }
        }

        /// <summary>
        /// エフェクト関連ボーンコンボボックスのSelectedIndexChangedイベントハンドラです。
        /// </summary>
        private void effRelatedBoneDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A bone choice always goes through ChangeEffectProperty, which decides between
            // attaching and detaching from the selected index.
            ChangeEffectProperty();
        }

        /// <summary>
        /// エフェクトプロパティチェックボックスのToggleStateChangedイベントハンドラです。
        /// </summary>
        private void effPropCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            ChangeEffectProperty();
        }

        /// <summary>
        /// エフェクト関連拡大率トラックバーのValueChangedイベントハンドラです。
        /// </summary>
        private void effPropScaleTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // SuspendUpdateProperty is set while the spin editor is written, so that the editor's
            // own ValueChanged handler returns early and does not send a second update.
            if (!SuspendUpdateProperty)
            {
                SuspendUpdateProperty = true;
                // The trackbar holds hundredths: a trackbar value of 150 becomes 1.50 in the scale
                // editor. The value passes through GetSpinEditorValue before it is assigned.
                effScaleSpinEditor.Value = GetSpinEditorValue(effScaleSpinEditor,
                    (decimal)(effPropScaleTrackBar.Value / 100d));
                // The flag must be cleared before ChangeEffectProperty runs, because that method
                // returns at once while the flag is set. The result is one update for each user
                // change.
                SuspendUpdateProperty = false;
                ChangeEffectProperty();
            }
        }

        /// <summary>
        /// エフェクト関連透過トラックバーのValueChangedイベントハンドラです。
        /// </summary>
        private void effPropAlphaTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The alpha trackbar uses the same hundredths scale and flag steps as the scale
            // trackbar: a value of 75 becomes 0.75.
            if (!SuspendUpdateProperty)
            {
                SuspendUpdateProperty = true;
                effAlphaSpinEditor.Value =
                    GetSpinEditorValue(effAlphaSpinEditor, (decimal)(effPropAlphaTrackBar.Value / 100d));
                SuspendUpdateProperty = false;
                ChangeEffectProperty();
            }
        }

        /// <summary>
        /// エフェクト関連拡大率スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void effScaleSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!SuspendUpdateProperty)
            {
                SuspendUpdateProperty = true;
                // The decimal value times 100 is cut down to an int by the cast, with no rounding.
                // For example, 1.239 becomes 123, and -0.015 becomes -1.
                effPropScaleTrackBar.Value = (int)(effScaleSpinEditor.Value * 100);
                SuspendUpdateProperty = false;
                ChangeEffectProperty();
            }
        }

        /// <summary>
        /// エフェクト関連透過スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void effAlphaSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // The editor-to-trackbar direction mirrors the trackbar handler: the flag stops the
            // trackbar's handler from running again, and it is cleared before the single
            // ChangeEffectProperty call.
            if (!SuspendUpdateProperty)
            {
                SuspendUpdateProperty = true;
                effPropAlphaTrackBar.Value = (int)(effAlphaSpinEditor.Value * 100);
                SuspendUpdateProperty = false;
                ChangeEffectProperty();
            }
        }

        #region Load/Close

        /// <summary>
        /// フォームのDragEnterイベントハンドラです。
        /// </summary>
        private void TopForm_DragEnter(object sender, DragEventArgs e)
        {
            // All drag-and-drop handling is delegated to Controller, and the form is passed in as
            // the owner.
            Controller.TopForm_DragEnter(this, e);
        }

        /// <summary>
        /// フォームのDragDropイベントハンドラです。
        /// </summary>
        private void TopForm_DragDrop(object sender, DragEventArgs e)
        {
            Controller.TopForm_DragDrop(this, e);
        }

        /// <summary>
        /// フォームのDragOverイベントハンドラです。
        /// </summary>
        private void TopForm_DragOver(object sender, DragEventArgs e)
        {
            Controller.TopForm_DragOver(this, e);
        }

        /// <summary>
        /// フォームのDragLeaveイベントハンドラです。
        /// </summary>
        private void TopForm_DragLeave(object sender, EventArgs e)
        {
            Controller.TopForm_DragLeave(this, e);
        }

        /// <summary>
        /// フォームのFormClosingイベントハンドラです。
        /// </summary>
        private void TopForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult res;
            // Controller.Changed chooses between two prompts: Yes/No/Cancel when there is unsaved
            // work, and OK/Cancel when there is none.
            if (Controller.Changed)
            {
                res = MessageBox.Show(this, Resources.NotSavedApplicationExitMessage,
                    Resources.ApplicationExitCaption,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Warning);
                switch (res)
                {
                    // Yes runs Save As. Settings are saved and the window closes only when Save As
                    // returns OK. Any other result, such as the save dialog being cancelled, keeps
                    // the window open.
                    case DialogResult.Yes:
                        res = Controller.SaveAs(this);
                        if (res == DialogResult.OK)
                        {
                            SaveSettings();
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        break;
                    // No closes the window without saving the scene, but the application settings
                    // are still saved.
                    case DialogResult.No:
                        SaveSettings();
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    // Any result other than the three handled buttons keeps the window open.
                    default:
                        e.Cancel = true;
                        break;
                }
            }
            else
            {
                // With nothing unsaved, the user only confirms the exit. OK saves settings and
                // lets the form close.
                res = MessageBox.Show(this, Resources.ApplicationExitMessage, Resources.ApplicationExitCaption,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question);
                switch (res)
                {
                    case DialogResult.OK:
                        SaveSettings();
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    // Any result other than OK, including Cancel, sets e.Cancel so the form stays
                    // open.
                    default:
                        e.Cancel = true;
                        break;
                }
            }
        }
        #endregion

        #region Configページ
        /// <summary>
        /// 設定バーボタンのItemClickイベントハンドラです。
        /// </summary>
        private void settingsBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The dialog is built from the current Controller.settings and is disposed when the
            // using block ends.
            using (SettingsDialog dlg = new SettingsDialog(Controller.settings))
            {
                // Anisotropic filtering can only be changed when the render panel supports it.
                // Otherwise the box is also unchecked, so the dialog cannot return it as enabled.
                dlg.anisotropicCheckBox.Enabled = Controller.RenderPanel.CanAnisotropic;
                if (!Controller.RenderPanel.CanAnisotropic)
                {
                    dlg.anisotropicCheckBox.Checked = false;
                }
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    bool update = false;
                    double fpsRate = 1;
                    // The key-frame rate is compared while Controller.settings still holds the old
                    // value. After UpdateSettings that comparison would no longer be possible.
                    if (Controller.settings.KeyFramePerSec != dlg.Settings.KeyFramePerSec)
                    {
                        update = true;
                        // The ratio is new rate over old rate. For example, a change from 30 to 60
                        // gives 2, so every key frame is later moved to twice its frame number.
                        fpsRate = dlg.Settings.KeyFramePerSec / Controller.settings.KeyFramePerSec;
                        MessageBox.Show(this, Resources.KeyFPSChangedMessage, Resources.ComfirmCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                    // The new settings are applied first. The timeline is rescaled afterwards,
                    // using the ratio saved above.
                    Controller.UpdateSettings(dlg.Settings, true);

                    if (update)
                    {
                        // The timeline from frame 0 to the last frame is multiplied by the rate,
                        // so every existing key frame is moved.
                        long last = Controller.LastFrame;
                        Controller.MultiplyTimeline(0, last, (float)fpsRate);
                    }
                    // The skin and screen FPS from the dialog are applied last, after the settings
                    // have been stored.
                    UpdateTheme(dlg.Settings.SkinName);
                    OnFpsChanged(dlg.Settings.screenFPS);
                }
                else
                {
                    // On cancel, the skin is applied again from dlg.Settings when the skin on
                    // screen differs from the stored one.
                    if (UserLookAndFeel.Default.SkinName != Controller.settings.SkinName)
                    {
                        UpdateTheme(dlg.Settings.SkinName);
                    }
                }
            }
        }

        /// <summary>
        /// A skin name is accepted only when it is at least 5 characters long and its last four
        /// characters are "Skin". For example, "Dark Skin" is kept, while "Skin" or an empty name
        /// is replaced by the default. The chosen name is written both to the settings and to the
        /// global look-and-feel.
        /// </summary>
        private void UpdateTheme(string name)
        {
            //未設定だった場合無効にする
            if (string.IsNullOrEmpty(name) || name.Length < 5 || (
                name.Substring(name.Length - 4) != "Skin"))
            {
                name = "Visual Studio 2013 Light Skin";
            }
            // The name is stored in the settings as well as applied, so a replaced name is also
            // the one that gets saved.
            Controller.settings.SkinName = name;
            UserLookAndFeel.Default.SkinName = name;
        }
        #endregion
        #region Editページ

        /// <summary>
        /// ポーズ出力ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void exportPoseButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The pose export dialog gets the Controller itself and does its own work. Its result
            // is not checked here.
            using (ExportPoseDialog exportDlg = new ExportPoseDialog(Controller))
            {
                exportDlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// フォームのSizeChangedイベントハンドラです。
        /// </summary>
        private void TopForm_SizeChanged(object sender, EventArgs e)
        {
            // Size and location are recorded only in the Normal window state, so maximizing or
            // minimizing never overwrites the last normal bounds.
            if (WindowState == FormWindowState.Normal)
            {
                oldWindowSize = Size;
                oldLocation = Location;
            }
        }

        /// <summary>
        /// 未登録選択ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void selectUnregistedButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SelectUnregistedBone();
        }

        /// <summary>
        /// 編集する列の情報を取得します。
        /// </summary>
        internal EditColumnType GetEditColumnType()
        {
            // Starting from None, a flag is added for each checked column box. Bone and property
            // checked gives Bone | Property, and all unchecked gives None.
            EditColumnType type = EditColumnType.None;

            if (boneColumnCheckBoxElement.Checked)
            {
                type |= EditColumnType.Bone;
            }

            if (morphColumnCheckBoxElement.Checked)
            {
                type |= EditColumnType.Morph;
            }

            if (propColumnCheckBoxElement.Checked)
            {
                type |= EditColumnType.Property;
            }

            return type;
        }

        /// <summary>
        /// 編集列についてのイベントハンドラーです。
        /// </summary>
        private void editColumnTypeChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            // After each toggle the whole flag set is rebuilt from the three boxes and stored on
            // Controller.
            Controller.EditColumnType = GetEditColumnType();
        }

        /// <summary>
        /// 列挿入ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void insertColumnButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.InsertColumn();
        }

        /// <summary>
        /// 列削除ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void removeColumnButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.RemoveColumn();
        }

        /// <summary>
        /// 範囲選択ボタンのClickイベントハンドラです。
        /// </summary>
        private void rangeSelectButton_Click(object sender, EventArgs e)
        {
            long start, end;
            // The two spin values are put in order before selecting. Start 50 and end 10 select 10
            // to 50. Equal values take the else branch and give the same single frame.
            if (startRangeSpinEditor.Value < endRangeSpinEditor.Value)
            {
                start = (long)startRangeSpinEditor.Value;
                end = (long)endRangeSpinEditor.Value;
            }
            else
            {
                end = (long)startRangeSpinEditor.Value;
                start = (long)endRangeSpinEditor.Value;
            }
            Controller.RangeSelect(start, end);
        }

        /// <summary>
        /// 全キーフレーム選択ボタンのClickイベントハンドラです。
        /// </summary>
        private void selectAllRowKeyframesButton_Click(object sender, EventArgs e)
        {
            // A range from 0 to long.MaxValue covers every frame number on the timeline.
            Controller.RangeSelect(0, long.MaxValue);
        }

        /// <summary>
        /// 列全選択ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void selectColumnButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SelectColumn();
        }

        /// <summary>
        /// タイトルバーボタンのItemClickイベントハンドラです。
        /// </summary>
        private void selectAllTitleButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SelectAllTitles();
        }

        /// <summary>
        /// 物理ボーンのみを選択ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void selectPhysicsBoneBarButtonItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SelectPhysicsBoneTitles();
        }
        
        /// <summary>
        /// キャラクタープロパティ登録ボタンのClickイベントハンドラです。
        /// </summary>
        private void charPropRegistButton_Click(object sender, EventArgs e)
        {
            Controller.RegistCharacterPropertyFrame();
        }
        #endregion

        #region Adjustページ
        /// <summary>
        /// 中心バイアスボタンのItemClickイベントハンドラです。
        /// </summary>
        private void centerBiasButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The center bias dialog opens only for a Character. For other objects, or when no
            // object is active, the click does nothing.
            if (Controller.ActiveObject != null && Controller.ActiveObject is Character)
            {
                using (CenterBiasDialog centerBiasDlg = new CenterBiasDialog(Controller, Controller.ActiveObject))
                {
                    if (centerBiasDlg.ShowDialog(this) == DialogResult.OK)
                    {
                        // The position and rotation from the dialog are passed to CenterBias only
                        // when the user presses OK.
                        Controller.CenterBias(centerBiasDlg.position, centerBiasDlg.rotation);
                    }
                }
            }
        }

        /// <summary>
        /// 角度調整ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void adjustAngleButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (MultiplyPositionAngleDialog dlg = new MultiplyPositionAngleDialog())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog's position, axis and morph spin values are passed to
                    // MultiplyPositionAngle as read, without the degree-to-radian step used by the
                    // property panels.
                    Controller.MultiplyPositionAngle(
                        new Vector3((float)dlg.posXSpinEditor.Value, (float)dlg.posYSpinEditor.Value,
                            (float)dlg.posZSpinEditor.Value),
                        new Vector3((float)dlg.axisXSpinEditor.Value, (float)dlg.axisYSpinEditor.Value,
                            (float)dlg.axisZSpinEditor.Value),
                        (float)dlg.morphSpinEditor.Value);
                }
            }
        }

        /// <summary>
        /// 逆順貼付ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void reversalPasteButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.ReversalPaste();
        }

        /// <summary>
        /// タイムライン変更ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void multiplyTimelineButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (MultiplyTimelineDialog dlg = new MultiplyTimelineDialog(Controller.LastFrame))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Start and end frames are cast to long and the factor to float. The dialog
                    // starts from Controller.LastFrame.
                    Controller.MultiplyActiveTimeline((long)dlg.startSpinEditor.Value,
                        (long)dlg.endSpinEditor.Value, (float)dlg.timelineSpinEditor.Value);
                }
            }
        }

        /// <summary>
        /// 描画順ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void renderingOrderButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The dialog is given the render panel's model list, and its modellist result is
            // passed to OrderRenderingObject.
            using (RenderingOrderDialog dlg = new RenderingOrderDialog(Controller.RenderPanel.modellist))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    List<int> list = dlg.modellist;
                    Controller.OrderRenderingObject(list);
                }
            }
        }

        /// <summary>
        /// 拡張親順ボタンのItemClickイベントハンドラです。
        /// </summary>
        private void exParentOrderButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // This works the same way as the rendering order dialog, but uses exmodellist and
            // OrderExParentObject.
            using (ExParentOrderDialog dlg = new ExParentOrderDialog(Controller.RenderPanel.exmodellist))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    List<int> list = dlg.modellist;
                    Controller.OrderExParentObject(list);
                }
            }
        }
        #endregion

        #region Modelページ

        /// <summary>
        /// ボーン関連プロパティの変更を反映させます。
        /// </summary>
        private void UpdateBoneProperties()
        {
            // This helper checks only SuspendUpdateProperty, not Updating. Because of that, it
            // still runs when the trackbar and editor handlers call it while Updating is set.
            if (SuspendUpdateProperty)
            {
                return;
            }

            // Position is sent as entered. Each angle is converted from degrees to radians, so 90
            // becomes π/2, about 1.5708.
            Controller.UpdateBoneProperties(
                new Vector3((float)modelPropPosXSpinEditor.Value,
                    (float)modelPropPosYSpinEditor.Value,
                    (float)modelPropPosZSpinEditor.Value),
                new Vector3((float)((double)modelPropAngleXSpinEditor.Value * Math.PI / 180),
                    (float)((double)modelPropAngleYSpinEditor.Value * Math.PI / 180),
                    (float)((double)modelPropAngleZSpinEditor.Value * Math.PI / 180)));
        }

        /// <summary>
        /// B-Splineチェックボックスのステートが変わった時のイベントハンドラーです。
        /// </summary>
        private void bSplineCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            // Updating stops this handler from running again while a change is being applied, so
            // UpdateBoneSplineProperties is called once for each toggle.
            if (Updating)
            {
                return;
            }
            Updating = true;
            CheckType chk;
            // A checked box gives On and an unchecked box gives Off.
            if (bSplineCheckBox.Checked)
            {
                chk = CheckType.On;
            }
            else if (!bSplineCheckBox.Checked)
            {
                chk = CheckType.Off;
            }
            else
            {
                chk = CheckType.NoSelected;
            }
            // The chosen state is applied through the controller, and the flag is then cleared for
            // later events.
            Controller.UpdateBoneSplineProperties(chk);
            Updating = false;
        }

        /// <summary>
        /// 物理汎用チェックボックスのステートが変わった時のイベントハンドラーです。
        /// </summary>
        private void bonePhysicsCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            CheckType chk;
            if (bonePhysicsCheckBox.Checked)
            {
                chk = CheckType.On;
            }
            else if (!bonePhysicsCheckBox.Checked)
            {
                chk = CheckType.Off;
            }
            else
            {
                chk = CheckType.NoSelected;
            }

            Controller.UpdateBonePhysicsProperties(chk);
            // The active sequence page is refreshed after the physics state changes.
            ActiveSequencePage.Refresh();
            Updating = false;
        }

        /// <summary>
        /// 位置Xトラックバーの値が変わった時のイベントハンドラーです。
        /// </summary>
        private void modelPropPosXTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Updating must already be false. Setting it to true then makes the spin editor's
            // ValueChanged handler, raised by the assignment below, return early.
            if (Updating)
            {
                return;
            }
            Updating = true;
            // The trackbar holds hundredths, so 250 becomes 2.50 in the editor. The value goes
            // through GetSpinEditorValue before it is assigned.
            modelPropPosXSpinEditor.Value =
                GetSpinEditorValue(modelPropPosXSpinEditor, (decimal)modelPropPosXTrackBar.Value / 100);
            // One update is sent with all six editor values, not just the axis that changed.
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置Yトラックバーの値が変わった時のイベントハンドラーです。
        /// </summary>
        private void modelPropPosYTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropPosYSpinEditor.Value =
                GetSpinEditorValue(modelPropPosYSpinEditor, (decimal)modelPropPosYTrackBar.Value / 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置Zトラックバーの値が変わった時のイベントハンドラーです。
        /// </summary>
        private void modelPropPosZTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropPosZSpinEditor.Value =
                GetSpinEditorValue(modelPropPosZSpinEditor, (decimal)modelPropPosZTrackBar.Value / 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 回転Xトラックバーの値が変わった時のイベントハンドラーです。
        /// </summary>
        private void modelPropAngleXTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // Angle trackbars use the same hundredths scale: 4500 gives 45.00 degrees, which
            // UpdateBoneProperties sends as about 0.7854 radians.
            modelPropAngleXSpinEditor.Value =
                GetSpinEditorValue(modelPropAngleXSpinEditor, (decimal)modelPropAngleXTrackBar.Value / 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 回転Yトラックバーの値が変わった時のイベントハンドラーです。
        /// </summary>
        private void modelPropAngleYTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropAngleYSpinEditor.Value =
                GetSpinEditorValue(modelPropAngleYSpinEditor, (decimal)modelPropAngleYTrackBar.Value / 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 回転Zトラックバーの値が変わった時のイベントハンドラーです。
        /// </summary>
        private void modelPropAngleZTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropAngleZSpinEditor.Value =
                GetSpinEditorValue(modelPropAngleZSpinEditor, (decimal)modelPropAngleZTrackBar.Value / 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置XスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void modelPropPosXSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // The editor-to-trackbar direction multiplies by 100 and cuts off the fraction, so
            // 1.239 becomes 123. The trackbar's own handler returns early because Updating is set.
            modelPropPosXTrackBar.Value = (int)(modelPropPosXSpinEditor.Value * 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置YスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void modelPropPosYSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropPosYTrackBar.Value = (int)(modelPropPosYSpinEditor.Value * 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置ZスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void modelPropPosZSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropPosZTrackBar.Value = (int)(modelPropPosZSpinEditor.Value * 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度XスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void modelPropAngleXSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // An angle of 30.5 degrees puts 3050 on the trackbar. UpdateBoneProperties still reads
            // the exact editor value.
            modelPropAngleXTrackBar.Value = (int)(modelPropAngleXSpinEditor.Value * 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度YスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void modelPropAngleYSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropAngleYTrackBar.Value = (int)(modelPropAngleYSpinEditor.Value * 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度ZスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void modelPropAngleZSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropAngleZTrackBar.Value = (int)(modelPropAngleZSpinEditor.Value * 100);
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置XゼロボタンのClickイベントハンドラです。
        /// </summary>
        private void xPosZeroButton_Click(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            // Both controls are set to zero while Updating is set, so their handlers do nothing
            // and the reset sends a single update.
            Updating = true;
            modelPropPosXSpinEditor.Value = GetSpinEditorValue(modelPropPosXSpinEditor, 0);
            // The trackbar is zeroed directly. The editor's zero goes through GetSpinEditorValue.
            modelPropPosXTrackBar.Value = 0;
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置YゼロボタンのClickイベントハンドラです。
        /// </summary>
        private void yPosZeroButton_Click(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropPosYSpinEditor.Value = GetSpinEditorValue(modelPropPosYSpinEditor, 0);
            modelPropPosYTrackBar.Value = 0;
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置ZゼロボタンのClickイベントハンドラです。
        /// </summary>
        private void zPosZeroButton_Click(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropPosZSpinEditor.Value = GetSpinEditorValue(modelPropPosZSpinEditor, 0);
            modelPropPosZTrackBar.Value = 0;
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度XゼロボタンのClickイベントハンドラです。
        /// </summary>
        private void xAngZeroButton_Click(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropAngleXSpinEditor.Value = GetSpinEditorValue(modelPropAngleXSpinEditor, 0);
            modelPropAngleXTrackBar.Value = 0;
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度YゼロボタンのClickイベントハンドラです。
        /// </summary>
        private void yAngZeroButton_Click(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropAngleYSpinEditor.Value = GetSpinEditorValue(modelPropAngleYSpinEditor, 0);
            modelPropAngleYTrackBar.Value = 0;
            UpdateBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度ZゼロボタンのClickイベントハンドラです。
        /// </summary>
        private void zAngZeroButton_Click(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            modelPropAngleZSpinEditor.Value = GetSpinEditorValue(modelPropAngleZSpinEditor, 0);
            modelPropAngleZTrackBar.Value = 0;
            UpdateBoneProperties();
            Updating = false;
        }
        #endregion

        #region Cameraページ

        /// <summary>
        /// カメラ関連プロパティの変更を反映させます。
        /// </summary>
        private void UpdateCameraProperties()
        {
            // All camera values are read from the editors on every call, with no
            // SuspendUpdateProperty check. Angles and field of view are converted from degrees to
            // radians, so a field of view of 30 becomes π/6, about 0.5236. Distance and position
            // are sent unchanged, together with the spline box.
            Controller.UpdateCameraProperties(
                new Vector3((float)camXPosSpinEditor.Value, (float)camYPosSpinEditor.Value,
                    (float)camZPosSpinEditor.Value),
                new Vector3((float)((double)camXAngleSpinEditor.Value * Math.PI / 180),
                    (float)((double)camYAngleSpinEditor.Value * Math.PI / 180),
                    (float)((double)camZAngleSpinEditor.Value * Math.PI / 180)),
                (float)camDistSpinEditor.Value, (float)(Math.PI * (double)camPropFovSpinEditor.Value / 180),
                camSplineCheckBox.Checked);
        }

        /// <summary>
        /// 位置XスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camXPosSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // Each camera editor sends the full camera state. Updating stops a handler from
            // running again while one update is in progress.
            if (Updating)
            {
                return;
            }
            Updating = true;
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置YスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camYPosSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置ZスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camZPosSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度XスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camXAngleSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度YスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camYAngleSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度ZスピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camZAngleSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 距離スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camDistSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 視野角トラックバーの値が変わった時のイベントハンドラーです。
        /// </summary>
        private void camPropFovTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }

            Updating = true;
            // The field-of-view trackbar maps 1 to 1 onto the editor, unlike the hundredths scale
            // of the bone controls.
            camPropFovSpinEditor.Value = GetSpinEditorValue(camPropFovSpinEditor, camPropFovTrackBar.Value);
            UpdateCameraProperties();
            Updating = false;
        }

        /// <summary>
        /// 視野角スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void camPropFovSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // The editor value is cut to an int for the trackbar, so 45.7 shows as 45. The camera
            // still gets the exact editor value.
            camPropFovTrackBar.Value = (int)camPropFovSpinEditor.Value;
            UpdateCameraProperties();
            Updating = false;
        }

        #endregion

        #region アクセサリページ

        /// <summary>
        /// アクセサリ用のプロパティの変更を反映させます。
        /// </summary>
        private void UpdateAccessoryBoneProperties()
        {
            // Like UpdateBoneProperties, this helper checks only SuspendUpdateProperty, and it
            // sends accessory values to the same Controller.UpdateBoneProperties.
            if (SuspendUpdateProperty)
            {
                return;
            }

            // The accessory angles are converted from degrees to radians in the same way: 180
            // becomes π.
            Controller.UpdateBoneProperties(
                new Vector3((float)accPosXSpinEditor.Value,
                    (float)accPosYSpinEditor.Value,
                    (float)accPosZSpinEditor.Value),
                new Vector3((float)((double)accAngleXSpinEditor.Value * Math.PI / 180),
                    (float)((double)accAngleYSpinEditor.Value * Math.PI / 180),
                    (float)((double)accAngleZSpinEditor.Value * Math.PI / 180)));
        }

        /// <summary>
        /// B-Spline(ア)チェックボックスのステートが変わった時のイベントハンドラーです。
        /// </summary>
        private void bsplineAccCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // This maps the accessory spline box to On or Off and calls the same
            // UpdateBoneSplineProperties as the bone page.
            CheckType chk;
            if (bsplineAccCheckBox.Checked)
            {
                chk = CheckType.On;
            }
            else if (!bsplineAccCheckBox.Checked)
            {
                chk = CheckType.Off;
            }
            else
            {
                chk = CheckType.NoSelected;
            }

            Controller.UpdateBoneSplineProperties(chk);
            Updating = false;
        }

        /// <summary>
        /// 位置X(ア)スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void accPosXSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // The accessory trackbar is set to the editor value times 100, with the fraction cut
            // off: 0.456 gives 45. Then all accessory values are sent once.
            accPosXTrackBar.Value = (int)(accPosXSpinEditor.Value * 100);
            UpdateAccessoryBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置Y(ア)スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void accPosYSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            accPosYTrackBar.Value = (int)(accPosYSpinEditor.Value * 100);
            UpdateAccessoryBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 位置Z(ア)スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void accPosZSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            accPosZTrackBar.Value = (int)(accPosZSpinEditor.Value * 100);
            UpdateAccessoryBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度X(ア)スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void accAngleXSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // Accessory angles follow the same scale: 12.34 degrees puts 1234 on the trackbar.
            accAngleXTrackBar.Value = (int)(accAngleXSpinEditor.Value * 100);
            UpdateAccessoryBoneProperties();
            Updating = false;
        }

        /// <summary>
        /// 角度Y(ア)スピンエディタのValueChangedイベントハンドラです。
        /// </summary>
        private void accAngleYSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (Updating)
            {
                return;
            }
            Updating = true;
            // The Y angle handler uses the same steps: 90 degrees gives a trackbar value of 9000,
            // and the update sends about 1.5708 radians.
            accAngleYTrackBar.Value = (int)(accAngleYSpinEditor.Value * 100);
            UpdateAccessoryBoneProperties();
            Updating = false;
        }


        #endregion
    }
}
