/*
 * Shows a text string as an outlined, gradient-filled texture at the control's Location, and takes
 * no part in mouse handling. Assigning a different Text rerenders the string with GDI+ and uploads
 * it through ScreenControl.LoadTexture. Render draws that texture only while Enable is true, and
 * Contains reports no hits.
 */
using System;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
using Keys = System.Windows.Forms.Keys;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MikuMikuMoving.Properties;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Brush = System.Drawing.Brush;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using Graphics = System.Drawing.Graphics;
using Bitmap = System.Drawing.Bitmap;
using Pen = System.Drawing.Pen;
using LineJoin = System.Drawing.Drawing2D.LineJoin;

namespace MikuMikuMoving
{
	/// <summary>
	/// 文字を表示します。
	/// </summary>
	internal class ScreenLabelControl : ScreenControl
	{
		protected SlimDX.Direct3D9.Device device;

		//画像
		protected SlimDX.Direct3D9.Texture boneNameTex;
		protected Size texSize;	//テクスチャサイズ
		protected Size imageSize;	//画像サイズ

		protected Pen outlinePen;
		protected Brush textBrush;

		private string text;

		protected Font font;
		private StringFormat stringformat;
		private RectangleF layoutRect;

		//描画可・不可
		public bool Enable { get; set; }

		public ScreenLabelControl(SlimDX.Direct3D9.Device _device, float x, float y, float z, int width, int height, ScreenDock dock)
			: base(x, y, z, width, height, dock)
		{
			Enable = true;
			device = _device;
			ControlType = ScreenControlType.None;

			// The font family name comes from the application resources rather than a fixed name.
			font = new Font(Resources.FontFamilyName, 14f, FontStyle.Bold);
			layoutRect = new RectangleF(0, 0, 500, 500);
			stringformat = new StringFormat();

			outlinePen = new Pen(Color.WhiteSmoke, 4.0f);
			// Round joins keep the 4-pixel outline from forming spikes at sharp glyph corners.
			outlinePen.LineJoin = LineJoin.Round;

			textBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0, 0), new PointF(0, Height), Color.RoyalBlue, Color.Navy);
		}

		public void UpdateImage()
		{
			if (font == null)
				return;

			if (boneNameTex != null && !boneNameTex.Disposed)
				boneNameTex.Dispose();

			Graphics g = Graphics.FromHwnd(IntPtr.Zero);
			SizeF measuredSize = g.MeasureString(text, font, (int)Width, stringformat);

			// Adds 10 pixels to each dimension: a 120×22 measurement gives a 130×32 bitmap, which
			// LoadTexture pads to a 256×32 texture.
			Bitmap src = new Bitmap((int)measuredSize.Width + 10, (int)measuredSize.Height + 10);
			g.Dispose();

			g = Graphics.FromImage(src);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Height, layoutRect, stringformat);
			g.DrawPath(outlinePen, path);
			g.FillPath(textBrush, path);

			boneNameTex = ScreenControl.LoadTexture(device, src);
			SurfaceDescription d = boneNameTex.GetLevelDescription(0);
			texSize = new Size(d.Width, d.Height);
			imageSize = new Size(src.Width, src.Height);
		}

		public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
		{
			if (Enable)
			{
				// Drawn from the control's top-left at the padded texture size, not centred as in
				// BoneAxisModeButton.
				sprite.Draw(boneNameTex, (int)Location.X, (int)Location.Y, texSize.Width, texSize.Height, 0, new Color4(Color.White));
			}
		}

		public override bool Contains(Point location, RenderPanel renderpanel)
		{
			// Always false, so no point counts as over the label, whatever its rect holds.
			return false;
		}

		public string Text
		{
			get { return text; }
			set
			{
				// Comparing first avoids rebuilding the texture when the same string is assigned
				// again.
				if (text != value)
				{
					text = value;
					UpdateImage();
				}
			}
		}

		public override void Dispose()
		{
			if (boneNameTex != null && !boneNameTex.Disposed)
				boneNameTex.Dispose();
		}
	}
}
