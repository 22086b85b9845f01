using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class MediaJobTests
    {
        readonly ProgramFixture p;
        public MediaJobTests(ProgramFixture p) { this.p = p; }

        [Fact]
        public void J62_OpenWavPutsClipOfItsLengthAtTheMarker()
        {
            p.NewProject();
            string wav = TestData.Wav(TestData.NewFolder(), 2.0);
            // The ribbon button opens an OpenFileDialog whose OK calls OpenAudioFile(path).
            var media = p.Ui(() => { p.Controller.markerPanel.MarkerPosition = 15; p.Controller.OpenAudioFile(wav); return p.Controller.AudioSequence.Tracks.SelectMany(t => t.mediaList).Single(); });
            Assert.Equal(15, media.StartFrame);
            Assert.Equal(60, media.DurationFrame, 0);
            Assert.NotNull(media.WaveData.images);
        }

        [Fact]
        public void J57_RenderPictureWritesFileAtRequestedSize()
        {
            p.NewProject();
            string png = Path.Combine(TestData.NewFolder(), "shot.png");
            // The dialog's OK opens a SaveFileDialog, whose OK calls RenderToPicture with the path.
            Assert.True(p.Ui(() => p.Controller.RenderToPicture(p.Window, png, 320, 200, true)));
            using (var im = System.Drawing.Image.FromFile(png)) Assert.Equal(new System.Drawing.Size(320, 200), im.Size);
        }
    }
}
