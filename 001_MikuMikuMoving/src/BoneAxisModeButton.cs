/*
 * Draws the current BoneAxisMode value as outlined, gradient-filled text and toggles the value
 * when clicked. Setting Mode or IsMouseOver rerenders the text into a bitmap, uploads it through
 * ScreenControl.LoadTexture and recentres the hit box, so the thicker outline shows while the
 * pointer is over the button. Render, Contains and the mouse handlers do nothing or report false
 * while Visible is false.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using Keys = System.Windows.Forms.Keys;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using MouseButtons = System.Windows.Forms.MouseButtons;
using System.Windows.Forms;

using System.Drawing.Text;
using System.Drawing;
using Point = System.Drawing.Point;
using Font = System.Drawing.Font;

namespace MikuMikuMoving
{
	/// <summary>
	/// ボーンの回転軸モードボタンです。
	/// </summary>
	internal class BoneAxisModeButton : ScreenControl
	{
		protected SlimDX.Direct3D9.Device device;

		//画像
		protected SlimDX.Direct3D9.Texture boneNameTex;
		protected Size texSize;	//テクスチャサイズ
		/// <summary>
		/// Bitmap size before power-of-two padding; it drives centring and hit testing, while the
		/// possibly larger texSize is what gets drawn.
		/// </summary>
		protected Size imageSize;	//画像サイズ

		//当たり判定の矩形
		protected RectangleF internalRect;

		protected Pen outlinePen;
		protected Pen overPen;

		protected Brush textBrush;

		private BoneAxisMode mode;

		protected Font font;
		private StringFormat stringformat;
		private RectangleF layoutRect;

		public bool Visible { get; set; }

		public BoneAxisModeButton(SlimDX.Direct3D9.Device _device, float x, float y, float z, int width, int height, ScreenDock dock)
			: base(x, y, z, width, height, dock)
		{
			device = _device;
			ControlType = ScreenControlType.Motion;

			font = new Font("Arial", 14f, FontStyle.Bold);
			layoutRect = new RectangleF(0, 0, 500, 500);
			stringformat = new StringFormat();

			outlinePen = new Pen(Color.WhiteSmoke, 3.0f);
			overPen = new Pen(Color.WhiteSmoke, 4.0f);

			// The gradient spans the control's height from y = 0, not the height of the measured
			// text.
			textBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new PointF(0, Height), Color.RoyalBlue, Color.Navy);
		}

		public void UpdateImage()
		{
			// The base constructor assigns IsMouseOver, and the override below calls UpdateImage
			// before this constructor has created font, so this guard turns that early call into a
			// no-op.
			if (font == null)
				return;

			if (boneNameTex != null && !boneNameTex.Disposed)
				boneNameTex.Dispose();

			Graphics g = Graphics.FromHwnd(IntPtr.Zero);
			SizeF measuredSize = g.MeasureString(Mode.ToString(), font, (int)Width, stringformat);

			// Adds four pixels on each side: text measured at 60×22 gives a 68×30 bitmap.
			int overhead = 4;
			Bitmap src = new Bitmap((int)measuredSize.Width + overhead * 2, (int)measuredSize.Height + overhead * 2);
			g.Dispose();

			g = Graphics.FromImage(src);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			// The glyph path is laid out in the fixed 500×500 layoutRect at the font's pixel
			// height, not in the measured size.
			path.AddString(Mode.ToString(), font.FontFamily, (int)font.Style, font.Height, layoutRect, stringformat);
			if (IsMouseOver)
				g.DrawPath(overPen, path);
			else
				g.DrawPath(outlinePen, path);
			g.FillPath(textBrush, path);

			// LoadTexture may pad to powers of two, so texSize can exceed imageSize; a 68×30
			// bitmap becomes a 128×32 texture.
			boneNameTex = ScreenControl.LoadTexture(device, src);
			SurfaceDescription d = boneNameTex.GetLevelDescription(0);
			texSize = new Size(d.Width, d.Height);
			imageSize = new Size(src.Width, src.Height);

			g.Dispose();
			src.Dispose();

			// Centres the unpadded image in the control: with Location.X 10, Width 100 and image
			// width 68, the hit box starts at x = 26.
			internalRect = new RectangleF(Location.X + (Width - imageSize.Width) / 2, Location.Y + (Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
		}

		public override void OnMouseEnter(MouseEventArgs e)
		{
			if (Visible)
			{
				base.OnMouseEnter(e);

				Cursor.Current = Cursors.Hand;
			}
		}

		public override void OnMouseLeft(MouseEventArgs e)
		{
			if (Visible)
			{
				base.OnMouseLeft(e);

				Cursor.Current = Cursors.Default;
			}
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (Visible)
			{
				base.OnMouseDown(e);

				ToggleMode();
			}
		}

		public void ToggleMode()
		{
			// Adds one and wraps modulo 2, so the integer value alternates between 0 and 1. The
			// Mode setter rebuilds the texture itself.
			Mode = (BoneAxisMode)(((int)Mode + 1) % 2);
			UpdateImage();
		}

		public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
		{
			if (Visible)
			{
				// Drawn from the centred hit-box origin at the padded texture size, so the
				// transparent padding extends to the right and below.
				sprite.Draw(boneNameTex, (int)internalRect.X, (int)internalRect.Y, texSize.Width, texSize.Height, 0, new Color4(Color.White));
			}
		}

		public override bool Contains(Point location, RenderPanel renderpanel)
		{
			return Visible && internalRect.Contains(location);
		}

		public override void ScreenSizeChanged(Size screensize)
		{
			base.ScreenSizeChanged(screensize);

			// The base method moves the control without knowing about the centred image, so the
			// hit box is rebuilt here.
			internalRect = new RectangleF(Location.X + (Width - imageSize.Width) / 2, Location.Y + (Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
		}

		public override SlimDX.Vector3 Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
				internalRect = new RectangleF(Location.X + (Width - imageSize.Width) / 2, Location.Y + (Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
			}
		}

		public override bool IsMouseOver
		{
			get
			{
				return base.IsMouseOver;
			}
			set
			{
				base.IsMouseOver = value;
				// Rebuilding picks overPen (4 px) while hovered and outlinePen (3 px) otherwise.
				UpdateImage();
			}
		}

		public BoneAxisMode Mode
		{
			get { return mode; }
			set
			{
				mode = value;
				UpdateImage();
			}
		}

		public override void Dispose()
		{
			if (boneNameTex != null && !boneNameTex.Disposed)
				boneNameTex.Dispose();
		}
	}
}
