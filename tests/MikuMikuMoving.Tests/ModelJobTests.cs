using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class ModelJobTests
    {
        readonly ProgramFixture p;
        public ModelJobTests(ProgramFixture p) { this.p = p; }

        T F<T>(string name) => (T)typeof(TopForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(p.Window);
        void Ok(Form f) { f.DialogResult = DialogResult.OK; }

        // The menu's OpenFileDialog leads to OpenModelFile(parent, path); the model info dialog is confirmed.
        ModelObject OpenModel(string path)
        {
            ModelObject m = null;
            p.WithDialog(() => m = p.Controller.OpenModelFile(p.Window, path), "ModelInfoDialog", Ok);
            return m;
        }

        static string XFile(string dir)
        {
            string path = Path.Combine(dir, "box.x");
            File.WriteAllText(path, "xof 0302txt 0064\nMesh {\n 3;\n 0.0;0.0;0.0;,\n 1.0;0.0;0.0;,\n 0.0;1.0;0.0;;\n 1;\n 3;0,1,2;;\n" +
                " MeshMaterialList {\n  1;\n  1;\n  0;;\n  Material {\n   1.0;1.0;1.0;1.0;;\n   5.0;\n   0.0;0.0;0.0;;\n   0.0;0.0;0.0;;\n  }\n }\n}\n");
            return path;
        }

        static string Mqo(string dir)
        {
            string path = Path.Combine(dir, "tri.mqo");
            File.WriteAllText(path, "Metasequoia Document\nFormat Text Ver 1.0\n\nMaterial 1 {\n\t\"mat\" col(1.000 1.000 1.000 1.000) dif(0.800) amb(0.600) emi(0.000) spc(0.000) power(5.00)\n}\n" +
                "Object \"obj1\" {\n\tvertex 3 {\n\t\t0.0 0.0 0.0\n\t\t10.0 0.0 0.0\n\t\t0.0 10.0 0.0\n\t}\n\tface 1 {\n\t\t3 V(0 1 2) M(0)\n\t}\n}\nEof\n");
            return path;
        }

        [Fact]
        public void J11_OpenModelAddsCharacterWithTracksAndListButton()
        {
            p.NewProject();
            var m = OpenModel(TestData.Pmx(TestData.NewFolder(), "miku"));
            Assert.IsType<Character>(m);
            p.Ui(() =>
            {
                Assert.Same(m, p.Controller.ActiveObject);
                Assert.Equal("miku", m.DisplayName);
                Assert.Equal(2, m.modelfile.Bones.Length);
                Assert.Single(F<FlowLayoutPanel>("modelFlowLayoutPanel").Controls);
            });
        }

        [Fact]
        public void J12_OpenXAndMqoAccessories()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            // The menu's OpenFileDialog leads to OpenAccessoryFile(parent, path).
            var x = p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, XFile(dir)));
            var q = p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, Mqo(dir)));
            Assert.NotNull(x);
            Assert.NotNull(q);
            p.Ui(() =>
            {
                Assert.Equal(2, F<FlowLayoutPanel>("accFlowLayoutPanel").Controls.Count);
                Assert.Same(q, p.Controller.ActiveObject);
            });
        }
    }
}
