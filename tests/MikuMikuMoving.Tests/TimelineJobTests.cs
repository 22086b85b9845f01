using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class TimelineJobTests
    {
        readonly ProgramFixture p;
        public TimelineJobTests(ProgramFixture p) { this.p = p; }

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
        void Click(string item) => Field<BarItem>(p.Window, item).PerformClick();
        SystemController C => p.Controller;

        // File > Open model (its file dialog skipped: the path goes to what its OK calls), then the VMD imported at frame 0.
        Character Load(string dir, bool motion = true)
        {
            p.NewProject();
            string pmx = TestData.Pmx(dir);
            p.WithDialog(() => C.OpenModelFile(p.Window, pmx), "ModelInfoDialog", f => f.DialogResult = DialogResult.OK);
            if (motion) p.Ui(() => C.ImportVmdFile(TestData.Vmd(dir), null));
            return p.Ui(() => (Character)C.ActiveObject);
        }
        Character Load(bool motion = true) => Load(TestData.NewFolder(), motion);

        static long[] Keys(Character c, int bone = 1) => ((MotionSequence)c.CurrentSequence).motiondata[bone][0].Select(k => k.FrameNumber).ToArray();

        [Fact]
        public void J34_ScaleTimelineStretchesTheActiveMotion()
        {
            var c = Load();
            p.Ui(() => C.FocusedPanel = FocusPanelType.Sequence);
            p.WithDialog(() => Click("multiplyTimelineButtonElement"), "MultiplyTimelineDialog", f =>
            {
                ((MultiplyTimelineDialog)f).timelineSpinEditor.Value = 2;
                f.DialogResult = DialogResult.OK;
            });
            Assert.Equal(new long[] { 0, 20 }, p.Ui(() => Keys(c)));
        }

        [Fact]
        public void J43_UndoAndRedoAnEdit()
        {
            var c = Load();
            p.Ui(() => { C.FocusedPanel = FocusPanelType.Sequence; C.MultiplyActiveTimeline(0, 10, 0.5f); });
            Assert.Equal(new long[] { 0, 5 }, p.Ui(() => Keys(c)));
            p.Ui(() => Click("undoBarButtonItem"));
            Assert.Equal(new long[] { 0, 10 }, p.Ui(() => Keys(c)));
            p.Ui(() => Click("redoBarButtonItem"));
            Assert.Equal(new long[] { 0, 5 }, p.Ui(() => Keys(c)));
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
        public void J42_FrameAndKeyFrameButtonsMoveTheMarker()
        {
            Load();
            var m = p.Ui(() => C.markerPanel);
            p.Ui(() => { m.MarkerPosition = 0; Field<Button>(C, "nextFrameButton").PerformClick(); });
            Assert.Equal(1, p.Ui(() => m.MarkerPosition));
            p.Ui(() => Field<Button>(C, "nextKeyFrameButton").PerformClick());
            Assert.Equal(5, p.Ui(() => m.MarkerPosition)); // the morph key of あ
            p.Ui(() => Field<Button>(C, "nextKeyFrameButton").PerformClick());
            Assert.Equal(10, p.Ui(() => m.MarkerPosition));
            p.Ui(() => { Field<Button>(C, "backKeyFrameButton").PerformClick(); Field<Button>(C, "backFrameButton").PerformClick(); });
            Assert.Equal(4, p.Ui(() => m.MarkerPosition));
            p.Ui(() => Field<DevExpress.XtraEditors.ZoomTrackBarControl>(p.Window, "zoomTimeLineSlideBar").Value = 20);
            Assert.Equal(2f, p.Ui(() => SequenceControl.KeyFrameSize.Width));
        }

        [Fact]
        public void J46_PlayFromZeroRunsToTheEndAndPlayAgainStops()
        {
            Load();
            p.Ui(() => Click("zeroPlayCommandBarButton"));
            Assert.True(p.Ui(() => C.Playing));
            for (int i = 0; i < 100 && p.Ui(() => C.Playing); i++) Thread.Sleep(50);
            Assert.Equal(10, p.Ui(() => C.markerPanel.MarkerPosition));
            var m = p.Ui(() => C.markerPanel);
            p.Ui(() =>
            {
                m.bookmarks.Clear(); m.MarkerPosition = 2; C.Bookmark(); m.MarkerPosition = 8; C.Bookmark(); m.MarkerPosition = 3;
                Click("bmarkPlayCommandBarButton");
            });
            Assert.Equal(new long[] { 2, 7 }, p.Ui(() => new[] { C.StartFrame, C.EndFrame }));
            p.Ui(() => Click("playBarButton"));
            Assert.False(p.Ui(() => C.Playing));
        }
    }
}
