/*
 * Keeps the form's object lists, morph panel and effect parameter editors in step with the
 * Controller. Controller_AddModel builds a thumbnail toggle button for each loaded character,
 * accessory or effect, places it in one of three flow panels and maps it to the object ID in
 * ModelListButtonToModel. Characters also get one shared ImageComboBoxItem in the three
 * related-model dropdowns, tracked in RelatedModelButtonToModel. Context-menu handlers and
 * btn_Click use those maps to turn a clicked button back into an ID before calling the Controller,
 * and Controller_RemoveObject uses them to tear everything down. The effect editor builders
 * register each control with its parameter index in effectPropControlsDic, and the play handlers
 * share PushedPlayButton between start and stop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MikuMikuMoving.Properties;


namespace MikuMikuMoving {
    internal partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm , IMessageFilter {

        /// <summary>
        /// Opens the offscreen assignment dialog for one offscreen entry of the active effect,
        /// chosen by the button's Index. A click does nothing unless the sender is an
        /// IndexedRadButton, an effect is active and the index falls inside OffscreenList.
        /// </summary>
        private void offbtn_Click(object sender, EventArgs e) {
            if (sender is IndexedRadButton && Controller.ActiveObject is EffectObject) {
                IndexedRadButton ui = sender as IndexedRadButton;
                EffectObject eobj = Controller.ActiveObject as EffectObject;

                if (ui.Index < eobj.EntireEffect.OffscreenList.Count) {
                    // The dialog receives the render panel's model list and the current entry, and
                    // the using block disposes it whether or not the user confirms.
                    using (OffscreenAssignDialog dialog = new OffscreenAssignDialog(Controller.RenderPanel.modellist, Controller, eobj.EntireEffect.OffscreenList[ui.Index])) {
                        if (dialog.ShowDialog() == DialogResult.OK) {
                            // Both lists are replaced inside one lock on RenderLockObject, so code
                            // holding that lock never runs between the two assignments.
                            lock (Controller.RenderPanel.RenderLockObject) {
                                eobj.EntireEffect.OffscreenList[ui.Index].modelEffectList = dialog.modelEffectList;
                                eobj.EntireEffect.OffscreenList[ui.Index].PostEffectList = dialog.PostEffectList;
                            }
                            // Only a confirmed dialog sets Controller.Changed; cancelling leaves
                            // both the entry and the flag untouched.
                            Controller.Changed = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates a caption label for an effect parameter at (posx, posy) inside parent and
        /// returns it. A tooltip is attached only when the parameter's Help text is non-empty.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl GetEffectLabel(EffectParameterUI ui, Panel parent, int posx, int posy) {
            DevExpress.XtraEditors.LabelControl lb = new DevExpress.XtraEditors.LabelControl();
            lb.AutoSize = true;
            lb.Text = ui.UIName;

            if (!string.IsNullOrEmpty(ui.Help)) {
                ToolTip toolTip = new ToolTip();
                toolTip.ShowAlways = false;
                toolTip.SetToolTip(lb, ui.Help);
            }

            parent.Controls.Add(lb);

            lb.Text = ui.UIName;
            lb.Location = new Point(posx, posy);

            // The width is read after the label has been added and positioned, while AutoSize
            // still applies. A caption wider than 100 pixels is fixed at 100 with AutoSize
            // switched off, so longer text is cut at that width.
            if (lb.Width > 100) {
                lb.AutoSize = false;
                lb.Width = 100;
            }
            return lb;
        }
        /// <summary>
        /// Builds a stand-alone spin editor bounded by min and max and places it 15 pixels right of
        /// posx. It records the control in effectPropControlsDic under uiIdx, so later handling can
        /// map the control back to its parameter.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit GetEffectSpinEditor(int uiIdx, EffectParameterUI ui, Panel parent, float min, float max, int posx, int posy) {
            DevExpress.XtraEditors.SpinEdit spin = new DevExpress.XtraEditors.SpinEdit();
            spin.Properties.MinValue = (decimal)min;
            spin.Properties.MaxValue = (decimal)max;
            spin.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            // Buffered firing mode raises EditValueChanged after a short delay instead of on every
            // change while the user types.
            spin.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;

            // The step starts at 1.0 (digits 10 with scale 1) and is divided by ten once per
            // decimal place. For DecimalPlaces = 2 it goes 1.0 → 0.1 → 0.01; for 0 it stays 1.0.
            decimal inc = new decimal(10, 0, 0, false, 1);
            for (int x = 0; x < ui.DecimalPlaces; x++) {
                inc /= 10;
            }

            spin.Properties.Increment = inc;
            parent.Controls.Add(spin);
            spin.Location = new Point(posx + 15, posy);
            spin.Size = new System.Drawing.Size(70, 20);
            // Dictionary.Add throws on a duplicate key, but each call registers a freshly created
            // control.
            effectPropControlsDic.Add(spin, uiIdx);
            return spin;
        }
        /// <summary>
        /// Builds a float parameter editor from a trackbar and a spin box that mirror each other.
        /// The trackbar works in integer units scaled by EffectSlideRate. Only the trackbar is
        /// registered in effectPropControlsDic and returned.
        /// </summary>
        private DevExpress.XtraEditors.TrackBarControl GetEffectSlideBar(int uiIdx, EffectParameterUI ui, Panel parent, float min, float max, int posx, int posy) {
            DevExpress.XtraEditors.TrackBarControl slider = new DevExpress.XtraEditors.TrackBarControl();
            // A range of 0 to 0 means no bounds were given, so the trackbar falls back to 0..10000
            // raw units. Otherwise min and max are multiplied by EffectSlideRate and truncated to
            // int.
            if (min == 0.0f && max == 0.0f) {
                slider.Properties.Minimum = 0;
                slider.Properties.Maximum = 10000;
            } else {
                slider.Properties.Minimum = (int)(min * EffectSlideRate);
                slider.Properties.Maximum = (int)(max * EffectSlideRate);
            }

            slider.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            // The slider fills the row from posx + 10 to 63 pixels short of the parent's right
            // edge, which leaves room for the 60-pixel spin box. With a parent width of 300 and
            // posx 20, the slider is 300 - 30 - 63 = 207 wide and the spin box starts at x = 30 +
            // 207 = 237.
            slider.Size = new System.Drawing.Size(parent.Width - (posx + 10) - 63, 20);
            parent.Controls.Add(slider);
            slider.Location = new Point(posx + 10, posy);

            DevExpress.XtraEditors.SpinEdit spin = new DevExpress.XtraEditors.SpinEdit();
            spin.ShowToolTips = true;
            spin.ToolTip = ui.Help;

            // The spin box keeps the unscaled range and steps by one hundredth of it; for min 0
            // and max 1 the increment is 0.01.
            spin.Properties.MaxValue = (decimal)max;
            spin.Properties.MinValue = (decimal)min;
            spin.Properties.Increment = (decimal)((max - min) / 100.0f);
            spin.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;

            spin.Size = new System.Drawing.Size(60, 20);

            // The spin box holds its slider in Tag, and the handler reads it back from there to
            // push spin * EffectSlideRate into the trackbar.
            spin.Tag = slider;
            spin.ValueChanged += (o, e) => {
                (spin.Tag as DevExpress.XtraEditors.TrackBarControl).EditValue = (float)((float)spin.Value * EffectSlideRate);
            };

            parent.Controls.Add(spin);
            spin.Location = new Point(slider.Location.X + slider.Width, posy + 1);

            // Moving the trackbar writes its value divided by EffectSlideRate back into the spin
            // box, so each control follows the other.
            slider.ValueChanged += (o, e) => {
                spin.Value = (decimal)(slider.Value / EffectSlideRate);
            };

            effectPropControlsDic.Add(slider, uiIdx);
            return slider;
        }
        /// <summary>
        /// Integer counterpart of GetEffectSlideBar. The trackbar and spin box share the same
        /// unscaled range and copy values to each other directly. Again, only the trackbar is
        /// registered and returned.
        /// </summary>
        private DevExpress.XtraEditors.TrackBarControl GetEffectIntSlideBar(int uiIdx, EffectParameterUI ui, Panel parent, int min, int max, int posx, int posy) {
            DevExpress.XtraEditors.TrackBarControl slider = new DevExpress.XtraEditors.TrackBarControl();
            // With both bounds 0 the trackbar falls back to 0..100.
            if (min == 0 && max == 0) {
                slider.Properties.Minimum = 0;
                slider.Properties.Maximum = 100;
            } else {
                slider.Properties.Minimum = min;
                slider.Properties.Maximum = max;
            }

            slider.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            slider.Size = new System.Drawing.Size(parent.Width - (posx + 10) - 63, 20);
            parent.Controls.Add(slider);
            slider.Location = new Point(posx + 10, posy);

            DevExpress.XtraEditors.SpinEdit spin = new DevExpress.XtraEditors.SpinEdit();
            spin.ShowToolTips = true;
            spin.ToolTip = ui.Help;

            spin.Properties.MaxValue = (decimal)max;
            spin.Properties.MinValue = (decimal)min;
            // The step is one hundredth of the range using integer division, and never drops below
            // 1. A range (max - min) of 50 gives 0 and therefore 1; a range of 300 gives 3.
            spin.Properties.Increment = (decimal)Math.Max((max - min) / 100, 1);
            spin.Properties.EditMask = "F00";
            spin.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            spin.Size = new System.Drawing.Size(60, 20);

            spin.Tag = slider;
            spin.ValueChanged += (o, e) => {
                (spin.Tag as DevExpress.XtraEditors.TrackBarControl).EditValue = (float)((float)spin.Value);
            };

            parent.Controls.Add(spin);
            spin.Location = new Point(slider.Location.X + slider.Width, posy + 1);

            slider.ValueChanged += (o, e) => {
                spin.Value = (decimal)(float)slider.Value;
            };

            effectPropControlsDic.Add(slider, uiIdx);
            return slider;
        }
        /// <summary>
        /// Refreshes the four morph groups (Eyes, Mouse, Brow, Etc) for model. It first points each
        /// group's dropdown at the morph of any selected morph track, then loads the chosen morph's
        /// weight at the current frame into that group's trackbar and spin box.
        /// </summary>
        private void SetMorphControls(Character model) {
            List<SequenceControl> selectedTracks = Controller.ActiveSequencePanel.GetSelectedTracks();
            // Updating is true only while the dropdown selections below are changed, and is
            // cleared before the weights are read.
            Updating = true;

            foreach (SequenceControl seq in selectedTracks) {
                if (seq is MorphSequenceTrack) {
                    MorphSequenceTrack mtrack = seq as MorphSequenceTrack;
                    int idx = mtrack.MorphIndex;
                    // A track's morph is located by reference in the morphList entry for its panel
                    // type, and its position there becomes the dropdown index. When several
                    // selected tracks share a panel type, the last one in selectedTracks wins.
                    if (morphList.ContainsKey(model.modelfile.Morphs[idx].PanelType)) {
                        for (int i = 0; i < morphList[model.modelfile.Morphs[idx].PanelType].Count; i++) {
                            if (morphList[model.modelfile.Morphs[idx].PanelType][i] == model.modelfile.Morphs[idx]) {
                                switch (model.modelfile.Morphs[idx].PanelType) {
                                    case (PanelType.Eyes):
                                        morphEyeDropDownList.SelectedIndex = i;
                                        break;
                                    case (PanelType.Mouse):
                                        morphMouseDropDownList.SelectedIndex = i;
                                        break;
                                    case (PanelType.Brow):
                                        morphBrowDropDownList.SelectedIndex = i;
                                        break;
                                    case (PanelType.Etc):
                                        morphEtcDropDownList.SelectedIndex = i;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            Updating = false;

            // From here morphList must hold all four panel-type keys, since each is indexed
            // directly. Whenever a group has morphs, the model's CurrentSequence has to be a
            // MotionSequence and that group's dropdown needs a valid SelectedIndex.
            MotionSequence seq2 = model.CurrentSequence as MotionSequence;
            float mval = 0;

            // 目 -- eye
            if (morphList[PanelType.Eyes].Count > 0) {
                eyeMorphGroupBox.Enabled = true;
                // The trackbar shows the weight times 100, truncated to int, while the spin box
                // gets the exact value. A weight of 0.756 shows as 75 on the trackbar and 0.756 in
                // the spin box.
                mval = seq2.GetMorph(morphList[PanelType.Eyes][morphEyeDropDownList.SelectedIndex].Index, (long)seq2.Position).weight;
                eyeMorphTrackBar.Value = (int)(mval * 100.0f);
                eyeMorphSpinEdit.Value = (decimal)mval;
            } else {
                // An empty morph list disables the group and zeroes both controls, so no weight
                // from an earlier model remains visible.
                eyeMorphGroupBox.Enabled = false;
                eyeMorphTrackBar.Value = 0;
                eyeMorphSpinEdit.Value = 0;
            }

            // 口 -- mouth
            if (morphList[PanelType.Mouse].Count > 0) {
                mouseMorphGroupBox.Enabled = true;
                mval = seq2.GetMorph(morphList[PanelType.Mouse][morphMouseDropDownList.SelectedIndex].Index, (long)seq2.Position).weight;
                mouseMorphTrackBar.Value = (int)(mval * 100.0f);
                mouseMorphSpinEdit.Value = (decimal)mval;
            } else {
                mouseMorphGroupBox.Enabled = false;
                mouseMorphTrackBar.Value = 0;
                mouseMorphSpinEdit.Value = 0;
            }

            // 眉 -- brow
            if (morphList[PanelType.Brow].Count > 0) {
                browMorphGroupBox.Enabled = true;
                mval = seq2.GetMorph(morphList[PanelType.Brow][morphBrowDropDownList.SelectedIndex].Index, (long)seq2.Position).weight;
                browMorphTrackBar.Value = (int)(mval * 100.0f);
                browMorphSpinEdit.Value = (decimal)mval;
            } else {
                browMorphGroupBox.Enabled = false;
                browMorphTrackBar.Value = 0;
                browMorphSpinEdit.Value = 0;
            }

            // 他 -- etcetera
            if (morphList[PanelType.Etc].Count > 0) {
                etcMorphGroupBox.Enabled = true;
                mval = seq2.GetMorph(morphList[PanelType.Etc][morphEtcDropDownList.SelectedIndex].Index, (long)seq2.Position).weight;
                etcMorphTrackBar.Value = (int)(mval * 100.0f);
                etcMorphSpinEdit.Value = (decimal)mval;
            } else {
                etcMorphGroupBox.Enabled = false;
                etcMorphTrackBar.Value = 0;
                etcMorphSpinEdit.Value = 0;
            }

        }

        private void loadModelCommandBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.OpenModelFile(this);
        }
        /// <summary>
        /// Adds the list entry for a newly loaded object, ignoring a null model. The button gets a
        /// context menu with remove and rename items whose texts depend on the object type, then
        /// goes into the panel for characters, accessories or effects.
        /// </summary>
        private void Controller_AddModel(ModelObject model) {
            if (model != null) {
                ModelToggleButton btn = new ModelToggleButton();
                btn.Size = new Size(50, 50);
                btn.Text = "";
                btn.Thumbnail = model.Thumbnail;
                btn.Margin = new Padding(2);
                btn.Click += new EventHandler(btn_Click);

                ContextMenuStrip ms = new ContextMenuStrip();

                if (model is Character) {
                    ms.Items.Add(MikuMikuMoving.Properties.Resources.ModelContext_Remove + " (" + model.DisplayName + ")", MikuMikuMoving.Properties.Resources.RemoveModel_s, new EventHandler(RemoveModel));
                    ms.Items.Add(MikuMikuMoving.Properties.Resources.ModelContext_Rename, MikuMikuMoving.Properties.Resources.Rename_s, new EventHandler(RenameModel));
                    modelFlowLayoutPanel.Controls.Add(btn);

                    // The thumbnail is appended before the combo item is built, so Images.Count -
                    // 1 is the index of this model's image.
                    relatedImageList.AddImage(model.Thumbnail);

                    DevExpress.XtraEditors.Controls.ImageComboBoxItem item = new DevExpress.XtraEditors.Controls.ImageComboBoxItem();
                    item.Description = model.DisplayName;
                    item.Value = model.ID;
                    item.ImageIndex = relatedImageList.Images.Count - 1;

                    // One item instance is shared by all three related-model dropdowns but
                    // recorded once in RelatedModelButtonToModel. This lets RenameModel update all
                    // three descriptions at once and lets Controller_RemoveObject take it out of
                    // each list.
                    relatedModelDropDownList.Properties.Items.Add(item);
                    RelatedModelButtonToModel.Add(item, model.ID);
                    effRelatedModelDropDownList.Properties.Items.Add(item);
                    camRelatedModelDropDownList.Properties.Items.Add(item);
                } else if (model is Accessory) {
                    ms.Items.Add(MikuMikuMoving.Properties.Resources.ModelContext_AccRemove + " (" + model.DisplayName + ")", MikuMikuMoving.Properties.Resources.RemoveModel_s, new EventHandler(RemoveModel));
                    ms.Items.Add(MikuMikuMoving.Properties.Resources.ModelContext_Rename, MikuMikuMoving.Properties.Resources.Rename_s, new EventHandler(RenameModel));
                    // Accessories and effects get a list button but no related-model item.
                    accFlowLayoutPanel.Controls.Add(btn);
                } else if (model is EffectObject) {
                    ms.Items.Add(MikuMikuMoving.Properties.Resources.ModelContext_EffectRemove + " (" + model.DisplayName + ")", MikuMikuMoving.Properties.Resources.RemoveModel_s, new EventHandler(RemoveModel));
                    ms.Items.Add(MikuMikuMoving.Properties.Resources.ModelContext_Rename, MikuMikuMoving.Properties.Resources.Rename_s, new EventHandler(RenameModel));
                    btn.Image = MikuMikuMoving.Properties.Resources.EffectBack;
                    effectFlowLayoutPanel.Controls.Add(btn);
                }
                btn.ContextMenuStrip = ms;
                ModelButtonToolTip.SetToolTip(btn, model.DisplayName);
                // Every button, whatever its panel, is mapped to the object ID here; the click,
                // rename, remove and exchange handlers all depend on this entry.
                ModelListButtonToModel.Add(btn, model.ID);

                // btn_Click selects the new object and unchecks the buttons, so Checked is set
                // afterwards to show the new button as the chosen one.
                btn_Click(btn, new EventArgs());
                btn.Checked = true;
            }
        }
        /// <summary>
        /// Runs after a rename with the renamed object as sender. Only the tooltips of buttons
        /// whose mapped ID matches are updated; related-model descriptions are handled in
        /// RenameModel.
        /// </summary>
        private void Controller_RenamedModel(object sender, EventArgs e) {
            ModelObject target = sender as ModelObject;
            if (target != null) {
                foreach (ModelToggleButton btn in ModelListButtonToModel.Keys) {
                    if (ModelListButtonToModel[btn] == target.ID) {
                        ModelButtonToolTip.SetToolTip(btn, target.DisplayName);
                    }
                }
            }

        }
        /// <summary>
        /// The menu item's parent strip gives the button the menu was opened on. That button's ID
        /// is made the active object before RemoveActiveObject runs, so the selection has to come
        /// first.
        /// </summary>
        private void RemoveModel(object obj, EventArgs args) {
            if (obj is System.Windows.Forms.ToolStripMenuItem) {
                System.Windows.Forms.ToolStripMenuItem item = (System.Windows.Forms.ToolStripMenuItem)obj;
                System.Windows.Forms.ContextMenuStrip ms = (System.Windows.Forms.ContextMenuStrip)item.GetCurrentParent();
                if (ms.SourceControl is DevExpress.XtraEditors.CheckButton) {
                    // Layout is suspended around the change so the form lays out once afterwards.
                    SuspendLayout();
                    Controller.SelectModelObject(ModelListButtonToModel[ms.SourceControl as DevExpress.XtraEditors.CheckButton]);
                    Controller.RemoveActiveObject();
                    ResumeLayout();
                }
            }
        }


        /// <summary>
        /// Asks for a new display name for the object behind the clicked button. An ID no longer in
        /// Controller.ObjectList, or a cancelled dialog, changes nothing.
        /// </summary>
        private void RenameModel(object obj, EventArgs args) {
            if (obj is System.Windows.Forms.ToolStripMenuItem) {
                System.Windows.Forms.ToolStripMenuItem item = (System.Windows.Forms.ToolStripMenuItem)obj;
                System.Windows.Forms.ContextMenuStrip ms = (System.Windows.Forms.ContextMenuStrip)item.GetCurrentParent();
                if (ms.SourceControl is DevExpress.XtraEditors.CheckButton) {
                    int id = ModelListButtonToModel[ms.SourceControl as DevExpress.XtraEditors.CheckButton];
                    if (Controller.ObjectList.ContainsKey(id)) {
                        RenameNormalDialog dlg = new RenameNormalDialog();
                        dlg.Name = Controller.ObjectList[id].DisplayName;
                        if (dlg.ShowDialog(this) == DialogResult.OK) {
                            SuspendLayout();
                            Controller.RenameModelName(Controller.ObjectList[id], dlg.Name);

                            // Only one related-model item exists per character, so the loop stops
                            // at the first match. Because the item is shared, the new description
                            // shows in all three dropdowns. Accessories and effects have no item
                            // and match nothing.
                            foreach (DevExpress.XtraEditors.Controls.ImageComboBoxItem im in RelatedModelButtonToModel.Keys) {
                                if (RelatedModelButtonToModel[im] == id) {
                                    im.Description = Controller.ObjectList[id].DisplayName;
                                    break;
                                }
                            }
                            ResumeLayout();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves the clicked button to its object ID the same way as RemoveModel and hands it to
        /// Controller.ExchangeObject with this form as owner.
        /// </summary>
        private void ExchangeModel(object obj, EventArgs args) {
            if (obj is System.Windows.Forms.ToolStripMenuItem) {
                System.Windows.Forms.ToolStripMenuItem item = (System.Windows.Forms.ToolStripMenuItem)obj;
                System.Windows.Forms.ContextMenuStrip ms = (System.Windows.Forms.ContextMenuStrip)item.GetCurrentParent();
                if (ms.SourceControl is DevExpress.XtraEditors.CheckButton) {
                    SuspendLayout();
                    Controller.ExchangeObject(this, ModelListButtonToModel[ms.SourceControl as DevExpress.XtraEditors.CheckButton]);
                    ResumeLayout();
                }
            }
        }


        private void loadAccessoryBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.OpenAccessoryFile(this);
        }
        /// <summary>
        /// Turns a click on any list button into a selection. The sender's ID becomes the active
        /// object, and each panel then adjusts bone-marker selection. ButtonCliking stays true for
        /// the whole pass.
        /// </summary>
        private void btn_Click(object sender, EventArgs e) {
            ButtonCliking = true;
            foreach (Control c in modelFlowLayoutPanel.Controls) {
                if (c is DevExpress.XtraEditors.CheckButton) {
                    if (c == sender) {
                        (c as DevExpress.XtraEditors.CheckButton).Checked = false;
                        Controller.SelectModelObject(ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton]);
                    } else {
                        (c as DevExpress.XtraEditors.CheckButton).Checked = false;

                        // 選択切り替え時の処理 -- select process when switching selection
                        if (Controller.ActiveObject != null) {
                            // For every other character button, if the active object has no
                            // selected bone marker, its root frame marker is selected both on
                            // screen and in the current sequence, so some bone stays selected
                            // after switching.
                            bool ok = false;
                            for (int i = 0; i < Controller.ActiveObject.bonemarkercontrols.Length; i++) {
                                ok |= Controller.ActiveObject.bonemarkercontrols[i].Selected;
                            }
                            if (!ok) {
                                //  Forcing the center position to be selected state if it does not select the bone. 
                                if (Controller.ActiveObject.modelfile != null) {
                                    Controller.ActiveObject.bonemarkercontrols[Controller.ActiveObject.modelfile.RootFrameIndex].Selected = true;
                                    Controller.ActiveObject.CurrentSequence.SetBoneSelect(Controller.ActiveObject.modelfile.RootFrameIndex, 0, true);
                                }
                                Controller.RenderPanel.UpdateBoneControl();
                            }
                        }
                    }
                }
            }

            foreach (Control c in accFlowLayoutPanel.Controls) {
                if (c is DevExpress.XtraEditors.CheckButton) {
                    if (c == sender) {
                        (c as DevExpress.XtraEditors.CheckButton).Checked = false;
                        Controller.SelectModelObject(ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton]);
                        // For accessories and effects, the clicked object also gets bone marker 0
                        // selected.
                        Controller.SelectBoneMarker(ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton], 0);
                    } else {
                        (c as DevExpress.XtraEditors.CheckButton).Checked = false;
                        // For buttons other than the sender, marker 0 of the active object is
                        // selected only when the object has at least one marker, which avoids
                        // indexing an empty array.
                        if (Controller.ActiveObject != null && Controller.ActiveObject.bonemarkercontrols.Length > 0) {
                            Controller.ActiveObject.bonemarkercontrols[0].Selected = true;
                            Controller.RenderPanel.UpdateBoneControl();
                        }
                    }
                }
            }
            foreach (Control c in effectFlowLayoutPanel.Controls) {
                if (c is DevExpress.XtraEditors.CheckButton) {
                    if (c == sender) {
                        (c as DevExpress.XtraEditors.CheckButton).Checked = false;
                        Controller.SelectModelObject(ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton]);
                        Controller.SelectBoneMarker(ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton], 0);
                    } else {
                        (c as DevExpress.XtraEditors.CheckButton).Checked = false;
                    }
                }
            }
            ButtonCliking = false;
        }

        private void timelineScrollableControl_SelectedTabPageChanged(object sender, EventArgs e) {

        }

        private void removeModelCommandBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            // The frame loop removes the object later; Controller_RemoveObject then finds its
            // related-model items through RelatedModelButtonToModel.
            Controller.RemoveActiveObject();
        }
        /// <summary>
        /// Tears down every UI piece tied to obj's ID: its list button in whichever panel holds it,
        /// its related-model item in all three dropdowns, and, for effects, the whole property and
        /// offscreen editor.
        /// </summary>
        private void Controller_RemoveObject(ModelObject obj) {
            DevExpress.XtraEditors.CheckButton modelBtn = null;
            DevExpress.XtraEditors.CheckButton accBtn = null;
            DevExpress.XtraEditors.CheckButton effectBtn = null;

            foreach (Control c in modelFlowLayoutPanel.Controls) {
                // Every CheckButton in these panels must have an entry in ModelListButtonToModel,
                // because the indexer throws for an unmapped key.
                if (c is DevExpress.XtraEditors.CheckButton && ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton] == obj.ID) {
                    modelBtn = c as DevExpress.XtraEditors.CheckButton;
                    break;
                }
            }
            foreach (Control c in accFlowLayoutPanel.Controls) {
                if (c is DevExpress.XtraEditors.CheckButton && ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton] == obj.ID) {
                    accBtn = c as DevExpress.XtraEditors.CheckButton;
                    break;
                }
            }
            foreach (Control c in effectFlowLayoutPanel.Controls) {
                if (c is DevExpress.XtraEditors.CheckButton && ModelListButtonToModel[c as DevExpress.XtraEditors.CheckButton] == obj.ID) {
                    effectBtn = c as DevExpress.XtraEditors.CheckButton;
                    break;
                }
            }

            // The related item is removed from each dropdown only if present, so objects without
            // an item cause no error here.
            foreach (DevExpress.XtraEditors.Controls.ImageComboBoxItem im in RelatedModelButtonToModel.Keys) {
                if (RelatedModelButtonToModel[im] == obj.ID) {
                    if (relatedModelDropDownList.Properties.Items.Contains(im)) {
                        relatedModelDropDownList.Properties.Items.Remove(im);
                    }

                    if (effRelatedModelDropDownList.Properties.Items.Contains(im)) {
                        effRelatedModelDropDownList.Properties.Items.Remove(im);
                    }

                    if (camRelatedModelDropDownList.Properties.Items.Contains(im)) {
                        camRelatedModelDropDownList.Properties.Items.Remove(im);
                    }
                }
            }

            // Each button found is disposed, unmapped and taken out of its panel.
            if (modelBtn != null) {
                modelBtn.Dispose();
                ModelListButtonToModel.Remove(modelBtn);
                modelFlowLayoutPanel.Controls.Remove(modelBtn);
            }
            if (accBtn != null) {
                accBtn.Dispose();
                ModelListButtonToModel.Remove(accBtn);
                accFlowLayoutPanel.Controls.Remove(accBtn);
            }
            if (effectBtn != null) {
                effectBtn.Dispose();
                ModelListButtonToModel.Remove(effectBtn);
                effectFlowLayoutPanel.Controls.Remove(effectBtn);

                // Effect property controls are disposed and removed from effPropFlowLayoutPanel.
                // The loop walks effectPropControls, a separate list, so removing them from the
                // panel does not shift its indices.
                for (int i = 0; i < effectPropControls.Count; i++) {
                    effectPropControls[i].Dispose();
                    effPropFlowLayoutPanel.Controls.Remove(effectPropControls[i]);
                }

                // Disposing a child control removes it from its parent's Controls. The collection
                // is therefore copied with ToList first, so it is not modified while being
                // enumerated.
                foreach (Control obch in effectOffscreenPanel.Controls.Cast<Control>().ToList()) {
                    obch.Dispose();
                }

                effectOffscreenPanel.Controls.Clear();

                // The lists and dictionaries are cleared last, so no entry refers to a disposed
                // control, including the control-to-parameter map filled by the editor builders.
                effectPropControls.Clear();
                effectPropDic.Clear();
                effectPropControlsDic.Clear();
            }
        }


        /// <summary>
        /// Each of these ribbon handlers passes straight to one Controller method with no checks of
        /// its own.
        /// </summary>
        private void initBoneButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.InitializeBone();
        }

        private void importVmdButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.ImportVmdFile(this, null);
        }

        private void copyBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.CopySelectedKeyFrames();
        }

        private void pasteBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.PasteKeyFrames();
        }

        private void cutBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.CutKeyFrames();
        }

        private void removeBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            Controller.RemoveKeyFrames();
        }
        /// <summary>
        /// Each play button records itself in PushedPlayButton before starting, so
        /// Controller_StartPlay knows which button to turn into a stop button.
        /// </summary>
        private void playBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            PushedPlayButton = playBarButton;
            Controller.Play();
        }

        private void zeroPlayCommandBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            PushedPlayButton = zeroPlayCommandBarButton;
            Controller.Play(0, 0);
        }

        private void bmarkPlayCommandBarButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            PushedPlayButton = bmarkPlayCommandBarButton;
            Controller.BookmarkPlay();
        }

        private void repeatToggleButton_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args) {
            // The repeat flag is copied from the toggle state on each change.
            Controller.Repeat = repeatToggleButton.Checked;
        }

        /// <summary>
        /// If playback began without a button recording itself, the plain play button is treated as
        /// the one pushed. That button's glyph becomes Stop and it alone stays enabled among the
        /// three play buttons; repeat cannot be toggled during playback.
        /// </summary>
        private void Controller_StartPlay(object sender, EventArgs e) {
            if (PushedPlayButton == null) PushedPlayButton = playBarButton;
            PushedPlayButton.Glyph = MikuMikuMoving.Properties.Resources.Stop;

            repeatToggleButton.Enabled = false;
            playBarButton.Enabled = (PushedPlayButton == playBarButton);
            zeroPlayCommandBarButton.Enabled = (PushedPlayButton == zeroPlayCommandBarButton);
            bmarkPlayCommandBarButton.Enabled = (PushedPlayButton == bmarkPlayCommandBarButton);
            UpdateGUIwhenPlaying(false);
        }

        /// <summary>
        /// Restores the original glyph of whichever button started playback and re-enables every
        /// play control. It then clears PushedPlayButton, so a later start without a button press
        /// falls back to the plain play button.
        /// </summary>
        private void Controller_StopPlay(object sender, EventArgs e) {
            if (PushedPlayButton == playBarButton)
                playBarButton.Glyph = MikuMikuMoving.Properties.Resources.Play;
            if (PushedPlayButton == zeroPlayCommandBarButton)
                zeroPlayCommandBarButton.Glyph = MikuMikuMoving.Properties.Resources.ZeroPlay;
            if (PushedPlayButton == bmarkPlayCommandBarButton)
                bmarkPlayCommandBarButton.Glyph = MikuMikuMoving.Properties.Resources.BookmarkPlay;

            repeatToggleButton.Enabled = true;
            playBarButton.Enabled = true;
            zeroPlayCommandBarButton.Enabled = true;
            bmarkPlayCommandBarButton.Enabled = true;
            UpdateGUIwhenPlaying(true);
            PushedPlayButton = null;
        }
    }
}
