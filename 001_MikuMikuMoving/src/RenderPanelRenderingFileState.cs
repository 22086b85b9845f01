/*
 * Drives the render panel while frames are rendered to a file. Start sets up separate alpha
 * blending, clears caption selections and turns spline interpolation on, and End turns separate
 * alpha blending off again. Update seeks everything to the current time with fewer conditions than
 * during playback, and records the play time in seconds. Render draws the background, the scene,
 * plugin 2D objects and captions, but no editor controls, debug previews or information text.
 * Every mouse handler is empty, so input is ignored during output.
 */
using System;
using System.Windows.Forms;

using SlimDX.Direct3D9;


namespace MikuMikuMoving
{
    class RenderPanelRenderingFileState : RenderPanelState
    {
        public override void Start(RenderPanel renderpanel)
        {
            // With the Maximum operation and One/One factors, the output alpha is the larger of
            // the source and destination alpha. For example, 0.3 drawn over 0.8 leaves 0.8.
            renderpanel.Device.SetRenderState(RenderState.SeparateAlphaBlendEnable, true);
            renderpanel.Device.SetRenderState(RenderState.BlendOperationAlpha, BlendOperation.Maximum);
            renderpanel.Device.SetRenderState(RenderState.SourceBlendAlpha, Blend.One);
            renderpanel.Device.SetRenderState(RenderState.DestinationBlendAlpha, Blend.One);

            renderpanel.CaptionManager.ClearAllSelections();

            MotionSequence.EnableSpline = true;
        }

        public override void End(RenderPanel renderpanel)
        {
            renderpanel.Device.SetRenderState(RenderState.SeparateAlphaBlendEnable, false);
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            UpdateCameraEnable(renderpanel, current);
            // The screen camera and CameraObject are seeked in every sequence mode, unlike the
            // playing state.
            if (renderpanel.ScreenCamera != null)
            {
                renderpanel.ScreenCamera.Seek(current);
            }

            renderpanel.UpdateModelBones_Absolute(current, motionElapsedTime, physicsElapsedTime);
            renderpanel.CameraObject.Seek(current);

            // Lights are seeked without checking for plugin updates.
            foreach (LightObject light in renderpanel.lightlist)
            {
                light.Seek(current);
            }

            renderpanel.projectObject.Seek(current);

            FollowCamera(renderpanel, current);

            renderpanel.CaptionManager.Seek((float)current);

            renderpanel.backgroundMovieControl.Seek(current);

            // Converts the current frame into seconds. For example, current 90 at 30 FPS gives a
            // PlayTime of 3.
            SystemController.PlayTime = (float)(current / SystemController.FPS);
        }

        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.PlayingUpdate(renderpanel, physicsElapsedTime);
        }

        public override void Render(RenderPanel renderpanel, SlimDX.Direct3D9.Device device)
        {
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1.0f, 0);
            device.BeginScene();

            renderpanel.sprite.Begin();
            if (!renderpanel.MovieScreen && renderpanel.EnableObjectScreen)
            {
                renderpanel.backgroundImageControl.Render(renderpanel.sprite, renderpanel);
                renderpanel.backgroundMovieControl.Render(renderpanel.sprite, renderpanel);
            }
            renderpanel.sprite.End();

            RenderBase(renderpanel, device);

            renderpanel.sprite.Begin();
            // The depth test is turned off so plugin objects and captions draw on top of the
            // scene.
            device.SetRenderState(RenderState.ZEnable, false);
            renderpanel.PluginManager.ScreenObjects.Render2D(renderpanel.sprite, renderpanel, true);

            if (renderpanel.CaptionManager.Visible)
            {
                renderpanel.CaptionManager.Render(renderpanel.sprite, renderpanel);
            }
            renderpanel.sprite.End();
            
            device.EndScene();
        }

        public override void Present(RenderPanel renderpanel, SlimDX.Direct3D9.Device device, bool forceImmidiate)
        {
            device.Present();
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
