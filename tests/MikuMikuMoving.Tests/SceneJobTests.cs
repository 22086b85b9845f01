/*
 * Drives the running program's main window to check its camera, light, filter, background and
 * display controls. Each test starts a new project, changes a control or calls a handler on the UI
 * thread through p.Ui, and then reads the resulting state back from the SystemController. Drive
 * runs an action that may open modal dialogs and answers them from the test thread, and Press and
 * Ok are helpers for those answers; SettingsJobTests reuses all three. Tests that switch the mode
 * tab finish on the model page, and most toggles are clicked a second time, so the shared program
 * is left as the next test expects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Xunit;
using static MikuMikuMoving.Tests.ProgramFixture;

namespace MikuMikuMoving.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another and gives them a single shared
    /// ProgramFixture, so these tests never act on the program at the same time as each other.
    /// </summary>
    [Collection("program")]
    public class SceneJobTests
    {
        readonly ProgramFixture p;
        public SceneJobTests(ProgramFixture p) { this.p = p; }

        /// <summary>
        /// Reads a private field of the main window by name, typed as T.
        /// </summary>
        T F<T>(string name) => Field<T>(p.Window, name);
        /// <summary>
        /// Performs a bar item's click on the UI thread, as the ribbon does on a user's click.
        /// </summary>
        void Click(string item) => p.Ui(() => F<BarItem>(item).PerformClick());
        SystemController C => p.Controller;

        /// <summary>Runs open on the UI thread as a click does and answers each modal form it shows (by type name) until open returns.</summary>
        internal static void Drive(ProgramFixture p, Action open, params (string type, Action<Form> answer)[] answers)
        {
            // done marks the end of open, err carries its exception back to the test thread, and
            // seen stops any form from being answered twice.
            var done = new ManualResetEventSlim(); Exception err = null; var seen = new HashSet<Form>();
            // BeginInvoke queues open without waiting for it, so a ShowDialog inside it can block
            // the UI thread's message loop while this thread keeps polling.
            p.Window.BeginInvoke(new Action(() => { try { open(); } catch (Exception ex) { err = ex; } finally { done.Set(); } }));
            // Polls at most 3000 times with 20 ms pauses, about 60 seconds in all, and stops early
            // once open has returned.
            for (int i = 0; i < 3000 && !done.IsSet; i++)
            {
                // Each pass lists the open forms on the UI thread and queues the first answer
                // whose type name matches a visible, unseen form; queuing runs the answer inside
                // that dialog's own message loop instead of inside this pass.
                p.Ui(() => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    foreach (var a in answers) if (f.Visible && !seen.Contains(f) && a.type == f.GetType().Name) { seen.Add(f); f.BeginInvoke(new Action(() => a.answer(f))); } });
                Thread.Sleep(20);
            }
            // Waits up to another 60 seconds after polling and fails the test if open still has
            // not returned.
            Assert.True(done.Wait(60000), "the action did not end");
            // The exception from open is kept as the inner exception.
            if (err != null) throw new InvalidOperationException("the action failed", err);
        }
        // Raises a button's Click as a user's click does, also where the button sits on a page not shown now.
        internal static void Press(Control b) => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(b, new object[] { EventArgs.Empty });
        /// <summary>
        /// Setting DialogResult to OK closes a modal form with that result.
        /// </summary>
        internal static (string, Action<Form>) Ok(string type) => (type, f => f.DialogResult = DialogResult.OK);

        /// <summary>
        /// Opens a test PMX model from a fresh folder through the fixture; the cast throws if the
        /// opened object is not a Character.
        /// </summary>
        Character Model()
        {
            string dir = TestData.NewFolder(); Character c = null;
            c = (Character)p.OpenModel(TestData.Pmx(dir));
            return c;
        }
        /// <summary>
        /// Selects a mode tab and, when camPage is given, a page of the camera property tab
        /// control.
        /// </summary>
        void Page(string tab, string camPage = null)
        {
            p.Ui(() => F<XtraTabControl>("modeTabControl").SelectedTabPage = F<XtraTabPage>(tab));
            if (camPage != null) p.Ui(() => F<XtraTabControl>("camPropertyPageView").SelectedTabPage = F<XtraTabPage>(camPage));
        }

        /// <summary>
        /// Clicking bone follow while model follow is on turns model follow off, so the two modes
        /// never hold together.
        /// </summary>
        [Fact]
        public void J47_ViewPresetsSetTheCameraAndFollowModesExcludeEachOther()
        {
            p.NewProject();
            Model();
            var cam = C.RenderPanel.camera;
            Click("backButtonElement");
            Assert.Equal(0.0, p.Ui(() => cam.Theta), 4);
            Click("upViewButtonElement");
            Assert.Equal(1.5706964, p.Ui(() => cam.Phi), 4);
            Assert.Equal(Camera.DefaultRadius, p.Ui(() => cam.Radius), 3);
            Click("modelFollowToggleButtonElement");
            Assert.True(p.Ui(() => C.RenderPanel.ModelFollowView));
            Click("boneFollowToggleButtonElement");
            Assert.True(p.Ui(() => C.RenderPanel.BoneFollowView));
            Assert.False(p.Ui(() => C.RenderPanel.ModelFollowView));
            // The second click turns bone follow off again, so later tests start without a follow
            // mode.
            Click("boneFollowToggleButtonElement");
        }

        /// <summary>
        /// Changing the distance editor moves the camera at once, and the register button stores a
        /// property key at the current frame.
        /// </summary>
        [Fact]
        public void J48_CameraSpinEditorsMoveTheCameraAndPropertyKeysAreRegistered()
        {
            p.NewProject();
            Page("cameraPageViewPage");
            // Showing the camera page switches the render panel to camera sequence mode.
            Assert.Equal(SequenceMode.Camera, p.Ui(() => C.RenderPanel.SequenceMode));
            p.Ui(() => F<SpinEdit>("camDistSpinEditor").Value = 30);
            Assert.Equal(30f, p.Ui(() => C.RenderPanel.camera.Radius), 2);
            // The perspective box is flipped from whatever value it starts with, so the test holds
            // either way.
            bool persp = p.Ui(() => F<CheckEdit>("camPerspectiveCheckBox").Checked);
            p.Ui(() => F<CheckEdit>("camPerspectiveCheckBox").Checked = !persp);
            // Press is used because the button sits on a tab page.
            p.Ui(() => Press(F<SimpleButton>("camPropRegistButton")));
            Assert.Contains(p.Ui(() => C.CameraObject.propSequence.propdatalist.ToList()), k => k.frameNumber == 0 && k.Perspective == !persp);
            // Returning to the model page puts the sequence mode back for later tests.
            Page("modelPageViewPage");
        }

        [Fact]
        public void J48_TypingInTheCameraAngleBoxKeepsWhatIsTyped()
        {
            p.NewProject();
            Page("cameraPageViewPage");
            // The TextBox inside the SpinEdit, where typed text goes.
            var box = p.Ui(() => F<SpinEdit>("camXAngleSpinEditor").Controls.OfType<TextBox>().Single());
            // "5" and "1" typed at the caret over the selected text; the page writes each value back (5 as 4.9999999)
            p.Ui(() => { box.SelectAll(); box.SelectedText = "5"; box.SelectedText = "1"; });
            // The typed text stays "51" even though the page writes each value back into the box.
            Assert.Equal("51", p.Ui(() => box.Text));
            // The camera key at frame 0 gets the typed angle, converted here from radians to
            // degrees.
            Assert.Equal(51.0, p.Ui(() => C.CameraObject.CurrentSequence.GetCurrentMotion(0, 0).Quaternion.X * 180 / Math.PI), 3);
            Page("modelPageViewPage");
        }

        [Fact]
        public void J49_CamerasAndCameraLayersAreAddedRenamedAndRemoved()
        {
            p.NewProject();
            // Counts camera objects in the object list, read on the UI thread on each call.
            Func<int> cams = () => p.Ui(() => C.ObjectList.Values.OfType<CameraObject>().Count());
            int n = cams();
            // the camera track's context menu items call these handlers
            p.Ui(() => Call(C, "AddCameraObject", null, EventArgs.Empty));
            Assert.Equal(n + 1, cams());
            // The added camera is the only one that is not the default camera.
            CameraObject added = p.Ui(() => C.ObjectList.Values.OfType<CameraObject>().First(c => !c.IsDefaultCamera));
            // Made the render panel's camera so that the layer calls below act on it.
            p.Ui(() => C.RenderPanel.CameraObject = added);
            p.Ui(() => C.AddCameraMotionStage(added, 1));
            // StageCount[0] goes from one layer to two.
            Assert.Equal(2, p.Ui(() => added.CurrentSequence.StageCount[0]));
            p.Ui(() => C.RenameCameraMotionStage(1, "layer1"));
            p.Ui(() => C.RemoveCameraMotionStage(1));
            Assert.Equal(1, p.Ui(() => added.CurrentSequence.StageCount[0]));
            // Removing the current camera brings the count back and makes the default camera
            // current.
            p.Ui(() => Call(C, "RemoveCameraObject", null, EventArgs.Empty));
            Assert.Equal(n, cams());
            Assert.True(p.Ui(() => C.CameraObject.IsDefaultCamera));
            // With only the default camera left, removing changes nothing.
            p.Ui(() => Call(C, "RemoveCameraObject", null, EventArgs.Empty));
            Assert.Equal(n, cams());
        }

        [Fact]
        public void J50_LightSpinEditorsSetTheLight()
        {
            p.NewProject();
            Page("cameraPageViewPage", "lightPropPageViewPage");
            // The R editor sets the light's ambient red directly; the X editor's 0.5 shows up as a
            // light position X of -50.
            p.Ui(() => F<SpinEdit>("lightRSpinEditor").Value = 0.25m);
            p.Ui(() => F<SpinEdit>("lightPosXSpinEditor").Value = 0.5m);
            Assert.Equal(0.25f, p.Ui(() => C.Light.Ambient.Red), 3);
            Assert.Equal(-50f, p.Ui(() => C.Light.Position.X), 3);
            Assert.Equal(0.6f * 0.69f, p.Ui(() => C.RenderPanel.lightAccessoryAmbient[1].Red), 3); // a light left off keeps the default accessory ambient, the default ambient at the accessory rate
            Page("modelPageViewPage");
        }

        [Fact]
        public void J51_CameraMotionIsExportedAsMvdAndVmd()
        {
            p.NewProject();
            Page("cameraPageViewPage");
            string dir = TestData.NewFolder(), mvd = Path.Combine(dir, "cam.mvd"), vmd = Path.Combine(dir, "cam.vmd");
            // Exports twice: file type index 0 writes the mvd file and index 1 writes the vmd
            // file.
            foreach (var (path, type) in new[] { (mvd, 0), (vmd, 1) })
                Drive(p, () => F<BarItem>("exportVmdButtonElement").PerformClick(), ("ExportCameraDialog", f =>
                {
                    Field<ButtonEdit>(f, "outputFileTextBox").Text = path;
                    Field<RadioGroup>(f, "fileTypeRadioGroup").SelectedIndex = type;
                    Press(Field<SimpleButton>(f, "okButton"));
                }), Ok("MessageBoxForm"));
            Page("modelPageViewPage");
            Assert.True(p.Ui(() => p.Window.Enabled)); // the dialog's end enabled the main window again
            // The first 18 bytes of the mvd file are its signature text.
            Assert.StartsWith("Motion Vector Data", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(mvd), 0, 18));
            using (var r = new BinaryReader(File.OpenRead(vmd)))
            {
                // A vmd file starts with a 30-byte header, then a 20-byte model name.
                Assert.StartsWith("Vocaloid Motion Data 0002", System.Text.Encoding.ASCII.GetString(r.ReadBytes(30)));
                // Bone key count and morph key count are both 0 for a camera-only file.
                r.ReadBytes(20); Assert.Equal(0, r.ReadInt32()); Assert.Equal(0, r.ReadInt32());
                // The camera key count follows and holds at least the project's frame-0 key.
                Assert.True(r.ReadInt32() >= 1);
            }
        }

        [Fact]
        public void J52_SelfShadowAndGravityEditorsSetTheProjectPropertyAndShadowTogglesExclude()
        {
            p.NewProject();
            Page("cameraPageViewPage", "selfShadowPageViewPage");
            // The gravity and LSPSM editors write into the project object's property data.
            p.Ui(() => F<SpinEdit>("gravitySpinEditor").Value = 5);
            p.Ui(() => F<CheckEdit>("lspsmCheckBox").Checked = true);
            var data = p.Ui(() => C.ProjectObject.propSequence.Propdata);
            Assert.Equal(5f, data.Gravity);
            Assert.Equal(SelfShadowMode.LSPSM, data.SelfShadowMode);
            Page("modelPageViewPage");
            // The self shadow toggle flips settings.SelfShadow, and ground shadow ends on only
            // when self shadow ends off, so the two exclude each other.
            bool self = p.Ui(() => F<BarCheckItem>("selfshadowToggleButtonElement").Checked);
            Click("selfshadowToggleButtonElement");
            Assert.Equal(!self, p.Ui(() => C.settings.SelfShadow));
            Assert.Equal(self, p.Ui(() => F<BarCheckItem>("groundShadowToggleButtonElement").Checked && C.settings.GroundShadow));
            // The second click puts self shadow back as it was.
            Click("selfshadowToggleButtonElement");
        }

        [Fact]
        public void J53_FilterControlsSetTheFilterProperty()
        {
            p.NewProject();
            Page("cameraPageViewPage", "filterPageViewPage");
            p.Ui(() => F<CheckEdit>("sepiaCheckBox").Checked = true);
            // A slider value of 50 gives a fade value of 0.5.
            p.Ui(() => F<TrackBarControl>("fadeSlideBar").Value = 50);
            var data = p.Ui(() => C.FilterObject.propSequence.Propdata);
            Assert.True((data.FilterType & FilterType.Sepia) != 0);
            Assert.Equal(0.5f, data.FadeValue, 3);
            // Sepia is cleared so that later tests start without it.
            p.Ui(() => F<CheckEdit>("sepiaCheckBox").Checked = false);
            Page("modelPageViewPage");
        }

        [Fact]
        public void J53_RemovingTheColumnAtFrameZeroOnTheFilterResetsItsFirstKey()
        {
            p.NewProject();
            Page("cameraPageViewPage", "filterPageViewPage");
            // The marker is put at frame 0 so the column removal hits the first key.
            p.Ui(() => C.markerPanel.MarkerPosition = 0);
            Click("removeColumnButtonElement");
            // The first key is reset to a filter property key and not removed.
            Assert.IsType<FilterPropertyData>(p.Ui(() => C.FilterObject.propSequence.propdatalist[0]));
            // Passes through the camera property page before leaving the camera tab.
            Page("cameraPageViewPage", "cameraPropPageViewPage");
            Page("modelPageViewPage");
        }

        [Fact]
        public void J53_AFilterKeyIsCopiedAndPastedOnTheTimeline()
        {
            p.NewProject();
            Page("cameraPageViewPage", "filterPageViewPage");
            // The sepia key is registered at frame 5.
            p.Ui(() => C.markerPanel.MarkerPosition = 5);
            p.Ui(() => F<CheckEdit>("sepiaCheckBox").Checked = true);
            Click("registFrameBarButton");
            // The key list is held and read again after the paste.
            var keys = p.Ui(() => C.FilterObject.propSequence.propdatalist);
            // As a click on the key at 5 on the filter row, with the mouse over the timeline.
            p.Ui(() => { C.FocusedPanel = FocusPanelType.Sequence; C.ActiveSequencePanel.ClearSelectItems(); keys.Single(k => k.FrameNumber == 5).Selected = true; C.KeyFrameSelected(C.ActiveSequencePanel); });
            // The filter object's own copy of the selection is filed as the row's copy, which Copy puts on the clipboard.
            var own = p.Ui(() => C.FilterObject.GetSelectedKeyFrames(0, 0, false).data[C.FilterObject.ID][FrameItemType.FilterProperty]);
            // The selection as the timeline row reports it, which Copy uses.
            var row = p.Ui(() => C.ActiveSequencePanel.GetSelectedKeyFrames(false).data[C.FilterObject.ID][FrameItemType.FilterProperty]);
            Assert.Equal(row.Keys, own.Keys);
            Assert.Equal(row.Values.Single()[0], own.Values.Single()[0]);
            Click("copyBarButton");
            p.Ui(() => C.markerPanel.MarkerPosition = 20);
            Click("pasteBarButton");
            // 0 is the project's initial key, 5 the registered key and 20 the pasted one.
            Assert.Equal(new long[] { 0, 5, 20 }, p.Ui(() => keys.Select(k => k.FrameNumber).ToArray()));
            // The pasted key carries the sepia flag of the copied key.
            Assert.True(p.Ui(() => (keys[2].FilterType & FilterType.Sepia) != 0));
            p.Ui(() => F<CheckEdit>("sepiaCheckBox").Checked = false);
            Page("modelPageViewPage");
        }

        [Fact]
        public void J54_BackgroundColourButtons()
        {
            p.NewProject();
            // White sets red to 1; black then sets green to 0.
            Click("bgWhiteToggleButtonElement");
            Assert.Equal(1f, p.Ui(() => C.BackgroundColor.Red));
            Click("bgBlackToggleButtonElement");
            Assert.Equal(0f, p.Ui(() => C.BackgroundColor.Green));
            // The colour dialog's chosen pure blue becomes the background colour.
            Drive(p, () => F<BarItem>("backColorBarButtonItem").PerformClick(), ("ColorPickerDialog", f =>
            {
                ((ColorPickerDialog)f).Color = Color.FromArgb(255, 0, 0, 255);
                Press(Field<SimpleButton>(f, "okButton"));
            }));
            Assert.Equal(1f, p.Ui(() => C.BackgroundColor.Blue));
            Assert.Equal(0f, p.Ui(() => C.BackgroundColor.Red));
        }

        [Fact]
        public void J55_BackgroundImageFromTheScreenDialog()
        {
            p.NewProject();
            string png = Path.Combine(TestData.NewFolder(), "bg.png");
            // A 4-by-4 PNG file, used as the background image.
            using (var b = new Bitmap(4, 4)) b.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            // Screen choice 1 with an image file turns the background image on.
            Drive(p, () => F<BarItem>("screenPropertyButtonElement").PerformClick(), ("ScreenImageDialog", f =>
            {
                ((ScreenImageDialog)f).imageFileTextBox.Text = png;
                ((ScreenImageDialog)f).screenRadioGroup.SelectedIndex = 1;
                Press(Field<SimpleButton>(f, "okButton"));
            }));
            Assert.Equal(png, p.Ui(() => C.RenderPanel.backgroundImageControl.ImageFileName));
            Assert.True(p.Ui(() => C.GetBackgroundPictureEnable()));
            // Choice 3 turns the image off and shows the first camera on the screen.
            Drive(p, () => F<BarItem>("screenPropertyButtonElement").PerformClick(), ("ScreenImageDialog", f =>
            {
                ((ScreenImageDialog)f).screenRadioGroup.SelectedIndex = 3;
                Press(Field<SimpleButton>(f, "okButton"));
            }));
            Assert.False(p.Ui(() => C.GetBackgroundPictureEnable()));
            Assert.Equal(p.Ui(() => C.RenderPanel.cameralist[0].Name), p.Ui(() => C.RenderPanel.CameraToScreen));
            // a movie: the video decoding is a stand-in, so only the program's own bookkeeping is checked
            string avi = Path.Combine(Path.GetDirectoryName(png), "bg.avi");
            // A small AVI file for the movie choice.
            File.WriteAllBytes(avi, System.Text.Encoding.ASCII.GetBytes("RIFF\u0004\0\0\0AVI "));
            // Choice 2 with a movie file turns the background movie on and clears the camera shown
            // on the screen.
            Drive(p, () => F<BarItem>("screenPropertyButtonElement").PerformClick(), ("ScreenImageDialog", f =>
            {
                ((ScreenImageDialog)f).movieFileTextBox.Text = avi;
                ((ScreenImageDialog)f).screenRadioGroup.SelectedIndex = 2;
                Press(Field<SimpleButton>(f, "okButton"));
            }));
            Assert.Equal(avi, p.Ui(() => C.RenderPanel.backgroundMovieControl.ImageFileName));
            Assert.True(p.Ui(() => C.GetBackgroundMovieEnable()));
            Assert.Null(p.Ui(() => C.RenderPanel.CameraToScreen));
            // The movie is turned off so later tests start without it.
            p.Ui(() => C.EnableBackgroundMovie(false));
        }

        [Fact]
        public void J56_DisplayTogglesMirrorTheirTwinAndSetTheController()
        {
            p.NewProject();
            bool axis = p.Ui(() => C.ShowGroundAndAxis);
            // The axis toggle changes the controller and also checks its twin button.
            Click("showAxisToggleButtonElement");
            Assert.Equal(!axis, p.Ui(() => C.ShowGroundAndAxis));
            Assert.Equal(!axis, p.Ui(() => F<BarCheckItem>("showAxisdBarToggleButton").Checked));
            // Clicking the twin puts the axis display back.
            Click("showAxisdBarToggleButton");
            Assert.Equal(axis, p.Ui(() => C.ShowGroundAndAxis));
            // Wireframe is turned on and then off again.
            Click("wireframeToggleButtonElement");
            Assert.True(p.Ui(() => C.settings.WireFrame));
            Click("wireframeToggleButtonElement");
        }
    }
}
