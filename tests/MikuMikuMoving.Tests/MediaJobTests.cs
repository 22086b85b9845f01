/*
 * UI tests for media jobs, run against the live program through the shared ProgramFixture on its
 * UI thread. They cover picture and AVI export, audio clips and playback, lip sync from score
 * files, FBX scene export, full screen and the floating view. Tests build their inputs in fresh
 * folders: the fixture's model, motion and WAV, plus scores written here. They then drive the
 * window's ribbon items or dialogs and check the controller's state. Save dialogs are answered
 * from a background task by SaveAs, which must be started before the click that opens the dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    /// <summary>
    /// The shared "program" collection keeps these tests from running in parallel with others that
    /// use the same program instance.
    /// </summary>
    [Collection("program")]
    public class MediaJobTests
    {
        readonly ProgramFixture p;
        public MediaJobTests(ProgramFixture p) { this.p = p; }

        /// <summary>
        /// Flattens a control tree depth-first, each parent before its children, so nested dialog
        /// controls can be searched by type.
        /// </summary>
        static Control[] All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))).ToArray();

        /// <summary>Answers the next save file dialog (Mono's form) with path, from another thread.</summary>
        Task SaveAs(string path) => Task.Run(() =>
        {
            // Polls up to 1500 times at 20 ms, about 30 s; if no dialog shows up it returns
            // quietly, and the test then fails on the missing file.
            for (int i = 0; i < 1500; i++)
            {
                // The form is matched by type name and visibility, and the lookup runs on the UI
                // thread because OpenForms is not read from other threads here.
                Form f = p.Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.GetType().Name == "DialogForm"));
                if (f != null)
                {
                    p.Ui(() =>
                    {
                        // The exact ComboBox type and DropDown style pick the editable file-name
                        // box, not subclasses or drop-down lists on the same form.
                        All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                        // Mnemonic ampersands are stripped before comparing, so "&Save" matches.
                        All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                    });
                    return;
                }
                // Nothing found yet: wait and poll again.
                Thread.Sleep(20);
            }
        });

        /// <summary>
        /// The marker is set first because the clip is placed at it. The new clip is taken as the
        /// last item across all audio tracks, so this relies on it being appended last.
        /// </summary>
        MediaFile OpenWav(string wav, long marker)
        {
            // The ribbon button opens an OpenFileDialog whose OK calls OpenAudioFile(path).
            return p.Ui(() => { p.Controller.markerPanel.MarkerPosition = marker; p.Controller.OpenAudioFile(wav); return p.Controller.AudioSequence.Tracks.SelectMany(t => t.mediaList).Last(); });
        }

        /// <summary>
        /// The dialog's chosen size must reach both the written PNG and the saved output size
        /// setting.
        /// </summary>
        [Fact]
        public void J57_RenderPictureDialogWritesFileAtChosenSize()
        {
            // Starts from a fresh project so earlier tests' objects don't leak in.
            p.NewProject();
            string png = Path.Combine(TestData.NewFolder(), "shot.png");
            var bar = p.Ui(() => Field<DevExpress.XtraBars.BarButtonItem>(p.Window, "renderPictureButtonElement"));
            p.WithDialog(() => bar.PerformClick(), "RenderPictureDialog", f =>
            {
                var d = (RenderPictureDialog)f;
                d.widthSpinEditor.Value = 320; d.heightSpinEditor.Value = 200;
                // The answering task starts before the accept click, because the save dialog is
                // modal and the click only returns once it is answered.
                var answer = SaveAs(png);
                ((Button)d.AcceptButton).PerformClick();
                // Wait surfaces any exception the answering task raised, for example if no
                // matching combo box or Save button was found.
                answer.Wait();
            });
            // The image is disposed right away so the file is not left locked.
            using (var im = System.Drawing.Image.FromFile(png)) Assert.Equal(new System.Drawing.Size(320, 200), im.Size);
            Assert.Equal(new System.Drawing.Size(320, 200), p.Ui(() => p.Controller.settings.OutputScreenSize));
        }

        // Waits (up to 10 s) until the condition, read on the UI thread, holds while the frame loop runs.
        bool Until(Func<bool> f) { for (int i = 0; i < 500; i++) { if (p.Ui(f)) return true; Thread.Sleep(20); } return false; }

        /// <summary>
        /// Covers zero-play with audio, stopping, and bookmark play with and without repeat.
        /// </summary>
        [Fact]
        public void J46_PlayWithAudioStopAndBookmarkPlayWithRepeat()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            p.OpenModel(TestData.Pmx(dir));
            // The motion's keys at 0 and 10 go in at the marker, 50: the scene ends at 60, two seconds.
            p.Ui(() => { p.Controller.markerPanel.MarkerPosition = 50; p.Controller.ImportVmdFile(TestData.Vmd(dir), null); });
            // Two seconds of audio from frame 0 covers the whole 60-frame scene.
            OpenWav(TestData.Wav(dir, 2.0), 0);
            var c = p.Controller;
            Action<string> click = name => p.Ui(() => Field<DevExpress.XtraBars.BarItem>(p.Window, name).PerformClick());
            // Play from 0 builds the audio graph of the WAV track and plays it; the frame follows the audio position.
            click("zeroPlayCommandBarButton");
            Assert.True(p.Ui(() => c.Playing && c.Timeline.Enable));
            // CurrentFrame passing 3 shows the frame loop is advancing with playback.
            Assert.True(Until(() => c.RenderPanel.CurrentFrame > 3));
            // While playing, the button that started it is the stop button; the marker stays where play was stopped.
            Assert.False(p.Ui(() => Field<DevExpress.XtraBars.BarItem>(p.Window, "playBarButton").Enabled));
            click("zeroPlayCommandBarButton");
            Assert.False(p.Ui(() => c.Playing));
            // The stop frame depends on timing, so only a range inside the scene is checked.
            Assert.InRange(p.Ui(() => c.markerPanel.MarkerPosition), 3, 59);
            // Bookmarks at 5 and 15, marker between: plays 5..14; with repeat it starts over at 5 instead of stopping.
            p.Ui(() => { c.markerPanel.MarkerPosition = 5; c.Bookmark(); c.markerPanel.MarkerPosition = 15; c.Bookmark(); c.markerPanel.MarkerPosition = 8; });
            p.Ui(() => Field<DevExpress.XtraBars.BarCheckItem>(p.Window, "repeatToggleButton").Checked = true);
            click("bmarkPlayCommandBarButton");
            // Bookmark play starts from the bookmark before the marker, 5, not from the marker at
            // 8.
            Assert.Equal(5, p.Ui(() => c.StartFrame));
            // Seeing a frame of 12 or more and then one below 8 shows playback went near the end
            // of the 5..14 range and wrapped back to its start.
            Assert.True(Until(() => c.RenderPanel.CurrentFrame >= 12));
            Assert.True(Until(() => c.RenderPanel.CurrentFrame < 8));
            Assert.True(p.Ui(() => c.Playing));
            // Clicking the same button again stops the repeating play, as with zero-play above,
            // before repeat is switched off.
            click("bmarkPlayCommandBarButton");
            p.Ui(() => Field<DevExpress.XtraBars.BarCheckItem>(p.Window, "repeatToggleButton").Checked = false);
            // Without repeat it stops by itself and leaves the marker at the frame before the next bookmark.
            click("bmarkPlayCommandBarButton");
            Assert.True(Until(() => !c.Playing));
            Assert.Equal(14, p.Ui(() => c.markerPanel.MarkerPosition));
        }

        /// <summary>
        /// The dialog's start, end, size and rate must drive the AVI export. The render panel must
        /// be restored to its own size afterwards.
        /// </summary>
        [Fact]
        public void J58_RenderAviDialogRendersTheFrameRangeToTheChosenFile()
        {
            p.NewProject();
            string dir = TestData.NewFolder(), avi = Path.Combine(dir, "movie.avi");
            p.OpenModel(TestData.Pmx(dir));
            p.Ui(() => p.Controller.ImportVmdFile(TestData.Vmd(dir), null));
            OpenWav(TestData.Wav(dir, 1.0), 0);
            var bar = p.Ui(() => Field<DevExpress.XtraBars.BarButtonItem>(p.Window, "renderButtonElement"));
            ProgressBar progress = null;
            p.WithDialog(() => bar.PerformClick(), "RenderAviFileDialog", f =>
            {
                var d = (RenderAviFileDialog)f;
                // The end frame is expected to default to 10 with this motion loaded.
                Assert.Equal(10, d.endSpinEditor.Value);
                d.widthSpinEditor.Value = 64; d.heightSpinEditor.Value = 48; d.fpsSpinEditor.Value = 60;
                d.startSpinEditor.Value = 2; d.endSpinEditor.Value = 8;
                // The progress bar is captured inside the callback so it can be read after the
                // dialog closes.
                progress = Field<ProgressBar>(d, "progressBar");
                var answer = SaveAs(avi);
                ((Button)d.AcceptButton).PerformClick();
                answer.Wait();
            });
            // 6 scene frames at 60 output frames a second: all 12 output frames rendered.
            Assert.Equal(100, p.Ui(() => progress.Value));
            Assert.Equal(new System.Drawing.Size(64, 48), p.Ui(() => p.Controller.settings.OutputScreenSize));
            // the background image and movie are laid out for the panel again, not for the 64x48 export
            var rp = p.Controller.RenderPanel;
            // The back buffer size is read on the UI thread and compared with the background
            // control's layout size.
            var panel = p.Ui(() => new System.Drawing.Size(rp.PresentParameters.BackBufferWidth, rp.PresentParameters.BackBufferHeight));
            Assert.NotEqual(new System.Drawing.Size(64, 48), panel);
            Assert.Equal(panel, p.Ui(() => Field<System.Drawing.Size>(Field<object>(rp, "backgroundImageControl"), "ScreenSize")));
        }

        /// <summary>
        /// Covers placing a clip at the marker and the warning for a file that is not audio.
        /// </summary>
        [Fact]
        public void J62_OpenWavPutsClipOfItsLengthAtTheMarker()
        {
            p.NewProject();
            var media = OpenWav(TestData.Wav(TestData.NewFolder(), 2.0), 15);
            Assert.Equal(15, media.StartFrame);
            // A 2.0 s WAV gives 60 frames at 30 frames a second; precision 0 allows for rounding
            // of the length.
            Assert.Equal(60, media.DurationFrame, 0);
            // A non-empty image list shows the waveform was drawn for the clip.
            Assert.NotEmpty(media.WaveData.images);
            // A text file named .wav is not rendered: the program's warning shows.
            string text = Path.Combine(TestData.NewFolder(), "text.wav");
            File.WriteAllText(text, "not a sound");
            bool warned = false;
            // WithDialog answers the warning box with OK so OpenAudioFile can return, and the flag
            // records that it appeared.
            p.WithDialog(() => p.Controller.OpenAudioFile(text), "MessageBoxForm", f => { warned = true; f.DialogResult = DialogResult.OK; });
            Assert.True(warned);
        }

        /// <summary>
        /// Covers adding and removing an audio track, editing a clip's start and volume in its
        /// dialog, and removing the clip.
        /// </summary>
        [Fact]
        public void J63_AudioTrackAndClipPropertiesAndRemove()
        {
            p.NewProject();
            var audio = p.Ui(() => p.Controller.AudioSequence);
            int tracks = p.Ui(() => audio.Tracks.Count);
            // Handlers are invoked by name with a null sender, as a button click would invoke
            // them.
            p.Ui(() => Call(p.Window, "addAudioTrackBarButton_Click", null, EventArgs.Empty));
            Assert.Equal(tracks + 1, p.Ui(() => audio.Tracks.Count));
            var media = OpenWav(TestData.Wav(TestData.NewFolder(), 1.0), 0);
            // Selects item 0 of the track holding the clip, which the property and remove actions
            // then act on.
            p.Ui(() => audio.Tracks.First(t => t.mediaList.Contains(media)).selectedItems.Add(0));
            p.WithDialog(() => Call(audio, "SetAudioStartPoint", null, EventArgs.Empty), "AudioPropertyForm", f =>
            {
                Field<DevExpress.XtraEditors.SpinEdit>(f, "startFrameSpinEditor").Value = 30;
                Field<DevExpress.XtraEditors.SpinEdit>(f, "volumeSpinEditor").Value = 50;
                Field<Button>(f, "okButton").PerformClick();
            });
            Assert.Equal(30, media.StartFrame, 3);
            // A volume of 50 in the dialog is stored as 0.5, a fraction of full volume.
            Assert.Equal(0.5f, media.Volume, 3);
            p.Ui(() => Call(audio, "RemoveAudio", null, EventArgs.Empty));
            Assert.Empty(p.Ui(() => audio.Tracks.SelectMany(t => t.mediaList)));
            p.Ui(() => Call(p.Window, "removeAudioTrackBarButton_Click", null, EventArgs.Empty));
            // Removing a track brings the count back to what the new project started with.
            Assert.Equal(tracks, p.Ui(() => audio.Tracks.Count));
        }

        /// <summary>
        /// The window's volume slider value goes straight to the controller's Volume.
        /// </summary>
        [Fact]
        public void J64_VolumeSliderSetsTheProgramVolume()
        {
            p.NewProject();
            OpenWav(TestData.Wav(TestData.NewFolder(), 1.0), 0);
            p.Ui(() => Field<DevExpress.XtraEditors.ZoomTrackBarControl>(p.Window, "volumeTrackBar").Value = 50);
            Assert.Equal(50, p.Ui(() => p.Controller.Volume));
        }

        // A Standard MIDI File as the score editor writes it: a tempo track and a voice track whose text events
        // ("DM:nnnn:" split) hold the [EventList], [ID#] and [h#] sections.
        static string Vsq(string dir)
        {
            // The events are given as ID#nnnn handles and the lyrics as h#nnnn handles. Notes
            // start at ticks 0 and 480, each 480 long, with note numbers 60 and 62.
            string text = "[EventList]\n0=ID#0000\n480=ID#0001\n[ID#0000]\nType=Anote\nLength=480\nNote#=60\nLyricHandle=h#0000\n[ID#0001]\nType=Anote\nLength=480\nNote#=62\nLyricHandle=h#0001\n[h#0000]\nL0=\"a\",\"a\",0.000000,64,0,0\n[h#0001]\nL0=\"i\",\"i\",0.000000,64,0,0\n";
            var trk = new MemoryStream();
            byte[] b = Encoding.ASCII.GetBytes(text);
            // The text is cut into 40-byte chunks, and n numbers them for the DM prefix.
            for (int i = 0, n = 0; i < b.Length; i += 40, n++)
            {
                byte[] part = Encoding.ASCII.GetBytes($"DM:{n:0000}:").Concat(b.Skip(i).Take(40)).ToArray();
                // Each chunk becomes a text meta event with delta time 0; its length fits in one
                // byte because a chunk is at most 48 bytes.
                trk.Write(new byte[] { 0, 0xFF, 0x01, (byte)part.Length }, 0, 4); trk.Write(part, 0, part.Length);
            }
            // End-of-track meta event for the voice track.
            trk.Write(new byte[] { 0, 0xFF, 0x2F, 0 }, 0, 4);
            // The tempo track holds one tempo meta event at delta 0, then end of track.
            byte[] tempo = { 0, 0xFF, 0x51, 3, 0x07, 0xA1, 0x20, 0, 0xFF, 0x2F, 0 };
            string path = Path.Combine(dir, "song.vsq");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // Writes v as an n-byte big-endian integer, as MIDI headers and chunk lengths
                // require.
                Action<int, int> be = (v, n) => { for (int i = n - 1; i >= 0; i--) w.Write((byte)(v >> (8 * i))); };
                // Header chunk: length 6, format 1, two tracks, 480 ticks per quarter note.
                w.Write(Encoding.ASCII.GetBytes("MThd")); be(6, 4); be(1, 2); be(2, 2); be(480, 2);
                w.Write(Encoding.ASCII.GetBytes("MTrk")); be(tempo.Length, 4); w.Write(tempo);
                // The voice track's chunk length is the byte count gathered in the memory stream.
                w.Write(Encoding.ASCII.GetBytes("MTrk")); be((int)trk.Length, 4); w.Write(trk.ToArray());
            }
            return path;
        }

        /// <summary>
        /// The same two notes, lyrics "a" and "i", written as score XML with a resolution of 480.
        /// </summary>
        static string Vsqx(string dir)
        {
            string path = Path.Combine(dir, "song.vsqx");
            File.WriteAllText(path, "<?xml version=\"1.0\"?><vsq4><masterTrack><resolution>480</resolution><tempo><t>0</t><v>12000</v></tempo></masterTrack>" +
                "<vsTrack><tNo>0</tNo><vsPart><t>0</t><note><t>0</t><dur>480</dur><y>a</y><p>a</p></note><note><t>480</t><dur>480</dur><y>i</y><p>i</p></note></vsPart></vsTrack></vsq4>");
            return path;
        }

        /// <summary>
        /// Both score formats must produce the same mouth keys on a freshly opened model.
        /// </summary>
        [Fact]
        public void J65_LipSyncFromVsqAndVsqxKeysMouthMorphs()
        {
            string dir = TestData.NewFolder();
            foreach (string score in new[] { Vsq(dir), Vsqx(dir) })
            {
                // Each score gets a new project and model, so keys from the first run cannot leak
                // into the second.
                p.NewProject();
                p.OpenModel(TestData.Pmx(dir));
                // The ribbon button opens an OpenFileDialog whose OK calls OpenVsqFileForLipsync(path).
                string frames = p.Ui(() =>
                {
                    p.Controller.OpenVsqFileForLipsync(score);
                    var motion = (MotionSequence)((Character)p.Controller.ActiveObject).CurrentSequence;
                    // Only the first morph's keys are compared, sorted by frame as "frame:weight".
                    return string.Join(" ", motion.morphdata[0].OrderBy(k => k.frameNumber).Select(k => k.frameNumber + ":" + k.weight));
                });
                // The key at -2 shows a key placed before the first note's start at frame 0.
                Assert.Equal("-2:0 0:1 9:1 15:0", frames);
            }
        }
            /// <summary>
            /// Covers the export folder being remembered, and SDEF normals in the built FBX mesh.
            /// </summary>
            [Fact]
        public void J59_ExportSceneButtonExportsFbxToChosenFolder()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            p.OpenModel(TestData.Pmx(dir));
            var bar = p.Ui(() => Field<DevExpress.XtraBars.BarButtonItem>(p.Window, "exportSceneButtonElement"));
            // Started before the click, which opens a modal save dialog.
            var answer = SaveAs(Path.Combine(dir, "scene.fbx"));
            p.Ui(() => bar.PerformClick());
            answer.Wait();
            // The chosen file's folder is added last to the recent export folders.
            Assert.Equal(dir, p.Ui(() => p.Controller.settings.RecentExportFolders.Last()));
            // The same model with SDEF vertices (bones 0 and 1, centre and both references at (0, 1, 0)). The stand-in
            // exporter writes no file, so its mesh is built as the export builds it: the normals stay (0, 0, -1), Z flipped.
            string sdef = TestData.Pmx(TestData.NewFolder());
            byte[] b = File.ReadAllBytes(sdef);
            using (var w = new BinaryWriter(File.Create(sdef)))
            {
                // The first 57 bytes are kept, and bytes 57 up to 180 are replaced by the three
                // vertices written here.
                w.Write(b, 0, 57);
                foreach (var q in new[] { new[] { 0f, 0 }, new[] { 1f, 0 }, new[] { 0f, 1 } })
                {
                    // Position (q0, q1, 0), normal (0, 0, -1) and UV (q0, q1) for each vertex.
                    foreach (float f in new[] { q[0], q[1], 0, 0, 0, -1, q[0], q[1] }) w.Write(f);
                    // Weight type 3, bone indices 0 and 1 and a weight of 0.5, followed by the ten
                    // floats that hold the centre and the two references.
                    w.Write((byte)3); w.Write(0); w.Write(1); w.Write(0.5f);
                    foreach (float f in new[] { 0f, 1, 0, 0, 1, 0, 0, 1, 0, 1 }) w.Write(f);
                }
                w.Write(b, 180, b.Length - 180);
            }
            var model = (Character)p.OpenModel(sdef);
            // InitializeExportFile is called before ExportFbx, and the mesh is read from the node
            // attribute it returns.
            var mesh = p.Ui(() => { model.InitializeExportFile(); return (FbxLib.Mesh)model.ExportFbx(new FbxLib.Scene(null, "s")).NodeAttribute; });
            // Every normal in the first layer element is checked to be (0, 0, 1) with w 0.
            Assert.All(((FbxLib.LayerElementNormal)mesh.Elements[0]).GetDirectArray().Items, n => Assert.Equal(new SlimDX.Vector4(0, 0, 1, 0), n));
        }

        /// <summary>
        /// The full-screen button moves the render panel to another form and back to its original
        /// parent.
        /// </summary>
        [Fact]
        public void J60_FullScreenMovesRenderPanelAndBack()
        {
            var bar = p.Ui(() => Field<DevExpress.XtraBars.BarButtonItem>(p.Window, "fullscreenButtonElement"));
            var rp = p.Controller.RenderPanel;
            var parent = p.Ui(() => rp.Parent);
            p.Ui(() => bar.PerformClick());
            Assert.True(p.Ui(() => rp.FullScreen && rp.Parent is SecretForm));
            // The whole view is on the full-screen form, also after the form's first messages.
            p.WaitFrames(3);
            Assert.True(p.Ui(() => rp.Parent.ClientRectangle.Contains(rp.Bounds)));
            p.Ui(() => bar.PerformClick());
            Assert.False(p.Ui(() => rp.FullScreen));
            // The same parent instance must be restored, not a new container.
            Assert.Same(parent, p.Ui(() => rp.Parent));
        }

        /// <summary>
        /// Covers the floating view toggle and the render width edit resizing the window.
        /// </summary>
        [Fact]
        public void J61_FloatingViewAndRenderWidth()
        {
            var w = p.Window;
            var check = p.Ui(() => Field<DevExpress.XtraBars.BarCheckItem>(w, "floatingViewCheckItem"));
            p.Ui(() => check.Checked = true);
            // Checking the item leaves the dock panel field set.
            Assert.NotNull(p.Ui(() => Field<object>(w, "floatingViewDockPanel")));
            p.Ui(() => check.Checked = false);
            var main = p.Ui(() => Field<Panel>(w, "mainPanel"));
            int width0 = p.Ui(() => w.Width), panel0 = p.Ui(() => main.Width);
            p.Ui(() => Field<DevExpress.XtraBars.BarEditItem>(w, "renderWidthEditItem").EditValue = (decimal)(panel0 + 40));
            // Raising the render width by 40 makes the window exactly 40 wider, so the window
            // grows by the same amount as the main panel.
            Assert.Equal(width0 + 40, p.Ui(() => w.Width));
        }
    }
}
