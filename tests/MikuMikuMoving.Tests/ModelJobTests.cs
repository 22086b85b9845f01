/*
 * UI tests for model and accessory jobs, run on the shared program through ProgramFixture. Models
 * come from the fixture's PMX, sometimes patched here byte by byte. Accessories are small .x, .mqo
 * and .obj files written here. Each test opens files through the controller or a ribbon item and
 * answers dialogs through WithDialog. It then checks the object list, thumbnails, property data or
 * render order on the UI thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class ModelJobTests
    {
        readonly ProgramFixture p;
        public ModelJobTests(ProgramFixture p) { this.p = p; }

        /// <summary>
        /// Reads a named field of the main window.
        /// </summary>
        T F<T>(string name) => Field<T>(p.Window, name);
        /// <summary>
        /// Searches the form's controls recursively by name. When nothing matches, indexing the
        /// empty array throws.
        /// </summary>
        static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];
        /// <summary>
        /// Closes a dialog as accepted.
        /// </summary>
        void Ok(Form f) { f.DialogResult = DialogResult.OK; }

        // A right click as the window system sends it (WM_CONTEXTMENU) opens the control's context menu.
        static void RightClick(Control c) => typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { Message.Create(c.Handle, 0x7B, c.Handle, System.IntPtr.Zero) });


        // TestData's model with 頭 made an IK bone (target and one link: センター).
        static string IkPmx(string dir)
        {
            // The Latin-1 encoding maps each byte to one char, so an index in the decoded string
            // equals the byte offset in the file. "head" is searched as UTF-16 bytes, the way the
            // names are stored.
            string path = TestData.Pmx(dir, "ik");
            var b = File.ReadAllBytes(path).ToList();
            var l1 = System.Text.Encoding.GetEncoding(28591);
            int i = l1.GetString(b.ToArray()).IndexOf(l1.GetString(System.Text.Encoding.Unicode.GetBytes("head"))) + 8 + 20;
            // Sets a flag bit at a fixed offset after the bone's name.
            b[i] |= 0x20;
            var ik = new MemoryStream();
            using (var w = new BinaryWriter(ik)) { w.Write(0); w.Write(10); w.Write(1f); w.Write(1); w.Write(0); w.Write((byte)0); }
            // The IK data built above is inserted 14 bytes after that flag byte, inside the bone's
            // record.
            b.InsertRange(i + 14, ik.ToArray());
            File.WriteAllBytes(path, b.ToArray());
            return path;
        }

        // TestData's model with a third bone 目 (child of センター); 頭 takes its move from 目, and 目 from センター.
        static string InheritChainPmx(string dir)
        {
            string path = TestData.Pmx(dir, "chain");
            var b = File.ReadAllBytes(path).ToList();
            var l1 = System.Text.Encoding.GetEncoding(28591);
            string s = l1.GetString(b.ToArray());
            int i = s.IndexOf(l1.GetString(System.Text.Encoding.Unicode.GetBytes("head"))) + 8 + 20;
            // Sets a flag bit in the byte after the one that IkPmx changes.
            b[i + 1] |= 0x02;
            var add = new MemoryStream();
            using (var w = new BinaryWriter(add))
            {
                // The data inserted after 頭's record starts with index 2 and weight 1, in the way
                // that 頭 takes its move from the new third bone 目.
                w.Write(2); w.Write(1f);
                byte[] name = System.Text.Encoding.Unicode.GetBytes("目"), eng = System.Text.Encoding.Unicode.GetBytes("eye");
                w.Write(name.Length); w.Write(name); w.Write(eng.Length); w.Write(eng);
                // The new bone's position, parent, flags and further values follow the bone layout
                // the fixture's model uses.
                w.Write(0f); w.Write(1.5f); w.Write(0f); w.Write(0); w.Write(0); w.Write((ushort)0x21A); w.Write(0f); w.Write(0.5f); w.Write(0f);
                // 目 in turn takes its move from bone 0, センター, with weight 1.
                w.Write(0); w.Write(1f);
            }
            b.InsertRange(i + 14, add.ToArray());
            // The centre name's offset was found before the insert, and since センター comes before 頭
            // in the file it is unchanged.
            b[s.IndexOf(l1.GetString(System.Text.Encoding.Unicode.GetBytes("センター"))) - 8] = 3;
            File.WriteAllBytes(path, b.ToArray());
            return path;
        }

        /// <summary>
        /// A text DirectX mesh with one triangle and one material.
        /// </summary>
        static string XFile(string dir)
        {
            string path = Path.Combine(dir, "box.x");
            File.WriteAllText(path, "xof 0302txt 0064\nMesh {\n 3;\n 0.0;0.0;0.0;,\n 1.0;0.0;0.0;,\n 0.0;1.0;0.0;;\n 1;\n 3;0,1,2;;\n" +
                " MeshMaterialList {\n  1;\n  1;\n  0;;\n  Material {\n   1.0;1.0;1.0;1.0;;\n   5.0;\n   0.0;0.0;0.0;;\n   0.0;0.0;0.0;;\n  }\n }\n}\n");
            return path;
        }

        /// <summary>
        /// One triangle with material "m", whose d of 0.5 is checked in J12.
        /// </summary>
        static string Obj(string dir)
        {
            File.WriteAllText(Path.Combine(dir, "tri.mtl"), "newmtl m\nKd 1 1 1\nd 0.5\n");
            File.WriteAllText(Path.Combine(dir, "tri.obj"), "usemtl m\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            return Path.Combine(dir, "tri.obj");
        }

        /// <summary>
        /// A Metasequoia text file with one object holding one triangle and one material.
        /// </summary>
        static string Mqo(string dir)
        {
            string path = Path.Combine(dir, "tri.mqo");
            File.WriteAllText(path, "Metasequoia Document\nFormat Text Ver 1.0\n\nMaterial 1 {\n\t\"mat\" col(1.000 1.000 1.000 1.000) dif(0.800) amb(0.600) emi(0.000) spc(0.000) power(5.00)\n}\n" +
                "Object \"obj1\" {\n\tvertex 3 {\n\t\t0.0 0.0 0.0\n\t\t10.0 0.0 0.0\n\t\t0.0 10.0 0.0\n\t}\n\tface 1 {\n\t\t3 V(0 1 2) M(0)\n\t}\n}\nEof\n");
            return path;
        }

        /// <summary>
        /// Opening a model makes it the active object, named after the file, and adds one
        /// thumbnail.
        /// </summary>
        [Fact]
        public void J11_OpenModelAddsCharacterAndListButton()
        {
            p.NewProject();
            var m = p.OpenModel(TestData.Pmx(TestData.NewFolder(), "miku"));
            Assert.IsType<Character>(m);
            p.Ui(() =>
            {
                Assert.Same(m, p.Controller.ActiveObject);
                Assert.Equal("miku", m.DisplayName);
                // The fixture's model has two bones.
                Assert.Equal(2, m.modelfile.Bones.Length);
                Assert.Single(F<FlowLayoutPanel>("modelFlowLayoutPanel").Controls);
            });
        }

        /// <summary>
        /// A model with two levels of move inheritance must still load, with its bones in file
        /// order.
        /// </summary>
        [Fact]
        public void J11_ModelWithAChainOfMoveInheritingBonesOpens()
        {
            p.NewProject();
            var c = p.OpenModel(InheritChainPmx(TestData.NewFolder())) as Character;
            Assert.NotNull(c);
            Assert.Equal(new[] { "センター", "頭", "目" }, p.Ui(() => c.modelfile.Bones.Select(x => x.Name).ToArray()));
        }

        /// <summary>
        /// Neither a cancelled info dialog nor an unreadable file may add a model.
        /// </summary>
        [Fact]
        public void J11_CancelledOrBrokenModelAddsNothing()
        {
            p.NewProject();
            string dir = TestData.NewFolder(), bad = Path.Combine(dir, "bad.pmx");
            // A six-byte file that cannot hold a complete model.
            File.WriteAllBytes(bad, new byte[] { 0x50, 0x4D, 0x58, 0x20, 0, 0 });
            ModelObject m = null, n = null;
            // Cancelling the info dialog makes OpenModelFile return null for a valid file.
            p.WithDialog(() => m = p.Controller.OpenModelFile(p.Window, TestData.Pmx(dir)), "ModelInfoDialog", f => f.DialogResult = DialogResult.Cancel);
            // The broken file brings up a message box and also returns null.
            p.WithDialog(() => n = p.Controller.OpenModelFile(p.Window, bad), "MessageBoxForm", Ok);
            Assert.Null(m);
            Assert.Null(n);
            p.Ui(() => Assert.DoesNotContain(p.Controller.ObjectList.Values, o => o is Character));
        }

        /// <summary>
        /// All three accessory formats load into three-vertex models with a thumbnail each.
        /// </summary>
        [Fact]
        public void J12_OpenXMqoAndObjAccessories()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            // The menu's OpenFileDialog leads to OpenAccessoryFile(parent, path).
            var x = p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, XFile(dir)));
            var q = p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, Mqo(dir)));
            var o = p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, Obj(dir)));
            p.Ui(() =>
            {
                Assert.Equal(new[] { 3, 3, 3 }, new[] { x, q, o }.Select(a => a.modelfile.VertexCount));
                Assert.Equal(3, F<FlowLayoutPanel>("accFlowLayoutPanel").Controls.Count);
                // The last opened accessory becomes the active object.
                Assert.Same(o, p.Controller.ActiveObject);
                // The MTL's d of its (last) material is the diffuse alpha.
                Assert.Equal(0.5f, o.modelfile.Materials[0].Diffuse.Alpha);
            });
        }

        /// <summary>
        /// Thumbnail clicks, tab changes and the mode tab each select the active object.
        /// </summary>
        [Fact]
        public void J13_ThumbnailClickAndTabSelectTheActiveObject()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var a = p.OpenModel(TestData.Pmx(dir, "a"));
            var b = p.OpenModel(TestData.Pmx(dir, "b"));
            p.Ui(() =>
            {
                Assert.Same(b, p.Controller.ActiveObject);
                ((Button)F<FlowLayoutPanel>("modelFlowLayoutPanel").Controls[0]).PerformClick();
                Assert.Same(a, p.Controller.ActiveObject);
                // With two models, TabChange moves from a on to b.
                p.Controller.TabChange();
                Assert.Same(b, p.Controller.ActiveObject);
            });
            // From an accessory back to the model by its mode tab (a click selects the tab page): its property page is enabled.
            p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, XFile(dir)));
            p.Ui(() => F<TabControl>("modeTabControl").SelectedTab = F<TabPage>("modelPageViewPage"));
            // The model page tab returns to the last active model, b, and enables its motion
            // property page.
            Assert.True(p.Ui(() => p.Controller.ActiveObject == b && F<Control>("motionPropPageView").Enabled));
        }

        /// <summary>
        /// Removal asks for confirmation. Cancel keeps the model, OK removes it from the list, the
        /// render list and the UI.
        /// </summary>
        [Fact]
        public void J14_RemoveActiveModelDropsItAndItsButton()
        {
            p.NewProject();
            var m = p.OpenModel(TestData.Pmx(TestData.NewFolder()));
            // Refused first, then confirmed; the frame loop removes it.
            p.WithDialog(() => F<DevExpress.XtraBars.BarButtonItem>("removeModelButtonElement").PerformClick(), "MessageBoxForm", f => f.DialogResult = DialogResult.Cancel);
            // Frames are waited before checking, since removal happens in the frame loop.
            p.WaitFrames(5);
            p.Ui(() => Assert.Same(m, p.Controller.ObjectList[m.ID]));
            p.WithDialog(() => F<DevExpress.XtraBars.BarButtonItem>("removeModelButtonElement").PerformClick(), "MessageBoxForm", Ok);
            p.WaitFrames(5);
            p.Ui(() =>
            {
                Assert.False(p.Controller.ObjectList.ContainsKey(m.ID));
                Assert.DoesNotContain(m, p.Controller.RenderPanel.modellist);
                Assert.Empty(F<FlowLayoutPanel>("modelFlowLayoutPanel").Controls);
                // The related-model drop-down goes back to a single item.
                Assert.Single(F<DevExpress.XtraEditors.ImageComboBoxEdit>("relatedModelDropDownList").Properties.Items);
            });
        }

        /// <summary>
        /// Renaming from the thumbnail's context menu changes the model's display name.
        /// </summary>
        [Fact]
        public void J15_RenameFromThumbnailMenu()
        {
            p.NewProject();
            var m = p.OpenModel(TestData.Pmx(TestData.NewFolder()));
            var btn = p.Ui(() => (Button)F<FlowLayoutPanel>("modelFlowLayoutPanel").Controls[0]);
            // The right click opens the menu, and its second item opens the rename dialog.
            p.WithDialog(() => { RightClick(btn); btn.ContextMenuStrip.Items[1].PerformClick(); },
                "RenameNormalDialog", f => { Assert.Equal("model", ((RenameNormalDialog)f).Name); ((RenameNormalDialog)f).Name = "renamed"; Find<Button>(f, "okButton").PerformClick(); });
            p.Ui(() => Assert.Equal("renamed", m.DisplayName));
        }

        /// <summary>
        /// The info dialog's labels show 2 bones, 3 vertices and the name "model".
        /// </summary>
        [Fact]
        public void J16_InformationDialogShowsModelCounts()
        {
            p.NewProject();
            p.OpenModel(TestData.Pmx(TestData.NewFolder()));
            string bones = null, verts = null, name = null;
            p.WithDialog(() => F<Button>("modelInfoButton").PerformClick(), "ItemInformationDialog", f =>
            {
                bones = Find<Label>(f, "boneCountValueLabel").Text; verts = Find<Label>(f, "vertexCountValueLabel").Text;
                name = Find<Label>(f, "modelNameValueLabel").Text; Ok(f);
            });
            Assert.Equal(new[] { "2", "3", "model" }, new[] { bones, verts, name });
        }

        /// <summary>
        /// Display, IK and scale changes from the panel go into the current Propdata at once. They
        /// only reach the registered entry 0 when the register button is clicked.
        /// </summary>
        [Fact]
        public void J17_DisplayAndIkSwitchesAreTemporaryUntilRegistered()
        {
            p.NewProject();
            var c = (Character)p.OpenModel(IkPmx(TestData.NewFolder()));
            p.Ui(() =>
            {
                F<DevExpress.XtraEditors.CheckEdit>("modelVisibleCheckBox").Checked = false;
                // The IK model has exactly one IK bone, so Single finds its one checkbox.
                F<List<DevExpress.XtraEditors.CheckEdit>>("ikcheckboxlist").Single().Checked = false;
                Assert.False(c.propSequence.Propdata.ikEnableList[0]);
                F<DevExpress.XtraEditors.SpinEdit>("modelScaleSpinEditor").Value = 2;
                Assert.False(c.propSequence.Propdata.visible);
                Assert.Equal(2f, c.propSequence.Propdata.scale);
                // Before registering, the stored entry still holds the old visibility.
                Assert.True(c.propSequence.propdatalist[0].visible);
                F<Button>("charPropRegistButton").PerformClick();
                Assert.False(c.propSequence.propdatalist[0].visible);
                Assert.Equal(2f, c.propSequence.propdatalist[0].scale);
                Assert.False(c.propSequence.propdatalist[0].ikEnableList[0]);
            });
        }

        /// <summary>
        /// The outside parent dialog links model b to a bone of model a.
        /// </summary>
        [Fact]
        public void J18_OutsideParentLinksModelToAnotherModelsBone()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var a = p.OpenModel(TestData.Pmx(dir, "a"));
            var b = (Character)p.OpenModel(TestData.Pmx(dir, "b"));
            p.WithDialog(() => F<Button>("modelRelatedButton").PerformClick(), "EditModelRelatedDialog", f =>
            {
                // The first row of the dialog's control list holds that row's drop-downs.
                var row = Field<System.Array>(f, "relatedCtrlList").GetValue(0);
                // Index 1 in the model list picks model a, as the assertion on RelatedModelID
                // below checks.
                Field<DevExpress.XtraEditors.ImageComboBoxEdit>(row, "relatedModelDropDownList").SelectedIndex = 1;
                Field<DevExpress.XtraEditors.ComboBoxEdit>(row, "relatedBoneDropDownList").SelectedIndex = 1;
                Find<Button>(f, "okButton").PerformClick();
            });
            p.Ui(() =>
            {
                Assert.Equal(a.ID, b.propSequence.Propdata.relatedList[0].RelatedModelID);
                Assert.Equal(1, b.propSequence.Propdata.relatedList[0].RelatedBoneID);
            });
        }

        /// <summary>
        /// The accessory panel's spin editors set the first motion value's position and the
        /// property scale.
        /// </summary>
        [Fact]
        public void J19_AccessoryPositionAndScaleFromThePanel()
        {
            p.NewProject();
            var acc = p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, XFile(TestData.NewFolder())));
            p.Ui(() =>
            {
                F<DevExpress.XtraEditors.SpinEdit>("accPosXSpinEditor").Value = 2;
                F<DevExpress.XtraEditors.SpinEdit>("accScaleSpinEditor").Value = 3;
                Assert.Equal(2f, ((MotionSequence)acc.CurrentSequence).motionvalues[0].Move.X);
                Assert.Equal(3f, acc.propSequence.Propdata.scale);
                // The scale track bar shows the scale times 100, so 3 reads as 300.
                Assert.Equal(300, F<DevExpress.XtraEditors.TrackBarControl>("accPropScaleTrackBar").Value);
            });
        }

        /// <summary>
        /// Both order dialogs move the first object down, and a post effect must stay in the
        /// post-effect list.
        /// </summary>
        [Fact]
        public void J20_RenderingAndExParentOrderDialogsReorder()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var a = p.OpenModel(TestData.Pmx(dir, "a"));
            var b = p.OpenModel(TestData.Pmx(dir, "b"));
            var x = p.Ui(() => p.Controller.OpenAccessoryFile(p.Window, XFile(dir)));
            // A post effect stays in the post-effect list when the external parent order changes.
            File.WriteAllText(Path.Combine(dir, "post.fx"), "float Script : STANDARDSGLOBAL < string ScriptOutput = \"color\"; string ScriptClass = \"scene\"; string ScriptOrder = \"postprocess\"; > = 0.8;\n"
                + "technique MainTec < string Script = \"\"; > { pass P0 { } }\n");
            var post = p.Ui(() => p.Controller.OpenEffectFile(p.Window, Path.Combine(dir, "post.fx")));
            Assert.Equal(new[] { post }, p.Ui(() => p.Controller.RenderPanel.postEffectList.ToArray()));
            // Clicks the first button labelled "Down", then accepts the dialog.
            void MoveFirstDown(Form f) { f.Controls.OfType<Button>().First(c => c.Text == "Down").PerformClick(); Ok(f); }
            p.WithDialog(() => F<DevExpress.XtraBars.BarButtonItem>("renderingOrderButtonElement").PerformClick(), "RenderingOrderDialog", MoveFirstDown);
            p.WithDialog(() => F<DevExpress.XtraBars.BarButtonItem>("exParentButtonElement").PerformClick(), "ExParentOrderDialog", MoveFirstDown);
            p.Ui(() =>
            {
                var r = p.Controller.RenderPanel.modellist.Where(o => o is Character || o is Accessory).ToList();
                // Moving the first object down turns a, b, x into b, a, x.
                Assert.Equal(new ModelObject[] { b, a, x }, r);
                Assert.Equal(new ModelObject[] { b, a, x }, p.Controller.RenderPanel.exmodellist.Where(o => o is Character || o is Accessory));
                Assert.Equal(new[] { post }, p.Controller.RenderPanel.postEffectList);
            });
        }

        /// <summary>
        /// The sequence settings dialog edits display frames and moves an unassigned bone into one
        /// of them.
        /// </summary>
        [Fact]
        public void J21_SequenceSettingsEditDisplayFrames()
        {
            p.NewProject();
            var c = (Character)p.OpenModel(TestData.Pmx(TestData.NewFolder()));
            var win = F<DevExpress.XtraBars.Docking.DockPanel>("sequenceToolWindow");
            // The dialog is opened by the first custom header button of the sequence dock panel.
            p.WithDialog(() => win.PerformButtonClick(win.CustomHeaderButtons[0]), "SequenceSettingDialog", f =>
            {
                Find<ListView>(f, "displayFrameListView").Items[1].Selected = true;
                // Moving the second frame up is tried, yet Root is still first afterwards.
                Find<Button>(f, "dfUpButton").PerformClick();
                Find<ListView>(f, "displayFrameListView").Items[0].Selected = true;
                Find<ListView>(f, "unassignedListView").Items[0].Selected = true;
                // The first unassigned item goes into the display frame selected in the list,
                // which is Root at index 0.
                Find<Button>(f, "moveToItemListButton").PerformClick();
                Find<Button>(f, "okButton").PerformClick();
            });
            // Root stays first; the unassigned bone 頭 (1) is appended to it after センター (0).
            p.Ui(() =>
            {
                Assert.Equal(new[] { "Root", "表情" }, c.modelfile.DisplayFrames.Select(d => d.Name));
                Assert.Equal(new[] { 0, 1 }, c.modelfile.DisplayFrames[0].Items.Select(i => i.Index));
            });
        }
    }
}
