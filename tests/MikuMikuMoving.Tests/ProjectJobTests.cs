/*
 * End-to-end tests of project jobs, run on the program instance that ProgramFixture shares: new
 * project, save and open, autosave backups, recovery, command-line start, dropped files and exit.
 * Most tests build a scene with Scene, turn it into text with Dump or a local dump function, and
 * act through the real window controls, reached by field name with Field or by method name with
 * Call. They then compare the text after a reset and reload. Dialogs are answered through
 * WithDialog and FileDialog callbacks. Tests that change shared settings or files in the program
 * folder put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    /// <summary>
    /// The "program" collection shares one program instance, so these tests run one after another.
    /// Each sees state left by earlier tests unless it resets with NewProject.
    /// </summary>
    [Collection("program")]
    public class ProjectJobTests
    {
        readonly ProgramFixture p;
        public ProjectJobTests(ProgramFixture p) { this.p = p; }

        /// <summary>
        /// This is the folder of the test binaries, which these tests treat as the program folder.
        /// The exe, the Backup folder and _recovery.mpj are looked for here.
        /// </summary>
        static readonly string ExeDir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Builds a dialog callback that closes the form with the given answer by setting its
        /// DialogResult.
        /// </summary>
        static Action<Form> Answer(DialogResult r) => f => f.DialogResult = r;

        /// <summary>A model with the test motion (TestData.Pmx + Vmd), as the user opens them.</summary>
        Character Scene(string dir)
        {
            // Resets first, so the scene holds exactly one model with the test motion.
            p.NewProject();
            Character c = null;
            c = (Character)p.OpenModel(TestData.Pmx(dir));
            p.Ui(() => p.Controller.ImportVmdFile(TestData.Vmd(dir), null));
            return c;
        }

        /// <summary>The models of the scene with their files and every key frame (bone frames with height, morph frames with weight).</summary>
        string Dump() => p.Ui(() => string.Join("\n", p.Controller.ObjectList.Values.OfType<Character>().Select(c =>
        {
            // Each bone's first motion list (b[0]) is written as the bone name followed by frame@Y
            // pairs. The test motion therefore shows as 頭0@0,10@1: frame 0 at height 0 and frame
            // 10 at height 1. An empty project gives an empty string.
            var s = (MotionSequence)c.CurrentSequence;
            return c.modelfile.FileName + ": " + string.Join(" ", s.motiondata.Select((b, i) => c.Bones[i].Name + string.Join(",", b[0].Select(k => k.frameNumber + "@" + k.position.Y)))) +
                " " + string.Join(" ", s.morphdata.Select(m => string.Join(",", m.Select(k => k.frameNumber + "@" + k.weight))));
        })));

        [Fact]
        public void J01_NewProjectAsksFirstThenClearsTheScene()
        {
            Scene(TestData.NewFolder());
            var item = Field<BarItem>(p.Window, "newBackstageViewButtonItem");
            // Cancel on the confirmation must leave the scene as it was, so the model is still
            // there.
            p.WithDialog(() => item.PerformClick(), "MessageBoxForm", Answer(DialogResult.Cancel));
            Assert.Single(p.Ui(() => p.Controller.ObjectList.Values.OfType<Character>()));
            // OK must clear every model and the active object, and mark the project as new.
            p.WithDialog(() => item.PerformClick(), "MessageBoxForm", Answer(DialogResult.OK));
            p.Ui(() =>
            {
                Assert.Empty(p.Controller.ObjectList.Values.OfType<Character>());
                Assert.Null(p.Controller.ActiveObject);
                Assert.True(p.Controller.settings.NewProject);
            });
        }

        [Fact]
        public void J02_SaveAsThenOpenGivesTheSameScene()
        {
            // The project file goes in a folder other than the model's, so the reload must find
            // the model by the path stored in the project.
            string dir = TestData.NewFolder(), file = Path.Combine(TestData.NewFolder(), "scene.mpj");
            Scene(dir);
            string before = Dump();
            // Save on a never-saved project opens a file dialog, and FileDialog types the target
            // path into it.
            p.FileDialog(() => Field<BarItem>(p.Window, "saveBarButtonItem").PerformClick(), file);
            p.Ui(() =>
            {
                // Saving records the path, clears the changed flag and appends the file's folder
                // to the recent list.
                Assert.Equal(file, p.Controller.settings.SavedFileName);
                Assert.False(p.Controller.Changed);
                Assert.Equal(Path.GetDirectoryName(file), p.Controller.settings.RecentProjectFolders.Last());
            });
            // The reset empties Dump, so equality after loading proves the reload rebuilt the
            // scene.
            p.NewProject();
            Assert.Equal("", Dump());
            // The Open page's button opens an OpenFileDialog; the recent-folder entry starts it in the saved folder.
            p.FileDialog(() => p.Controller.Load(p.Window), file);
            Assert.Equal(before, Dump());
            // The dump must also really hold the model path and both head keys, so two empty dumps
            // could not pass.
            Assert.Contains(Path.Combine(dir, "model.pmx"), before);
            Assert.Contains("頭0@0,10@1", before);
            Assert.False(p.Ui(() => p.Controller.Changed));
        }

        [Fact]
        public void J03_SaveKeepsCaptionsBookmarksAndClipAudioProperties()
        {
            string dir = TestData.NewFolder(), file = Path.Combine(dir, "scene.mpj");
            p.NewProject();
            var c = p.Controller;
            // Two captions at the same time (the second takes track 1): bold red serif, placed and sized.
            p.Ui(() =>
            {
                c.AddCaption(new CaptionData { Text = "Red", FontFamilyName = "DejaVu Serif", FontStyle = System.Drawing.FontStyle.Bold, RelatedFontSize = 0.1f, TextColor = System.Drawing.Color.Red, RelatedLocation = new SlimDX.Vector3(0.2f, -0.1f, 0), Alpha = 1, StartTime = 10000000, Duration = 30000000 });
                c.AddCaption(new CaptionData { Text = "Two", FontFamilyName = "DejaVu Sans", RelatedFontSize = 0.05f, TextColor = System.Drawing.Color.Blue, Alpha = 1, StartTime = 10000000, Duration = 30000000 });
                // Two bookmarks at marker positions 20 and 40, which the dump lists as 20,40.
                c.markerPanel.MarkerPosition = 20; c.Bookmark(); c.markerPanel.MarkerPosition = 40; c.Bookmark();
                // A 2-second clip is added and its first item selected, so the Audio properties
                // dialog works on it.
                c.OpenAudioFile(TestData.Wav(dir, 2.0));
                c.AudioSequence.Tracks.First(t => t.mediaList.Count > 0).selectedItems.Add(0);
            });
            // The second caption, picked alone, gets Font bold, another family from the list and a size on the caption page.
            Action<int> pick = i => p.Ui(() => { c.CaptionSequence.ClearAllSelectedCaption(); c.CaptionSequence.SelectCaption(c.CaptionManager.CaptionList[i]); });
            // pickTwo selects caption 1 alone, clearing any earlier selection first.
            Action pickTwo = () => pick(1);
            pickTwo();
            // The family combo box sits inside the fontDropDownList control.
            var fonts = p.Ui(() => Field<Control>(p.Window, "fontDropDownList").Controls.OfType<ComboBox>().Single());
            // page reads what the caption page shows: the bold toggle state and the selected
            // family.
            Func<(bool, string)> page = () => p.Ui(() => (Field<DevExpress.XtraEditors.CheckButton>(p.Window, "fontBoldToggleButton").Checked, (string)fonts.SelectedItem));
            // Each letter's font (the caption is drawn from them).
            Func<string> letters = () => p.Ui(() => { var b = c.CaptionManager.CaptionList[1].Control.rtbox; return string.Join(",", Enumerable.Range(0, b.TextLength).Select(i => { b.Select(i, 1); return b.SelectionFont.Name + " " + b.SelectionFont.Style + " " + b.SelectionFont.Size; })); });
            // With caption 1 selected, the page controls restyle it: bold on, the first listed
            // family other than its own, and size 10. The chosen family is kept for the asserts.
            string family = p.Ui(() =>
            {
                Field<DevExpress.XtraEditors.CheckButton>(p.Window, "fontBoldToggleButton").Checked = true;
                fonts.SelectedItem = fonts.Items.Cast<string>().First(n => n != "DejaVu Sans");
                Field<DevExpress.XtraEditors.SpinEdit>(p.Window, "fontSizeSpinEditor").Value = 10;
                return (string)fonts.SelectedItem;
            });
            // The dialog sets volume 60, fade-in 0.3 s, fade-out 0.4 s and start 0.2 s on the
            // selected clip. The expected clip text shows volume 0.6, start 2000000 and volume
            // keys 0@0, 3000000@1, 14000000@1, 18000000@0. In other words, 2 s of sound from 0.2 s
            // leaves 1.8 s of play, and the fade-out begins 0.4 s before the end, at 1.4 s.
            p.WithDialog(() => Call(c.AudioSequence, "SetAudioStartPoint", null, EventArgs.Empty), "AudioPropertyForm", f =>
            {
                foreach (var v in new[] { ("volumeSpinEditor", 60m), ("fadeinTimeSpinEditor", 0.3m), ("fadeoutTimeSpinEditor", 0.4m), ("startAudioPosSpinEditor", 0.2m) })
                    Field<DevExpress.XtraEditors.SpinEdit>(f, v.Item1).Value = v.Item2;
                Field<Button>(f, "okButton").PerformClick();
            });
            // Picked again after the other caption, the page shows the restyled caption's own family and bold.
            pick(0);
            pickTwo();
            Assert.Equal((true, family), page());
            // The per-letter fonts after restyling, compared later with the edit box opened on the
            // reloaded caption.
            string styled = letters();
            // Each caption line holds its track index, text, family, style, relative size, ARGB
            // colour in hex (red is ffff0000), position and start time. The bookmark positions
            // follow, then each clip's start, volume, local start and volume keys.
            Func<string> dump = () => p.Ui(() => string.Join("\n", c.CaptionSequence.Tracks.SelectMany((t, i) => t.captionList.Select(x => { CaptionData d = x.GetData(); return i + " " + x.Text + " " + d.FontFamilyName + " " + d.FontStyle + " " + x.RelatedFontSize + " " + x.TextColor.ToArgb().ToString("x") + " " + x.RelatedPosition + " " + x.StartTime; })))
                + "\nbookmarks " + string.Join(",", c.markerPanel.bookmarks.Select(b => b.position))
                + "\n" + string.Join("\n", c.AudioSequence.Tracks.SelectMany(t => t.mediaList).Select(m => m.StartTime + " vol " + m.Volume + " from " + m.LocalStartTime + " " + string.Join(",", m.volumeList.Select(k => k.position + "@" + k.volume)))));
            string before = dump();
            Assert.Contains("0 Red DejaVu Serif Bold 0.1 ffff0000", before);
            // Size 10 on the page shows up here as relative size 0.1.
            Assert.Contains("1 Two " + family + " Bold 0.1 ", before);
            Assert.Contains("bookmarks 20,40", before);
            Assert.Contains("vol 0.6 from 2000000 0@0,3000000@1,14000000@1,18000000@0", before);
            // Saved directly through SaveFile, then reset and reloaded; the whole dump must come
            // back unchanged.
            p.Ui(() => SaveFile.Save(file, c));
            p.NewProject();
            p.Ui(() => c.LoadProjectFile(file));
            Assert.Equal(before, dump());
            pickTwo();
            Assert.Equal((true, family), page());
            // The reopened clip's Audio properties show its start position (0.2 s): OK changes nothing.
            p.Ui(() => { var t = c.AudioSequence.Tracks.First(x => x.mediaList.Count > 0); t.ClearSelections(); t.selectedItems.Add(0); });
            p.WithDialog(() => Call(c.AudioSequence, "SetAudioStartPoint", null, EventArgs.Empty), "AudioPropertyForm", f => Field<Button>(f, "okButton").PerformClick());
            Assert.Equal(before, dump());
            // A double click on the reopened caption in the caption view opens its edit box with the letters as styled;
            // left, saved again and opened once more, the captions are as before.
            var modes = Field<DevExpress.XtraTab.XtraTabControl>(p.Window, "modeTabControl");
            // The caption view is chosen and the marker set to 40. Three frames pass before the
            // double click, which is aimed 3 pixels inside caption 1's Location.
            p.Ui(() => { modes.SelectedTabPage = Field<DevExpress.XtraTab.XtraTabPage>(p.Window, "captionPageViewPage"); c.markerPanel.MarkerPosition = 40; });
            p.WaitFrames(3);
            p.Ui(() => { var at = c.CaptionManager.CaptionList[1].Location; Call(c.RenderPanel, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, (int)at.X + 3, (int)at.Y + 3, 0)); });
            Assert.True(p.Ui(() => c.CaptionManager.CaptionList[1].Control.rtbox.Visible));
            Assert.Equal(styled, letters());
            // Focusing the render panel and returning to the model view ends the editing before
            // the second save.
            p.Ui(() => { c.RenderPanel.Focus(); modes.SelectedTabPage = Field<DevExpress.XtraTab.XtraTabPage>(p.Window, "modelPageViewPage"); });
            p.Ui(() => SaveFile.Save(file, c));
            p.NewProject();
            p.Ui(() => c.LoadProjectFile(file));
            Assert.Equal(before, dump());
        }

        [Fact]
        public void J04_RegisteredFolderButtonSavesThereAndItsMenuRemovesIt()
        {
            p.NewProject();
            string a = TestData.NewFolder(), b = TestData.NewFolder();
            // The registered folder list is program settings shared by every test, so a copy is
            // kept and restored in finally.
            var reg = p.Controller.settings.RegistedProjectFolders;
            var old = reg.ToList();
            // Finds a folder's button in a backstage panel by its Tag, which holds the folder
            // path; gives null when there is none.
            Func<string, string, Button> button = (panel, folder) => p.Ui(() => Field<Control>(p.Window, panel).Controls.OfType<Button>().FirstOrDefault(x => (string)x.Tag == folder));
            try
            {
                // Two folders are registered, then the backstage is shown on its Save As tab so
                // its panel offers a button for each.
                p.Ui(() => { reg.Clear(); reg.Add(a); reg.Add(b); Field<DevExpress.XtraBars.Ribbon.RibbonControl>(p.Window, "mainRibbon").ShowApplicationButtonContentControl();
                    Field<DevExpress.XtraBars.Ribbon.BackstageViewControl>(p.Window, "mainBackstageViewControl").SelectedTab = Field<DevExpress.XtraBars.Ribbon.BackstageViewTabItem>(p.Window, "saveAsBackstageViewTabItem"); });
                // Only a file name is typed: the dialog starts in the folder of the button.
                p.FileDialog(() => button("saveAsBackstageLeftPanel", a).PerformClick(), "scene.mpj");
                Assert.Equal(Path.Combine(a, "scene.mpj"), p.Ui(() => p.Controller.settings.SavedFileName));
                Assert.True(File.Exists(Path.Combine(a, "scene.mpj")));
                Assert.Equal(a, p.Ui(() => p.Controller.settings.RecentProjectFolders.Last()));
                // The first item of b's button context menu removes b. The list then keeps only a,
                // and the Save As panel drops b's button too.
                p.Ui(() => button("openBackstageLeftPanel", b).ContextMenuStrip.Items[0].PerformClick());
                Assert.Equal(new[] { a }, p.Ui(() => reg.ToArray()));
                Assert.Null(button("saveAsBackstageLeftPanel", b));
            }
            finally { p.Ui(() => { reg.Clear(); reg.AddRange(old); }); }
        }

        [Fact]
        public void J03_SaveWritesTheOpenProjectWithoutAsking()
        {
            string dir = TestData.NewFolder(), file = Path.Combine(dir, "scene.mpj");
            Character c = Scene(dir);
            // Saving and reopening gives the controller a project with a saved file name, so Save
            // can later write there without a dialog.
            p.Ui(() => SaveFile.Save(file, p.Controller));
            p.Ui(() => p.Controller.LoadProjectFile(file));
            // Reloading replaces the objects, so the model is taken again from the object list.
            c = p.Ui(() => p.Controller.ObjectList.Values.OfType<Character>().Single());
            // Importing the motion again with the marker at 20 adds keys shifted by 20. The dump
            // gains 20@0,30@1 and the project is marked changed.
            p.Ui(() => { p.Controller.ActiveObject = c; p.Controller.markerPanel.MarkerPosition = 20; p.Controller.ImportVmdFile(TestData.Vmd(dir), null); });
            Assert.True(p.Ui(() => p.Controller.Changed));
            string edited = Dump();
            // Save runs without a FileDialog wrapper, so it must write directly. The changed flag
            // clears and the reload matches the edited scene.
            p.Ui(() => Field<BarItem>(p.Window, "saveBarButtonItem").PerformClick());
            Assert.False(p.Ui(() => p.Controller.Changed));
            p.NewProject();
            p.Ui(() => p.Controller.LoadProjectFile(file));
            Assert.Equal(edited, Dump());
            Assert.Contains("20@0,30@1", edited);
        }

        [Fact]
        public void J03_SaveNewOpenKeepsBackgroundImageMovieAndBothOrders()
        {
            string dir = TestData.NewFolder(), file = Path.Combine(dir, "scene.mpj"), png = Path.Combine(dir, "bg.png"), avi = Path.Combine(dir, "bg.avi");
            // A 4x4 PNG and a file holding only a RIFF header with the AVI form type serve as
            // background inputs. The asserts check file names and flags, not pictures.
            using (var bmp = new System.Drawing.Bitmap(4, 4)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            File.WriteAllBytes(avi, System.Text.Encoding.ASCII.GetBytes("RIFF\u0004\0\0\0AVI "));
            p.NewProject();
            var a = p.OpenModel(TestData.Pmx(dir, "a"));
            var b = p.OpenModel(TestData.Pmx(dir, "b"));
            var r = p.Controller.RenderPanel;
            p.Ui(() =>
            {
                // The picture is turned off while the movie stays on, and the order b before a is
                // set both for rendering and for external parents.
                p.Controller.OpenBackgroundImage(p.Window, png);
                p.Controller.OpenBackgroundMovie(p.Window, avi);
                p.Controller.EnableBackgroundPicture(false);
                r.backgroundMovieControl.Scaling = 0.5f;
                p.Controller.OrderRenderingObject(new List<int> { b.ID, a.ID });
                p.Controller.OrderExParentObject(new List<int> { b.ID, a.ID });
            });
            // scene lists the image file, whether it is opened, picture enabled, movie file, movie
            // enabled and scaling. It then gives model file names in render order and in
            // external-parent order.
            Func<string> scene = () => p.Ui(() => string.Join(" ", r.backgroundImageControl.ImageFileName, r.backgroundImageControl.Opened, p.Controller.GetBackgroundPictureEnable(),
                r.backgroundMovieControl.ImageFileName, p.Controller.GetBackgroundMovieEnable(), r.backgroundMovieControl.Scaling,
                string.Join(",", r.modellist.OfType<Character>().Select(c => Path.GetFileName(c.modelfile.FileName))), string.Join(",", r.exmodellist.OfType<Character>().Select(c => Path.GetFileName(c.modelfile.FileName)))));
            string before = scene();
            Assert.Equal(png + " True False " + avi + " True 0.5 b.pmx,a.pmx b.pmx,a.pmx", before);
            // A new project's Save opens the file dialog. After a reset and reload, every setting
            // must read back the same.
            p.FileDialog(() => Field<BarItem>(p.Window, "saveBarButtonItem").PerformClick(), file);
            p.NewProject();
            p.Ui(() => p.Controller.LoadProjectFile(file));
            Assert.Equal(before, scene());
        }

        [Fact]
        public void J05_J06_BackupTimerWritesBackupThatOpensAsNewProject()
        {
            string backup = Path.Combine(ExeDir, "Backup");
            // The backup folder is removed so that backup00.mpj existing afterwards proves this
            // run wrote it.
            if (Directory.Exists(backup)) Directory.Delete(backup, true);
            Scene(TestData.NewFolder());
            string before = Dump();
            Settings s = p.Ui(() => p.Controller.settings);
            // EndAutoSave sets the event the test thread waits on once a backup finishes.
            var ended = new ManualResetEventSlim();
            EventHandler end = (o, e) => ended.Set();
            p.Controller.EndAutoSave += end;
            try
            {
                p.Ui(() =>
                {
                    s.AutoBackup = true;
                    p.Controller.UpdateSettings(s, false);
                    // After AutoBackup is turned on and applied, the autosave timer's interval is
                    // cut to 100 ms so a save comes well within the 20-second wait.
                    Field<System.Windows.Forms.Timer>(p.Controller, "autoSaveTimer").Interval = 100;
                });
                Assert.True(ended.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                // The handler is removed and the settings applied again even when the wait failed.
                p.Controller.EndAutoSave -= end;
                p.Ui(() => p.Controller.UpdateSettings(s, false));
            }
            Assert.True(File.Exists(Path.Combine(backup, "backup00.mpj")));
            p.NewProject();
            // The backstage is shown, then the first row of its backup grid is selected and
            // opened.
            p.Ui(() => Field<DevExpress.XtraBars.Ribbon.RibbonControl>(p.Window, "mainRibbon").ShowApplicationButtonContentControl());
            p.Ui(() =>
            {
                var grid = Field<Control>(p.Window, "mainGridControl").Controls.OfType<DataGridView>().Single();
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                Field<Button>(p.Window, "openBackupFileButton").PerformClick();
            });
            Assert.Equal(before, Dump());
            // An opened backup is not the project's own file: it counts as new and changed, so a
            // later Save asks where to write.
            Assert.True(p.Ui(() => p.Controller.Changed && p.Controller.settings.NewProject));
        }

        [Fact]
        public void J06_AutoSaveFillsFreeSlotsThenReusesTheOldest()
        {
            string backup = Path.Combine(ExeDir, "Backup");
            if (Directory.Exists(backup)) Directory.Delete(backup, true);
            p.NewProject();
            // slot(i) is the i-th backup file name, backup00.mpj to backup02.mpj.
            Func<int, string> slot = i => Path.Combine(backup, "backup0" + i + ".mpj");
            // Three saves fill the empty slots 0, 1 and 2, which are then dated 3, 2 and 1 hours
            // back.
            for (int i = 0; i < 3; i++)
            {
                p.Ui(() => p.Controller.AutoSave());
                File.SetLastWriteTime(slot(i), DateTime.Now.AddHours(-3 + i));
            }
            Assert.Equal(3, Directory.GetFiles(backup).Length);
            // Slot 0 is moved to 1 hour ago, which leaves slot 1 (2 hours ago) as the oldest. The
            // fourth save must rewrite slot 1, and the file count stays 3.
            File.SetLastWriteTime(slot(0), DateTime.Now.AddHours(-1));
            p.Ui(() => p.Controller.AutoSave());
            Assert.True(File.GetLastWriteTime(slot(1)) > DateTime.Now.AddMinutes(-1));
            Assert.Equal(3, Directory.GetFiles(backup).Length);
        }

        /// <summary>Runs xdotool with args (a search by window name or a key sent to a window) and gives what it printed; null when it reported an error, as a search does when a window goes away while it runs.</summary>
        static string Xdotool(string args)
        {
            // Both streams are read to the end before WaitForExit. Any error text at all makes the
            // result null.
            using (Process x = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                string found = x.StandardOutput.ReadToEnd().Trim(), error = x.StandardError.ReadToEnd();
                x.WaitForExit();
                return error.Length > 0 ? null : found;
            }
        }

        /// <summary>Waits up to two minutes until a top-level window of that name is shown (or, with shown false, gone); gives its ids.</summary>
        internal static string WaitWindow(string name, bool shown = true)
        {
            string found = null;
            // 240 tries half a second apart give the two-minute limit. The loop stops once a
            // search succeeds and finds ids when shown is true, or finds nothing when it is false.
            // After the limit it returns the last result, which may be null or may not match.
            for (int i = 0; i < 240; i++, Thread.Sleep(500))
                if ((found = Xdotool("search --onlyvisible --maxdepth 1 --name \"" + name + "\"")) != null && (found.Length > 0) == shown) break;
            return found;
        }

        /// <summary>The program started again as a user starts it with a file.</summary>
        static Process StartWith(string file) => Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(ExeDir, "MikuMikuMoving.exe") + "\" \"" + file + "\"") { UseShellExecute = false, WorkingDirectory = ExeDir });

        [Fact]
        public void J08_ProjectNamedOnTheCommandLineIsOpenedAtStart()
        {
            string file = Path.Combine(TestData.NewFolder(), "j08cmdline.mpj");
            Scene(TestData.NewFolder());
            p.Ui(() => p.Controller.AddCaption(new CaptionData { Text = "Cmd", FontFamilyName = "DejaVu Sans", RelatedFontSize = 0.05f, TextColor = System.Drawing.Color.Blue, Alpha = 1, Duration = 30000000 }));
            p.FileDialog(() => Field<BarItem>(p.Window, "saveBarButtonItem").PerformClick(), file);
            // The shared program is reset. A second program process then starts with the file and
            // is killed after the title check.
            p.NewProject();
            // Once the project, with its caption, is loaded the window title names it.
            using (Process program = StartWith(file))
                try { Assert.NotEqual("", WaitWindow("MikuMikuMoving - j08cmdline")); }
                finally { program.Kill(); }
        }

        [Fact]
        public void J08_ModelNamedOnTheCommandLineClosesTheSplashOnceItsInformationIsConfirmed()
        {
            using (Process program = StartWith(TestData.Pmx(TestData.NewFolder())))
                try
                {
                    // The names are anchored regular expressions. The first id in the dialog's
                    // list gets a Return key press, after which the splash window must disappear.
                    string dialog = WaitWindow("^Model info$");
                    Assert.NotEqual("", dialog);
                    Xdotool("key --window " + dialog.Split('\n')[0] + " Return");
                    Assert.Equal("", WaitWindow("^SplashForm$", false));
                }
                finally { program.Kill(); }
        }

        [Fact]
        public void J07_AbortInErrorDialogSavesRecoveryOfferedAtNextStart()
        {
            // The recovery file is written in the program folder.
            string recovery = Path.Combine(ExeDir, "_recovery.mpj");
            Scene(TestData.NewFolder());
            string before = Dump();
            // Abort in the error dialog must write _recovery.mpj holding the current scene.
            p.WithDialog(() => cylelorError.ShowErrorMessage(p.Window, new InvalidOperationException("test")), "cylelorError", Answer(DialogResult.Abort));
            Assert.True(File.Exists(recovery));
            p.NewProject();
            // The runner, like a start from the program's folder, has the exe folder as the current folder.
            try { p.WithDialog(() => p.Controller.CheckExistRecoveryProject(p.Window), "MessageBoxForm", Answer(DialogResult.Yes)); Assert.False(File.Exists(recovery)); }
            finally { if (File.Exists(recovery)) File.Delete(recovery); }
            // The recovered scene must equal the dump taken before the error.
            Assert.Equal(before, Dump());
            // The recovered project is not the recovery file: Save asks where to save it.
            Assert.True(p.Ui(() => p.Controller.settings.NewProject && p.Controller.Changed));
        }

        /// <summary>
        /// Writes a text input file in code page 932, the same one TestData's Sjis field uses, and
        /// returns its path.
        /// </summary>
        static string Write(string dir, string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text, System.Text.Encoding.GetEncoding(932));
            return path;
        }

        /// <summary>
        /// Raises OnDragDrop on the target with the files as FileDrop data. The drop is posted with
        /// BeginInvoke, while this thread polls every 50 ms and closes each visible modal form with
        /// OK. Any modal form other than ModelInfoDialog has its msgbox_text recorded, and the test
        /// fails unless none was shown.
        /// </summary>
        void Drop(Control target, params string[] files)
        {
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            var done = new ManualResetEventSlim();
            string shown = "";
            p.Window.BeginInvoke(new Action(() => { try { Call(target, "OnDragDrop", e); } finally { done.Set(); } }));
            while (!done.Wait(50))
                p.Ui(() =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.Modal).ToList())
                    {
                        if (f.GetType().Name != "ModelInfoDialog") shown += f.GetType().Name + ": " + Field<string>(f, "msgbox_text") + "\n";
                        f.DialogResult = DialogResult.OK;
                    }
                });
            Assert.Equal("", shown);
        }

        [Fact]
        public void J09_DroppedFilesOpenByTheirType()
        {
            string dir = TestData.NewFolder(), mpj = Path.Combine(dir, "scene.mpj");
            Scene(dir);
            string scene = Dump();
            p.Ui(() => SaveFile.Save(mpj, p.Controller));
            p.NewProject();
            // The project file is dropped along with another model. The scene afterwards equals
            // the saved one, so the extra model is not added.
            Drop(p.Controller.RenderPanel, mpj, TestData.Pmx(dir, "other"));
            Assert.Equal(scene, Dump());
            p.NewProject();
            // Dropped on the window: a model, a motion, a pose moving 頭 up by 2, an X mesh, a
            // sound and an effect. Each must open as its own kind without a message.
            Drop(p.Window, TestData.Pmx(dir), TestData.Vmd(dir),
                Write(dir, "pose.vpd", "Vocaloid Pose Data file\n\nmodel.osm;\n1;\n\nBone0{頭\n  0.0,2.0,0.0;\n  0.0,0.0,0.0,1.0;\n}\n"),
                Write(dir, "tri.x", "xof 0302txt 0064\nMesh {\n 3;\n 0.0;0.0;0.0;,\n 1.0;0.0;0.0;,\n 0.0;1.0;0.0;;\n 1;\n 3;0,1,2;;\n}\n"), TestData.Wav(dir),
                Write(dir, "effect.fx", "technique MainTec { pass P0 { } }\n"));
            p.Ui(() =>
            {
                var objs = p.Controller.ObjectList.Values;
                Character c = objs.OfType<Character>().Single();
                Assert.Contains("頭0@0,10@1", Dump());
                // Bone index 1 is 頭, the second bone of the generated model, and the pose sets its
                // move Y to 2.
                Assert.Equal(2f, c.CurrentSequence.motionvalues[1].Move.Y);
                Assert.Single(objs.OfType<Accessory>());
                Assert.Single(objs.OfType<EffectObject>());
                Assert.Single(p.Controller.AudioSequence.Tracks.SelectMany(t => t.mediaList));
            });
        }

        [Fact]
        public void J10_ExitAsksToSaveThenSettingsAndLayoutAreReadBack()
        {
            Scene(TestData.NewFolder());
            // These settings and layout files live in the program's startup folder. They are
            // deleted first, so their existence later shows that the exit wrote them.
            string[] files = { "/Setting.xml", "/CommandBarLayout.xml", "/DockLayout.xml" };
            files = files.Select(n => Application.StartupPath + n).ToArray();
            var volume = Field<DevExpress.XtraEditors.ZoomTrackBarControl>(p.Window, "volumeTrackBar");
            // The first visible command bar is hidden later, to check that the layout is saved.
            Bar bar = p.Ui(() => Field<BarManager>(p.Window, "mainBarManager").Bars.Cast<Bar>().First(b => b.Visible));
            foreach (string f in files) File.Delete(f);
            try
            {
                // Cancel on the save question keeps the window open and writes none of the files.
                p.WithDialog(() => p.Window.Close(), "MessageBoxForm", Answer(DialogResult.Cancel));
                Assert.True(p.Ui(() => p.Window.Visible));
                Assert.DoesNotContain(files, File.Exists);
                // Volume 3 and a hidden bar are the values the written files must carry.
                p.Ui(() => { volume.Value = 3; bar.Visible = false; });
                var e = new FormClosingEventArgs(CloseReason.UserClosing, false);
                // Answering No lets the window close; the handler is run alone so that the shared program stays open.
                p.WithDialog(() => Call(p.Window, "TopForm_FormClosing", p.Window, e), "MessageBoxForm", Answer(DialogResult.No));
                Assert.False(e.Cancel);
                Assert.All(files, f => Assert.True(File.Exists(f)));
                // The next start reads them back in LoadSettings.
                p.Ui(() => { volume.Value = 7; bar.Visible = true; Call(p.Window, "LoadSettings"); });
                Assert.Equal(3, p.Ui(() => volume.Value));
                Assert.False(p.Ui(() => bar.Visible));
            }
            finally
            {
                // The bar is shown again and the files removed, so later tests run without them.
                p.Ui(() => bar.Visible = true);
                foreach (string f in files) File.Delete(f);
            }
        }
    }
}
