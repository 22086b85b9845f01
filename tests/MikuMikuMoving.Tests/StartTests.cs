/*
 * Checks that the shared program's main window is visible and that its time advances.
 */
using System.Threading;
using Xunit;

namespace MikuMikuMoving.Tests
{
    [Collection("program")]
    public class StartTests
    {
        readonly ProgramFixture p;
        public StartTests(ProgramFixture p) { this.p = p; }

        [Fact]
        public void MainWindowOpensAndTheFrameLoopRuns()
        {
            Assert.True(p.Ui(() => p.Window.Visible));
            Assert.NotNull(p.Controller.RenderPanel);
            double t0 = p.Ui(() => p.Controller.Time);
            // Time read before and after a 300 ms sleep must have grown.
            Thread.Sleep(300);
            Assert.True(p.Ui(() => p.Controller.Time) > t0);
        }
    }
}
