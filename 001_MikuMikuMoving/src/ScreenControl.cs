/*
 * Base for controls drawn over the render panel with sprites and hit-tested against the mouse.
 * Each control keeps an offset, relatedPosition, that its ScreenDock measures from a screen edge
 * or from the centre. ScreenSizeChanged and ChangePosition turn that offset and the screen size
 * into an absolute position and hit rectangle, and the Location setter moves both. The On… methods
 * track hover state, can hide and restore the pointer around a press, and raise the matching
 * events. Subclasses implement Render and Dispose and can use the static LoadTexture helpers to
 * upload a GDI+ bitmap into a Direct3D 9 texture.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using Keys = System.Windows.Forms.Keys;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using MikuMikuMoving.Properties;
using MouseButtons = System.Windows.Forms.MouseButtons;
using System.Drawing;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Color = System.Drawing.Color;

namespace MikuMikuMoving
{
	/// <summary>
	/// 画面上でのマウス操作が可能なコントロールです。
	/// </summary>
	internal abstract class ScreenControl : IDisposable
	{
		/// <summary>
		/// Absolute top-left on screen, recomputed from relatedPosition by ScreenSizeChanged.
		/// </summary>
		protected Vector3 position;		//現在位置
		/// <summary>
		/// Read according to screenDock: as distance from the left or top edge, from the right or
		/// bottom edge, or as a shift from the centred position.
		/// </summary>
		protected Vector3 relatedPosition;	//中心位置
		protected ScreenDock screenDock;	//ドックスタイル（画面四隅への貼り付け方法）
		protected SizeF size;	//大きさ
		/// <summary>
		/// Hit rectangle in screen pixels, rebuilt whenever ScreenSizeChanged or the Location
		/// setter changes position.
		/// </summary>
		protected RectangleF rect;	//当たり判定
		protected Size currentScreenSize;		//現在の画面のサイズ

		/// <summary>
		/// マウスを押した時の座標を保持しておきます。
		/// マウスがポインタが隠れるスライダなどで使用します。
		/// </summary>
		protected Point mousepos;

		/// <summary>
		/// When true and SystemController.DonotMoveMousePointer is set, a press hides the pointer
		/// and the release puts it back where the press happened.
		/// </summary>
		public bool MouseHide { get; set; }

		/// <summary>
		/// 現在の描画
		/// </summary>
		/// <param name="sprite"></param>
		/// <param name="renderpanel"></param>
		public abstract void Render(cylelorSprite sprite, RenderPanel renderpanel);

		/// <summary>
		/// 解放処理
		/// </summary>
		public abstract void Dispose();

		public ScreenControlType ControlType { get; protected set; }

		/// <summary>
		/// マウスが上にちっているか
		/// </summary>
		public virtual bool IsMouseOver { get; set; }

		public event System.Windows.Forms.MouseEventHandler MouseDown;      //mouse ボタン押下
		public event System.Windows.Forms.MouseEventHandler MouseUp;        //mouse ボタン押下
		public event System.Windows.Forms.MouseEventHandler MouseMove;      //mouse 移動
		public event System.Windows.Forms.MouseEventHandler MouseOver;      //mouse over
		public event System.Windows.Forms.MouseEventHandler MouseEnter;     //mouse enter
		public event System.Windows.Forms.MouseEventHandler MouseLeft;      //mouse left
		public event System.Windows.Forms.MouseEventHandler MouseClick;     //mouse click
		public event System.Windows.Forms.MouseEventHandler MouseDoubleClick;//mouse dbl-click

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="dock"></param>
		protected ScreenControl(float x, float y, float z, float width, float height, ScreenDock dock)
		{
			size = new SizeF(width, height);
			relatedPosition = new Vector3(x, y, z);
			screenDock = dock;

			// IsMouseOver is virtual, so this line runs a subclass override before the subclass
			// constructor body, while the subclass's own fields are still null.
			IsMouseOver = false;
		}

		/// <summary>
		/// 画面のサイズが変わった時に位置を更新します。
		/// </summary>
		/// <param name="screensize"></param>
		public virtual void ScreenSizeChanged(Size screensize)
		{
			// Until this has run once, position is zero and rect is empty, so the base Contains
			// returns false for every point.
			switch (screenDock)
			{
				case ScreenDock.None:
					position = relatedPosition;
					break;
				case ScreenDock.TopLeft:
					position = relatedPosition;
					break;
				case ScreenDock.TopRight:
					// Right docks measure X from the right edge: screen width 800, offset 10 and
					// width 100 give X = 690.
					position = new Vector3(screensize.Width - relatedPosition.X - size.Width, relatedPosition.Y, relatedPosition.Z);
					break;
				case ScreenDock.BottomLeft:
					position = new Vector3(relatedPosition.X, screensize.Height - relatedPosition.Y - size.Height, relatedPosition.Z);
					break;
				case ScreenDock.BottomRight:
					position = new Vector3(screensize.Width - relatedPosition.X - size.Width, screensize.Height - relatedPosition.Y - size.Height, relatedPosition.Z);
					break;
				case ScreenDock.MiddleLeft:
					// Middle docks centre on the axis and then add the offset: screen height 600,
					// control height 40 and offset 0 give Y = 280.
					position = new Vector3(relatedPosition.X, (screensize.Height - size.Height) / 2 + relatedPosition.Y, relatedPosition.Z);
					break;
				case ScreenDock.MiddleRight:
					position = new Vector3(screensize.Width - relatedPosition.X - size.Width, (screensize.Height - size.Height) / 2 + relatedPosition.Y, relatedPosition.Z);
					break;
				case ScreenDock.TopMiddle:
					// TopMiddle centres horizontally and keeps its offset from the top edge.
					position = new Vector3((screensize.Width - size.Width) / 2 + relatedPosition.X, relatedPosition.Y, relatedPosition.Z);
					break;
				case ScreenDock.BottomMiddle:
					position = new Vector3((screensize.Width - size.Width) / 2 + relatedPosition.X, screensize.Height - relatedPosition.Y - size.Height, relatedPosition.Z);
					break;
			}

			// A dock value not handled above leaves position as it was, but rect is still rebuilt
			// from it.
			rect = new RectangleF(position.X, position.Y, size.Width, size.Height);
			currentScreenSize = screensize;
		}
		/// <summary>
		/// 位置を変更します。
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="screensize"></param>
		public virtual void ChangePosition(float x, float y, Size screensize)
		{
			// Only X and Y change; the offset's Z is kept.
			relatedPosition.X = x;
			relatedPosition.Y = y;

			ScreenSizeChanged(screensize);
		}
		/// <summary>
		/// 位置を変更します。
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="dock"></param>
		/// <param name="screensize"></param>
		public virtual void ChangePosition(float x, float y, ScreenDock dock, Size screensize)
		{
			screenDock = dock;
			relatedPosition.X = x;
			relatedPosition.Y = y;

			ScreenSizeChanged(screensize);
		}

		public virtual void RenderLine(Line line, RenderPanel renderpanel)
		{ }

		/// <summary>
		/// Returns a new managed-pool texture that the caller owns and must dispose. The bitmap
		/// passed in is not disposed; only a padded copy made here is.
		/// </summary>
		internal static Texture LoadTexture(Device device, Bitmap src)
		{
			// x & (x - 1) is zero only for powers of two and zero, so a 70×30 bitmap is padded to
			// 128×32 while a 64×32 bitmap is uploaded as is.
			bool needResize = false;

			//ビデオカード性能によっては、textureのwidth＆heightを2のべき乗にしなければならない
			if ((src.Width & (src.Width - 1)) != 0 || (src.Height & (src.Height - 1)) != 0)
			{
				int nsize = 1;
				while (src.Width > nsize)
					nsize *= 2;
				int nsizey = 1;
				while (src.Height > nsizey)
					nsizey *= 2;
				needResize = true;

				Bitmap b = new Bitmap(nsize, nsizey);
				Graphics g = Graphics.FromImage(b);
				// The copy starts transparent and the source is drawn at its top-left, so the
				// padding is invisible when the whole texture is drawn.
				g.Clear(Color.Transparent);
				g.DrawImage(src, 0, 0, src.Width, src.Height);
				g.Dispose();
				src = b;
			}

			// A8R8G8B8 has the same byte layout as the 32bpp ARGB data requested from LockBits
			// below, so bytes can be copied without conversion.
			Format textureFormat = Format.A8R8G8B8;

			SlimDX.Direct3D9.Texture tex = new SlimDX.Direct3D9.Texture(device, src.Width, src.Height, 1, 0, textureFormat, Pool.Managed);
			SurfaceDescription desc = tex.GetLevelDescription(0);
			DataRectangle dr = tex.LockRectangle(0, new Rectangle(0, 0, src.Width, src.Height), LockFlags.None);
			System.Drawing.Imaging.BitmapData data = src.LockBits(new Rectangle(0, 0, src.Width, src.Height),
				System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			IntPtr texDataHandle = data.Scan0;
			// Copies width × height × 4 bytes as one block from the first bitmap row into the
			// locked level 0.
			dr.Data.WriteRange(texDataHandle, src.Width * src.Height * 4);
			src.UnlockBits(data);
			tex.UnlockRectangle(0);

			if (needResize)
				src.Dispose();

			return tex;
		}

		/// <summary>
		/// Refreshes an existing texture in place instead of creating one; the bitmap must already
		/// fit the texture.
		/// </summary>
		internal static void LoadTexture(Texture tex, Bitmap src)
		{
			int width = src.Width;
			int height = src.Height;
			SurfaceDescription desc = tex.GetLevelDescription(0);

			// Writes into an existing texture only when the texture is as wide as the bitmap and at
			// least as tall.
			if (desc.Width != width || desc.Height < height) return; //loadできない

			// Only the top width × height region is locked and filled, so texture rows below it
			// keep their earlier contents.
			DataRectangle dr = tex.LockRectangle(0, new Rectangle(0, 0, width, height), LockFlags.None);

			System.Drawing.Imaging.BitmapData data = src.LockBits(new Rectangle(0, 0, width, height),
				System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			IntPtr texDataHandle = data.Scan0;
			dr.Data.WriteRange(texDataHandle, width * height * 4);
			src.UnlockBits(data);
			tex.UnlockRectangle(0);
		}

		public virtual bool Contains(Point location, RenderPanel renderpanel)
		{
			return rect.Contains(location);
		}

		public virtual bool Contains(RectangleF rectangle, RenderPanel renderpanel)
		{
			// True when the given rectangle fully encloses this control's hit rectangle.
			return rectangle.Contains(rect);
		}

		public virtual void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (MouseHide && SystemController.DonotMoveMousePointer)
			{
				Cursor.Hide();
				// Saved at press time so OnMouseUp can move the pointer back there.
				mousepos = Cursor.Position;
			}

			if (MouseDown != null)
				MouseDown(this, e);
		}

		public virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if (MouseHide && SystemController.DonotMoveMousePointer)
			{
				Cursor.Position = mousepos;
				Cursor.Show();
			}

			if (MouseUp != null)
				MouseUp(this, e);
		}

		public virtual void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			if (MouseMove != null)
				MouseMove(this, e);
		}

		public virtual void OnMouseOver(RenderPanel renderpanel, System.Windows.Forms.MouseEventArgs e)
		{
			// Enter is raised only on the first hover notification; OnMouseEnter sets IsMouseOver,
			// so later calls go straight to MouseOver.
			if (!IsMouseOver)
				OnMouseEnter(e);

			if (MouseOver != null)
				MouseOver(this, e);
		}

		public virtual void OnMouseEnter(System.Windows.Forms.MouseEventArgs e)
		{
			IsMouseOver = true;
			if (MouseEnter != null)
				MouseEnter(this, e);
		}

		public virtual void OnMouseLeft(System.Windows.Forms.MouseEventArgs e)
		{
			// The guard keeps MouseLeft from firing for a control that was never entered or has
			// already been left.
			if (IsMouseOver)
			{
				IsMouseOver = false;

				if (MouseLeft != null)
					MouseLeft(this, e);
			}
		}

		public virtual void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
		{
			if (MouseClick != null)
				MouseClick(this, e);
		}

		public virtual void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{
			if (MouseDoubleClick != null)
				MouseDoubleClick(this, e);
		}

		/// <summary>
		/// コントロールの左上位置
		/// 変更するとボタンの移動処理以外に、
		/// 中心位置も移動させる処理をしてくれます。
		/// </summary>
		public virtual SlimDX.Vector3 Location
		{
			get { return position; }
			set
			{
				// Adds the move delta to the dock offset as well as to position, then rebuilds
				// rect from the new position; Z moves too.
				relatedPosition = relatedPosition + (value - position);
				position = value;
				rect = new RectangleF(position.X, position.Y, size.Width, size.Height);
			}
		}

		/// <summary>
		/// コントロールの幅の中心
		/// </summary>
		public virtual SlimDX.Vector3 Center
		{
			// Centre in screen space; Z is 0 whatever position.Z holds.
			get { return new SlimDX.Vector3(position.X + Width / 2, position.Y + Height / 2, 0); }
		}

		/// <summary>
		/// コントロールの幅
		/// </summary>
		public float Width
		{
			get { return size.Width; }
			// Changing the size does not rebuild rect; the change takes effect at the next
			// ScreenSizeChanged or Location assignment.
			protected set { size.Width = value; }
		}

		/// <summary>
		/// コントロールの高さ
		/// </summary>
		public float Height
		{
			get { return size.Height; }
			protected set { size.Height = value; }
		}

		public virtual string DisplayName { get { return this.ToString(); } }
	}
}
