/*
 * Base class for the on-screen handle that sits over a bone marker. It turns mouse drags into
 * events for axis rotate, axis move, view-axis rotate and centre move, which the caller subscribes
 * to. A derived handle uses Contains or CenterContains to find which part is under the cursor and
 * stores that part in overed. A mouse down copies overed into moving, each mouse move raises the
 * event that matches moving, and a mouse up resets moving. NoneBoneHandleControl is the simplest
 * form: a 100 by 100 area whose only live part is a small centre square, which raises CenterMove
 * while dragged.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// ボーン操作用のコントロールの基底クラス
    /// </summary>
    internal abstract class BoneHandleControl : ScreenControl
    {
        /// <summary>
        /// デバイス
        /// </summary>
        protected SlimDX.Direct3D9.Device device;
        /// <summary>
        /// 選択した方向
        /// </summary>
        public Orientation3D overed;
        /// <summary>
        /// 現在選択している方向
        /// </summary>
        public Orientation3D moving;
        /// <summary>
        /// 選択位置
        /// </summary>
        public SlimDX.Vector3 SelectPosition = SlimDX.Vector3.Zero;
        /// <summary>
        /// 有効かどうか
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// 視点回転アクティブなボーンが対象か否か。
        /// </summary>
        public bool MultiXYZBone;
        /// <summary>
        /// 描画するかどうか
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// 対象のボーン
        /// </summary>
        public BoneMarkerControl TargetBoneControl;

        /// <summary>
        ///ビュー回転コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler XEyeAxisRote;
        /// <summary>
        /// ビュー回転コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler YEyeAxisRote;
        /// <summary>
        /// ビュー回転コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler ZEyeAxisRote;
        /// <summary>
        /// X軸回転コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler XAxisRote;
        /// <summary>
        /// Y軸回転コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler YAxisRote;
        /// <summary>
        /// Z軸回転コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler ZAxisRote;
        /// <summary>
        /// X軸移動コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler XAxisMove;
        /// <summary>
        /// Y軸移動コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler YAxisMove;
        /// <summary>
        /// Z軸移動コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler ZAxisMove;
        /// <summary>
        /// 中央移動コマンドが呼ばれたら
        /// </summary>
        public event MouseEventHandler CenterMove;

        /// <summary>
        /// サイズの更新
        /// </summary>
        /// <param name="renderpanel"></param>
        public abstract void UpdateLocation(RenderPanel renderpanel);

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="renderpanel"></param>
        public abstract void Render(RenderPanel renderpanel);

        /// <summary>
        /// 前回のボーンの位置
        /// </summary>
        public SlimDX.Vector3 LastBonePosition = SlimDX.Vector3.Zero;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_device"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public BoneHandleControl(SlimDX.Direct3D9.Device _device, float x, float y, float z, int width, int height)
            : base(x,y,z,width,height, ScreenDock.None)
        {
            // The device may be null, which is what NoneBoneHandleControl passes; neither class
            // here reads it.
            device = _device;
            // A handle starts disabled and hidden. Every input override in NoneBoneHandleControl
            // checks Enable first, so the handle does nothing until the caller switches it on.
            Enable = false;
            Visible = false;
        }

        /// <summary>
        /// マウスがコントロール上にあるかどうか
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public virtual bool Contains(RenderPanel renderpanel, Point location)
        {
            // By default no point is on the handle, so a derived class that does not override the
            // hit tests never becomes the mouse target.
            return false;
        }

        /// <summary>
        /// マウスがコントロール上にあるかどうか
        /// </summary>
        /// <param name="location"></param>
        /// <param name="renderpanel"></param>
        /// <returns></returns>
        public override bool Contains(Point location, RenderPanel renderpanel)
        {
            // The ScreenControl-signature overload also misses for every handle here;
            // NoneBoneHandleControl overrides only the overload that takes the RenderPanel first.
            return false;
        }
        /// <summary>
        /// 中央にあるかどうか
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public virtual bool CenterContains(RenderPanel renderpanel, Point location)
        {
            // Misses by default. CenterContains tests only the centre part, separately from
            // Contains.
            return false;
        }

        /// <summary>
        /// ビュー回転コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnXEyeAxisRote(MouseEventArgs e)
        {
            // Each On* raiser checks for subscribers first, because invoking an event with no
            // handlers would throw a NullReferenceException. The handle itself is passed as
            // sender.
            if (XEyeAxisRote != null)
            {
                XEyeAxisRote(this, e);
            }
        }
        /// <summary>
        /// ビュー回転コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnYEyeAxisRote(MouseEventArgs e)
        {
            if (YEyeAxisRote != null)
            {
                YEyeAxisRote(this, e);
            }
        }
        /// <summary>
        /// ビュー回転コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnZEyeAxisRote(MouseEventArgs e)
        {
            if (ZEyeAxisRote != null)
            {
                ZEyeAxisRote(this, e);
            }
        }
        /// <summary>
        /// X軸回転コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnXAxisRote(MouseEventArgs e)
        {
            if (XAxisRote != null)
            {
                XAxisRote(this, e);
            }
        }
        /// <summary>
        /// Y軸回転コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnYAxisRote(MouseEventArgs e)
        {
            if (YAxisRote != null)
            {
                YAxisRote(this, e);
            }
        }
        /// <summary>
        /// Z軸回転コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnZAxisRote(MouseEventArgs e)
        {
            if (ZAxisRote != null)
            {
                ZAxisRote(this, e);
            }
        }
        /// <summary>
        /// X軸移動コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnXAxisMove(MouseEventArgs e)
        {
            if (XAxisMove != null)
            {
                XAxisMove(this, e);
            }
        }
        /// <summary>
        /// Y軸移動コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnYAxisMove(MouseEventArgs e)
        {
            if (YAxisMove != null)
            {
                YAxisMove(this, e);
            }
        }
        /// <summary>
        /// Z軸移動コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnZAxisMove(MouseEventArgs e)
        {
            if (ZAxisMove != null)
            {
                ZAxisMove(this, e);
            }
        }
        /// <summary>
        /// 中央移動コマンドが呼ばれたら
        /// </summary>
        protected virtual void OnCenterMove(MouseEventArgs e)
        {
            if (CenterMove != null)
            {
                CenterMove(this, e);
            }
        }
    }

    /// <summary>
    /// 空のクラス
    /// </summary>
    internal class NoneBoneHandleControl : BoneHandleControl
    {
        /// <summary>
        /// オブジェクトを移動させるためのパス
        /// </summary>
        protected System.Drawing.Drawing2D.GraphicsPath centerPath;
        /// <summary>
        /// 操作用ハンドルの中央の幅
        /// </summary>
        protected const float HandleWidth = 0.12f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NoneBoneHandleControl()
            : base(null, 0f, 0f, 0f, 100, 100)
        {
            // Unlike the bone markers, which use None, this handle is typed as a Motion control.
            ControlType = ScreenControlType.Motion;
            centerPath = new System.Drawing.Drawing2D.GraphicsPath();
            // The hit path is built from Width and Height, which the base constructor has just set
            // to 100 by 100. The path is not rebuilt if the size changes later unless CreatePath
            // is called again.
            CreatePath();
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="sprite"></param>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel) { }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="renderpanel"></param>
        public override void Render(RenderPanel renderpanel) { }

        /// <summary>
        /// 位置を更新
        /// </summary>
        /// <param name="renderpanel"></param>
        public override void UpdateLocation(RenderPanel renderpanel)
        {
            // The handle follows the target marker only while it is enabled and has a target;
            // otherwise it keeps its last location.
            if (Enable && TargetBoneControl != null)
            {
                // Half the handle size is subtracted so the handle centres on the marker's
                // location. Example: a marker at (300, 200) with the 100 by 100 size gives a
                // top-left of (250, 150); Z is forced to 0.
                Location = new SlimDX.Vector3(TargetBoneControl.Location.X - this.Width / 2f, TargetBoneControl.Location.Y - this.Height / 2f, 0);
            }
        }

        /// <summary>
        /// マウスボタンがダウン
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDown(MouseEventArgs e)
        {
            if (Enable)
            {
                // The part found under the cursor by the last hit test becomes the part being
                // dragged.
                moving = overed;

                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// マウスボタンがアップ
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (Enable)
            {
                // Ending the drag clears moving, so later mouse moves raise no command.
                moving = Orientation3D.None;

                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// マウスが移動
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseMove(MouseEventArgs e)
        {
            if (Enable)
            {
                // This handle has only a centre part, so any value of moving other than Center
                // raises no command.
                switch (moving)
                {
                    case Orientation3D.Center:
                        OnCenterMove(e);
                        break;
                }

                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// マウスがコントロール上にある
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="e"></param>
        public override void OnMouseOver(RenderPanel renderpanel, MouseEventArgs e)
        {
        }


        /// <summary>
        /// XYZ軸のどこにあるか
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public override bool Contains(RenderPanel renderpanel, Point location)
        {
            if (Enable)
            {
                // position is the handle's top-left, so the point is shifted into the path's local
                // frame, which runs from 0 to Width and 0 to Height. Example: a handle at (250,
                // 150) and the mouse at (300, 200) give (50, 50), which is inside the centre
                // square.
                location = new Point((int)(location.X - this.position.X), (int)(location.Y - this.position.Y));
                Orientation3D current = overed;
                if (centerPath.IsVisible(location))
                {
                    current = Orientation3D.Center;
                }
                else
                {
                    current = Orientation3D.None;
                }
                // overed and moving are rewritten together, and only when the hovered part
                // changes. So moving also follows the hover, not only a mouse down.
                if (overed != current)
                {
                    overed = current;
                    moving = overed;
                }
                // Returns true only when the centre square is hit; the hover state has already
                // been updated either way.
                return (current != Orientation3D.None);

            }
            return false;
        }

        /// <summary>
        /// 中央にあるか
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public override bool CenterContains(RenderPanel renderpanel, Point location)
        {
            if (Enable)
            {
                // The point is shifted by the handle's top-left, the same way as in Contains.
                location = new Point((int)(location.X - this.position.X), (int)(location.Y - this.position.Y));
                bool ret = centerPath.IsVisible(location);
                // A hit marks the centre as hovered. A miss leaves overed as it was, unlike
                // Contains, which resets it to None.
                if (ret)
                {
                    overed = Orientation3D.Center;
                }
                return ret;
            }
            return false;
        }

        /// <summary>
        /// マウスがコントロール外にある
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeft(MouseEventArgs e)
        {
            if (Enable)
            {
                // Leaving clears only the hover. moving is kept until OnMouseUp, or until a later
                // hover change in Contains.
                overed = Orientation3D.None;

                base.OnMouseLeft(e);
            }
        }

        /// <summary>
        /// パスを作成する
        /// </summary>
        protected void CreatePath()
        {
            centerPath.Reset();
            centerPath.StartFigure();
            // The square is HandleWidth of each side and centred, so its left edge is Width × (1 −
            // 0.12) / 2. Example: a Width of 100 gives x from 44 with a width of 12, so 44 to 56,
            // and the same on y.
            centerPath.AddRectangle(new RectangleF(this.Width * (1 - HandleWidth) / 2, this.Height * (1 - HandleWidth) / 2, this.Width * HandleWidth, this.Height * HandleWidth));
            centerPath.CloseFigure();
        }

        /// <summary>
        /// クラスの終了
        /// </summary>
        public override void Dispose()
        {
        }
    }

}
