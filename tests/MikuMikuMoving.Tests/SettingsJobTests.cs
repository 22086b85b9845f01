using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Xunit;
using static MikuMikuMoving.Tests.SceneJobTests;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class SettingsJobTests
    {
        readonly ProgramFixture p;
        public SettingsJobTests(ProgramFixture p) { this.p = p; }

        T F<T>(string name) => Get<T>(p.Window, name);
        SystemController C => p.Controller;
        void Call(object o, string method, params object[] args) => p.Ui(() => o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args));

        [Fact]
        public void J85_SettingsDialogAppliesNearPlaneShadowSizeAndAutoBackup()
        {
            p.NewProject();
            Drive(p, () => F<BarItem>("systemSettingsButtonElement").PerformClick(), ("SettingsDialog", f =>
            {
                Get<SpinEdit>(f, "nearPlaneSpinEditor").Value = 2;
                Get<SpinEdit>(f, "selfShadowSizeSpinEditor").Value = 1024;
                Get<CheckEdit>(f, "autoBackupCheckBox").Checked = true;
                Get<SpinEdit>(f, "autoBackupPerMinSpinEditor").Value = 3;
                Get<SimpleButton>(f, "okButton").PerformClick();
            }));
            Assert.Equal(2f, p.Ui(() => C.RenderPanel.camera.ZNear));
            Assert.Equal(1024, p.Ui(() => C.settings.SelfShadowSize));
            var timer = p.Ui(() => Get<System.Windows.Forms.Timer>(C, "autoSaveTimer"));
            Assert.True(timer.Enabled);
            Assert.Equal(180000, timer.Interval);
        }

        [Fact]
        public void J86_KeyAssignedInTheDialogActsOnPreviewKeyDown()
        {
            p.NewProject();
            Drive(p, () => F<BarItem>("systemSettingsButtonElement").PerformClick(), ("SettingsDialog", f =>
            {
                Get<SimpleButton>(f, "keyAssignButton").PerformClick();
                Get<SimpleButton>(f, "okButton").PerformClick();
            }), ("KeyAssignDialog", k =>
            {
                var b = Get<SimpleButton>(k, "frontalViewButton");
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(b, new object[] { new KeyEventArgs(Keys.F6) });
                Get<SimpleButton>(k, "okButton").PerformClick();
            }));
            Assert.Equal(Keys.F6, p.Ui(() => C.settings.KeyAssigns.FrontalView.Key));
            p.Ui(() => C.SetCameraView(0, 0, Camera.DefaultRadius, Camera.DefaultMove));
            p.Ui(() => C.PreviewKeyDown(p.Window, Keys.F6, true));
            Assert.Equal(Math.PI, p.Ui(() => C.RenderPanel.camera.Theta), 4);
        }

        [Fact]
        public void J87_LanguageTogglesSwitchTheCulture()
        {
            p.NewProject();
            p.Ui(() => F<CheckButton>("langEnToggleButtonElement").Checked = true);
            Assert.Equal(Language.en, SystemController.Language);
            Assert.False(p.Ui(() => F<CheckButton>("langJaToggleButtonElement").Checked));
            p.Ui(() => F<CheckButton>("langJaToggleButtonElement").Checked = true);
            Assert.Equal(Language.ja, SystemController.Language);
            Assert.Equal("ja", p.Ui(() => Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
        }

        [Fact]
        public void J88_LayoutIsResetAndSettingsAreSavedAndLoaded()
        {
            p.NewProject();
            p.Ui(() => F<SimpleButton>("initLayoutButton").PerformClick());
            string file = Application.StartupPath + "/Setting.xml";
            bool had = File.Exists(file);
            var info = F<BarCheckItem>("showInfoBarToggleButton");
            bool shown = p.Ui(() => info.Checked);
            p.Ui(() => info.PerformClick());
            Call(p.Window, "SaveSettings");
            var doc = new XmlDocument(); doc.Load(file);
            Assert.Equal((!shown).ToString(), doc.SelectSingleNode("/Settings/ShowInfo").InnerText);
            p.Ui(() => info.PerformClick());
            Call(p.Window, "LoadSettings");
            Assert.Equal(!shown, p.Ui(() => info.Checked));
            p.Ui(() => info.PerformClick());
            if (!had) File.Delete(file);
        }

        [Fact]
        public void J89_AboutPageShowsTheVersion()
        {
            Call(p.Window, "aboutBackstageViewClientControl_Load", p.Window, EventArgs.Empty);
            Assert.Equal("Version " + typeof(TopForm).Assembly.GetName().Version, p.Ui(() => F<Label>("versionLabel").Text));
        }

        static void Xdo(string args) { using (var x = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false })) x.WaitForExit(); }

        [Fact]
        public void J90_HiddenKeysToggleDebugViewsAndShiftF8PlaysTheSecretMotion()
        {
            p.NewProject();
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "System", "Secret.mvd")));
            string dir = TestData.NewFolder(); Character c = null;
            Drive(p, () => c = (Character)C.OpenModelFile(p.Window, TestData.Pmx(dir)), Ok("ModelInfoDialog"));
            p.Ui(() => C.SelectModelObject(c));
            Xdo("keydown shift"); p.WaitFrames(5);
            try
            {
                int g = p.Ui(() => C.RenderPanel.DebugDepthShadow);
                p.Ui(() => C.PreviewKeyDown(p.Window, Keys.G | Keys.Shift, true));
                Assert.Equal((g + 1) % 4, p.Ui(() => C.RenderPanel.DebugDepthShadow));
                p.Ui(() => C.PreviewKeyDown(p.Window, Keys.G | Keys.Shift, true));
                Drive(p, () => C.PreviewKeyDown(p.Window, Keys.F8 | Keys.Shift, true));
            }
            finally { Xdo("keyup shift"); }
            Assert.IsType<NormalControllerState>(p.Ui(() => C.MainState));
        }
    }
}
