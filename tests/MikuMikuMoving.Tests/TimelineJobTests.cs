using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class TimelineJobTests
    {
        readonly ProgramFixture p;
        public TimelineJobTests(ProgramFixture p) { this.p = p; }

        void Click(string item) => Field<BarItem>(p.Window, item).PerformClick();
        SystemController C => p.Controller;

        // File > Open model (its file dialog skipped: the path goes to what its OK calls), then the VMD imported at frame 0.
        Character Load(string dir)
        {
            p.NewProject();
            string pmx = TestData.Pmx(dir);
            p.OpenModel(pmx);
            p.Ui(() => C.ImportVmdFile(TestData.Vmd(dir), null));
            return p.Ui(() => (Character)C.ActiveObject);
        }
        Character Load() => Load(TestData.NewFolder());

        // The test model shows only センター and the morph あ as tracks (頭 is in no display frame), so the key checks read あ.
        static long[] Keys(Character c) => ((MotionSequence)c.CurrentSequence).morphdata[0].Select(k => k.FrameNumber).ToArray();

        [Fact]
        public void J34_ScaleTimelineStretchesTheActiveMotion()
        {
            var c = Load();
            p.WithDialog(() => Click("multiplyTimelineButtonElement"), "MultiplyTimelineDialog", f =>
            {
                C.FocusedPanel = FocusPanelType.Sequence; // as the mouse over the timeline sets it
                ((MultiplyTimelineDialog)f).timelineSpinEditor.Value = 2;
                f.DialogResult = DialogResult.OK;
            });
            Assert.Equal(new long[] { 0, 10 }, p.Ui(() => Keys(c)));
        }

        // Delete Column at frame 0 on an effect whose property keys sit at 0 and 1: the key at 1 takes frame 0's place.
        [Fact]
        public void J34_DeleteColumnAtFrame0MovesThePropertyKeyAtFrame1To0()
        {
            p.NewProject();
            string fx = System.IO.Path.Combine(TestData.NewFolder(), "param.fx");
            System.IO.File.WriteAllText(fx, "float Power = 1.0;\ntechnique MainTec { pass P0 { } }\n");
            EffectObject eff = p.Ui(() => C.OpenEffectFile(p.Window, fx));
            p.Ui(() =>
            {
                C.SelectModelObject(eff.ID);
                C.markerPanel.MarkerPosition = 1;
                var d = (EffectPropertyData)eff.propSequence.Propdata.Clone();
                d.parameters[0].SetValue(2.5f);
                C.SetActiveProperty(d);
                C.RegistFrame();
                C.markerPanel.MarkerPosition = 0;
            });
            p.Ui(() => Click("removeColumnButtonElement"));
            Assert.Equal("0:2.5", p.Ui(() => string.Join(" ", eff.propSequence.propdatalist.Select(k => k.frameNumber + ":" + k.parameters[0].GetValue()))));
        }

        [Fact]
        public void J43_UndoAndRedoAnEdit()
        {
            var c = Load();
            p.Ui(() => { C.FocusedPanel = FocusPanelType.Sequence; C.MultiplyActiveTimeline(0, 10, 3); });
            Assert.Equal(new long[] { 0, 15 }, p.Ui(() => Keys(c)));
            p.Ui(() => Click("undoBarButtonItem"));
            Assert.Equal(new long[] { 0, 5 }, p.Ui(() => Keys(c)));
            p.Ui(() => Click("redoBarButtonItem"));
            Assert.Equal(new long[] { 0, 15 }, p.Ui(() => Keys(c)));
        }

        // Remove column at the marker (frame 0) with a key at frame 1, then undo: the keys are back as they were.
        [Fact]
        public void J43_UndoAfterRemovingColumnZeroBringsTheBoneKeysBack()
        {
            string dir = TestData.NewFolder();
            p.NewProject();
            var c = (Character)p.OpenModel(TestData.Pmx(dir));
            p.Ui(() => C.ImportVmdFile(NoisyVmd(dir, 4), null));
            long[] Frames() => p.Ui(() => ((MotionSequence)c.CurrentSequence).motiondata[0][0].Select(k => k.FrameNumber).ToArray());
            Assert.Equal(new long[] { 0, 1, 2, 3 }, Frames());
            p.Ui(() => { C.markerPanel.MarkerPosition = 0; Click("removeColumnButtonElement"); });
            Assert.Equal(new long[] { 0, 1, 2 }, Frames());
            p.Ui(() => Click("undoBarButtonItem"));
            Assert.Equal(new long[] { 0, 1, 2, 3 }, Frames());
        }

        // The same with light keys and with camera keys registered at 0, 1 and 2.
        [Fact]
        public void J43_UndoAfterRemovingColumnZeroBringsTheLightAndCameraKeysBack()
        {
            void Check(System.Func<ModelObject> obj, System.Func<long[]> frames)
            {
                p.NewProject();
                p.Ui(() =>
                {
                    C.SelectModelObject(obj());
                    // its row picked, as a click on it does (keys are registered on the picked rows)
                    obj().CurrentSequence.SetBoneSelect(0, 0, true);
                    foreach (long f in new long[] { 0, 1, 2 }) { C.markerPanel.MarkerPosition = f; C.RegistFrame(); }
                });
                Assert.Equal(new long[] { 0, 1, 2 }, frames());
                p.Ui(() => { C.markerPanel.MarkerPosition = 0; Click("removeColumnButtonElement"); });
                Assert.Equal(new long[] { 0, 1 }, frames());
                p.Ui(() => Click("undoBarButtonItem"));
                Assert.Equal(new long[] { 0, 1, 2 }, frames());
            }
            Check(() => C.LightObject, () => p.Ui(() => ((LightSequence)C.LightObject.CurrentSequence).motiondata[0][0].Select(k => k.FrameNumber).ToArray()));
            Check(() => C.CameraObject, () => p.Ui(() => ((CameraSequence)C.CameraObject.CurrentSequence).motiondata[0][0].Select(k => k.FrameNumber).ToArray()));
        }

        [Fact]
        public void J41_BookmarksPutJumpAndRemoveAll()
        {
            p.NewProject();
            var m = p.Ui(() => C.markerPanel);
            p.Ui(() =>
            {
                m.bookmarks.Clear();
                foreach (long f in new long[] { 5, 15, 8 }) { m.MarkerPosition = f; Click("bookmarkBarButton"); }
                Click("bookmarkBarButton"); // a second put at 8 takes the mark away
                m.MarkerPosition = 0;
                Click("bookmarkNextBarButton");
            });
            Assert.Equal(new long[] { 5, 15 }, p.Ui(() => m.bookmarks.Select(b => b.position).ToArray()));
            Assert.Equal(5, p.Ui(() => m.MarkerPosition));
            p.Ui(() => { Click("bookmarkNextBarButton"); Click("bookmarkNextBarButton"); });
            Assert.Equal(15, p.Ui(() => m.MarkerPosition));
            p.Ui(() => Click("bookmarkBackBarButton"));
            Assert.Equal(5, p.Ui(() => m.MarkerPosition));
            p.WithDialog(() => Click("removeAllBookmarkCommandBarButton"), "MessageBoxForm", f => f.DialogResult = DialogResult.OK);
            Assert.Empty(p.Ui(() => m.bookmarks));
        }

        [Fact]
        public void J42_FrameAndKeyFrameButtonsMoveTheMarkerAndTheSliderZooms()
        {
            Load();
            var m = p.Ui(() => C.markerPanel);
            // The buttons' Click handlers (Button.PerformClick needs an enabled window; see the report on windows left disabled).
            void Press(string b) => p.Ui(() => Call(C, b + "_Click", null, System.EventArgs.Empty));
            p.Ui(() => { C.ActiveSequencePanel.SelectBoneTrack(FrameItemType.Morph, 0, 0); m.MarkerPosition = 0; }); // the track of あ, as picking the morph does
            Press("nextFrameButton");
            Assert.Equal(1, p.Ui(() => m.MarkerPosition));
            Press("nextKeyFrameButton");
            Assert.Equal(5, p.Ui(() => m.MarkerPosition));
            Press("nextFrameButton"); Press("backKeyFrameButton"); Press("backFrameButton");
            Assert.Equal(4, p.Ui(() => m.MarkerPosition));
            p.Ui(() => Field<DevExpress.XtraEditors.ZoomTrackBarControl>(p.Window, "zoomTimeLineSlideBar").Value = 20);
            Assert.Equal(2f, p.Ui(() => SequenceControl.KeyFrameSize.Width));
        }

        // Answers the next modal form of that type, from outside the UI thread, while a handler waits in ShowDialog.
        void AnswerLater(string type, System.Action<Form> answer) => ThreadPool.QueueUserWorkItem(_ =>
        {
            for (int i = 0; i < 500; i++)
            {
                Form f = p.Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.GetType().Name == type));
                if (f != null) { p.Ui(() => answer(f)); return; }
                Thread.Sleep(20);
            }
        });

        static void CheckAll(DevExpress.XtraTreeList.Nodes.TreeListNodes nodes)
        {
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in nodes) { n.Checked = true; CheckAll(n.Nodes); }
        }

        // The export dialogs: every track checked, the path typed (its file dialog skipped), OK; the "saved" box answered.
        void Export(string item, string dialog, string path, System.Action<Form> set = null)
        {
            p.WithDialog(() => Click(item), dialog, f =>
            {
                set?.Invoke(f);
                CheckAll(Field<DevExpress.XtraTreeList.TreeList>(f, "boneListTreeView").Nodes);
                Field<Control>(f, "outputFileTextBox").Text = path;
                AnswerLater("MessageBoxForm", m => m.DialogResult = DialogResult.OK);
                f.BeginInvoke(new System.Action(() => Field<Button>(f, "okButton").PerformClick()));
            });
            Assert.True(p.Ui(() => p.Window.Enabled)); // the dialog's end enabled the main window again
        }

        [Fact]
        public void J35_CenterBiasMovesTheModelAndMultiplyScalesSelectedKeys()
        {
            var c = Load();
            p.WithDialog(() => Click("centerBiasButtonElement"), "CenterBiasDialog", f =>
            {
                ((CenterBiasDialog)f).yPosSpinEditor.Value = 3;
                Field<Button>(f, "okButton").PerformClick();
            });
            Assert.Equal(3f, p.Ui(() => c.Position.Y));
            p.Ui(() => C.ActiveSequencePanel.SelectAllKeyFrames());
            // First OK as it opens (every factor starts at 1: the keys stay), then with the morph factor typed.
            foreach (decimal? morph in new decimal?[] { null, 0.5m })
                p.WithDialog(() => Click("adjustAngleButtonElement"), "MultiplyPositionAngleDialog", f =>
                {
                    C.FocusedPanel = FocusPanelType.Sequence;
                    if (morph != null) ((MultiplyPositionAngleDialog)f).morphSpinEditor.Value = morph.Value;
                    Field<Button>(f, "okButton").PerformClick();
                });
            Assert.Equal(0.5f, p.Ui(() => ((MotionSequence)c.CurrentSequence).morphdata[0].Single(k => k.FrameNumber == 5).weight));
        }

        [Fact]
        public void J44_ExportMotionToVmdAndReadItBack()
        {
            string dir = TestData.NewFolder(), path = System.IO.Path.Combine(dir, "out.vmd");
            Load(dir);
            Export("exportVmdButtonElement", "ExportMotionDialog", path, f => Field<DevExpress.XtraEditors.RadioGroup>(f, "motionFileTypeRadioGroup").SelectedIndex = 1);
            VmdData back = VmdFile.OpenVmdFile(path);
            Assert.Equal(new long[] { 0, 5 }, back.MorphData["あ"].Select(k => k.FrameNumber).ToArray());
            Assert.Equal(1f, back.MorphData["あ"][1].weight);
        }

        [Fact]
        public void J44_ExportMotionFromALaterStartFrameReadsBack()
        {
            string dir = TestData.NewFolder(), path = System.IO.Path.Combine(dir, "out.vmd");
            Load(dir);
            Export("exportVmdButtonElement", "ExportMotionDialog", path, f =>
            {
                Field<DevExpress.XtraEditors.RadioGroup>(f, "motionFileTypeRadioGroup").SelectedIndex = 1;
                Field<DevExpress.XtraEditors.RadioGroup>(f, "keyframeRangeRadioGroup").SelectedIndex = 1;
                Field<DevExpress.XtraEditors.SpinEdit>(f, "startSpinEditor").Value = 3;
            });
            VmdData back = VmdFile.OpenVmdFile(path);
            Assert.NotNull(back);
            Assert.Equal(new long[] { 2 }, back.MorphData["あ"].Select(k => k.FrameNumber).ToArray());
        }

        // The range typed from a later start, at a key frame rate (as the settings or the project file set it): keys count from the start.
        [Fact]
        public void J44_ExportMotionFromALaterStartOrAtAnotherFrameRateKeepsTheKeyFrames()
        {
            VmdData Out(float fps, bool bake, int start, bool hideAt10 = false)
            {
                string dir = TestData.NewFolder(), path = System.IO.Path.Combine(dir, "out.vmd");
                Load(dir);
                if (hideAt10) p.Ui(() =>
                {
                    C.markerPanel.MarkerPosition = 10;
                    Field<DevExpress.XtraEditors.CheckEdit>(p.Window, "modelVisibleCheckBox").Checked = false;
                    Field<Button>(p.Window, "charPropRegistButton").PerformClick();
                });
                p.Ui(() => SystemController.FPS = fps);
                try
                {
                    Export("exportVmdButtonElement", "ExportMotionDialog", path, f =>
                    {
                        Field<DevExpress.XtraEditors.RadioGroup>(f, "motionFileTypeRadioGroup").SelectedIndex = 1;
                        Field<DevExpress.XtraEditors.CheckEdit>(f, "integrateCheckBox").Checked = bake;
                        Field<DevExpress.XtraEditors.RadioGroup>(f, "keyframeRangeRadioGroup").SelectedIndex = 1;
                        Field<DevExpress.XtraEditors.SpinEdit>(f, "startSpinEditor").Value = start;
                        Field<DevExpress.XtraEditors.SpinEdit>(f, "endSpinEditor").Value = 10;
                    });
                }
                finally { p.Ui(() => SystemController.FPS = 30); }
                return VmdFile.OpenVmdFile(path);
            }
            // Baked 3..10: a key of センター on each frame, written as 0..7.
            Assert.Equal(Enumerable.Range(0, 8).Select(i => (long)i), Out(30, true, 3).MotionData["センター"].Select(k => k.FrameNumber).ToArray());
            // At 15 from 4: the key of あ at 5 is frame 10 of 30, written as 10 - 8.
            Assert.Equal(new long[] { 2 }, Out(15, false, 4).MorphData["あ"].Select(k => k.FrameNumber).ToArray());
            // At 60: the display key registered at 10 is frame 5 of 30.
            Assert.Equal(new uint[] { 0, 5 }, Out(60, false, 0, true).PropertyData.Select(k => k.frameNumber).ToArray());
        }

        [Fact]
        public void J45_ExportThePoseToVpdAndReadItBack()
        {
            string dir = TestData.NewFolder(), path = System.IO.Path.Combine(dir, "pose.vpd");
            Load(dir);
            p.Ui(() => C.markerPanel.MarkerPosition = 5);
            Export("exportPoseButtonElement", "ExportPoseDialog", path);
            PoseFileData back = VpdFile.OpenVpdFile(path);
            Assert.Equal(1f, back.morphData["あ"].weight);
            Assert.Contains("センター", back.poseData.Keys);
        }

        // The bone track's context menu items: ContextMenuTrack is set as the right click does, then the item's handler runs.
        void Menu(BoneSequenceTrack track, string handler)
        {
            typeof(SystemController).GetField("ContextMenuTrack", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(C, track);
            Call(C, handler, null, System.EventArgs.Empty);
        }

        [Fact]
        public void J37_AddAndRemoveABoneLayer()
        {
            var c = Load();
            BoneSequenceTrack Track(int stage) => C.ActiveSequencePanel.SequenceControls.OfType<BoneSequenceTrack>().FirstOrDefault(t => t.BoneIndex == 0 && t.StageID == stage);
            p.Ui(() => Menu(Track(0), "AddBoneMostionStage"));
            Assert.Equal(2, p.Ui(() => c.CurrentSequence.StageCount[0]));
            Assert.NotNull(p.Ui(() => Track(1)));
            p.WithDialog(() => Menu(Track(1), "RemoveBoneMostionStage"), "MessageBoxForm", f => f.DialogResult = DialogResult.OK);
            Assert.Equal(1, p.Ui(() => c.CurrentSequence.StageCount[0]));
            Assert.Null(p.Ui(() => Track(1)));
        }

        // A VMD with a key of センター on each of n frames: a turn about Y of 0.3 rad with ±0.1 rad of alternating noise.
        static string NoisyVmd(string dir, int n)
        {
            string path = System.IO.Path.Combine(dir, "noisy.vmd");
            var sjis = System.Text.Encoding.GetEncoding(932);
            using (var w = new System.IO.BinaryWriter(System.IO.File.Create(path)))
            {
                void Fixed(string s, int len) { var b = new byte[len]; var t = sjis.GetBytes(s); System.Array.Copy(t, b, t.Length); w.Write(b); }
                Fixed("Vocaloid Motion Data 0002", 30); Fixed("model", 20); w.Write(n);
                for (int i = 0; i < n; i++)
                {
                    double a = 0.3 + (i % 2 == 0 ? 0.1 : -0.1);
                    Fixed("センター", 15); w.Write(i); w.Write(0f); w.Write(0f); w.Write(0f);
                    w.Write(0f); w.Write((float)System.Math.Sin(a / 2)); w.Write(0f); w.Write((float)System.Math.Cos(a / 2));
                    for (int j = 0; j < 64; j++) w.Write((byte)((j % 16) < 8 ? 20 : 107));
                }
                for (int j = 0; j < 5; j++) w.Write(0);
            }
            return path;
        }

        [Fact]
        public void J38_SmoothFiltersTheBoneTrackAndUndoBringsTheKeysBack()
        {
            string dir = TestData.NewFolder();
            p.NewProject();
            var c = (Character)p.OpenModel(TestData.Pmx(dir));
            p.Ui(() => C.ImportVmdFile(NoisyVmd(dir, 64), null));
            var keys = p.Ui(() => ((MotionSequence)c.CurrentSequence).motiondata[0][0]);
            // The turn about Y of each key, and how much it changes from one key to the next.
            double[] Yaw() => p.Ui(() => keys.Select(k => 2 * System.Math.Atan2(k.quaternion.Y, k.quaternion.W)).ToArray());
            double Jitter() { var a = Yaw(); return Enumerable.Range(1, a.Length - 1).Sum(i => System.Math.Abs(a[i] - a[i - 1])); }
            double before = Jitter();
            Assert.Equal(64, p.Ui(() => keys.Count));
            var track = p.Ui(() => C.ActiveSequencePanel.SequenceControls.OfType<BoneSequenceTrack>().First(t => t.BoneIndex == 0 && t.StageID == 0));
            p.WithDialog(() => Menu(track, "SmoothMotion"), "SmoothMotionForm", f =>
            {
                Field<DevExpress.XtraEditors.CheckEdit>(f, "filterCheckBox").Checked = true; // with FFT, the filter the dialog opens with
                Field<DevExpress.XtraEditors.SpinEdit>(f, "fftPowerSpinEditor").Value = 50;
                Field<DevExpress.XtraEditors.CheckEdit>(f, "movingAvgCheckBox").Checked = true;
                Field<DevExpress.XtraEditors.SpinEdit>(f, "smoothingSpinEditor").Value = 2;
                Field<DevExpress.XtraEditors.SimpleButton>(f, "okButton").PerformClick();
            });
            keys = p.Ui(() => ((MotionSequence)c.CurrentSequence).motiondata[0][0]);
            Assert.Equal(Enumerable.Range(0, 64).Select(i => (long)i), p.Ui(() => keys.Select(k => k.FrameNumber).ToArray()));
            Assert.True(Jitter() < before / 10, "smoothed " + Jitter() + " of " + before);
            // The turn stays about Y, near the 0.3 rad the noise is centred on.
            Assert.All(p.Ui(() => keys.Select(k => System.Math.Abs(k.quaternion.X) + System.Math.Abs(k.quaternion.Z)).ToArray()), v => Assert.True(v < 1e-3, "off-axis " + v));
            Assert.InRange(Yaw()[32], 0.28, 0.32);
            p.Ui(() => Click("undoBarButtonItem"));
            keys = p.Ui(() => ((MotionSequence)c.CurrentSequence).motiondata[0][0]);
            Assert.Equal(before, Jitter(), 3);
        }

        [Fact]
        public void J39_ImportAMotionAsAClipAndTheMixerPlaysItAtItsStart()
        {
            string dir = TestData.NewFolder(), vmd = TestData.Vmd(dir);
            p.NewProject();
            var c = (Character)p.OpenModel(TestData.Pmx(dir));
            var top = (MotionSequence)c.sequence;
            p.Ui(() => C.markerPanel.MarkerPosition = 20);
            // The button's file dialog (Mono's form) answered with the VMD and Open.
            p.FileDialog(() => Call(p.Window, "importMotionAsClipButton_Click", null, System.EventArgs.Empty), vmd);
            var clip = p.Ui(() => top.motionClips.Single());
            Assert.Equal(new[] { clip }, p.Ui(() => top.SequencePanel.MotionClipTrack.motionClipList.Select(m => m.Sequence).ToArray()));
            Assert.Equal(20f, clip.StartClipFrame);
            Assert.Equal(10f, clip.ClipFrameLength); // the motion's last key
            // The mixed pose at the marker: the clip's あ (0 at its frame 0, 1 at 5) plays from frame 20 to 30 only.
            float Mouth(long f) => p.Ui(() => { C.markerPanel.MarkerPosition = f; C.UpdateMarker(); return top.morphvalues[0]; });
            Assert.Equal(0f, Mouth(10));
            Assert.Equal(0.4f, Mouth(22), 3);
            Assert.Equal(1f, Mouth(25), 3);
            Assert.Equal(0f, Mouth(31));
        }

        [Fact]
        public void J39_BlendLinkDialogChangesTheCurveOnlyOnOk()
        {
            string dir = TestData.NewFolder();
            p.NewProject();
            var c = (Character)p.OpenModel(TestData.Pmx(dir));
            // Two clips (the Add clip button at frames 0 and 20), linked as dragging one's blend arrow onto the other does.
            p.Ui(() => { C.markerPanel.MarkerPosition = 0; C.AddMotionClip(); C.markerPanel.MarkerPosition = 20; C.AddMotionClip(); });
            var track = p.Ui(() => ((MotionSequence)c.sequence).SequencePanel.MotionClipTrack);
            p.Ui(() => track.AddMotionLink(new MotionBlendLinkItem(track.motionClipList[0], track.motionClipList[1])));
            // A click on the link's mark opens the dialog; there the mouse rests on the second handle and its height is typed.
            void Edit(string button) => p.WithDialog(() =>
            {
                typeof(MotionClipSequenceTrack).GetField("operation", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(track, MouseOperationType.MotionBlendLink);
                typeof(MotionClipSequenceTrack).GetField("MouseTargetIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(track, 0);
                track.OnSequenceMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), false, false);
            }, "MotionBlendDialog", f =>
            {
                var curve = Field<Control>(f, "motionBlendCurve");
                var at = Field<System.Drawing.PointF[]>(curve, "drawpointlist")[1];
                typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(curve, new object[] { new MouseEventArgs(MouseButtons.None, 0, (int)at.X, (int)at.Y, 0) });
                Field<DevExpress.XtraEditors.SpinEdit>(f, "yPosSpinEditor").Value = 0.9m;
                Field<DevExpress.XtraEditors.SimpleButton>(f, button).PerformClick();
            });
            Edit("cancelButton");
            Assert.Equal(0.2f, p.Ui(() => track.motionBlendList.Single().Link.pointlist[1].Y));
            Edit("okButton");
            Assert.Equal(0.9f, p.Ui(() => track.motionBlendList.Single().Link.pointlist[1].Y), 3);
            Edit("removeButton");
            Assert.Empty(p.Ui(() => track.motionBlendList));
            Assert.Empty(p.Ui(() => ((MotionSequence)c.sequence).motionBlendList));
        }

        [Fact]
        public void J38_SmoothFromTheMorphMenuTargetsTheMorphAfterABoneMenuWasDismissed()
        {
            var c = Load();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var at = new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0);
            // Right clicks on the センター row (its menu dismissed) and then on the あ row.
            p.Ui(() =>
            {
                var bone = C.ActiveSequencePanel.SequenceControls.OfType<BoneSequenceTrack>().First(t => t.BoneIndex == 0);
                var morph = C.ActiveSequencePanel.SequenceControls.OfType<SequenceFolder>().SelectMany(d => d.Tracks).OfType<MorphSequenceTrack>().First();
                typeof(SystemController).GetMethod("track_ShowContextMenu", flags, null, new[] { typeof(BoneSequenceTrack), typeof(MouseEventArgs) }, null).Invoke(C, new object[] { bone, at });
                CloseMenus();
                Call(C, "MorphTrack_ShowContextMenu", morph, at);
                CloseMenus();
            });
            string target = null;
            p.WithDialog(() => Call(C, "SmoothMotion", null, System.EventArgs.Empty), "SmoothMotionForm", f =>
            {
                target = Field<Control>(f, "targetTextEdit").Text;
                Field<DevExpress.XtraEditors.SimpleButton>(f, "cancelButton").PerformClick();
            });
            Assert.Equal(p.Ui(() => c.modelfile.Morphs[0].DisplayName), target); // あ, not センター
        }

        // Closes the open context menus (Mono keeps every tool strip in ToolStripManager's list).
        static void CloseMenus()
        {
            var all = (System.Collections.Generic.List<System.WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (var m in all.Select(w => w.Target).OfType<ContextMenuStrip>().Where(m => m.Visible).ToList()) m.Close();
        }
    }
}
