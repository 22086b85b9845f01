using System;
using System.Reflection;
using DevExpress.XtraBars;
using SlimDX;
using Xunit;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class SceneJobTests
    {
        readonly ProgramFixture p;
        public SceneJobTests(ProgramFixture p) { this.p = p; }

        T F<T>(string name) => (T)typeof(TopForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p.Window);
        void Click(string item) => p.Ui(() => F<BarItem>(item).PerformClick());
        ModelObject Model() { string dir = TestData.NewFolder(); return p.Ui(() => p.Controller.OpenModelFile(p.Window, TestData.Pmx(dir))); }

        [Fact]
        public void J47_ViewPresetsSetTheCameraAndFollowModesExcludeEachOther()
        {
            p.NewProject();
            Model();
            var cam = p.Controller.RenderPanel.camera;
            Click("backButtonElement");
            Assert.Equal(0.0, p.Ui(() => cam.Theta), 4);
            Click("upViewButtonElement");
            Assert.Equal(1.5706964, p.Ui(() => cam.Phi), 4);
            Assert.Equal(Camera.DefaultRadius, p.Ui(() => cam.Radius), 3);
            Click("modelFollowToggleButtonElement");
            Assert.True(p.Ui(() => p.Controller.RenderPanel.ModelFollowView));
            Click("boneFollowToggleButtonElement");
            Assert.True(p.Ui(() => p.Controller.RenderPanel.BoneFollowView));
            Assert.False(p.Ui(() => p.Controller.RenderPanel.ModelFollowView));
            Click("boneFollowToggleButtonElement");
        }

        [Fact]
        public void J54_BackgroundColourButtons()
        {
            p.NewProject();
            Click("bgWhiteToggleButtonElement");
            Assert.Equal(1f, p.Ui(() => p.Controller.BackgroundColor.Red));
            Click("bgBlackToggleButtonElement");
            Assert.Equal(0f, p.Ui(() => p.Controller.BackgroundColor.Green));
        }
    }
}
