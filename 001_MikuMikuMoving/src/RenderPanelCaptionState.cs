/*
 * Render-panel state for editing captions. Start puts the panel into caption sequence mode and
 * turns on spline motion. Update moves cameras, models, controls and the background movie to the
 * current time. Render draws the 3D scene, then a line pass, then a sprite pass holding
 * backgrounds, plugin screen objects, captions and controls, then the range-selection outline.
 * Mouse input goes to the panel's CaptionManager before the base handlers. A double click that no
 * caption consumes adds a new caption at the cursor.
 */
using System.Drawing;
using SlimDX.Direct3D9;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class RenderPanelCaptionState : RenderPanelEditingState
    {
        public override void Start(RenderPanel renderpanel)
        {
            renderpanel.SetSequenceMode(SequenceMode.Caption);
            MotionSequence.EnableSpline = true;
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {
            UpdateCameraEnable(renderpanel, current);

            // ScreenCamera may be null; it is sought only when present.
            if (renderpanel.ScreenCamera != null) renderpanel.ScreenCamera.Seek(current);

            KinectProcess(renderpanel);

            renderpanel.UpdateModelBones(current, physicsElapsedTime);

            FollowCamera(renderpanel, current);

            // Controls get the elapsed times, not the absolute time used by the seeks above.
            renderpanel.UpdateControls(motionElapsedTime, physicsElapsedTime);


            renderpanel.backgroundMovieControl.Seek(current);
        }

        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.NormalUpdate(renderpanel, physicsElapsedTime);
        }

        public override void Render(RenderPanel renderpanel, Device device)
        {
            // Color, depth and stencil are cleared every frame, with depth set to 1.0 and stencil
            // to 0, before BeginScene.
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1.0f, 0);
            device.BeginScene();

            RenderBase(renderpanel, device);

            // Control lines get their own Begin/End pass, closed before the sprite pass opens, so
            // the two batches never nest.
            renderpanel.line.Begin();
            renderpanel.controls.ForEach(ctrl => ctrl.RenderLine(renderpanel.line, renderpanel));
            renderpanel.line.End();

            renderpanel.sprite.Begin();

            //スクリーンモード時はバックグラウンドが微妙に移動する可能性があるので背景系は書き込まない
            if (!renderpanel.MovieScreen && renderpanel.EnableObjectScreen)
            {
                renderpanel.backgroundImageControl.Render(renderpanel.sprite, renderpanel);
                renderpanel.backgroundMovieControl.Render(renderpanel.sprite, renderpanel);
            }
            // Within the sprite batch the items are submitted in this order: backgrounds, plugin
            // screen objects, captions, then controls.
            renderpanel.PluginManager.ScreenObjects.Render2D(renderpanel.sprite, renderpanel, true);
            renderpanel.CaptionManager.Render(renderpanel.sprite, renderpanel);
            renderpanel.controls.ForEach(ctrl => ctrl.Render(renderpanel.sprite, renderpanel));

            renderpanel.sprite.End();

            // While a range selection is in progress, its points are drawn with a 2-pixel
            // patterned line. Width, pattern and scale are then put back to 1, -1 (all bits set, a
            // solid line) and 1, so later line drawing starts from the plain settings.
            if (renderpanel.editorAction == EditorActionType.RangeSelect)
            {
                renderpanel.line.Width = 2.0f;
                renderpanel.line.Pattern = 1;
                renderpanel.line.PatternScale = 0.0001f;
                renderpanel.line.Begin();
                renderpanel.line.Draw(RangeSelectPoints, RangeSelectColor);
                renderpanel.line.End();
                renderpanel.line.Width = 1.0f;
                renderpanel.line.Pattern = -1;
                renderpanel.line.PatternScale = 1.0f;
            }

            device.EndScene();
        }

        public override void Present(RenderPanel renderpanel, Device device, bool forceImmidiate)
        {
            if (forceImmidiate)
            {
                // DoNotWait makes Present return instead of blocking when the device is not ready
                // to present.
                device.Present(SlimDX.Direct3D9.Present.DoNotWait);
            }
            else
            {
                device.Present();
            }
        }

        public override void MouseDown(RenderPanel renderpanel, MouseEventArgs e)
        {
            // CaptionManager returns false when it did not take the click, and only then does the
            // panel take keyboard focus. The base handler runs in both cases.
            if (!renderpanel.CaptionManager.MouseDown(renderpanel, e))
            {
                renderpanel.Focus();
            }
            base.MouseDown(renderpanel, e);
        }

        public override void MouseMove(RenderPanel renderpanel, MouseEventArgs e)
        {
            renderpanel.CaptionManager.MouseMove(e);
            base.MouseMove(renderpanel, e);
        }

        public override void MouseUp(RenderPanel renderpanel, MouseEventArgs e)
        {
            renderpanel.CaptionManager.MouseUp(e);
            base.MouseUp(renderpanel, e);
        }

        public override void MouseDoubleClick(RenderPanel renderpanel, MouseEventArgs e)
        {
            // A double click not consumed by an existing caption adds a caption at the cursor,
            // passing 0, 100 and 10 as fixed arguments and the panel size. The base double-click
            // handler is not called here.
            if(!renderpanel.CaptionManager.DoubleClick(e))
            {
                renderpanel.CaptionManager.AddCaption(renderpanel.Device, renderpanel, e.Location.X, e.Location.Y, 0, 100, 10, renderpanel.Size);
            }
        }

        public override void End(RenderPanel renderpanel)
        {
            base.End(renderpanel);
        }

        public override bool ModelEditing
        {
            get { return false; }
        }
    }
}
