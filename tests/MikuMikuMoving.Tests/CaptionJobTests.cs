using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class CaptionJobTests : IDisposable
    {
        readonly ProgramFixture p;
        public CaptionJobTests(ProgramFixture p) { this.p = p; }
        // The other job tests expect model mode and no captions.
        public void Dispose() { p.NewProject(); p.Ui(() => F<XtraTabControl>("modeTabControl").SelectedTabPage = F<XtraTabPage>("modelPageViewPage")); }

        SystemController C => p.Controller;
        T F<T>(string name) => Field<T>(p.Window, name);
        Caption[] Timeline() => p.Ui(() => C.CaptionSequence.Tracks.SelectMany(t => t.captionList).ToArray());
        // Raises a control's protected On<Event> as the user's mouse or click does (the controls may sit on a hidden page).
        static void Raise(Control c, string on, EventArgs e) => typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        // Runs a private menu handler of the caption manager or timeline (a context-menu item's click).
        static void Menu(object o, string name) => o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null).Invoke(o, new object[] { null, EventArgs.Empty });

        /// <summary>Types text into the caption's open edit box and leaves it, as the user does after a double click or Edit.</summary>
        void Type(Caption c, string text)
        {
            p.Ui(() => { c.Control.rtbox.Text = text; C.RenderPanel.Focus(); });
            p.WaitFrames(3);
            Assert.False(p.Ui(() => C.CaptionManager.Editing));
        }

        /// <summary>Caption tab at marker frame; a double click on empty preview space adds a caption, whose text is typed.</summary>
        Caption NewCaption(string text, long marker, int x = 40, int y = 30)
        {
            p.Ui(() => F<XtraTabControl>("modeTabControl").SelectedTabPage = F<XtraTabPage>("captionPageViewPage"));
            Caption c = p.Ui(() =>
            {
                C.markerPanel.MarkerPosition = marker;
                Raise(C.RenderPanel, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, x, y, 0));
                return C.CaptionManager.CaptionList.Last();
            });
            p.WaitFrames(3); // the preview draws the caption while it is being typed
            Type(c, text);
            return c;
        }

        /// <summary>A left click on the caption in the preview selects it.</summary>
        void Click(Caption c) => p.Ui(() =>
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, (int)c.Location.X + 3, (int)c.Location.Y + 3, 0);
            Raise(C.RenderPanel, "OnMouseDown", e);
            Raise(C.RenderPanel, "OnMouseUp", e);
        });

        [Fact]
        public void J66_DoubleClickAddsCaptionThenEditAndRemoveFromItsMenu()
        {
            p.NewProject();
            Caption c = NewCaption("Hello", 12);
            Assert.Equal(new[] { c }, Timeline());
            Assert.Equal(("Hello", 12.0), p.Ui(() => (c.Text, Math.Round(c.StartFrame, 3))));

            Click(c);
            p.Ui(() => Menu(C.CaptionManager, "EditCaption"));
            Type(c, "World");
            Assert.Equal("World", p.Ui(() => Timeline().Single().Text));

            Click(c);
            p.Ui(() => Menu(C.CaptionManager, "RemoveCaption"));
            Assert.Empty(Timeline());
            Assert.Empty(p.Ui(() => C.CaptionManager.CaptionList));
        }

        [Fact]
        public void J66_CaptionLeftEmptyIsRemovedWhenItsEditEnds()
        {
            p.NewProject();
            NewCaption("", 0);
            Assert.Empty(Timeline());
            Assert.Empty(p.Ui(() => C.CaptionManager.CaptionList));
        }

        [Fact]
        public void J67_CaptionPageFontSizeBoldAndDurationChangeTheCaption()
        {
            p.NewProject();
            Caption c = NewCaption("Style", 0);
            Click(c);
            p.Ui(() =>
            {
                F<SpinEdit>("fontSizeSpinEditor").Value = 10;
                F<CheckButton>("fontBoldToggleButton").Checked = true;
                F<SpinEdit>("durationSpinEditor").Value = 45;
            });
            Assert.Equal(0.1f, p.Ui(() => c.RelatedFontSize), 4);
            Assert.Equal(0.1f * p.Ui(() => C.RenderPanel.Height), p.Ui(() => c.FontSize), 0);
            Assert.True(p.Ui(() => c.FontStyle.HasFlag(System.Drawing.FontStyle.Bold)));
            Assert.Equal(45.0, p.Ui(() => c.DurationFrame), 3);
        }

        [Fact]
        public void J67_FontFamilyPickedInTheListIsAppliedToTheCaption()
        {
            p.NewProject();
            Caption c = NewCaption("Font", 0);
            Click(c);
            string family = p.Ui(() =>
            {
                var box = F<ComboBoxEdit>("fontDropDownList").Controls.OfType<ComboBox>().Single();
                box.SelectedItem = box.Items.Cast<string>().First(n => n != c.FontFamily.Name); // the user's pick in the drop-down
                return (string)box.SelectedItem;
            });
            // the family of the first letter (Mono's rich text box reports no font for several letters selected)
            Assert.Equal(family, p.Ui(() => { c.Control.rtbox.Select(0, 1); return c.FontFamily.Name; }));
        }

        [Fact]
        public void J68_CaptionTracksAddRemoveAndTimelineCopyPaste()
        {
            p.NewProject();
            int n = p.Ui(() => C.CaptionSequence.Tracks.Count);
            p.Ui(() => Raise(F<Control>("addCaptionTrackBarButton"), "OnClick", EventArgs.Empty));
            Assert.Equal(n + 1, p.Ui(() => C.CaptionSequence.Tracks.Count));
            p.Ui(() => Raise(F<Control>("removeCaptionTrackBarButton"), "OnClick", EventArgs.Empty));
            Assert.Equal(n, p.Ui(() => C.CaptionSequence.Tracks.Count));

            Caption c = NewCaption("Copy", 10);
            Click(c);
            // Ctrl+C / Ctrl+V (the copy/paste bar buttons stay disabled without an active model).
            p.Ui(() => { C.CopySelectedKeyFrames(); C.markerPanel.MarkerPosition = 40; C.PasteKeyFrames(); });
            // The paste overlaps the original (5.1 s for 4 letters), so it goes to the next track. Frames are stored as
            // truncated ticks (10 frames read back as 9.999999).
            var tracks = p.Ui(() => C.CaptionSequence.Tracks.Take(2).Select(t => t.captionList.Select(x => (x.Text, Math.Round(x.StartFrame, 3))).Single()).ToArray());
            Assert.Equal(new[] { ("Copy", 10.0), ("Copy", 40.0) }, tracks);
        }

        [Fact]
        public void J68_RemovingALastTrackThatHoldsACaptionAsksAndDropsTheCaption()
        {
            p.NewProject();
            var remove = p.Ui(() => F<Control>("removeCaptionTrackBarButton"));
            while (p.Ui(() => C.CaptionSequence.Tracks.Count) > 2) p.Ui(() => Raise(remove, "OnClick", EventArgs.Empty));
            Caption a = NewCaption("A", 0), b = NewCaption("B", 0, 300, 200); // same time, so B takes the second track
            p.WithDialog(() => Raise(remove, "OnClick", EventArgs.Empty), "MessageBoxForm", f => f.DialogResult = DialogResult.OK);
            Assert.Equal(new[] { a }, Timeline());
            Assert.Equal(new[] { a }, p.Ui(() => C.CaptionManager.CaptionList.ToArray()));
        }
    }
}
