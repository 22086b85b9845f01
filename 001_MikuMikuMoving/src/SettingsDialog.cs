/*
 * Provides a modal settings editor: the constructor takes the value returned by Settings.Clone(),
 * loads each setting into tabbed DevExpress editors, and falls back to a default or the designer
 * value when a stored value is outside an editor's range. okButton_Click reads every editor back
 * into that same object, sets DialogResult.OK and closes. The caller reads the public Settings
 * field afterwards. Two changes happen before OK: the key-assignment sub-dialog writes KeyAssigns
 * straight into the object, and the skin preview changes the global DevExpress look-and-feel,
 * using oldSkinName to undo it.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// A fixed-size dialog built on DevExpress XtraForm. The screen, editor and system tabs and the
    /// numeric bounds the constructor checks against are all defined in InitializeComponent.
    /// </summary>
    internal class SettingsDialog : XtraForm
    {
        /// <summary>
        /// The working object that the dialog reads and writes. It is filled from Clone() in the
        /// constructor, then updated by okButton_Click and keyAssignButton_Click.
        /// </summary>
        public Settings Settings;
        /// <summary>
        /// The skin name that was active when the dialog opened. Turning the preview checkbox off
        /// reapplies it.
        /// </summary>
        public string oldSkinName;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraTab.XtraTabControl modelInfoTabControl;
        private DevExpress.XtraTab.XtraTabPage screenTab;
        private DevExpress.XtraTab.XtraTabPage editorTab;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.GroupControl screenFpsGroup;
        private DevExpress.XtraEditors.RadioGroup screenFpsRadioGroup;
        private DevExpress.XtraTab.XtraTabPage systemTab;
        private DevExpress.XtraEditors.GroupControl renderingGroup;
        private DevExpress.XtraEditors.CheckEdit mipMapCheckBox;
        private DevExpress.XtraEditors.GroupControl selfShadowGroup;
        private DevExpress.XtraEditors.SpinEdit selfShadowSizeSpinEditor;
        private DevExpress.XtraEditors.LabelControl selfShadowBufferSizeLabel;
        private DevExpress.XtraEditors.GroupControl clipGroup;
        private DevExpress.XtraEditors.LabelControl farLabel;
        private DevExpress.XtraEditors.SpinEdit farPlaneSpinEditor;
        private DevExpress.XtraEditors.LabelControl nearLabel;
        private DevExpress.XtraEditors.SpinEdit nearPlaneSpinEditor;
        private DevExpress.XtraEditors.GroupControl outputScreenSizeGroup;
        private DevExpress.XtraEditors.LabelControl screenHeightLabel;
        private DevExpress.XtraEditors.SpinEdit outputScreenHeightSpinEditor;
        private DevExpress.XtraEditors.LabelControl screenWidthLabel;
        private DevExpress.XtraEditors.SpinEdit outputScreenWidthSpinEditor;
        private DevExpress.XtraEditors.SpinEdit fpsSpinEditor;
        private DevExpress.XtraEditors.SimpleButton keyAssignButton;
        private DevExpress.XtraEditors.GroupControl skinGroup;
        private DevExpress.XtraEditors.GroupControl boneHandleGroup;
        private DevExpress.XtraEditors.RadioGroup boneHandleRadioGroup;
        private DevExpress.XtraEditors.GroupControl axisControlPosGroup;
        private DevExpress.XtraEditors.RadioGroup axisControlPosRadioGroup;
        private DevExpress.XtraEditors.GroupControl locusGroup;
        private DevExpress.XtraEditors.SpinEdit locusPointSizeSpinEditor;
        private DevExpress.XtraEditors.LabelControl pointSizeLabel;
        private DevExpress.XtraEditors.SpinEdit locusFrameNumSpinEditor;
        private DevExpress.XtraEditors.LabelControl frameCountLabel;
        private DevExpress.XtraEditors.GroupControl timelineGroup;
        private DevExpress.XtraEditors.SpinEdit keyFpsSpinEditor;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.GroupControl systemGroup;
        private DevExpress.XtraEditors.GroupControl autoBackupGroup;
        private DevExpress.XtraEditors.LabelControl minLabel;
        private DevExpress.XtraEditors.SpinEdit autoBackupCountSpinEditor;
        private DevExpress.XtraEditors.LabelControl autoBackupCountLabel;
        private DevExpress.XtraEditors.SpinEdit autoBackupPerMinSpinEditor;
        private DevExpress.XtraEditors.LabelControl autoBackupLabel;
        private DevExpress.XtraEditors.CheckEdit autoBackupCheckBox;
        private DevExpress.XtraEditors.GroupControl saveGroup;
        private DevExpress.XtraEditors.LabelControl filePathLabel;
        private DevExpress.XtraEditors.RadioGroup saveFilePathRadioGroup;
        private DevExpress.XtraEditors.CheckEdit saveMemoryCheckBox;
        private DevExpress.XtraEditors.CheckEdit skinPreviewCheckEdit;
        public DevExpress.XtraEditors.CheckEdit anisotropicCheckBox;
        public DevExpress.XtraEditors.ComboBoxEdit themeDropDownList;
        private DevExpress.XtraEditors.LabelControl effCacheMBLabel;
        private DevExpress.XtraEditors.SpinEdit effCacheSpinEditor;
        private DevExpress.XtraEditors.CheckEdit ps2CheckBox;
        private ColorPanel defBackColorPanel;
        private DevExpress.XtraEditors.LabelControl defaultBackColor;
        private DevExpress.XtraEditors.CheckEdit effectCacheCheckEdit;
        private DevExpress.XtraEditors.LabelControl axisSpeedLabel;
        private DevExpress.XtraEditors.SpinEdit axisSpeedSpinEdit;
        private DevExpress.XtraEditors.CheckEdit deselectTrackCheckEdit;
        private DevExpress.XtraEditors.CheckEdit donotMoveMousePointerCheckEdit;
        
        public SettingsDialog(Settings _settings)
        {
            InitializeComponent();

            // Every later read in the constructor uses this clone, not _settings.
            Settings = _settings.Clone();

            // Casting a float such as NaN or infinity to decimal throws OverflowException. The
            // empty catch then leaves the editor at its designer value instead of failing the
            // whole dialog.
            try
            {
                // This checks against the editor's own bounds; the designer sets MaxValue to
                // 10000. For example, 30 is kept, while 20000 fails the check and
                // DefaultKeyFramePerSec is shown instead.
                if ((decimal)Settings.KeyFramePerSec >= keyFpsSpinEditor.Properties.MinValue
                    && (decimal)Settings.KeyFramePerSec <= keyFpsSpinEditor.Properties.MaxValue)
                {
                    keyFpsSpinEditor.Value = (decimal)Settings.KeyFramePerSec;
                }
                else
                {
                    keyFpsSpinEditor.Value = (decimal)Settings.DefaultKeyFramePerSec;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // The designer limits this editor to 10 through 120 frames.
                if ((decimal)Settings.LocusFrameCount >= locusFrameNumSpinEditor.Properties.MinValue
                    && (decimal)Settings.LocusFrameCount <= locusFrameNumSpinEditor.Properties.MaxValue)
                {
                    locusFrameNumSpinEditor.Value = (decimal)Settings.LocusFrameCount;
                }
                else
                {
                    locusFrameNumSpinEditor.Value = (decimal)Settings.LocusFrameCount;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // The designer limits point size to 1 through 20.
                if ((decimal)Settings.LocusPointSize >= locusPointSizeSpinEditor.Properties.MinValue
                    && (decimal)Settings.LocusPointSize <= locusPointSizeSpinEditor.Properties.MaxValue)
                {
                    locusPointSizeSpinEditor.Value = (decimal)Settings.LocusPointSize;
                }
                else
                {
                    locusPointSizeSpinEditor.Value = (decimal)Settings.LocusPointSize;
                }
            }
            catch (Exception)
            {
            }

            // Maps screenFPS onto the four radio items: -1 → 0, 60 → 1, 30 → 2, and anything else
            // → 3 (custom). Only the custom item enables fpsSpinEditor, which matches
            // screenFpsRadioGroup_SelectedIndexChanged.
            if(Settings.screenFPS==-1)
            {
                screenFpsRadioGroup.SelectedIndex = 0;
                fpsSpinEditor.Enabled = false;
            }
            else if (Settings.screenFPS == 60)
            {
                screenFpsRadioGroup.SelectedIndex = 1;
                fpsSpinEditor.Enabled = false;
            }
            else if (Settings.screenFPS == 30)
            {
                screenFpsRadioGroup.SelectedIndex = 2;
                fpsSpinEditor.Enabled = false;
            }
            else 
            {
                screenFpsRadioGroup.SelectedIndex = 3;
                // A custom rate must fit the editor's bounds (the designer sets MaxValue to 1000).
                // For example, 24 shows as 24, while 5000 is replaced by 15.
                if ((decimal)Settings.screenFPS >= fpsSpinEditor.Properties.MinValue && (decimal)Settings.screenFPS <= fpsSpinEditor.Properties.MaxValue)
                    fpsSpinEditor.Value = (decimal)Settings.screenFPS;
                else
                    fpsSpinEditor.Value = 15;
            }  
            // Near and far share one try block, so an exception on the near value also skips
            // loading the far value.
            try
            {
                if ((decimal)Settings.NearPlane >= nearPlaneSpinEditor.Properties.MinValue
                    && (decimal)Settings.NearPlane <= nearPlaneSpinEditor.Properties.MaxValue)
                {
                    nearPlaneSpinEditor.Value = (decimal)Settings.NearPlane;
                }
                else
                {
                    nearPlaneSpinEditor.Value = (decimal)Settings.DefaultNearPlane;
                }
                // The far plane uses the same 10000000 maximum as the near plane.
                if ((decimal)Settings.FarPlane >= farPlaneSpinEditor.Properties.MinValue
                    && (decimal)Settings.FarPlane <= farPlaneSpinEditor.Properties.MaxValue)
                {
                    farPlaneSpinEditor.Value = (decimal)Settings.FarPlane;
                }
                else
                {
                    farPlaneSpinEditor.Value = (decimal)Settings.DefaultFarPlane;
                }
            }
            catch (Exception)
            {
            }
            // Output size is loaded without a range check. The designer caps each side at 10000. A
            // failure on width skips the height as well.
            try
            {
                outputScreenWidthSpinEditor.Value = (decimal)Settings.OutputScreenSize.Width;
                outputScreenHeightSpinEditor.Value = (decimal)Settings.OutputScreenSize.Height;
            }
            catch (Exception)
            {
            }
            // Shadow size is bounded to 512 through 8192, and the arrows step by 1024.
            // Out-of-range values show DefaultSelfShadowSize.
            if (selfShadowSizeSpinEditor.Properties.MinValue <= Settings.SelfShadowSize && (decimal)Settings.SelfShadowSize <= selfShadowSizeSpinEditor.Properties.MaxValue)
            {
                selfShadowSizeSpinEditor.Value = Settings.SelfShadowSize;
            }
            else
            {
                selfShadowSizeSpinEditor.Value = Settings.DefaultSelfShadowSize;
            }

            mipMapCheckBox.Checked = Settings.MipMap;
            anisotropicCheckBox.Checked = Settings.Anisotropic;
            effectCacheCheckEdit.Checked = Settings.EffectCache;
            // Effect cache size is bounded to 10 through 1000. Out-of-range values show
            // DefaultEffectCacheSize.
            if(effCacheSpinEditor.Properties.MinValue<=Settings.EffectCacheSize && (decimal)Settings.EffectCacheSize<=effCacheSpinEditor.Properties.MaxValue)
            {
                effCacheSpinEditor.Value = Settings.EffectCacheSize;
            }
            else
            {
                effCacheSpinEditor.Value = Settings.DefaultEffectCacheSize;
            }

            // BottomLeft selects index 0, BottomRight selects index 1, and any other dock value
            // selects index 2.
            ScreenDock dock = Settings.AxisControlPosition;
            switch (dock)
            {
                case ScreenDock.BottomLeft:
                    axisControlPosRadioGroup.SelectedIndex = 0;
                    break;
                case ScreenDock.BottomRight:
                    axisControlPosRadioGroup.SelectedIndex = 1;
                    break;
                default:
                    axisControlPosRadioGroup.SelectedIndex = 2;
                    break;
            }

            // The bounds come from decimals whose scale is 2, so the minimum is 0.01 and the
            // maximum is 100. A stored speed outside them is not loaded, and the editor keeps its
            // designer value.
            if ((float)axisSpeedSpinEdit.Properties.MinValue <= Settings.AxisControlSpeed && Settings.AxisControlSpeed <= (float)axisSpeedSpinEdit.Properties.MaxValue)
            {
                axisSpeedSpinEdit.Value = (decimal)Settings.AxisControlSpeed;
            }

            // A handle type not listed here leaves the radio group's selection unchanged.
            BoneHandleType handleType = Settings.BoneHandleType;
            switch (handleType)
            {
                case BoneHandleType.None:
                    boneHandleRadioGroup.SelectedIndex = 0;
                    break;
                case BoneHandleType.Normal:
                    boneHandleRadioGroup.SelectedIndex = 1;
                    break;
                case BoneHandleType.Advanced:
                    boneHandleRadioGroup.SelectedIndex = 2;
                    break;
            }
            deselectTrackCheckEdit.Checked = Settings.DeselectEmptyClick;
            donotMoveMousePointerCheckEdit.Checked = Settings.DonotMoveMousePointer;

            autoBackupCheckBox.Checked = Settings.AutoBackup;
            try
            {
                autoBackupPerMinSpinEditor.Value = Settings.AutoBackupPerMin;
                autoBackupCountSpinEditor.Value = Settings.AutoBackupCount;
            }
            catch (Exception)
            {
            }

            // true selects item 1 and false selects item 0. okButton_Click applies the reverse
            // mapping.
            if (Settings.AbsolutePath == true)
            {
                saveFilePathRadioGroup.SelectedIndex = 1;
            }
            else
            {
                saveFilePathRadioGroup.SelectedIndex = 0;
            }

            // Captured before any preview can change the global skin, so it always holds the name
            // from when the dialog opened.
            oldSkinName = Settings.SkinName;
            // Lists only skins whose names end in "Skin". The combo text is set only when the
            // saved SkinName matches one of the listed names.
            foreach (DevExpress.Skins.SkinContainer skinName in DevExpress.Skins.SkinManager.Default.Skins)
            {
                if (skinName.SkinName.Substring(skinName.SkinName.Length - 4) != "Skin") continue;
                themeDropDownList.Properties.Items.Add(skinName.SkinName);
                if (Settings.SkinName == skinName.SkinName)
                    themeDropDownList.Text = skinName.SkinName;
            }
            saveMemoryCheckBox.Checked = Settings.SaveSystemMemory;
            ps2CheckBox.Checked = Settings.ForcePixelShader2;

            defBackColorPanel.BackColor = Settings.DefaultBackgroundColor;

            // Setting Checked above raises CheckedChanged only when the value changes. These lines
            // therefore set the enabled state directly so it is right in every case. After this,
            // autoBackupCheckBox_CheckedChanged keeps it in sync.
            autoBackupPerMinSpinEditor.Enabled = autoBackupCheckBox.Checked;
            autoBackupCountSpinEditor.Enabled = autoBackupCheckBox.Checked;
            autoBackupCountLabel.Enabled = autoBackupCheckBox.Checked;
            autoBackupLabel.Enabled = autoBackupCheckBox.Checked;
            minLabel.Enabled = autoBackupCheckBox.Checked;
        }


        /// <summary>
        /// Copies every editor back into Settings, then closes with OK.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // Moves focus to the next control so that an editor still being typed in loses focus
            // and posts its value before the Value reads below.
            SelectNextControl(ActiveControl, true, true, true, true);

            Settings.KeyFramePerSec = (float)keyFpsSpinEditor.Value;
            Settings.LocusFrameCount = (int)locusFrameNumSpinEditor.Value;
            Settings.LocusPointSize = (float)locusPointSizeSpinEditor.Value;
            // Pairs each choice with a present interval. Only the 60 choice, and the fallback for
            // an unexpected index, use PresentInterval.One; -1, 30 and custom use Immediate. For
            // example, custom with 24 in the spin editor gives screenFPS = 24 with Immediate.
            switch (screenFpsRadioGroup.SelectedIndex)
            {
                case 0:
                    Settings.screenFPS = -1;
                    Settings.presentInterval = SlimDX.Direct3D9.PresentInterval.Immediate;
                    break;
                case 1:
                    Settings.screenFPS = 60;
                    Settings.presentInterval = SlimDX.Direct3D9.PresentInterval.One;
                    break;
                case 2:
                    Settings.screenFPS = 30;
                    Settings.presentInterval = SlimDX.Direct3D9.PresentInterval.Immediate;
                    break;
                case 3:
                    Settings.screenFPS = (float)fpsSpinEditor.Value;
                    Settings.presentInterval = SlimDX.Direct3D9.PresentInterval.Immediate;
                    break;
                default:
                    Settings.screenFPS = 60;
                    Settings.presentInterval = SlimDX.Direct3D9.PresentInterval.One;
                    break;
            }
            Settings.NearPlane = (float)nearPlaneSpinEditor.Value;
            Settings.FarPlane = (float)farPlaneSpinEditor.Value;
            Settings.OutputScreenSize = new System.Drawing.Size((int)outputScreenWidthSpinEditor.Value, (int)outputScreenHeightSpinEditor.Value);
            Settings.SelfShadowSize = (int)selfShadowSizeSpinEditor.Value;
            // Index 0 gives BottomLeft, and every other index gives BottomRight.
            switch (axisControlPosRadioGroup.SelectedIndex)
            {
                case 0:
                    Settings.AxisControlPosition = ScreenDock.BottomLeft;
                    break;
                case 1:
                    Settings.AxisControlPosition = ScreenDock.BottomRight;
                    break;
                default:
                    Settings.AxisControlPosition = ScreenDock.BottomRight;
                    break;
            }

            Settings.AxisControlSpeed = (float)axisSpeedSpinEdit.Value;

            // An index outside 0–2 falls back to Normal.
            switch (boneHandleRadioGroup.SelectedIndex)
            {
                case 0:
                    Settings.BoneHandleType = BoneHandleType.None;
                    break;
                case 1:
                    Settings.BoneHandleType = BoneHandleType.Normal;
                    break;
                case 2:
                    Settings.BoneHandleType = BoneHandleType.Advanced;
                    break;
                default:
                    Settings.BoneHandleType = BoneHandleType.Normal;
                    break;
            }
            Settings.DeselectEmptyClick = deselectTrackCheckEdit.Checked;
            Settings.DonotMoveMousePointer = donotMoveMousePointerCheckEdit.Checked;
            // Saves the combo text whether or not preview was turned on, so the chosen skin is
            // recorded even if it was never displayed.
            Settings.SkinName = themeDropDownList.Text;
            Settings.SaveSystemMemory = saveMemoryCheckBox.Checked;
            Settings.ForcePixelShader2 = ps2CheckBox.Checked;

            Settings.MipMap = mipMapCheckBox.Checked;
            Settings.Anisotropic = anisotropicCheckBox.Checked;
            Settings.EffectCache = effectCacheCheckEdit.Checked;
            Settings.EffectCacheSize = (int)effCacheSpinEditor.Value;
            Settings.DefaultBackgroundColor = defBackColorPanel.BackColor;

            Settings.AutoBackup = autoBackupCheckBox.Checked;
            Settings.AutoBackupPerMin = (int)autoBackupPerMinSpinEditor.Value;
            Settings.AutoBackupCount = (int)autoBackupCountSpinEditor.Value;

            // Index 1 means absolute paths. Index 0 and any unexpected index mean relative.
            switch (saveFilePathRadioGroup.SelectedIndex)
            {
                case 0:
                    Settings.AbsolutePath = false;
                    break;
                case 1:
                    Settings.AbsolutePath = true;
                    break;
                default:
                    Settings.AbsolutePath = false;
                    break;
            }

            // The caller should read Settings only when ShowDialog returns OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Escape reaches this handler as well, because the form's CancelButton is this button. The
        /// button's own DialogResult is also Cancel.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void autoBackupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.autoBackupPerMinSpinEditor.Enabled = this.autoBackupCheckBox.Checked;
            this.autoBackupCountSpinEditor.Enabled = this.autoBackupCheckBox.Checked;
            this.autoBackupCountLabel.Enabled = this.autoBackupCheckBox.Checked;
            this.autoBackupLabel.Enabled = this.autoBackupCheckBox.Checked;
            this.minLabel.Enabled = this.autoBackupCheckBox.Checked;
        }

        /// <summary>
        /// Opens the key-assignment dialog with the current KeyAssigns. Its result replaces them
        /// only when that dialog returns OK. The using block disposes the sub-dialog in both cases.
        /// </summary>
        private void keyAssignButton_Click(object sender, EventArgs e)
        {
            using (KeyAssignDialog form = new KeyAssignDialog(Settings.KeyAssigns))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    Settings.KeyAssigns = form.KeyAssigns;
                }
            }
        }

        /// <summary>
        /// Keeps the custom-rate editor usable only while item 3 (custom) is selected.
        /// </summary>
        private void screenFpsRadioGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            fpsSpinEditor.Enabled = (screenFpsRadioGroup.SelectedIndex == 3);
        }

        /// <summary>
        /// When preview is on, sets the process-wide default DevExpress skin. Every form that uses
        /// the default look-and-feel changes immediately, not just this dialog.
        /// </summary>
        private void skinComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (skinPreviewCheckEdit.Checked)
            {
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = themeDropDownList.Text;
            }
        }

        /// <summary>
        /// Checking applies the skin currently in the combo. Unchecking restores oldSkinName,
        /// undoing any preview.
        /// </summary>
        private void skinPreviewCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            if (skinPreviewCheckEdit.Checked)
            {
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = themeDropDownList.Text;
            }
            else
            {
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = oldSkinName;
            }
        }

        /// <summary>
        /// The chosen color is stored only in the panel's BackColor. okButton_Click copies it into
        /// DefaultBackgroundColor.
        /// </summary>
        private void defBackColorPanel_Click(object sender, EventArgs e)
        {
            using(ColorPickerDialog dialog = new ColorPickerDialog())
            {
                if(dialog.ShowDialog(this) == DialogResult.OK)
                {
                    defBackColorPanel.BackColor = dialog.Color;
                }
            }
        }

        /// <summary>
        /// Disposes designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and sets the editor bounds the constructor checks. Each new
        /// decimal(int[] { lo, mid, hi, flags }) encodes its scale in bits 16–23 of flags. For
        /// example, 65536 means scale 1, so { 1, 0, 0, 65536 } is 0.1; 131072 means scale 2, so the
        /// same digits give 0.01.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.modelInfoTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.screenTab = new DevExpress.XtraTab.XtraTabPage();
            this.renderingGroup = new DevExpress.XtraEditors.GroupControl();
            this.defBackColorPanel = new ColorPanel();
            this.defaultBackColor = new DevExpress.XtraEditors.LabelControl();
            this.anisotropicCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.mipMapCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.selfShadowGroup = new DevExpress.XtraEditors.GroupControl();
            this.selfShadowSizeSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.selfShadowBufferSizeLabel = new DevExpress.XtraEditors.LabelControl();
            this.clipGroup = new DevExpress.XtraEditors.GroupControl();
            this.farLabel = new DevExpress.XtraEditors.LabelControl();
            this.farPlaneSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.nearLabel = new DevExpress.XtraEditors.LabelControl();
            this.nearPlaneSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.outputScreenSizeGroup = new DevExpress.XtraEditors.GroupControl();
            this.screenHeightLabel = new DevExpress.XtraEditors.LabelControl();
            this.outputScreenHeightSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.screenWidthLabel = new DevExpress.XtraEditors.LabelControl();
            this.outputScreenWidthSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.screenFpsGroup = new DevExpress.XtraEditors.GroupControl();
            this.fpsSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.screenFpsRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.editorTab = new DevExpress.XtraTab.XtraTabPage();
            this.keyAssignButton = new DevExpress.XtraEditors.SimpleButton();
            this.skinGroup = new DevExpress.XtraEditors.GroupControl();
            this.skinPreviewCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.themeDropDownList = new DevExpress.XtraEditors.ComboBoxEdit();
            this.boneHandleGroup = new DevExpress.XtraEditors.GroupControl();
            this.boneHandleRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.axisControlPosGroup = new DevExpress.XtraEditors.GroupControl();
            this.donotMoveMousePointerCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.axisSpeedLabel = new DevExpress.XtraEditors.LabelControl();
            this.axisSpeedSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.axisControlPosRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.locusGroup = new DevExpress.XtraEditors.GroupControl();
            this.locusPointSizeSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.pointSizeLabel = new DevExpress.XtraEditors.LabelControl();
            this.locusFrameNumSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.frameCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.timelineGroup = new DevExpress.XtraEditors.GroupControl();
            this.deselectTrackCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.keyFpsSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.systemTab = new DevExpress.XtraTab.XtraTabPage();
            this.systemGroup = new DevExpress.XtraEditors.GroupControl();
            this.effectCacheCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.effCacheMBLabel = new DevExpress.XtraEditors.LabelControl();
            this.effCacheSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.ps2CheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.saveMemoryCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.autoBackupGroup = new DevExpress.XtraEditors.GroupControl();
            this.minLabel = new DevExpress.XtraEditors.LabelControl();
            this.autoBackupCountSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.autoBackupCountLabel = new DevExpress.XtraEditors.LabelControl();
            this.autoBackupPerMinSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.autoBackupLabel = new DevExpress.XtraEditors.LabelControl();
            this.autoBackupCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.saveGroup = new DevExpress.XtraEditors.GroupControl();
            this.filePathLabel = new DevExpress.XtraEditors.LabelControl();
            this.saveFilePathRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.modelInfoTabControl)).BeginInit();
            this.modelInfoTabControl.SuspendLayout();
            this.screenTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.renderingGroup)).BeginInit();
            this.renderingGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.anisotropicCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mipMapCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selfShadowGroup)).BeginInit();
            this.selfShadowGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selfShadowSizeSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clipGroup)).BeginInit();
            this.clipGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.farPlaneSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nearPlaneSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputScreenSizeGroup)).BeginInit();
            this.outputScreenSizeGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outputScreenHeightSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputScreenWidthSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenFpsGroup)).BeginInit();
            this.screenFpsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fpsSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenFpsRadioGroup.Properties)).BeginInit();
            this.editorTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skinGroup)).BeginInit();
            this.skinGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skinPreviewCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.themeDropDownList.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.boneHandleGroup)).BeginInit();
            this.boneHandleGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.boneHandleRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisControlPosGroup)).BeginInit();
            this.axisControlPosGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.donotMoveMousePointerCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisSpeedSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisControlPosRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.locusGroup)).BeginInit();
            this.locusGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.locusPointSizeSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.locusFrameNumSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timelineGroup)).BeginInit();
            this.timelineGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deselectTrackCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keyFpsSpinEditor.Properties)).BeginInit();
            this.systemTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.systemGroup)).BeginInit();
            this.systemGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.effectCacheCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.effCacheSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps2CheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveMemoryCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupGroup)).BeginInit();
            this.autoBackupGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupCountSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupPerMinSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveGroup)).BeginInit();
            this.saveGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.saveFilePathRadioGroup.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // modelInfoTabControl
            // 
            resources.ApplyResources(this.modelInfoTabControl, "modelInfoTabControl");
            this.modelInfoTabControl.Name = "modelInfoTabControl";
            this.modelInfoTabControl.SelectedTabPage = this.screenTab;
            this.modelInfoTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.screenTab,
            this.editorTab,
            this.systemTab});
            // 
            // screenTab
            // 
            resources.ApplyResources(this.screenTab, "screenTab");
            this.screenTab.Controls.Add(this.renderingGroup);
            this.screenTab.Controls.Add(this.selfShadowGroup);
            this.screenTab.Controls.Add(this.clipGroup);
            this.screenTab.Controls.Add(this.outputScreenSizeGroup);
            this.screenTab.Controls.Add(this.screenFpsGroup);
            this.screenTab.Name = "screenTab";
            // 
            // renderingGroup
            // 
            resources.ApplyResources(this.renderingGroup, "renderingGroup");
            this.renderingGroup.Controls.Add(this.defBackColorPanel);
            this.renderingGroup.Controls.Add(this.defaultBackColor);
            this.renderingGroup.Controls.Add(this.anisotropicCheckBox);
            this.renderingGroup.Controls.Add(this.mipMapCheckBox);
            this.renderingGroup.Name = "renderingGroup";
            // 
            // defBackColorPanel
            // 
            resources.ApplyResources(this.defBackColorPanel, "defBackColorPanel");
            this.defBackColorPanel.Name = "defBackColorPanel";
            this.defBackColorPanel.Click += new System.EventHandler(this.defBackColorPanel_Click);
            // 
            // defaultBackColor
            // 
            resources.ApplyResources(this.defaultBackColor, "defaultBackColor");
            this.defaultBackColor.Name = "defaultBackColor";
            // 
            // anisotropicCheckBox
            // 
            resources.ApplyResources(this.anisotropicCheckBox, "anisotropicCheckBox");
            this.anisotropicCheckBox.Name = "anisotropicCheckBox";
            this.anisotropicCheckBox.Properties.AccessibleDescription = resources.GetString("anisotropicCheckBox.Properties.AccessibleDescription");
            this.anisotropicCheckBox.Properties.AccessibleName = resources.GetString("anisotropicCheckBox.Properties.AccessibleName");
            this.anisotropicCheckBox.Properties.AutoHeight = ((bool)(resources.GetObject("anisotropicCheckBox.Properties.AutoHeight")));
            this.anisotropicCheckBox.Properties.Caption = resources.GetString("anisotropicCheckBox.Properties.Caption");
            this.anisotropicCheckBox.Properties.DisplayValueChecked = resources.GetString("anisotropicCheckBox.Properties.DisplayValueChecked");
            this.anisotropicCheckBox.Properties.DisplayValueGrayed = resources.GetString("anisotropicCheckBox.Properties.DisplayValueGrayed");
            this.anisotropicCheckBox.Properties.DisplayValueUnchecked = resources.GetString("anisotropicCheckBox.Properties.DisplayValueUnchecked");
            // 
            // mipMapCheckBox
            // 
            resources.ApplyResources(this.mipMapCheckBox, "mipMapCheckBox");
            this.mipMapCheckBox.Name = "mipMapCheckBox";
            this.mipMapCheckBox.Properties.AccessibleDescription = resources.GetString("mipMapCheckBox.Properties.AccessibleDescription");
            this.mipMapCheckBox.Properties.AccessibleName = resources.GetString("mipMapCheckBox.Properties.AccessibleName");
            this.mipMapCheckBox.Properties.AutoHeight = ((bool)(resources.GetObject("mipMapCheckBox.Properties.AutoHeight")));
            this.mipMapCheckBox.Properties.Caption = resources.GetString("mipMapCheckBox.Properties.Caption");
            this.mipMapCheckBox.Properties.DisplayValueChecked = resources.GetString("mipMapCheckBox.Properties.DisplayValueChecked");
            this.mipMapCheckBox.Properties.DisplayValueGrayed = resources.GetString("mipMapCheckBox.Properties.DisplayValueGrayed");
            this.mipMapCheckBox.Properties.DisplayValueUnchecked = resources.GetString("mipMapCheckBox.Properties.DisplayValueUnchecked");
            // 
            // selfShadowGroup
            // 
            resources.ApplyResources(this.selfShadowGroup, "selfShadowGroup");
            this.selfShadowGroup.Controls.Add(this.selfShadowSizeSpinEditor);
            this.selfShadowGroup.Controls.Add(this.selfShadowBufferSizeLabel);
            this.selfShadowGroup.Name = "selfShadowGroup";
            // 
            // selfShadowSizeSpinEditor
            // 
            resources.ApplyResources(this.selfShadowSizeSpinEditor, "selfShadowSizeSpinEditor");
            this.selfShadowSizeSpinEditor.Name = "selfShadowSizeSpinEditor";
            this.selfShadowSizeSpinEditor.Properties.AccessibleDescription = resources.GetString("selfShadowSizeSpinEditor.Properties.AccessibleDescription");
            this.selfShadowSizeSpinEditor.Properties.AccessibleName = resources.GetString("selfShadowSizeSpinEditor.Properties.AccessibleName");
            this.selfShadowSizeSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.selfShadowSizeSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.selfShadowSizeSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Appearance.GradientMode")));
            this.selfShadowSizeSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Appearance.Image")));
            this.selfShadowSizeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.selfShadowSizeSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.selfShadowSizeSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("selfShadowSizeSpinEditor.Properties.AutoHeight")));
            this.selfShadowSizeSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Buttons"))))});
            this.selfShadowSizeSpinEditor.Properties.Increment = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.selfShadowSizeSpinEditor.Properties.IsFloatValue = false;
            this.selfShadowSizeSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.AutoComplete")));
            this.selfShadowSizeSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.BeepOnError")));
            this.selfShadowSizeSpinEditor.Properties.Mask.EditMask = resources.GetString("selfShadowSizeSpinEditor.Properties.Mask.EditMask");
            this.selfShadowSizeSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.selfShadowSizeSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.MaskType")));
            this.selfShadowSizeSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.PlaceHolder")));
            this.selfShadowSizeSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.SaveLiteral")));
            this.selfShadowSizeSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.selfShadowSizeSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("selfShadowSizeSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.selfShadowSizeSpinEditor.Properties.MaxValue = new decimal(new int[] {
            8192,
            0,
            0,
            0});
            this.selfShadowSizeSpinEditor.Properties.MinValue = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.selfShadowSizeSpinEditor.Properties.NullValuePrompt = resources.GetString("selfShadowSizeSpinEditor.Properties.NullValuePrompt");
            this.selfShadowSizeSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("selfShadowSizeSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // selfShadowBufferSizeLabel
            // 
            resources.ApplyResources(this.selfShadowBufferSizeLabel, "selfShadowBufferSizeLabel");
            this.selfShadowBufferSizeLabel.Name = "selfShadowBufferSizeLabel";
            // 
            // clipGroup
            // 
            resources.ApplyResources(this.clipGroup, "clipGroup");
            this.clipGroup.Controls.Add(this.farLabel);
            this.clipGroup.Controls.Add(this.farPlaneSpinEditor);
            this.clipGroup.Controls.Add(this.nearLabel);
            this.clipGroup.Controls.Add(this.nearPlaneSpinEditor);
            this.clipGroup.Name = "clipGroup";
            // 
            // farLabel
            // 
            resources.ApplyResources(this.farLabel, "farLabel");
            this.farLabel.Name = "farLabel";
            // 
            // farPlaneSpinEditor
            // 
            resources.ApplyResources(this.farPlaneSpinEditor, "farPlaneSpinEditor");
            this.farPlaneSpinEditor.Name = "farPlaneSpinEditor";
            this.farPlaneSpinEditor.Properties.AccessibleDescription = resources.GetString("farPlaneSpinEditor.Properties.AccessibleDescription");
            this.farPlaneSpinEditor.Properties.AccessibleName = resources.GetString("farPlaneSpinEditor.Properties.AccessibleName");
            this.farPlaneSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("farPlaneSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.farPlaneSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("farPlaneSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.farPlaneSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("farPlaneSpinEditor.Properties.Appearance.GradientMode")));
            this.farPlaneSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("farPlaneSpinEditor.Properties.Appearance.Image")));
            this.farPlaneSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.farPlaneSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.farPlaneSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("farPlaneSpinEditor.Properties.AutoHeight")));
            this.farPlaneSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("farPlaneSpinEditor.Properties.Buttons"))))});
            this.farPlaneSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.farPlaneSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.farPlaneSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.AutoComplete")));
            this.farPlaneSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.BeepOnError")));
            this.farPlaneSpinEditor.Properties.Mask.EditMask = resources.GetString("farPlaneSpinEditor.Properties.Mask.EditMask");
            this.farPlaneSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.farPlaneSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.MaskType")));
            this.farPlaneSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.PlaceHolder")));
            this.farPlaneSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.SaveLiteral")));
            this.farPlaneSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.farPlaneSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("farPlaneSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.farPlaneSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.farPlaneSpinEditor.Properties.NullValuePrompt = resources.GetString("farPlaneSpinEditor.Properties.NullValuePrompt");
            this.farPlaneSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("farPlaneSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // nearLabel
            // 
            resources.ApplyResources(this.nearLabel, "nearLabel");
            this.nearLabel.Name = "nearLabel";
            // 
            // nearPlaneSpinEditor
            // 
            resources.ApplyResources(this.nearPlaneSpinEditor, "nearPlaneSpinEditor");
            this.nearPlaneSpinEditor.Name = "nearPlaneSpinEditor";
            this.nearPlaneSpinEditor.Properties.AccessibleDescription = resources.GetString("nearPlaneSpinEditor.Properties.AccessibleDescription");
            this.nearPlaneSpinEditor.Properties.AccessibleName = resources.GetString("nearPlaneSpinEditor.Properties.AccessibleName");
            this.nearPlaneSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("nearPlaneSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.nearPlaneSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("nearPlaneSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.nearPlaneSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("nearPlaneSpinEditor.Properties.Appearance.GradientMode")));
            this.nearPlaneSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("nearPlaneSpinEditor.Properties.Appearance.Image")));
            this.nearPlaneSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.nearPlaneSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.nearPlaneSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("nearPlaneSpinEditor.Properties.AutoHeight")));
            this.nearPlaneSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("nearPlaneSpinEditor.Properties.Buttons"))))});
            this.nearPlaneSpinEditor.Properties.DisplayFormat.FormatString = "#######0.00#####";
            this.nearPlaneSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.nearPlaneSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.AutoComplete")));
            this.nearPlaneSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.BeepOnError")));
            this.nearPlaneSpinEditor.Properties.Mask.EditMask = resources.GetString("nearPlaneSpinEditor.Properties.Mask.EditMask");
            this.nearPlaneSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.nearPlaneSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.MaskType")));
            this.nearPlaneSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.PlaceHolder")));
            this.nearPlaneSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.SaveLiteral")));
            this.nearPlaneSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.nearPlaneSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("nearPlaneSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.nearPlaneSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.nearPlaneSpinEditor.Properties.NullValuePrompt = resources.GetString("nearPlaneSpinEditor.Properties.NullValuePrompt");
            this.nearPlaneSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("nearPlaneSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // outputScreenSizeGroup
            // 
            resources.ApplyResources(this.outputScreenSizeGroup, "outputScreenSizeGroup");
            this.outputScreenSizeGroup.Controls.Add(this.screenHeightLabel);
            this.outputScreenSizeGroup.Controls.Add(this.outputScreenHeightSpinEditor);
            this.outputScreenSizeGroup.Controls.Add(this.screenWidthLabel);
            this.outputScreenSizeGroup.Controls.Add(this.outputScreenWidthSpinEditor);
            this.outputScreenSizeGroup.Name = "outputScreenSizeGroup";
            // 
            // screenHeightLabel
            // 
            resources.ApplyResources(this.screenHeightLabel, "screenHeightLabel");
            this.screenHeightLabel.Name = "screenHeightLabel";
            // 
            // outputScreenHeightSpinEditor
            // 
            resources.ApplyResources(this.outputScreenHeightSpinEditor, "outputScreenHeightSpinEditor");
            this.outputScreenHeightSpinEditor.Name = "outputScreenHeightSpinEditor";
            this.outputScreenHeightSpinEditor.Properties.AccessibleDescription = resources.GetString("outputScreenHeightSpinEditor.Properties.AccessibleDescription");
            this.outputScreenHeightSpinEditor.Properties.AccessibleName = resources.GetString("outputScreenHeightSpinEditor.Properties.AccessibleName");
            this.outputScreenHeightSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.outputScreenHeightSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.outputScreenHeightSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Appearance.GradientMode")));
            this.outputScreenHeightSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Appearance.Image")));
            this.outputScreenHeightSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.outputScreenHeightSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.outputScreenHeightSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("outputScreenHeightSpinEditor.Properties.AutoHeight")));
            this.outputScreenHeightSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Buttons"))))});
            this.outputScreenHeightSpinEditor.Properties.IsFloatValue = false;
            this.outputScreenHeightSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.AutoComplete")));
            this.outputScreenHeightSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.BeepOnError")));
            this.outputScreenHeightSpinEditor.Properties.Mask.EditMask = resources.GetString("outputScreenHeightSpinEditor.Properties.Mask.EditMask");
            this.outputScreenHeightSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.outputScreenHeightSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.MaskType")));
            this.outputScreenHeightSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.PlaceHolder")));
            this.outputScreenHeightSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.SaveLiteral")));
            this.outputScreenHeightSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.outputScreenHeightSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("outputScreenHeightSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.outputScreenHeightSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.outputScreenHeightSpinEditor.Properties.NullValuePrompt = resources.GetString("outputScreenHeightSpinEditor.Properties.NullValuePrompt");
            this.outputScreenHeightSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("outputScreenHeightSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // screenWidthLabel
            // 
            resources.ApplyResources(this.screenWidthLabel, "screenWidthLabel");
            this.screenWidthLabel.Name = "screenWidthLabel";
            // 
            // outputScreenWidthSpinEditor
            // 
            resources.ApplyResources(this.outputScreenWidthSpinEditor, "outputScreenWidthSpinEditor");
            this.outputScreenWidthSpinEditor.Name = "outputScreenWidthSpinEditor";
            this.outputScreenWidthSpinEditor.Properties.AccessibleDescription = resources.GetString("outputScreenWidthSpinEditor.Properties.AccessibleDescription");
            this.outputScreenWidthSpinEditor.Properties.AccessibleName = resources.GetString("outputScreenWidthSpinEditor.Properties.AccessibleName");
            this.outputScreenWidthSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.outputScreenWidthSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.outputScreenWidthSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Appearance.GradientMode")));
            this.outputScreenWidthSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Appearance.Image")));
            this.outputScreenWidthSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.outputScreenWidthSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.outputScreenWidthSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("outputScreenWidthSpinEditor.Properties.AutoHeight")));
            this.outputScreenWidthSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Buttons"))))});
            this.outputScreenWidthSpinEditor.Properties.IsFloatValue = false;
            this.outputScreenWidthSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.AutoComplete")));
            this.outputScreenWidthSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.BeepOnError")));
            this.outputScreenWidthSpinEditor.Properties.Mask.EditMask = resources.GetString("outputScreenWidthSpinEditor.Properties.Mask.EditMask");
            this.outputScreenWidthSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.outputScreenWidthSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.MaskType")));
            this.outputScreenWidthSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.PlaceHolder")));
            this.outputScreenWidthSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.SaveLiteral")));
            this.outputScreenWidthSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.outputScreenWidthSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("outputScreenWidthSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.outputScreenWidthSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.outputScreenWidthSpinEditor.Properties.NullValuePrompt = resources.GetString("outputScreenWidthSpinEditor.Properties.NullValuePrompt");
            this.outputScreenWidthSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("outputScreenWidthSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // screenFpsGroup
            // 
            resources.ApplyResources(this.screenFpsGroup, "screenFpsGroup");
            this.screenFpsGroup.Controls.Add(this.fpsSpinEditor);
            this.screenFpsGroup.Controls.Add(this.screenFpsRadioGroup);
            this.screenFpsGroup.Name = "screenFpsGroup";
            // 
            // fpsSpinEditor
            // 
            resources.ApplyResources(this.fpsSpinEditor, "fpsSpinEditor");
            this.fpsSpinEditor.Name = "fpsSpinEditor";
            this.fpsSpinEditor.Properties.AccessibleDescription = resources.GetString("fpsSpinEditor.Properties.AccessibleDescription");
            this.fpsSpinEditor.Properties.AccessibleName = resources.GetString("fpsSpinEditor.Properties.AccessibleName");
            this.fpsSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("fpsSpinEditor.Properties.AutoHeight")));
            this.fpsSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("fpsSpinEditor.Properties.Buttons"))))});
            this.fpsSpinEditor.Properties.IsFloatValue = false;
            this.fpsSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("fpsSpinEditor.Properties.Mask.AutoComplete")));
            this.fpsSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("fpsSpinEditor.Properties.Mask.BeepOnError")));
            this.fpsSpinEditor.Properties.Mask.EditMask = resources.GetString("fpsSpinEditor.Properties.Mask.EditMask");
            this.fpsSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("fpsSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.fpsSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("fpsSpinEditor.Properties.Mask.MaskType")));
            this.fpsSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("fpsSpinEditor.Properties.Mask.PlaceHolder")));
            this.fpsSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("fpsSpinEditor.Properties.Mask.SaveLiteral")));
            this.fpsSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("fpsSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.fpsSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("fpsSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.fpsSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.fpsSpinEditor.Properties.NullValuePrompt = resources.GetString("fpsSpinEditor.Properties.NullValuePrompt");
            this.fpsSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("fpsSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // screenFpsRadioGroup
            // 
            resources.ApplyResources(this.screenFpsRadioGroup, "screenFpsRadioGroup");
            this.screenFpsRadioGroup.Name = "screenFpsRadioGroup";
            this.screenFpsRadioGroup.Properties.AccessibleDescription = resources.GetString("screenFpsRadioGroup.Properties.AccessibleDescription");
            this.screenFpsRadioGroup.Properties.AccessibleName = resources.GetString("screenFpsRadioGroup.Properties.AccessibleName");
            this.screenFpsRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("screenFpsRadioGroup.Properties.Appearance.BackColor")));
            this.screenFpsRadioGroup.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("screenFpsRadioGroup.Properties.Appearance.FontSizeDelta")));
            this.screenFpsRadioGroup.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("screenFpsRadioGroup.Properties.Appearance.FontStyleDelta")));
            this.screenFpsRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("screenFpsRadioGroup.Properties.Appearance.GradientMode")));
            this.screenFpsRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("screenFpsRadioGroup.Properties.Appearance.Image")));
            this.screenFpsRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.screenFpsRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.screenFpsRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("screenFpsRadioGroup.Properties.Items"), resources.GetString("screenFpsRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("screenFpsRadioGroup.Properties.Items2"), resources.GetString("screenFpsRadioGroup.Properties.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("screenFpsRadioGroup.Properties.Items4"), resources.GetString("screenFpsRadioGroup.Properties.Items5")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("screenFpsRadioGroup.Properties.Items6"), resources.GetString("screenFpsRadioGroup.Properties.Items7"))});
            this.screenFpsRadioGroup.SelectedIndexChanged += new System.EventHandler(this.screenFpsRadioGroup_SelectedIndexChanged);
            // 
            // editorTab
            // 
            resources.ApplyResources(this.editorTab, "editorTab");
            this.editorTab.Controls.Add(this.keyAssignButton);
            this.editorTab.Controls.Add(this.skinGroup);
            this.editorTab.Controls.Add(this.boneHandleGroup);
            this.editorTab.Controls.Add(this.axisControlPosGroup);
            this.editorTab.Controls.Add(this.locusGroup);
            this.editorTab.Controls.Add(this.timelineGroup);
            this.editorTab.Name = "editorTab";
            // 
            // keyAssignButton
            // 
            resources.ApplyResources(this.keyAssignButton, "keyAssignButton");
            this.keyAssignButton.Name = "keyAssignButton";
            this.keyAssignButton.Click += new System.EventHandler(this.keyAssignButton_Click);
            // 
            // skinGroup
            // 
            resources.ApplyResources(this.skinGroup, "skinGroup");
            this.skinGroup.Controls.Add(this.skinPreviewCheckEdit);
            this.skinGroup.Controls.Add(this.themeDropDownList);
            this.skinGroup.Name = "skinGroup";
            // 
            // skinPreviewCheckEdit
            // 
            resources.ApplyResources(this.skinPreviewCheckEdit, "skinPreviewCheckEdit");
            this.skinPreviewCheckEdit.Name = "skinPreviewCheckEdit";
            this.skinPreviewCheckEdit.Properties.AccessibleDescription = resources.GetString("skinPreviewCheckEdit.Properties.AccessibleDescription");
            this.skinPreviewCheckEdit.Properties.AccessibleName = resources.GetString("skinPreviewCheckEdit.Properties.AccessibleName");
            this.skinPreviewCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("skinPreviewCheckEdit.Properties.AutoHeight")));
            this.skinPreviewCheckEdit.Properties.Caption = resources.GetString("skinPreviewCheckEdit.Properties.Caption");
            this.skinPreviewCheckEdit.Properties.DisplayValueChecked = resources.GetString("skinPreviewCheckEdit.Properties.DisplayValueChecked");
            this.skinPreviewCheckEdit.Properties.DisplayValueGrayed = resources.GetString("skinPreviewCheckEdit.Properties.DisplayValueGrayed");
            this.skinPreviewCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("skinPreviewCheckEdit.Properties.DisplayValueUnchecked");
            this.skinPreviewCheckEdit.CheckedChanged += new System.EventHandler(this.skinPreviewCheckEdit_CheckedChanged);
            // 
            // themeDropDownList
            // 
            resources.ApplyResources(this.themeDropDownList, "themeDropDownList");
            this.themeDropDownList.Name = "themeDropDownList";
            this.themeDropDownList.Properties.AccessibleDescription = resources.GetString("themeDropDownList.Properties.AccessibleDescription");
            this.themeDropDownList.Properties.AccessibleName = resources.GetString("themeDropDownList.Properties.AccessibleName");
            this.themeDropDownList.Properties.AutoHeight = ((bool)(resources.GetObject("themeDropDownList.Properties.AutoHeight")));
            this.themeDropDownList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("themeDropDownList.Properties.Buttons"))))});
            this.themeDropDownList.Properties.NullValuePrompt = resources.GetString("themeDropDownList.Properties.NullValuePrompt");
            this.themeDropDownList.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("themeDropDownList.Properties.NullValuePromptShowForEmptyValue")));
            this.themeDropDownList.SelectedIndexChanged += new System.EventHandler(this.skinComboBoxEdit_SelectedIndexChanged);
            // 
            // boneHandleGroup
            // 
            resources.ApplyResources(this.boneHandleGroup, "boneHandleGroup");
            this.boneHandleGroup.Controls.Add(this.boneHandleRadioGroup);
            this.boneHandleGroup.Name = "boneHandleGroup";
            // 
            // boneHandleRadioGroup
            // 
            resources.ApplyResources(this.boneHandleRadioGroup, "boneHandleRadioGroup");
            this.boneHandleRadioGroup.Name = "boneHandleRadioGroup";
            this.boneHandleRadioGroup.Properties.AccessibleDescription = resources.GetString("boneHandleRadioGroup.Properties.AccessibleDescription");
            this.boneHandleRadioGroup.Properties.AccessibleName = resources.GetString("boneHandleRadioGroup.Properties.AccessibleName");
            this.boneHandleRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("boneHandleRadioGroup.Properties.Appearance.BackColor")));
            this.boneHandleRadioGroup.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("boneHandleRadioGroup.Properties.Appearance.FontSizeDelta")));
            this.boneHandleRadioGroup.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("boneHandleRadioGroup.Properties.Appearance.FontStyleDelta")));
            this.boneHandleRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("boneHandleRadioGroup.Properties.Appearance.GradientMode")));
            this.boneHandleRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("boneHandleRadioGroup.Properties.Appearance.Image")));
            this.boneHandleRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.boneHandleRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.boneHandleRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("boneHandleRadioGroup.Properties.Items"), resources.GetString("boneHandleRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("boneHandleRadioGroup.Properties.Items2"), resources.GetString("boneHandleRadioGroup.Properties.Items3")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("boneHandleRadioGroup.Properties.Items4"), resources.GetString("boneHandleRadioGroup.Properties.Items5"))});
            // 
            // axisControlPosGroup
            // 
            resources.ApplyResources(this.axisControlPosGroup, "axisControlPosGroup");
            this.axisControlPosGroup.Controls.Add(this.donotMoveMousePointerCheckEdit);
            this.axisControlPosGroup.Controls.Add(this.axisSpeedLabel);
            this.axisControlPosGroup.Controls.Add(this.axisSpeedSpinEdit);
            this.axisControlPosGroup.Controls.Add(this.axisControlPosRadioGroup);
            this.axisControlPosGroup.Name = "axisControlPosGroup";
            // 
            // donotMoveMousePointerCheckEdit
            // 
            resources.ApplyResources(this.donotMoveMousePointerCheckEdit, "donotMoveMousePointerCheckEdit");
            this.donotMoveMousePointerCheckEdit.Name = "donotMoveMousePointerCheckEdit";
            this.donotMoveMousePointerCheckEdit.Properties.AccessibleDescription = resources.GetString("donotMoveMousePointerCheckEdit.Properties.AccessibleDescription");
            this.donotMoveMousePointerCheckEdit.Properties.AccessibleName = resources.GetString("donotMoveMousePointerCheckEdit.Properties.AccessibleName");
            this.donotMoveMousePointerCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("donotMoveMousePointerCheckEdit.Properties.AutoHeight")));
            this.donotMoveMousePointerCheckEdit.Properties.Caption = resources.GetString("donotMoveMousePointerCheckEdit.Properties.Caption");
            this.donotMoveMousePointerCheckEdit.Properties.DisplayValueChecked = resources.GetString("donotMoveMousePointerCheckEdit.Properties.DisplayValueChecked");
            this.donotMoveMousePointerCheckEdit.Properties.DisplayValueGrayed = resources.GetString("donotMoveMousePointerCheckEdit.Properties.DisplayValueGrayed");
            this.donotMoveMousePointerCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("donotMoveMousePointerCheckEdit.Properties.DisplayValueUnchecked");
            // 
            // axisSpeedLabel
            // 
            resources.ApplyResources(this.axisSpeedLabel, "axisSpeedLabel");
            this.axisSpeedLabel.Name = "axisSpeedLabel";
            // 
            // axisSpeedSpinEdit
            // 
            resources.ApplyResources(this.axisSpeedSpinEdit, "axisSpeedSpinEdit");
            this.axisSpeedSpinEdit.Name = "axisSpeedSpinEdit";
            this.axisSpeedSpinEdit.Properties.AccessibleDescription = resources.GetString("axisSpeedSpinEdit.Properties.AccessibleDescription");
            this.axisSpeedSpinEdit.Properties.AccessibleName = resources.GetString("axisSpeedSpinEdit.Properties.AccessibleName");
            this.axisSpeedSpinEdit.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("axisSpeedSpinEdit.Properties.Appearance.FontSizeDelta")));
            this.axisSpeedSpinEdit.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("axisSpeedSpinEdit.Properties.Appearance.FontStyleDelta")));
            this.axisSpeedSpinEdit.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("axisSpeedSpinEdit.Properties.Appearance.GradientMode")));
            this.axisSpeedSpinEdit.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("axisSpeedSpinEdit.Properties.Appearance.Image")));
            this.axisSpeedSpinEdit.Properties.Appearance.Options.UseTextOptions = true;
            this.axisSpeedSpinEdit.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.axisSpeedSpinEdit.Properties.AutoHeight = ((bool)(resources.GetObject("axisSpeedSpinEdit.Properties.AutoHeight")));
            this.axisSpeedSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("axisSpeedSpinEdit.Properties.Buttons"))))});
            this.axisSpeedSpinEdit.Properties.DisplayFormat.FormatString = "#0.00##";
            this.axisSpeedSpinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.axisSpeedSpinEdit.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.axisSpeedSpinEdit.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.AutoComplete")));
            this.axisSpeedSpinEdit.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.BeepOnError")));
            this.axisSpeedSpinEdit.Properties.Mask.EditMask = resources.GetString("axisSpeedSpinEdit.Properties.Mask.EditMask");
            this.axisSpeedSpinEdit.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.IgnoreMaskBlank")));
            this.axisSpeedSpinEdit.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.MaskType")));
            this.axisSpeedSpinEdit.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.PlaceHolder")));
            this.axisSpeedSpinEdit.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.SaveLiteral")));
            this.axisSpeedSpinEdit.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.ShowPlaceHolders")));
            this.axisSpeedSpinEdit.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("axisSpeedSpinEdit.Properties.Mask.UseMaskAsDisplayFormat")));
            this.axisSpeedSpinEdit.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.axisSpeedSpinEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.axisSpeedSpinEdit.Properties.NullValuePrompt = resources.GetString("axisSpeedSpinEdit.Properties.NullValuePrompt");
            this.axisSpeedSpinEdit.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("axisSpeedSpinEdit.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // axisControlPosRadioGroup
            // 
            resources.ApplyResources(this.axisControlPosRadioGroup, "axisControlPosRadioGroup");
            this.axisControlPosRadioGroup.Name = "axisControlPosRadioGroup";
            this.axisControlPosRadioGroup.Properties.AccessibleDescription = resources.GetString("axisControlPosRadioGroup.Properties.AccessibleDescription");
            this.axisControlPosRadioGroup.Properties.AccessibleName = resources.GetString("axisControlPosRadioGroup.Properties.AccessibleName");
            this.axisControlPosRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("axisControlPosRadioGroup.Properties.Appearance.BackColor")));
            this.axisControlPosRadioGroup.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("axisControlPosRadioGroup.Properties.Appearance.FontSizeDelta")));
            this.axisControlPosRadioGroup.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("axisControlPosRadioGroup.Properties.Appearance.FontStyleDelta")));
            this.axisControlPosRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("axisControlPosRadioGroup.Properties.Appearance.GradientMode")));
            this.axisControlPosRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("axisControlPosRadioGroup.Properties.Appearance.Image")));
            this.axisControlPosRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.axisControlPosRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.axisControlPosRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("axisControlPosRadioGroup.Properties.Items"), resources.GetString("axisControlPosRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("axisControlPosRadioGroup.Properties.Items2"), resources.GetString("axisControlPosRadioGroup.Properties.Items3"))});
            // 
            // locusGroup
            // 
            resources.ApplyResources(this.locusGroup, "locusGroup");
            this.locusGroup.Controls.Add(this.locusPointSizeSpinEditor);
            this.locusGroup.Controls.Add(this.pointSizeLabel);
            this.locusGroup.Controls.Add(this.locusFrameNumSpinEditor);
            this.locusGroup.Controls.Add(this.frameCountLabel);
            this.locusGroup.Name = "locusGroup";
            // 
            // locusPointSizeSpinEditor
            // 
            resources.ApplyResources(this.locusPointSizeSpinEditor, "locusPointSizeSpinEditor");
            this.locusPointSizeSpinEditor.Name = "locusPointSizeSpinEditor";
            this.locusPointSizeSpinEditor.Properties.AccessibleDescription = resources.GetString("locusPointSizeSpinEditor.Properties.AccessibleDescription");
            this.locusPointSizeSpinEditor.Properties.AccessibleName = resources.GetString("locusPointSizeSpinEditor.Properties.AccessibleName");
            this.locusPointSizeSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("locusPointSizeSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.locusPointSizeSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("locusPointSizeSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.locusPointSizeSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("locusPointSizeSpinEditor.Properties.Appearance.GradientMode")));
            this.locusPointSizeSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("locusPointSizeSpinEditor.Properties.Appearance.Image")));
            this.locusPointSizeSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.locusPointSizeSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.locusPointSizeSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("locusPointSizeSpinEditor.Properties.AutoHeight")));
            this.locusPointSizeSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("locusPointSizeSpinEditor.Properties.Buttons"))))});
            this.locusPointSizeSpinEditor.Properties.DisplayFormat.FormatString = "#0.0#####";
            this.locusPointSizeSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.locusPointSizeSpinEditor.Properties.EditFormat.FormatString = "0.0#####";
            this.locusPointSizeSpinEditor.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.locusPointSizeSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.AutoComplete")));
            this.locusPointSizeSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.BeepOnError")));
            this.locusPointSizeSpinEditor.Properties.Mask.EditMask = resources.GetString("locusPointSizeSpinEditor.Properties.Mask.EditMask");
            this.locusPointSizeSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.locusPointSizeSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.MaskType")));
            this.locusPointSizeSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.PlaceHolder")));
            this.locusPointSizeSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.SaveLiteral")));
            this.locusPointSizeSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.locusPointSizeSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("locusPointSizeSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.locusPointSizeSpinEditor.Properties.MaxValue = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.locusPointSizeSpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.locusPointSizeSpinEditor.Properties.NullValuePrompt = resources.GetString("locusPointSizeSpinEditor.Properties.NullValuePrompt");
            this.locusPointSizeSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("locusPointSizeSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // pointSizeLabel
            // 
            resources.ApplyResources(this.pointSizeLabel, "pointSizeLabel");
            this.pointSizeLabel.Name = "pointSizeLabel";
            // 
            // locusFrameNumSpinEditor
            // 
            resources.ApplyResources(this.locusFrameNumSpinEditor, "locusFrameNumSpinEditor");
            this.locusFrameNumSpinEditor.Name = "locusFrameNumSpinEditor";
            this.locusFrameNumSpinEditor.Properties.AccessibleDescription = resources.GetString("locusFrameNumSpinEditor.Properties.AccessibleDescription");
            this.locusFrameNumSpinEditor.Properties.AccessibleName = resources.GetString("locusFrameNumSpinEditor.Properties.AccessibleName");
            this.locusFrameNumSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("locusFrameNumSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.locusFrameNumSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("locusFrameNumSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.locusFrameNumSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("locusFrameNumSpinEditor.Properties.Appearance.GradientMode")));
            this.locusFrameNumSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("locusFrameNumSpinEditor.Properties.Appearance.Image")));
            this.locusFrameNumSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.locusFrameNumSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.locusFrameNumSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("locusFrameNumSpinEditor.Properties.AutoHeight")));
            this.locusFrameNumSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("locusFrameNumSpinEditor.Properties.Buttons"))))});
            this.locusFrameNumSpinEditor.Properties.IsFloatValue = false;
            this.locusFrameNumSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.AutoComplete")));
            this.locusFrameNumSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.BeepOnError")));
            this.locusFrameNumSpinEditor.Properties.Mask.EditMask = resources.GetString("locusFrameNumSpinEditor.Properties.Mask.EditMask");
            this.locusFrameNumSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.locusFrameNumSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.MaskType")));
            this.locusFrameNumSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.PlaceHolder")));
            this.locusFrameNumSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.SaveLiteral")));
            this.locusFrameNumSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.locusFrameNumSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("locusFrameNumSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.locusFrameNumSpinEditor.Properties.MaxValue = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.locusFrameNumSpinEditor.Properties.MinValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.locusFrameNumSpinEditor.Properties.NullValuePrompt = resources.GetString("locusFrameNumSpinEditor.Properties.NullValuePrompt");
            this.locusFrameNumSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("locusFrameNumSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // frameCountLabel
            // 
            resources.ApplyResources(this.frameCountLabel, "frameCountLabel");
            this.frameCountLabel.Name = "frameCountLabel";
            // 
            // timelineGroup
            // 
            resources.ApplyResources(this.timelineGroup, "timelineGroup");
            this.timelineGroup.Controls.Add(this.deselectTrackCheckEdit);
            this.timelineGroup.Controls.Add(this.keyFpsSpinEditor);
            this.timelineGroup.Controls.Add(this.labelControl1);
            this.timelineGroup.Name = "timelineGroup";
            // 
            // deselectTrackCheckEdit
            // 
            resources.ApplyResources(this.deselectTrackCheckEdit, "deselectTrackCheckEdit");
            this.deselectTrackCheckEdit.Name = "deselectTrackCheckEdit";
            this.deselectTrackCheckEdit.Properties.AccessibleDescription = resources.GetString("deselectTrackCheckEdit.Properties.AccessibleDescription");
            this.deselectTrackCheckEdit.Properties.AccessibleName = resources.GetString("deselectTrackCheckEdit.Properties.AccessibleName");
            this.deselectTrackCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("deselectTrackCheckEdit.Properties.AutoHeight")));
            this.deselectTrackCheckEdit.Properties.Caption = resources.GetString("deselectTrackCheckEdit.Properties.Caption");
            this.deselectTrackCheckEdit.Properties.DisplayValueChecked = resources.GetString("deselectTrackCheckEdit.Properties.DisplayValueChecked");
            this.deselectTrackCheckEdit.Properties.DisplayValueGrayed = resources.GetString("deselectTrackCheckEdit.Properties.DisplayValueGrayed");
            this.deselectTrackCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("deselectTrackCheckEdit.Properties.DisplayValueUnchecked");
            // 
            // keyFpsSpinEditor
            // 
            resources.ApplyResources(this.keyFpsSpinEditor, "keyFpsSpinEditor");
            this.keyFpsSpinEditor.Name = "keyFpsSpinEditor";
            this.keyFpsSpinEditor.Properties.AccessibleDescription = resources.GetString("keyFpsSpinEditor.Properties.AccessibleDescription");
            this.keyFpsSpinEditor.Properties.AccessibleName = resources.GetString("keyFpsSpinEditor.Properties.AccessibleName");
            this.keyFpsSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("keyFpsSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.keyFpsSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("keyFpsSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.keyFpsSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("keyFpsSpinEditor.Properties.Appearance.GradientMode")));
            this.keyFpsSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("keyFpsSpinEditor.Properties.Appearance.Image")));
            this.keyFpsSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.keyFpsSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.keyFpsSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("keyFpsSpinEditor.Properties.AutoHeight")));
            this.keyFpsSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("keyFpsSpinEditor.Properties.Buttons"))))});
            this.keyFpsSpinEditor.Properties.DisplayFormat.FormatString = "####0.0#####";
            this.keyFpsSpinEditor.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.keyFpsSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.AutoComplete")));
            this.keyFpsSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.BeepOnError")));
            this.keyFpsSpinEditor.Properties.Mask.EditMask = resources.GetString("keyFpsSpinEditor.Properties.Mask.EditMask");
            this.keyFpsSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.keyFpsSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.MaskType")));
            this.keyFpsSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.PlaceHolder")));
            this.keyFpsSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.SaveLiteral")));
            this.keyFpsSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.keyFpsSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("keyFpsSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.keyFpsSpinEditor.Properties.MaxValue = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.keyFpsSpinEditor.Properties.NullValuePrompt = resources.GetString("keyFpsSpinEditor.Properties.NullValuePrompt");
            this.keyFpsSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("keyFpsSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // systemTab
            // 
            resources.ApplyResources(this.systemTab, "systemTab");
            this.systemTab.Controls.Add(this.systemGroup);
            this.systemTab.Controls.Add(this.autoBackupGroup);
            this.systemTab.Controls.Add(this.saveGroup);
            this.systemTab.Name = "systemTab";
            // 
            // systemGroup
            // 
            resources.ApplyResources(this.systemGroup, "systemGroup");
            this.systemGroup.Controls.Add(this.effectCacheCheckEdit);
            this.systemGroup.Controls.Add(this.effCacheMBLabel);
            this.systemGroup.Controls.Add(this.effCacheSpinEditor);
            this.systemGroup.Controls.Add(this.ps2CheckBox);
            this.systemGroup.Controls.Add(this.saveMemoryCheckBox);
            this.systemGroup.Name = "systemGroup";
            // 
            // effectCacheCheckEdit
            // 
            resources.ApplyResources(this.effectCacheCheckEdit, "effectCacheCheckEdit");
            this.effectCacheCheckEdit.Name = "effectCacheCheckEdit";
            this.effectCacheCheckEdit.Properties.AccessibleDescription = resources.GetString("effectCacheCheckEdit.Properties.AccessibleDescription");
            this.effectCacheCheckEdit.Properties.AccessibleName = resources.GetString("effectCacheCheckEdit.Properties.AccessibleName");
            this.effectCacheCheckEdit.Properties.AutoHeight = ((bool)(resources.GetObject("effectCacheCheckEdit.Properties.AutoHeight")));
            this.effectCacheCheckEdit.Properties.Caption = resources.GetString("effectCacheCheckEdit.Properties.Caption");
            this.effectCacheCheckEdit.Properties.DisplayValueChecked = resources.GetString("effectCacheCheckEdit.Properties.DisplayValueChecked");
            this.effectCacheCheckEdit.Properties.DisplayValueGrayed = resources.GetString("effectCacheCheckEdit.Properties.DisplayValueGrayed");
            this.effectCacheCheckEdit.Properties.DisplayValueUnchecked = resources.GetString("effectCacheCheckEdit.Properties.DisplayValueUnchecked");
            // 
            // effCacheMBLabel
            // 
            resources.ApplyResources(this.effCacheMBLabel, "effCacheMBLabel");
            this.effCacheMBLabel.Name = "effCacheMBLabel";
            // 
            // effCacheSpinEditor
            // 
            resources.ApplyResources(this.effCacheSpinEditor, "effCacheSpinEditor");
            this.effCacheSpinEditor.Name = "effCacheSpinEditor";
            this.effCacheSpinEditor.Properties.AccessibleDescription = resources.GetString("effCacheSpinEditor.Properties.AccessibleDescription");
            this.effCacheSpinEditor.Properties.AccessibleName = resources.GetString("effCacheSpinEditor.Properties.AccessibleName");
            this.effCacheSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("effCacheSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.effCacheSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("effCacheSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.effCacheSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("effCacheSpinEditor.Properties.Appearance.GradientMode")));
            this.effCacheSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("effCacheSpinEditor.Properties.Appearance.Image")));
            this.effCacheSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.effCacheSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.effCacheSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("effCacheSpinEditor.Properties.AutoHeight")));
            this.effCacheSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("effCacheSpinEditor.Properties.Buttons"))))});
            this.effCacheSpinEditor.Properties.IsFloatValue = false;
            this.effCacheSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("effCacheSpinEditor.Properties.Mask.AutoComplete")));
            this.effCacheSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("effCacheSpinEditor.Properties.Mask.BeepOnError")));
            this.effCacheSpinEditor.Properties.Mask.EditMask = resources.GetString("effCacheSpinEditor.Properties.Mask.EditMask");
            this.effCacheSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("effCacheSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.effCacheSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("effCacheSpinEditor.Properties.Mask.MaskType")));
            this.effCacheSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("effCacheSpinEditor.Properties.Mask.PlaceHolder")));
            this.effCacheSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("effCacheSpinEditor.Properties.Mask.SaveLiteral")));
            this.effCacheSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("effCacheSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.effCacheSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("effCacheSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.effCacheSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.effCacheSpinEditor.Properties.MinValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.effCacheSpinEditor.Properties.NullValuePrompt = resources.GetString("effCacheSpinEditor.Properties.NullValuePrompt");
            this.effCacheSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("effCacheSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // ps2CheckBox
            // 
            resources.ApplyResources(this.ps2CheckBox, "ps2CheckBox");
            this.ps2CheckBox.Name = "ps2CheckBox";
            this.ps2CheckBox.Properties.AccessibleDescription = resources.GetString("ps2CheckBox.Properties.AccessibleDescription");
            this.ps2CheckBox.Properties.AccessibleName = resources.GetString("ps2CheckBox.Properties.AccessibleName");
            this.ps2CheckBox.Properties.AutoHeight = ((bool)(resources.GetObject("ps2CheckBox.Properties.AutoHeight")));
            this.ps2CheckBox.Properties.Caption = resources.GetString("ps2CheckBox.Properties.Caption");
            this.ps2CheckBox.Properties.DisplayValueChecked = resources.GetString("ps2CheckBox.Properties.DisplayValueChecked");
            this.ps2CheckBox.Properties.DisplayValueGrayed = resources.GetString("ps2CheckBox.Properties.DisplayValueGrayed");
            this.ps2CheckBox.Properties.DisplayValueUnchecked = resources.GetString("ps2CheckBox.Properties.DisplayValueUnchecked");
            // 
            // saveMemoryCheckBox
            // 
            resources.ApplyResources(this.saveMemoryCheckBox, "saveMemoryCheckBox");
            this.saveMemoryCheckBox.Name = "saveMemoryCheckBox";
            this.saveMemoryCheckBox.Properties.AccessibleDescription = resources.GetString("saveMemoryCheckBox.Properties.AccessibleDescription");
            this.saveMemoryCheckBox.Properties.AccessibleName = resources.GetString("saveMemoryCheckBox.Properties.AccessibleName");
            this.saveMemoryCheckBox.Properties.AutoHeight = ((bool)(resources.GetObject("saveMemoryCheckBox.Properties.AutoHeight")));
            this.saveMemoryCheckBox.Properties.Caption = resources.GetString("saveMemoryCheckBox.Properties.Caption");
            this.saveMemoryCheckBox.Properties.DisplayValueChecked = resources.GetString("saveMemoryCheckBox.Properties.DisplayValueChecked");
            this.saveMemoryCheckBox.Properties.DisplayValueGrayed = resources.GetString("saveMemoryCheckBox.Properties.DisplayValueGrayed");
            this.saveMemoryCheckBox.Properties.DisplayValueUnchecked = resources.GetString("saveMemoryCheckBox.Properties.DisplayValueUnchecked");
            // 
            // autoBackupGroup
            // 
            resources.ApplyResources(this.autoBackupGroup, "autoBackupGroup");
            this.autoBackupGroup.Controls.Add(this.minLabel);
            this.autoBackupGroup.Controls.Add(this.autoBackupCountSpinEditor);
            this.autoBackupGroup.Controls.Add(this.autoBackupCountLabel);
            this.autoBackupGroup.Controls.Add(this.autoBackupPerMinSpinEditor);
            this.autoBackupGroup.Controls.Add(this.autoBackupLabel);
            this.autoBackupGroup.Controls.Add(this.autoBackupCheckBox);
            this.autoBackupGroup.Name = "autoBackupGroup";
            // 
            // minLabel
            // 
            resources.ApplyResources(this.minLabel, "minLabel");
            this.minLabel.Name = "minLabel";
            // 
            // autoBackupCountSpinEditor
            // 
            resources.ApplyResources(this.autoBackupCountSpinEditor, "autoBackupCountSpinEditor");
            this.autoBackupCountSpinEditor.Name = "autoBackupCountSpinEditor";
            this.autoBackupCountSpinEditor.Properties.AccessibleDescription = resources.GetString("autoBackupCountSpinEditor.Properties.AccessibleDescription");
            this.autoBackupCountSpinEditor.Properties.AccessibleName = resources.GetString("autoBackupCountSpinEditor.Properties.AccessibleName");
            this.autoBackupCountSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("autoBackupCountSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.autoBackupCountSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("autoBackupCountSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.autoBackupCountSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("autoBackupCountSpinEditor.Properties.Appearance.GradientMode")));
            this.autoBackupCountSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("autoBackupCountSpinEditor.Properties.Appearance.Image")));
            this.autoBackupCountSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.autoBackupCountSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.autoBackupCountSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("autoBackupCountSpinEditor.Properties.AutoHeight")));
            this.autoBackupCountSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("autoBackupCountSpinEditor.Properties.Buttons"))))});
            this.autoBackupCountSpinEditor.Properties.IsFloatValue = false;
            this.autoBackupCountSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.AutoComplete")));
            this.autoBackupCountSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.BeepOnError")));
            this.autoBackupCountSpinEditor.Properties.Mask.EditMask = resources.GetString("autoBackupCountSpinEditor.Properties.Mask.EditMask");
            this.autoBackupCountSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.autoBackupCountSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.MaskType")));
            this.autoBackupCountSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.PlaceHolder")));
            this.autoBackupCountSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.SaveLiteral")));
            this.autoBackupCountSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.autoBackupCountSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("autoBackupCountSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.autoBackupCountSpinEditor.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.autoBackupCountSpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.autoBackupCountSpinEditor.Properties.NullValuePrompt = resources.GetString("autoBackupCountSpinEditor.Properties.NullValuePrompt");
            this.autoBackupCountSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("autoBackupCountSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // autoBackupCountLabel
            // 
            resources.ApplyResources(this.autoBackupCountLabel, "autoBackupCountLabel");
            this.autoBackupCountLabel.Name = "autoBackupCountLabel";
            // 
            // autoBackupPerMinSpinEditor
            // 
            resources.ApplyResources(this.autoBackupPerMinSpinEditor, "autoBackupPerMinSpinEditor");
            this.autoBackupPerMinSpinEditor.Name = "autoBackupPerMinSpinEditor";
            this.autoBackupPerMinSpinEditor.Properties.AccessibleDescription = resources.GetString("autoBackupPerMinSpinEditor.Properties.AccessibleDescription");
            this.autoBackupPerMinSpinEditor.Properties.AccessibleName = resources.GetString("autoBackupPerMinSpinEditor.Properties.AccessibleName");
            this.autoBackupPerMinSpinEditor.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Appearance.FontSizeDelta")));
            this.autoBackupPerMinSpinEditor.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Appearance.FontStyleDelta")));
            this.autoBackupPerMinSpinEditor.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Appearance.GradientMode")));
            this.autoBackupPerMinSpinEditor.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Appearance.Image")));
            this.autoBackupPerMinSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.autoBackupPerMinSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.autoBackupPerMinSpinEditor.Properties.AutoHeight = ((bool)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.AutoHeight")));
            this.autoBackupPerMinSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Buttons"))))});
            this.autoBackupPerMinSpinEditor.Properties.IsFloatValue = false;
            this.autoBackupPerMinSpinEditor.Properties.Mask.AutoComplete = ((DevExpress.XtraEditors.Mask.AutoCompleteType)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.AutoComplete")));
            this.autoBackupPerMinSpinEditor.Properties.Mask.BeepOnError = ((bool)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.BeepOnError")));
            this.autoBackupPerMinSpinEditor.Properties.Mask.EditMask = resources.GetString("autoBackupPerMinSpinEditor.Properties.Mask.EditMask");
            this.autoBackupPerMinSpinEditor.Properties.Mask.IgnoreMaskBlank = ((bool)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.IgnoreMaskBlank")));
            this.autoBackupPerMinSpinEditor.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.MaskType")));
            this.autoBackupPerMinSpinEditor.Properties.Mask.PlaceHolder = ((char)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.PlaceHolder")));
            this.autoBackupPerMinSpinEditor.Properties.Mask.SaveLiteral = ((bool)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.SaveLiteral")));
            this.autoBackupPerMinSpinEditor.Properties.Mask.ShowPlaceHolders = ((bool)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.ShowPlaceHolders")));
            this.autoBackupPerMinSpinEditor.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.Mask.UseMaskAsDisplayFormat")));
            this.autoBackupPerMinSpinEditor.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.autoBackupPerMinSpinEditor.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.autoBackupPerMinSpinEditor.Properties.NullValuePrompt = resources.GetString("autoBackupPerMinSpinEditor.Properties.NullValuePrompt");
            this.autoBackupPerMinSpinEditor.Properties.NullValuePromptShowForEmptyValue = ((bool)(resources.GetObject("autoBackupPerMinSpinEditor.Properties.NullValuePromptShowForEmptyValue")));
            // 
            // autoBackupLabel
            // 
            resources.ApplyResources(this.autoBackupLabel, "autoBackupLabel");
            this.autoBackupLabel.Name = "autoBackupLabel";
            // 
            // autoBackupCheckBox
            // 
            resources.ApplyResources(this.autoBackupCheckBox, "autoBackupCheckBox");
            this.autoBackupCheckBox.Name = "autoBackupCheckBox";
            this.autoBackupCheckBox.Properties.AccessibleDescription = resources.GetString("autoBackupCheckBox.Properties.AccessibleDescription");
            this.autoBackupCheckBox.Properties.AccessibleName = resources.GetString("autoBackupCheckBox.Properties.AccessibleName");
            this.autoBackupCheckBox.Properties.AutoHeight = ((bool)(resources.GetObject("autoBackupCheckBox.Properties.AutoHeight")));
            this.autoBackupCheckBox.Properties.Caption = resources.GetString("autoBackupCheckBox.Properties.Caption");
            this.autoBackupCheckBox.Properties.DisplayValueChecked = resources.GetString("autoBackupCheckBox.Properties.DisplayValueChecked");
            this.autoBackupCheckBox.Properties.DisplayValueGrayed = resources.GetString("autoBackupCheckBox.Properties.DisplayValueGrayed");
            this.autoBackupCheckBox.Properties.DisplayValueUnchecked = resources.GetString("autoBackupCheckBox.Properties.DisplayValueUnchecked");
            this.autoBackupCheckBox.CheckedChanged += new System.EventHandler(this.autoBackupCheckBox_CheckedChanged);
            // 
            // saveGroup
            // 
            resources.ApplyResources(this.saveGroup, "saveGroup");
            this.saveGroup.Controls.Add(this.filePathLabel);
            this.saveGroup.Controls.Add(this.saveFilePathRadioGroup);
            this.saveGroup.Name = "saveGroup";
            // 
            // filePathLabel
            // 
            resources.ApplyResources(this.filePathLabel, "filePathLabel");
            this.filePathLabel.Name = "filePathLabel";
            // 
            // saveFilePathRadioGroup
            // 
            resources.ApplyResources(this.saveFilePathRadioGroup, "saveFilePathRadioGroup");
            this.saveFilePathRadioGroup.Name = "saveFilePathRadioGroup";
            this.saveFilePathRadioGroup.Properties.AccessibleDescription = resources.GetString("saveFilePathRadioGroup.Properties.AccessibleDescription");
            this.saveFilePathRadioGroup.Properties.AccessibleName = resources.GetString("saveFilePathRadioGroup.Properties.AccessibleName");
            this.saveFilePathRadioGroup.Properties.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("saveFilePathRadioGroup.Properties.Appearance.BackColor")));
            this.saveFilePathRadioGroup.Properties.Appearance.FontSizeDelta = ((int)(resources.GetObject("saveFilePathRadioGroup.Properties.Appearance.FontSizeDelta")));
            this.saveFilePathRadioGroup.Properties.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("saveFilePathRadioGroup.Properties.Appearance.FontStyleDelta")));
            this.saveFilePathRadioGroup.Properties.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("saveFilePathRadioGroup.Properties.Appearance.GradientMode")));
            this.saveFilePathRadioGroup.Properties.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("saveFilePathRadioGroup.Properties.Appearance.Image")));
            this.saveFilePathRadioGroup.Properties.Appearance.Options.UseBackColor = true;
            this.saveFilePathRadioGroup.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.saveFilePathRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("saveFilePathRadioGroup.Properties.Items"), resources.GetString("saveFilePathRadioGroup.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("saveFilePathRadioGroup.Properties.Items2"), resources.GetString("saveFilePathRadioGroup.Properties.Items3"))});
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // SettingsDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.modelInfoTabControl);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.modelInfoTabControl)).EndInit();
            this.modelInfoTabControl.ResumeLayout(false);
            this.screenTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.renderingGroup)).EndInit();
            this.renderingGroup.ResumeLayout(false);
            this.renderingGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.anisotropicCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mipMapCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selfShadowGroup)).EndInit();
            this.selfShadowGroup.ResumeLayout(false);
            this.selfShadowGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selfShadowSizeSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clipGroup)).EndInit();
            this.clipGroup.ResumeLayout(false);
            this.clipGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.farPlaneSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nearPlaneSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputScreenSizeGroup)).EndInit();
            this.outputScreenSizeGroup.ResumeLayout(false);
            this.outputScreenSizeGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.outputScreenHeightSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputScreenWidthSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenFpsGroup)).EndInit();
            this.screenFpsGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fpsSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenFpsRadioGroup.Properties)).EndInit();
            this.editorTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.skinGroup)).EndInit();
            this.skinGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.skinPreviewCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.themeDropDownList.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.boneHandleGroup)).EndInit();
            this.boneHandleGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.boneHandleRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisControlPosGroup)).EndInit();
            this.axisControlPosGroup.ResumeLayout(false);
            this.axisControlPosGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.donotMoveMousePointerCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisSpeedSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axisControlPosRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.locusGroup)).EndInit();
            this.locusGroup.ResumeLayout(false);
            this.locusGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.locusPointSizeSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.locusFrameNumSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timelineGroup)).EndInit();
            this.timelineGroup.ResumeLayout(false);
            this.timelineGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deselectTrackCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keyFpsSpinEditor.Properties)).EndInit();
            this.systemTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.systemGroup)).EndInit();
            this.systemGroup.ResumeLayout(false);
            this.systemGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.effectCacheCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.effCacheSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps2CheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveMemoryCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupGroup)).EndInit();
            this.autoBackupGroup.ResumeLayout(false);
            this.autoBackupGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupCountSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupPerMinSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoBackupCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveGroup)).EndInit();
            this.saveGroup.ResumeLayout(false);
            this.saveGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.saveFilePathRadioGroup.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
