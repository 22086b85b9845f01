using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class EffectDeviceJobTests
    {
        readonly ProgramFixture p;
        public EffectDeviceJobTests(ProgramFixture p) { this.p = p; }

        static object Call(object o, string name, params object[] a) => o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, a);
        void Click(string item) => p.Ui(() => Field<BarItem>(p.Window, item).PerformClick());

        static string Fx(string dir, string name = "effect")
        {
            string path = Path.Combine(dir, name + ".fx");
            File.WriteAllText(path, "float4x4 WorldViewProj : WORLDVIEWPROJECTION;\ntechnique MainTec { pass P0 { } }\n");
            return path;
        }

        /// <summary>TestData.Pmx with one rigid body following bone 頭 (physics mode 1) instead of none.</summary>
        static string PhysicsPmx(string dir)
        {
            string path = TestData.Pmx(dir, "physics");
            byte[] b = File.ReadAllBytes(path);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(b, 0, b.Length - 8);
                w.Write(1);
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

        EffectObject LoadEffect(string dir) => p.Ui(() => p.Controller.OpenEffectFile(p.Window, Fx(dir)));

        [Fact]
        public void J69_LoadEffect_AddsEffectObjectWithNextId()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            // The ribbon button opens a file dialog; its OK leads to OpenEffectFile(parent, path).
            EffectObject eff = LoadEffect(dir), second = LoadEffect(TestData.NewFolder());
            Assert.NotNull(eff);
            Assert.Same(eff, p.Ui(() => p.Controller.ObjectList[eff.ID]));
            Assert.Equal(eff.ID + 1, second.ID);
            Assert.Contains(eff, p.Ui(() => p.Controller.RenderPanel.shaderEffectList));
            Assert.Equal(dir, p.Ui(() => p.Controller.settings.RecentEffectFolders[p.Controller.settings.RecentEffectFolders.Count - 2]));
        }

        [Fact]
        public void J73_EnableEffectsToggle_SwitchesEffectRendering()
        {
            p.NewProject();
            LoadEffect(TestData.NewFolder());
            bool before = p.Ui(() => p.Controller.EnableEffects);
            Click("enableEffectsToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(!before, p.Ui(() => p.Controller.RenderPanel.EnableEffects));
            Click("enableEffectsToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(before, p.Ui(() => p.Controller.RenderPanel.EnableEffects));
        }

        [Fact]
        public void J75_PhysicsModeButtons_SwitchPhysicsState()
        {
            p.NewProject();
            Model<Character>(PhysicsPmx(TestData.NewFolder()));
            Click("physicsAlwaysToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(PhysicsType.Always, p.Ui(() => p.Controller.PhysicsType));
            Assert.True(p.Ui(() => RenderPanel.EnablePhysics));
            Click("physicsNoneToggleButtonElement");
            p.WaitFrames(3);
            Assert.False(p.Ui(() => RenderPanel.EnablePhysics));
            Assert.False(p.Ui(() => Field<BarCheckItem>(p.Window, "physicsAlwaysToggleButtonElement").Checked));
            Click("physicsPlayingToggleButtonElement");
            p.WaitFrames(3);
            Assert.Equal(PhysicsType.PlayingOnly, p.Ui(() => p.Controller.PhysicsType));
            Assert.False(p.Ui(() => RenderPanel.EnablePhysics));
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
            Assert.NotEqual(ground, p.Ui(() => p.Controller.settings.PhysicsGround));
            Click("groundToggleButtonElement");
            Click("showRigidBodyButtonElement");
            Assert.True(p.Ui(() => p.Controller.RenderPanel.ShowRigidBody));
            Click("showRigidBodyButtonElement");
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
            Click("recordPhysicsButtonElement");
            Assert.True(p.Ui(() => p.Controller.Playing));
            for (int i = 0; i < 200 && p.Ui(() => p.Controller.Playing); i++) System.Threading.Thread.Sleep(50);
            if (p.Ui(() => p.Controller.Playing)) Click("recordPhysicsButtonElement");
            Assert.False(p.Ui(() => p.Controller.Playing));
            Assert.True(p.Ui(() => ((MotionSequence)model.CurrentSequence).motiondata[1][0].Count) > 2);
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
                tree.FocusedNode = tree.Nodes[0];
                tree.FocusedNode.SetValue(2, dlg.EffectList.Single(x => x.ID == eff.ID));
                Call(dlg, "effectComboBox_EditValueChanged", null, EventArgs.Empty);
                Field<Button>(dlg, "okButton").PerformClick();
            });
            Assert.Same(eff, p.Ui(() => model.EntireEffectObject));
            Assert.Same(eff, p.Ui(() => model.MaterialEffects[0]));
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
                Call(dlg, "noRenderButtonEdit_Click", null, EventArgs.Empty);
                preview = model.EntireEffectObject;
                Field<Button>(dlg, "cancelButton").PerformClick();
            });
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
            p.Ui(() => Field<DevExpress.XtraEditors.CheckEdit>(p.Window, "effPropVisibleCheckBox").Checked = false);
            p.Ui(() => Field<DevExpress.XtraEditors.SpinEdit>(p.Window, "effScaleSpinEditor").Value = 2.5m);
            Assert.False(p.Ui(() => eff.propSequence.Propdata.visible));
            Assert.Equal(2.5f, p.Ui(() => eff.propSequence.Propdata.scale));
        }

        [Fact]
        public void J74_EffectDebugger_EntersDebugStateAndBack()
        {
            p.NewProject();
            LoadEffect(TestData.NewFolder());
            Click("debugEffectToggleButtonElement");
            Assert.True(p.Ui(() => Field<DevExpress.XtraBars.Docking.DockPanel>(p.Window, "debugEffectToolWindow").Visible));
            var before = p.Ui(() => p.Controller.RenderPanel.state);
            p.Ui(() => Field<Button>(p.Window, "debugEffPlayCommandBarButton").PerformClick());
            Assert.True(p.Ui(() => p.Controller.DebuggingEffect));
            Assert.IsType<RenderPanelDebugEffectState>(p.Ui(() => p.Controller.RenderPanel.state));
            System.Threading.Thread.Sleep(300);
            p.Ui(() => Field<Button>(p.Window, "nextCommandBarButton").PerformClick());
            p.Ui(() => Field<Button>(p.Window, "debugEffPlayCommandBarButton").PerformClick());
            Assert.False(p.Ui(() => p.Controller.DebuggingEffect));
            Assert.Same(before, p.Ui(() => p.Controller.RenderPanel.state));
            Click("debugEffectToggleButtonElement");
        }

        [Fact]
        public void J79_HeadMountedView_ToggleOnAndOffAndEsc()
        {
            p.NewProject();
            var normal = p.Ui(() => p.Controller.RenderPanel.state);
            Click("oculusRiftToggleButtonElement");
            Assert.IsType<RenderPanelOculusRiftState>(p.Ui(() => p.Controller.RenderPanel.state));
            Assert.True(p.Ui(() => p.Controller.OculusRift));
            p.WaitFrames(3);
            Click("oculusRiftToggleButtonElement");
            Assert.False(p.Ui(() => p.Controller.OculusRift));
            Assert.Same(normal, p.Ui(() => p.Controller.RenderPanel.state));
            if (p.Ui(() => p.Controller.RenderPanel.FullScreen)) p.Ui(() => p.Controller.ToggleFullScreen());
            Click("oculusRiftToggleButtonElement");
            Assert.True(p.Ui(() => p.Controller.OculusRift));
            p.Ui(() => p.Controller.PreviewKeyDown(p.Window, Keys.Escape, true));
            Assert.False(p.Ui(() => p.Controller.OculusRift));
            Assert.False(p.Ui(() => Field<BarCheckItem>(p.Window, "oculusRiftToggleButtonElement").Checked));
            Assert.False(p.Ui(() => p.Controller.RenderPanel.FullScreen));
        }

        [Fact]
        public void J80_Neuron_ConnectFollowRecordStop()
        {
            p.NewProject();
            var model = Model<Character>(TestData.Pmx(TestData.NewFolder()));
            p.Ui(() => p.Controller.SelectModelObject(model.ID));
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
            System.Threading.Thread.Sleep(300);
            p.WaitFrames(5);
            Click("neuronRecordBarCheckItem");
            var seq = (MotionSequence)p.Ui(() => model.CurrentSequence);
            Assert.True(p.Ui(() => seq.motiondata[1][0].Count) > 1);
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
                Field<BarEditItem>(p.Window, "neuronIpAddrBarEditItem").EditValue = "not-an-ip";
                Field<BarEditItem>(p.Window, "neuronDataPortBarEditItem").EditValue = "7001";
                Field<BarEditItem>(p.Window, "neuronCalcPortBarEditItem").EditValue = "7002";
            });
            p.WithDialog(() => Field<BarItem>(p.Window, "neuronBarCheckItem").PerformClick(), "MessageBoxForm", f => f.Close());
            Assert.False(p.Ui(() => Field<BarCheckItem>(p.Window, "neuronBarCheckItem").Checked));
        }
    }
}
