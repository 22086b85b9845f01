/*
 * Drives the running program through its effect, physics, capture-device and head-mounted-view
 * features, then checks the state of the controller, render panel and models. Each test begins
 * with NewProject on the shared fixture and builds its input files in a fresh folder: small .fx
 * sources and test models with patched bytes. It then acts as the user does, clicking ribbon items
 * with PerformClick, answering dialogs through WithDialog and invoking private handlers by name.
 * All reads and writes of program state pass through p.Ui. WaitFrames lets the frame loop run so
 * rendering can react before an assertion, and several tests click a toggle back so the shared
 * program is left as it was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    /// <summary>
    /// In the "program" collection, xUnit runs these tests one after another against the same
    /// ProgramFixture instance that the other job tests use. A setting left changed here is
    /// therefore what the next test sees.
    /// </summary>
    [Collection("program")]
    public class EffectDeviceJobTests
    {
        readonly ProgramFixture p;
        public EffectDeviceJobTests(ProgramFixture p) { this.p = p; }

        /// <summary>
        /// Looks the ribbon item up by its field name on the main window and clicks it on the UI
        /// thread. This takes the same path as a user's click, including any toggle's Checked
        /// change.
        /// </summary>
        void Click(string item) => p.Ui(() => Field<BarItem>(p.Window, item).PerformClick());

        /// <summary>
        /// Writes the smallest effect these tests need: one matrix parameter bound to the
        /// WORLDVIEWPROJECTION semantic and one technique with an empty pass. A second call with
        /// the same dir and name overwrites the file.
        /// </summary>
        static string Fx(string dir, string name = "effect")
        {
            string path = Path.Combine(dir, name + ".fx");
            File.WriteAllText(path, "float4x4 WorldViewProj : WORLDVIEWPROJECTION;\ntechnique MainTec { pass P0 { } }\n");
            return path;
        }

        /// <summary>TestData.Pmx with one rigid body following bone 頭 (physics mode 1) instead of none.</summary>
        static string PhysicsPmx(string dir)
        {
            // Starts from the shared test model under its own file name, so the patch never
            // touches the file other tests load.
            string path = TestData.Pmx(dir, "physics");
            byte[] b = File.ReadAllBytes(path);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // Keeps everything except the last 8 bytes. Those 8 bytes are replaced by a count
                // of 1, one body record and a trailing 0.
                w.Write(b, 0, b.Length - 8);
                w.Write(1);
                // Both names are written as a 4-byte byte length followed by the UTF-16 bytes that
                // Encoding.Unicode produces.
                foreach (string s in new[] { "髪", "hair" }) { byte[] t = System.Text.Encoding.Unicode.GetBytes(s); w.Write(t.Length); w.Write(t); }
                w.Write(1); w.Write((byte)0); w.Write((ushort)0xFFFF); w.Write((byte)0);
                foreach (float f in new[] { 0.2f, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0.5f, 0.5f, 0, 0.5f }) w.Write(f);
                w.Write((byte)1);
                w.Write(0);
            }
            return path;
        }

        /// <summary>Opens a model as File > Open model does after its file dialog, confirming the model info dialog.</summary>
        T Model<T>(string path) where T : ModelObject => (T)p.OpenModel(path);

        /// <summary>
        /// Calls the handler that the ribbon's file dialog would reach, with the path given
        /// directly, so no dialog opens.
        /// </summary>
        EffectObject LoadEffect(string dir) => p.Ui(() => p.Controller.OpenEffectFile(p.Window, Fx(dir)));

        [Fact]
        public void J69_LoadEffect_AddsEffectObjectWithNextId()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            // The ribbon button opens a file dialog; its OK leads to OpenEffectFile(parent, path).
            EffectObject eff = LoadEffect(dir), second = LoadEffect(TestData.NewFolder());
            Assert.NotNull(eff);
            // The controller keys ObjectList by ID, so the new object must be found under its own
            // ID.
            Assert.Same(eff, p.Ui(() => p.Controller.ObjectList[eff.ID]));
            // Two loads in a row get consecutive IDs: for example, if the first gets 5, the second
            // must get 6.
            Assert.Equal(eff.ID + 1, second.ID);
            Assert.Contains(eff, p.Ui(() => p.Controller.RenderPanel.shaderEffectList));
            // The second load's folder was added last, so the first folder is expected at the
            // second-to-last place of the recent list.
            Assert.Equal(dir, p.Ui(() => p.Controller.settings.RecentEffectFolders[p.Controller.settings.RecentEffectFolders.Count - 2]));
        }

        [Fact]
        public void J73_EnableEffectsToggle_SwitchesEffectRendering()
        {
            p.NewProject();
            LoadEffect(TestData.NewFolder());
            // The controller's value is read before the click, and the render panel's value is
            // checked after it. This shows that the toggle reaches the panel whichever state it
            // started in.
            bool before = p.Ui(() => p.Controller.EnableEffects);
            Click("enableEffectsToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(!before, p.Ui(() => p.Controller.RenderPanel.EnableEffects));
            // The second click puts the setting back, so later tests in the shared program render
            // with their usual effect state.
            Click("enableEffectsToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(before, p.Ui(() => p.Controller.RenderPanel.EnableEffects));
        }

        [Fact]
        public void J75_PhysicsModeButtons_SwitchPhysicsState()
        {
            p.NewProject();
            // Uses the patched model so that a rigid body exists for the physics modes to act on.
            Model<Character>(PhysicsPmx(TestData.NewFolder()));
            Click("physicsAlwaysToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(PhysicsType.Always, p.Ui(() => p.Controller.PhysicsType));
            Assert.True(p.Ui(() => RenderPanel.EnablePhysics));
            Click("physicsNoneToggleButtonElement");
            p.WaitFrames(3);
            Assert.False(p.Ui(() => RenderPanel.EnablePhysics));
            // Picking None must also uncheck the Always button, so the buttons behave as one
            // choice among several.
            Assert.False(p.Ui(() => Field<BarCheckItem>(p.Window, "physicsAlwaysToggleButtonElement").Checked));
            Click("physicsPlayingToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(PhysicsType.PlayingOnly, p.Ui(() => p.Controller.PhysicsType));
            // In the PlayingOnly mode, physics stays off while nothing plays.
            Assert.False(p.Ui(() => RenderPanel.EnablePhysics));
            // Ends in the Always mode, so the program is not left with physics off.
            Click("physicsAlwaysToggleButtonElement");
        }

        [Fact]
        public void J77_PhysicsTools_GroundSeedShowRigidsReset()
        {
            p.NewProject();
            var model = Model<Character>(PhysicsPmx(TestData.NewFolder()));
            p.Ui(() => p.Controller.ActiveObject = model);
            bool ground = p.Ui(() => p.Controller.settings.PhysicsGround);
            Click("groundToggleButtonElement");
            // Only a change is checked, so the test works whichever ground setting the shared
            // program holds. The next click restores it.
            Assert.NotEqual(ground, p.Ui(() => p.Controller.settings.PhysicsGround));
            Click("groundToggleButtonElement");
            Click("showRigidBodyButtonElement");
            Assert.True(p.Ui(() => p.Controller.RenderPanel.ShowRigidBody));
            Click("showRigidBodyButtonElement");
            // The seed is entered in the settings dialog and confirmed with OK. The setting holds
            // it as an unsigned number, hence 1234u.
            p.WithDialog(() => Field<BarItem>(p.Window, "physicsSettingsButtonElement").PerformClick(), "PhysicsSettingsDialog", f =>
            {
                ((PhysicsSettingsDialog)f).randomSeedSpinEditor.Value = 1234;
                f.DialogResult = DialogResult.OK;
            });
            Assert.Equal(1234u, p.Ui(() => p.Controller.settings.PhysicsSeed));
            Click("initRigidButtonElement");
            p.WaitFrames(2);
        }

        [Fact]
        public void J76_RecordPhysics_RegistersPhysicsBoneKeysAndStops()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var model = Model<Character>(PhysicsPmx(dir));
            p.Ui(() => p.Controller.ActiveObject = model);
            p.Ui(() => p.Controller.ImportVmdFile(TestData.Vmd(dir), null));
            // Counts the keys in bone 1's list at index 0 of the active model's motion. A new
            // reading is taken on every call.
            Func<int> keys = () => p.Ui(() => ((MotionSequence)model.CurrentSequence).motiondata[1][0].Count);
            int before = keys();
            Click("recordPhysicsButtonElement");
            Assert.True(p.Ui(() => p.Controller.Playing));
            // Polls for up to 200 × 50 ms = 10 s, waiting for recording to stop by itself at the
            // end frame.
            for (int i = 0; i < 200 && p.Ui(() => p.Controller.Playing); i++) System.Threading.Thread.Sleep(50);
            // If playback is still running after that wait, a second click on the same button
            // stops the recording.
            if (p.Ui(() => p.Controller.Playing)) Click("recordPhysicsButtonElement");
            Assert.False(p.Ui(() => p.Controller.Playing));
            // More than two keys means that recording added samples beyond the keys that came from
            // the imported VMD.
            Assert.True(keys() > 2);
            // The recording, stopped by itself at the end frame or by the button, is one undo step.
            p.Ui(() => p.Controller.Undo());
            // One Undo must bring the count back to its value before recording. This shows that
            // the whole recording was registered as a single step.
            Assert.Equal(before, keys());
        }
        [Fact]
        public void J70_AssignDialog_ModelGetsEffectOnOk()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var model = Model<Character>(TestData.Pmx(dir));
            EffectObject eff = LoadEffect(dir);
            p.WithDialog(() => Field<BarItem>(p.Window, "assignEffectButtonElement").PerformClick(), "EffectAssignDialog", f =>
            {
                var dlg = (EffectAssignDialog)f;
                var tree = Field<DevExpress.XtraTreeList.TreeList>(dlg, "effectTreeList");
                // Focuses the first row (the model) and puts the loaded effect's list entry into
                // column 2 of that row.
                tree.FocusedNode = tree.Nodes[0];
                tree.FocusedNode.SetValue(2, dlg.EffectList.Single(x => x.ID == eff.ID));
                // Calls the combo's change handler by name, so the dialog takes in the new cell
                // value as it would after a user's pick.
                Call(dlg, "effectComboBox_EditValueChanged", null, EventArgs.Empty);
                Field<Button>(dlg, "okButton").PerformClick();
            });
            Assert.Same(eff, p.Ui(() => model.EntireEffectObject));
            // One OK assigns the effect to the whole model and to its first material.
            Assert.Same(eff, p.Ui(() => model.MaterialEffects[0]));
            // Hidden, the effect draws the model in no pass, the self-shadow depth map included: its matrix stays unset.
            var fx = p.Ui(() => eff.EntireEffect.Effect);
            var wvp = fx.GetParameter(null, "WorldViewProj");
            // Turns on self shadow if it is off, so that the shadow depth pass is among the draws
            // that must leave the matrix alone.
            if (!p.Ui(() => p.Controller.RenderPanel.SelfShadow)) Click("selfshadowToggleButtonElement");
            p.Ui(() => p.Controller.SelectModelObject(eff.ID));
            p.Ui(() => Field<DevExpress.XtraEditors.CheckEdit>(p.Window, "effPropVisibleCheckBox").Checked = false);
            p.WaitFrames(3);
            // The zero matrix is written only after hiding the effect and letting frames run. Any
            // later draw that uses the effect would set WorldViewProj and make the assertion fail.
            p.Ui(() => fx.SetValue(wvp, new SlimDX.Matrix()));
            p.WaitFrames(3);
            Assert.Equal(new SlimDX.Matrix(), p.Ui(() => fx.GetValue<SlimDX.Matrix>(wvp)));
        }

        [Fact]
        public void J70_AssignDialog_CancelRestoresDefault()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var model = Model<Character>(TestData.Pmx(dir));
            EffectObject eff = LoadEffect(dir);
            object preview = null;
            p.WithDialog(() => Field<BarItem>(p.Window, "assignEffectButtonElement").PerformClick(), "EffectAssignDialog", f =>
            {
                var dlg = (EffectAssignDialog)f;
                var tree = Field<DevExpress.XtraTreeList.TreeList>(dlg, "effectTreeList");
                tree.FocusedNode = tree.Nodes[0];
                // The No Rendering button applies a preview at once. The model's effect is read
                // inside the dialog, before Cancel.
                Call(dlg, "noRenderButtonEdit_Click", null, EventArgs.Empty);
                preview = model.EntireEffectObject;
                Field<Button>(dlg, "cancelButton").PerformClick();
            });
            // While the dialog was open, the model showed the No Rendering object. After Cancel,
            // both the model and its first material are back to no assigned effect.
            Assert.IsType<NoRenderEffectObject>(preview);
            Assert.Null(p.Ui(() => model.EntireEffectObject));
            Assert.Null(p.Ui(() => model.MaterialEffects[0]));
        }

        [Fact]
        public void J72_EffectPropertyPanel_ChangesActiveEffect()
        {
            p.NewProject();
            EffectObject eff = LoadEffect(TestData.NewFolder());
            p.Ui(() => p.Controller.SelectModelObject(eff.ID));
            // Edits the property panel's controls directly, as a user would. The asserted values
            // are read back from the effect's property data, not from the controls.
            p.Ui(() => Field<DevExpress.XtraEditors.CheckEdit>(p.Window, "effPropVisibleCheckBox").Checked = false);
            p.Ui(() => Field<DevExpress.XtraEditors.SpinEdit>(p.Window, "effScaleSpinEditor").Value = 2.5m);
            Assert.False(p.Ui(() => eff.propSequence.Propdata.visible));
            Assert.Equal(2.5f, p.Ui(() => eff.propSequence.Propdata.scale));
        }

        [Fact]
        public void J72_EffectPropertyPanel_ShowsColourParametersAsSwatches()
        {
            p.NewProject();
            string dir = TestData.NewFolder(), fx = Path.Combine(dir, "colour.fx");
            // Column 0 is the matrix, and Glow and Tint are marked as colours through the UIWidget
            // annotation. They become parameters 1 and 2 in the asserts below.
            File.WriteAllText(fx, "float4x4 WorldViewProj : WORLDVIEWPROJECTION;\nfloat3 Glow <string UIWidget = \"Color\";>;\nfloat4 Tint <string UIWidget = \"Color\";>;\ntechnique MainTec { pass P0 { } }\n");
            EffectObject eff = p.Ui(() => p.Controller.OpenEffectFile(p.Window, fx));
            p.Ui(() =>
            {
                p.Controller.SelectModelObject(eff.ID);
                var d = (EffectPropertyData)eff.propSequence.Propdata.Clone();
                d.parameters[1].SetValue(new SlimDX.Vector3(1.5f, 0.5f, 0));
                d.parameters[2].SetValue(new SlimDX.Vector4(1, 0, 0, 0.5f));
                p.Controller.SetActiveProperty(d);
                // Registers the edited values as a key. Selecting nothing and then the effect
                // again makes the panel rebuild its controls from that data.
                p.Controller.RegistFrame();
                p.Controller.SelectModelObject(-1);
                p.Controller.SelectModelObject(eff.ID);
            });
            // a colour brighter than 1 shows at full strength; a float4 colour is R, G, B and alpha W
            var swatches = p.Ui(() => Field<Dictionary<object, int>>(p.Window, "effectPropControlsDic").Where(k => k.Key.GetType().Name == "ColorPanel").OrderBy(k => k.Value).Select(k => ((Control)k.Key).BackColor.ToArgb()).ToArray());
            // Each component is scaled to 0–255 and cut to a whole number. Glow (1.5, 0.5, 0)
            // becomes R 255 (capped), G 127 (0.5 × 255 = 127.5, cut) and B 0 at full alpha. Tint
            // (1, 0, 0, 0.5) becomes red with alpha 127.
            Assert.Equal(new[] { System.Drawing.Color.FromArgb(255, 255, 127, 0).ToArgb(), System.Drawing.Color.FromArgb(127, 255, 0, 0).ToArgb() }, swatches);
        }

        [Fact]
        public void J74_EffectDebugger_EntersDebugStateAndBack()
        {
            p.NewProject();
            LoadEffect(TestData.NewFolder());
            Click("debugEffectToggleButtonElement");
            Assert.True(p.Ui(() => Field<DevExpress.XtraBars.Docking.DockPanel>(p.Window, "debugEffectToolWindow").Visible));
            // The normal render state object is kept, so that leaving debug mode can be checked to
            // restore that same instance.
            var before = p.Ui(() => p.Controller.RenderPanel.state);
            p.Ui(() => Field<Button>(p.Window, "debugEffPlayCommandBarButton").PerformClick());
            Assert.True(p.Ui(() => p.Controller.DebuggingEffect));
            Assert.IsType<RenderPanelDebugEffectState>(p.Ui(() => p.Controller.RenderPanel.state));
            // Gives the debug state time to run before stepping once with the next button and
            // pressing play again to leave.
            System.Threading.Thread.Sleep(300);
            p.Ui(() => Field<Button>(p.Window, "nextCommandBarButton").PerformClick());
            p.Ui(() => Field<Button>(p.Window, "debugEffPlayCommandBarButton").PerformClick());
            Assert.False(p.Ui(() => p.Controller.DebuggingEffect));
            Assert.Same(before, p.Ui(() => p.Controller.RenderPanel.state));
            // Closes the debug tool window again for the tests that follow.
            Click("debugEffectToggleButtonElement");
        }

        /// <summary>TestData.Pmx with the bones the Kinect mapping looks up by name (Kinect.SetMode) but the wrists, instead of センター/頭.</summary>
        static string KinectPmx(string dir)
        {
            string path = TestData.Pmx(dir, "kinect");
            byte[] b = File.ReadAllBytes(path);
            // Linear search: it returns the first offset at or after from where all bytes of the
            // pattern match. If there is none, First throws.
            Func<byte[], int, int> find = (pat, from) => Enumerable.Range(from, b.Length - from).First(i => b.Skip(i).Take(pat.Length).SequenceEqual(pat));
            // The 8 bytes before the first bone name are replaced as well. The rewrite starts them
            // again with the new bone count and the first name's length. The fixed byte pattern
            // searched for after start marks where the replaced region ends.
            int start = find(System.Text.Encoding.Unicode.GetBytes("センター"), 0) - 8, end = find(new byte[] { 1, 0, 0, 0, 2, 0, 0, 0, 0x42, 0x30 }, start);
            // Each tuple is a name, a parent index into this list (-1 for the root), and an x and
            // y position. Bones appear before any bone that names them as parent.
            var bones = new[] { ("センター", -1, 0f, 8f), ("上半身", 0, 0f, 10f), ("首", 1, 0f, 15f),
                ("左肩", 1, 1f, 14.5f), ("左腕", 3, 2f, 14f), ("左ひじ", 4, 4f, 12f), ("右肩", 1, -1f, 14.5f), ("右腕", 6, -2f, 14f), ("右ひじ", 7, -4f, 12f),
                ("下半身", 0, 0f, 10f), ("左足", 9, 1f, 9f), ("左ひざ", 10, 1f, 5f), ("左足ＩＫ", 0, 1f, 1f), ("右足", 9, -1f, 9f), ("右ひざ", 13, -1f, 5f), ("右足ＩＫ", 0, -1f, 1f) };
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(b, 0, start);
                w.Write(bones.Length);
                foreach (var (name, parent, x, y) in bones)
                {
                    byte[] t = System.Text.Encoding.Unicode.GetBytes(name);
                    w.Write(t.Length); w.Write(t); w.Write(t.Length); w.Write(t);
                    // Each bone writes its name into both name slots, its position (x, y, 0) and
                    // its parent, then fixed fields. The root gets a different flag word from the
                    // other bones.
                    w.Write(x); w.Write(y); w.Write(0f); w.Write(parent); w.Write(0); w.Write((ushort)(parent < 0 ? 0x1E : 0x1A)); w.Write(0f); w.Write(-1f); w.Write(0f);
                }
                // Copies the model back in unchanged from the end of the replaced bone region.
                w.Write(b, end, b.Length - end);
            }
            return path;
        }

        [Fact]
        public void J78_KinectCapture_RegistersKeysOnTrackedModel()
        {
            p.NewProject();
            var model = Model<Character>(KinectPmx(TestData.NewFolder()));
            Click("enableKinectToggleButtonElement");
            Assert.True(p.Ui(() => p.Controller.KinectEnabled));
            Click("startKinectCaptureButtonElement");
            Assert.IsType<RenderPanelKinectCapturingState>(p.Ui(() => p.Controller.RenderPanel.state));
            // Waits four seconds of real time, then lets frames run, so that capture has samples
            // to follow and register.
            System.Threading.Thread.Sleep(4000);
            p.WaitFrames(10);
            Assert.Same(model, p.Ui(() => p.Controller.RenderPanel.kinect.Model));
            Assert.Equal(p.Ui(() => new[] { model.modelfile.FrameIndexDic["左ひざ"], model.modelfile.FrameIndexDic["右ひざ"] }), p.Ui(() => new[] { p.Controller.RenderPanel.kinect.I_Knee_L, p.Controller.RenderPanel.kinect.I_Knee_R })); // each knee index names that side's knee
            Assert.DoesNotContain(p.Ui(() => model.modelfile.FrameList.Select(f => f.CombinedMatrix.M11).ToList()), float.IsNaN); // the tracked pose is a number
            // Pressing the capture button again opens the Kinect dialog. Ticking every register
            // box and pressing OK ends capture and writes the keys.
            p.WithDialog(() => Field<BarItem>(p.Window, "startKinectCaptureButtonElement").PerformClick(), "KinectDialog",
                f =>
                {
                    var dlg = (KinectDialog)f;
                    foreach (var box in new[] { dlg.centerRegCheckBox, dlg.ubodyRegCheckBox, dlg.armRegCheckBox, dlg.elbowRegCheckBox, dlg.wristRegCheckBox, dlg.legRegCheckBox }) box.Checked = true;
                    Field<DevExpress.XtraEditors.SimpleButton>(f, "okButton").PerformClick();
                });
            Assert.False(p.Ui(() => p.Controller.KinectCapturing));
            var seq = (MotionSequence)p.Ui(() => model.CurrentSequence);
            Func<string, System.Collections.Generic.List<MotionFrameData>> keys = bone => p.Ui(() => seq.motiondata[model.modelfile.FrameIndexDic[bone]][0].ToList());
            // Each of these bones needs more than ten keys. The bone's name is passed as the
            // assertion's message, so a failure names the bone.
            foreach (string bone in new[] { "上半身", "左腕", "右ひじ", "左足" }) Assert.True(keys(bone).Count > 10, bone);
            // The neck is expected to keep only a single key after capture.
            Assert.Single(keys("首"));
            // The stand-in's person stands still, centre at (0, 90, 200) cm with 80 cm legs; the model's leg bone is 9 high.
            var center = keys("センター");
            Assert.True(center.Count > 10);
            // The person's centre is scaled by model leg height over person leg height: (0, 90,
            // 200) × 9 / 80 = (0, 10.125, 22.5). The last centre key must be within 0.001 of that.
            Assert.True((new SlimDX.Vector3(0, 90, 200) * 9 / 80 - center.Last().position).Length() < 1e-3f, center.Last().position.ToString());
            Assert.False(keys("左腕").Last().quaternion.IsIdentity);
            Click("enableKinectToggleButtonElement");
            Assert.False(p.Ui(() => p.Controller.KinectEnabled));
        }

        [Fact]
        public void J79_HeadMountedView_ToggleOnAndOffAndEsc()
        {
            p.NewProject();
            // The normal render state object is kept, so that turning the view off can be checked
            // to restore that same instance.
            var normal = p.Ui(() => p.Controller.RenderPanel.state);
            Click("oculusRiftToggleButtonElement");
            Assert.IsType<RenderPanelOculusRiftState>(p.Ui(() => p.Controller.RenderPanel.state));
            Assert.True(p.Ui(() => p.Controller.OculusRift));
            p.WaitFrames(3);
            Click("oculusRiftToggleButtonElement");
            Assert.False(p.Ui(() => p.Controller.OculusRift));
            Assert.Same(normal, p.Ui(() => p.Controller.RenderPanel.state));
            // Leaves full screen first if it is on, so the Esc check below starts from a windowed
            // view.
            if (p.Ui(() => p.Controller.RenderPanel.FullScreen)) p.Ui(() => p.Controller.ToggleFullScreen());
            Click("oculusRiftToggleButtonElement");
            Assert.True(p.Ui(() => p.Controller.OculusRift));
            // Escape alone must end the head-mounted view, uncheck its ribbon button and leave
            // full screen off.
            p.Ui(() => p.Controller.PreviewKeyDown(p.Window, Keys.Escape, true));
            Assert.False(p.Ui(() => p.Controller.OculusRift));
            Assert.False(p.Ui(() => Field<BarCheckItem>(p.Window, "oculusRiftToggleButtonElement").Checked));
            Assert.False(p.Ui(() => p.Controller.RenderPanel.FullScreen));
        }

        /// <summary>An .fx with one offscreen target: the effect's own object hidden, model.pmx drawn with mask.fx, the rest as is.</summary>
        static string OffscreenFx(string dir)
        {
            // The offscreen target's default rule names mask.fx, so that file is written into the
            // same folder.
            Fx(dir, "mask");
            string path = Path.Combine(dir, "offmain.fx");
            File.WriteAllText(path, "texture2D OffTex : OFFSCREENRENDERTARGET <\n  string Description = \"mask view\";\n  float4 ClearColor = { 0, 0, 0, 1 };\n"
                + "  string DefaultEffect =\n    \"self = hide;\"\n    \"model.pmx = mask.fx;\"\n    \"* = none;\";\n>;\n"
                + "sampler OffView = sampler_state { texture = <OffTex>; };\ntechnique MainTec < string MMDPass = \"object\"; > { pass P0 { } }\n");
            return path;
        }

        // The effect page's offscreen button, then in its dialog the model's row gets the combo's item (0: No Rendering) and OK.
        void AssignInOffscreenDialog(int modelId, int item)
        {
            // Expects exactly one offscreen button on the effect page, which matches the single
            // target of OffscreenFx.
            var button = p.Ui(() => Field<Control>(p.Window, "effectOffscreenPanel").Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<IndexedRadButton>()).Single());
            p.WithDialog(() => Call(p.Window, "offbtn_Click", button, EventArgs.Empty), "OffscreenAssignDialog", f =>
            {
                var tree = Field<DevExpress.XtraTreeList.TreeList>(f, "effectTreeList");
                // Finds the dialog row whose column 0 holds the given model ID. Single throws if
                // there is no such row or if there is more than one.
                tree.FocusedNode = tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Single(n => (int)n.GetValue(0) == modelId);
                tree.FocusedNode.SetValue(2, Field<DevExpress.XtraEditors.Repository.RepositoryItemComboBox>(f, "effectComboBox").Items[item]);
                Call(f, "effectComboBox_EditValueChanged", null, EventArgs.Empty);
                Field<DevExpress.XtraEditors.SimpleButton>(f, "okButton").PerformClick();
            });
        }

        [Fact]
        public void J71_OffscreenButton_AssignsModelEffect()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var model = Model<Character>(TestData.Pmx(dir));
            var other = Model<Character>(TestData.Pmx(dir, "other"));
            EffectObject eff = p.Ui(() => p.Controller.OpenEffectFile(p.Window, OffscreenFx(dir)));
            p.Ui(() => p.Controller.SelectModelObject(eff.ID));
            OffscreenRenderTarget off = p.Ui(() => eff.EntireEffect.OffscreenList.Single());
            Assert.Equal("OffTex", off.Name);
            Assert.Equal("mask view", off.Description);
            string mask = p.Ui(() => off.modelEffectList[model.ID].ModelEffect);
            // The path's separators are turned to '/' before taking the file name, so the check
            // works with either separator.
            Assert.Equal("mask.fx", Path.GetFileName(mask.Replace('\\', '/')));
            // The second model is not named model.pmx, so no rule picked a file for it, and it
            // shows the dialog's default text.
            Assert.Equal("(Default)", p.Ui(() => off.modelEffectList[other.ID].ModelEffect));
            // Item 1 of the combo is expected to be mask.fx. After OK, the other model and its one
            // material both use it.
            AssignInOffscreenDialog(other.ID, 1);
            var assigned = p.Ui(() => off.modelEffectList[other.ID]);
            Assert.Equal(mask, assigned.ModelEffect);
            Assert.Equal(new[] { mask }, assigned.MaterialEffectList);
            // Changing one model's row must leave the first model's assignment unchanged.
            Assert.Equal(mask, p.Ui(() => off.modelEffectList[model.ID].ModelEffect));
            p.WaitFrames(3);
        }

        [Fact]
        public void J71_ShaderTreeOffscreen_NoRenderingClearsModelEffect()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var model = Model<Character>(TestData.Pmx(dir));
            EffectObject eff = p.Ui(() => p.Controller.OpenEffectFile(p.Window, OffscreenFx(dir)));
            OffscreenRenderTarget off = p.Ui(() => eff.EntireEffect.OffscreenList.Single());
            // Takes the shader tree's entry for this offscreen target and raises its selection
            // handler, the path a user reaches from the tree.
            var node = p.Ui(() => Field<ShaderTreePanel>(p.Controller, "ShaderTree").Items.OfType<EffectShaderItem>().First(i => i.Offscreen == off));
            p.WithDialog(() => Call(node, "OnOffscreenSelected"), "OffscreenAssignDialog", f =>
            {
                Field<DevExpress.XtraTreeList.TreeList>(f, "effectTreeList").FocusedNode = Field<DevExpress.XtraTreeList.TreeList>(f, "effectTreeList").Nodes[0];
                Call(f, "noRenderButtonEdit_Click", null, EventArgs.Empty);
                Field<DevExpress.XtraEditors.SimpleButton>(f, "okButton").PerformClick();
            });
            var assigned = p.Ui(() => off.modelEffectList[model.ID]);
            Assert.Null(assigned.ModelEffect);
            // For No Rendering, the model's file is null and its index is -1, and the single
            // material's index is also -1.
            Assert.Equal(-1, assigned.ModelEffectIndex);
            Assert.Equal(new int[] { -1 }, assigned.MaterialEffectIndexList);
        }

        [Fact]
        public void J69_EffectWithMatrixAndBoolReopensWithItsKeys()
        {
            p.NewProject();
            string dir = TestData.NewFolder(), fx = Path.Combine(dir, "param.fx"), file = Path.Combine(dir, "fx.mpj");
            // The parameters become indices 0 (the matrix), 1 (Glow) and 2 (Power). Only Glow and
            // Power are changed below.
            File.WriteAllText(fx, "float4x4 WorldViewProj : WORLDVIEWPROJECTION;\nbool Glow = true;\nfloat Power = 1.0;\ntechnique MainTec { pass P0 { } }\n");
            EffectObject eff = p.Ui(() => p.Controller.OpenEffectFile(p.Window, fx));
            p.Ui(() =>
            {
                p.Controller.SelectModelObject(eff.ID);
                p.Controller.markerPanel.MarkerPosition = 10;
                var d = (EffectPropertyData)eff.propSequence.Propdata.Clone();
                d.parameters[1].SetValue(false);
                d.parameters[2].SetValue(2.5f);
                p.Controller.SetActiveProperty(d);
                p.Controller.RegistFrame();
            });
            // Describes each key as "frame:type=value,…" in list order, so that saving and loading
            // must keep frames, parameter types and values.
            Func<string> keys = () => p.Ui(() => string.Join(" ", p.Controller.ObjectList.Values.OfType<EffectObject>().Single().propSequence.propdatalist
                .Select(k => k.frameNumber + ":" + string.Join(",", k.parameters.Select(v => v.ValueType + "=" + v.GetValue())))));
            string before = keys();
            p.Ui(() => SaveFile.Save(file, p.Controller));
            p.NewProject();
            p.Ui(() => p.Controller.LoadProjectFile(file));
            Assert.Equal(before, keys());
            // A key must exist at frame 10, and its first parameter, the matrix, reports type
            // None.
            Assert.Contains("10:None=", before);
            // The frame-10 key is last, and it holds the changed bool and float.
            Assert.EndsWith("Boolean=False,Float=2.5", before);
        }

        [Fact]
        public void J70_J71_EffectAndOffscreenAssignmentReopen()
        {
            p.NewProject();
            string dir = TestData.NewFolder(), file = Path.Combine(dir, "assign.mpj");
            var model = Model<Character>(TestData.Pmx(dir));
            var other = Model<Character>(TestData.Pmx(dir, "other"));
            EffectObject eff = LoadEffect(dir), offfx = p.Ui(() => p.Controller.OpenEffectFile(p.Window, OffscreenFx(dir)));
            // As the Effect assign dialog's OK: the model and its material get the effect, the other model No Rendering, the effect off the main screen.
            p.Ui(() => p.Controller.AssignEffect(p.Window, new Dictionary<int, EffectListItem> { [model.ID] = new EffectListItem(eff.ID, 2, "", false), [other.ID] = new EffectListItem(-1, 0, "", false) },
                new Dictionary<int, Dictionary<int, EffectListItem>> { [model.ID] = new Dictionary<int, EffectListItem> { [0] = new EffectListItem(eff.ID, 2, "", false) } },
                new Dictionary<int, bool> { [eff.ID] = false }));
            // Item 0 is No Rendering, so the first model is left without an offscreen effect.
            AssignInOffscreenDialog(model.ID, 0);
            // Builds one string from every character's whole-model and material-0 effect IDs (-3
            // where none is set), the main-screen flag and the offscreen row of the first model.
            // Save and reload must reproduce it exactly.
            Func<string> state = () => p.Ui(() => string.Join(" ", p.Controller.ObjectList.Values.OfType<Character>().OrderBy(c => c.ID).Select(c => c.ID + ":" + (c.EntireEffectObject?.ID ?? -3) + "," + (c.MaterialEffects[0]?.ID ?? -3)))
                + " main:" + ((EffectObject)p.Controller.ObjectList[eff.ID]).ApplyMainScreen + " off:" + new[] { p.Controller.ObjectList[offfx.ID].EntireEffect.OffscreenList.Single().modelEffectList[model.ID] }
                    .Select(m => (m.ModelEffect ?? "none") + "," + (m.MaterialEffectList[0] ?? "none") + "," + m.MaterialEffectIndexList[0]).Single());
            string before = state();
            p.Ui(() => SaveFile.Save(file, p.Controller));
            p.NewProject();
            p.Ui(() => p.Controller.LoadProjectFile(file));
            Assert.Equal(before, state());
            // The other model's whole-model object has ID -2, and its material has none, so it
            // shows -3. The offscreen row reads none, none and index -1.
            Assert.Equal(model.ID + ":" + eff.ID + "," + eff.ID + " " + other.ID + ":-2,-3 main:False off:none,none,-1", before);
        }

        [Fact]
        public void J80_Neuron_ConnectFollowRecordStop()
        {
            p.NewProject();
            var model = Model<Character>(TestData.Pmx(TestData.NewFolder()));
            p.Ui(() => p.Controller.SelectModelObject(model.ID));
            // Rotates bone 1 away from identity first. Seeing identity after connecting then shows
            // that the bone follows the receiver's resting pose.
            p.Ui(() => model.modelfile.FrameList[1].UserRotation = SlimDX.Quaternion.RotationAxis(SlimDX.Vector3.UnitY, 1f));
            p.Ui(() =>
            {
                Field<BarEditItem>(p.Window, "neuronIpAddrBarEditItem").EditValue = "127.0.0.1";
                Field<BarEditItem>(p.Window, "neuronDataPortBarEditItem").EditValue = "7001";
                Field<BarEditItem>(p.Window, "neuronCalcPortBarEditItem").EditValue = "7002";
            });
            Click("neuronBarCheckItem");
            p.WaitFrames(5);
            Assert.True(Neuron.NeuronReceiver.TCPOpened);
            Assert.True(p.Ui(() => model.modelfile.FrameList[1].UserRotation.IsIdentity));
            Click("neuronRecordBarCheckItem");
            // Records for 300 ms plus a few frames before the second click stops it. At least two
            // keys must result.
            System.Threading.Thread.Sleep(300);
            p.WaitFrames(5);
            Click("neuronRecordBarCheckItem");
            var seq = (MotionSequence)p.Ui(() => model.CurrentSequence);
            Assert.True(p.Ui(() => seq.motiondata[1][0].Count) > 1);
            // The first sample at the marker (frame 0) takes the place of the key there: the pose at 0 is a number.
            Assert.False(float.IsNaN(p.Ui(() => seq.Motion(1, 0).Quaternion.W)));
            // Unchecking the item closes the connection again, which the receiver's TCPOpened flag
            // shows.
            Click("neuronBarCheckItem");
            p.WaitFrames(5);
            Assert.False(Neuron.NeuronReceiver.TCPOpened);
        }

        [Fact]
        public void J80_Neuron_BadAddressUnchecksItem()
        {
            p.NewProject();
            p.Ui(() =>
            {
                // An address that cannot be parsed must end in a message box. After it is closed,
                // the connect item stays unchecked.
                Field<BarEditItem>(p.Window, "neuronIpAddrBarEditItem").EditValue = "not-an-ip";
                Field<BarEditItem>(p.Window, "neuronDataPortBarEditItem").EditValue = "7001";
                Field<BarEditItem>(p.Window, "neuronCalcPortBarEditItem").EditValue = "7002";
            });
            p.WithDialog(() => Field<BarItem>(p.Window, "neuronBarCheckItem").PerformClick(), "MessageBoxForm", f => f.Close());
            Assert.False(p.Ui(() => Field<BarCheckItem>(p.Window, "neuronBarCheckItem").Checked));
        }
    }
}
