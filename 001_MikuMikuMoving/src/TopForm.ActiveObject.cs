/*
 * Rebuilds the main form's timeline and property panels whenever a different object becomes
 * active, or none is. Controller_ChangeActiveObject first puts a SequencePage for the object's
 * sequence panel (or the controller's null panel) into the timeline area. It then branches on the
 * object's runtime type to fill the matching tab: morph lists, IK checkboxes and bone selection
 * for a Character; generated editors for each visible parameter of an EffectObject; or just a tab
 * and sub-page for the other kinds. Each effect editor writes its edits into the cloned
 * effectPropData, finding its parameter through effectPropControlsDic, and then calls
 * ChangeEffectProperty. Layout of the three affected panels is suspended at the start and resumed
 * at the end. SuspendUpdateProperty is held true for the whole of each type branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


using DevExpress.XtraEditors;

using MikuMikuMoving.Properties;

using SlimDX;


namespace MikuMikuMoving
{
    partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm, IMessageFilter
    {
        /// <summary>
        /// An effect colour component in 0..1 as a colour byte: scaled by 255, truncated and
        /// clamped to 0..255, as Color.FromArgb takes no value outside it.
        /// </summary>
        private static int ColorByte(float component)
        {
            // Clamps to 255 first and then to 0, and casts only after that, so truncation always
            // acts on a value already in range. For example, 0.5 gives 127.5 and then 127; -0.1
            // gives -25.5, which is raised to 0; 1.2 gives 306, which is cut to 255.
            return (int)Math.Max(0, Math.Min(component * 255, 255f));
        }

        /// <summary>
        /// アクティブオブジェクト変更時のコントロール変更(キー入力用プレビューキーダウン含)
        /// </summary>
        /// <param name="obj">選択されたモデルデータ or null</param>
        private void Controller_ChangeActiveObject(ModelObject obj)
        {

            // アクティブパネル変更
            propertyDockPanel.SuspendLayout();
            // The three panels whose child controls are replaced below all have layout suspended
            // here. They are resumed together at the end of the method, so their layout runs once
            // after every control has been added, not once for each Add or Clear.
            timelineScrollableControl.SuspendLayout();
            ikScrollablePanel.SuspendLayout();

            // The timeline area holds exactly one page. The old one is taken out here before
            // either branch adds the new one.
            timelineScrollableControl.Controls.Clear();
            // シーケンスパネルがnullの場合はNullタイムラインを配置する
            if (obj != null && obj.CurrentSequence.SequencePanel != null)
            {
                // A page is built around the object's current sequence panel only when both the
                // object and that panel exist. Every other case falls to the null-timeline branch.
                ActiveSequencePage = new SequencePage(obj.CurrentSequence.SequencePanel);
                // The page is sized to the container before it is added, so it never goes through
                // layout at its default size.
                ActiveSequencePage.Size = timelineScrollableControl.Size;
                // ボーンIndexと表情の一致のため必ず次行でSequencePanelは呼び出す
                Controller.ActiveSequencePanel = obj.CurrentSequence.SequencePanel;
                timelineScrollableControl.Controls.Add(ActiveSequencePage);
                ActiveSequencePage.PreviewKeyDown += SequencePage_PreviewKeyDown;
                // Alt+wheel changes the key-frame width by Delta/600 in float arithmetic. A Delta
                // of 120 widens each frame by 0.2, and -120 narrows it by 0.2. Only pages for a
                // real sequence panel get this handler; the null page never zooms.
                ActiveSequencePage.AltScroll += (o, e) => { Controller.UpdateSequenceSize(SequenceControl.KeyFrameSize.Width + e.Delta / 600.0f); };
                // クリップデータ
                if (obj.CurrentSequence.SequencePanel.MotionClipTrack != null)
                {
                    // The clip operation panel is shown only when the sequence panel carries a
                    // motion clip track, and is hidden otherwise. This keeps it from staying
                    // visible after a switch from an object that had clips.
                    motionClipOperationPanel.Visible = true;
                }
                else
                {
                    motionClipOperationPanel.Visible = false;
                }
            }
            else
            {
                // This branch covers two cases: no active object, and an object whose current
                // sequence has no panel. In both, the timeline shows the controller's shared
                // NullSequencePanel.
                ActiveSequencePage = new SequencePage(Controller.NullSequencePanel);
                // Sized as in the branch above: under Mono a page added at size 0 gets a 1x1 window, and its
                // scroll bars, worked out for the panel's height in that window, throw at the next layout.
                ActiveSequencePage.Size = timelineScrollableControl.Size;
                // The controller's active panel is pointed at the same null panel as the page, so
                // the two never disagree.
                Controller.ActiveSequencePanel = Controller.NullSequencePanel;
                timelineScrollableControl.Controls.Add(ActiveSequencePage);
                ActiveSequencePage.PreviewKeyDown += SequencePage_PreviewKeyDown;
                // 初期状態でセレクトを置いておく
                modelPageViewPage.Select();
                // The null timeline has no clip track, so the clip panel is always hidden here.
                motionClipOperationPanel.Visible = false;
            }


            // モデル
            if (obj is Character)
            {
                // Every type branch below sets this flag on entry and clears it as its last step,
                // so it is true for the whole of the rebuild.
                SuspendUpdateProperty = true;
                Character displayModel = obj as Character;
                modelPageViewPage.Enabled = true;
                // ModelIndex records the character's ID. The accessory, camera and effect branches
                // record theirs in their own index fields.
                ModelIndex = obj.ID;

                // モーフ
                morphList[PanelType.Eyes].Clear();
                morphList[PanelType.Mouse].Clear();
                morphList[PanelType.Brow].Clear();
                morphList[PanelType.Etc].Clear();
                morphEyeDropDownList.Properties.Items.Clear();
                morphMouseDropDownList.Properties.Items.Clear();
                morphBrowDropDownList.Properties.Items.Clear();
                morphEtcDropDownList.Properties.Items.Clear();
                // Each morph goes to the list for its PanelType and, for the four handled types,
                // to the matching dropdown in the same order. Item k of a dropdown is therefore
                // entry k of that type's list. Morphs whose PanelType is not a key of morphList
                // are skipped entirely.
                for (int index = 0; index < displayModel.modelfile.Morphs.Length; index++)
                {
                    if (morphList.ContainsKey(displayModel.modelfile.Morphs[index].PanelType))
                    {
                        morphList[displayModel.modelfile.Morphs[index].PanelType].Add(displayModel.modelfile.Morphs[index]);
                        switch (displayModel.modelfile.Morphs[index].PanelType)
                        {
                            case PanelType.Eyes:
                                morphEyeDropDownList.Properties.Items.Add(displayModel.modelfile.Morphs[index].DisplayName);
                                break;
                            case PanelType.Mouse:
                                morphMouseDropDownList.Properties.Items.Add(displayModel.modelfile.Morphs[index].DisplayName);
                                break;
                            case PanelType.Brow:
                                morphBrowDropDownList.Properties.Items.Add(displayModel.modelfile.Morphs[index].DisplayName);
                                break;
                            case PanelType.Etc:
                                morphEtcDropDownList.Properties.Items.Add(displayModel.modelfile.Morphs[index].DisplayName);
                                break;
                        }
                    }
                }
                // Updating is true only while the four default selections are made, so those four
                // SelectedIndex changes happen under the flag.
                Updating = true;
                // A dropdown with no morphs of its type keeps no selection, since index 0 would be
                // out of range. Each non-empty dropdown starts on its first morph.
                if (morphEyeDropDownList.Properties.Items.Count > 0)
                {
                    morphEyeDropDownList.SelectedIndex = 0;
                }
                if (morphMouseDropDownList.Properties.Items.Count > 0)
                {
                    morphMouseDropDownList.SelectedIndex = 0;
                }
                if (morphBrowDropDownList.Properties.Items.Count > 0)
                {
                    morphBrowDropDownList.SelectedIndex = 0;
                }
                if (morphEtcDropDownList.Properties.Items.Count > 0)
                {
                    morphEtcDropDownList.SelectedIndex = 0;
                }
                Updating = false;
                // SetMorphControls is called only after every dropdown has its default selection
                // and Updating is false again.
                SetMorphControls(obj as Character);

                // The tab is reassigned only when a different page is showing, so an
                // already-selected tab is not set again.
                if (modeTabControl.SelectedTabPage != modelPageViewPage) modeTabControl.SelectedTabPage = modelPageViewPage;

                // The loop walks a copied list because disposing a control takes it out of its
                // parent's Controls collection, which would change the collection during
                // enumeration. Only CheckEdit children are disposed; any other child is detached
                // by the Clear below.
                foreach (Control item in ikScrollablePanel.Controls.Cast<Control>().ToList())
                {
                    if((item as CheckEdit) != null)
                    {
                        item.Dispose();
                    }
                }
                ikScrollablePanel.Controls.Clear();
                // ikcheckboxlist is rebuilt in step with the panel, so entry i is the checkbox for
                // IK entry i.
                ikcheckboxlist.Clear();
                // One checkbox per IK entry. The enable state is read from ikEnableList at the
                // same index, so that list must have at least IKList.Count entries.
                for (int i = 0; i < displayModel.modelfile.IKList.Count; i++)
                {
                    CheckEdit ch = new CheckEdit();
                    // Checked is set before CheckedChanged is subscribed, so loading the stored
                    // state does not run checkbox_ToggleStateChanged.
                    ch.Checked = displayModel.propSequence.Propdata.ikEnableList[i];
                    ch.Text = displayModel.modelfile.IKList[i].Frame.Bone.DisplayName;
                    ch.CheckedChanged += checkbox_ToggleStateChanged;
                    this.ikScrollablePanel.Controls.Add(ch);
                    ikcheckboxlist.Add(ch);
                    // Dock Top with BringToFront on each new box makes later boxes dock beneath
                    // earlier ones. The panel therefore lists the IK entries top to bottom in
                    // IKList order.
                    ch.Dock = DockStyle.Top;
                    ch.BringToFront();
                }

                // ボーン
                relatedlist.Clear();
                // relatedlist gets a copy of the entries of the character's relatedList array, in
                // array order.
                for (int i = 0; i < (obj as Character).propSequence.Propdata.relatedList.Length; i++)
                {
                    relatedlist.Add((obj as Character).propSequence.Propdata.relatedList[i]);
                }
                // isboneselect becomes true if any bone marker is selected. When none is, the root
                // frame is selected both on its marker and in the current sequence, so a character
                // is never entered with no bone selected. The marker array is indexed by frame
                // index here, the same way RootFrameIndex is used.
                bool isboneselect = false;
                for (int i = 0; i < obj.bonemarkercontrols.Length; i++)
                {
                    isboneselect |= obj.bonemarkercontrols[i].Selected;
                }
                if (!isboneselect)
                {
                    obj.bonemarkercontrols[obj.modelfile.RootFrameIndex].Selected = true;
                    obj.CurrentSequence.SetBoneSelect(obj.modelfile.RootFrameIndex, 0, true);
                }
                
                if (modeTabControl.SelectedTabPage != modelPageViewPage) modeTabControl.SelectedTabPage = modelPageViewPage;
                // The tab-change handler is called directly with empty event arguments, so the
                // panel that depends on the selected interop tab is refreshed for the new
                // character without a real tab change.
                interopPageView_SelectedTabPageChanged(interopPageView, new DevExpress.XtraTab.TabPageChangedEventArgs(null, null));

                SuspendUpdateProperty = false;
            }
            // アクセサリ
            else if (obj is Accessory)
            {
                SuspendUpdateProperty = true;
                // Marker 0 is selected unconditionally, whatever was selected before.
                obj.bonemarkercontrols[0].Selected = true;
                accPageViewPage.Enabled = true;
                AccessoryIndex = obj.ID;

                if (modeTabControl.SelectedTabPage != accPageViewPage) modeTabControl.SelectedTabPage = accPageViewPage;
                // The tab is switched before ChangeAccessoryProperty runs, and the selection
                // colour is refreshed after it.
                ChangeAccessoryProperty();
                obj.CurrentSequence.SequencePanel.UpdateSelectionColor();

                if (modeTabControl.SelectedTabPage != accPageViewPage) modeTabControl.SelectedTabPage = accPageViewPage;
                // As in the character branch, the interop handler is invoked directly so its
                // dependent panel is refreshed for this accessory.
                accInteropPageView_SelectedTabPageChanged(accInteropPageView, new DevExpress.XtraTab.TabPageChangedEventArgs(null, null));

                SuspendUpdateProperty = false;
            }
            // カメラ
            else if (obj is CameraObject)
            {
                SuspendUpdateProperty = true;
                // The camera page hosts several object kinds. The camera, light, project and
                // filter branches all write CameraIndex and differ only in the property sub-page
                // they show.
                CameraIndex = obj.ID;

                if (modeTabControl.SelectedTabPage != cameraPageViewPage) modeTabControl.SelectedTabPage = cameraPageViewPage;
                // SelectedType picks the sub-page: Camera shows the camera properties and Property
                // shows the property data. Any other value falls back to the camera properties.
                if ((obj as CameraObject).SelectedType == CameraKeyType.Camera)
                {
                    camPropertyPageView.SelectedTabPage = cameraPropPageViewPage;
                }
                else if ((obj as CameraObject).SelectedType == CameraKeyType.Property)
                {
                    camPropertyPageView.SelectedTabPage = camPropDataPageViewPage;
                }
                else
                {
                    camPropertyPageView.SelectedTabPage = cameraPropPageViewPage;
                }
                // The interop handler is called directly here as well, to refresh the dependent
                // camera panel.
                cameraInteropPageView_SelectedPageChanged(cameraInteropPageView, new DevExpress.XtraTab.TabPageChangedEventArgs(null, null));
                SuspendUpdateProperty = false;
            }
            // ライト
            else if (obj is LightObject)
            {
                SuspendUpdateProperty = true;
                // A light writes its ID to CameraIndex, not to a field of its own, and opens the
                // light sub-page of the camera tab.
                CameraIndex = obj.ID;

                if (modeTabControl.SelectedTabPage != cameraPageViewPage) modeTabControl.SelectedTabPage = cameraPageViewPage;
                camPropertyPageView.SelectedTabPage = lightPropPageViewPage;

                SuspendUpdateProperty = false;
            }
            // エフェクト
            else if (obj is EffectObject)
            {
                SuspendUpdateProperty = true;
                EffectObject eff = obj as EffectObject;
                EffectIndex = obj.ID;

                // パラメータ
                for (int i = 0; i < effectPropControls.Count; i++)
                {
                    effectPropControls[i].Dispose();
                    effPropFlowLayoutPanel.Controls.Remove(effectPropControls[i]);
                }
                effectPropControls.Clear();
                effectPropDic.Clear();
                effectPropControlsDic.Clear();
                // The editors below work on a clone, not on the sequence's own property data.
                // Every edit writes into effectPropData and then calls ChangeEffectProperty.
                effectPropData = (EffectPropertyData)eff.propSequence.Propdata.Clone();

                for (int i = 0; i < eff.UIParameters.Count; i++)
                {
                    // Object-type parameters and hidden parameters get no pane and no
                    // effectPropDic entry. effectPropDic is keyed by the parameter's position i,
                    // not by a running count, so its keys can have gaps.
                    if (eff.UIParameters[i].UIType == UIType.Object || !eff.UIParameters[i].Visible) continue;

                    var param = eff.UIParameters[i];
                    // effectPropDic[i] collects every editor built for parameter i: one for
                    // scalars, checkboxes, colours and strings, and one per component for vectors.
                    effectPropDic.Add(i, new List<Control>());
                    // 空のペインを作成しておく
                    Panel emptyan = new Panel();
                    emptyan.AutoSize = false;
                    emptyan.Size = new Size(240, 20);
                    effPropFlowLayoutPanel.Controls.Add(emptyan);
                    effectPropControls.Add(emptyan);
                    switch (param.UIType)
                    {
                        case UIType.Checkbox:
                            {
                                CheckEdit cbox = new CheckEdit();
                                cbox.Text = param.UIName;
                                cbox.ShowToolTips = true;
                                cbox.ToolTip = param.Help;
                                // effectPropControlsDic maps each editor to its parameter index.
                                // Every handler finds its parameter through the sender o rather
                                // than through the loop variable.
                                effectPropControlsDic.Add(cbox, i);
                                // CheckedChanged is subscribed before Checked is set from the
                                // stored value. When the stored value is true, the assignment
                                // fires the handler once, which writes the same value back and
                                // calls ChangeEffectProperty.
                                cbox.CheckedChanged += (o, e) =>
                                {
                                    effectPropData.parameters[effectPropControlsDic[o]].SetValue(cbox.Checked);
                                    ChangeEffectProperty();
                                };
                                if (effectPropData.parameters[i].GetValue<bool>())
                                {
                                    cbox.Checked = true;
                                }
                                else
                                {
                                    cbox.Checked = false;
                                }
                                emptyan.Controls.Add(cbox);
                                cbox.Location = new Point(3, 1);
                                effectPropDic[i].Add(cbox);
                            }
                            break;
                        // A colour parameter gets a label and, 3 pixels to its right, a 20x20
                        // swatch. Clicking the swatch opens a picker.
                        case UIType.Color:
                            {
                                LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                ColorPanel pnl = new ColorPanel();
                                pnl.Size = new Size(20, 20);
                                effectPropControlsDic.Add(pnl, i);
                                switch (param.ValueType)
                                {
                                    // Float3 colours have no alpha. The picker hides alpha and the
                                    // swatch is always opaque.
                                    case ParamValueType.Float3:
                                        {
                                            Vector3 val = effectPropData.parameters[i].GetValue<Vector3>();
                                            // Float3 colour components in 0..1 map to bytes by
                                            // multiplying by 255 and truncating; for example, 0.5
                                            // becomes 127. Components outside 0..1 are
                                            // clamped to 0..255.
                                            pnl.BackColor = Color.FromArgb(255, ColorByte(val.X), ColorByte(val.Y), ColorByte(val.Z));
                                            pnl.MouseClick += (o, e) =>
                                            {
                                                using (ColorPickerDialog dlg = new ColorPickerDialog())
                                                {
                                                    dlg.DrawAlpha = false;
                                                    dlg.Color = pnl.BackColor;
                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                    {
                                                        pnl.BackColor = dlg.Color;
                                                        // The chosen colour goes back as bytes divided by
                                                        // 255, so a round trip is not exact. For example, a
                                                        // stored 0.5 shows as 127 and comes back as about
                                                        // 0.498 after the user confirms the dialog.
                                                        effectPropData.parameters[effectPropControlsDic[o]].SetValue(new Vector3(dlg.Color.R / 255.0f, dlg.Color.G / 255.0f, dlg.Color.B / 255.0f));
                                                        ChangeEffectProperty();
                                                    }
                                                }
                                            };
                                            effectPropDic[i].Add(pnl);
                                        }
                                        break;
                                    // Float4 colours carry alpha. The picker is left able to draw
                                    // alpha, and the result's A channel is stored as W.
                                    case ParamValueType.Float4:
                                        {
                                            Vector4 val = effectPropData.parameters[i].GetValue<Vector4>();
                                            // Components are clamped to 0..255.
                                            // W becomes the alpha channel, which is the first
                                            // argument of FromArgb; for example, W = 1.2 gives an
                                            // alpha of 255.
                                            pnl.BackColor = Color.FromArgb(ColorByte(val.W), ColorByte(val.X), ColorByte(val.Y), ColorByte(val.Z));
                                            pnl.MouseClick += (o, e) =>
                                            {
                                                using (ColorPickerDialog dlg = new ColorPickerDialog())
                                                {
                                                    dlg.Color = pnl.BackColor;
                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                    {
                                                        pnl.BackColor = dlg.Color;
                                                        // The vector is rebuilt in X, Y, Z, W order from R,
                                                        // G, B and then A, matching the FromArgb mapping
                                                        // used to show it.
                                                        effectPropData.parameters[effectPropControlsDic[o]].SetValue(new Vector4(dlg.Color.R / 255.0f, dlg.Color.G / 255.0f, dlg.Color.B / 255.0f, dlg.Color.A / 255.0f));
                                                        ChangeEffectProperty();
                                                    }
                                                }
                                            };
                                            effectPropDic[i].Add(pnl);
                                        }
                                        break;
                                }
                                emptyan.Controls.Add(pnl);
                                // The swatch sits 3 pixels right of the label. It is added to the
                                // pane whatever the value type, but only Float3 and Float4 give it
                                // a colour and a click handler.
                                pnl.Location = new Point(label.Location.X + label.Width + 3, 0);
                            }
                            break;
                        case UIType.Spinner:
                        // Spinner and Numeric build the same spin editors. The value type picks
                        // how many of them are made: one for Int and Float, and one per component
                        // for Float2 to Float4.
                        case UIType.Numeric:
                            switch (param.ValueType)
                            {
                                case ParamValueType.Int:
                                    {
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        // Scalar bounds are packed into the X of a Vector4 so all
                                        // value types pass their limits to GetEffectSpinEditor the
                                        // same way. The other components stay 0 and are unused
                                        // here.
                                        Vector4 min = new Vector4((int)param.MinValue, 0f, 0f, 0f);
                                        Vector4 max = new Vector4((int)param.MaxValue, 0f, 0f, 0f);
                                        Vector4 value = new Vector4(effectPropData.parameters[i].GetValue<int>(), 0f, 0f, 0f);
                                        SpinEdit edit = GetEffectSpinEditor(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        // The stored value is copied into the editor only if it
                                        // lies within the editor's bounds. For min 0, max 10 and a
                                        // stored 12, the editor keeps the value it was created
                                        // with, and the parameter keeps 12 until the user changes
                                        // the editor.
                                        if ((decimal)value.X >= edit.Properties.MinValue && (decimal)value.X <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.X;
                                        }
                                        // ValueChanged is subscribed after the initial value is
                                        // set, so loading the stored value writes nothing back.
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            // The decimal editor value is cast to int, which
                                            // truncates toward zero.
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<int>((int)(o as SpinEdit).Value);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);
                                    }
                                    break;
                                case ParamValueType.Float:
                                    {
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        Vector4 min = new Vector4((float)param.MinValue, 0f, 0f, 0f);
                                        Vector4 max = new Vector4((float)param.MaxValue, 0f, 0f, 0f);
                                        Vector4 value = new Vector4(effectPropData.parameters[i].GetValue<float>(), 0f, 0f, 0f);
                                        SpinEdit edit = GetEffectSpinEditor(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        if ((decimal)value.X >= edit.Properties.MinValue && (decimal)value.X <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.X;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<float>((float)(o as SpinEdit).Value);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);
                                    }
                                    break;
                                case ParamValueType.Float2:
                                    {
                                        // Float2 takes two rows: X at y 0, and Y at y 20 with its
                                        // label at y 21. Both editors share parameter index i.
                                        emptyan.Height = 40;
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        label.Text += " X:";
                                        Vector4 min = new Vector4((Vector2)param.MinValue, 0f, 0f);
                                        Vector4 max = new Vector4((Vector2)param.MaxValue, 0f, 0f);
                                        Vector4 value = new Vector4(effectPropData.parameters[i].GetValue<Vector2>(), 0f, 0f);
                                        SpinEdit edit = GetEffectSpinEditor(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        if ((decimal)value.X >= edit.Properties.MinValue && (decimal)value.X <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.X;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            // Each component handler reads the current vector,
                                            // replaces its own component and writes the whole
                                            // vector back. An edit in one component's editor
                                            // therefore keeps the values already set through the
                                            // others.
                                            Vector2 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector2>();
                                            val.X = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector2>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);

                                        // The second label is placed 1 pixel below its row top,
                                        // matching the first label's offset of 1 from y 0.
                                        label = GetEffectLabel(param, emptyan, 3, 20 + 1);
                                        label.Text += " Y:";
                                        edit = GetEffectSpinEditor(i, param, emptyan, min.Y, max.Y, label.Location.X + label.Width + 3, 20);
                                        if ((decimal)value.Y >= edit.Properties.MinValue && (decimal)value.Y <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.Y;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector2 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector2>();
                                            val.Y = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector2>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);
                                    }
                                    break;
                                case ParamValueType.Float3:
                                    {
                                        // Float3 takes three 20-pixel rows, X, Y and Z, in a
                                        // 60-pixel pane. The bounds of each row come from the
                                        // matching component of the Vector3 limits.
                                        emptyan.Height = 60;
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        label.Text += " X:";
                                        Vector4 min = new Vector4((Vector3)param.MinValue, 0f);
                                        Vector4 max = new Vector4((Vector3)param.MaxValue, 0f);
                                        Vector4 value = new Vector4(effectPropData.parameters[i].GetValue<Vector3>(), 0f);
                                        SpinEdit edit = GetEffectSpinEditor(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        if ((decimal)value.X >= edit.Properties.MinValue && (decimal)value.X <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.X;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector3 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector3>();
                                            val.X = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector3>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);

                                        label = GetEffectLabel(param, emptyan, 3, 20 + 1);
                                        label.Text += " Y:";
                                        edit = GetEffectSpinEditor(i, param, emptyan, min.Y, max.Y, label.Location.X + label.Width + 3, 20);
                                        if ((decimal)value.Y >= edit.Properties.MinValue && (decimal)value.Y <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.Y;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector3 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector3>();
                                            val.Y = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector3>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);

                                        // Z is the third row, at y 40.
                                        label = GetEffectLabel(param, emptyan, 3, 40 + 1);
                                        label.Text += " Z:";
                                        edit = GetEffectSpinEditor(i, param, emptyan, min.Z, max.Z, label.Location.X + label.Width + 3, 40);
                                        if ((decimal)value.Z >= edit.Properties.MinValue && (decimal)value.Z <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.Z;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector3 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector3>();
                                            val.Z = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector3>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);
                                    }
                                    break;
                                case ParamValueType.Float4:
                                    {
                                        // Float4 takes four rows in an 80-pixel pane. Its limits
                                        // and value are already Vector4, so no packing is needed.
                                        emptyan.Height = 80;
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        label.Text += " X:";
                                        Vector4 min = (Vector4)param.MinValue;
                                        Vector4 max = (Vector4)param.MaxValue;
                                        Vector4 value = effectPropData.parameters[i].GetValue<Vector4>();
                                        SpinEdit edit = GetEffectSpinEditor(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        if ((decimal)value.X >= edit.Properties.MinValue && (decimal)value.X <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.X;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.X = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);

                                        label = GetEffectLabel(param, emptyan, 3, 20 + 1);
                                        label.Text += " Y:";
                                        edit = GetEffectSpinEditor(i, param, emptyan, min.Y, max.Y, label.Location.X + label.Width + 3, 20);
                                        if ((decimal)value.Y >= edit.Properties.MinValue && (decimal)value.Y <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.Y;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.Y = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);

                                        label = GetEffectLabel(param, emptyan, 3, 40 + 1);
                                        label.Text += " Z:";
                                        edit = GetEffectSpinEditor(i, param, emptyan, min.Z, max.Z, label.Location.X + label.Width + 3, 40);
                                        if ((decimal)value.Z >= edit.Properties.MinValue && (decimal)value.Z <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.Z;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.Z = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);

                                        // W is the fourth row, at y 60, with its own W bounds.
                                        label = GetEffectLabel(param, emptyan, 3, 60 + 1);
                                        label.Text += " W:";
                                        edit = GetEffectSpinEditor(i, param, emptyan, min.W, max.W, label.Location.X + label.Width + 3, 60);
                                        if ((decimal)value.W >= edit.Properties.MinValue && (decimal)value.W <= edit.Properties.MaxValue)
                                        {
                                            edit.Value = (decimal)value.W;
                                        }
                                        edit.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.W = (float)(o as SpinEdit).Value;
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(edit);
                                    }
                                    break;
                            }
                            break;
                        case UIType.Slider:
                            switch (param.ValueType)
                            {
                                // Int sliders use GetEffectIntSlideBar with the raw bounds. The
                                // stored value is assigned directly, with no range check like the
                                // spin editors'.
                                case ParamValueType.Int:
                                    {
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        int min = (int)param.MinValue;
                                        int max = (int)param.MaxValue;
                                        int value = effectPropData.parameters[i].GetValue<int>();
                                        TrackBarControl tcntrl = GetEffectIntSlideBar(i, param, emptyan, min, max, label.Location.X + label.Width + 3, 0);
                                        tcntrl.Value = value;
                                        // The slider position is written back unchanged as the int
                                        // parameter.
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<int>((o as TrackBarControl).Value);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);
                                    }
                                    break;
                                case ParamValueType.Float:
                                    {
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        Vector4 min = new Vector4((float)param.MinValue, 0f, 0f, 0f);
                                        Vector4 max = new Vector4((float)param.MaxValue, 0f, 0f, 0f);
                                        Vector4 value = new Vector4(effectPropData.parameters[i].GetValue<float>(), 0f, 0f, 0f);
                                        TrackBarControl tcntrl = GetEffectSlideBar(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        // Float sliders hold integers: the slider position is the
                                        // value times EffectSlideRate, cut to an int. The handler
                                        // divides the position by EffectSlideRate again, so
                                        // precision finer than one slider step is lost.
                                        tcntrl.Value = (int)(value.X * EffectSlideRate);
                                        // As with the spin editors, this handler is attached only
                                        // after the initial position is set, so loading does not
                                        // write back.
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<float>((float)((o as TrackBarControl).Value / EffectSlideRate));
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);
                                    }
                                    break;
                                case ParamValueType.Float2:
                                    {
                                        // Float2 sliders use the same two-row layout as the Float2
                                        // spin editors.
                                        emptyan.Height = 40;
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        label.Text += " X:";
                                        Vector4 min = new Vector4((Vector2)param.MinValue, 0f, 0f);
                                        Vector4 max = new Vector4((Vector2)param.MaxValue, 0f, 0f);
                                        Vector4 value = new Vector4(effectPropData.parameters[i].GetValue<Vector2>(), 0f, 0f);
                                        TrackBarControl tcntrl = GetEffectSlideBar(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        tcntrl.Value = (int)(value.X * EffectSlideRate);
                                        // The X handler reads the current vector and replaces only
                                        // X, so a Y set through the second slider is kept.
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector2 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector2>();
                                            val.X = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector2>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);

                                        label = GetEffectLabel(param, emptyan, 3, 20 + 1);
                                        label.Text += " Y:";
                                        tcntrl = GetEffectSlideBar(i, param, emptyan, min.Y, max.Y, label.Location.X + label.Width + 3, 20);
                                        tcntrl.Value = (int)(value.Y * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector2 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector2>();
                                            val.Y = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector2>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);
                                    }
                                    break;
                                case ParamValueType.Float3:
                                    {
                                        // Three slider rows, X, Y and Z, each scaled by
                                        // EffectSlideRate in the same way as the scalar slider.
                                        emptyan.Height = 60;
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        label.Text += " X:";
                                        Vector4 min = new Vector4((Vector3)param.MinValue, 0f);
                                        Vector4 max = new Vector4((Vector3)param.MaxValue, 0f);
                                        Vector4 value = new Vector4(effectPropData.parameters[i].GetValue<Vector3>(), 0f);
                                        TrackBarControl tcntrl = GetEffectSlideBar(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        tcntrl.Value = (int)(value.X * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector3 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector3>();
                                            val.X = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector3>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);

                                        label = GetEffectLabel(param, emptyan, 3, 20 + 1);
                                        label.Text += " Y:";
                                        tcntrl = GetEffectSlideBar(i, param, emptyan, min.Y, max.Y, label.Location.X + label.Width + 3, 20);
                                        tcntrl.Value = (int)(value.Y * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector3 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector3>();
                                            val.Y = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector3>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);

                                        label = GetEffectLabel(param, emptyan, 3, 40 + 1);
                                        label.Text += " Z:";
                                        tcntrl = GetEffectSlideBar(i, param, emptyan, min.Z, max.Z, label.Location.X + label.Width + 3, 40);
                                        tcntrl.Value = (int)(value.Z * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector3 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector3>();
                                            val.Z = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector3>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);
                                    }
                                    break;
                                case ParamValueType.Float4:
                                    {
                                        // Four slider rows in an 80-pixel pane, using the Vector4
                                        // bounds directly.
                                        emptyan.Height = 80;
                                        LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                        label.Text += " X:";
                                        Vector4 min = (Vector4)param.MinValue;
                                        Vector4 max = (Vector4)param.MaxValue;
                                        Vector4 value = effectPropData.parameters[i].GetValue<Vector4>();
                                        TrackBarControl tcntrl = GetEffectSlideBar(i, param, emptyan, min.X, max.X, label.Location.X + label.Width + 3, 0);
                                        tcntrl.Value = (int)(value.X * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.X = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);

                                        label = GetEffectLabel(param, emptyan, 3, 20 + 1);
                                        label.Text += " Y:";
                                        tcntrl = GetEffectSlideBar(i, param, emptyan, min.Y, max.Y, label.Location.X + label.Width + 3, 20);
                                        tcntrl.Value = (int)(value.Y * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.Y = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);

                                        label = GetEffectLabel(param, emptyan, 3, 40 + 1);
                                        label.Text += " Z:";
                                        tcntrl = GetEffectSlideBar(i, param, emptyan, min.Z, max.Z, label.Location.X + label.Width + 3, 40);
                                        tcntrl.Value = (int)(value.Z * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.Z = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);

                                        label = GetEffectLabel(param, emptyan, 3, 60 + 1);
                                        label.Text += " W:";
                                        tcntrl = GetEffectSlideBar(i, param, emptyan, min.W, max.W, label.Location.X + label.Width + 3, 60);
                                        // W is the fourth row, scaled by EffectSlideRate like the
                                        // other three.
                                        tcntrl.Value = (int)(value.W * EffectSlideRate);
                                        tcntrl.ValueChanged += (o, e) =>
                                        {
                                            Vector4 val = effectPropData.parameters[effectPropControlsDic[o]].GetValue<Vector4>();
                                            val.W = (float)((o as TrackBarControl).Value / EffectSlideRate);
                                            effectPropData.parameters[effectPropControlsDic[o]].SetValue<Vector4>(val);
                                            ChangeEffectProperty();
                                        };
                                        effectPropDic[i].Add(tcntrl);
                                    }
                                    break;
                            }
                            break;
                        case UIType.String:
                            {
                                // A string parameter gets a text box filling the rest of the
                                // 240-pixel pane. With the label at x 3 and 60 pixels wide, the
                                // box is 240 - (3 + 60 + 3) = 174 wide.
                                LabelControl label = GetEffectLabel(param, emptyan, 3, 1);
                                TextEdit tedit = new TextEdit();
                                tedit.Size = new Size(emptyan.Width - (label.Location.X + label.Width + 3), 20);
                                // The text is loaded before TextChanged is subscribed, so loading
                                // does not call ChangeEffectProperty.
                                tedit.Text = effectPropData.parameters[i].GetValue<string>();
                                tedit.TextChanged += (o, e) =>
                                {
                                    ChangeEffectProperty();
                                };
                                emptyan.Controls.Add(tedit);
                                tedit.Location = new Point(label.Location.X + label.Width + 3, 0);
                                // The text box is registered in effectPropControlsDic and
                                // effectPropDic like every other editor.
                                effectPropControlsDic.Add(tedit, i);
                                effectPropDic[i].Add(tedit);
                            }
                            break;
                    }
                }

                // オフスクリーン
                foreach (Control item in effectOffscreenPanel.Controls.Cast<Control>().ToList())
                {
                    item.Dispose();
                }
                effectOffscreenPanel.Controls.Clear();

                // One 100x40 row per offscreen entry, docked to the top of the panel. The row's
                // label shows the entry's name and description on two lines.
                for (int i = 0; i < eff.EntireEffect.OffscreenList.Count; i++)
                {
                    PanelControl normal = new PanelControl();
                    normal.Size = new Size(100, 40);
                    normal.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                    normal.Padding = new Padding(2);
                    LabelControl effbtnlabel = new LabelControl();
                    effbtnlabel.Text = eff.EntireEffect.OffscreenList[i].Name + Environment.NewLine + eff.EntireEffect.OffscreenList[i].Description;
                    effbtnlabel.AutoSize = true;
                    normal.Controls.Add(effbtnlabel);
                    effbtnlabel.Dock = DockStyle.Left;
                    effectOffscreenPanel.Controls.Add(normal);
                    normal.Dock = DockStyle.Top;
                    // オフスクリーンボタン
                    IndexedRadButton offbtn = new IndexedRadButton();
                    // The button stores its offscreen index, so the shared offbtn_Click handler
                    // can tell which entry was clicked.
                    offbtn.Index = i;
                    offbtn.Image = Resources.Offscreen_L;
                    offbtn.Text = "";
                    offbtn.Size = new Size(40, 40);
                    offbtn.Click += new EventHandler(offbtn_Click);
                    normal.Controls.Add(offbtn);
                    // The button is added after the label and both dock left, so docking places
                    // the button at the row's left edge with the label to its right.
                    offbtn.Dock = DockStyle.Left;
                }

                if (modeTabControl.SelectedTabPage != effectPageViewPage) modeTabControl.SelectedTabPage = effectPageViewPage;

                // ChangeEffectProperty runs once after every editor has been built, in addition to
                // the calls made by individual handlers.
                ChangeEffectProperty();

                SuspendUpdateProperty = false;
            }
            // プロジェクト
            else if (obj is ProjectObject)
            {
                SuspendUpdateProperty = true;
                // A project object, like a light, writes CameraIndex and selects a sub-page of the
                // camera tab, here the self-shadow page.
                CameraIndex = obj.ID;

                if (modeTabControl.SelectedTabPage != cameraPageViewPage) modeTabControl.SelectedTabPage = cameraPageViewPage;
                camPropertyPageView.SelectedTabPage = selfShadowPageViewPage;

                SuspendUpdateProperty = false;
            }
            // フィルタ
            else if (obj is FilterObject)
            {
                SuspendUpdateProperty = true;
                // A filter object also writes CameraIndex, and opens the filter sub-page.
                CameraIndex = obj.ID;

                if (modeTabControl.SelectedTabPage != cameraPageViewPage) modeTabControl.SelectedTabPage = cameraPageViewPage;
                camPropertyPageView.SelectedTabPage = filterPageViewPage;

                SuspendUpdateProperty = false;
            }

            // The list buttons are re-synced only when ButtonCliking is false.
            if (!ButtonCliking)
            {
                // アクティブボタンのアクティブ化
                foreach (Control item in modelFlowLayoutPanel.Controls)
                {
                    // In each of the three list panels, a check button is checked exactly when its
                    // mapped ID equals the active object's ID. With no active object, all are
                    // cleared. Every CheckButton in these panels must be a key of
                    // ModelListButtonToModel, or the lookup throws.
                    if (item is CheckButton)
                    {
                        if (obj != null && ModelListButtonToModel[item as CheckButton] == obj.ID)
                        {
                            (item as CheckButton).Checked = true;
                        }
                        else
                        {
                            (item as CheckButton).Checked = false;
                        }
                    }
                }
                // The accessory buttons are matched through the same map as the model buttons.
                foreach (Control item in accFlowLayoutPanel.Controls)
                {
                    if (item is CheckButton)
                    {
                        if (obj != null && ModelListButtonToModel[item as CheckButton] == obj.ID)
                        {
                            (item as CheckButton).Checked = true;
                        }
                        else
                        {
                            (item as CheckButton).Checked = false;
                        }
                    }
                }
                // The effect buttons use the same rule and the same map.
                foreach (Control item in effectFlowLayoutPanel.Controls)
                {
                    if (item is CheckButton)
                    {
                        if (obj != null && ModelListButtonToModel[item as CheckButton] == obj.ID)
                        {
                            (item as CheckButton).Checked = true;
                        }
                        else
                        {
                            (item as CheckButton).Checked = false;
                        }
                    }
                }
            }

            // Resumes the three panels suspended at the top, so the controls added above are laid
            // out now.
            timelineScrollableControl.ResumeLayout();
            propertyDockPanel.ResumeLayout();
            ikScrollablePanel.ResumeLayout();
        }
    }
}
