/*
 * Switches the render panel into a mode for rendering one still picture at a chosen size. Start
 * resizes the back buffer to that size with immediate presentation and an alpha-capable format,
 * and picks a clear colour. End restores the presentation settings copied at construction. Render
 * points the captions, sprite and background controls at the output size, draws the scene at the
 * current time, then sets them back to the panel's own size. The update and mouse handlers are
 * empty, so in this state nothing advances or reacts to input.
 */
using System;
using SlimDX.Direct3D9;
using SlimDX;
using System.Drawing;

namespace MikuMikuMoving
{
    class RenderPanelRenderPictureState : RenderPanelState
    {
        private Size Size;
        /// <summary>
        /// Copy made with Clone at construction. End restores back-buffer width, height,
        /// presentation interval and format from it.
        /// </summary>
        private PresentParameters oldpp;
        private bool Transparent;
        private Color4 BackColor;

        public RenderPanelRenderPictureState(PresentParameters pp, int width, int height, bool transparent)
        {
            oldpp = pp.Clone();
            Size = new Size(width, height);
            Transparent = transparent;
        }

        public override void Start(RenderPanel renderpanel)
        {
            renderpanel.ChangeRenderParameters(Size.Width, Size.Height, PresentInterval.Immediate, Format.A8R8G8B8);
            if (Transparent)
            {
                // A fully transparent clear colour; with the A8R8G8B8 buffer set in Start, areas
                // where nothing is drawn keep zero alpha.
                BackColor = new Color4(0, 0, 0, 0);
            }
            else
            {
                BackColor = renderpanel.BackgroundColor;
            }

            // Sets a static flag shared by all motion sequences; End does not set it back.
            MotionSequence.EnableSpline = true;
        }

        public override void End(RenderPanel renderpanel)
        {
            renderpanel.ChangeRenderParameters(oldpp.BackBufferWidth, oldpp.BackBufferHeight, oldpp.PresentationInterval, oldpp.BackBufferFormat);
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {

        }

        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
        }

        public override void Render(RenderPanel renderpanel, Device device)
        {
            Size rcScene = renderpanel.Size;
            renderpanel.CaptionManager.ScreenSizeChanged(Size);

            renderpanel.sprite.OnWindowSizeChanged(Size);
            renderpanel.backgroundImageControl.ScreenSizeChanged(Size);
            renderpanel.backgroundMovieControl.ScreenSizeChanged(Size);

            // The aspect ratio comes from the device viewport, not from the panel size saved in
            // rcScene.
            renderpanel.camera.Aspect = (float)device.Viewport.Width / device.Viewport.Height;

            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, BackColor, 1.0f, 0);

            device.BeginScene();

            // Blends alpha separately with the Maximum operation, which ignores the blend factors.
            // Each pixel's stored alpha becomes the larger of source and destination, so anything
            // drawn over a transparent clear makes that pixel opaque to its own degree.
            device.SetRenderState(RenderState.SeparateAlphaBlendEnable, true);
            device.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Maximum);
            device.SetRenderState(RenderState.SourceBlendAlpha, Blend.One);
            device.SetRenderState(RenderState.DestinationBlendAlpha, Blend.One);

            // Lights and the project are moved to frame CurrentTime × FPS before the 3D pass
            // draws.
            foreach (LightObject lit in renderpanel.lightlist)
            {
                lit.Seek(renderpanel.CurrentTime * SystemController.FPS);
            }
            renderpanel.projectObject.Seek(renderpanel.CurrentTime * SystemController.FPS);

            RenderBase(renderpanel, device);

            renderpanel.sprite.Begin();

            // 2D layers are drawn in this order: background image, background movie, plugin screen
            // objects, then captions if visible.
            renderpanel.backgroundImageControl.Render(renderpanel.sprite, renderpanel);
            renderpanel.backgroundMovieControl.Render(renderpanel.sprite, renderpanel);

            renderpanel.PluginManager.ScreenObjects.Render2D(renderpanel.sprite, renderpanel, true);

            if (renderpanel.CaptionManager.Visible)
            {
                renderpanel.CaptionManager.Render(renderpanel.sprite, renderpanel);
            }

            renderpanel.sprite.End();

            device.SetRenderState(RenderState.SeparateAlphaBlendEnable, false);
            device.EndScene();

            // Restores the panel's own size on each component changed at the start of Render.
            renderpanel.CaptionManager.ScreenSizeChanged(rcScene);
            renderpanel.sprite.OnWindowSizeChanged(rcScene);
            renderpanel.backgroundImageControl.ScreenSizeChanged(rcScene);
            renderpanel.backgroundMovieControl.ScreenSizeChanged(rcScene);
        }

        /// <summary>
        /// Always presents directly; forceImmidiate is not used here.
        /// </summary>
        public override void Present(RenderPanel renderpanel, Device device, bool forceImmidiate)
        {
            device.Present();
        }

        public override void MouseDown(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
        }

        public override void MouseMove(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
        }

        public override void MouseUp(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
        }

        public override void MouseEnter(RenderPanel renderpanel, EventArgs e)
        {
        }

        public override void MouseWheel(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
        }

        public override void MouseDoubleClick(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
        {
        }
    }
}
