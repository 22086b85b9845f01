/*
 * Compiles small plugin sources at run time into the Plugins folder beside the program and drives
 * the results through the ribbon and the plugin Scene API. The constructor builds the AddKey and
 * Step plugins and has the running program load them. A static flag stops later test instances
 * from building or loading them again. Each test resets to a new project, acts on the UI thread
 * through the shared fixture, and checks the program's own sequences or controls. The last test
 * starts a separate process with a third plugin and counts through a file how often its panel is
 * created.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Microsoft.CSharp;
using Xunit;

namespace MikuMikuMoving.Tests
{
    /// <summary>Plugins built into the Plugins folder beside the exe and loaded by the program's own PluginManager.</summary>
    [Collection("program")]
    public class PluginJobTests
    {
        /// <summary>
        /// Put in front of every plugin source, so the interface types and the Base members
        /// resolve.
        /// </summary>
        const string Usings = "using System; using System.Drawing; using System.Windows.Forms; using MikuMikuPlugin;\n";
        /// <summary>
        /// The members every plugin here shares. The {0} GUID and {1} caption are filled by
        /// string.Replace, not string.Format, because the literal braces of the code would make
        /// Format throw. The caption is both Text and EnglishText, and Button finds the ribbon item
        /// by it.
        /// </summary>
        const string Base = "public Guid GUID { get { return new Guid(\"{0}\"); } } public string Description { get { return \"test\"; } }"
            + " public IWin32Window ApplicationForm { get; set; } public Scene Scene { get; set; } public string Text { get { return \"{1}\"; } }"
            + " public string EnglishText { get { return \"{1}\"; } } public Image Image { get { return null; } } public Image SmallImage { get { return null; } } public void Dispose() {}";

        // A command plugin as the README's example: a key frame for the active model's first bone at the marker.
        const string Command = Usings + "public class AddKey : ICommandPlugin { BASE public void Run(CommandArgs e) { Bone b = Scene.ActiveModel.Bones[0];"
            + " b.Layers[0].Frames.AddKeyFrame(new MotionFrameData(Scene.MarkerPosition, b.CurrentLocalMotion.Move, b.CurrentLocalMotion.Rotation)); } }";
        // A resident plugin that moves the marker on by one each frame while it is switched on.
        const string Resident = Usings + "public class Step : IResidentPlugin { BASE public void Initialize() {} public void Enabled() {} public void Disabled() {}"
            + " public void Update(float frame, float elapsed) { Scene.MarkerPosition = Scene.MarkerPosition + 1; } }";

        /// <summary>
        /// Static, so the flag outlives each per-test instance of this class; only the first
        /// instance builds and loads the plugins.
        /// </summary>
        static bool loaded;
        readonly ProgramFixture p;

        public PluginJobTests(ProgramFixture p)
        {
            this.p = p;
            if (loaded) return;
            // The folder beside the assembly that holds Game.
            string dir = Path.Combine(Path.GetDirectoryName(typeof(Game).Assembly.Location), "Plugins");
            Directory.CreateDirectory(dir);
            // The BASE token in the source is replaced by Base, with a fresh GUID per plugin.
            Build(dir, "AddKey", Command.Replace("BASE", Base.Replace("{0}", Guid.NewGuid().ToString()).Replace("{1}", "Add key")));
            Build(dir, "Step", Resident.Replace("BASE", Base.Replace("{0}", Guid.NewGuid().ToString()).Replace("{1}", "Step")));
            // The folder is read as at start-up (Form.TopForm.cs calls the same LoadPlugins once the window is set up).
            p.Ui(() => p.Controller.LoadPlugins(p.Window));
            // Set only once loading has returned, so a failed Build assertion leaves it false and
            // the next test tries again.
            loaded = true;
        }

        /// <summary>
        /// Writes dir/name.dll. A failing compile fails the test with every compiler error joined
        /// by newlines.
        /// </summary>
        static void Build(string dir, string name, string code)
        {
            // The plugin API assembly is referenced by path, so the compiled plugin binds to the
            // same assembly the program loads.
            string api = typeof(MikuMikuPlugin.IBasePlugin).Assembly.Location;
            var options = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", api }, Path.Combine(dir, name + ".dll"));
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(options, code);
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Errors.Cast<CompilerError>()));
        }

        T Field<T>(string name) => ProgramFixture.Field<T>(p.Window, name);

        /// <summary>
        /// Looks for the first item in the named ribbon group whose caption matches the plugin's
        /// Text. It gives null when there is none, and runs on the UI thread because the ribbon
        /// belongs to it.
        /// </summary>
        BarItem Button(string group, string caption) =>
            p.Ui(() => Field<RibbonPageGroup>(group).ItemLinks.Cast<BarItemLink>().Select(l => l.Item).FirstOrDefault(i => i.Caption == caption));

        [Fact]
        public void CommandPluginIsLoadedShownAndRunOnTheActiveModel()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            Assert.NotNull(p.OpenModel(TestData.Pmx(dir)));
            // The same Scene type a plugin is handed, built on the fixture's controller.
            var scene = new MikuMikuMoving.Plugin.Scene(p.Controller);
            // With the marker at 7, AddKey's key is expected at frame 7.
            p.Ui(() => scene.MarkerPosition = 7);

            BarItem button = Button("commandPluginRibbonPageGroup", "Add key");
            Assert.NotNull(button);
            p.Ui(() => button.PerformClick());

            // Reads the first entry of motiondata and its first layer, as the frames the plugin's
            // Bones[0].Layers[0] should have written.
            var frames = p.Ui(() => (p.Controller.ActiveObject.CurrentSequence as MotionSequence).motiondata[0][0].Select(f => f.FrameNumber).ToList());
            // FrameNumber is compared as a long, hence 7L.
            Assert.Contains(7L, frames);
            Assert.True(p.Controller.Changed);
        }

        [Fact]
        public void ResidentPluginUpdatesEachFrameOnlyWhileSwitchedOn()
        {
            p.NewProject();
            var scene = new MikuMikuMoving.Plugin.Scene(p.Controller);
            var toggle = (BarCheckItem)Button("residentPluginRibbonPageGroup", "Step");
            Assert.NotNull(toggle);
            long before = p.Ui(() => scene.MarkerPosition);
            p.WaitFrames(5);
            // While the toggle is off, five idle passes must leave the marker where it was.
            Assert.Equal(before, p.Ui(() => scene.MarkerPosition));

            p.Ui(() => toggle.Checked = true);
            p.WaitFrames(10);
            p.Ui(() => toggle.Checked = false);
            long moved = p.Ui(() => scene.MarkerPosition);
            // Only a rise is checked, not that it equals the ten passes waited.
            Assert.True(moved > before);
            p.WaitFrames(5);
            // Once switched off, the marker must stay at the value it reached.
            Assert.Equal(moved, p.Ui(() => scene.MarkerPosition));
        }

        [Fact]
        public void SceneFrameCollectionsReadAndWriteTheProgramsSequences()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            Assert.NotNull(p.OpenModel(TestData.Pmx(dir)));
            var scene = new MikuMikuMoving.Plugin.Scene(p.Controller);
            var frames = p.Ui(() => scene.ActiveModel.Bones[1].Layers[0].Frames);
            // A key for the bone at index 1 at frame 12, lifted 2 on Y, with the identity rotation
            // (0,0,0,1).
            p.Ui(() => frames.AddKeyFrame(new MikuMikuPlugin.MotionFrameData(12, new DxMath.Vector3(0, 2, 0), new DxMath.Quaternion(0, 0, 0, 1))));
            var seq = (MotionSequence)p.Controller.ActiveObject.CurrentSequence;
            // Searches the first layer of every bone. Single fails unless exactly one key sits at
            // frame 12.
            var own = p.Ui(() => seq.motiondata.SelectMany(b => b[0]).Single(f => f.frameNumber == 12));
            Assert.Equal("頭", own.boneName);
            // Compared to 3 decimal places.
            Assert.Equal(2f, own.position.Y, 3);

            // The same key must also read back through the plugin API, then vanish from it once
            // removed.
            Assert.Contains(p.Ui(() => frames.GetKeyFrames()), f => f.FrameNumber == 12 && Math.Abs(f.Position.Y - 2) < 1e-3);
            p.Ui(() => frames.RemoveKeyFrame(12));
            Assert.DoesNotContain(p.Ui(() => frames.GetKeyFrames()), f => f.FrameNumber == 12);
        }

        [Fact]
        public void CameraKeyRemovedAtFrameZeroResetsToTheDefaultPerspectiveKey()
        {
            p.NewProject();
            var scene = new MikuMikuMoving.Plugin.Scene(p.Controller);
            var frames = p.Ui(() => scene.Cameras[0].Layers[0].Frames);
            // Frame 0 keeps a key: the camera and property keys there are reset to the defaults, which draw in perspective.
            p.Ui(() => frames.RemoveKeyFrame(0));
            // Removing the frame 0 key still leaves a property key at index 0, and that key must
            // report perspective.
            Assert.True(p.Ui(() => p.Controller.CameraObject.propSequence.propdatalist[0].Perspective));
        }

        [Fact]
        public void AudioClipMovedPastAnotherInItsOwnTrackIsHeldOnceBesideIt()
        {
            p.NewProject();
            string dir = TestData.NewFolder();
            var scene = new MikuMikuMoving.Plugin.Scene(p.Controller);
            var track = p.Ui(() => scene.AudioTracks[0]);
            // The file names of track 0's clips, in the order the program's list holds them.
            Func<string[]> names = () => p.Ui(() => p.Controller.AudioSequence.Tracks[0].mediaList.Select(m => Path.GetFileName(m.FilePath)).ToArray());
            // Two one-second clips: a at frame 0 and b at frame 60.
            Assert.True(p.Ui(() => track.AddAudio(TestData.Wav(dir, 1.0, "a"), 0) && track.AddAudio(TestData.Wav(dir, 1.0, "b"), 60)));
            // By the track object, then by the track's ID: each time the clip goes past the other one.
            Assert.True(p.Ui(() => track.Audios[0].Move(track, 100)));
            // Moving a to frame 100 takes it past b, so the list order becomes b, a.
            Assert.Equal(new[] { "b.wav", "a.wav" }, names());
            // Audios[1] is now a. Moving it by track ID 0 to frame 0 puts it back in front.
            Assert.True(p.Ui(() => track.Audios[1].Move(0, 0)));
            Assert.Equal(new[] { "a.wav", "b.wav" }, names());
            // To another track.
            Assert.True(p.Ui(() => track.Audios[1].Move(1, 0)));
            Assert.Equal(new[] { "a.wav" }, names());
            // Single shows b is held once on track 1 and nowhere else.
            Assert.Equal("b.wav", p.Ui(() => Path.GetFileName(scene.AudioTracks[1].Audios.Single().FileName)));
        }

        [Fact]
        public void J81_PluginWithItsOwnPanelGetsOneTabAtStart()
        {
            // In the folder when the program is started again as a user starts it (a first start here: the saved and the
            // system language differ, so the language is switched); each panel it hands out for a tab is counted.
            string exe = AppDomain.CurrentDomain.BaseDirectory, dir = Path.Combine(exe, "Plugins"), count = Path.Combine(dir, "Panel.count");
            // CreateControl appends one "+" to the count file. Its path is written into the source
            // as a verbatim string.
            Build(dir, "Panel", Usings + "public class Panel : IHaveUserControl { " + Base.Replace("{0}", Guid.NewGuid().ToString()).Replace("{1}", "Panel")
                + " public UserControl CreateControl() { System.IO.File.AppendAllText(@\"" + count + "\", \"+\"); return new UserControl(); } }");
            // A new process under mono, apart from the fixture's program.
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(exe, "MikuMikuMoving.exe") + "\"") { UseShellExecute = false, WorkingDirectory = exe }))
                try
                {
                    // Its splash is up while the main window is set up, and closes once that is done.
                    for (int i = 0; i < 240 && !File.Exists(count); i++) System.Threading.Thread.Sleep(500);
                    Assert.Equal("", ProjectJobTests.WaitWindow("^SplashForm$", false));
                    // Exactly one "+" means CreateControl ran once, so the panel got one tab.
                    Assert.Equal("+", File.ReadAllText(count));
                }
                finally { program.Kill(); File.Delete(Path.Combine(dir, "Panel.dll")); File.Delete(count); }
        }
    }
}
