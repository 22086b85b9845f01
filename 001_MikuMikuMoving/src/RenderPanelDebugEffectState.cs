using System;
using System.Windows.Forms;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Render state while an effect is stepped through in the debugger. The scene is drawn as in
    /// editing, but from the debug render thread, so mouse input is ignored. SetSurface shows the
    /// target a paused command drew into while the render thread waits.
    /// </summary>
    class RenderPanelDebugEffectState : RenderPanelEditingState
    {
        private Surface backBuffer;

        /// <summary>
        /// Outside a frame render target 0 is the back buffer, so it is kept here.
        /// </summary>
        public override void Start(RenderPanel renderpanel)
        {
            base.Start(renderpanel);
            backBuffer = renderpanel.Device.GetRenderTarget(0);
        }

        /// <summary>
        /// Called mid-scene: the scene is closed, the surface copied to the back buffer (unless
        /// it is the back buffer), presented, and the scene reopened for the remaining commands.
        /// </summary>
        public void SetSurface(RenderPanel renderpanel, Surface surface)
        {
            Device device = renderpanel.Device;
            device.EndScene();
            if (backBuffer != null && surface != backBuffer)
            {
                device.StretchRectangle(surface, backBuffer, TextureFilter.Linear);
            }
            device.Present();
            device.BeginScene();
        }

        public override void MouseDown(RenderPanel renderpanel, MouseEventArgs e)
        {
        }

        public override void MouseMove(RenderPanel renderpanel, MouseEventArgs e)
        {
        }

        public override void MouseUp(RenderPanel renderpanel, MouseEventArgs e)
        {
        }

        public override void MouseEnter(RenderPanel renderpanel, EventArgs e)
        {
        }

        public override void MouseWheel(RenderPanel renderpanel, MouseEventArgs e)
        {
        }

        public override void MouseDoubleClick(RenderPanel renderpanel, MouseEventArgs e)
        {
        }
    }
}
