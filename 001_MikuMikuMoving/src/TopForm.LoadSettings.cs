/*
 * Restores the main window's saved state at startup. It reads an XML settings file beside the
 * executable, then the dock and command-bar layout files, and applies what it finds. Each child of
 * the Settings element is matched by element name to a case that parses its text and writes the
 * result into form fields, ribbon toggles, the Controller or Controller.settings. Elements are
 * handled in file order, so a later element for the same key overwrites an earlier one, and a few
 * cases build on values an earlier element already changed. The command-bar height is held in a
 * field and applied only after the layouts are restored, and the debug-effect and audio-wave
 * toggles are passed on at the end.
 */
using SlimDX;
using SlimDX.Direct3D9;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars.Ribbon;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    internal partial class TopForm : RibbonForm, IMessageFilter
    {
        // 設定読み込み
        private void LoadSettings()
        {
            // Both coordinates start at -1. If an X or Y element is missing or fails to parse, -1
            // stays in that coordinate. settingSize is not reset here and keeps whatever value it
            // held before this call.
            settingLocation = new Point(-1, -1);
            // -1 is the exact value tested after the layouts are restored. While it stays -1, the
            // panel height captured before the dock layout was restored is put back instead of a
            // stored height.
            settingCommandBarHeight = -1;   // 負だったら未設定

            // The settings file sits under Application.StartupPath. When it is absent, the whole
            // XML block is skipped and every control keeps its current state. Only the layout
            // restore and the final updates below still run.
            if (File.Exists(Application.StartupPath + SettingFileName))
            {
                // Only XmlException is caught by this handler. XmlDocument.Load parses the entire
                // file before any node is visited, so a malformed file shows the warning before
                // any element has been applied. Exceptions of other types raised by the cases
                // below are not handled here.
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(Application.StartupPath + SettingFileName);
                    // The top-level children include the XML declaration and any comments as well
                    // as the root element. The name check keeps only the element named Settings,
                    // so a file whose root has another name applies nothing.
                    foreach (XmlNode kindnode in doc.ChildNodes)
                    {
                        if (kindnode.Name != "Settings") continue;
                        // Children are visited in file order. A continue inside the switch below
                        // moves straight to the next child, which leaves that element's setting at
                        // the value it already had; break ends the case normally. Element names
                        // that match no case are ignored.
                        foreach (XmlNode node in kindnode.ChildNodes)
                        {
                            String name = node.Name;
                            switch (name)
                            {
                                // The language is first set to the running system language and
                                // then replaced by the element's text. The text is stored as
                                // given, without checking that it names a known language, so an
                                // empty element yields an empty string.
                                case "Language":
                                    settingsLanguage = SystemController.Language.ToString();
                                    try
                                    {
                                        settingsLanguage = node.InnerText;
                                    }
                                    catch (Exception)
                                    {
                                        // If reading the text throws, the language stays at the
                                        // system default assigned just above and the loop moves on
                                        // to the next element.
                                        continue;
                                    }
                                    break;
                                // The skin name is copied verbatim. Whether it names an available
                                // skin is not checked here.
                                case "Theme":
                                    Controller.settings.SkinName = node.InnerText;
                                    break;
                                // Text that fails Int32.TryParse, such as an empty element or
                                // 12.5, keeps the -1 set at the top of the method. Negative
                                // coordinates that do parse are accepted unchanged; Y below
                                // follows the same rule.
                                case "X":
                                    int x;
                                    if (!Int32.TryParse(node.InnerText, out x))
                                        continue;
                                    settingLocation.X = x;
                                    break;
                                case "Y":
                                    int y;
                                    if (!Int32.TryParse(node.InnerText, out y))
                                        continue;
                                    settingLocation.Y = y;
                                    break;
                                // Widths of 200 or less are ignored. For example, 200 leaves
                                // settingSize.Width as it was, while 201 replaces it.
                                case "Width":
                                    int w;
                                    if (!Int32.TryParse(node.InnerText, out w))
                                        continue;
                                    if (w > 200)
                                        settingSize.Width = w;
                                    break;
                                // Same 200-pixel lower limit as Width: 199 is ignored and 800 is
                                // stored.
                                case "Height":
                                    int h;
                                    if (!Int32.TryParse(node.InnerText, out h))
                                        continue;
                                    if (h > 200)
                                        settingSize.Height = h;
                                    break;
                                // Any integer is accepted, including 0 and negative values. A
                                // stored -1 behaves exactly like a missing element, because the
                                // later check compares against -1 only.
                                case "CommandBarHeight":
                                    int height;
                                    if (!Int32.TryParse(node.InnerText, out height))
                                        continue;
                                    settingCommandBarHeight = height;
                                    break;
                                case "WindowState":
                                    // Enum.Parse throws ArgumentException rather than
                                    // FormatException for an empty or unknown name, and an integer
                                    // string outside the enum still parses. ArgumentException
                                    // is caught here, so an empty or unknown name is turned into
                                    // Normal by this handler.
                                    try
                                    {
                                        // The parsed state is applied to the form at once, rather
                                        // than being kept in a field like the position and size.
                                        WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), node.InnerText);
                                    }
                                    catch (ArgumentException)
                                    {
                                        WindowState = FormWindowState.Normal;
                                    }
                                    break;
                                // The parsed volume goes straight into the track bar's Value. No
                                // range check is made in this method, so any limits are those the
                                // track bar enforces itself.
                                case "Volume":
                                    int volume;
                                    if (!Int32.TryParse(node.InnerText, out volume))
                                        continue;
                                    volumeTrackBar.Value = volume;
                                    break;
                                // RibbonExpanded is set to true first, so it ends up true unless
                                // the text parses as a Boolean. Boolean.TryParse accepts True or
                                // False in any letter case, so TRUE and false both work, while 1
                                // and 0 leave the ribbon expanded.
                                case "RibbonMenu":
                                    try
                                    {
                                        RibbonExpanded = true;
                                        bool visible;
                                        if (Boolean.TryParse(node.InnerText, out visible))
                                            RibbonExpanded = visible;
                                    }
                                    catch (FormatException)
                                    {
                                        RibbonExpanded = true;
                                    }
                                    break;
                                case "SplitterWidth":
                                    int splitterWidth;
                                    if (!Int32.TryParse(node.InnerText, out splitterWidth))
                                        continue;
                                    Controller.settings.SplitterWidth = splitterWidth;
                                    break;
                                // The text must match one of the four names exactly, including
                                // case. Any other text leaves the ribbon's quick access toolbar
                                // location unchanged.
                                case "QuickAccessBelowRibbon":
                                    switch (node.InnerText)
                                    {
                                        case "Above":
                                            mainRibbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Above;
                                            break;
                                        case "Below":
                                            mainRibbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Below;
                                            break;
                                        case "Default":
                                            mainRibbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Default;
                                            break;
                                        case "Hidden":
                                            mainRibbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
                                            break;
                                    }
                                    break;
                                // An opened timeline fixes the middle panel at 25 pixels. A closed
                                // one first shrinks propertyDockPanel by the middle panel's
                                // current height and then collapses the middle panel. For example,
                                // with heights of 200 and 25, the dock panel becomes 175 and the
                                // middle panel 0. That reduced height is what axisHeight captures
                                // later, so it lasts only when no CommandBarHeight was loaded.
                                case "FrameTimeLine":
                                    bool opend;
                                    if (!Boolean.TryParse(node.InnerText, out opend))
                                        continue;
                                    if (opend)
                                    {
                                        frameMidPanel.Height = 25;
                                    }
                                    else
                                    {
                                        propertyDockPanel.Height -= frameMidPanel.Height;
                                        frameMidPanel.Height = 0;
                                    }
                                    break;
                                // Single.TryParse here, as in every float case below, uses the
                                // current culture. Under a culture with a comma decimal separator,
                                // text such as 1.5 fails to parse, and in this case the element is
                                // then skipped.
                                case "ZoomTimeline":
                                    float sizeTimeline;
                                    if (!Single.TryParse(node.InnerText, out sizeTimeline))
                                        continue;
                                    SequenceControl.SetKeyFrameSize(sizeTimeline);
                                    break;
                                // This and the following Show elements use Boolean.TryParse and
                                // skip the element when parsing fails, so an unreadable value
                                // keeps the toggle's current state. ShowInfo, ShowBoneMarker and
                                // ShowPoseHandle set only their ribbon toggle. ShowCaption,
                                // ShowOnlyExpandedBone, ShowCamera and ShowCameraLocus also write
                                // the value to the Controller.
                                case "ShowInfo":
                                    bool visibleInfo;
                                    if (!Boolean.TryParse(node.InnerText, out visibleInfo))
                                        continue;
                                    if (visibleInfo)
                                    {
                                        showInfoToggleButtonElement.Checked = true;
                                    }
                                    else
                                    {
                                        showInfoToggleButtonElement.Checked = false;
                                    }
                                    break;
                                // Only the ribbon toggle receives the value; the Controller is not
                                // touched in this case.
                                case "ShowBoneMarker":
                                    bool visibleMarker;
                                    if (!Boolean.TryParse(node.InnerText, out visibleMarker))
                                        continue;
                                    if (visibleMarker)
                                    {
                                        showBoneMarkerToggleButtonElement.Checked = true;
                                    }
                                    else
                                    {
                                        showBoneMarkerToggleButtonElement.Checked = false;
                                    }
                                    break;
                                // Like ShowInfo, this sets only the pose-handle toggle.
                                case "ShowPoseHandle":
                                    bool PoseHandle;
                                    if (!Boolean.TryParse(node.InnerText, out PoseHandle))
                                        continue;
                                    if (PoseHandle)
                                    {
                                        showPoseHandleToggleButtonElement.Checked = true;
                                    }
                                    else
                                    {
                                        showPoseHandleToggleButtonElement.Checked = false;
                                    }
                                    break;
                                // Caption visibility is written both to the toggle and to
                                // Controller.CaptionManager. This way the caption manager receives
                                // the loaded value here directly, not only through the toggle.
                                case "ShowCaption":
                                    bool visibleCaption;
                                    if (!Boolean.TryParse(node.InnerText, out visibleCaption))
                                        continue;
                                    if (visibleCaption)
                                    {
                                        showCaptionToggleButtonElement.Checked = true;
                                        Controller.CaptionManager.Visible = true;
                                    }
                                    else
                                    {
                                        showCaptionToggleButtonElement.Checked = false;
                                        Controller.CaptionManager.Visible = false;
                                    }
                                    break;
                                // Both the toggle and Controller.ShowOnlyExpandedBone receive the
                                // same value in either branch.
                                case "ShowOnlyExpandedBone":
                                    bool visibleOnlyExpandedBone;
                                    if (!Boolean.TryParse(node.InnerText, out visibleOnlyExpandedBone))
                                        continue;
                                    if (visibleOnlyExpandedBone)
                                    {
                                        showExBoneToggleButtonElement.Checked = true;
                                        Controller.ShowOnlyExpandedBone = true;
                                    }
                                    else
                                    {
                                        showExBoneToggleButtonElement.Checked = false;
                                        Controller.ShowOnlyExpandedBone = false;
                                    }
                                    break;
                                // The camera toggle and Controller.ShowCamera are set together, so
                                // they agree after loading.
                                case "ShowCamera":
                                    bool visibleCamera;
                                    if (!Boolean.TryParse(node.InnerText, out visibleCamera))
                                        continue;
                                    if (visibleCamera)
                                    {
                                        showCameraToggleButtonElement.Checked = true;
                                        Controller.ShowCamera = true;
                                    }
                                    else
                                    {
                                        showCameraToggleButtonElement.Checked = false;
                                        Controller.ShowCamera = false;
                                    }
                                    break;
                                // The locus toggle and Controller.ShowCameraLocus are set together
                                // in both branches.
                                case "ShowCameraLocus":
                                    bool visibleLocus;
                                    if (!Boolean.TryParse(node.InnerText, out visibleLocus))
                                        continue;
                                    if (visibleLocus)
                                    {
                                        camLocusToggleButtonElement.Checked = true;
                                        Controller.ShowCameraLocus = true;
                                    }
                                    else
                                    {
                                        camLocusToggleButtonElement.Checked = false;
                                        Controller.ShowCameraLocus = false;
                                    }
                                    break;
                                // Updating is raised only around this single Checked assignment
                                // and lowered right after. Any code that consults the flag while
                                // the check item changes sees it set, and the flag is left false
                                // when this case ends.
                                case "FloatingView":
                                    bool visibleFloatView;
                                    if (!Boolean.TryParse(node.InnerText, out visibleFloatView))
                                        continue;
                                    Updating = true;
                                    if (visibleFloatView)
                                    {
                                        floatingViewCheckItem.Checked = true;
                                    }
                                    else
                                    {
                                        floatingViewCheckItem.Checked = false;
                                    }
                                    Updating = false;
                                    break;
                                // Physics mode is stored as a digit. 2 selects Always and 1
                                // selects PlayingOnly, each checking exactly one toggle of the
                                // three. Any other text, including 0 or an empty element, falls
                                // through to None.
                                case "Physics":
                                    switch (node.InnerText)
                                    {
                                        case "2":
                                            physicsAlwaysToggleButtonElement.Checked = true;
                                            physicsPlayingToggleButtonElement.Checked = false;
                                            physicsNoneToggleButtonElement.Checked = false;
                                            Controller.PhysicsType = PhysicsType.Always;
                                            break;
                                        case "1":
                                            physicsAlwaysToggleButtonElement.Checked = false;
                                            physicsPlayingToggleButtonElement.Checked = true;
                                            physicsNoneToggleButtonElement.Checked = false;
                                            Controller.PhysicsType = PhysicsType.PlayingOnly;
                                            break;
                                        default:
                                            physicsAlwaysToggleButtonElement.Checked = false;
                                            physicsNoneToggleButtonElement.Checked = true;
                                            Controller.PhysicsType = PhysicsType.None;
                                            break;
                                    }
                                    break;
                                // Only the physics-bone toggle is set; an unparseable value leaves
                                // it as it was.
                                case "ShowPhysicsBoneMarker":
                                    bool visibleRigidMarker;
                                    if (!Boolean.TryParse(node.InnerText, out visibleRigidMarker))
                                        continue;
                                    if (visibleRigidMarker)
                                    {
                                        showPhysicsBoneToggleButtonElement.Checked = true;
                                    }
                                    else
                                    {
                                        showPhysicsBoneToggleButtonElement.Checked = false;
                                    }
                                    break;
                                // A failed parse here is not skipped. Any text that is not an
                                // unsigned 32-bit integer, such as -1 or 4294967296, resets the
                                // seed to 0.
                                case "PhysicsSeed":
                                    UInt32 physicsSeed;
                                    if (UInt32.TryParse(node.InnerText, out physicsSeed))
                                    {
                                        Controller.settings.PhysicsSeed = physicsSeed;
                                    }
                                    else
                                    {
                                        Controller.settings.PhysicsSeed = 0;
                                    }
                                    break;
                                // The ground state goes to Controller.PhysicsGround first and to
                                // the toggle second. An unparseable value turns the ground on in
                                // both, rather than leaving the earlier state.
                                case "PhysicsGround":
                                    bool groundVisible;
                                    if (Boolean.TryParse(node.InnerText, out groundVisible))
                                    {
                                        Controller.PhysicsGround(groundVisible);
                                        if (groundVisible)
                                        {
                                            this.groundToggleButtonElement.Checked = true;
                                        }
                                        else
                                        {
                                            this.groundToggleButtonElement.Checked = false;
                                        }
                                    }
                                    else
                                    {
                                        Controller.PhysicsGround(true);
                                        this.groundToggleButtonElement.Checked = true;
                                    }
                                    break;
                                // The braces give the local its own scope within the switch
                                // section. Only the ribbon toggle is updated, and an unparseable
                                // value leaves it unchanged.
                                case "SoftBodyPhysics":
                                    {
                                        bool softBodyPhysicsEnable;
                                        if (!Boolean.TryParse(node.InnerText, out softBodyPhysicsEnable))
                                            continue;
                                        if (softBodyPhysicsEnable)
                                        {
                                            softBodyToggleButtonElement.Checked = true;
                                        }
                                        else
                                        {
                                            softBodyToggleButtonElement.Checked = false;
                                        }
                                    }
                                    break;
                                // WireFrame and the other flags compared with the string 1 below
                                // count only the exact text 1 as on. Any other text, including
                                // true or an empty element, switches them off instead of being
                                // skipped.
                                case "WireFrame":
                                    if (node.InnerText == "1")
                                    {
                                        wireframeToggleButtonElement.Checked = true;
                                    }
                                    else
                                    {
                                        wireframeToggleButtonElement.Checked = false;
                                    }
                                    break;
                                // Anti-aliasing is written to the toggle and to
                                // Controller.settings in the same branch.
                                case "AntiArias":
                                    if (node.InnerText == "1")
                                    {
                                        antiariasToggleButtonElement.Checked = true;
                                        Controller.settings.AntiArias = true;
                                    }
                                    else
                                    {
                                        antiariasToggleButtonElement.Checked = false;
                                        Controller.settings.AntiArias = false;
                                    }
                                    break;
                                // Ground shadow follows the same pattern: the toggle and the
                                // stored setting always agree.
                                case "GroundShadow":
                                    if (node.InnerText == "1")
                                    {
                                        groundShadowToggleButtonElement.Checked = true;
                                        Controller.settings.GroundShadow = true;
                                    }
                                    else
                                    {
                                        groundShadowToggleButtonElement.Checked = false;
                                        Controller.settings.GroundShadow = false;
                                    }
                                    break;
                                // These Boolean rendering options fall back to false whenever the
                                // text is not a Boolean. A damaged value therefore disables them
                                // rather than keeping the previous value.
                                case "SaveSystemMemory":
                                    bool saveMemory;
                                    if (Boolean.TryParse(node.InnerText, out saveMemory))
                                    {
                                        Controller.settings.SaveSystemMemory = saveMemory;
                                    }
                                    else
                                    {
                                        Controller.settings.SaveSystemMemory = false;
                                    }
                                    break;
                                // Unlike its neighbours, this flag is written to the Controller
                                // itself rather than to Controller.settings.
                                case "ForcePixelShader2":
                                    bool forcePS2;
                                    if (Boolean.TryParse(node.InnerText, out forcePS2))
                                    {
                                        Controller.ForcePixelShader2 = forcePS2;
                                    }
                                    else
                                    {
                                        Controller.ForcePixelShader2 = false;
                                    }
                                    break;
                                case "MipMap":
                                    bool mipMap;
                                    if (Boolean.TryParse(node.InnerText, out mipMap))
                                    {
                                        Controller.settings.MipMap = mipMap;
                                    }
                                    else
                                    {
                                        Controller.settings.MipMap = false;
                                    }
                                    break;
                                case "Anisotropic":
                                    bool anisotropic;
                                    if (Boolean.TryParse(node.InnerText, out anisotropic))
                                    {
                                        Controller.settings.Anisotropic = anisotropic;
                                    }
                                    else
                                    {
                                        Controller.settings.Anisotropic = false;
                                    }
                                    break;
                                // The integer is read as a packed ARGB value through
                                // Color.FromArgb. For example, -1 gives opaque white, and 16711680
                                // gives red with an alpha of 0. The background colour is then
                                // rebuilt with alpha forced to 1 and each channel divided by 255,
                                // so a red channel of 128 becomes about 0.502 and the stored alpha
                                // is dropped. Unparseable text stores white and still updates the
                                // background.
                                case "DefaultBackgroundColor":
                                    int bgColor;
                                    if (Int32.TryParse(node.InnerText, out bgColor))
                                    {
                                        Controller.settings.DefaultBackgroundColor = Color.FromArgb(bgColor);
                                    }
                                    else
                                    {
                                        Controller.settings.DefaultBackgroundColor = Color.White;
                                    }
                                    Controller.BackgroundColor = new Color4(1f, Controller.settings.DefaultBackgroundColor.R / 255f,
                                        Controller.settings.DefaultBackgroundColor.G / 255f, Controller.settings.DefaultBackgroundColor.B / 255f);
                                    break;
                                // Effects default to enabled when the text is not a Boolean. The
                                // Controller flag and the toggle receive the same value in both
                                // branches.
                                case "EnableEffect":
                                    bool enableEffect;
                                    if (Boolean.TryParse(node.InnerText, out enableEffect))
                                    {
                                        Controller.EnableEffects = enableEffect;
                                        enableEffectsToggleButtonElement.Checked = enableEffect;
                                    }
                                    else
                                    {
                                        Controller.EnableEffects = true;
                                        enableEffectsToggleButtonElement.Checked = true;
                                    }
                                    break;
                                // The effect cache defaults to on when the text is not a Boolean.
                                case "EffectCache":
                                    bool cache;
                                    if (Boolean.TryParse(node.InnerText, out cache))
                                    {
                                        Controller.settings.EffectCache = cache;
                                    }
                                    else
                                    {
                                        Controller.settings.EffectCache = true;
                                    }
                                    break;
                                // Any parsed integer, including zero or a negative number, is
                                // stored as the cache size. Only unparseable text falls back to
                                // Settings.DefaultEffectCacheSize.
                                case "EffectCacheSize":
                                    int cacheSize;
                                    if (Int32.TryParse(node.InnerText, out cacheSize))
                                    {
                                        Controller.settings.EffectCacheSize = cacheSize;
                                    }
                                    else
                                    {
                                        Controller.settings.EffectCacheSize = Settings.DefaultEffectCacheSize;
                                    }
                                    break;
                                // Soft shadow is written to three places: the toggle, the stored
                                // settings and the Controller's own flag.
                                case "SoftShadow":
                                    if (node.InnerText == "1")
                                    {
                                        softShadowToggleButtonElement.Checked = true;
                                        Controller.settings.SoftShadow = true;
                                        Controller.SoftShadow = true;
                                    }
                                    else
                                    {
                                        softShadowToggleButtonElement.Checked = false;
                                        Controller.settings.SoftShadow = false;
                                        Controller.SoftShadow = false;
                                    }
                                    break;
                                // Only the toggle's state is set here. UpdateShowAudioWave is
                                // called at the end of the method, after every element has been
                                // read.
                                case "AudioWavePanel":
                                    if (node.InnerText == "1")
                                    {
                                        showAudioWaveBarToggleButton.Checked = true;
                                    }
                                    else
                                    {
                                        showAudioWaveBarToggleButton.Checked = false;
                                    }
                                    break;
                                // The panel's header toggle is the custom header button at index
                                // 1, so the sequence tool window must have at least two custom
                                // header buttons. The interop panel is shown or hidden
                                // immediately, together with that button.
                                case "InteropSequencePanel":
                                    if (node.InnerText == "1")
                                    {
                                        sequenceToolWindow.CustomHeaderButtons[1].Properties.Checked = true;
                                        interopSequencePanel.Show();
                                    }
                                    else
                                    {
                                        sequenceToolWindow.CustomHeaderButtons[1].Properties.Checked = false;
                                        interopSequencePanel.Hide();
                                    }
                                    break;
                                // The locus toggle and Controller.ShowLocus are set together in
                                // each branch.
                                case "Locus":
                                    if (node.InnerText == "1")
                                    {
                                        showLocusToggleButtonElement.Checked = true;
                                        Controller.ShowLocus = true;
                                    }
                                    else
                                    {
                                        showLocusToggleButtonElement.Checked = false;
                                        Controller.ShowLocus = false;
                                    }
                                    break;
                                // Any float that parses, including zero or a negative number, is
                                // stored. Only unparseable text uses Settings.DefaultLocusSize.
                                case "LocusPointSize":
                                    float locusPointSize;
                                    if (Single.TryParse(node.InnerText, out locusPointSize))
                                    {
                                        Controller.settings.LocusPointSize = locusPointSize;
                                    }
                                    else
                                    {
                                        Controller.settings.LocusPointSize = Settings.DefaultLocusSize;
                                    }
                                    break;
                                // Sound-on-move goes through Controller.EnableSoundWhenMoving in
                                // both branches, so the Controller is told the loaded state.
                                case "SoundWhenMoving":
                                    if (node.InnerText == "1")
                                    {
                                        soundWhenMovingToggleButtonElement.Checked = true;
                                        Controller.EnableSoundWhenMoving(true);
                                    }
                                    else
                                    {
                                        soundWhenMovingToggleButtonElement.Checked = false;
                                        Controller.EnableSoundWhenMoving(false);
                                    }
                                    break;
                                // Only the toggle is set here. DebugEffectEnable near the end of
                                // the method is called with the toggle's state, so whichever value
                                // was loaded, or left in place, is applied once.
                                case "DebugEffect":
                                    if (node.InnerText == "1")
                                    {
                                        debugEffectToggleButtonElement.Checked = true;
                                    }
                                    else
                                    {
                                        debugEffectToggleButtonElement.Checked = false;
                                    }
                                    break;
                                // Each InterpolPalette element describes one palette entry through
                                // its child elements. Missing coordinates come from
                                // SystemController.DefaultInterpol as it stands when this element
                                // is read. A DefaultInterpol element earlier in the file therefore
                                // supplies them, while one appearing later does not. Point is a
                                // struct, so ptA and ptB are copies, and editing them leaves the
                                // default untouched.
                                case "InterpolPalette":
                                    int index = -1;
                                    Point ptA = SystemController.DefaultInterpol.InterpolA;
                                    Point ptB = SystemController.DefaultInterpol.InterpolB;
                                    // The continue statements inside this inner switch move to the
                                    // next child of the palette element, not to the next setting.
                                    // A bad coordinate keeps its default while the rest still
                                    // apply. Reassigning name does not affect the outer switch,
                                    // which has already chosen this case.
                                    foreach (XmlNode interpolNode in node.ChildNodes)
                                    {
                                        name = interpolNode.Name;
                                        switch (name)
                                        {
                                            case "Index":
                                                int _index;
                                                if (!Int32.TryParse(interpolNode.InnerText, out _index))
                                                    continue;
                                                index = _index;
                                                break;
                                            case "PointA_X":
                                                int ax;
                                                if (!Int32.TryParse(interpolNode.InnerText, out ax))
                                                    continue;
                                                ptA.X = ax;
                                                break;
                                            case "PointA_Y":
                                                int ay;
                                                if (!Int32.TryParse(interpolNode.InnerText, out ay))
                                                    continue;
                                                ptA.Y = ay;
                                                break;
                                            case "PointB_X":
                                                int bx;
                                                if (!Int32.TryParse(interpolNode.InnerText, out bx))
                                                    continue;
                                                ptB.X = bx;
                                                break;
                                            case "PointB_Y":
                                                int by;
                                                if (!Int32.TryParse(interpolNode.InnerText, out by))
                                                    continue;
                                                ptB.Y = by;
                                                break;
                                        }
                                    }
                                    // Without a valid Index the entry is dropped. Only a missing
                                    // or negative index is filtered here, and the value is used
                                    // directly as the position in InterpolPaletteList. Example:
                                    // for Index 2 with only PointA_X 20 given, entry 2 gets A at
                                    // (20, default A.Y) and the default B.
                                    if (index < 0)
                                        continue;
                                    Controller.InterpolPaletteList[index].SetPoints(ptA, ptB);
                                    break;
                                // This element uses the same child layout as a palette entry but
                                // has no Index. The copies are edited and then written back as a
                                // pair, so coordinates absent from the element keep their current
                                // default values.
                                case "DefaultInterpol":
                                    Point cA = SystemController.DefaultInterpol.InterpolA;
                                    Point cB = SystemController.DefaultInterpol.InterpolB;
                                    foreach (XmlNode dInterpolNode in node.ChildNodes)
                                    {
                                        name = dInterpolNode.Name;
                                        switch (name)
                                        {
                                            case "PointA_X":
                                                int ax;
                                                if (!Int32.TryParse(dInterpolNode.InnerText, out ax))
                                                    continue;
                                                cA.X = ax;
                                                break;
                                            case "PointA_Y":
                                                int ay;
                                                if (!Int32.TryParse(dInterpolNode.InnerText, out ay))
                                                    continue;
                                                cA.Y = ay;
                                                break;
                                            case "PointB_X":
                                                int bx;
                                                if (!Int32.TryParse(dInterpolNode.InnerText, out bx))
                                                    continue;
                                                cB.X = bx;
                                                break;
                                            case "PointB_Y":
                                                int by;
                                                if (!Int32.TryParse(dInterpolNode.InnerText, out by))
                                                    continue;
                                                cB.Y = by;
                                                break;
                                        }
                                    }
                                    // Writing back here is what changes the defaults.
                                    // InterpolPalette elements later in the file start from these
                                    // points.
                                    SystemController.DefaultInterpol.InterpolA = cA;
                                    SystemController.DefaultInterpol.InterpolB = cB;
                                    break;
                                // The rate must parse and be strictly positive. 0, -30 and NaN
                                // (which parses but fails the comparison) all fall back to
                                // Settings.DefaultKeyFramePerSec.
                                case "KeyFramePerSec":
                                    float fps;
                                    if (Single.TryParse(node.InnerText, out fps) && fps > 0)
                                    {
                                        Controller.settings.KeyFramePerSec = fps;
                                    }
                                    else
                                    {
                                        Controller.settings.KeyFramePerSec = Settings.DefaultKeyFramePerSec;
                                    }
                                    break;
                                // The locus frame count must be a positive integer. Zero,
                                // negatives and unparseable text all use
                                // Settings.DefaultLocusFrameCount.
                                case "LocusFrameCount":
                                    int count;
                                    if (Int32.TryParse(node.InnerText, out count) && count > 0)
                                    {
                                        Controller.settings.LocusFrameCount = count;
                                    }
                                    else
                                    {
                                        Controller.settings.LocusFrameCount = Settings.DefaultLocusFrameCount;
                                    }
                                    break;
                                case "Interval":
                                    try
                                    {
                                        Controller.settings.presentInterval =
                                            (PresentInterval)Enum.Parse(typeof(PresentInterval), node.InnerText);
                                        // Only when the parsed interval's numeric value is
                                        // Int32.MinValue is screenFPS set to 0; otherwise
                                        // screenFPS is left alone. A ScreenFPS element later in
                                        // the file replaces either value.
                                        if ((int)Controller.settings.presentInterval == Int32.MinValue)
                                        {
                                            Controller.settings.screenFPS = 0;
                                        }
                                    }
                                    catch (FormatException)
                                    {
                                        Controller.settings.presentInterval = PresentInterval.One;
                                        Controller.settings.screenFPS = 60;
                                    }
                                    break;
                                // No range check is made, so 0 or a negative rate is stored as
                                // given, and unparseable text gives 60. When this element follows
                                // Interval in the file, it overrides the 0 that Interval may have
                                // set.
                                case "ScreenFPS":
                                    float screenFPS;
                                    if (Single.TryParse(node.InnerText, out screenFPS))
                                    {
                                        Controller.settings.screenFPS = screenFPS;
                                    }
                                    else
                                    {
                                        Controller.settings.screenFPS = 60;
                                    }
                                    break;
                                // The near and far planes must each be positive, and they are
                                // checked independently of each other.
                                case "NearPlane":
                                    float near;
                                    if (Single.TryParse(node.InnerText, out near) && near > 0)
                                    {
                                        Controller.settings.NearPlane = near;
                                    }
                                    else
                                    {
                                        Controller.settings.NearPlane = Settings.DefaultNearPlane;
                                    }
                                    break;
                                case "FarPlane":
                                    float far;
                                    if (Single.TryParse(node.InnerText, out far) && far > 0)
                                    {
                                        Controller.settings.FarPlane = far;
                                    }
                                    else
                                    {
                                        Controller.settings.FarPlane = Settings.DefaultFarPlane;
                                    }
                                    break;
                                // A parsed width of 0 or less and unparseable text both fall back
                                // to Settings.DefaultOutputScreenWidth. The height below follows
                                // the same pattern.
                                case "OutputWidth":
                                    int outputWidth;
                                    if (Int32.TryParse(node.InnerText, out outputWidth))
                                    {
                                        if (outputWidth > 0)
                                        {
                                            Controller.settings.OutputScreenSize.Width = outputWidth;
                                        }
                                        else
                                        {
                                            Controller.settings.OutputScreenSize.Width = Settings.DefaultOutputScreenWidth;
                                        }
                                    }
                                    else
                                    {
                                        Controller.settings.OutputScreenSize.Width = Settings.DefaultOutputScreenWidth;
                                    }
                                    break;
                                case "OutputHeight":
                                    int outputHeight;
                                    if (Int32.TryParse(node.InnerText, out outputHeight))
                                    {
                                        if (outputHeight > 0)
                                        {
                                            Controller.settings.OutputScreenSize.Height = outputHeight;
                                        }
                                        else
                                        {
                                            Controller.settings.OutputScreenSize.Height = Settings.DefaultOutputScreenHeight;
                                        }
                                    }
                                    else
                                    {
                                        Controller.settings.OutputScreenSize.Height = Settings.DefaultOutputScreenHeight;
                                    }
                                    break;
                                // Any positive integer is accepted as the shadow size and is
                                // neither rounded nor capped here. Zero, negatives and unparseable
                                // text use Settings.DefaultSelfShadowSize.
                                case "SelfShadowSize":
                                    int selfShadowSize;
                                    if (Int32.TryParse(node.InnerText, out selfShadowSize))
                                    {
                                        if (selfShadowSize > 0)
                                        {
                                            Controller.settings.SelfShadowSize = selfShadowSize;
                                        }
                                        else
                                        {
                                            Controller.settings.SelfShadowSize = Settings.DefaultSelfShadowSize;
                                        }
                                    }
                                    else
                                    {
                                        Controller.settings.SelfShadowSize = Settings.DefaultSelfShadowSize;
                                    }
                                    break;
                                // Enum.Parse is called without the ignore-case flag, so member
                                // names must match in case: bottomright does not name
                                // ScreenDock.BottomRight.
                                case "AxisControlPosition":
                                    try
                                    {
                                        Controller.settings.AxisControlPosition = (ScreenDock)Enum.Parse(typeof(ScreenDock), node.InnerText);
                                    }
                                    catch (FormatException)
                                    {
                                        Controller.settings.AxisControlPosition = ScreenDock.BottomRight;
                                    }
                                    break;
                                // Speeds of 0 or below and unparseable text both become 1. Any
                                // positive value, however small, is kept.
                                case "AxisControlSpeed":
                                    float axisControlSpeed;
                                    if (Single.TryParse(node.InnerText, out axisControlSpeed))
                                    {
                                        if (axisControlSpeed > 0)
                                        {
                                            Controller.settings.AxisControlSpeed = axisControlSpeed;
                                        }
                                        else
                                        {
                                            Controller.settings.AxisControlSpeed = 1;
                                        }
                                    }
                                    else
                                    {
                                        Controller.settings.AxisControlSpeed = 1;
                                    }
                                    break;
                                // Parsed the same way as the axis control position, by exact
                                // member name.
                                case "BoneHandleType":
                                    try
                                    {
                                        Controller.settings.BoneHandleType = (BoneHandleType)Enum.Parse(typeof(BoneHandleType), node.InnerText);
                                    }
                                    catch (FormatException)
                                    {
                                        Controller.settings.BoneHandleType = BoneHandleType.Normal;
                                    }
                                    break;
                                // Both this option and DonotMoveMousePointer below fall back to
                                // false when the text is not a Boolean.
                                case "DeselectEmptyClick":
                                    bool deselectEmptyClick;
                                    if (Boolean.TryParse(node.InnerText, out deselectEmptyClick))
                                    {
                                        Controller.settings.DeselectEmptyClick = deselectEmptyClick;
                                    }
                                    else
                                    {
                                        Controller.settings.DeselectEmptyClick = false;
                                    }
                                    break;
                                case "DonotMoveMousePointer":
                                    bool donotMoveMousePointer;
                                    if (Boolean.TryParse(node.InnerText, out donotMoveMousePointer))
                                    {
                                        Controller.settings.DonotMoveMousePointer = donotMoveMousePointer;
                                    }
                                    else
                                    {
                                        Controller.settings.DonotMoveMousePointer = false;
                                    }
                                    break;
                                // The motion file type is parsed by exact member name, like the
                                // other enum settings.
                                case "OutputMotionFileType":
                                    try
                                    {
                                        Controller.settings.OutputMotionFileType = (OutputMotionFileType)Enum.Parse(typeof(OutputMotionFileType), node.InnerText);
                                    }
                                    catch (FormatException)
                                    {
                                        Controller.settings.OutputMotionFileType = OutputMotionFileType.MVD;
                                    }
                                    break;
                                // Automatic backup falls back to off when the text is not a
                                // Boolean.
                                case "AutoBackup":
                                    bool autoBackup;
                                    if (Boolean.TryParse(node.InnerText, out autoBackup))
                                    {
                                        Controller.settings.AutoBackup = autoBackup;
                                    }
                                    else
                                    {
                                        Controller.settings.AutoBackup = false;
                                    }
                                    break;
                                // The backup interval and the backup count below accept any parsed
                                // integer, with no lower bound. Only unparseable text uses the
                                // defaults from Settings.
                                case "AutoBackupPerMin":
                                    int autoBackupPerMin;
                                    if (Int32.TryParse(node.InnerText, out autoBackupPerMin))
                                    {
                                        Controller.settings.AutoBackupPerMin = autoBackupPerMin;
                                    }
                                    else
                                    {
                                        Controller.settings.AutoBackupPerMin = Settings.DefaultAutoBackupPerMin;
                                    }
                                    break;
                                case "AutoBackupCount":
                                    int autoBackupCount;
                                    if (Int32.TryParse(node.InnerText, out autoBackupCount))
                                    {
                                        Controller.settings.AutoBackupCount = autoBackupCount;
                                    }
                                    else
                                    {
                                        Controller.settings.AutoBackupCount = Settings.DefaultAutoBackupCount;
                                    }
                                    break;
                                // Unlike most Boolean options here, absolute paths default to true
                                // when the text is not a Boolean.
                                case "AbsolutePath":
                                    bool absolutePath;
                                    if (Boolean.TryParse(node.InnerText, out absolutePath))
                                    {
                                        Controller.settings.AbsolutePath = absolutePath;
                                    }
                                    else
                                    {
                                        Controller.settings.AbsolutePath = true;
                                    }
                                    break;
                                // Each single-path element below appends one folder to the
                                // matching recent list and skips empty text. They add to whatever
                                // the list already holds. A matching Recent…Folders element that
                                // appears later clears these entries, while one appearing earlier
                                // keeps its entries and these are added after them. Duplicates are
                                // not checked.
                                case "SaveFilePath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentProjectFolders.Add(node.InnerText);
                                    break;
                                case "ModelFolderPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentModelFolders.Add(node.InnerText);
                                    break;
                                case "AccessoryFolderPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentAccessoryFolders.Add(node.InnerText);
                                    break;
                                case "MediaFolderPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentMediaFolders.Add(node.InnerText);
                                    break;
                                case "VpdFolderPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentVpdFolders.Add(node.InnerText);
                                    break;
                                case "VsqFolderPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentVsqFolders.Add(node.InnerText);
                                    break;
                                case "VmdFolderPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentVmdFolders.Add(node.InnerText);
                                    break;
                                case "AudioFolderPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentAudioFolders.Add(node.InnerText);
                                    break;
                                case "BackgroundImagePath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentBackImageFolders.Add(node.InnerText);
                                    break;
                                case "BackgroundMoviePath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentBackMovieFolders.Add(node.InnerText);
                                    break;
                                case "EffectPath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentEffectFolders.Add(node.InnerText);
                                    break;
                                case "ExportFilePath":
                                    if (string.IsNullOrEmpty(node.InnerText))
                                        continue;
                                    Controller.settings.RecentExportFolders.Add(node.InnerText);
                                    break;
                                // Each Recent…Folders element replaces its list. The list is
                                // cleared, then every child node's text is added in order,
                                // whatever the child is named. Unlike the single-path elements,
                                // empty entries are added too, and a second element of the same
                                // name replaces the first.
                                case "RecentProjectFolders":
                                    Controller.settings.RecentProjectFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentProjectFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                // Registered project folders are loaded the same way. No
                                // single-path element feeds this list.
                                case "RegistedProjectFolders":
                                    Controller.settings.RegistedProjectFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RegistedProjectFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentModelFolders":
                                    Controller.settings.RecentModelFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentModelFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentAccessoryFolders":
                                    Controller.settings.RecentAccessoryFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentAccessoryFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentMediaFolders":
                                    Controller.settings.RecentMediaFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentMediaFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentVpdFolders":
                                    Controller.settings.RecentVpdFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentVpdFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentVsqFolders":
                                    Controller.settings.RecentVsqFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentVsqFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentVmdFolders":
                                    Controller.settings.RecentVmdFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentVmdFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentAudioFolders":
                                    Controller.settings.RecentAudioFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentAudioFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentBackImageFolders":
                                    Controller.settings.RecentBackImageFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentBackImageFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentBackMovieFolders":
                                    Controller.settings.RecentBackMovieFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentBackMovieFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentEffectFolders":
                                    Controller.settings.RecentEffectFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentEffectFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                case "RecentExportFolders":
                                    Controller.settings.RecentExportFolders.Clear();
                                    foreach (XmlNode folderNode in node.ChildNodes)
                                    {
                                        Controller.settings.RecentExportFolders.Add(folderNode.InnerText);
                                    }
                                    break;
                                // Key assignments are built in a new list on which Initialize has
                                // been called, and each known child then overwrites one entry
                                // through SetString. The new list replaces
                                // Controller.settings.KeyAssigns as a whole. An action whose
                                // element is absent therefore gets whatever Initialize left, not
                                // its previous assignment. Unknown child names are ignored.
                                case "KeyAssigns":
                                    KeyAssignList keyAssigns = new KeyAssignList();
                                    keyAssigns.Initialize();
                                    foreach (XmlNode kaNode in node.ChildNodes)
                                    {
                                        name = kaNode.Name;
                                        switch (name)
                                        {
                                            case "SelectAll":
                                                keyAssigns.SelectAll.SetString(kaNode.InnerText);
                                                break;
                                            case "SelectAllBones":
                                                keyAssigns.SelectAllBones.SetString(kaNode.InnerText);
                                                break;
                                            case "Copy":
                                                keyAssigns.Copy.SetString(kaNode.InnerText);
                                                break;
                                            case "Cut":
                                                keyAssigns.Cut.SetString(kaNode.InnerText);
                                                break;
                                            case "Paste":
                                                keyAssigns.Paste.SetString(kaNode.InnerText);
                                                break;
                                            case "ReversePaste":
                                                keyAssigns.ReversePaste.SetString(kaNode.InnerText);
                                                break;
                                            case "DelKeyFrame":
                                                keyAssigns.DelKeyFrame.SetString(kaNode.InnerText);
                                                break;
                                            case "InitPose":
                                                keyAssigns.InitPose.SetString(kaNode.InnerText);
                                                break;
                                            case "SelectUnregisted":
                                                keyAssigns.SelectUnregisted.SetString(kaNode.InnerText);
                                                break;
                                            case "ReversePose":
                                                keyAssigns.ReversePose.SetString(kaNode.InnerText);
                                                break;
                                            case "RegistKeyframe":
                                                keyAssigns.RegistKeyframe.SetString(kaNode.InnerText);
                                                break;
                                            case "Save":
                                                keyAssigns.Save.SetString(kaNode.InnerText);
                                                break;
                                            case "Undo":
                                                keyAssigns.Undo.SetString(kaNode.InnerText);
                                                break;
                                            case "Redo":
                                                keyAssigns.Redo.SetString(kaNode.InnerText);
                                                break;
                                            case "BoneMarker":
                                                keyAssigns.BoneMarker.SetString(kaNode.InnerText);
                                                break;
                                            case "CenterBias":
                                                keyAssigns.CenterBias.SetString(kaNode.InnerText);
                                                break;
                                            case "GlobalLocal":
                                                keyAssigns.GlobalLocal.SetString(kaNode.InnerText);
                                                break;
                                            case "Translucence":
                                                keyAssigns.Translucence.SetString(kaNode.InnerText);
                                                break;
                                            case "PoseHandle":
                                                keyAssigns.PoseHandle.SetString(kaNode.InnerText);
                                                break;
                                            case "InsertColumn":
                                                keyAssigns.InsertColumn.SetString(kaNode.InnerText);
                                                break;
                                            case "DelColumn":
                                                keyAssigns.DelColumn.SetString(kaNode.InnerText);
                                                break;
                                            case "CameraEnable":
                                                keyAssigns.CameraEnable.SetString(kaNode.InnerText);
                                                break;
                                            case "ZeroFrame":
                                                keyAssigns.ZeroFrame.SetString(kaNode.InnerText);
                                                break;
                                            case "SelectProjProp":
                                                keyAssigns.SelectProjProp.SetString(kaNode.InnerText);
                                                break;
                                            case "NextBookmark":
                                                keyAssigns.NextBookmark.SetString(kaNode.InnerText);
                                                break;
                                            case "PrevBookmark":
                                                keyAssigns.PrevBookmark.SetString(kaNode.InnerText);
                                                break;
                                            case "RegistBookmark":
                                                keyAssigns.RegistBookmark.SetString(kaNode.InnerText);
                                                break;
                                            case "Play":
                                                keyAssigns.Play.SetString(kaNode.InnerText);
                                                break;
                                            case "RightSideView":
                                                keyAssigns.RightSideView.SetString(kaNode.InnerText);
                                                break;
                                            case "LeftSideView":
                                                keyAssigns.LeftSideView.SetString(kaNode.InnerText);
                                                break;
                                            case "TopView":
                                                keyAssigns.TopView.SetString(kaNode.InnerText);
                                                break;
                                            case "BottomView":
                                                keyAssigns.BottomView.SetString(kaNode.InnerText);
                                                break;
                                            case "FrontalView":
                                                keyAssigns.FrontalView.SetString(kaNode.InnerText);
                                                break;
                                            case "RearView":
                                                keyAssigns.RearView.SetString(kaNode.InnerText);
                                                break;
                                            case "XRote":
                                                keyAssigns.XRote.SetString(kaNode.InnerText);
                                                break;
                                            case "YRote":
                                                keyAssigns.YRote.SetString(kaNode.InnerText);
                                                break;
                                            case "ZRote":
                                                keyAssigns.ZRote.SetString(kaNode.InnerText);
                                                break;
                                            case "XMove":
                                                keyAssigns.XMove.SetString(kaNode.InnerText);
                                                break;
                                            case "YMove":
                                                keyAssigns.YMove.SetString(kaNode.InnerText);
                                                break;
                                            case "ZMove":
                                                keyAssigns.ZMove.SetString(kaNode.InnerText);
                                                break;
                                        }
                                    }
                                    Controller.settings.KeyAssigns = keyAssigns;
                                    break;
                            }
                        }
                    }
                }
                catch (XmlException ex)
                {
                    // The warning combines the resource text with the parser's message, which
                    // reports where the file failed to parse. The method then continues with the
                    // layout files as if no settings file had been found.
                    MessageBox.Show(Resources.LoadFileErrorMessage + Environment.NewLine + ex.Message,
                        Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            // The height is captured after the settings have been applied, including any
            // FrameTimeLine shrink, but before the dock layout restore, which may resize the
            // panel. It is put back below when no CommandBarHeight was loaded.
            int axisHeight = propertyDockPanel.Height;

            // ドック状態ファイルがあったら再現
            try
            {
                // Any failure restoring the dock layout, of any exception type, is reported to the
                // user. Loading then carries on with the current layout.
                if (File.Exists(Application.StartupPath + DockLayoutFileName))
                {
                    mainDockManager.RestoreLayoutFromXml(Application.StartupPath + DockLayoutFileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.LoadFileErrorMessage + Environment.NewLine + ex.Message,
                        Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // コマンドバーレイアウトファイルがあったら再現
            try
            {
                // A missing command-bar layout file and any failure while restoring it both lead
                // to ResetCommandBarLayout. Unlike the dock layout, a failure here is not reported
                // to the user.
                if (File.Exists(Application.StartupPath + CommandBarLayoutFileName))
                {
                    mainBarManager.RestoreLayoutFromXml(Application.StartupPath + CommandBarLayoutFileName);
                }
                else
                {
                    ResetCommandBarLayout();
                }
            }
            catch (Exception)
            {
                ResetCommandBarLayout();
            }

            // Example: with 150 loaded, the panel becomes 150 regardless of what the dock layout
            // set. Without a loaded value, the panel returns to the height captured in axisHeight.
            if (settingCommandBarHeight != -1)
            {
                propertyDockPanel.Height = settingCommandBarHeight;
            }
            else
            {
                propertyDockPanel.Height = axisHeight;
            }

            // This runs after the file has been read, so the toggle holds the loaded DebugEffect
            // value, or its previous state if the element was absent.
            DebugEffectEnable(debugEffectToggleButtonElement.Checked);

            // This is called after AudioWavePanel may have changed its toggle and after both
            // layouts have been restored.
            UpdateShowAudioWave();

            // 設定として読み込んだものをすべて反映する
            Controller.UpdateSettings(Controller.settings, true);
        }
    }
}
