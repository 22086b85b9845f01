/*
 * Fills the main form's property panels (effect bone and parameters, camera key, project, filter
 * and caption) from the controller's objects. The Controller_Update handlers react to controller
 * events, pick the relevant object and pass it to a matching Set method. Each Set method converts
 * stored values for display: radians become degrees, fractions become hundredths on track bars,
 * 0..1 colour components become bytes, and effect numbers are clamped into their editor's range.
 * The form-wide Updating flag is shared by all of them. It is raised while controls are written
 * and lowered afterwards, and Controller_UpdateCamera and Controller_UpdateCaptionLocation only do
 * their guarded work while it is false. Effect parameters are written through effectPropDic, which
 * maps a parameter index to the controls generated for that parameter.
 */
using System;
using System.Windows.Forms;
using SlimDX;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Xml.Serialization;
using System.Linq;
using System.Security.Cryptography;

namespace MikuMikuMoving
{
    internal partial class TopForm : RibbonForm, System.Windows.Forms.IMessageFilter
    {
        #region エフェクトの設定
        /// <summary>
        /// Fills the effect property page from the selection. Bone position and rotation are shown
        /// only when exactly one track is selected and it is a BoneSequenceTrack. Effect parameters
        /// are reloaded whenever the model is an EffectObject, whatever the selection.
        /// </summary>
        private void SetEffectBoneProperty(ModelObject model,SequenceControl selectCtrl,  int selectCount)
        {
            // Bone fields are filled only when exactly one track is selected and selectCtrl is not
            // null. Every other case falls to the else branch, which blanks them.
            if (selectCount == 1 && selectCtrl != null)
            {
				// If the single selected track is not a bone track, neither this branch nor the
				// else branch below runs, so the bone fields keep whatever they showed before.
				if(selectCtrl is BoneSequenceTrack)
				{
					// The is-test above has passed, so this as-cast gives a non-null
					// BoneSequenceTrack.
					BoneSequenceTrack boneTrack = selectCtrl as BoneSequenceTrack;
					// Updating is raised while the controls are written. Code that checks it, such
					// as Controller_UpdateCamera and Controller_UpdateCaptionLocation, skips its
					// work during that time.
					this.Updating = true;
					// angle is written only by GetTheta in the rotation branch, as an out
					// argument.
					SlimDX.Vector3 angle;

					// Position is editable only for a bone flagged Translatable. Otherwise the
					// fields are blanked and disabled.
					if (boneTrack.BoneIndex < model.Bones.Length && (model.Bones[boneTrack.BoneIndex].BoneFlags & BoneType.XYZ) > 0)
					{
						// The same bone index is used for model.Bones and modelfile.FrameList, so
						// entry i of the frame list is read as the frame of bone i.
						Vector3 pos = model.modelfile.FrameList[boneTrack.BoneIndex].Position; // モデル位置
						// When the first related entry names a model and a bone (both IDs 0 or
						// more) and that model exists, the position is shown relative to that
						// bone. For example, a bone at (10,5,0) related to a bone at (2,1,0) shows
						// (8,4,0).
						if ((model as EffectObject).propSequence.Propdata.relatedList[0].RelatedModelID >= 0 && (model as EffectObject).propSequence.Propdata.relatedList[0].RelatedBoneID >= 0 && Controller.ObjectList.ContainsKey((model as EffectObject).propSequence.Propdata.relatedList[0].RelatedModelID) == true)
						{
							// SlimDX Vector3 is a struct, so pos is a local copy and subtracting
							// from it leaves the model's frame unchanged.
							pos -= Controller.ObjectList[(model as EffectObject).propSequence.Propdata.relatedList[0].RelatedModelID].modelfile.FrameList[(model as EffectObject).propSequence.Propdata.relatedList[0].RelatedBoneID].Position;
						}
						// The spin editors are set first because the track bars below take their
						// values from each editor's Value, not from pos. The bars therefore match
						// what the editor holds after GetSpinEditorValue.
						effPropPosXSpinEditor.Value = GetSpinEditorValue(effPropPosXSpinEditor, (decimal)pos.X);
						effPropPosYSpinEditor.Value = GetSpinEditorValue(effPropPosYSpinEditor, (decimal)pos.Y);
						effPropPosZSpinEditor.Value = GetSpinEditorValue(effPropPosZSpinEditor, (decimal)pos.Z);
						// Track bars work in hundredths of the spin editor value, and the cast
						// truncates: 1.239 gives 123.
						effPropPosXTrackBar.Value = (int)(effPropPosXSpinEditor.Value * 100);
						effPropPosYTrackBar.Value = (int)(effPropPosYSpinEditor.Value * 100);
						effPropPosZTrackBar.Value = (int)(effPropPosZSpinEditor.Value * 100);
						// The three spin editors, the three track bars and the three axis buttons
						// are enabled together. The else branch disables the same nine controls.
						effPropPosXSpinEditor.Enabled = true;
						effPropPosYSpinEditor.Enabled = true;
						effPropPosZSpinEditor.Enabled = true;
						effPropPosXTrackBar.Enabled = true;
						effPropPosYTrackBar.Enabled = true;
						effPropPosZTrackBar.Enabled = true;

						effXPosButton.Enabled = true;
						effYPosButton.Enabled = true;
						effZPosButton.Enabled = true;
					}
					else
					{
						// Clearing Text leaves the field blank rather than showing a misleading 0.
						effPropPosXSpinEditor.Text = "";
						effPropPosYSpinEditor.Text = "";
						effPropPosZSpinEditor.Text = "";
						// Only Text and Enabled change here. The position track bars keep their
						// last positions while disabled.
						effPropPosXSpinEditor.Enabled = false;
						effPropPosYSpinEditor.Enabled = false;
						effPropPosZSpinEditor.Enabled = false;
						effPropPosXTrackBar.Enabled = false;
						effPropPosYTrackBar.Enabled = false;
						effPropPosZTrackBar.Enabled = false;

						effXPosButton.Enabled = false;
						effYPosButton.Enabled = false;
						effZPosButton.Enabled = false;
					}


					// Rotation is editable only for a bone flagged Rotatable.
					if ((model.Bones[boneTrack.BoneIndex].BoneFlags & BoneType.Rotate) > 0)
					{
						// The angles come back in radians and are shown in degrees, so PI/2 shows
						// 90.
						MatrixMath.GetTheta(Matrix.RotationQuaternion(model.modelfile.FrameList[boneTrack.BoneIndex].UserRotation), out angle);
						// Each angle goes through GetSpinEditorValue with its own editor before it
						// is assigned, just as the position values are.
						effPropAngleXSpinEditor.Value = GetSpinEditorValue(effPropAngleXSpinEditor, (decimal)(angle.X * 180 / Math.PI));
						effPropAngleYSpinEditor.Value = GetSpinEditorValue(effPropAngleYSpinEditor, (decimal)(angle.Y * 180 / Math.PI));
						effPropAngleZSpinEditor.Value = GetSpinEditorValue(effPropAngleZSpinEditor, (decimal)(angle.Z * 180 / Math.PI));
						// As with position, the angle track bars hold hundredths of a degree, so
						// 45.5 degrees gives 4550.
						effPropAngleXTrackBar.Value = (int)(effPropAngleXSpinEditor.Value * 100);
						effPropAngleYTrackBar.Value = (int)(effPropAngleYSpinEditor.Value * 100);
						effPropAngleZTrackBar.Value = (int)(effPropAngleZSpinEditor.Value * 100);

						// The rotation controls follow the same pattern as position: three
						// editors, three track bars and three axis buttons are switched on
						// together.
						effPropAngleXSpinEditor.Enabled = true;
						effPropAngleYSpinEditor.Enabled = true;
						effPropAngleZSpinEditor.Enabled = true;
						effPropAngleXTrackBar.Enabled = true;
						effPropAngleYTrackBar.Enabled = true;
						effPropAngleZTrackBar.Enabled = true;

						effXAngButton.Enabled = true;
						effYAngButton.Enabled = true;
						effZAngButton.Enabled = true;
					}
					else
					{
						// As with position, clearing Text blanks the angle fields, and the angle
						// track bars below keep their last values.
						effPropAngleXSpinEditor.Text = "";
						effPropAngleYSpinEditor.Text = "";
						effPropAngleZSpinEditor.Text = "";

						effPropAngleXSpinEditor.Enabled = false;
						effPropAngleYSpinEditor.Enabled = false;
						effPropAngleZSpinEditor.Enabled = false;
						effPropAngleXTrackBar.Enabled = false;
						effPropAngleYTrackBar.Enabled = false;
						effPropAngleZTrackBar.Enabled = false;

						effXAngButton.Enabled = false;
						effYAngButton.Enabled = false;
						effZAngButton.Enabled = false;
					}

					// Updating is lowered here, inside the bone-track branch that raised it. The
					// parameter loop below runs with Updating false.
					this.Updating = false;
				}
            }
            else
            {
                // With no selection or several selections, every bone field is blanked and
                // disabled.
                effPropPosXSpinEditor.Text = "";
                effPropPosYSpinEditor.Text = "";
                effPropPosZSpinEditor.Text = "";

                effPropAngleXSpinEditor.Text = "";
                effPropAngleYSpinEditor.Text = "";
                effPropAngleZSpinEditor.Text = "";

                // The track bars are disabled but not reset, so each keeps the position it last
                // had.
                effPropPosXSpinEditor.Enabled = false;
                effPropPosYSpinEditor.Enabled = false;
                effPropPosZSpinEditor.Enabled = false;
                effPropPosXTrackBar.Enabled = false;
                effPropPosYTrackBar.Enabled = false;
                effPropPosZTrackBar.Enabled = false;

                effPropAngleXSpinEditor.Enabled = false;
                effPropAngleYSpinEditor.Enabled = false;
                effPropAngleZSpinEditor.Enabled = false;
                effPropAngleXTrackBar.Enabled = false;
                effPropAngleYTrackBar.Enabled = false;
                effPropAngleZTrackBar.Enabled = false;

				// These six axis buttons are the same ones the bone-track branch enables when the
				// bone allows position or rotation.
				effXPosButton.Enabled = false;
				effYPosButton.Enabled = false;
				effZPosButton.Enabled = false;
				effXAngButton.Enabled = false;
				effYAngButton.Enabled = false;
				effZAngButton.Enabled = false;
            }


            // The is-test is false for a null model, and for any model that is not an
            // EffectObject. In either case the parameter controls are left untouched.
            if (model is EffectObject)
            {
                EffectObject eff = model as EffectObject;
                // data is the same object as eff.propSequence.Propdata, which the loop also reads
                // by its full path.
                EffectPropertyData data = eff.propSequence.Propdata;
				// The current property data is kept in a field so that later edits can reach it.
				effectPropData = data;

                // effectPropDic is keyed by parameter index. Parameters with no generated control
                // are skipped, and an empty dictionary skips every parameter.
                for (int i = 0; i < data.parameters.Count; i++)
                {
                    if (effectPropDic.Count == 0)
                        continue;
                    if (effectPropDic.ContainsKey(i) == false)
                        continue;
                        
                    // Propdata.parameters and UIParameters are read with the same index i, so
                    // entry i of UIParameters describes how entry i of parameters is shown.
                    ParameterValue paramValue = eff.propSequence.Propdata.parameters[i];
                    // The UI type decides which control class effectPropDic[i] is cast to below. A
                    // control of another class makes the cast throw InvalidCastException.
                    UIType type = eff.propSequence.UIParameters[i].UIType; 

                    // UI types with no case here leave their controls unchanged.
                    switch (type)
                    {
                        // Spinner and Numeric share one path, and both are shown through SpinEdit
                        // controls.
                        case UIType.Spinner:
                        case UIType.Numeric:

                            // minCheck holds the stored int, which is compared against both editor
                            // bounds.
                            int minCheck;
                            float val;
                            Vector4 vec;
                            // Each number is clamped into the spin editor's MinValue..MaxValue
                            // before it is assigned. For an Int with range 0..10, a stored 15
                            // shows 10.
                            switch (eff.propSequence.UIParameters[i].ValueType)
                            {
                                case ParamValueType.Int:
                                    // Example: with MinValue 0 and a stored -3, the first test is
                                    // true, so the editor shows 0 and the break skips the other
                                    // assignments.
                                    minCheck = paramValue.GetValue<int>();
                                    // A break here leaves the ValueType switch, so nothing after
                                    // the clamp is assigned for this parameter.
                                    if (((SpinEdit)(effectPropDic[i][0])).Properties.MinValue > minCheck)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MinValue;
                                        break;
                                    }
                                    if (minCheck > ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue;
                                        break;
                                    }
                                    ((SpinEdit)(effectPropDic[i][0])).Value = minCheck;

                                    break;
                                case ParamValueType.Float:
                                    // Casting a float to decimal throws OverflowException for NaN,
                                    // for infinity and for magnitudes beyond decimal's range, so
                                    // such a stored value stops the method here.
                                    val = paramValue.GetValue<float>();
                                    if (((SpinEdit)(effectPropDic[i][0])).Properties.MinValue > (decimal)val)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MinValue;
                                        break;
                                    }
                                    if ((decimal)val > ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue;
                                        break;
                                    }
                                    ((SpinEdit)(effectPropDic[i][0])).Value = (decimal)val;
                                    break;
                                // effectPropDic[i] holds one control per component in X, Y, Z, W
                                // order. Each component is clamped on its own, so an out-of-range
                                // X does not stop Y from being shown.
                                case ParamValueType.Float2:
                                    // Float2 is widened to a Vector4 with Z and W at 0, so one vec
                                    // variable serves every width. Only X and Y are read
                                    // afterwards.
                                    vec = new Vector4(paramValue.GetValue<Vector2>(),0,0);
                                    // The first component uses an if/else-if/else chain with no
                                    // break, so control always goes on to the next component. Only
                                    // the last component uses the break form, because nothing
                                    // follows it.
                                    if (((SpinEdit)(effectPropDic[i][0])).Properties.MinValue > (decimal)vec.X)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MinValue;
                                    }
                                    else if ((decimal)vec.X > ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue;
                                    }
                                    else
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = (decimal)vec.X;
                                    }
                                    // Example: with a range of -1..1 and a stored Y of 2.5, the
                                    // second test is true and the Y editor shows 1.
                                    if (((SpinEdit)(effectPropDic[i][1])).Properties.MinValue > (decimal)vec.Y)
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = ((SpinEdit)(effectPropDic[i][1])).Properties.MinValue;
                                        break;
                                    }
                                    if ((decimal)vec.Y > ((SpinEdit)(effectPropDic[i][1])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = ((SpinEdit)(effectPropDic[i][1])).Properties.MaxValue;
                                        break;
                                    }
                                    ((SpinEdit)(effectPropDic[i][1])).Value = (decimal)vec.Y;
                                    break;
                                case ParamValueType.Float3:
                                    // Float3 is widened with W set to 0, and only X, Y and Z are
                                    // used.
                                    vec = new Vector4(paramValue.GetValue<Vector3>(),0);
                                    if (((SpinEdit)(effectPropDic[i][0])).Properties.MinValue > (decimal)vec.X)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MinValue;
                                    }
                                    else if ((decimal)vec.X > ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue;
                                    }
                                    else
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = (decimal)vec.X;
                                    }
                                    if (((SpinEdit)(effectPropDic[i][1])).Properties.MinValue > (decimal)vec.Y)
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = ((SpinEdit)(effectPropDic[i][1])).Properties.MinValue;
                                    }
                                    else if ((decimal)vec.Y > ((SpinEdit)(effectPropDic[i][1])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = ((SpinEdit)(effectPropDic[i][1])).Properties.MaxValue;
                                    }
                                    else
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = (decimal)vec.Y;
                                    }
                                    // Z is the last component for Float3, so a break after
                                    // clamping leaves the ValueType switch directly.
                                    if (((SpinEdit)(effectPropDic[i][2])).Properties.MinValue > (decimal)vec.Z)
                                    {
                                        ((SpinEdit)(effectPropDic[i][2])).Value = ((SpinEdit)(effectPropDic[i][2])).Properties.MinValue;
                                        break;
                                    }
                                    if ((decimal)vec.Z > ((SpinEdit)(effectPropDic[i][2])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][2])).Value = ((SpinEdit)(effectPropDic[i][2])).Properties.MaxValue;
                                        break;
                                    }
                                    ((SpinEdit)(effectPropDic[i][2])).Value = (decimal)vec.Z;
                                    break;
                                case ParamValueType.Float4:
                                    // Float4 is read directly, and the four components go to
                                    // controls 0 to 3.
                                    vec = paramValue.GetValue<Vector4>();
                                    if (((SpinEdit)(effectPropDic[i][0])).Properties.MinValue > (decimal)vec.X)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MinValue;
                                    }
                                    else if ((decimal)vec.X > ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = ((SpinEdit)(effectPropDic[i][0])).Properties.MaxValue;
                                    }
                                    else
                                    {
                                        ((SpinEdit)(effectPropDic[i][0])).Value = (decimal)vec.X;
                                    }
                                    if (((SpinEdit)(effectPropDic[i][1])).Properties.MinValue > (decimal)vec.Y)
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = ((SpinEdit)(effectPropDic[i][1])).Properties.MinValue;
                                    }
                                    else if ((decimal)vec.Y > ((SpinEdit)(effectPropDic[i][1])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = ((SpinEdit)(effectPropDic[i][1])).Properties.MaxValue;
                                    }
                                    else
                                    {
                                        ((SpinEdit)(effectPropDic[i][1])).Value = (decimal)vec.Y;
                                    }
                                    if (((SpinEdit)(effectPropDic[i][2])).Properties.MinValue > (decimal)vec.Z)
                                    {
                                        ((SpinEdit)(effectPropDic[i][2])).Value = ((SpinEdit)(effectPropDic[i][2])).Properties.MinValue;
                                    }
                                    else if ((decimal)vec.Z > ((SpinEdit)(effectPropDic[i][2])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][2])).Value = ((SpinEdit)(effectPropDic[i][2])).Properties.MaxValue;
                                    }
                                    else
                                    {
                                        ((SpinEdit)(effectPropDic[i][2])).Value = (decimal)vec.Z;
                                    }
                                    // W is the last component, so its clamp can end with break
                                    // like the single-value cases.
                                    if (((SpinEdit)(effectPropDic[i][3])).Properties.MinValue > (decimal)vec.W)
                                    {
                                        ((SpinEdit)(effectPropDic[i][3])).Value = ((SpinEdit)(effectPropDic[i][3])).Properties.MinValue;
                                        break;
                                    }
                                    if ((decimal)vec.W > ((SpinEdit)(effectPropDic[i][3])).Properties.MaxValue)
                                    {
                                        ((SpinEdit)(effectPropDic[i][3])).Value = ((SpinEdit)(effectPropDic[i][3])).Properties.MaxValue;
                                        break;
                                    }
                                    ((SpinEdit)(effectPropDic[i][3])).Value = (decimal)vec.W;
                                    break;
                            }
                            // This break leaves the UIType switch, after whichever ValueType case
                            // ran.
                            break;
                        case UIType.Checkbox:
                            // The check box always mirrors the stored bool, true or false.
                            if (data.parameters[i].GetValue<bool>())
                            {
                                ((CheckEdit)(effectPropDic[i][0])).Checked = true;
                            }
                            else
                            {
                                ((CheckEdit)(effectPropDic[i][0])).Checked = false;
                            }
                            break;
                        // Slider values are written straight to TrackBarControl.Value, without the
                        // MinValue/MaxValue comparison used for the spin editors above.
                        case UIType.Slider:
                            int val2;
                            switch (eff.propSequence.UIParameters[i].ValueType)
                            {
                                case ParamValueType.Int:
                                    // Int sliders are not scaled, so a stored 7 puts the track bar
                                    // at 7.
                                    val2 = paramValue.GetValue<int>();
                                    ((TrackBarControl)(effectPropDic[i][0])).Value = val2;
                                    break;
                                case ParamValueType.Float:
                                    // Slider positions are the value times EffectSlideRate,
                                    // truncated toward zero by the int cast.
                                    vec = new Vector4(paramValue.GetValue<float>(),0,0,0);
                                    ((TrackBarControl)(effectPropDic[i][0])).Value = (int)(vec.X * EffectSlideRate);
                                    break;
                                case ParamValueType.Float2:
                                    // Each component goes to the track bar with its own index, X
                                    // to 0 and Y to 1. A component value of 0.25 with a rate of
                                    // 100 would give 25.
                                    vec = new Vector4(paramValue.GetValue<Vector2>(),0,0);
                                    ((TrackBarControl)(effectPropDic[i][0])).Value = (int)(vec.X * EffectSlideRate);
                                    ((TrackBarControl)(effectPropDic[i][1])).Value = (int)(vec.Y * EffectSlideRate);
                                    break;
                                case ParamValueType.Float3:
                                    // Float3 uses three track bars, at indexes 0, 1 and 2.
                                    vec = new Vector4(paramValue.GetValue<Vector3>(),0);
                                    ((TrackBarControl)(effectPropDic[i][0])).Value = (int)(vec.X * EffectSlideRate);
                                    ((TrackBarControl)(effectPropDic[i][1])).Value = (int)(vec.Y * EffectSlideRate);
                                    ((TrackBarControl)(effectPropDic[i][2])).Value = (int)(vec.Z * EffectSlideRate);
                                    break;
                                case ParamValueType.Float4:
                                    // Float4 uses four track bars, with W at index 3.
                                    vec = paramValue.GetValue<Vector4>();
                                    ((TrackBarControl)(effectPropDic[i][0])).Value = (int)(vec.X * EffectSlideRate);
                                    ((TrackBarControl)(effectPropDic[i][1])).Value = (int)(vec.Y * EffectSlideRate);
                                    ((TrackBarControl)(effectPropDic[i][2])).Value = (int)(vec.Z * EffectSlideRate);
                                    ((TrackBarControl)(effectPropDic[i][3])).Value = (int)(vec.W * EffectSlideRate);
                                    break;
                            }
                            break;

                        case UIType.String:
                            ((TextEdit)(effectPropDic[i][0])).Text = paramValue.GetValue<string>();
                            break;

                        case UIType.Color:
                            // Colour parameters of any other value type leave the panel's colour
                            // unchanged.
                            switch (eff.propSequence.UIParameters[i].ValueType)
                            {
                                case ParamValueType.Float3:
                                    // Components are expected in 0..1 and are scaled to 0..255.
                                    // The cap keeps 1.0 or more at 255, and the cast truncates, so
                                    // 0.5 gives 127.
                                    vec = new Vector4(paramValue.GetValue<Vector3>(),0);
                                    ((ColorPanel)(effectPropDic[i][0])).BackColor = System.Drawing.Color.FromArgb(
														    ColorByte(vec.X),
														    ColorByte(vec.Y),
														    ColorByte(vec.Z));

                                    // 255.9999からの四捨五入で256になってしまい、カラーピッカーのコントロールに255を渡し、
                                    // アプリケーションは終了。
                                    break;
                                // Float4 colours take alpha from W and red, green and blue from X,
                                // Y and Z. So (1, 0, 0, 0.5) is a half-transparent red.
                                case ParamValueType.Float4:
                                    vec = paramValue.GetValue<Vector4>();
                                    ((ColorPanel)(effectPropDic[i][0])).BackColor = System.Drawing.Color.FromArgb(
														    ColorByte(vec.W),
														    ColorByte(vec.X),
														    ColorByte(vec.Y),
														    ColorByte(vec.Z));
                                    break;
                            }
                            break;
                    }

                }
            }
        }
        #endregion

        #region カメラ設定
        /// <summary>
        /// The tab switch happens only outside an update, so it cannot interrupt one already
        /// running. The property values are refreshed in every case.
        /// </summary>
        void Controller_UpdateCamera(object sender, EventArgs e)
        {
            // When Updating is already true, the tab page is left as it is, but the values below
            // are still refreshed.
            if (this.Updating == false)
            {
                this.Updating = true;
                // Any selected type other than Camera or Property leaves the selected tab page
                // unchanged.
                if (Controller.CameraObject.SelectedType == CameraKeyType.Camera)
                {
                    camPropertyPageView.SelectedTabPage = cameraPropPageViewPage;
                }
                else if (Controller.CameraObject.SelectedType == CameraKeyType.Property)
                {
                    camPropertyPageView.SelectedTabPage = camPropDataPageViewPage;
                }

                // Updating is cleared before SetCameraProperty, which raises it again for its own
                // writes.
                this.Updating = false;
            }

            // SetCameraProperty ends by setting Updating to false, even when Updating was true on
            // entry here.
            SetCameraProperty(Controller.CameraObject);
        }
        /// <summary>
        /// The try block makes sure Updating is cleared even if filling fails. On failure, the
        /// controls not yet reached keep their old values.
        /// </summary>
        private void SetCameraProperty(CameraObject camera)
        {

            // Updating stays true for every write in the try block and is reset after it, whether
            // or not an exception was thrown.
            this.Updating = true;
            try
            {
                // If no camera key is selected, the index stays 0 and the first key is shown.
                int selectIndex = 0;
                // Keys on track 0 are scanned in order, and the first selected key wins. With keys
                // 2 and 5 selected, index 2 is shown.
                for (int i = 0; i < camera.CurrentSequence.StageCount[0]; i++)
                {
                    if (camera.CurrentSequence.GetBoneSelect(0, i) == true)
                    {
                        selectIndex = i;
                        break;
                    }
                }
                if (selectIndex >= 0)
                {
                    // The chosen key's motion is read from track 0, the same track that was
                    // scanned for the selection.
                    MotionData data = camera.CurrentSequence.GetCurrentMotion(0, selectIndex);
                    // Move holds the camera position, and it is shown without conversion.
                    camXPosSpinEditor.Value = GetSpinEditorValue(camXPosSpinEditor, (decimal)data.Move.X);
                    camYPosSpinEditor.Value = GetSpinEditorValue(camYPosSpinEditor, (decimal)data.Move.Y);
                    camZPosSpinEditor.Value = GetSpinEditorValue(camZPosSpinEditor, (decimal)data.Move.Z);
                    // Here the quaternion's X, Y and Z hold angles in radians, shown in degrees.
                    camXAngleSpinEditor.Value = GetSpinEditorValue(camXAngleSpinEditor, (decimal)(data.Quaternion.X * 180 / Math.PI));
                    camYAngleSpinEditor.Value = GetSpinEditorValue(camYAngleSpinEditor, (decimal)(data.Quaternion.Y * 180 / Math.PI));
                    camZAngleSpinEditor.Value = GetSpinEditorValue(camZAngleSpinEditor, (decimal)(data.Quaternion.Z * 180 / Math.PI));
                    // ValueA is shown as the distance without any unit conversion.
                    camDistSpinEditor.Value = GetSpinEditorValue(camDistSpinEditor, (decimal)data.ValueA);
                    // ValueB is the field of view in radians. Its track bar is in whole degrees,
                    // so 0.5236 rad gives 30.
                    camPropFovSpinEditor.Value = GetSpinEditorValue(camPropFovSpinEditor, (decimal)(data.ValueB * 180 / Math.PI));
                    // The int cast truncates toward zero, so a field of view of 30.7 degrees puts
                    // the track bar at 30.
                    camPropFovTrackBar.Value = (int)camPropFovSpinEditor.Value;
                    // A W of 0 marks the key as spline-interpolated.
                    camSplineCheckBox.Checked = data.Quaternion.W == 0 ? true : false;
                }
            }
            catch (Exception err)
            {
            }

            this.Updating = false;
        }
        #endregion

        #region プロジェクト設定

        /// <summary>
        /// Forwards the controller's current project object to SetProjectProperty.
        /// </summary>
        void Controller_UpdateProject(object sender, EventArgs e)
        {
            SetProjectProperty(Controller.ProjectObject);
        }
        private void SetProjectProperty(ProjectObject obj)
        {

            // Same pattern as SetCameraProperty: exceptions are caught so that Updating is always
            // reset.
            this.Updating = true;
            try
            {
                ProjectPropertyData data = obj.propSequence.Propdata;
                // The shadow track bars hold hundredths, so a distance of 0.75 gives 75.
                shadowDistTrackBar.Value = (int)(data.SelfShadowDistance * 100);
                shadowDistSpinEditor.Value = GetSpinEditorValue(shadowDistSpinEditor, (decimal)data.SelfShadowDistance);
                shadowDeepTrackBar.Value = (int)(data.SelfShadowDeep * 100);
                shadowDeepSpinEditor.Value = GetSpinEditorValue(shadowDeepSpinEditor, (decimal)data.SelfShadowDeep);
                // The check box is set only for LSPSM; any other mode leaves it unchecked.
                lspsmCheckBox.Checked = data.SelfShadowMode == SelfShadowMode.LSPSM;

                // Gravity strength and the X, Y and Z of the gravity vector are shown as stored,
                // with no scaling.
                gravitySpinEditor.Value = GetSpinEditorValue(gravitySpinEditor, (decimal)data.Gravity);
                xGravitySpinEditor.Value = GetSpinEditorValue(xGravitySpinEditor, (decimal)data.GravityVector.X);
                yGravitySpinEditor.Value = GetSpinEditorValue(yGravitySpinEditor, (decimal)data.GravityVector.Y);
                zGravitySpinEditor.Value = GetSpinEditorValue(zGravitySpinEditor, (decimal)data.GravityVector.Z);


                // The noise check box mirrors the stored Noise flag, checked for true and
                // unchecked for false.
                if (obj.propSequence.Propdata.Noise)
                {
                    noiseCheckBox.Checked = true;
                }
                else
                {
                    noiseCheckBox.Checked = false;
                }

            }
            catch (Exception err)
            {
            }

            // Updating is lowered after the try block, so it is reset even when an exception was
            // thrown.
            this.Updating = false;
        }

        #endregion

        #region フィルター設定

        /// <summary>
        /// Forwards the controller's current filter object to SetFilterProperty.
        /// </summary>
        void Controller_UpdateFilter(object sender, EventArgs e)
        {
            SetFilterProperty(Controller.FilterObject);
        }
        private void SetFilterProperty(FilterObject obj)
        {

            // Updating is raised for the whole fill and lowered after the try block, as in the
            // camera and project setters.
            this.Updating = true;

            try
            {
                FilterPropertyData data = obj.propSequence.Propdata;
                // The interpolation check box mirrors the stored bool directly.
                filterInterpolCheckBox.Checked = data.Interpolation;
                // FilterType is a flag set, and each check box shows one bit of it.
                colorCompensationCheckBox.Checked = (data.FilterType & FilterType.ToneCurve) > 0;

                // The panel's points are cleared first so that the curve matches the data exactly,
                // with no leftovers from the previous filter. UpdateCurve runs once, after all
                // points are added.
                rgbToneCurvePanel.ControlPoints.Clear();
                // Control points are added in the order they appear in the data.
                for (int i = 0; i < data.ToneCurveControlPoints.Count; i++)
                {
                    rgbToneCurvePanel.ControlPoints.Add(data.ToneCurveControlPoints[i]);
                }
                rgbToneCurvePanel.UpdateCurve();

                // Grey scale, sepia and fade are each shown from their own bit, so several can be
                // checked at once.
                grayScaleCheckBox.Checked = (data.FilterType & FilterType.GrayScale) > 0;
                sepiaCheckBox.Checked = (data.FilterType & FilterType.Sepia) > 0;
                fadeCheckBox.Checked = (data.FilterType & FilterType.Fade) > 0;
                // Colour components are scaled by 255 and truncated, with no cap.
                fadeColorPanel.BackColor = System.Drawing.Color.FromArgb((int)(data.FadeColor.Red * 255), (int)(data.FadeColor.Green * 255), (int)(data.FadeColor.Blue * 255));
                // The fade and HLS sliders hold hundredths, so 0.5 gives 50.
                fadeSlideBar.Value = (int)(data.FadeValue * 100);
                hlsCheckBox.Checked = (data.FilterType & FilterType.HLS) > 0;
                // H, S and V use the same hundredths rule as fade, so an S of 0.25 puts its slider
                // at 25.
                filterHSlideBar.Value = (int)(data.HValue * 100);
                filterSSlideBar.Value = (int)(data.SValue * 100);
                filterVSlideBar.Value = (int)(data.VValue * 100);

            }
            catch (Exception err)
            {
            }

            this.Updating = false;
        }

        #endregion

        #region 字幕設定
        /// <summary>
        /// Handles a caption property change. After the GUI refresh, the page is enabled or
        /// disabled from the number of selected captions.
        /// </summary>
        void Controller_UpdateCaptionProperty(object sender, EventArgs e)
        {
            // The caption GUI is refreshed before the selection is counted.
            this.Controller_UpdateCaptionGUI(true);

            // The count and the selected caption are found in one pass. select ends as the last
            // selected caption, which is the only one when count is 1.
            int count = 0;
            Caption select = null;
            foreach (Caption caption in Controller.CaptionManager.CaptionList)
            {
                if (caption.Selected == true)
                {
                    count++;
                    select = caption;
                }
            }

            // Only a single selected caption can be edited. With none or several, the page is
            // disabled and SelectedCaption is cleared.
            if (count == 1)
            {
                // SelectedCaption is set before SetCaptionProperty runs and before the page is
                // enabled.
                this.SelectedCaption = select;
                SetCaptionProperty(select);
                captionPageViewPage.Enabled = true;
            }
            else
            {
                captionPageViewPage.Enabled = false;
                this.SelectedCaption = null;
            }
        }
        /// <summary>
        /// Shows a caption's X and Y location in the caption spin editors.
        /// </summary>
        private void Controller_UpdateCaptionLocation(Caption caption)
        {
            // Skipped while an update is running, and when no caption is given.
            if (caption != null && this.Updating == false)
            {
                this.Updating = true;

                // Location X and Y go through GetSpinEditorValue with their editors, as the other
                // spin editors do.
                captionXSpinEditor.Value = GetSpinEditorValue(captionXSpinEditor, (decimal)caption.Location.X);
                captionYSpinEditor.Value = GetSpinEditorValue(captionYSpinEditor, (decimal)caption.Location.Y);

                this.Updating = false;
            }
        }

        void Controller_UpdateSelectedCaptionCount(object sender, EventArgs e)
        {
            // The sender carries the selection count as a boxed int. Any other sender type throws
            // InvalidCastException.
            int count = (int)sender;
            // The page is enabled only for exactly one selected caption. A count of 0, or of 2 or
            // more, disables it.
            captionPageViewPage.Enabled = count == 1;
        }
        #endregion
    }
}
