using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    partial class TopForm
    {
        private void accAngleZSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accAngleZTrackBar.Value = (int)(accAngleZSpinEditor.Value * 100);
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accPosXTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accPosXSpinEditor.Value = GetSpinEditorValue(accPosXSpinEditor, accPosXTrackBar.Value / 100m);
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accPosYTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accPosYSpinEditor.Value = GetSpinEditorValue(accPosYSpinEditor, accPosYTrackBar.Value / 100m);
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accPosZTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accPosZSpinEditor.Value = GetSpinEditorValue(accPosZSpinEditor, accPosZTrackBar.Value / 100m);
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accAngleXTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accAngleXSpinEditor.Value = GetSpinEditorValue(accAngleXSpinEditor, accAngleXTrackBar.Value / 100m);
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accAngleYTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accAngleYSpinEditor.Value = GetSpinEditorValue(accAngleYSpinEditor, accAngleYTrackBar.Value / 100m);
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accAngleZTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accAngleZSpinEditor.Value = GetSpinEditorValue(accAngleZSpinEditor, accAngleZTrackBar.Value / 100m);
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accXPosButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accPosXSpinEditor.Value = GetSpinEditorValue(accPosXSpinEditor, 0m);
                accPosXTrackBar.Value = 0;
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accYPosButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accPosYSpinEditor.Value = GetSpinEditorValue(accPosYSpinEditor, 0m);
                accPosYTrackBar.Value = 0;
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accZPosButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accPosZSpinEditor.Value = GetSpinEditorValue(accPosZSpinEditor, 0m);
                accPosZTrackBar.Value = 0;
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accXAngButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accAngleXSpinEditor.Value = GetSpinEditorValue(accAngleXSpinEditor, 0m);
                accAngleXTrackBar.Value = 0;
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accYAngButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accAngleYSpinEditor.Value = GetSpinEditorValue(accAngleYSpinEditor, 0m);
                accAngleYTrackBar.Value = 0;
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void accZAngButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                accAngleZSpinEditor.Value = GetSpinEditorValue(accAngleZSpinEditor, 0m);
                accAngleZTrackBar.Value = 0;
                UpdateAccessoryBoneProperties();
                Updating = false;
            }
        }

        private void UpdateEffectBoneProperties()
        {
            if (!SuspendUpdateProperty)
                Controller.UpdateBoneProperties(new SlimDX.Vector3((float)effPropPosXSpinEditor.Value, (float)effPropPosYSpinEditor.Value, (float)effPropPosZSpinEditor.Value),
                    new SlimDX.Vector3((float)((double)effPropAngleXSpinEditor.Value * Math.PI / 180),
                    (float)((double)effPropAngleYSpinEditor.Value * Math.PI / 180),
                    (float)((double)effPropAngleZSpinEditor.Value * Math.PI / 180)));
        }

        private void bsplineEffCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                CheckType checkType;
                if (bsplineEffCheckBox.Checked)
                    checkType = CheckType.On;
                else if (!bsplineEffCheckBox.Checked)
                    checkType = CheckType.Off;
                else
                    checkType = CheckType.NoSelected;
                Controller.UpdateBoneSplineProperties(checkType);
                Updating = false;
            }
        }

        private void effPropPosXSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosXTrackBar.Value = (int)(effPropPosXSpinEditor.Value * 100);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropPosYSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosYTrackBar.Value = (int)(effPropPosYSpinEditor.Value * 100);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropPosZSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosZTrackBar.Value = (int)(effPropPosZSpinEditor.Value * 100);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropAngleXSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleXTrackBar.Value = (int)(effPropAngleXSpinEditor.Value * 100);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropAngleYSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleYTrackBar.Value = (int)(effPropAngleYSpinEditor.Value * 100);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropAngleZSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleZTrackBar.Value = (int)(effPropAngleZSpinEditor.Value * 100);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropPosXTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosXSpinEditor.Value = GetSpinEditorValue(effPropPosXSpinEditor, effPropPosXTrackBar.Value / 100m);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropPosYTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosYSpinEditor.Value = GetSpinEditorValue(effPropPosYSpinEditor, effPropPosYTrackBar.Value / 100m);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropPosZTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosZSpinEditor.Value = GetSpinEditorValue(effPropPosZSpinEditor, effPropPosZTrackBar.Value / 100m);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropAngleXTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleXSpinEditor.Value = GetSpinEditorValue(effPropAngleXSpinEditor, effPropAngleXTrackBar.Value / 100m);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropAngleYTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleYSpinEditor.Value = GetSpinEditorValue(effPropAngleYSpinEditor, effPropAngleYTrackBar.Value / 100m);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effPropAngleZTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleZSpinEditor.Value = GetSpinEditorValue(effPropAngleZSpinEditor, effPropAngleZTrackBar.Value / 100m);
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effXPosButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosXSpinEditor.Value = GetSpinEditorValue(effPropPosXSpinEditor, 0m);
                effPropPosXTrackBar.Value = 0;
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effYPosButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosYSpinEditor.Value = GetSpinEditorValue(effPropPosYSpinEditor, 0m);
                effPropPosYTrackBar.Value = 0;
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effZPosButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropPosZSpinEditor.Value = GetSpinEditorValue(effPropPosZSpinEditor, 0m);
                effPropPosZTrackBar.Value = 0;
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effXAngButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleXSpinEditor.Value = GetSpinEditorValue(effPropAngleXSpinEditor, 0m);
                effPropAngleXTrackBar.Value = 0;
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effYAngButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleYSpinEditor.Value = GetSpinEditorValue(effPropAngleYSpinEditor, 0m);
                effPropAngleYTrackBar.Value = 0;
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void effZAngButton_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                effPropAngleZSpinEditor.Value = GetSpinEditorValue(effPropAngleZSpinEditor, 0m);
                effPropAngleZTrackBar.Value = 0;
                UpdateEffectBoneProperties();
                Updating = false;
            }
        }

        private void UpdateSelfShadowProperties()
        {
            if (!SuspendUpdateProperty)
            {
                var mode = lspsmCheckBox.Checked ? SelfShadowMode.LSPSM : SelfShadowMode.Default;
                Controller.UpdateSelfShadowProperties(mode, (float)shadowDistSpinEditor.Value, (float)shadowDeepSpinEditor.Value,
                    new SlimDX.Vector3((float)xGravitySpinEditor.Value, (float)yGravitySpinEditor.Value, (float)zGravitySpinEditor.Value), (float)gravitySpinEditor.Value, noiseCheckBox.Checked);

                Controller.settings.GroundShadowDeep = (float)shadowDeepSpinEditor.Value;
                Controller.UpdateSettings();
            }
        }

        private void shadowDistTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                shadowDistSpinEditor.Value = GetSpinEditorValue(shadowDistSpinEditor, (decimal)(shadowDistTrackBar.Value / 100.0f));
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void shadowDistSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                shadowDistTrackBar.Value = (int)(shadowDistSpinEditor.Value * 100);
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void deepTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                shadowDeepSpinEditor.Value = GetSpinEditorValue(shadowDeepSpinEditor, (decimal)(shadowDeepTrackBar.Value / 100.0f));
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void shadowDeepSpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                shadowDeepTrackBar.Value = (int)(shadowDeepSpinEditor.Value * 100);
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void lspsmCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void gravitySpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void xGravitySpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void yGravitySpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void zGravitySpinEditor_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void noiseCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateSelfShadowProperties();
                Updating = false;
            }
        }

        private void UpdateFilterProperties()
        {
            FilterType type = FilterType.None;
            if (colorCompensationCheckBox.Checked) type |= FilterType.ToneCurve;
            if (grayScaleCheckBox.Checked) type |= FilterType.GrayScale;
            if (sepiaCheckBox.Checked) type |= FilterType.Sepia;
            if (fadeCheckBox.Checked) type |= FilterType.Fade;
            if (hlsCheckBox.Checked) type |= FilterType.HLS;
            Controller.UpdateFilterProperties(type, filterInterpolCheckBox.Checked, rgbToneCurvePanel.ControlPoints, rgbToneCurvePanel.Values,
                new SlimDX.Color3((float)fadeColorPanel.BackColor.R / 255, (float)fadeColorPanel.BackColor.G / 255, (float)fadeColorPanel.BackColor.B / 255),
                (float)fadeSlideBar.Value / 100, (float)filterHSlideBar.Value / 100, (float)filterSSlideBar.Value / 100, (float)filterVSlideBar.Value / 100);
        }

        private void filterCheckBox_ToggleStateChanged(object sender, EventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateFilterProperties();
                Updating = false;
            }
        }

        private void filterSlideBar_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                UpdateFilterProperties();
                Updating = false;
            }
        }

        private void fadeColorPanel_Click(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                using (var ccdialog = new ColorPickerDialog())
                {
                    ccdialog.DrawAlpha = false;
                    ccdialog.Color = fadeColorPanel.BackColor;
                    if (ccdialog.ShowDialog(this) == DialogResult.OK)
                    {
                        fadeColorPanel.BackColor = ccdialog.Color;
                        UpdateFilterProperties();
                    }
                }
                Updating = false;
            }
        }

        private void frontViewButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SetCameraView(0.0f, (float)Math.PI, Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void frontViewButtonElement_Click(object sender, EventArgs e)
        {
            Controller.SetCameraView(0.0f, (float)Math.PI, Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void backButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SetCameraView(0.0f, 0.0f, Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void backButtonElement_Click(object sender, EventArgs e)
        {
            Controller.SetCameraView(0.0f, 0.0f, Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void upViewButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SetCameraView(1.5706964f, (float)Math.PI, Camera.DefaultRadius, SlimDX.Vector3.Zero);
        }

        private void upViewButtonElement_Click(object sender, EventArgs e)
        {
            Controller.SetCameraView(1.5706964f, (float)Math.PI, Camera.DefaultRadius, SlimDX.Vector3.Zero);
        }

        private void leftViewButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SetCameraView(0.0f, (float)((3 * Math.PI) / 2), Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void leftViewButtonElement_Click(object sender, EventArgs e)
        {
            Controller.SetCameraView(0.0f, (float)((3 * Math.PI) / 2), Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void rightViewButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SetCameraView(0.0f, (float)(Math.PI) / 2, Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void rightViewButtonElement_Click(object sender, EventArgs e)
        {
            Controller.SetCameraView(0.0f, (float)(Math.PI) / 2, Camera.DefaultRadius, Camera.DefaultMove);
        }

        private void cameraViewButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SetCameraView();
        }

        private void cameraViewButtonElement_Click(object sender, EventArgs e)
        {
            Controller.SetCameraView();
        }

        private void viewObjButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.SetActiveModelView();
        }

        private void viewObjButtonElement_Click(object sender, EventArgs e)
        {
            Controller.SetActiveModelView();
        }

        private void initRigidButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.InitiRigidBody();
        }

        private void physicsSettingsButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            using (var settingsDialog = new PhysicsSettingsDialog(Controller.settings.PhysicsSeed))
            {
                if (settingsDialog.ShowDialog(this) == DialogResult.OK)
                {
                    Controller.SetPhysicsSettings((uint)settingsDialog.randomSeedSpinEditor.Value);
                }
            }
        }

        private void groundToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.PhysicsGround(groundToggleButtonElement.Checked);
        }

        private void initLayoutButton_Click(object sender, EventArgs e)
        {
            ResetCommandBarLayout();
        }

        private void modelFollowToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (modelFollowToggleButtonElement.Checked)
                {
                    if (boneFollowToggleButtonElement.Checked)
                    {
                        boneFollowToggleButton.Checked = false;
                        boneFollowToggleButtonElement.Checked = false;
                        Controller.BoneFollowEnable(false);
                    }
                    else if (cameraFollowToggleButton.Checked)
                    {
                        cameraFollowToggleButton.Checked = false;
                        cameraFollowToggleButtonElement.Checked = false;
                        Controller.CameraFollowEnable(false);
                    }

                    modelFollowToggleButton.Checked = true;
                    Controller.ModelFollowEnable(true);
                }
                else
                {
                    modelFollowToggleButton.Checked = false;
                    Controller.ModelFollowEnable(false);
                }
                Updating = false;
            }
        }

        private void modelFollowToggleButtonElement_ToggleStateChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                if (modelFollowToggleButton.Checked)
                {
                    if (boneFollowToggleButtonElement.Checked)
                    {
                        boneFollowToggleButton.Checked = false;
                        boneFollowToggleButtonElement.Checked = false;
                        Controller.BoneFollowEnable(false);
                    }
                    else if (cameraFollowToggleButton.Checked)
                    {
                        cameraFollowToggleButton.Checked = false;
                        cameraFollowToggleButtonElement.Checked = false;
                        Controller.CameraFollowEnable(false);
                    }

                    modelFollowToggleButtonElement.Checked = true;
                    Controller.ModelFollowEnable(true);
                }
                else
                {
                    modelFollowToggleButtonElement.Checked = false;
                    Controller.ModelFollowEnable(false);
                }
                Updating = false;
            }
        }

        private void boneFollowToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (boneFollowToggleButtonElement.Checked)
                {
                    if (modelFollowToggleButtonElement.Checked)
                    {
                        modelFollowToggleButton.Checked = false;
                        modelFollowToggleButtonElement.Checked = false;
                        Controller.ModelFollowEnable(false);
                    }
                    else if (cameraFollowToggleButton.Checked)
                    {
                        cameraFollowToggleButton.Checked = false;
                        cameraFollowToggleButtonElement.Checked = false;
                        Controller.CameraFollowEnable(false);
                    }

                    boneFollowToggleButton.Checked = true;
                    Controller.BoneFollowEnable(true);
                }
                else
                {
                    boneFollowToggleButton.Checked = false;
                    Controller.BoneFollowEnable(false);
                }
                Updating = false;
            }
        }

        private void boneFollowToggleButtonElement_ToggleStateChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                if (boneFollowToggleButton.Checked)
                {
                    if (modelFollowToggleButtonElement.Checked)
                    {
                        modelFollowToggleButton.Checked = false;
                        modelFollowToggleButtonElement.Checked = false;
                        Controller.ModelFollowEnable(false);
                    }
                    else if (cameraFollowToggleButton.Checked)
                    {
                        cameraFollowToggleButton.Checked = false;
                        cameraFollowToggleButtonElement.Checked = false;
                        Controller.CameraFollowEnable(false);
                    }

                    boneFollowToggleButtonElement.Checked = true;
                    Controller.BoneFollowEnable(true);
                }
                else
                {
                    boneFollowToggleButtonElement.Checked = false;
                    Controller.BoneFollowEnable(false);
                }
                Updating = false;
            }
        }

        private void cameraFollowToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (cameraFollowToggleButtonElement.Checked)
                {
                    if (modelFollowToggleButtonElement.Checked)
                    {
                        modelFollowToggleButton.Checked = false;
                        modelFollowToggleButtonElement.Checked = false;
                        Controller.ModelFollowEnable(false);
                    }
                    else if (boneFollowToggleButtonElement.Checked)
                    {
                        boneFollowToggleButton.Checked = false;
                        boneFollowToggleButtonElement.Checked = false;
                        Controller.BoneFollowEnable(false);
                    }

                    cameraFollowToggleButton.Checked = true;
                    Controller.CameraFollowEnable(true);
                }
                else
                {
                    cameraFollowToggleButton.Checked = false;
                    Controller.CameraFollowEnable(false);
                }
                Updating = false;
            }
        }

        private void cameraFollowToggleButtonElement_ToggleStateChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                Updating = true;
                if (cameraFollowToggleButton.Checked)
                {
                    if (modelFollowToggleButton.Checked)
                    {
                        modelFollowToggleButton.Checked = false;
                        modelFollowToggleButtonElement.Checked = false;
                        Controller.ModelFollowEnable(false);
                    }
                    else if (boneFollowToggleButtonElement.Checked)
                    {
                        boneFollowToggleButton.Checked = false;
                        boneFollowToggleButtonElement.Checked = false;
                        Controller.BoneFollowEnable(false);
                    }

                    cameraFollowToggleButtonElement.Checked = true;
                    Controller.CameraFollowEnable(true);
                }
                else
                {
                    cameraFollowToggleButtonElement.Checked = false;
                    Controller.CameraFollowEnable(false);
                }
                Updating = false;
            }
        }

        private void reverseBoneButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.ReverseBone();
        }

        private void loadVsqButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.OpenVsqFileForLipsync(this);
        }

        private void showRigidBodyButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            Controller.ShowRigidBody(showRigidBodyButtonElement.Checked);
        }

        private void pasteOtherBoneButtonElement_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.PasteOtherBone(this);
        }

        private void soundWhenMovingToggleButtonElement_ToggleStateChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs args)
        {
            if (!Updating)
            {
                Updating = true;
                if (sender == soundWhenMovingToggleButtonElement)
                {
                    Controller.EnableSoundWhenMoving(soundWhenMovingToggleButtonElement.Checked);
                    soundMoveCmdBarToggleButton.Checked = soundWhenMovingToggleButtonElement.Checked;
                }
                else if (sender == soundMoveCmdBarToggleButton)
                {
                    Controller.EnableSoundWhenMoving(soundMoveCmdBarToggleButton.Checked);
                    soundWhenMovingToggleButtonElement.Checked = soundMoveCmdBarToggleButton.Checked;
                }
                Updating = false;
            }
        }

        private void SetInterpolPalette(DevExpress.XtraTab.XtraTabPage page, int paletteIndex)
        {
            foreach (var c in page.Controls)
            {
                if (c is InteropControl)
                {
                    InteropControl ic = c as InteropControl;
                    if (!ic.Enable)
                        break;
                    ic.InteropA = Controller.InterpolPaletteList[paletteIndex].InterpolA;
                    ic.InteropB = Controller.InterpolPaletteList[paletteIndex].InterpolB;
                    ic.Refresh();
                    if (Controller.ActiveObject == null)
                        break;
                    Controller.ActiveObject.UpdateMotion();
                    Controller.ActiveObject.UpdateBeforePhysics(Controller.RenderPanel.physics, true);
                    break;
                }
            }
        }

        private void modelSettingInteropButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new InterpolPaletteConfigDialog(Controller.InterpolPaletteList, SystemController.DefaultInterpol))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SystemController.DefaultInterpol.InterpolA = dialog.InterpolPaletteList[0].InterpolA;
                    SystemController.DefaultInterpol.InterpolB = dialog.InterpolPaletteList[0].InterpolB;
                    for (int i = 1; i < dialog.InterpolPaletteList.Count; i++)
                        Controller.InterpolPaletteList[dialog.InterpolPaletteList[i].Index].SetPoints(dialog.InterpolPaletteList[i].InterpolA, dialog.InterpolPaletteList[i].InterpolB);
                }
            }
        }

        private void modelInterop01Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(interopPageView.SelectedTabPage, 0);
        }

        private void modelInterop02Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(interopPageView.SelectedTabPage, 1);
        }

        private void modelInterop03Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(interopPageView.SelectedTabPage, 2);
        }

        private void modelInterop04Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(interopPageView.SelectedTabPage, 3);
        }

        private void modelInterop05Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(interopPageView.SelectedTabPage, 4);
        }

        private void modelInterop06Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(interopPageView.SelectedTabPage, 5);
        }

        private void accInterop01Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(accInteropPageView.SelectedTabPage, 0);
        }

        private void accInterop02Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(accInteropPageView.SelectedTabPage, 1);
        }

        private void accInterop03Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(accInteropPageView.SelectedTabPage, 2);
        }

        private void accInterop04Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(accInteropPageView.SelectedTabPage, 3);
        }

        private void accInterop05Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(accInteropPageView.SelectedTabPage, 4);
        }

        private void accInterop06Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(accInteropPageView.SelectedTabPage, 5);
        }

        private void camInterop01Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(cameraInteropPageView.SelectedTabPage, 0);
        }

        private void camInterop02Button_Click(object sender, EventArgs e)
        {
            SetInterpolPalette(cameraInteropPageView.SelectedTabPage, 1);
        }
    }
}
