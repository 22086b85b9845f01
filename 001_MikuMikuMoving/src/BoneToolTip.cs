/*
 * Shows the hovered control's display name as a small bordered label above and to the left of it.
 * UpdateImage renders the name into a texture, records the control and subscribes to its
 * MouseLeft. UpdateLocation and Render act only while IsRenderBoneNameTex is true, and the leave
 * handler clears that flag and unsubscribes. UpdateImage must run before UpdateLocation, which
 * reads the recorded control.
 */
using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// ボーン名を表示するツールチップ
    /// </summary>
    class BoneToolTip : ScreenControl
    {
        /// <summary>
        /// デバイス
        /// </summary>
        protected SlimDX.Direct3D9.Device device;
        /// <summary>
        /// 対象のボーンコントロール
        /// </summary>
        protected ScreenControl boneControl;
        /// <summary>
        /// ボーン名のテクスチャ
        /// </summary>
        protected SlimDX.Direct3D9.Texture boneNameTex;
        /// <summary>
        /// テクスチャのサイズ
        /// </summary>
        protected System.Drawing.Size texSize;

        /// <summary>
        /// フォント
        /// </summary>
        protected System.Drawing.Font font;
        private System.Drawing.StringFormat stringformat;
        /// <summary>
        /// Wrap width used when measuring names; text wider than 500 pixels breaks onto more lines.
        /// </summary>
        private System.Drawing.RectangleF layoutRect;

        /// <summary>
        /// テクスチャがレンダリングされているかどうか
        /// </summary>
        public bool IsRenderBoneNameTex { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_device"></param>
        public BoneToolTip(SlimDX.Direct3D9.Device _device) : base(0, 0, 0, 0, 0, ScreenDock.None)
        {
            device = _device;
            
            ControlType = ScreenControlType.None;
            
            font = new System.Drawing.Font(Properties.Resources.FontFamilyName, 8.25f);
            layoutRect = new System.Drawing.RectangleF(0, 0, 500, 500);
            stringformat = new System.Drawing.StringFormat();
        }

        /// <summary>
        /// マウスがコントロール外にある
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrl_MouseLeft(object sender, MouseEventArgs e)
        {
            // Hides the label and detaches the handler, so each subscription made in UpdateImage
            // is removed at the first leave.
            IsRenderBoneNameTex = false;
            ((ScreenControl)sender).MouseLeft -= ctrl_MouseLeft;
        }

        /// <summary>
        /// 画像の更新
        /// </summary>
        /// <param name="ctrl"></param>
        public void UpdateImage(ScreenControl ctrl)
        {
            // The previous label texture is freed before a new one is made.
            if (boneNameTex != null && !boneNameTex.Disposed)
                boneNameTex.Dispose();

            // A screen Graphics is used only to measure the name, before the bitmap exists.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            System.Drawing.CharacterRange[] c = new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, ctrl.DisplayName.Length) };
            stringformat.SetMeasurableCharacterRanges(c);
            System.Drawing.SizeF offsetSize = g.MeasureString(ctrl.DisplayName, font, (int)layoutRect.Width, stringformat);

            int offset = 4;
            // Adds a 4 pixel margin on each side. Example: a name measured at 60 by 13 gives a 68
            // by 21 bitmap.
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap((int)offsetSize.Width + offset * 2, (int)offsetSize.Height + offset * 2);
            g.Dispose();
            g = System.Drawing.Graphics.FromImage(bmp);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            g.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height));
            // A grey border is drawn inside the white fill, one pixel in from the edges.
            g.DrawRectangle(System.Drawing.Pens.DimGray, new System.Drawing.Rectangle(1, 1, bmp.Width - 3, bmp.Height - 3));
            g.DrawString(ctrl.DisplayName, font, System.Drawing.Brushes.Black, offset / 2, offset);
            boneNameTex = ScreenControl.LoadTexture(device, bmp);
            IsRenderBoneNameTex = true;
            // texSize is the texture's actual level-0 size and is used for drawing, while size
            // keeps the bitmap size and is used for placement.
            SlimDX.Direct3D9.SurfaceDescription desc = boneNameTex.GetLevelDescription(0);
            texSize = new System.Drawing.Size(desc.Width, desc.Height);
            ctrl.MouseLeft += ctrl_MouseLeft;
            boneControl = ctrl;
            size = new System.Drawing.Size(bmp.Width, bmp.Height);

            IsRenderBoneNameTex = true;
            g.Dispose();
            bmp.Dispose();
        }

        /// <summary>
        /// 表示位置の更新
        /// </summary>
        /// <param name="windowsize"></param>
        public void UpdateLocation(System.Drawing.Size windowsize)
        {
            if (IsRenderBoneNameTex)
            {
                // Places the label 5 pixels above and to the left of the control's location,
                // clamped to 0 at the left and top only. Example: a control at (40, 300) with a 68
                // by 21 label gives x = −33, clamped to 0, and y = 274.
                float x = boneControl.Location.X - size.Width - 5;
                float y = boneControl.Location.Y - size.Height - 5;

                if (x < 0)
                    x = 0;
                if (y < 0)
                    y = 0;

                Location = new SlimDX.Vector3(x, y, 0);
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="sprite"></param>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            if (IsRenderBoneNameTex)
            {
                sprite.Draw(boneNameTex, (int)Location.X, (int)Location.Y, texSize.Width, texSize.Height, 0, new SlimDX.Color4(System.Drawing.Color.White));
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
            // Hit tests always miss, so the label never becomes the mouse target.
            return false;
        }

        /// <summary>
        /// クラスの終了
        /// </summary>
        public override void Dispose()
        {
            // Only the label texture is freed here.
            if (boneNameTex != null && !boneNameTex.Disposed)
                boneNameTex.Dispose();
        }
    }
}
