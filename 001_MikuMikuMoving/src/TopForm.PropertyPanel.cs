/*
 * Fills the main form's property panel with values from the selected object's stored property data
 * and, for bones, from the current motion or frame values. Controller_UpdateProperty branches on
 * the object's runtime type (character, accessory, effect, camera, light) and writes check boxes,
 * spin editors, track bars and related-model and related-bone drop-downs. For characters,
 * accessories and effects it then calls the matching bone setter, and Controller_UpdateBone calls
 * those setters alone to refresh only the position and angle controls. Most spin editor values are
 * clamped by GetSpinEditorValue, and most track bars hold the same value times 100 as an integer.
 * SuspendUpdateProperty and Updating are raised while controls are written and lowered afterwards.
 */
namespace MikuMikuMoving {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraBars.Ribbon;
    using DevExpress.XtraEditors.Controls;


    internal partial class TopForm : RibbonForm, IMessageFilter {
        /// <summary>
        /// Copies every property of the given object into the controls of its panel, then refreshes
        /// that object's bone controls from the current track selection. A null or unrecognized
        /// object type writes no controls but still toggles the suspend flag.
        /// </summary>
        void Controller_UpdateProperty(ModelObject obj) {
            // Returns early when the controller has GUI updates switched off, or when a fill is
            // already in progress.
            if (Controller.noGuiUpdate || SuspendUpdateProperty) {
                return;
            }

            // Held true for the whole fill, so any nested call made while these controls change
            // returns at the guard instead of recursing. It is cleared at the end of the method.
            SuspendUpdateProperty = true;

            int selectCount = 0;
            SequenceControl selectSequenceCtrl = null;
            if (Controller.ActiveObject != null && Controller.ActiveSequencePanel != null) {
                // IsSelect returns how many sequence controls are selected and outputs one of
                // them. With no active object or no active sequence panel, the count stays 0 and
                // the control stays null, which the bone setters treat as "no single selection".
                selectCount = Controller.ActiveSequencePanel.IsSelect(out selectSequenceCtrl);
            }
            if (obj is Character) {
                // モデル選択。

                Character model = obj as Character;
                CharacterPropertyData p = model.propSequence.Propdata;
                modelVisibleCheckBox.Checked = p.visible;
                modelShadowCheckBox.Checked = p.shadow;
                modelAddBlendCheckBox.Checked = p.addBlending;
                modelPhysicsCheckBox.Checked = p.physics;
                modelStillModeCheckBox.Checked = p.physicsStillMode;
                // The track bar works in hundredths of the edge width, so a width of 0.5 becomes
                // 50, while the spin editor gets the clamped raw width.
                modelEdgeWidthTrackBar.Value = (int)(p.edgeWidth * 100f);
                edgeWidthSpinEditor.Value = GetSpinEditorValue(edgeWidthSpinEditor, (decimal)p.edgeWidth);
                // Color components stored in the 0 to 1 range are scaled to 0 to 255 and
                // truncated, so 1.0 gives 255 and 0.5 gives 127.
                modelEdgeColorPanel.BackColor = Color.FromArgb((int)(p.edgeColor.Red * 255), (int)(p.edgeColor.Green * 255), (int)(p.edgeColor.Blue * 255));
                modelScaleSpinEditor.Value = GetSpinEditorValue(modelScaleSpinEditor, (decimal)p.scale);
                // The loop runs over the model's IK list, but only writes check boxes that exist,
                // so extra IK entries beyond the check box list are skipped. ikEnableList must
                // hold at least as many entries as the IK list.
                for (int i = 0; i < model.modelfile.IKList.Count; i++) {
                    if (i < ikcheckboxlist.Count) {
                        ikcheckboxlist[i].Checked = p.ikEnableList[i];
                    }
                }
                // The related list is rebuilt from scratch so it mirrors the property data's array
                // exactly, with no entries left over from the previously selected object.
                relatedlist.Clear();
                for (int i = 0; i < model.propSequence.Propdata.relatedList.Length; i++) {
                    relatedlist.Add(model.propSequence.Propdata.relatedList[i]);
                }

                //モーフ用
                SetMorphControls(model);
                //ボーン位置姿勢
                SetBoneProperty(model, selectSequenceCtrl, selectCount);
            } else if (obj is Accessory) {
                // アクセサリ選択。

                AccessoryPropertyData p = (obj as Accessory).propSequence.Propdata;
                // Accessory, effect and camera panels all follow the same pattern: check boxes
                // first, then scale and alpha as a hundredths track bar plus a clamped spin
                // editor. For example, an alpha of 0.75 gives 75 on the track bar.
                accVisibleCheckBox.Checked = p.visible;
                accShadowCheckBox.Checked = p.shadow;
                accAddBlendCheckBox.Checked = p.addBlending;
                accPropScaleTrackBar.Value = (int)(p.scale * 100f);
                accScaleSpinEditor.Value = GetSpinEditorValue(accScaleSpinEditor, (decimal)p.scale);
                accPropAlphaTrackBar.Value = (int)(p.alpha * 100f);
                accAlphaSpinEditor.Value = GetSpinEditorValue(accAlphaSpinEditor, (decimal)p.alpha);

                // 関連モデル
                if (p.relatedList[0].RelatedModelID < 0) {
                    relatedModelDropDownList.SelectedIndex = 0;
                } else {
                    // RelatedModelButtonToModel maps drop-down items to model IDs. The loop has no
                    // break, so if several items map to the same ID and are in this list, the last
                    // one visited ends up selected. Items that are not in this particular
                    // drop-down are ignored.
                    foreach (ImageComboBoxItem item in RelatedModelButtonToModel.Keys) {
                        if (RelatedModelButtonToModel[item] == p.relatedList[0].RelatedModelID && relatedModelDropDownList.Properties.Items.Contains(item)) {
                            relatedModelDropDownList.SelectedItem = item;
                        }
                    }
                }


                // 関連ボーン
                if (p.relatedList[0].RelatedBoneID < 0) {
                    relatedBoneDropDownList.SelectedIndex = 0;
                } else {
                    // RelatedBoneIndexToBoneIndex maps a drop-down position to a bone index. The
                    // first position whose bone matches is selected, and if none matches, the
                    // previous selection is kept.
                    foreach (int index in RelatedBoneIndexToBoneIndex.Keys) {
                        if (RelatedBoneIndexToBoneIndex[index] == p.relatedList[0].RelatedBoneID) {
                            relatedBoneDropDownList.SelectedIndex = index;
                            break;
                        }
                    }
                }
                // The interpolation flag also comes from the first related entry only.
                accRelatedInterpolCheckEdit.Checked = p.relatedList[0].Interpol;

                //ボーン位置姿勢
                SetAccessoryBoneProperty(obj, selectSequenceCtrl, selectCount);

            } else if (obj is EffectObject) {
                // エフェクト選択。

                EffectPropertyData p = (obj as EffectObject).propSequence.Propdata;
                effPropVisibleCheckBox.Checked = p.visible;
                effPropAddBlendCheckBox.Checked = p.addBlending;
                effPropScaleTrackBar.Value = (int)(p.scale * 100f);
                effScaleSpinEditor.Value = GetSpinEditorValue(effScaleSpinEditor, (decimal)p.scale);
                effPropAlphaTrackBar.Value = (int)(p.alpha * 100f);
                effAlphaSpinEditor.Value = GetSpinEditorValue(effAlphaSpinEditor, (decimal)p.alpha);

                // 関連モデル
                if (p.relatedList[0].RelatedModelID < 0) {
                    // Effects repeat the accessory logic against their own drop-downs and their
                    // own bone index map.
                    effRelatedModelDropDownList.SelectedIndex = 0;
                } else {
                    foreach (ImageComboBoxItem item in RelatedModelButtonToModel.Keys) {
                        if (RelatedModelButtonToModel[item] == p.relatedList[0].RelatedModelID && effRelatedModelDropDownList.Properties.Items.Contains(item)) {
                            effRelatedModelDropDownList.SelectedItem = item;
                        }
                    }
                }

                // 関連ボーン
                if (p.relatedList[0].RelatedBoneID < 0) {
                    effRelatedBoneDropDownList.SelectedIndex = 0;
                } else {
                    foreach (int index in EffectRelatedBoneIndexToBoneIndex.Keys) {
                        if (EffectRelatedBoneIndexToBoneIndex[index] == p.relatedList[0].RelatedBoneID) {
                            effRelatedBoneDropDownList.SelectedIndex = index;
                            break;
                        }
                    }
                }
                // Refreshes the effect's bone controls using the same track selection gathered at
                // the top of the method.
                SetEffectBoneProperty(obj, selectSequenceCtrl, selectCount);
            } else if (obj is CameraObject) {
                // カメラ選択。


                CameraPropertyData p = (obj as CameraObject).propSequence.Propdata;
                camEnableCheckBox.Checked = p.Enable;
                camPerspectiveCheckBox.Checked = p.Perspective;
                // The camera stores alpha and its related model and bone IDs directly on its
                // property data, not in a related list.
                camAlphaSpinEditor.Value = GetSpinEditorValue(camAlphaSpinEditor, (decimal)p.Alpha);
                camAlphaSlideBar.Value = (int)(p.Alpha * 100f);
                camEffectCheckBox.Checked = p.EnableEffect;
                dynamicFovCheckBox.Checked = p.DynamicFov;

                // Dynamic FOV rate is shown shifted and scaled: a rate of 0.3 displays as (0.3 −
                // 0.1) × 50 = 10, and a rate of 0.1 displays as 0, before clamping.
                dfRateSpinEditor.Value = GetSpinEditorValue(dfRateSpinEditor, (decimal)((p.DynamicFovRate - 0.1) * 50));
                // The coefficient is shown times 20, so 0.5 displays as 10.
                dfCoefficientSpinEditor.Value = GetSpinEditorValue(dfCoefficientSpinEditor, (decimal)(p.DynamicFovCoefficient * 20));

                // 関連モデル
                if (p.RelatedModelID < 0) {
                    camRelatedModelDropDownList.SelectedIndex = 0;
                } else {
                    foreach (ImageComboBoxItem item in RelatedModelButtonToModel.Keys) {
                        if (RelatedModelButtonToModel[item] == p.RelatedModelID) {
                            // The camera drop-down is set by position. The selection is only
                            // written when the item is actually in this list and the call is
                            // already on the control's own thread, because InvokeRequired reports
                            // whether a cross-thread marshal would be needed.
                            int index = camRelatedModelDropDownList.Properties.Items.IndexOf(item);
                            System.Diagnostics.Debug.WriteLine(item);
                            if (index >= 0 && !camRelatedModelDropDownList.InvokeRequired) {
                                camRelatedModelDropDownList.SelectedIndex = index;
                            }
                        }
                    }
                }

                // 関連ボーン
                if (p.RelatedBoneID < 0) {
                    camRelatedBoneDropDownList.SelectedIndex = 0;
                } else {
                    // CameraRelatedBoneIndexToBoneIndex plays the same role for the camera's bone
                    // drop-down as the accessory's map does for the accessory's.
                    foreach (int index in CameraRelatedBoneIndexToBoneIndex.Keys) {
                        if (CameraRelatedBoneIndexToBoneIndex[index] == p.RelatedBoneID) {
                            camRelatedBoneDropDownList.SelectedIndex = index;
                            break;
                        }
                    }
                }


            } else if (obj is LightObject) {
                // ライト選択。

                LightPropertyData p = (obj as LightObject).propSequence.Propdata;
                lightPropEnableCheckBox.Checked = p.Enable;
                // The light's position and color are read from the first motion value of its
                // current sequence: position from Move, and color from the X, Y and Z of the
                // Quaternion field.
                SlimDX.Vector3 pos = (obj as LightObject).CurrentSequence.motionvalues[0].Move;
                SlimDX.Quaternion rot = (obj as LightObject).CurrentSequence.motionvalues[0].Quaternion;
                // Position is shown negated. A Move.X of −250 gives 250 on the track bar and 2.5
                // in the spin editor, since the editor gets the negated value divided by 100.
                lightPropXTrackBar.Value = (int)(-pos.X);
                lightPropYTrackBar.Value = (int)(-pos.Y);
                lightPropZTrackBar.Value = (int)(-pos.Z);
                lightPosXSpinEditor.Value = GetSpinEditorValue(lightPosXSpinEditor, (decimal)(-pos.X / 100f));
                lightPosYSpinEditor.Value = GetSpinEditorValue(lightPosYSpinEditor, (decimal)(-pos.Y / 100f));
                lightPosZSpinEditor.Value = GetSpinEditorValue(lightPosZSpinEditor, (decimal)(-pos.Z / 100f));
                // The color channels are shown in hundredths on the track bars, so a channel of
                // 0.6 gives 60, while the spin editors get the clamped raw value.
                lightPropRedTrackBar.Value = (int)(rot.X * 100);
                lightPropGreenTrackBar.Value = (int)(rot.Y * 100);
                lightPropBlueTrackBar.Value = (int)(rot.Z * 100);
                lightRSpinEditor.Value = GetSpinEditorValue(lightRSpinEditor, (decimal)rot.X);
                lightGSpinEditor.Value = GetSpinEditorValue(lightGSpinEditor, (decimal)rot.Y);
                lightBSpinEditor.Value = GetSpinEditorValue(lightBSpinEditor, (decimal)rot.Z);
            }
            // Re-enables property fills once every control for this object has been written.
            SuspendUpdateProperty = false;
        }

        /// <summary>
        /// Refreshes only the bone position and angle controls for the active object, without
        /// touching the rest of its property panel. Camera and light objects have no bone branch
        /// here, so they are left unchanged.
        /// </summary>
        void Controller_UpdateBone(object sender, EventArgs e) {
            int selectCount = 0;
            SequenceControl selectSequenceCtrl = null;
            if (Controller.ActiveObject != null && Controller.ActiveSequencePanel != null) {
                selectCount = Controller.ActiveSequencePanel.IsSelect(out selectSequenceCtrl);
            }

            if (Controller.ActiveObject != null) {
                if (Controller.ActiveObject is Character) {
                    SetBoneProperty(Controller.ActiveObject, selectSequenceCtrl, selectCount);
                } else if (Controller.ActiveObject is Accessory) {
                    SetAccessoryBoneProperty(Controller.ActiveObject, selectSequenceCtrl, selectCount);
                } else if (Controller.ActiveObject is EffectObject) {
                    SetEffectBoneProperty(Controller.ActiveObject, selectSequenceCtrl, selectCount);
                }
            }
        }

        /// <summary>
        /// Clamps a value into the spin editor's MinValue..MaxValue range, so assigning the result
        /// to Value stays in range. For example, with a range of 0 to 10, an input of 12.5 returns
        /// 10, −3 returns 0 and 4.2 returns 4.2.
        /// </summary>
        public static decimal GetSpinEditorValue(DevExpress.XtraEditors.SpinEdit spineditor, decimal value) {
            decimal result;
            if (value < spineditor.Properties.MinValue) {
                result = spineditor.Properties.MinValue;
            } else if (value > spineditor.Properties.MaxValue) {
                result = spineditor.Properties.MaxValue;
            } else {
                result = value;
            }
            return result;
        }

        /// <summary>
        /// Does nothing unless the bone tab is the visible page. A single selected bone track shows
        /// that bone's current motion. Zero or several selections, or a null control, clear the
        /// controls and disable them. A single selection that is not a bone track writes nothing at
        /// all.
        /// </summary>
        void SetBoneProperty(ModelObject model, SequenceControl selectCtrl, int selectCount) {
            if (motionPropPageView.SelectedTabPage == bonePageViewPage) {
                if (selectCount == 1 && selectCtrl != null) {
                    if ((selectCtrl as BoneSequenceTrack) != null) {
                        BoneSequenceTrack control = selectCtrl as BoneSequenceTrack;
                        int index;
                        // Updating is raised while the editors and track bars are written and is
                        // lowered before either return path leaves the method.
                        Updating = true;

                        // Reads the interpolated motion for this bone and stage from the model's
                        // current sequence, which is assumed to be a MotionSequence.
                        MotionData motion = (model.CurrentSequence as MotionSequence).GetCurrentMotion(control.BoneIndex, control.StageID);

                        // If any component of the move is NaN, all three position editors show 0,
                        // so a partial vector is never displayed.
                        if (!float.IsNaN(motion.Move.X) && !float.IsNaN(motion.Move.Y) && !float.IsNaN(motion.Move.Z)) {
                            modelPropPosXSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropPosXSpinEditor, (decimal)(motion.Move.X));
                            modelPropPosYSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropPosYSpinEditor, (decimal)(motion.Move.Y));
                            modelPropPosZSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropPosZSpinEditor, (decimal)(motion.Move.Z));
                        } else {
                            modelPropPosXSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropPosXSpinEditor, (decimal)0);
                            modelPropPosYSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropPosYSpinEditor, (decimal)0);
                            modelPropPosZSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropPosZSpinEditor, (decimal)0);
                        }

                        index = control.BoneIndex;
                        // Position controls are filled and enabled only when bit 0x04 of the
                        // bone's flags is set. Otherwise they are zeroed and disabled.
                        if (((int)model.Bones[index].BoneFlags & 0x04) > 0) {

                            // The track bar gets the clamped spin value times 100, truncated, so
                            // 12.345 becomes 1234. The range test keeps the decimal-to-int cast
                            // from overflowing.
                            if (modelPropPosXSpinEditor.Value * 100 > int.MinValue && modelPropPosXSpinEditor.Value * 100 < int.MaxValue) {
                                modelPropPosXTrackBar.Value = (int)(modelPropPosXSpinEditor.Value * 100);
                            }
                            if (modelPropPosYSpinEditor.Value * 100 > int.MinValue && modelPropPosYSpinEditor.Value * 100 < int.MaxValue) {
                                modelPropPosYTrackBar.Value = (int)(modelPropPosYSpinEditor.Value * 100);
                            }
                            if (modelPropPosZSpinEditor.Value * 100 > int.MinValue && modelPropPosZSpinEditor.Value * 100 < int.MaxValue) {
                                modelPropPosZTrackBar.Value = (int)(modelPropPosZSpinEditor.Value * 100);
                            }

                            modelPropPosXSpinEditor.Enabled = true;
                            modelPropPosYSpinEditor.Enabled = true;
                            modelPropPosZSpinEditor.Enabled = true;
                            modelPropPosXTrackBar.Enabled = true;
                            modelPropPosYTrackBar.Enabled = true;
                            modelPropPosZTrackBar.Enabled = true;
                            xPosZeroButton.Enabled = true;
                            yPosZeroButton.Enabled = true;
                            zPosZeroButton.Enabled = true;
                        } else {
                            // These zeros are written straight to Value without clamping, unlike
                            // the other assignments in this method.
                            modelPropPosXSpinEditor.Value = 0;
                            modelPropPosYSpinEditor.Value = 0;
                            modelPropPosZSpinEditor.Value = 0;
                            modelPropPosXSpinEditor.Enabled = false;
                            modelPropPosYSpinEditor.Enabled = false;
                            modelPropPosZSpinEditor.Enabled = false;
                            modelPropPosXTrackBar.Enabled = false;
                            modelPropPosYTrackBar.Enabled = false;
                            modelPropPosZTrackBar.Enabled = false;
                            xPosZeroButton.Enabled = false;
                            yPosZeroButton.Enabled = false;
                            zPosZeroButton.Enabled = false;
                        }

                        // Angle controls follow bit 0x02 of the same flags, in the same way that
                        // position follows bit 0x04.
                        if (((int)model.Bones[index].BoneFlags & 0x02) > 0) {
                            SlimDX.Vector3 ang;
                            // The motion quaternion is turned into a rotation matrix, and GetTheta
                            // writes its angles into ang. Each angle is then multiplied by 180/π,
                            // so π/2 shows as 90 degrees.
                            MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(motion.Quaternion), out ang);
                            modelPropAngleXSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropAngleXSpinEditor, (decimal)(ang.X * 180 / Math.PI));
                            modelPropAngleYSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropAngleYSpinEditor, (decimal)(ang.Y * 180 / Math.PI));
                            modelPropAngleZSpinEditor.Value = TopForm.GetSpinEditorValue(modelPropAngleZSpinEditor, (decimal)(ang.Z * 180 / Math.PI));
                            // Angle track bars hold degrees times 100, truncated, so 45.678
                            // becomes 4567.
                            modelPropAngleXTrackBar.Value = (int)(modelPropAngleXSpinEditor.Value * 100);
                            modelPropAngleYTrackBar.Value = (int)(modelPropAngleYSpinEditor.Value * 100);
                            modelPropAngleZTrackBar.Value = (int)(modelPropAngleZSpinEditor.Value * 100);
                            modelPropAngleXSpinEditor.Enabled = true;
                            modelPropAngleYSpinEditor.Enabled = true;
                            modelPropAngleZSpinEditor.Enabled = true;
                            modelPropAngleXTrackBar.Enabled = true;
                            modelPropAngleYTrackBar.Enabled = true;
                            modelPropAngleZTrackBar.Enabled = true;
                            xAngZeroButton.Enabled = true;
                            yAngZeroButton.Enabled = true;
                            zAngZeroButton.Enabled = true;
                        } else {
                            modelPropAngleXSpinEditor.Value = 0;
                            modelPropAngleYSpinEditor.Value = 0;
                            modelPropAngleZSpinEditor.Value = 0;
                            modelPropAngleXSpinEditor.Enabled = false;
                            modelPropAngleYSpinEditor.Enabled = false;
                            modelPropAngleZSpinEditor.Enabled = false;
                            modelPropAngleXTrackBar.Enabled = false;
                            modelPropAngleYTrackBar.Enabled = false;
                            modelPropAngleZTrackBar.Enabled = false;
                            xAngZeroButton.Enabled = false;
                            yAngZeroButton.Enabled = false;
                            zAngZeroButton.Enabled = false;
                        }
                        Updating = false;
                        return;
                    }
                } else // 複数選択
                  {
                    // Any selection other than a single one, including none at all, blanks the
                    // bone's numbers to 0 and disables every position and angle control and the
                    // zero buttons.
                    Updating = true;
                    modelPropPosXSpinEditor.Value = 0;
                    modelPropPosYSpinEditor.Value = 0;
                    modelPropPosZSpinEditor.Value = 0;
                    modelPropAngleXSpinEditor.Value = 0;
                    modelPropAngleYSpinEditor.Value = 0;
                    modelPropAngleZSpinEditor.Value = 0;
                    modelPropPosXSpinEditor.Enabled = false;
                    modelPropPosYSpinEditor.Enabled = false;
                    modelPropPosZSpinEditor.Enabled = false;
                    modelPropPosXTrackBar.Enabled = false;
                    modelPropPosYTrackBar.Enabled = false;
                    modelPropPosZTrackBar.Enabled = false;
                    modelPropAngleXSpinEditor.Enabled = false;
                    modelPropAngleYSpinEditor.Enabled = false;
                    modelPropAngleZSpinEditor.Enabled = false;
                    modelPropAngleXTrackBar.Enabled = false;
                    modelPropAngleYTrackBar.Enabled = false;
                    modelPropAngleZTrackBar.Enabled = false;
                    xAngZeroButton.Enabled = false;
                    yAngZeroButton.Enabled = false;
                    zAngZeroButton.Enabled = false;
                    xPosZeroButton.Enabled = false;
                    yPosZeroButton.Enabled = false;
                    zPosZeroButton.Enabled = false;
                    Updating = false;
                }
            }

        }
        /// <summary>
        /// Mirrors the selected bone's B-spline and physics flags into their check boxes, with
        /// Updating raised while they change.
        /// </summary>
        void Controller_SelectedBonePropChanged(bool bspline, bool bphysics) {
            Updating = true;
            bSplineCheckBox.Checked = bspline;
            bonePhysicsCheckBox.Checked = bphysics;
            Updating = false;
        }

        /// <summary>
        /// Unlike the character version, this runs whatever tab is showing. Values come from the
        /// accessory model's frame list rather than from a motion sequence, and when controls do
        /// not apply, the editors are blanked with empty text instead of being set to 0.
        /// </summary>
        void SetAccessoryBoneProperty(ModelObject model, SequenceControl selectCtrl, int selectCount) {
            if (selectCount == 1 && selectCtrl != null) {
                if ((selectCtrl as BoneSequenceTrack) != null) {
                    BoneSequenceTrack control = selectCtrl as BoneSequenceTrack;
                    int index;
                    Updating = true;

                    // 境界
                    try {
                        index = control.BoneIndex;
                        // Position is shown only when the bone index is within the bone array and
                        // bit 0x04 of the bone's flags is set.
                        if (index < model.Bones.Length && ((int)model.Bones[index].BoneFlags & 0x04) > 0) {
                            SlimDX.Vector3 pos = model.modelfile.FrameList[index].Position;
                            // When the accessory has both a related model and a related bone, the
                            // position is shown relative to that bone. The related bone's frame
                            // position is looked up in Controller.ObjectList by model ID and
                            // subtracted. For example, an accessory frame at (10, 5, 0) with a
                            // related bone at (2, 5, 0) shows (8, 0, 0).
                            if ((model as Accessory).propSequence.Propdata.relatedList[0].RelatedModelID >= 0 && (model as Accessory).propSequence.Propdata.relatedList[0].RelatedBoneID >= 0) {
                                pos -= Controller.ObjectList[(model as Accessory).propSequence.Propdata.relatedList[0].RelatedModelID].modelfile.FrameList[(model as Accessory).propSequence.Propdata.relatedList[0].RelatedBoneID].Position;
                            }

                            accPosXSpinEditor.Value = TopForm.GetSpinEditorValue(accPosXSpinEditor, (decimal)(pos.X));
                            accPosYSpinEditor.Value = TopForm.GetSpinEditorValue(accPosYSpinEditor, (decimal)(pos.Y));
                            accPosZSpinEditor.Value = TopForm.GetSpinEditorValue(accPosZSpinEditor, (decimal)(pos.Z));

                            // The same guarded hundredths conversion as for character bones keeps
                            // the track bar cast within int range.
                            if (accPosXSpinEditor.Value * 100 > int.MinValue && accPosXSpinEditor.Value * 100 < int.MaxValue) {
                                accPosXTrackBar.Value = (int)(accPosXSpinEditor.Value * 100);
                            }
                            if (accPosYSpinEditor.Value * 100 > int.MinValue && accPosYSpinEditor.Value * 100 < int.MaxValue) {
                                accPosYTrackBar.Value = (int)(accPosYSpinEditor.Value * 100);
                            }
                            if (accPosZSpinEditor.Value * 100 > int.MinValue && accPosZSpinEditor.Value * 100 < int.MaxValue) {
                                accPosZTrackBar.Value = (int)(accPosZSpinEditor.Value * 100);
                            }

                            accPosXSpinEditor.Enabled = true;
                            accPosYSpinEditor.Enabled = true;
                            accPosZSpinEditor.Enabled = true;
                            accPosXTrackBar.Enabled = true;
                            accPosYTrackBar.Enabled = true;
                            accPosZTrackBar.Enabled = true;
                            accXPosZeroButton.Enabled = true;
                            accYPosZeroButton.Enabled = true;
                            accZPosZeroButton.Enabled = true;
                        } else {
                            // Clearing the text leaves the editors blank rather than showing a
                            // misleading 0 for an accessory bone that cannot move.
                            accPosXSpinEditor.Text = "";
                            accPosYSpinEditor.Text = "";
                            accPosZSpinEditor.Text = "";
                            accPosXSpinEditor.Enabled = false;
                            accPosYSpinEditor.Enabled = false;
                            accPosZSpinEditor.Enabled = false;
                            accPosXTrackBar.Enabled = false;
                            accPosYTrackBar.Enabled = false;
                            accPosZTrackBar.Enabled = false;
                            accXPosZeroButton.Enabled = false;
                            accYPosZeroButton.Enabled = false;
                            accZPosZeroButton.Enabled = false;
                        }

                        // Angle controls are gated by bit 0x02. Here, unlike the character
                        // version, the rotation comes from the frame's UserRotation.
                        if (((int)model.Bones[index].BoneFlags & 0x02) > 0) {
                            SlimDX.Vector3 ang;
                            MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(model.modelfile.FrameList[index].UserRotation), out ang);
                            accAngleXSpinEditor.Value = TopForm.GetSpinEditorValue(accAngleXSpinEditor, (decimal)(ang.X * 180 / Math.PI));
                            accAngleYSpinEditor.Value = TopForm.GetSpinEditorValue(accAngleYSpinEditor, (decimal)(ang.Y * 180 / Math.PI));
                            accAngleZSpinEditor.Value = TopForm.GetSpinEditorValue(accAngleZSpinEditor, (decimal)(ang.Z * 180 / Math.PI));

                            // Angle track bars hold degrees times 100, truncated.
                            accAngleXTrackBar.Value = (int)(accAngleXSpinEditor.Value * 100);
                            accAngleYTrackBar.Value = (int)(accAngleYSpinEditor.Value * 100);
                            accAngleZTrackBar.Value = (int)(accAngleZSpinEditor.Value * 100);

                            accAngleXSpinEditor.Enabled = true;
                            accAngleYSpinEditor.Enabled = true;
                            accAngleZSpinEditor.Enabled = true;
                            accAngleXTrackBar.Enabled = true;
                            accAngleYTrackBar.Enabled = true;
                            accAngleZTrackBar.Enabled = true;
                            accXAngButton.Enabled = true;
                            accYAngButton.Enabled = true;
                            accZAngButton.Enabled = true;
                        } else {
                            accAngleXSpinEditor.Text = "";
                            accAngleYSpinEditor.Text = "";
                            accAngleZSpinEditor.Text = "";
                            accAngleXSpinEditor.Enabled = false;
                            accAngleYSpinEditor.Enabled = false;
                            accAngleZSpinEditor.Enabled = false;
                            accAngleXTrackBar.Enabled = false;
                            accAngleYTrackBar.Enabled = false;
                            accAngleZTrackBar.Enabled = false;
                            accXAngButton.Enabled = false;
                            accYAngButton.Enabled = false;
                            accZAngButton.Enabled = false;
                        }
                        Updating = false;
                    } catch (OverflowException) {
                    }
                }
            } else {
                // Without a single selected control, every accessory position and angle editor is
                // blanked and every related control is disabled.
                accPosXSpinEditor.Text = "";
                accPosYSpinEditor.Text = "";
                accPosZSpinEditor.Text = "";
                accAngleXSpinEditor.Text = "";
                accAngleYSpinEditor.Text = "";
                accAngleZSpinEditor.Text = "";
                accPosXSpinEditor.Enabled = false;
                accPosYSpinEditor.Enabled = false;
                accPosZSpinEditor.Enabled = false;
                accPosXTrackBar.Enabled = false;
                accPosYTrackBar.Enabled = false;
                accPosZTrackBar.Enabled = false;
                accAngleXSpinEditor.Enabled = false;
                accAngleYSpinEditor.Enabled = false;
                accAngleZSpinEditor.Enabled = false;
                accAngleXTrackBar.Enabled = false;
                accAngleYTrackBar.Enabled = false;
                accAngleZTrackBar.Enabled = false;
                accXPosZeroButton.Enabled = false;
                accYPosZeroButton.Enabled = false;
                accZPosZeroButton.Enabled = false;
                accXAngButton.Enabled = false;
                accYAngButton.Enabled = false;
                accZAngButton.Enabled = false;
            }
        }
    }
}
