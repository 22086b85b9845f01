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
            void Press(string b) => p.Ui(() => typeof(SystemController).GetMethod(b + "_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(C, new object[] { null, System.EventArgs.Empty }));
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
            p.WithDialog(() => Click("adjustAngleButtonElement"), "MultiplyPositionAngleDialog", f =>
            {
                C.FocusedPanel = FocusPanelType.Sequence;
                ((MultiplyPositionAngleDialog)f).morphSpinEditor.Value = 0.5m;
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
            typeof(SystemController).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(C, new object[] { null, System.EventArgs.Empty });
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
    }
}
