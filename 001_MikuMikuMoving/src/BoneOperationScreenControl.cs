/*
 * Image button for bone operations that switches between normal, disabled and hover textures.
 * Setting Enable, and each mouse enter or leave, goes through StatusType. That setter forces
 * Disable while the control is disabled and picks currentTexture to match. Render draws that
 * texture while Visible, and hits count only when the control is both enabled and visible.
 */
using System;
using System.Linq;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// ボーン操作画面のコントロール
    /// </summary>
    class BoneOperationScreenControl : ImageScreenControl
    {
        /// <summary>
        /// 利用不可テクスチャ
        /// </summary>
        protected Texture disableTexture;
        /// <summary>
        /// 上にマウスがあるときのテクスチャ
        /// </summary>
        protected Texture overTexture;
        /// <summary>
        /// 現在のテクスチャ
        /// </summary>
        protected Texture currentTexture;
        /// <summary>
        /// 状態
        /// </summary>
        protected ScreenControlStatusType status;
        /// <summary>
        /// 有効かどうか
        /// </summary>
        protected bool enable;
        /// <summary>
        /// 表示状態
        /// </summary>
        public bool Visible { get; set;}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="device"></param>
        /// <param name="image"></param>
        /// <param name="disableImage"></param>
        /// <param name="overImage"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="dock"></param>
        public BoneOperationScreenControl(SlimDX.Direct3D9.Device device, System.Drawing.Image image, System.Drawing.Image disableImage, System.Drawing.Image overImage, float x, float y, float z, int width, int height, ScreenDock dock)
            : base(device, image, x, y, z, width, height, dock)
        {
            ControlType = ScreenControlType.Motion;

            System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
            // Both extra images are converted to encoded bytes and loaded as textures. This must
            // happen before Enable is set below, because that setter already selects
            // disableTexture.
            disableTexture = Texture.FromMemory(device, (byte[])converter.ConvertTo(disableImage, typeof(byte[])));
            overTexture = Texture.FromMemory(device, (byte[])converter.ConvertTo(overImage, typeof(byte[])));
            // The control starts disabled, so the StatusType assignment that follows also ends as
            // Disable and the disabled picture shows.
            Enable = false;
            Visible = true;
            StatusType = ScreenControlStatusType.Enable;
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="sprite"></param>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            if (Visible)
            {
                sprite.Draw(currentTexture, (int)position.X, (int)position.Y, (int)size.Width, (int)size.Height, 0, BackColor);
            }
        }

        /// <summary>
        /// マウスがコントロール内に入ってきた
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseEnter(System.Windows.Forms.MouseEventArgs e)
        {
            if (Visible)
            {
                // Hover shows overTexture only when the control is enabled; otherwise the
                // StatusType setter turns it into Disable.
                StatusType = ScreenControlStatusType.Over;
                base.OnMouseEnter(e);
            }
        }

        /// <summary>
        /// マウスがコントロール内から出ていった
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeft(MouseEventArgs e)
        {
            if (Visible)
            {
                // Leaving returns to the normal picture, or stays on the disabled one.
                StatusType = ScreenControlStatusType.Enable;
                base.OnMouseLeft(e);
            }
        }
        /// <summary>
        /// マウスがコントロール上にあるかどうか
        /// </summary>
        /// <param name="location"></param>
        /// <param name="renderpanel"></param>
        /// <returns></returns>
        public override bool Contains(System.Drawing.Point location, RenderPanel renderpanel)
        {
            // Both flags must be true before the base rectangle test counts.
            return Enable & Visible && base.Contains(location, renderpanel);
        }

        /// <summary>
        /// 有効かどう
        /// </summary>
        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                // The field is written before StatusType is set, because that setter reads Enable
                // to decide the state.
                enable = value;
                if (enable)
                {
                    StatusType = ScreenControlStatusType.Enable;
                }
                else
                {
                    StatusType = ScreenControlStatusType.Disable;
                }
            }
        }

        /// <summary>
        /// 状態
        /// </summary>
        public ScreenControlStatusType StatusType
        {
            get
            {
                return status;
            }
            protected set
            {
                // While the control is disabled, any requested state becomes Disable.
                if (Enable)
                {
                    status = value;
                }
                else
                {
                    status = ScreenControlStatusType.Disable;
                }

                switch (status)
                {
                    case ScreenControlStatusType.Enable:
                        currentTexture = imageTexture;
                        break;
                    case ScreenControlStatusType.Disable:
                        currentTexture = disableTexture;
                        break;
                    case ScreenControlStatusType.Over:
                        currentTexture = overTexture;
                        break;
                    // Any other status value keeps the current texture.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// クラスの終了
        /// </summary>
        public override void Dispose()
        {
            // Base disposal runs first, then the two textures this class created. The Disposed
            // checks let Dispose run more than once.
            base.Dispose();
            if (disableTexture != null && !disableTexture.Disposed)
            {
                disableTexture.Dispose();
            }
            if (overTexture != null && !overTexture.Disposed)
            {
                overTexture.Dispose();
            }
        }
    }
}
