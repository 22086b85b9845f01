/*
 * Draws a draggable 32 x 32 rounded marker for a bone, and while it is dragged runs a single CCD
 * pass over FrameList. The pass swings the chain's first entry, the end point, toward a target
 * position. Entries from index 1 upward are rotated one at a time, and after each joint the model
 * matrices are rebuilt so the next joint sees the moved end point. For joints flagged
 * RestrictAngle, the rotation is expressed in a per-joint basis built by the constructor, clamped
 * per axis by GetRotate and mapped back. Results go both into the motion data array and onto the
 * model as temporary motion, and unselected joints get marked as indirectly selected. Mouse down
 * and mouse up toggle Dragging, which redraws the marker texture.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Drawing.Drawing2D;
using Matrix = SlimDX.Matrix;

namespace MikuMikuMoving
{
    /// <summary>
    /// よく使用する腕、指、足など対象となるボーンの位置をマーカー表示し、ドラッグで動かなせる機能を提供します。
    /// また、移動によるIK演算を行います。すでにIKで定義されているボーンは含みません。
    /// 移動に必要な逆運動学の演算は、シンプルなCCD法を採用しています。
    /// </summary>
    class WellKnownBoneIKControl : ScreenControl
    {
        protected Device device;
        private bool enable;
        protected GraphicsPath outlinepath;
        protected Texture imageTexture;
        /// <summary>
        /// The character whose bones, marker selection and temporary motion this control reads and
        /// changes.
        /// </summary>
        protected Character model;
        /// <summary>
        /// Index 0 is the end point compared with the target; each later entry is a joint to
        /// rotate, and its basis is built from its rest offset to the entry before it.
        /// </summary>
        public List<WellKnownBoneData> FrameList;
        public bool DragStarted { get; set; }
        public float Distance { get; set; }
        /// <summary>
        /// The last target given to CalculateIK.
        /// </summary>
        public Vector3 TargetPosition { get; protected set; }
        public Vector3 Offset { get; protected set; }
        public PmxFrame Frame { get; protected set; }
        public string Name { get; protected set; }
        public string EnglishName { get; protected set; }

        /// <summary>
        /// マーカーの状態が変化した時に発生するイベントです。
        /// </summary>
        public event BoneMarkerControlEventHandler ChangeSelectState;
        /// <summary>
        /// ボーン一覧から状態が変化した時に発生するイベントです。
        /// </summary>
        public event BoneMarkerControlEventHandler ChangeSelectStateFromTrack;

        /// <summary>
        /// 有効の時、このクラスは移動の演算を行います。
        /// </summary>
        protected bool Enable { get { return enable; } set { enable = value; } }

        /// <summary>
        /// Runs before the first instance is built, so markerSize is already 32 x 32 when the
        /// instance constructor passes it to the base class; all markers share these brushes and
        /// pens.
        /// </summary>
        static WellKnownBoneIKControl()
        {
            BackColor = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
            markerSize = new Size(32, 32);

            // Both gradients run diagonally across the marker: light while idle, darker while
            // dragged.
            normalBrush = new LinearGradientBrush(new Point(0, 0), new Point(markerSize.Width, markerSize.Height),
                System.Drawing.Color.GhostWhite, System.Drawing.Color.LightGray);
            selectedBrush = new LinearGradientBrush(new Point(0, 0), new Point(markerSize.Width, markerSize.Height),
                System.Drawing.Color.LightGray, System.Drawing.Color.DimGray);

            normalPen = new System.Drawing.Pen(System.Drawing.Color.Gray, 2);
            selectedPen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="_device">Direct3Dデバイスです。</param>
        /// <param name="_model">操作対象となるキャラクターです。</param>
        /// <param name="frame">基準となるボーンだより先端側のボーンの、クラス用のリンクリストです。</param>
        /// <param name="name">操作するマーカーに対応するボーンの日本語名です。</param>
        /// <param name="_engname">操作するマーカーに対応するボーンの英語名です。</param>
        /// <param name="_offset">ボーンに対して表示する際のオフセット位置です。</param>
        public WellKnownBoneIKControl(Device _device, Character _model, List<WellKnownBoneData> framelist,
            PmxFrame frame, string _name, string _engname,
            Vector3 _offset)
            : base(0f, 0f, 0f, markerSize.Width, markerSize.Height, ScreenDock.None)
        {
            Enable = true;
            model = _model;
            FrameList = framelist;
            Frame = frame;
            Name = _name;
            EnglishName = _engname;
            Offset = _offset;
            DragStarted = false;
            base.ControlType = ScreenControlType.Motion;
            device = _device;
            outlinepath = new GraphicsPath();
            // CreatePath must run before UpdateImage, which fills and outlines that path.
            CreatePath();
            UpdateImage(device);

            // 必要であれば、正距円筒図法での座標変換のためのローカル座標系を生成
            for (int i = 1; i < FrameList.Count; i++)
            {
                // Each basis looks along the rest direction from the previous entry to this one,
                // so angle limits are measured against that segment. Entry 0 keeps identity.
                FrameList[i].BaseAxis =
                    MatrixMath.LookAtMatrix(Vector3.Zero, Vector3.UnitZ, framelist[i].Frame.Bone.Position - framelist[i - 1].Frame.Bone.Position);
                FrameList[i].BaseAxisInv = Matrix.Invert(framelist[i].BaseAxis);
            }
        }

        /// <summary>
        /// 指定した移動先に対してボーンが向くように行列演算を行います。
        /// </summary>
        /// <param name="target">移動先の位置です。</param>
        public virtual List<MotionData>[] CalculateIK(Vector3 target, List<MotionData>[] motiondata)
        {
            // Stored before solving so that callers can read the requested target.
            TargetPosition = target;

            // The bound is 1, so the whole joint sweep runs once per call.
            for (int i = 0; i < 1 /* IKループ回数 */; i++)
            {
                // 上は手首から上を順に処理
                for (int j = 1; j < FrameList.Count; j++)
                {
                    // Stage is the marker's StageID when it is selected and 0 otherwise; it picks
                    // which entry of motiondata[index] is edited.
                    int index = FrameList[j].Frame.Bone.Index;
                    int stage;
                    if (model.bonemarkercontrols[index].Selected)
                        stage = model.bonemarkercontrols[index].StageID;
                    else
                        stage = 0;

                    // d points from the joint to the target and a from the joint to the current
                    // end point; the angle between them is how far this joint turns.
                    Vector3 d = Vector3.Normalize(target - FrameList[j].Frame.Position);
                    Vector3 a = Vector3.Normalize(FrameList[0].Frame.Position - FrameList[j].Frame.Position);
                    // Perpendicular a and d give a dot of 0 and brad of about 1.571. If rounding
                    // pushes the dot above 1, Acos returns NaN and the comparison below is false,
                    // so the joint is left unchanged.
                    double brad = Math.Acos(Vector3.Dot(a, d));
                    // Angles of 0.001 radians or less leave the joint unchanged.
                    if (brad > 0.001)
                    {
                        MotionData motion = motiondata[index][stage];
                        // The turn axis is perpendicular to both directions, turning a toward d.
                        Vector3 v = Vector3.Normalize(Vector3.Cross(a, d));
                        motion.Dirty = true;
                        // The world-space axis is carried into the bone's local frame: the point
                        // joint + axis goes through the inverse combined matrix, and subtracting
                        // the rest position leaves a direction.
                        v = Vector3.TransformCoordinate(FrameList[j].Frame.Position + v, Matrix.Invert(FrameList[j].Frame.CombinedMatrix)) -
                            FrameList[j].Frame.Bone.Position;
                        if (v != Vector3.Zero)
                        {
                            if (FrameList[j].RestrictAngle)
                            {
                                // 基準座標系でのローカル角度を求める
                                Quaternion def = motion.Quaternion * Quaternion.RotationAxis(v, (float)brad);
                                // The candidate is the current rotation followed by the new turn;
                                // its axis is re-expressed in the joint's basis before the angles
                                // are split out.
                                v = Vector3.TransformCoordinate(def.Axis, FrameList[j].BaseAxisInv);
                                def = Quaternion.RotationAxis(v, def.Angle);
                                // ローカル座標に変換し、角度制限を掛けてからもとの座標に戻す
                                def = Quaternion.RotationMatrix(GetRotate(
                                    Matrix.RotationQuaternion(def), FrameList[j].Frame, FrameList[j].Lower, FrameList[j].Upper));
                                // Mapping through BaseAxis undoes the BaseAxisInv step. The
                                // clamped rotation then replaces the motion's quaternion outright
                                // rather than being multiplied onto it.
                                v = Vector3.TransformCoordinate(def.Axis, FrameList[j].BaseAxis);
                                def = Quaternion.RotationAxis(v, def.Angle);
                                motion.Quaternion = def;
                            }
                            else
                            {
                                // Unrestricted joints just stack the new turn on top of their
                                // existing rotation.
                                motion.Quaternion = motion.Quaternion * Quaternion.RotationAxis(v, (float)brad);
                            }
                            // Written back so that the caller's array holds the result.
                            motiondata[index][stage] = motion;

                            // 必要であれば暫定でIKターゲットの選択状態にする
                            if (!model.bonemarkercontrols[index].Selected)
                            {
                                // A joint edited with stage 0 has its marker selected with StageID
                                // 0 and flagged as indirect.
                                model.bonemarkercontrols[index].IndirectSelected = true;
                                model.bonemarkercontrols[index].StageID = 0;
                                model.bonemarkercontrols[index].Selected = true;
                            }

                            // 暫定的に変更した結果をキャラクターに反映
                            model.SetTemporaryMotion(index, stage, motion);

                            // Matrices are rebuilt after every joint so the next joint measures
                            // from the moved end point; skipping this would leave later joints
                            // aiming from stale positions.
                            FrameList[j].Frame.UserRotation = motion.Quaternion;
                            model.modelfile.UpdateMatrix(model.propSequence.Propdata);
                        }
                    }
                }
            }

            // 演算結果をすべてのボーンのフレームに反映する必要があるため全ボーンの行列を計算
            model.modelfile.Motion(model.CurrentSequence.motionvalues, model.propSequence.Propdata);

            // Returns the same array it was given, modified in place.
            return motiondata;
        }

        /// <summary>
        /// IKなどで指定された行列に対して、ボーンの回転範囲を制約を適用します。
        /// </summary>
        /// <param name="rotate">制約を適用させたい回転行列です。</param>
        /// <param name="frame">IKターゲットとなるボーンのフレームです。</param>
        /// <returns>制約適用後の回転行列です。</returns>
        protected Matrix GetRotate(Matrix rotate,
            PmxFrame frame,
            Vector3 lower, Vector3 upper)
        {
            // ロール軸がXのもの
            if (lower.X > Math.PI * -0.5 && upper.X < Math.PI * 0.5)
            {
                // X-roll branch, chosen when both X limits lie strictly inside ±π/2, as with -45
                // to 45 degrees (±0.785). X comes from asin(-M32) and is clamped to ±FLIMIT, so
                // cos(X) stays away from zero before it divides the other entries.
                float fX = (float)Math.Asin(-rotate.M32);
                if (Math.Abs(fX) > FLIMIT)
                {
                    if (fX < 0)
                        fX = -FLIMIT;
                    else
                        fX = FLIMIT;
                }
                float fCosX = (float)Math.Cos(fX);

                float fY = (float)Math.Atan2(
                    rotate.M31 / fCosX,
                    rotate.M33 / fCosX);
                float fZ = (float)Math.Atan2(
                    rotate.M12 / fCosX,
                    rotate.M22 / fCosX);
                // Each angle is clamped to its own limits, and the matrix is rebuilt in Z, X, Y
                // order.
                fX = GetUpperLowerRadian(fX, lower.X, upper.X);
                fY = GetUpperLowerRadian(fY, lower.Y, upper.Y);
                fZ = GetUpperLowerRadian(fZ, lower.Z, upper.Z);

                rotate = Matrix.RotationZ(fZ) * Matrix.RotationX(fX) * Matrix.RotationY(fY);
            }
            // ロール軸がYのもの
            else if (lower.Y > Math.PI * -0.5 && upper.Y < Math.PI * 0.5)
            {
                // Chosen when the X limits reach ±π/2 or beyond but both Y limits lie inside; Y
                // comes from asin(-M13), clamped to ±FLIMIT.
                float fY = (float)Math.Asin(-rotate.M13);
                if (Math.Abs(fY) > FLIMIT)
                {
                    if (fY < 0)
                        fY = -FLIMIT;
                    else
                        fY = FLIMIT;
                }
                float fCosY = (float)Math.Cos(fY);

                float fZ = (float)Math.Atan2(
                    rotate.M23 / fCosY,
                    rotate.M33 / fCosY);
                float fX = (float)Math.Atan2(
                    rotate.M12 / fCosY,
                    rotate.M11 / fCosY);
                // In this branch fZ is bounded by the X limits and fX by the Z limits; the rebuild
                // is RotationX(fZ) * RotationY(fY) * RotationZ(fX).
                fZ = GetUpperLowerRadian(fZ, lower.X, upper.X);
                fY = GetUpperLowerRadian(fY, lower.Y, upper.Y);
                fX = GetUpperLowerRadian(fX, lower.Z, upper.Z);

                rotate = Matrix.RotationX(fZ) * Matrix.RotationY(fY) * Matrix.RotationZ(fX);
            }
            // ロール軸がZのもの
            else
            {
                // Fallback when neither the X nor the Y limits lie inside ±π/2; Z comes from
                // asin(-M21), again clamped to ±FLIMIT.
                float fZ = (float)Math.Asin(-rotate.M21);
                if (Math.Abs(fZ) > FLIMIT)
                {
                    if (fZ < 0)
                        fZ = -FLIMIT;
                    else
                        fZ = FLIMIT;
                }
                float fCosZ = (float)Math.Cos(fZ);

                float fX = (float)Math.Atan2(
                    rotate.M23 / fCosZ,
                    rotate.M22 / fCosZ);
                float fY = (float)Math.Atan2(
                    rotate.M31 / fCosZ,
                    rotate.M11 / fCosZ);
                fX = GetUpperLowerRadian(fX, lower.X, upper.X);
                fY = GetUpperLowerRadian(fY, lower.Y, upper.Y);
                fZ = GetUpperLowerRadian(fZ, lower.Z, upper.Z);

                // Rebuilt in Y, Z, X order.
                rotate = Matrix.RotationY(fY) * Matrix.RotationZ(fZ) * Matrix.RotationX(fX);
            }

            return rotate;
        }

        /// <summary>
        /// 指定された角度を指定された範囲に制約されたものに変換します。
        /// </summary>
        /// <param name="fR">適用させたい角度です。</param>
        /// <param name="lower">適用させたい角度の下限です。</param>
        /// <param name="upper">適用させたい角度の上限です。</param>
        /// <returns>指定された範囲に収まった角度です。</returns>
        protected float GetUpperLowerRadian(float fR, float lower, float upper)
        {
            // fR 2.0 with limits -1.0 and 1.5 returns 1.5. If lower exceeds upper, a value below
            // lower returns lower, because that test runs first.
            if (fR < lower)
                fR = lower;
            else if (fR > upper)
                fR = upper;
            return fR;
        }

        /// <summary>
        /// 指定したボーンに指定したモーションを適用した行列を求めます。
        /// </summary>
        /// <param name="frame">対象となるボーンです。</param>
        /// <param name="motiondata">適用させたいモーションです。</param>
        /// <returns></returns>
        protected Matrix GetMatrix(PmxFrame frame, List<MotionData> motiondata)
        {
            Matrix wm;

            // Root frames use the model's ParentMatrix where others use the parent's combined
            // matrix. The product is: inherited and morph rotation, move to the rest position,
            // parent transform, then subtract the frame's current position.
            if (frame.ParentFrame == null)
                wm = Matrix.RotationQuaternion(frame.InherehRotation * frame.MorphRotation) *
                    Matrix.Translation(frame.Bone.Position + Vector3.Zero) * model.ParentMatrix * Matrix.Translation(-frame.Position);
            else
                wm = Matrix.RotationQuaternion(frame.InherehRotation * frame.MorphRotation) *
                    Matrix.Translation(frame.Bone.Position + Vector3.Zero) * frame.ParentFrame.CombinedMatrix * Matrix.Translation(-frame.Position);
            return wm;
        }

        protected static Color4 BackColor;
        /// <summary>
        /// Just under π/2 (about 88 degrees), which keeps the cosine used as a divisor at about
        /// 0.035 or more.
        /// </summary>
        protected const float FLIMIT = 1.535889f;
        protected static Brush normalBrush;
        protected static Brush selectedBrush;
        protected static Pen normalPen;
        protected static Pen selectedPen;
        private bool dragging;
        /// <summary>
        /// The control's Location captured at mouse down.
        /// </summary>
        public Vector3 MouseDownPos;
        /// <summary>
        /// Set once in the static constructor; it fixes the bitmap size, the draw size and, through
        /// the base size, the hit-test area.
        /// </summary>
        private static Size markerSize;

        /// <summary>
        /// 外見のテクスチャを更新します。
        /// </summary>
        /// <param name="device">Direct3Dデバイスです。</param>
        protected void UpdateImage(Device device)
        {
            // A fresh bitmap is drawn on every call, so the texture always matches the current
            // Dragging state.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(markerSize.Width, markerSize.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            if (Dragging)
            {
                g.FillPath(selectedBrush, outlinepath);
                g.DrawPath(selectedPen, outlinepath);
            }
            else
            {
                g.FillPath(normalBrush, outlinepath);
                g.DrawPath(normalPen, outlinepath);
            }

            // The previous texture is released before the replacement is assigned, so repeated
            // redraws do not pile up textures.
            if (imageTexture != null && !imageTexture.Disposed)
                imageTexture.Dispose();
            imageTexture = LoadTexture(device, image);

            // The GDI objects are disposed only after LoadTexture has used the bitmap.
            g.Dispose();
            image.Dispose();
        }

        /// <summary>
        /// 描画を行います。
        /// </summary>
        /// <param name="sprite">Direct3Dの2D描画を行うスプライトです。</param>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            // Hidden unless the control is enabled and the panel shows pose handles. Position here
            // is in pixels: at (100, 50) the 32 x 32 texture is drawn from (84, 34).
            if (Enable && renderpanel.PoseHandle)
            {
                sprite.Draw(imageTexture,
                    (int)(position.X - Width / 2), (int)(position.Y - Height / 2), markerSize.Width, markerSize.Height,
                    0f, BackColor);
            }
        }

        /// <summary>
        /// ドラッグ状態であるかどうかを指定します。
        /// </summary>
        public bool Dragging
        {
            get { return dragging; }
            set
            {
                // Only a real change triggers a redraw; ending a drag also clears
                // IndirectSelected.
                if (dragging != value)
                {
                    dragging = value;
                    if (!dragging) this.IndirectSelected = false;
                    UpdateImage(device);
                }
            }
        }

        /// <summary>
        /// ターゲットマーカーの選択状態が他のマーカーやトラック上の選択状態により変更されているかどうかを示します。
        /// </summary>
        public bool IndirectSelected { get; set; }

        /// <summary>
        /// 描画領域を更新します。
        /// </summary>
        protected void CreatePath()
        {
            // Resetting first rebuilds the path instead of adding more figures to it.
            outlinepath.Reset();
            outlinepath.StartFigure();

            // A 2-pixel margin and 4 x 4 arc boxes give a rounded rectangle; for 32 x 32 the
            // corner boxes sit at (2,2), (26,2), (26,26) and (2,26), traced clockwise from the
            // top-left.
            int m = 2;
            outlinepath.AddArc(0 + m, 0 + m, 4, 4, 180, 90);
            outlinepath.AddArc(Width - m - 4.0f, 0 + m, 4, 4, 270, 90);
            outlinepath.AddArc(Width - m - 4.0f, Height - m - 4.0f, 4, 4, 0, 90);
            outlinepath.AddArc(0 + m, Height - m - 4.0f, 4, 4, 90, 90);

            outlinepath.CloseFigure();
        }

        /// <summary>
        /// マウスが押された時の処理を行います。
        /// </summary>
        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // After the base handler, Dragging turns true and redraws the darker look, and the
            // current Location is kept in MouseDownPos.
            base.OnMouseDown(e);
            Dragging = true;
            MouseDownPos = Location;
        }

        /// <summary>
        /// マウスが離された時の処理を行います。
        /// </summary>
        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // Ending the drag restores the idle look and clears DragStarted.
            base.OnMouseUp(e);
            Dragging = false;
            DragStarted= false;
        }

        /// <summary>
        /// 指定した位置がスクリーンコントロール上に存在するかどうかを取得します。
        /// </summary>
        /// <param name="location">判定を行いたい位置です。</param>
        public override bool Contains(Point location, RenderPanel renderpanel)
        {
            // Disabled markers, or markers on a panel with pose handles off, never take the mouse.
            if (!Enable) return false;
            if (!renderpanel.PoseHandle) return false;
            // The point is shifted into the marker's bitmap space before testing the path:
            // location (100, 60) with position (100, 50) becomes (16, 26), inside a 32 x 32
            // marker.
            return outlinepath.IsVisible(location.X - position.X + Width / 2, location.Y - position.Y + Height / 2);
        }

        /// <summary>
        /// このオブジェクトのトラック上の表示名を取得します。
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The Japanese name is used only when the language is ja; every other language
                // gets EnglishName.
                if (SystemController.Language == Language.ja)
                    return Name;
                else
                    return EnglishName;
            }
        }

        /// <summary>
        /// 残存リソースを開放します。
        /// </summary>
        public override void Dispose()
        {
            // Releases the marker texture; the shared static brushes and pens are left alone.
            if (imageTexture != null && !imageTexture.Disposed)
                imageTexture.Dispose();
        }
    }
}
