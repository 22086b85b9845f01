/*
 * Event handlers for the main form's property panels: character (model), morph, accessory, light
 * and camera. Most handlers read the panel's controls and pass a complete property object to
 * Controller.SetActiveProperty. The light panel instead clones Controller.Light, edits it and sets
 * it back. Each trackbar is paired with a spin editor and holds the spin value in hundredths (0.35
 * ↔ 35); the dynamic field-of-view pair uses the same units on both sides. The
 * SuspendUpdateProperty and Updating flags are set while one control of a pair writes the other,
 * so the echoed change does not feed back. For a character's relations, relatedlist holds the
 * working list and originalrlist holds a snapshot while the relation dialog is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SlimDX;
using System.IO.Compression;

namespace MikuMikuMoving
{
    /// <summary>
    /// 通常画面
    /// </summary>
    partial class TopForm : IMessageFilter
    {
        #region モデルタブ イベント

        /// <summary>
        /// エッジの太さ変更
        /// </summary>
        private void edgeWidthSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // When the flag is already set, this change was written by code rather than by the
            // user, so nothing is pushed.
            if (SuspendUpdateProperty == false)
            {
                // The flag stays set while the trackbar is written, so any handler reacting to
                // that change sees it and does not write back.
                SuspendUpdateProperty = true;
                // The trackbar works in hundredths and the cast truncates, so a width of 1.257
                // becomes 125.
                this.modelEdgeWidthTrackBar.Value = (int)(this.edgeWidthSpinEditor.Value * 100);
                SuspendUpdateProperty = false;
                // This runs only after the flag is cleared, because ChangeCharacterProperty does
                // nothing while SuspendUpdateProperty is true.
                ChangeCharacterProperty();
            }
        }

        /// <summary>
        /// エッジカラー
        /// </summary>
        private void edgeColorPanel_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog whether it is confirmed or cancelled.
            using (ColorPickerDialog dlg = new ColorPickerDialog())
            {
                // Alpha is hidden because ChangeCharacterProperty always builds the edge colour
                // with alpha 1.0 and reads only R, G and B from this panel.
                dlg.DrawAlpha = false;
                dlg.Color = this.modelEdgeColorPanel.BackColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The panel's back colour is the only store of the edge colour, and
                    // ChangeCharacterProperty reads it from there.
                    this.modelEdgeColorPanel.BackColor = dlg.Color;
                    ChangeCharacterProperty();
                }
            }
        }

        /// <summary>
        /// モデルのスケール
        /// </summary>
        private void modelScaleSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            ChangeCharacterProperty();
        }

        /// <summary>
        /// IK切り替え
        /// </summary>
        void checkbox_ToggleStateChanged(object sender, EventArgs args)
        {
            // A checkbox's position in ikcheckboxlist is the IK index, the same order
            // ChangeCharacterProperty uses to fill its flag array. A sender not found in the list
            // gives -1 and skips the toggle.
            int index = ikcheckboxlist.FindIndex(box => box == sender);
            if (index >= 0)
            {
                Controller.ChangeIKEnable(index);
            }
            // The full property is rebuilt from every checkbox, and then the bone controls are
            // refreshed to reflect the new IK state.
            ChangeCharacterProperty();
            Controller.RenderPanel.UpdateBoneControl();
        }

        /// <summary>
        /// 関連付け先から設定
        /// </summary>
        private void modelRelatedButton_Click(object sender, EventArgs e)
        {
            if (Controller.ActiveObject != null && Controller.ActiveObject is Character)
            {
                // The working list is reloaded from the character's stored property data, so the
                // dialog always starts from the saved relations and not from any earlier unsaved
                // edits.
                this.relatedlist.Clear();
                for (int i = 0; i < (Controller.ActiveObject as Character).propSequence.Propdata.relatedList.Length; i++)
                {
                    relatedlist.Add((Controller.ActiveObject as Character).propSequence.Propdata.relatedList[i]);
                }
                EditModelRelatedDialog dlg = new EditModelRelatedDialog(Controller, Controller.ActiveObject as Character);

                // While the dialog is open, dlg_UpdateRelated pushes each change as a live
                // preview. That handler reads originalrlist, so the snapshot must be filled before
                // the dialog is shown.
                dlg.UpdateRelated += dlg_UpdateRelated;
                // Each snapshot entry is built with new RelatedData from the four fields of the
                // current entry, and it is later compared with the dialog's result.
                originalrlist.Clear();
                for (int i = 0; i < relatedlist.Count; i++)
                {
                    this.originalrlist.Add(new RelatedData(this.relatedlist[i].ExternalParentKey, this.relatedlist[i].RelatedModelID, this.relatedlist[i].RelatedBoneID, this.relatedlist[i].Interpol));
                }
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    for (int i = 0; i < dlg.result.Count; i++)
                    {
                        // This case covers an entry that had a related model in the snapshot (ID ≥
                        // 0), now has none (ID < 0), and differs from the snapshot. The check runs
                        // only when a snapshot exists, and it indexes the snapshot with the same i
                        // as the result.
                        if (this.originalrlist.Count > 0 && dlg.result[i] != originalrlist[i] && dlg.result[i].RelatedModelID<0 && originalrlist[i].RelatedModelID>=0)
                        {
                            // The former related model must still be in the object list and still
                            // have a loaded model file before its bones are read.
                            if (Controller.ObjectList[originalrlist[i].RelatedModelID] != null && Controller.ObjectList[originalrlist[i].RelatedModelID].modelfile != null)
                            {
                                // RelatedList[i].Index is a frame index in the active model. It is
                                // checked against the former related model's frame count before
                                // the rotation lookup that follows.
                                if (Controller.ActiveObject.modelfile.RelatedList[i].Index < Controller.ObjectList[originalrlist[i].RelatedModelID].modelfile.FrameList.Length)
                                {
                                    if (originalrlist[i].RelatedBoneID >= 0 && originalrlist[i].RelatedBoneID < Controller.ObjectList[originalrlist[i].RelatedModelID].modelfile.FrameList.Length)
                                    {
                                        // The position comes from the active model's own frame,
                                        // and the rotation is converted from the former related
                                        // bone's rotation matrix.
                                        Vector3 pos = Controller.ActiveObject.modelfile.FrameList[Controller.ActiveObject.modelfile.RelatedList[i].Index].Position;
                                        Quaternion rot = SlimDX.Quaternion.RotationMatrix(Controller.ObjectList[originalrlist[i].RelatedModelID].modelfile.FrameList[originalrlist[i].RelatedBoneID].RotationMatrix);
                                        // The pose is handed to AdjustBonePosition for the active
                                        // object and that frame index before the relation is
                                        // cleared.
                                        Controller.AdjustBonePosition(Controller.ActiveObject.ID, Controller.ActiveObject.modelfile.RelatedList[i].Index, 0, pos, rot);
                                    }
                                }
                            }
                        }
                    }
                    // On OK, the dialog's result replaces the working list and is then sent as the
                    // new property.
                    relatedlist.Clear();
                    for (int i = 0; i < dlg.result.Count; i++)
                    {
                        this.relatedlist.Add(dlg.result[i]);
                    }
                    ChangeCharacterProperty();
                }
                else
                {
                    // On cancel, the snapshot is restored and sent again. This undoes any preview
                    // that dlg_UpdateRelated had already applied while the dialog was open.
                    relatedlist.Clear();
                    for (int i = 0; i < originalrlist.Count; i++)
                    {
                        this.relatedlist.Add(originalrlist[i]);
                    }
                    ChangeCharacterProperty();
                }
                // The snapshot is emptied once the dialog closes, so the OK-path check above skips
                // whenever no dialog session is in progress.
                this.originalrlist.Clear();
            }
        }

        /// <summary>
        /// 関連付け変更
        /// </summary>
        void dlg_UpdateRelated(object sender, EventArgs e)
        {
            // The sender is the relation dialog, and its result list holds the edits made so far.
            List<RelatedData> result = (sender as EditModelRelatedDialog).result;
            for (int i = 0; i < result.Count; i++)
            {
                // An entry that had a related model in the snapshot and has none now is put back
                // to its snapshot value in the preview, so a relation is only removed when OK is
                // pressed. The assignment goes into the list obtained from the dialog.
                if (originalrlist[i].RelatedModelID >= 0 && result[i].RelatedModelID < 0)
                {
                    result[i] = originalrlist[i];
                }
            }
            // The working list is replaced, not merged, so its length follows the dialog's result.
            relatedlist.Clear();
            for (int i = 0; i < result.Count; i++)
            {
                this.relatedlist.Add(result[i]);
            }
            ChangeCharacterProperty();
        }

        /// <summary>
        /// オブジェクトプロパティ変更
        /// </summary>
        private void ChangeCharacterProperty()
        {
            // The `is` test is also false when there is no active object, so the method does
            // nothing for a null selection, for non-characters, and while the suspend flag is set.
            if (SuspendUpdateProperty == false && Controller.ActiveObject is Character)
            {
                // The array is sized by the model's IK count, not by the checkbox count. Entries
                // with no matching checkbox stay false; for example, with 5 IKs and 3 boxes, f[3]
                // and f[4] are false.
                bool[] f = new bool[Controller.ActiveObject.modelfile.IKList.Count];
                for (int i = 0; i < f.Length; i++)
                {
                    if (i < ikcheckboxlist.Count)
                    {
                        f[i] = ikcheckboxlist[i].Checked;
                    }
                }
                // relatedlist is created on first use from the character's stored relations, so a
                // property can be built before the relation dialog has ever been opened.
                if (relatedlist == null)
                {
                    relatedlist = new List<RelatedData>();
                    for (int i = 0; i < (Controller.ActiveObject as Character).propSequence.Propdata.relatedList.Length; i++)
                    {
                        relatedlist.Add((Controller.ActiveObject as Character).propSequence.Propdata.relatedList[i]);
                    }
                }
                // The SlimDX Color4 constructor takes alpha first, so alpha is fixed at 1.0 and
                // each byte channel is divided by 255 (for example, R=128 gives about 0.502).
                CharacterPropertyData newdata = new CharacterPropertyData(-1, 0, modelVisibleCheckBox.Checked
                    , modelAddBlendCheckBox.Checked, modelShadowCheckBox.Checked, modelPhysicsCheckBox.Checked
                    , modelStillModeCheckBox.Checked
                    , (float)edgeWidthSpinEditor.Value, new SlimDX.Color4(1.0f, (float)modelEdgeColorPanel.BackColor.R / 255.0f, (float)modelEdgeColorPanel.BackColor.G / 255.0f, (float)modelEdgeColorPanel.BackColor.B / 255.0f)
                    , (float)modelScaleSpinEditor.Value, f, this.relatedlist.ToArray());
                // The whole property is sent on every call, so every field here must reflect the
                // current control state and not only the one that changed.
                Controller.SetActiveProperty(newdata);
            }
        }

        #endregion

        #region 表情タブ イベント

        /// <summary>
        /// ワイヤーフレーム表示
        /// </summary>
        private void wireframeToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            // The setting is written first, and UpdateSettings is then called to apply it.
            Controller.settings.WireFrame = wireframeToggleButtonElement.Checked;
            Controller.UpdateSettings();
        }

        /// <summary>
        /// 目
        /// </summary>
        private void morphEyeDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Updating is set while a trackbar and spin editor are syncing, and selection changes
            // during that window are ignored.
            if (!Updating && Controller.ActiveObject != null && Controller.ActiveObject is Character)
            {
                if (morphEyeDropDownList.SelectedIndex >= 0)
                {
                    // The selected list position is mapped to a morph index through the entry's
                    // Index, and the morph's current value is shown in hundredths (0.5 → 50).
                    // Setting the trackbar also raises its ValueChanged handler.
                    eyeMorphTrackBar.Value = (int)((Controller.ActiveObject as Character).CurrentSequence.morphvalues[this.morphList[PanelType.Eyes][morphEyeDropDownList.SelectedIndex].Index] * 100);
                    if (Controller.ActiveSequencePanel != null)
                    {
                        // Earlier selections are cleared first, so the sequence panel ends up with
                        // only this morph's track selected.
                        Controller.ActiveSequencePanel.ClearSelections();
                        Controller.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Morph, this.morphList[PanelType.Eyes][morphEyeDropDownList.SelectedIndex].Index, 0);
                    }
                }
            }
        }

        /// <summary>
        /// 口
        /// </summary>
        private void morphMouseDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Updating && Controller.ActiveObject != null && Controller.ActiveObject is Character)
            {
                if (morphMouseDropDownList.SelectedIndex >= 0)
                {
                    // This has the same flow as the eye list: show the current weight ×100, then
                    // select the morph track.
                    mouseMorphTrackBar.Value = (int)((Controller.ActiveObject as Character).CurrentSequence.morphvalues[this.morphList[PanelType.Mouse][morphMouseDropDownList.SelectedIndex].Index] * 100);
                    if (Controller.ActiveSequencePanel != null)
                    {
                        Controller.ActiveSequencePanel.ClearSelections();
                        Controller.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Morph, this.morphList[PanelType.Mouse][morphMouseDropDownList.SelectedIndex].Index, 0);
                    }
                }
            }
        }

        /// <summary>
        /// 眉
        /// </summary>
        private void morphBrowDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Updating && Controller.ActiveObject != null && Controller.ActiveObject is Character)
            {
                if (morphBrowDropDownList.SelectedIndex >= 0)
                {
                    // This has the same flow as the eye list, applied to the brow category of
                    // morphList.
                    browMorphTrackBar.Value = (int)((Controller.ActiveObject as Character).CurrentSequence.morphvalues[this.morphList[PanelType.Brow][morphBrowDropDownList.SelectedIndex].Index] * 100);
                    if (Controller.ActiveSequencePanel != null)
                    {
                        Controller.ActiveSequencePanel.ClearSelections();
                        Controller.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Morph, this.morphList[PanelType.Brow][morphBrowDropDownList.SelectedIndex].Index, 0);
                    }
                }
            }
        }

        private void eyeMorphRegistButton_Click(object sender, EventArgs e)
        {
            // The morph currently chosen in the eye list is registered, using the list's selected
            // position.
            Controller.RegistMorph(this.morphList[PanelType.Eyes][morphEyeDropDownList.SelectedIndex]);
        }

        private void mouseMorphRegistButton_Click(object sender, EventArgs e)
        {
            // The morph currently chosen in the mouth list is registered.
            Controller.RegistMorph(this.morphList[PanelType.Mouse][morphMouseDropDownList.SelectedIndex]);
        }

        private void browMorphRegistButton_Click(object sender, EventArgs e)
        {
            // The morph currently chosen in the brow list is registered.
            Controller.RegistMorph(this.morphList[PanelType.Brow][morphBrowDropDownList.SelectedIndex]);
        }

        /// <summary>
        /// その他
        /// </summary>
        private void morphEtcDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Updating && Controller.ActiveObject != null && Controller.ActiveObject is Character)
            {
                if (morphEtcDropDownList.SelectedIndex >= 0)
                {
                    // The other-morphs category uses the same show-and-select flow as the eye
                    // list.
                    etcMorphTrackBar.Value = (int)((Controller.ActiveObject as Character).CurrentSequence.morphvalues[this.morphList[PanelType.Etc][morphEtcDropDownList.SelectedIndex].Index] * 100);
                    if (Controller.ActiveSequencePanel != null)
                    {
                        Controller.ActiveSequencePanel.ClearSelections();
                        Controller.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Morph, this.morphList[PanelType.Etc][morphEtcDropDownList.SelectedIndex].Index, 0);
                    }
                }
            }
        }

        private void etcMorphRegistButton_Click(object sender, EventArgs e)
        {
            // The morph currently chosen in the other-morphs list is registered.
            Controller.RegistMorph(this.morphList[PanelType.Etc][morphEtcDropDownList.SelectedIndex]);
        }

        /// <summary>
        /// 目
        /// </summary>
        private void eyeMorphTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Both flags are checked: Updating blocks echoes from the paired spin editor, and
            // SuspendUpdateProperty blocks changes made while the panels are being filled.
            if (!Updating && !SuspendUpdateProperty && Controller.ActiveObject != null)
            {
                // Updating stays set across the spin-editor write, so
                // eyeMorphSpinEdit_EditValueChanged returns at once instead of setting the morph a
                // second time.
                Updating = true;
                // An empty category does nothing. The flag is still cleared below, so later
                // changes are not blocked.
                if (this.morphList[PanelType.Eyes].Count > 0)
                {
                    // Trackbar hundredths become a weight: 75 gives 0.75, which is applied to the
                    // selected morph through SetTempMorph.
                    Controller.SetTempMorph(this.morphList[PanelType.Eyes][morphEyeDropDownList.SelectedIndex], (float)eyeMorphTrackBar.Value / 100.0f);
                    // The value is passed through GetSpinEditorValue for this editor before it is
                    // assigned.
                    eyeMorphSpinEdit.Value = GetSpinEditorValue(eyeMorphSpinEdit, (decimal)eyeMorphTrackBar.Value / 100M);
                }
                Updating = false;
            }
        }

        private void eyeMorphSpinEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Unlike the trackbar handler, this path does not check for an active object, but it
            // does require the category to be non-empty.
            if (!Updating && SuspendUpdateProperty == false && this.morphList[PanelType.Eyes].Count > 0)
            {
                Updating = true;
                Controller.SetTempMorph(this.morphList[PanelType.Eyes][morphEyeDropDownList.SelectedIndex], (float)eyeMorphSpinEdit.Value);
                // The trackbar is set in hundredths with truncation, so 0.756 becomes 75.
                eyeMorphTrackBar.Value = (int)(eyeMorphSpinEdit.Value * 100);
                Updating = false;
            }
        }

        /// <summary>
        /// 口
        /// </summary>
        private void mouseMorphTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Mouth trackbar: the weight is the value /100, and the spin editor is mirrored under
            // the Updating flag.
            if (!Updating && !SuspendUpdateProperty && Controller.ActiveObject != null)
            {
                Updating = true;
                if (this.morphList[PanelType.Mouse].Count > 0)
                {
                    Controller.SetTempMorph(this.morphList[PanelType.Mouse][morphMouseDropDownList.SelectedIndex], (float)mouseMorphTrackBar.Value / 100.0f);
                    mouseMorphSpinEdit.Value = GetSpinEditorValue(mouseMorphSpinEdit, (decimal)mouseMorphTrackBar.Value / 100M);
                }
                Updating = false;
            }
        }

        /// <summary>
        /// Mouth spin editor: the value is applied directly as the weight, and the trackbar gets
        /// ×100.
        /// </summary>
        private void mouseMorphSpinEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (!Updating && SuspendUpdateProperty == false && this.morphList[PanelType.Mouse].Count > 0)
            {
                Updating = true;
                Controller.SetTempMorph(this.morphList[PanelType.Mouse][morphMouseDropDownList.SelectedIndex], (float)mouseMorphSpinEdit.Value);
                mouseMorphTrackBar.Value = (int)(mouseMorphSpinEdit.Value * 100);
                Updating = false;
            }
        }

        /// <summary>
        /// 眉
        /// </summary>
        private void browMorphTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Brow trackbar: this follows the same pattern as the eye trackbar.
            if (!Updating && !SuspendUpdateProperty && Controller.ActiveObject != null)
            {
                Updating = true;
                if (this.morphList[PanelType.Brow].Count > 0)
                {
                    Controller.SetTempMorph(this.morphList[PanelType.Brow][morphBrowDropDownList.SelectedIndex], (float)browMorphTrackBar.Value / 100.0f);
                    browMorphSpinEdit.Value = GetSpinEditorValue(browMorphSpinEdit, (decimal)browMorphTrackBar.Value / 100M);
                }
                Updating = false;
            }
        }

        /// <summary>
        /// Brow spin editor: this follows the same pattern as the eye spin editor.
        /// </summary>
        private void browMorphSpinEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (!Updating && SuspendUpdateProperty == false && this.morphList[PanelType.Brow].Count > 0)
            {
                Updating = true;
                Controller.SetTempMorph(this.morphList[PanelType.Brow][morphBrowDropDownList.SelectedIndex], (float)browMorphSpinEdit.Value);
                browMorphTrackBar.Value = (int)(browMorphSpinEdit.Value * 100);
                Updating = false;
            }
        }

        /// <summary>
        /// その他
        /// </summary>
        private void etcMorphTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Other-morphs trackbar: this follows the same pattern as the eye trackbar.
            if (!Updating && !SuspendUpdateProperty && Controller.ActiveObject != null)
            {
                Updating = true;
                if (this.morphList[PanelType.Etc].Count > 0)
                {
                    Controller.SetTempMorph(this.morphList[PanelType.Etc][morphEtcDropDownList.SelectedIndex], (float)etcMorphTrackBar.Value / 100.0f);
                    etcMorphSpinEdit.Value = GetSpinEditorValue(etcMorphSpinEdit, (decimal)etcMorphTrackBar.Value / 100M);
                }
                Updating = false;
            }
        }

        /// <summary>
        /// Other-morphs spin editor: this follows the same pattern as the eye spin editor.
        /// </summary>
        private void etcMorphSpinEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (!Updating && SuspendUpdateProperty == false && this.morphList[PanelType.Etc].Count > 0)
            {
                Updating = true;
                Controller.SetTempMorph(this.morphList[PanelType.Etc][morphEtcDropDownList.SelectedIndex], (float)etcMorphSpinEdit.Value);
                etcMorphTrackBar.Value = (int)(etcMorphSpinEdit.Value * 100);
                Updating = false;
            }
        }
        #endregion

        #region アクセサリタブ イベント

        /// <summary>
        /// 関連付けモデル変更
        /// </summary>
        private void relatedModelDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The map from bone-list position to bone index is rebuilt on every model change.
            // ChangeAccessoryProperty uses it to translate the selected bone.
            RelatedBoneIndexToBoneIndex.Clear();
            // Only items registered in RelatedModelButtonToModel correspond to a model. Any other
            // selection empties the bone list.
            if (RelatedModelButtonToModel.ContainsKey(relatedModelDropDownList.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem))
            {
                relatedBoneDropDownList.Properties.Items.Clear();
                ModelObject model = Controller.GetModel(RelatedModelButtonToModel[relatedModelDropDownList.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem]);
                if (model != null)
                {
                    for (int i = 0; i < model.Bones.Length; i++)
                    {
                        // Each bone is keyed by the list position it is about to take, so with
                        // every bone added in order, position i maps to bone i.
                        RelatedBoneIndexToBoneIndex.Add(relatedBoneDropDownList.Properties.Items.Count, i);
                        relatedBoneDropDownList.Properties.Items.Add(model.Bones[i].DisplayName);
                    }
                    if (relatedBoneDropDownList.Properties.Items.Count > 0)
                    {
                        // Choosing the first bone raises the bone list's SelectedIndexChanged,
                        // which sends the accessory property with the new relation.
                        relatedBoneDropDownList.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // The index is set to -1 before the items are cleared, so ChangeAccessoryProperty
                // sees no bone and removes the relation.
                relatedBoneDropDownList.SelectedIndex = -1;
                relatedBoneDropDownList.Properties.Items.Clear();
            }
        }

        /// <summary>
        /// 関連付けボーン変更
        /// </summary>
        private void relatedBoneDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeAccessoryProperty();
        }

        /// <summary>
        /// アクセサリ表示切替
        /// </summary>
        void accCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            ChangeAccessoryProperty();
        }

        /// <summary>
        /// アクセサリプロパティ変更
        /// </summary>
        private void ChangeAccessoryProperty()
        {
            if (!SuspendUpdateProperty && Controller.ActiveObject != null && Controller.ActiveObject is Accessory)
            {
                // Only the first relation slot is used for an accessory. It is filled in by
                // whichever branch below runs.
                AccessoryPropertyData data = new AccessoryPropertyData(-1, 0, accVisibleCheckBox.Checked, accAddBlendCheckBox.Checked
                    , accShadowCheckBox.Checked, (float)accScaleSpinEditor.Value, (float)accAlphaSpinEditor.Value);
                // A negative bone index means the accessory is being detached.
                if (relatedBoneDropDownList.SelectedIndex < 0)
                {
                    AccessoryPropertyData acData = (Controller.ActiveObject as Accessory).propSequence.Propdata;
                    // When the previous parent model still exists with a model file, its bone's
                    // position and rotation are passed to AdjustBonePosition for the accessory's
                    // frame 0 before the relation is cleared.
                    if (acData.relatedList[0].RelatedModelID >= 0 && Controller.ObjectList[acData.relatedList[0].RelatedModelID] != null && Controller.ObjectList[acData.relatedList[0].RelatedModelID].modelfile != null)
                    {
                        Vector3 pos = Controller.ObjectList[acData.relatedList[0].RelatedModelID].modelfile.FrameList[acData.relatedList[0].RelatedBoneID].Position;
                        Quaternion rot = SlimDX.Quaternion.RotationMatrix(Controller.ObjectList[acData.relatedList[0].RelatedModelID].modelfile.FrameList[acData.relatedList[0].RelatedBoneID].RotationMatrix);
                        Controller.AdjustBonePosition(Controller.ActiveObject.ID, 0, 0, pos, rot);
                    }
                    // -1 marks "no relation", matching the ≥ 0 tests used for related IDs
                    // elsewhere in this file.
                    data.relatedList[0].RelatedModelID = -1;
                    data.relatedList[0].RelatedBoneID = -1;
                    data.relatedList[0].Interpol = accRelatedInterpolCheckEdit.Checked;
                    Controller.SetActiveProperty(data);
                    return;
                }
                // If the selected model item is not in the map, no property is sent at all.
                if (this.RelatedModelButtonToModel.ContainsKey(this.relatedModelDropDownList.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem))
                {
                    ModelObject model = Controller.GetModel(this.RelatedModelButtonToModel[this.relatedModelDropDownList.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem]);
                    if (model != null)
                    {
                        data.relatedList[0].RelatedModelID = model.ID;
                        // The selected list position is translated to a real bone index through
                        // the map built when the model was chosen.
                        data.relatedList[0].RelatedBoneID = this.RelatedBoneIndexToBoneIndex[this.relatedBoneDropDownList.SelectedIndex];
                        data.relatedList[0].Interpol = accRelatedInterpolCheckEdit.Checked;
                        Controller.SetActiveProperty(data);
                    }
                    else
                    {
                        // A model that can no longer be found is treated the same as no relation.
                        data.relatedList[0].RelatedModelID = -1;
                        data.relatedList[0].RelatedBoneID = -1;
                        data.relatedList[0].Interpol = accRelatedInterpolCheckEdit.Checked;
                        Controller.SetActiveProperty(data);
                    }
                }
            }
        }

        private void accPropScaleTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (SuspendUpdateProperty == false)
            {
                // The spin editor is written under the suspend flag, so its own handler returns
                // without writing the trackbar back. The property is sent once afterwards.
                SuspendUpdateProperty = true;
                // Trackbar hundredths become the scale: 150 gives 1.50.
                this.accScaleSpinEditor.Value = GetSpinEditorValue(accScaleSpinEditor, (decimal)accPropScaleTrackBar.Value / 100M);
                SuspendUpdateProperty = false;
                ChangeAccessoryProperty();
            }
        }

        private void accPropAlphaTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if(SuspendUpdateProperty==false)
            {
                SuspendUpdateProperty = true;
                // Trackbar hundredths become alpha: 40 gives 0.40.
                this.accAlphaSpinEditor.Value = GetSpinEditorValue(accAlphaSpinEditor, (decimal)accPropAlphaTrackBar.Value / 100M);
                SuspendUpdateProperty = false;
                ChangeAccessoryProperty();
            }
        }

        private void accScaleSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (SuspendUpdateProperty == false)
            {
                SuspendUpdateProperty = true;
                // The spin value is stored ×100 and truncated: 1.005 becomes 100.
                this.accPropScaleTrackBar.Value = (int)(accScaleSpinEditor.Value * 100);
                SuspendUpdateProperty = false;
                ChangeAccessoryProperty();
            }
        }

        private void accAlphaSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (SuspendUpdateProperty == false)
            {
                SuspendUpdateProperty = true;
                // Alpha is mirrored to the trackbar in hundredths, using the same guard pattern as
                // scale.
                this.accPropAlphaTrackBar.Value = (int)(accAlphaSpinEditor.Value * 100);
                SuspendUpdateProperty = false;
                ChangeAccessoryProperty();
            }
        }

        #endregion

        #region ライトデータタブ イベント

        /// <summary>
        /// プロパティ更新
        /// </summary>
        private void ChangeLightProperty()
        {
            // Only SuspendUpdateProperty is checked here. The Updating flag held by the light
            // handlers does not stop this method.
            if (!SuspendUpdateProperty)
            {
                // The current light is cloned and edited, and Controller.Light is replaced only at
                // the end.
                LightInfo newlight = Controller.Light.Clone();
                // The three colour spin editors feed the ambient colour directly, with no /100.
                newlight.Ambient = new Color3((float)this.lightRSpinEditor.Value, (float)lightGSpinEditor.Value, (float)lightBSpinEditor.Value);
                // Each position spin value is negated and scaled by 100, so X = 0.5 gives -50.
                newlight.Position = new SlimDX.Vector3((float)(-lightPosXSpinEditor.Value) * 100.0f, (float)(-lightPosYSpinEditor.Value) * 100.0f, (float)(-lightPosZSpinEditor.Value) * 100.0f);
                // The edited light is also set as a temporary motion on the active object, at 0,
                // 0.
                Controller.ActiveObject.SetTemporaryMotion(0, 0, new MotionData(newlight, false));
                // The property carries only the enable checkbox state. The colour and position
                // travel through the light and the motion data instead.
                LightPropertyData data = new LightPropertyData(-1, 0, lightPropEnableCheckBox.Checked);
                Controller.SetActiveProperty(data);
                Controller.Light = newlight;
            }
        }

        /// <summary>
        /// 有効無効切り替え
        /// </summary>
        private void lightPropEnableCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            // Toggling the checkbox resends the whole light state.
            ChangeLightProperty();
        }

        /// <summary>
        /// Red
        /// </summary>
        private void lightPropRedTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Updating stays set across both the spin-editor write and the property push, so
            // lightRSpinEditor_ValueChanged returns at once and the light is updated only once.
            if (!Updating)
            {
                Updating = true;
                // An int divided by a decimal gives a decimal, so trackbar 80 becomes 0.80.
                this.lightRSpinEditor.Value = GetSpinEditorValue(this.lightRSpinEditor, lightPropRedTrackBar.Value / 100M);
                ChangeLightProperty();
                Updating = false;
            }
        }

        /// <summary>
        /// Green
        /// </summary>
        private void lightPropGreenTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // Green trackbar: this follows the same pattern as red.
                this.lightGSpinEditor.Value = GetSpinEditorValue(this.lightGSpinEditor, lightPropGreenTrackBar.Value / 100M);
                ChangeLightProperty();
                Updating = false;
            }
        }

        /// <summary>
        /// Blue
        /// </summary>
        private void lightPropBlueTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // Blue trackbar: this follows the same pattern as red.
                this.lightBSpinEditor.Value = GetSpinEditorValue(this.lightBSpinEditor, lightPropBlueTrackBar.Value / 100M);
                ChangeLightProperty();
                Updating = false;
            }
        }

        private void lightRSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // The spin value becomes trackbar hundredths and is truncated: 0.999 becomes 99.
                lightPropRedTrackBar.Value = (int)(this.lightRSpinEditor.Value * 100);
                ChangeLightProperty();
                Updating = false;
            }
        }

        private void lightGSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // Green spin editor: this mirrors to the trackbar the same way as red.
                lightPropGreenTrackBar.Value = (int)(this.lightGSpinEditor.Value * 100);
                ChangeLightProperty();
                Updating = false;
            }
        }

        private void lightBSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // Blue spin editor: this mirrors to the trackbar the same way as red.
                lightPropBlueTrackBar.Value = (int)(this.lightBSpinEditor.Value * 100);
                ChangeLightProperty();
                Updating = false;
            }
        }

        /// <summary>
        /// PosX
        /// </summary>
        private void lightPropXTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // Trackbar hundredths become spin units: 50 gives 0.50, which ChangeLightProperty
                // then turns into a position of -50.
                this.lightPosXSpinEditor.Value = GetSpinEditorValue(this.lightPosXSpinEditor, lightPropXTrackBar.Value / 100M);
                ChangeLightProperty();
                Updating = false;
            }
        }

        /// <summary>
        /// PosY
        /// </summary>
        private void lightPropYTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // Y position trackbar: this follows the same conversion as X.
                this.lightPosYSpinEditor.Value = GetSpinEditorValue(this.lightPosYSpinEditor, lightPropYTrackBar.Value / 100M);
                ChangeLightProperty();
                Updating = false;
            }
        }

        /// <summary>
        /// PosZ
        /// </summary>
        private void lightPropZTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // Z position trackbar: this follows the same conversion as X.
                this.lightPosZSpinEditor.Value = GetSpinEditorValue(this.lightPosZSpinEditor, lightPropZTrackBar.Value / 100M);
                ChangeLightProperty();
                Updating = false;
            }
        }

        private void lightPosXSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // The X spin value is mirrored to the trackbar ×100, inside the same Updating
                // guard.
                this.lightPropXTrackBar.Value = (int)(lightPosXSpinEditor.Value * 100);
                ChangeLightProperty();
                Updating = false;
            }
        }

        private void lightPosYSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // The Y spin value is mirrored to the trackbar ×100.
                this.lightPropYTrackBar.Value = (int)(lightPosYSpinEditor.Value * 100);
                ChangeLightProperty();
                Updating = false;
            }
        }

        private void lightPosZSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                // The Z spin value is mirrored to the trackbar ×100.
                this.lightPropZTrackBar.Value = (int)(lightPosZSpinEditor.Value * 100);
                ChangeLightProperty();
                Updating = false;
            }
        }

        #endregion

        #region カメラタブ イベント

        /// <summary>
        /// プロパティ変更
        /// </summary>
        private void ChangeCameraProperty()
        {
            // Only SuspendUpdateProperty blocks this method, which is why the spin handlers below
            // can call it before they set the flag.
            if (!SuspendUpdateProperty)
            {
                // Alpha is the spin editor's own value passed back through GetSpinEditorValue for
                // that editor.
                float alpha = (float)GetSpinEditorValue(this.camAlphaSpinEditor, camAlphaSpinEditor.Value);

                // The dynamic field-of-view rate is spin/50 + 0.1 (spin 20 gives 0.5), and the
                // coefficient is spin/20 (spin 10 gives 0.5). The last two -1 arguments are the
                // related model and bone IDs, which are filled in below.
                CameraPropertyData data = new CameraPropertyData(
                    -1, 0, camEnableCheckBox.Checked, camPerspectiveCheckBox.Checked, alpha, camEffectCheckBox.Checked, dynamicFovCheckBox.Checked,
                    (float)(dfRateSpinEditor.Value / 50.0M + 0.1M), (float)(dfCoefficientSpinEditor.Value / 20.0M), -1, -1);

                Camera newcam = Controller.Camera.Clone();
                // No bone selected means the camera is unrelated, and the property is sent with
                // both related IDs at -1.
                if (this.camRelatedBoneDropDownList.SelectedIndex < 0)
                {
                    data.RelatedModelID = -1;
                    data.RelatedBoneID = -1;
                    Controller.SetActiveProperty(data);
                    return;
                }
                // If the selected model item is not in the map, no property is sent.
                if (RelatedModelButtonToModel.ContainsKey(this.camRelatedModelDropDownList.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem))
                {
                    ModelObject model = Controller.GetModel(RelatedModelButtonToModel[this.camRelatedModelDropDownList.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem]);
                    if (model != null)
                    {
                        data.RelatedModelID = model.ID;
                        // The camera uses its own position-to-bone map, separate from the one for
                        // accessories.
                        data.RelatedBoneID = this.CameraRelatedBoneIndexToBoneIndex[this.camRelatedBoneDropDownList.SelectedIndex];
                        Controller.SetActiveProperty(data);
                    }
                    else
                    {
                        data.RelatedModelID = -1;
                        data.RelatedBoneID = -1;
                        Controller.SetActiveProperty(data);
                    }
                }
            }
        }

        /// <summary>
        /// パースペクティブ
        /// </summary>
        private void camPerspectiveCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            ChangeCameraProperty();
        }

        /// <summary>
        /// 有効にする
        /// </summary>
        private void camEnableCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            ChangeCameraProperty();
        }

        /// <summary>
        /// アルファ
        /// </summary>
        private void camAlphaSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // The property is sent first. The slider is then written under the suspend flag so
            // that camAlphaSlideBar_ValueChanged does not write back.
            ChangeCameraProperty();
            SuspendUpdateProperty = true;
            this.camAlphaSlideBar.Value = (int)(this.camAlphaSpinEditor.Value * 100);
            SuspendUpdateProperty = false;
        }

        /// <summary>
        /// アルファ
        /// </summary>
        private void camAlphaSlideBar_ValueChanged(object sender, EventArgs e)
        {
            // A slider move from the user writes the spin editor, and that editor's handler sends
            // the property, so the slider itself never calls ChangeCameraProperty.
            if (SuspendUpdateProperty == false)
            {

                // Slider hundredths become alpha: 60 gives 0.60.
                this.camAlphaSpinEditor.Value = GetSpinEditorValue(this.camAlphaSpinEditor, (decimal)camAlphaSlideBar.Value / 100M);
            }
        }
        
        /// <summary>
        /// プレビュー効果
        /// </summary>
        private void camEffectCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            ChangeCameraProperty();
        }

        /// <summary>
        /// 動的画角
        /// </summary>
        private void dynamicFovCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            // The rate and coefficient controls, both slider and spin editor, are enabled or
            // disabled together with the checkbox, and the new state is sent at once.
            bool etabled = dynamicFovCheckBox.Checked;
            this.dfRateSlideBar.Enabled = etabled;
            this.dfCoefficientSlideBar.Enabled = etabled;
            this.dfRateSpinEditor.Enabled = etabled;
            this.dfCoefficientSpinEditor.Enabled = etabled;
            ChangeCameraProperty();
        }

        /// <summary>
        /// 動的画角レート
        /// </summary>
        private void dfRateSlideBar_ValueChanged(object sender, EventArgs e)
        {
            // The property is built before the spin editor changes, so it uses the old rate.
            // Writing the spin editor then raises its handler, which sends again with the new
            // value.
            ChangeCameraProperty();
            if(!this.SuspendUpdateProperty)
                this.dfRateSpinEditor.Value = GetSpinEditorValue(this.dfRateSpinEditor, (decimal)this.dfRateSlideBar.Value);
        }

        /// <summary>
        /// 動的画角係数
        /// </summary>
        private void dfCoefficientSlideBar_ValueChanged(object sender, EventArgs e)
        {
            // This follows the same order as the rate slider: send, then update the spin editor,
            // whose handler sends again.
            ChangeCameraProperty();
            if (!this.SuspendUpdateProperty)
                this.dfCoefficientSpinEditor.Value = GetSpinEditorValue(this.dfCoefficientSpinEditor, (decimal)this.dfCoefficientSlideBar.Value);
        }

        /// <summary>
        /// 動的画角レート
        /// </summary>
        private void dfRateSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            // The property is sent with the new spin value. The slider is then synced under the
            // suspend flag, so its handler neither sends nor writes the spin editor back.
            ChangeCameraProperty();
            SuspendUpdateProperty = true;
            // The spin value is truncated to the integer slider: 30.7 becomes 30.
            this.dfRateSlideBar.Value = (int)this.dfRateSpinEditor.Value;
            SuspendUpdateProperty = false;
        }

        /// <summary>
        /// 動的画角係数
        /// </summary>
        private void dfCoefficientSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            ChangeCameraProperty();
            SuspendUpdateProperty = true;
            // The coefficient spin value is truncated to the slider in the same way.
            this.dfCoefficientSlideBar.Value = (int)this.dfCoefficientSpinEditor.Value;
            SuspendUpdateProperty = false;
        }
        #endregion
    }
}
