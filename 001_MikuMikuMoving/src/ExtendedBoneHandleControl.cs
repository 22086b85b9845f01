/*
 * Draws a bone manipulation handle and works out which part of it is under the mouse. The handle
 * is a mesh loaded from an embedded resource plus three colored axis lines, and Contains maps mesh
 * subsets 0–2 to Arote_X/Y/Z, 3 to Rrote_Z, 4 to Center and 5–7 to Move_X/Y/Z. UpdateLocation
 * computes HandleMatrix, the subset count and the screen center that Render and Contains then rely
 * on, so it should run before them each frame. Contains and CenterContains set
 * SelectedMaterialIndex, SelectPosition and overed. OnMouseDown latches overed into moving,
 * OnMouseMove hands each move to the base class's matching rotate or move handler, and OnMouseUp
 * clears moving. Subset 3 alone is drawn and hit-tested with a camera-facing, distance-scaled
 * matrix instead of HandleMatrix.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    class ExtendedBoneHandleControl : BoneHandleControl
    {
        /// <summary>
        /// Handle mesh whose subsets are drawn and hit-tested one at a time by index; released in
        /// Dispose.
        /// </summary>
        protected Mesh mesh;

        /// <summary>
        /// Six ColoredVertex values forming three line segments from the origin, drawn as a
        /// LineList in Render.
        /// </summary>
        protected VertexBuffer vs;

        /// <summary>
        /// World transform for every subset except 3, and the space the hit-test ray is moved into.
        /// UpdateLocation only refreshes it while the active model's sequence is a MotionSequence;
        /// otherwise it keeps its last value.
        /// </summary>
        protected Matrix HandleMatrix;

        /// <summary>
        /// Number of subsets drawn and tested: 8 for a bone with an XYZ flag, else 5, so subsets
        /// 5–7 are left out for such bones.
        /// </summary>
        protected int MaterialCount;

        /// <summary>
        /// Subset under the cursor or being dragged. Render draws it with SelectedMaterial.
        /// </summary>
        protected int SelectedMaterialIndex;

        /// <summary>
        /// Highlight material for the hovered or dragged subset.
        /// </summary>
        protected Material SelectedMaterial;

        /// <summary>
        /// The bone's position projected to panel pixels with Z forced to 0; returned by Center.
        /// </summary>
        protected Vector3 center;

        /// <summary>
        /// True when BoneFlags shares any bit with BoneType.XYZ; drives MaterialCount.
        /// </summary>
        protected bool MovableBone;

        /// <summary>
        /// ハンドルのサイズ
        /// </summary>
        public float HandleSize { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="_device"></param>
        public ExtendedBoneHandleControl(Device _device)
            : base(_device, 0, 0, 0, 100, 100)
        {
            // Marks this control as one that edits motion.
            this.ControlType = ScreenControlType.Motion;
            // Mesh data comes from the embedded ExtendHandle resource. Its index buffer is managed
            // and its vertex buffer write-only, because it is only drawn and intersected, never
            // read back.
            mesh = Mesh.FromMemory(_device, MikuMikuMoving.Properties.Resources.ExtendHandle, MeshFlags.IndexBufferManaged | MeshFlags.VertexBufferWriteOnly);
            HandleSize = 32f;
            // Color4 takes alpha first, so ambient, diffuse and specular are black and only the
            // emissive term (green and blue 0.95) gives the highlight its color, whatever the
            // lighting.
            SelectedMaterial = new Material()
            {
                Ambient = new Color4(1f, 0f, 0f, 0f),
                Diffuse = new Color4(0.9f, 0f, 0f, 0f),
                Emissive = new Color4(1f, 0f, 0.95f, 0.95f),
                Power = 0f,
                Specular = new Color4(1f, 0f, 0f, 0f),
            };

            // Sized for exactly the six vertices written below. VertexFormat.None leaves the
            // layout to be set at draw time in Render.
            vs = new VertexBuffer(device, 6 * System.Runtime.InteropServices.Marshal.SizeOf(typeof(ColoredVertex)), Usage.None, VertexFormat.None, Pool.Managed);
            // Lines are drawn with an identity world transform, so they run 1.6 units from the
            // world origin.
            float axisLength = 1.6f;
            using (DataStream st = vs.Lock(0, 0, LockFlags.None))
            {
                st.Write(new ColoredVertex(new Vector3(0, 0, 0), System.Drawing.Color.Red.ToArgb()));
                st.Write(new ColoredVertex(new Vector3(axisLength, 0, 0), System.Drawing.Color.Red.ToArgb()));
                st.Write(new ColoredVertex(new Vector3(0, 0, 0), System.Drawing.Color.Green.ToArgb()));
                st.Write(new ColoredVertex(new Vector3(0, axisLength, 0), System.Drawing.Color.Green.ToArgb()));
                st.Write(new ColoredVertex(new Vector3(0, 0, 0), System.Drawing.Color.Blue.ToArgb()));
                st.Write(new ColoredVertex(new Vector3(0, 0, -axisLength), System.Drawing.Color.Blue.ToArgb()));
                // Unlock happens inside the using block, before the DataStream is disposed.
                vs.Unlock();
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            //何描いてんねん
        }

        /// <summary>
        /// 描画
        /// </summary>
        public override void Render(RenderPanel renderpanel)
        {
            // Nothing is drawn without a target bone, since the billboard matrix and getScale read
            // TargetBoneControl.Frame.
            if (Enable && Visible && TargetBoneControl != null)
            {
                // Only the depth buffer is cleared, so the handle draws over the scene's geometry
                // without erasing its colors.
                device.Clear(ClearFlags.ZBuffer, default(Color4), 1, 0);
                // Axis lines use their per-vertex colors, so lighting and blending are off for
                // them.
                device.SetRenderState(RenderState.AlphaBlendEnable, false);
                device.SetRenderState(RenderState.Lighting, false);

                device.SetTransform(TransformState.World, Matrix.Identity);
                device.SetTransform(TransformState.View, renderpanel.camera.View);
                device.SetTransform(TransformState.Projection, renderpanel.camera.Projection);

                // The stride must match ColoredVertex, the type written into vs in the
                // constructor.
                device.SetStreamSource(0, vs, 0, System.Runtime.InteropServices.Marshal.SizeOf(typeof(ColoredVertex)));
                device.VertexFormat = VertexFormat.Position | VertexFormat.Diffuse;

                // Three primitives from six vertices: each pair of vertices is one line.
                device.DrawPrimitives(PrimitiveType.LineList, 0, 3);

                device.EnableLight(0, true);

                // Directional light pointing along the negated camera position, so it shines from
                // the camera's side toward the origin.
                device.SetLight(0, new Light()
                {
                    Direction = -renderpanel.camera.Position,
                    Type = LightType.Directional,
                    Diffuse = new Color4(1f, 1f, 1f, 1f),
                    Ambient = System.Drawing.Color.GhostWhite,
                });

                // Lighting and alpha blending are turned back on for the mesh subsets.
                device.SetRenderState(RenderState.Lighting, true);
                device.SetRenderState(RenderState.AlphaBlendEnable, true);

                Material mate;
                // Three cases. Hovering without dragging draws every subset and highlights the
                // hovered one. Dragging draws only the dragged subset. With nothing hovered, every
                // subset is drawn with its own material.
                if (overed != Orientation3D.None)
                {
                    if (moving == Orientation3D.None)
                    {
                        for (int i = 0; i < MaterialCount; i++)
                        {
                            if (i == SelectedMaterialIndex)
                            {
                                mate = SelectedMaterial;
                            }
                            else
                            {
                                mate = mesh.GetMaterials()[i].MaterialD3D;
                            }

                            // Subset 3 is scaled by getScale and billboarded at the bone's frame
                            // position so it faces the camera. All other subsets use HandleMatrix.
                            if (i == 3)
                            {
                                float boneScale = this.getScale(renderpanel);

                                device.SetTransform(TransformState.World,
                                    Matrix.Scaling(boneScale, boneScale,boneScale) *
                                    Matrix.Billboard(
                                    TargetBoneControl.Frame.Position, renderpanel.camera.GlobalPosition,
                                    renderpanel.camera.UpVector, Vector3.UnitZ)
                                    );
                            }
                            else
                            {
                                device.SetTransform(TransformState.World, HandleMatrix);
                            }
                            device.Material = mate;
                            mesh.DrawSubset(i);
                        }
                    }
                    else
                    {
                        // While dragging, only SelectedMaterialIndex is drawn, with the same
                        // transform choice as in the loop.
                        if (SelectedMaterialIndex == 3)
                        {
                            float boneScale = this.getScale(renderpanel);
                            device.SetTransform(TransformState.World,
                                Matrix.Scaling(
                                boneScale, boneScale,boneScale) *
                                Matrix.Billboard(
                                TargetBoneControl.Frame.Position, renderpanel.camera.GlobalPosition,
                                renderpanel.camera.UpVector, Vector3.UnitZ)
                                );
                        }
                        else
                        {
                            device.SetTransform(TransformState.World, HandleMatrix);
                        }
                        device.Material = SelectedMaterial;
                        mesh.DrawSubset(SelectedMaterialIndex);
                    }
                }
                else
                {
                    // No hover: each subset is drawn with its mesh material, and no highlight is
                    // applied.
                    for (int i = 0; i < MaterialCount; i++)
                    {
                        if (i == 3)
                        {
                            float boneScale = this.getScale(renderpanel);
                            device.SetTransform(TransformState.World,
                                Matrix.Scaling(boneScale, boneScale,boneScale) *
                                Matrix.Billboard(
                                TargetBoneControl.Frame.Position, renderpanel.camera.GlobalPosition,
                                renderpanel.camera.UpVector, Vector3.UnitZ)
                                );
                        }
                        else
                        {
                            device.SetTransform(TransformState.World, HandleMatrix);
                        }
                        mate = mesh.GetMaterials()[i].MaterialD3D;
                        device.Material = mate;
                        mesh.DrawSubset(i);
                    }
                }

                // Light 0 is switched off again so later drawing is not lit by it.
                device.EnableLight(0, false);
            }
        }

        /// <summary>
        /// 操作する骨を更新
        /// </summary>
        /// <param name="renderpanel"></param>
        public override void UpdateLocation(RenderPanel renderpanel)
        {
            if (Enable && TargetBoneControl != null)
            {
                if (renderpanel.ActiveModel.CurrentSequence is MotionSequence)
                {
                    // GetBoneAxisMatrix gets the camera-to-bone distance divided by fovAdjust, and
                    // 50 − HandleSize (18 with the default size of 32).
                    HandleMatrix = renderpanel.xyzControl.GetBoneAxisMatrix(
                        (renderpanel.camera.GlobalPosition - TargetBoneControl.Frame.Position).Length() / renderpanel.camera.fovAdjust,
                        50 - HandleSize,
                        renderpanel.boneAxisModeButton.Mode);
                }

                // Bitwise test: any XYZ bit in the bone's flags enables the three extra subsets.
                MovableBone = (TargetBoneControl.BoneFlags & BoneType.XYZ) > 0;
                if (MovableBone)
                {
                    MaterialCount = 8;
                }
                else
                {
                    MaterialCount = 5;
                }

                // Projects into a viewport starting at (0,0) with the panel's size. For a 1280×720
                // panel, a bone in front of the camera's center lands near (640, 360).
                center=Vector3.Project(TargetBoneControl.Frame.Position, 0f, 0f, renderpanel.Width, renderpanel.Height,
                        renderpanel.camera.ZNear, renderpanel.camera.ZFar, renderpanel.camera.View * renderpanel.camera.Projection);
                // Depth is dropped so Center is a pure screen point.
                center.Z = 0;
            }
        }

        /// <summary>
        /// 押したときの動作
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDown(MouseEventArgs e)
        {
            if (Enable)
            {
                // A drag targets whatever Contains last marked as hovered. If that is None,
                // OnMouseMove dispatches nothing until the button is released.
                moving = overed;
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// 離したときの動作
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (Enable)
            {
                // Clearing moving ends the drag, so Render goes back to drawing every subset.
                this.moving = Orientation3D.None;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// 移動中の動作
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseMove(MouseEventArgs e)
        {
            if (Enable)
            {
                // Values not listed here, None included, move nothing, but base.OnMouseMove still
                // runs.
                switch (moving)
                {
                    case Orientation3D.Rrote_X:
                        OnXEyeAxisRote(e);
                        break;
                    case Orientation3D.Rrote_Y:
                        OnYEyeAxisRote(e);
                        break;
                    case Orientation3D.Rrote_Z:
                        OnZEyeAxisRote(e);
                        break;
                    case Orientation3D.Arote_X:
                        OnXAxisRote(e);
                        break;
                    case Orientation3D.Arote_Y:
                        OnYAxisRote(e);
                        break;
                    case Orientation3D.Arote_Z:
                        OnZAxisRote(e);
                        break;
                    case Orientation3D.Move_X:
                        OnXAxisMove(e);
                        break;
                    case Orientation3D.Move_Y:
                        OnYAxisMove(e);
                        break;
                    case Orientation3D.Move_Z:
                        OnZAxisMove(e);
                        break;
                    case Orientation3D.Center:
                        // Forces subset 4 as the selection on every move of a center drag, so
                        // Render draws and highlights subset 4.
                        this.SelectedMaterialIndex = 4;
                        OnCenterMove(e);
                        break;
                }
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// 移動にあわせて再描画したりするための関数
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseOver(RenderPanel renderpanel, MouseEventArgs e)
        {
            //何もしない
        }

        /// <summary>
        /// マウスがハンドルに重なっているかを判別
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public override bool Contains(RenderPanel renderpanel, System.Drawing.Point location)
        {
            if (Enable)
            {
                // Unprojecting through Translation(LastBonePosition)·View·Projection gives points
                // offset by −LastBonePosition from world space. Inverting
                // HandleMatrix·Translation(−LastBonePosition) then carries them into handle-local
                // space, where IntersectsSubset works.
                Matrix world = Matrix.Translation(LastBonePosition) * renderpanel.camera.View * renderpanel.camera.Projection;
                Vector3 near = Vector3.Unproject(new Vector3(location.X, location.Y, renderpanel.Device.Viewport.MinZ), 0, 0, renderpanel.Width, renderpanel.Height,
                    renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, world);
                Vector3 far = Vector3.Unproject(new Vector3(location.X, location.Y, renderpanel.Device.Viewport.MaxZ), 0, 0, renderpanel.Width, renderpanel.Height,
                    renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, world);
                Matrix m = Matrix.Invert(HandleMatrix * Matrix.Translation(-LastBonePosition));
                Vector3 ln = Vector3.TransformCoordinate(near, m);
                Vector3 lf = Vector3.TransformCoordinate(far, m);
                Ray r = new Ray(ln, lf - ln);
                float dist;

                // Nearest hit so far. A later subset wins only if it is hit closer.
                float length = float.MaxValue;
                Orientation3D selected = Orientation3D.None;
                for (int i = 0; i < MaterialCount; i++)
                {
                    // Subsets 3 and 4 are skipped here. Subset 3 is tested below in its billboard
                    // space, and subset 4 only in CenterContains.
                    if (i != 3 && i != 4 && mesh.IntersectsSubset(r, i, out dist) && dist < length)
                    {
                        length = dist;
                        this.SelectedMaterialIndex = i;

                        // The hit point is found along the local ray and then mapped back through
                        // HandleMatrix.
                        SelectPosition = Vector3.TransformCoordinate(r.Position + r.Direction * dist, HandleMatrix);

                        switch (i)
                        {
                            case 0:
                                selected = Orientation3D.Arote_X;
                                break;
                            case 1:
                                selected = Orientation3D.Arote_Y;
                                break;
                            case 2:
                                selected = Orientation3D.Arote_Z;
                                break;
                            case 3:
                                selected = Orientation3D.Rrote_Z;
                                break;
                            case 4:
                                selected = Orientation3D.Center;
                                break;
                            case 5:
                                selected = Orientation3D.Move_X;
                                break;
                            case 6:
                                selected = Orientation3D.Move_Y;
                                break;
                            case 7:
                                selected = Orientation3D.Move_Z;
                                break;
                            default:
                                selected = Orientation3D.None;
                                break;
                        }
                    }
                }

                // Subset 3 gets its own ray, built by inverting the billboard matrix used to draw
                // it. It replaces the earlier choice only when its distance is smaller than
                // length.
                if (TargetBoneControl != null)
                {
                    float boneScale = getScale(renderpanel);
                    m = Matrix.Invert(
                        Matrix.Scaling(boneScale, boneScale, boneScale) *
                        Matrix.Billboard(TargetBoneControl.Frame.Position, renderpanel.camera.GlobalPosition, renderpanel.camera.UpVector, Vector3.UnitZ)
                        * Matrix.Translation(-LastBonePosition));
                    ln = Vector3.TransformCoordinate(near, m);
                    lf = Vector3.TransformCoordinate(far, m);
                    r = new Ray(ln, lf - ln);
                    if (mesh.IntersectsSubset(r, 3, out dist) && dist < length)
                    {
                        length = dist;
                        this.SelectedMaterialIndex = 3;
                        SelectPosition = Vector3.TransformCoordinate(r.Position + r.Direction * dist, HandleMatrix);
                        selected = Orientation3D.Rrote_Z;
                    }
                }

                // overed always ends up as the nearest hit, or None when nothing was hit, and
                // Render reads it next frame.
                if (overed != selected)
                {
                    overed = selected;
                }

                return (selected != Orientation3D.None);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// カメラ固定軸移動の中心点ハンドルに重なっているか
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public override bool CenterContains(RenderPanel renderpanel, System.Drawing.Point location)
        {
            if (Enable)
            {
                // Unlike Contains, there is no LastBonePosition offset. The ray is unprojected
                // straight to world space and moved to local space by inverting HandleMatrix
                // alone.
                Matrix local = renderpanel.camera.View * renderpanel.camera.Projection;
                Vector3 near = Vector3.Unproject(new Vector3(location.X, location.Y, renderpanel.Device.Viewport.MinZ), 0, 0, renderpanel.Width, renderpanel.Height,
                    renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, local);
                Vector3 far = Vector3.Unproject(new Vector3(location.X, location.Y, renderpanel.Device.Viewport.MaxZ), 0, 0, renderpanel.Width, renderpanel.Height,
                    renderpanel.Device.Viewport.MinZ, renderpanel.Device.Viewport.MaxZ, local);
                Matrix m = Matrix.Invert(HandleMatrix);
                Vector3 ln = Vector3.TransformCoordinate(near, m);
                Vector3 lf = Vector3.TransformCoordinate(far, m);
                Ray r = new Ray(ln, lf - ln);
                float dist;
                float length = float.MaxValue;
                Orientation3D selected = Orientation3D.None;
                // Only subset 4 is tested. A miss sets overed to None, clearing any hover that
                // Contains set earlier.
                if (mesh.IntersectsSubset(r, 4, out dist) && dist < length)
                {
                    length = dist;
                    this.SelectedMaterialIndex = 4;
                    selected = Orientation3D.Center;
                }

                if (overed != selected)
                {
                    overed = selected;
                }

                return (selected != Orientation3D.None);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// マウスがコントロールから離れた
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeft(MouseEventArgs e)
        {
            if (Enable)
            {
                // Leaving the control drops the hover so Render returns to the unhighlighted case.
                this.overed = Orientation3D.None;
                base.OnMouseLeft(e);
            }
        }

        /// <summary>
        /// 画面上での中心位置
        /// </summary>
        public override Vector3 Center
        {
            get
            {
                return center;
            }
        }

        /// <summary>
        /// Scale grows with camera distance. Example: distance 100, HandleSize 32, fovAdjust 1
        /// gives 1.5·100/18 ≈ 8.33. Requires TargetBoneControl to be non-null.
        /// </summary>
        private float getScale(RenderPanel renderpanel)
        {
            return 1.5f * (renderpanel.camera.GlobalPosition - TargetBoneControl.Frame.Position).Length() / (50 - HandleSize) / renderpanel.camera.fovAdjust;
        }

        /// <summary>
        /// 後始末
        /// </summary>
        public override void Dispose()
        {
            // Each resource is disposed only if present and not yet disposed, so a second call
            // does nothing.
            if (mesh != null && !mesh.Disposed)
            {
                mesh.Dispose();
            }

            if (vs != null && !vs.Disposed)
            {
                vs.Dispose();
            }
        }
    }
}
