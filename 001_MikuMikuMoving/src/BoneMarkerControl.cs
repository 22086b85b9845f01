/*
 * Draws one clickable marker for each drawable bone, plus a line toward its child bone, and keeps
 * the marker's selection state. All markers share eight 16 by 16 textures and the outline paths.
 * The static constructor builds the paths and brushes, Initialize must then be called with a
 * device before any marker draws, and ClassDispose frees the textures. Each marker picks its
 * picture and outline from the bone flags. It hands drawing, line updates and hit tests to a
 * status object, which does nothing for bones that are not drawn. Selection changes raise
 * ChangeSelectState, and a click also raises ChangeSelectStateFromTrack.
 */
using System;
using System.Linq;
using SlimDX.Direct3D9;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Xml.Serialization;

namespace MikuMikuMoving
{
    /// <summary>
    /// ボーン入力用マーカー
    /// </summary>
    class BoneMarkerControl : ScreenControl
    {
        protected SlimDX.Direct3D9.Device device;
        public bool IsDraw;
        /// <summary>
        /// Backing field for Enable, also written by ExpandedEnable. When it is false the marker
        /// neither draws nor accepts hits.
        /// </summary>
        private bool enable;
        /// <summary>
        /// Index into ImageTextures for the unselected picture; the selected picture is 4 slots
        /// later.
        /// </summary>
        private int ImageIndex;
        /// <summary>
        /// Shared by all markers. Slots 0 to 3 hold the rotate, move, fixed-axis and IK pictures,
        /// and slots 4 to 7 hold the same pictures in the selected colour.
        /// </summary>
        protected static Texture[] ImageTextures;
        protected static GraphicsPath normalOutlinepath;
        protected static GraphicsPath ikOutlinepath;
        /// <summary>
        /// Set to either the shared circle path or the shared square path. It stays null for bones
        /// without the Draw flag, and the no-render status keeps hit tests from reaching it.
        /// </summary>
        protected GraphicsPath outlinepath;
        protected static Brush normalBrush;
        protected static Brush normalIKBrush;
        protected static Brush selectedBrush;
        protected static Pen normalPen;
        protected static Pen normalIKPen;
        protected static Pen selectedPen;
        /// <summary>
        /// ボーン子ボーン座標
        /// </summary>
        private SlimDX.Vector3 childBonePos;
        /// <summary>
        /// 選択状態
        /// </summary>
        private bool selected;
        /// <summary>
        /// ラインの位置
        /// </summary>
        private SlimDX.Vector2[] linepositions;
        protected static SlimDX.Color4 BackColor = new SlimDX.Color4(1, 1, 1, 1);
        /// <summary>
        /// 現在の状態
        /// </summary>
        protected BoneMarkerControlStatus status;

        /// <summary>
        /// Picture indices into ImageTextures; their order matches the slots filled in Initialize.
        /// </summary>
        protected const int RotateBone = 0;
        protected const int MoveBone = 1;
        protected const int FixedAxisBone = 2;
        protected const int IKBone = 3;

        /// <summary>
        /// The marker size passed to the base constructor and the size of every generated texture.
        /// </summary>
        protected const int ImageWidth = 16;
        protected const int ImageHeight = 16;

        /// <summary>
        /// コントロール自体が有効かどうか
        /// </summary>
        protected bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
            }
        }

        /// <summary>
        /// 物理ボーンを表示するか
        /// </summary>
        public bool ShowPhysicsBone { get; protected set; }

        /// <summary>
        /// 展開してあるボーンのみ表示
        /// </summary>
        public static bool ShowOnlyExpandedBone { get; set; }

        /// <summary>
        /// 所属するモデルのID
        /// </summary>
        public int ModelID { get; set; }

        /// <summary>
        /// 所属するステージのID
        /// </summary>
        public int StageID { get; set; }

        /// <summary>
        /// 親点
        /// </summary>
        public PmxFrame Frame { get; protected set; }

        /// <summary>
        /// Reads through Frame, so the frame must carry a bone.
        /// </summary>
        public BoneType BoneFlags
        {
            get
            {
                return Frame.Bone.BoneFlags;
            }
        }

        /// <summary>
        /// 選択状態が変更
        /// </summary>
        public event BoneMarkerControlEventHandler ChangeSelectState;
        /// <summary>
        /// 選択状態が変更（トラックから）
        /// </summary>
        public event BoneMarkerControlEventHandler ChangeSelectStateFromTrack;

        /// <summary>
        /// クラスの初期化
        /// </summary>
        static BoneMarkerControl()
        {
            // The selected and normal pens share their colours with the brushes. DoRenderLine uses
            // only the pen colours.
            selectedBrush = new SolidBrush(Color.FromArgb(250, 50, 50));
            normalBrush = new SolidBrush(Color.FromArgb(100, 100, 230));
            normalIKBrush = new SolidBrush(Color.Orange);
            normalPen = new Pen(Color.FromArgb(100, 100, 230), 2f);
            normalIKPen = new Pen(Color.Orange, 2f);
            selectedPen = new Pen(selectedBrush, 2f);

            // Circle outline inset 2 pixels in the 16 by 16 image, used for rotate and fixed-axis
            // markers.
            normalOutlinepath = new GraphicsPath();
            normalOutlinepath.Reset();
            normalOutlinepath.StartFigure();
            normalOutlinepath.AddEllipse(2, 2, 12, 12);
            normalOutlinepath.CloseFigure();
            // Square outline inset 1 pixel, used for IK and move markers. Both outline paths are
            // drawn into textures and are also used for hit tests.
            ikOutlinepath = new GraphicsPath();
            ikOutlinepath.Reset();
            ikOutlinepath.StartFigure();
            ikOutlinepath.AddRectangle(new RectangleF(1, 1, 14, 14));
            ikOutlinepath.CloseFigure();

            ShowOnlyExpandedBone = false;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_device"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="frame"></param>
        public BoneMarkerControl(SlimDX.Direct3D9.Device _device, float x, float y, float z, PmxFrame frame)
            : base(x, y, z, BoneMarkerControl.ImageWidth, BoneMarkerControl.ImageHeight, ScreenDock.None)
        {
            //参照渡しだとボーンが空の物が来る可能性があるので
            this.Frame = frame;

            Enable = true;
            ControlType = ScreenControlType.None;

            // Bones without the Draw flag get no device, no line array and no outline, and they
            // use the no-render status. Every status call on them does nothing, and their hit
            // tests return false.
            this.IsDraw = ((int)frame.Bone.BoneFlags & (int)BoneType.Draw) > 0;
            if (this.IsDraw)
            {
                device = _device;

                linepositions = new SlimDX.Vector2[3];
                // The flags are checked in the order IK, fixed axis, XYZ, then rotate, so a bone
                // with several flags takes the first match. For example, IK plus XYZ gives the
                // orange IK square.
                if (((int)BoneFlags & (int)BoneType.IK) > 0)
                {
                    ImageIndex = IKBone;
                    outlinepath = ikOutlinepath;
                    status = new RenderBoneMarkerControlStatus();
                }
                else if (((int)BoneFlags & (int)BoneType.FixAxis) > 0)
                {
                    ImageIndex = FixedAxisBone;
                    outlinepath = normalOutlinepath;
                    // Fixed-axis markers use a status that skips the child line.
                    status = new NoLineRenderBoneMarkerControlStatus();
                }
                else if (((int)BoneFlags & (int)BoneType.XYZ) > 0)
                {
                    ImageIndex = MoveBone;
                    outlinepath = ikOutlinepath;
                    status = new RenderBoneMarkerControlStatus();
                }
                else
                {
                    ImageIndex = RotateBone;
                    outlinepath = normalOutlinepath;
                    status = new RenderBoneMarkerControlStatus();
                }
            }
            else
            {
                status = new NoRenderBoneMarkerControlStatus();
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="renderpanel"></param>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            // The panel's physics setting is cached every frame so the hit tests, which run
            // without a panel to ask, use its latest value.
            this.ShowPhysicsBone = renderpanel.ShowPhysicsBoneMarker;
            // A marker is drawn when the panel shows bones, and also when it is hovered or
            // selected even if bones are hidden. Physics bones additionally need the panel's
            // physics flag.
            if (renderpanel.IsDrawBone || IsMouseOver || Selected)
            {
                //物理ボーン表示フラグがONか物理ボーンじゃ無
                if (renderpanel.ShowPhysicsBoneMarker || !Frame.PhysicsBone)
                {
                    status.Render(this, sprite);
                }
            }
        }

        /// <summary>
        /// 描画（クラスの中）
        /// </summary>
        /// <param name="sprite"></param>
        internal virtual void DoRender(MikuMikuMoving.cylelorSprite sprite)
        {
            if (Enable)
            {
                // The marker is drawn only when its screen depth Z lies in (0, 1]; other depths
                // are skipped.
                if (position.Z > 0f && position.Z <= 1d)
                {
                    if (Selected)
                    {
                        // position is the marker centre, so the image is drawn from half its size
                        // up and to the left. A selected marker uses the picture 4 slots on; for
                        // example, IK index 3 uses texture 7.
                        sprite.Draw(
                            ImageTextures[ImageIndex + 4],
                            (int)(position.X - (Width / 2f)),
                            (int)(position.Y - (Height / 2f)),
                            BoneMarkerControl.ImageWidth,//元のファイルが16x16サイズの画像の為
                            BoneMarkerControl.ImageHeight,//元のファイルが16x16サイズの画像の為
                            0.1f,
                            BackColor
                            );
                    }
                    else
                    {
                        sprite.Draw(
                            ImageTextures[ImageIndex],
                            (int)(position.X - (Width / 2f)),
                            (int)(position.Y - (Height / 2f)),
                            BoneMarkerControl.ImageWidth,//元のファイルが16x16サイズの画像の為
                            BoneMarkerControl.ImageHeight,//元のファイルが16x16サイズの画像の為
                            0.1f,
                            BackColor
                        );
                    }
                }
            }
        }

        /// <summary>
        /// ラインの描画
        /// </summary>
        /// <param name="line"></param>
        /// <param name="renderpanel"></param>
        public override void RenderLine(Line line, RenderPanel renderpanel)
        {
            if (renderpanel.IsDrawBone || IsMouseOver || Selected)
            {
                //物理ボーン表示フラグがONか物理ボーンじゃ無
                if (renderpanel.ShowPhysicsBoneMarker || !Frame.PhysicsBone)
                {
                    status.RenderLine(this, line);
                }
            }
        }

        /// <summary>
        /// ラインの描画（クラスの中）
        /// </summary>
        /// <param name="line"></param>
        internal virtual void DoRenderLine(Line line)
        {
            if (Enable)
            {
                // A zero child location, which is the state before ChildBoneLocation is first set,
                // draws no line.
                if (childBonePos != SlimDX.Vector3.Zero)
                {
                    if (position.Z > 0f && position.Z <= 1d)
                    {
                        if (selected)
                        {
                            // The line colour follows the selection state, matching the marker
                            // picture.
                            line.Draw(linepositions, selectedPen.Color);
                        }
                        else
                        {
                            line.Draw(linepositions, normalPen.Color);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 操作可能フラグを制御する。
        /// </summary>
        /// <param name="_enable"></param>
        public void ExpandedEnable(bool _enable)
        {
            // When only-expanded mode is off, every marker is enabled whatever the argument.
            if(ShowOnlyExpandedBone)
            {
                enable = _enable;
            }
            else
            {
                enable = true;
            }
        }

        /// <summary>
        /// マウスダウン
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Toggles through the Selected property, which raises ChangeSelectState because the
            // value always changes. ChangeSelectStateFromTrack follows, so a click raises both
            // events in that order.
            Selected = !Selected;
            OnChangeSelectStatusFromTrack();
        }

        /// <summary>
        /// マウスがコントロール上にあるかどうか
        /// </summary>
        /// <param name="location"></param>
        /// <param name="renderpanel"></param>
        /// <returns></returns>
        public override bool Contains(Point location, RenderPanel renderpanel)
        {
            // status.Contains runs first, so bones that are not drawn return false before their
            // null outline is touched. Physics bones can be hit only when the cached
            // ShowPhysicsBone is on.
            return status.Contains(this, location) && Enable && (ShowPhysicsBone || !Frame.PhysicsBone);
        }

        /// <summary>
        /// マウスがコントロール上にあるかどうか
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        internal virtual bool DoContains(Point location)
        {
            // Moves the point into the 16 by 16 image frame by subtracting the centre and adding
            // half the size. Example: a marker at (100, 100) and the mouse at (103, 98) give (11,
            // 6), which lies inside the circle of radius 6 around (8, 8).
            return outlinepath.IsVisible(location.X - position.X + (Width / 2f), location.Y - position.Y + (Height / 2f));
        }

        /// <summary>
        /// マウスがコントロール上にあるかどうか
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="renderpanel"></param>
        /// <returns></returns>
        public override bool Contains(RectangleF rectangle, RenderPanel renderpanel)
        {
            // Rectangle selection tests only the marker centre, not its whole outline.
            return rectangle.Contains(new PointF(position.X, position.Y)) && Enable && (ShowPhysicsBone || !Frame.PhysicsBone);
        }

        /// <summary>
        /// 子ボーンの座標
        /// </summary>
        public SlimDX.Vector3 ChildBoneLocation
        {
            get
            {
                return childBonePos;
            }
            set
            {
                // The value is stored before the status recomputes the line, because the recompute
                // reads childBonePos.
                childBonePos = value;
                status.UpdateChildBonePosition(this);
            }
        }

        /// <summary>
        /// 子ボーンの座標を更新
        /// </summary>
        internal void DoUpdateChildBonePosition()
        {
            // The unit direction from marker to child, scaled to 6.5 pixels. Swapping its
            // components and negating one of them gives the perpendicular used for the two base
            // points.
            var baseVector = SlimDX.Vector2.Normalize(new SlimDX.Vector2(childBonePos.X - position.X, childBonePos.Y - position.Y)) * 6.5f;

            // When the child's depth lies in (0, 1], the line runs from one side of the marker to
            // the child and back to the other side. Example: marker (100, 100) and child (100,
            // 200) give a direction of (0, 6.5) and points (93.5, 100), (100, 200), (106.5, 100).
            if (childBonePos.Z > 0 && childBonePos.Z <= 1)
            {
                linepositions[0] = new SlimDX.Vector2((int)position.X - baseVector.Y, (int)position.Y + baseVector.X);
                linepositions[1] = new SlimDX.Vector2(childBonePos.X, childBonePos.Y);
                linepositions[2] = new SlimDX.Vector2((int)position.X + baseVector.Y, (int)position.Y - baseVector.X);
            }
            else
            {
                // Otherwise all three points collapse onto the marker centre, so the line has no
                // length.
                linepositions[0] = new SlimDX.Vector2((int)position.X, (int)position.Y);
                linepositions[1] = new SlimDX.Vector2((int)position.X, (int)position.Y);
                linepositions[2] = new SlimDX.Vector2((int)position.X, (int)position.Y);
            }
        }

        /// <summary>
        /// 選択
        /// </summary>
        /// <param name="select"></param>
        public void SetSelect(bool select)
        {
            // Writes the field directly. Unlike the Selected setter, it raises the event even when
            // the value is unchanged and does not clear IndirectSelected.
            selected = select;
            OnChangeSelectStatus();
        }
        /// <summary>
        /// 選択
        /// </summary>
        /// <param name="select"></param>
        public void SetSelectWithoutEvent(bool select)
        {
            // Writes the field directly, with no event and no IndirectSelected reset.
            selected = select;
        }
        /// <summary>
        /// 選択
        /// </summary>
        /// <param name="select"></param>
        /// <param name="indirect"></param>
        public void SetSelectWithIndirect(bool select, bool indirect)
        {
            selected = select;
            // An indirect selection updates the state without raising ChangeSelectState.
            if(!indirect)
                OnChangeSelectStatus();
        }

        /// <summary>
        /// 選択状態が変更
        /// </summary>
        public virtual void OnChangeSelectStatus()
        {
            if (ChangeSelectState != null)
            {
                ChangeSelectState(this);
            }
        }
        /// <summary>
        /// 選択状態が変更
        /// </summary>
        public virtual void OnChangeSelectStatusFromTrack()
        {
            if (ChangeSelectStateFromTrack != null)
            {
                ChangeSelectStateFromTrack(this);
            }
        }

        /// <summary>
        /// 選択状態
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Acts only on a real change, so assigning the same value raises nothing.
                if(selected != value)
                {
                    selected = value;
                    if (!selected)
                    {
                        // Deselecting also clears the indirect flag; selecting leaves it as it is.
                        IndirectSelected = false;
                    }
                    OnChangeSelectStatus();
                }
            }
        }

        /// <summary>
        /// 間接選択状態か
        /// </summary>
        public bool IndirectSelected { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="_device"></param>
        public static void Initialize(SlimDX.Direct3D9.Device _device)
        {
            //テクスチャの生成
            ImageTextures = new Texture[8];

            //回転ボーン用
            GraphicsPath path = new GraphicsPath();
            //ファイルがこの大きさで作成されているから
            path.Reset();
            // One path object is reset and refilled for each shape, and each shape gets a normal
            // texture and a selected texture 4 slots apart.
            path.StartFigure();
            // Rotate picture: a filled circle inside the circle outline.
            path.AddEllipse(new RectangleF(4.8f, 4.8f, 6.4f, 6.4f));
            path.CloseFigure();
            ImageTextures[0] = CreateTexture(_device, path, normalOutlinepath, false, false);
            ImageTextures[4] = CreateTexture(_device, path, normalOutlinepath, true, false);

            //移動ボーン用
            path.Reset();
            path.StartFigure();
            path.AddRectangle(new RectangleF(4, 4, 8, 8));
            path.CloseFigure();
            ImageTextures[1] = CreateTexture(_device, path, ikOutlinepath, false, false);
            ImageTextures[5] = CreateTexture(_device, path, ikOutlinepath, true, false);

            //回転不可ボーン用
            path.Reset();
            // Fixed-axis picture: two thin diagonal bars that cross to form an X.
            path.StartFigure();
            path.AddLines(new PointF[] { 
                new PointF(3.68f, 2.72f),
                new PointF(13.28f, 12.32f),
                new PointF(12.32f, 13.28f),
                new PointF(2.72f, 3.68f)
            });
            path.CloseFigure();
            path.StartFigure();
            path.AddLines(new PointF[] { 
                new PointF(12.32f, 2.72f),
                new PointF(2.72f, 12.32f),
                new PointF(3.68f, 13.28f),
                new PointF(13.28f, 3.68f)
            });
            path.CloseFigure();
            ImageTextures[2] = CreateTexture(_device, path, normalOutlinepath, false, false);
            ImageTextures[6] = CreateTexture(_device, path, normalOutlinepath, true, false);

            //IK始点ボーン用
            path.Reset();
            // IK uses the same square as the move picture, but the last argument switches it to
            // the orange colours.
            path.StartFigure();
            path.AddRectangle(new RectangleF(4, 4, 8, 8));
            path.CloseFigure();
            ImageTextures[3] = CreateTexture(_device, path, ikOutlinepath, false, true);
            ImageTextures[7] = CreateTexture(_device, path, ikOutlinepath, true, true);
        }

        /// <summary>
        /// テクスチャの生成
        /// </summary>
        /// <param name="_device"></param>
        /// <param name="path"></param>
        /// <param name="outlinepath"></param>
        /// <param name="selected"></param>
        /// <param name="ik"></param>
        /// <returns></returns>
        protected static Texture CreateTexture(SlimDX.Direct3D9.Device _device, GraphicsPath path, GraphicsPath outlinepath, bool selected, bool ik)
        {
            Bitmap bitmap = new Bitmap(BoneMarkerControl.ImageWidth, BoneMarkerControl.ImageHeight);

            Graphics g = Graphics.FromImage(bitmap);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The selected colours take precedence over IK, so slots 4 to 7 all use the red brush
            // and pen.
            if (selected)
            {
                g.FillPath(BoneMarkerControl.selectedBrush, path);
                g.DrawPath(BoneMarkerControl.selectedPen, outlinepath);
            }
            else
            {
                if (ik)
                {
                    g.FillPath(BoneMarkerControl.normalIKBrush, path);
                    g.DrawPath(BoneMarkerControl.normalIKPen, outlinepath);
                }
                else
                {
                    g.FillPath(BoneMarkerControl.normalBrush, path);
                    g.DrawPath(BoneMarkerControl.normalPen, outlinepath);
                }
            }

            // The texture is created before the bitmap is disposed. The caller owns the returned
            // texture; for the shared set, ClassDispose frees it.
            Texture tex = ScreenControl.LoadTexture(_device, bitmap);
            g.Dispose();
            bitmap.Dispose();
            return tex;
        }

        /// <summary>
        /// 表示する名称
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // BoneToolTip uses this name as its label text.
                return Frame.Bone.Name;
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// クラスの終了
        /// </summary>
        public static void ClassDispose()
        {
            // Frees the shared textures once for all markers. The per-instance Dispose does
            // nothing, so this must be called on its own; the Disposed checks make repeated calls
            // harmless.
            if (ImageTextures != null)
            {
                for (int i = 0; i < ImageTextures.Length; i++)
                {
                    if (ImageTextures[i] != null && !ImageTextures[i].Disposed)
                    {
                        ImageTextures[i].Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// ボーンのインデックスを返す
        /// </summary>
        public int BoneIndex
        {
            get
            {
                return Frame.Bone.Index;
            }
        }
    }
}
