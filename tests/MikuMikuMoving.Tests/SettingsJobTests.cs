/*
 * Opens the settings, key-assignment and about dialogs of the shared program and checks that what
 * is set there reaches the camera, shadows, auto-save timer, bone handle and key handling. It
 * reuses Drive, Press and Ok from SceneJobTests to answer modal dialogs, and its own Key sends a
 * key through TopForm's ProcessCmdKey as a real key press arrives. Tests that change settings keep
 * a clone or the old key list and restore it at the end, because later tests share the program.
 * The hidden-key test holds Shift down with xdotool and always releases it in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using SlimDX;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;
using static MikuMikuMoving.Tests.SceneJobTests;

namespace MikuMikuMoving.Tests
{
    /// <summary>
    /// The same collection as SceneJobTests, so these tests never run at the same time as those on
    /// the one program.
    /// </summary>
    [Collection("program")]
    public class SettingsJobTests
    {
        readonly ProgramFixture p;
        public SettingsJobTests(ProgramFixture p) { this.p = p; }

        T F<T>(string name) => Field<T>(p.Window, name);
        SystemController C => p.Controller;

        [Fact]
        public void J85_SettingsDialogAppliesNearPlaneShadowSizeAndAutoBackup()
        {
            p.NewProject();
            // A clone taken before the dialog, used by UpdateSettings at the end to put everything
            // back.
            Settings old = p.Ui(() => C.settings.Clone());
            Drive(p, () => F<BarItem>("systemSettingsButtonElement").PerformClick(), ("SettingsDialog", f =>
            {
                // A near plane of 2 is expected to appear as the camera's ZNear.
                Field<SpinEdit>(f, "nearPlaneSpinEditor").Value = 2;
                Field<SpinEdit>(f, "selfShadowSizeSpinEditor").Value = 1024;
                Field<CheckEdit>(f, "autoBackupCheckBox").Checked = true;
                // 3 minutes becomes a timer interval of 3 × 60000 = 180000 ms.
                Field<SpinEdit>(f, "autoBackupPerMinSpinEditor").Value = 3;
                Press(Field<SimpleButton>(f, "okButton"));
            }));
            Assert.Equal(2f, p.Ui(() => C.RenderPanel.camera.ZNear));
            Assert.Equal(1024, p.Ui(() => C.settings.SelfShadowSize));
            // The private auto-save timer is read by reflection.
            var timer = p.Ui(() => Field<System.Windows.Forms.Timer>(C, "autoSaveTimer"));
            Assert.True(timer.Enabled);
            Assert.Equal(180000, timer.Interval);
            p.Ui(() => C.UpdateSettings(old, true));
        }

        [Fact]
        public void J85_AdvancedBoneHandleDrawsOnASelectedBoneAndTheBoneIsPosed()
        {
            p.NewProject();
            Settings old = p.Ui(() => C.settings.Clone());
            Character c = (Character)p.OpenModel(TestData.Pmx(TestData.NewFolder()));
            Drive(p, () => F<BarItem>("systemSettingsButtonElement").PerformClick(), ("SettingsDialog", f =>
            {
                // Choice 2 picks the handle that is later checked to be an
                // ExtendedBoneHandleControl.
                Field<RadioGroup>(f, "boneHandleRadioGroup").SelectedIndex = 2;
                Press(Field<SimpleButton>(f, "okButton"));
            }));
            // the center bone's row picked as a click on its key does; the handle is drawn on it in the next frames
            p.Ui(() => { c.SelectAllBones(false); C.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Bone, 0, 0); });
            // Waits 10 frames and checks the frame counter advanced, so the frame loop is still
            // running and the handle has been drawn.
            int frames = p.Frames;
            p.WaitFrames(10);
            Assert.True(p.Frames >= frames + 10, "the frame loop ended");
            Assert.True(p.Ui(() => C.RenderPanel.boneHandle is ExtendedBoneHandleControl && C.RenderPanel.boneHandle.Enable));
            // an angle typed on the Bone page poses the bone
            p.Ui(() => F<SpinEdit>("modelPropAngleYSpinEditor").Value = 30);
            // The first bone's first key is no longer the identity rotation.
            Assert.NotEqual(Quaternion.Identity, p.Ui(() => ((MotionSequence)c.CurrentSequence).motionlist[0][0].Quaternion));
            p.Ui(() => C.UpdateSettings(old, true));
        }

        [Fact]
        public void J86_KeyAssignedInTheDialogActsOnPreviewKeyDownAndATakenKeySwaps()
        {
            p.NewProject();
            // The list is kept to be put back at the end; front and top are its two entries under
            // test.
            KeyAssignList old = p.Ui(() => C.settings.KeyAssigns);
            KeyAssign front = old.FrontalView, top = old.TopView;
            Drive(p, () => F<BarItem>("systemSettingsButtonElement").PerformClick(), ("SettingsDialog", f =>
            {
                // The nested KeyAssignDialog blocks this press while Drive keeps polling and
                // answers it with the second pair.
                Press(Field<SimpleButton>(f, "keyAssignButton"));
                Press(Field<SimpleButton>(f, "okButton"));
            }), ("KeyAssignDialog", k =>
            {
                var b = Field<SimpleButton>(k, "frontalViewButton");
                // Pressing the top view's key on the frontal view button takes a key already in
                // use, so the two assignments swap.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(b, new object[] { new KeyEventArgs(top.Key | top.Modifier) });
                Press(Field<SimpleButton>(k, "okButton"));
            }));
            Assert.Equal(top, p.Ui(() => C.settings.KeyAssigns.FrontalView));
            Assert.Equal(front, p.Ui(() => C.settings.KeyAssigns.TopView));
            // Resets the camera so that each view key's effect shows.
            p.Ui(() => C.SetCameraView(0, 0, Camera.DefaultRadius, Camera.DefaultMove));
            // The old top-view key now gives the frontal view.
            Key(top.Key);
            Assert.Equal(Math.PI, p.Ui(() => C.RenderPanel.camera.Theta), 4);
            Assert.Equal(0.0, p.Ui(() => C.RenderPanel.camera.Phi), 4);
            // The old frontal key now gives the top view.
            Key(front.Key);
            Assert.Equal(1.5706964, p.Ui(() => C.RenderPanel.camera.Phi), 4);
            p.Ui(() => C.settings.KeyAssigns = old);
        }

        [Fact]
        public void J87_LanguageTogglesAndCultureButtonsSwitchTheCulture()
        {
            p.NewProject();
            // the culture is read in the same call: Mono's Invoke runs it in the caller's context, which the culture flows with
            string Switch(string toggle) => p.Ui(() => { F<CheckButton>(toggle).Checked = true; return Thread.CurrentThread.CurrentUICulture.Name; });
            Assert.Equal("en", Switch("langEnToggleButtonElement"));
            Assert.Equal(Language.en, SystemController.Language);
            Assert.Equal("ja", Switch("langJaToggleButtonElement"));
            Assert.Equal(Language.ja, SystemController.Language);
            // a button made for an <exe>\<culture> folder at start-up carries its culture name
            Assert.Equal("en", p.Ui(() => { Call(p.Window, "langButton_ToggleStateChanged", new CheckButton { Tag = "en" }, EventArgs.Empty); return Thread.CurrentThread.CurrentUICulture.Name; }));
            Assert.Equal(Language.en, SystemController.Language);
            // Ends on the Japanese toggle.
            Switch("langJaToggleButtonElement");
        }

        [Fact]
        public void J88_LayoutIsResetAndSettingsAreSavedAndLoaded()
        {
            p.NewProject();
            p.Ui(() => Press(F<SimpleButton>("initLayoutButton")));
            // Setting.xml is deleted at the end only if it did not exist before the test.
            string file = Application.StartupPath + "/Setting.xml";
            bool had = File.Exists(file);
            var info = F<BarCheckItem>("showInfoBarToggleButton");
            bool shown = p.Ui(() => info.Checked);
            // Flips the info bar so the saved value differs from the start.
            p.Ui(() => info.PerformClick());
            p.Ui(() => Call(p.Window, "SaveSettings"));
            var doc = new XmlDocument(); doc.Load(file);
            // The saved ShowInfo node holds the flipped value.
            Assert.Equal((!shown).ToString(), doc.SelectSingleNode("/Settings/ShowInfo").InnerText);
            p.Ui(() => info.PerformClick());
            // After flipping back, loading brings the saved value again.
            p.Ui(() => Call(p.Window, "LoadSettings"));
            Assert.Equal(!shown, p.Ui(() => info.Checked));
            // The last click restores the info bar's starting state.
            p.Ui(() => info.PerformClick());
            if (!had) File.Delete(file);
        }

        [Fact]
        public void J89_AboutPageShowsTheVersion()
        {
            // Calls the about page's Load handler directly, which fills in the version label.
            p.Ui(() => Call(p.Window, "aboutBackstageViewClientControl_Load", p.Window, EventArgs.Empty));
            Assert.Equal("Version " + typeof(TopForm).Assembly.GetName().Version, p.Ui(() => F<Label>("versionLabel").Text));
        }

        // a key press as the main window's ProcessCmdKey receives it
        void Key(Keys k) => p.Ui(() => typeof(TopForm).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p.Window, new object[] { new Message(), k }));
        /// <summary>
        /// Runs xdotool with the given arguments and waits for it to exit, so the key press or
        /// release has been sent before the next step.
        /// </summary>
        static void Xdo(string args) { using (var x = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false })) x.WaitForExit(); }

        [Fact]
        public void J90_HiddenKeysToggleDebugViewsAndShiftF8PlaysTheSecretMotion()
        {
            p.NewProject();
            // The hidden motion file must be present in the System folder.
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "System", "Secret.mvd")));
            string dir = TestData.NewFolder(); Character c = null;
            c = (Character)p.OpenModel(TestData.Pmx(dir));
            p.Ui(() => C.SelectModelObject(c));
            bool played = false;
            // Holds Shift down and lets 5 frames pass before the shortcuts are sent.
            Xdo("keydown shift"); p.WaitFrames(5);
            try
            {
                int g = p.Ui(() => C.RenderPanel.DebugDepthShadow);
                p.Ui(() => C.PreviewKeyDown(p.Window, Keys.G | Keys.Shift, true));
                // Shift+G cycles the depth shadow debug view through four values.
                Assert.Equal((g + 1) % 4, p.Ui(() => C.RenderPanel.DebugDepthShadow));
                p.Ui(() => C.PreviewKeyDown(p.Window, Keys.G | Keys.Shift, true));
                // With no model selected, Shift+F8 does nothing and the controller stays in its
                // normal state.
                p.Ui(() => C.SelectModelObject(-1));
                p.Ui(() => C.PreviewKeyDown(p.Window, Keys.F8 | Keys.Shift, true));
                Assert.IsType<NormalControllerState>(p.Ui(() => C.MainState));
                p.Ui(() => C.SelectModelObject(c));
                // With the model selected, Shift+F8 opens SecretForm, and the answer records that
                // it appeared.
                Drive(p, () => C.PreviewKeyDown(p.Window, Keys.F8 | Keys.Shift, true), ("SecretForm", f => played = true));
            }
            finally { Xdo("keyup shift"); }
            // The debug view is reset, since the two Shift+G presses moved it on.
            p.Ui(() => C.RenderPanel.DebugDepthShadow = 0);
            Assert.True(played);
            Assert.True(p.Ui(() => p.Window.Enabled)); // the playback's end enabled the main window again
            Assert.IsType<NormalControllerState>(p.Ui(() => C.MainState));
            // Played again with an accessory selected while the motion plays: the end still puts back the panel state, the bone marker and the character's own motion and place.
            File.WriteAllText(Path.Combine(dir, "tri.x"), "xof 0302txt 0064\nMesh {\n 3;\n 0.0;0.0;0.0;,\n 1.0;0.0;0.0;,\n 0.0;1.0;0.0;;\n 1;\n 3;0,1,2;;\n}\n");
            Accessory acc = p.Ui(() => C.OpenAccessoryFile(p.Window, Path.Combine(dir, "tri.x")));
            p.Ui(() => C.SelectModelObject(c));
            // The panel state, the character's motion data and its position are captured before
            // playback.
            var state = p.Ui(() => C.RenderPanel.state); var motion = p.Ui(() => ((MotionSequence)c.CurrentSequence).motiondata); var place = p.Ui(() => c.Position);
            Xdo("keydown shift"); p.WaitFrames(5);
            // Selects the accessory while the motion plays.
            try { Drive(p, () => C.PreviewKeyDown(p.Window, Keys.F8 | Keys.Shift, true), ("SecretForm", f => C.SelectModelObject(acc))); }
            finally { Xdo("keyup shift"); }
            Assert.Same(state, p.Ui(() => C.RenderPanel.state));
            Assert.True(p.Ui(() => C.RenderPanel.IsDrawBone));
            Assert.Same(motion, p.Ui(() => ((MotionSequence)c.CurrentSequence).motiondata));
            Assert.Equal(place, p.Ui(() => c.Position));
            using (var s = File.OpenRead(Path.Combine(Application.StartupPath, "System", "Secret.mvd")))
                Assert.True(p.Ui(() => MvdFile.LoadMvdFile(s, c, 0, false, out string _, out float _)));
        }

        [Fact]
        public void KeysTypedIntoAFocusedEditorAreLeftToItAndShortcutsActElsewhere()
        {
            p.NewProject();
            var ribbon = F<DevExpress.XtraBars.Ribbon.RibbonControl>("mainRibbon");
            // Shows the Neuron ribbon page so that its address box can take focus.
            p.Ui(() => ribbon.SelectedPage = F<DevExpress.XtraBars.Ribbon.RibbonPage>("neuronRibbonPage"));
            // the Neuron address box of the ribbon and a spin editor of a dock panel: Home (frame 0) is left to them
            foreach (Control box in p.Ui(() => new Control[] { ((ToolStrip)ribbon.Controls["body"]).Items.OfType<ToolStripTextBox>().First().TextBox, F<SpinEdit>("startRangeSpinEditor") }))
            {
                // Moves the marker to 7 and focuses the box; Home must leave the marker there.
                p.Ui(() => { C.markerPanel.MarkerPosition = 7; box.Focus(); });
                Key(Keys.Home);
                Assert.Equal(7, p.Ui(() => C.markerPanel.MarkerPosition));
            }
            // With the render panel focused, Home moves the marker to frame 0.
            p.Ui(() => C.RenderPanel.Focus());
            Key(Keys.Home);
            Assert.Equal(0, p.Ui(() => C.markerPanel.MarkerPosition));
        }
    }
}
