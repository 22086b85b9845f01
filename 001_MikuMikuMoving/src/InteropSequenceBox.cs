/*
 * Draws one interpolation curve segment as a cubic Bézier from the bottom-left to the top-right of
 * a panel, and lets the user drag its two control points. The points are kept in a fixed 0–127
 * curve space (interopA/interopB). Each time a point is set, it is mirrored into a pixel position,
 * a drawn handle square and a larger hit rectangle, so the setters must run after ControlSize
 * reflects the current width. In display mode the box draws every InteropValue in its list; in
 * controller mode it draws the live points with handles. Mouse down on a handle raises
 * StartValueChange, each drag step raises ChangeValue through the InteropA/InteropB setters, and
 * mouse up raises CompleteValueChange.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
	class InteropSequenceBox: Panel
	{
		//=========================================================================================================
		protected float rate;
		/// <summary>
		/// Curves shown while the controller is off; the first one added also seeds InteropA and
		/// InteropB.
		/// </summary>
		protected List<InteropValue> list;
		/// <summary>
		/// Control points in curve space, clamped to 0..InterpolSize on every set, with Y growing
		/// upward.
		/// </summary>
		protected Point interopA;
		protected Point interopB;
		/// <summary>
		/// The same points converted to control pixels with Y flipped; they are recomputed only
		/// when a point is set.
		/// </summary>
		protected Point positionA;
		protected Point positionB;
		protected bool enable;
		protected bool controllerEnable;
		/// <summary>
		/// rectA/rectB are the 6-pixel handle squares drawn on screen; mouseRectA/mouseRectB widen
		/// them by MouseMargin on each side into 14-pixel hit areas.
		/// </summary>
		protected Rectangle rectA, rectB, mouseRectA, mouseRectB;
		protected Point mouseDownpos;
		/// <summary>
		/// type is the handle being dragged between mouse down and mouse up; mouseover is the
		/// handle under the cursor while no drag runs, and it only picks the highlight brush.
		/// </summary>
		protected InteropControllerType type, mouseover;
		protected Brush mouseoverBrush;
		protected bool valuechanged;

		public const int ControllerWidth = 6;
		public const int MouseMargin = 4;
		public const int PanelMargin = 0;

		//=========================================================================================================
		protected readonly Size InterpolSize = new Size(127, 127);
		/// <summary>
		/// Pixel size the curve space maps onto; OnSizeChanged sets its width to the control's
		/// width while the height stays 127, so the curve stretches only horizontally.
		/// </summary>
		protected Size ControlSize = new Size(127, 127);

		//=========================================================================================================
		/// <summary>
		/// に使用されるフレーム
		/// </summary>
		public long FrameNumber { get; set; }

		/// <summary>
		/// モーション等の配列上におけるフレーム位置
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// y座標をマイナスで表現するかどうか
		/// </summary>
		public bool Minus { get; set; }

		/// <summary>
		/// ビューの変化を感知
		/// </summary>
		public event InteropSequenceHandler ChangeValue;

		/// <summary>
		/// 値の変更開始を感知
		/// </summary>
		public event InteropSequenceHandler StartValueChange;

		/// <summary>
		/// 値の変更完了を感知
		/// </summary>
		public event InteropSequenceHandler CompleteValueChange;

		//=========================================================================================================
		//コンストラクタ
		public InteropSequenceBox()
		{
			Initialize();
			rate = 1.0f;
		}

		//初期化
		protected void Initialize()
		{
			// These go through the property setters, so ChangeValue fires here; when called from
			// the constructor no handler is attached yet, and positions are computed against the
			// initial 127x127 ControlSize.
			InteropA = SystemController.DefaultInterpol.InterpolA;
			InteropB = SystemController.DefaultInterpol.InterpolB;

			type = InteropControllerType.None;
			mouseover = InteropControllerType.None;

			// Avoids flicker from the Refresh call made on each mouse move.
			this.DoubleBuffered = true;

			mouseoverBrush = new SolidBrush(Color.Tomato);

			enable = false;
			controllerEnable = false;
			list = new List<InteropValue>();
		}

		//外部から変化量を追加
		public void AddInteropValue(InteropValue value)
		{
			// Only the first value seeds the editable points, and it does so without events, so
			// adding curves does not look like a user edit.
			if (list.Count == 0)
			{
				SetInteropAwithoutEvent(value.InteropA);
				SetInteropBwithoutEvent(value.InteropB);
			}
			list.Add(value);
		}

		/// <summary>
		/// Leaves InteropA and InteropB as they are; because the list is now empty, the next
		/// AddInteropValue seeds them again.
		/// </summary>
		public void ClearInteropValues()
		{
			list.Clear();
		}

		/// <summary>
		/// サイズ変更時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// positionA/positionB and the handle rectangles keep their old pixel values until
			// InteropA or InteropB is set again.
			ControlSize = new Size(this.Size.Width, 127);
		}

		public void Draw(PaintEventArgs e, int x, int y)
		{
			// Lets a parent paint this box at an offset on its own Graphics; OnPaint captures the
			// translated transform as baseTransform, and the final ResetTransform clears it.
			e.Graphics.TranslateTransform(x, y);
			OnPaint(e);
			e.Graphics.ResetTransform();
		}

		/// <summary>
		/// 描画メソッドのオーバーライド
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
            base.OnPaint(e);
            System.Drawing.Drawing2D.Matrix baseTransform = e.Graphics.Transform;

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			if (Enable)
			{
                // OnPaintBackground is empty, so the box clears itself with the parent's color;
                // this needs Parent to be set.
                e.Graphics.FillRectangle(new SolidBrush(this.Parent.BackColor),-1,-1,this.Width+1,this.Height+1);

                e.Graphics.DrawLine(Pens.LightGray, 0, 0, 0, this.Height);

                e.Graphics.TranslateTransform(0, 0);

				//ベジエ曲線の描画
				Point pointA, pointB;
				PointF pointC, pointD;
                Pen pen;
				// Minus is set by the track when the value falls over the segment, which switches
				// the curve to dark red.
				if (Minus)
				{
					pen = Pens.DarkRed;
				}
				else
				{
					pen = Pens.Blue;
				}

				if (!ControllerEnable)
				{
					foreach (InteropValue value in list)
					{
                        // Maps curve space to pixels with Y flipped: on a 254-wide control,
                        // InteropA (64, 100) becomes (254*64/127, 127*27/127) = (128, 27).
                        pointA = new Point(ControlSize.Width * value.InteropA.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - value.InteropA.Y) / InterpolSize.Height);
                        pointB = new Point(ControlSize.Width * value.InteropB.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - value.InteropB.Y) / InterpolSize.Height);
                        try
                        {
                            // The curve runs from (0, 127) at the bottom-left to (width, 0) at the
                            // top-right; if drawing throws, painting stops here with the transform
                            // reset.
                            e.Graphics.DrawBezier(pen, new Point(0, InterpolSize.Height), pointA, pointB, new Point(ControlSize.Width, 0));
                        }
                        catch (Exception)
                        {
                            e.Graphics.ResetTransform();
                            return;
                        }

						// The second curve has the same shape with Y scaled by Rate and shifted
						// down by 127, starting at (0, 127*Rate+127) and ending at (width, 127);
						// for example, Rate 0.5 starts it at y 190.5, and a Rate of 0 skips it.
						if (Rate != 0)
						{
							pointC = new PointF((float)ControlSize.Width * (float)value.InteropA.X / InterpolSize.Width, ((float)ControlSize.Height * (InterpolSize.Height - value.InteropA.Y) * rate) / InterpolSize.Height + 127);
							pointD = new PointF((float)ControlSize.Width * (float)value.InteropB.X / InterpolSize.Width, ((float)ControlSize.Height * (InterpolSize.Height - value.InteropB.Y) * rate) / InterpolSize.Height + 127);
							e.Graphics.DrawBezier(pen, new PointF(0, InterpolSize.Height*rate + InterpolSize.Height), pointC, pointD, new PointF(ControlSize.Width, InterpolSize.Height));
						}
					}
				}
				else
				{
					// Controller mode draws only the live points, not the list, plus tangent lines
					// from each end to its control point.
					e.Graphics.DrawBezier(pen, new Point(0, ControlSize.Height), positionA, positionB, new Point(ControlSize.Width, 0));

					e.Graphics.DrawLine(Pens.Black, new Point(0, ControlSize.Height), positionA);
					e.Graphics.DrawLine(Pens.Black, new Point(ControlSize.Width, 0), positionB);

					//ベクトルの先端のコントローラーを描画
					e.Graphics.Transform = baseTransform;
					// Transform restored to the one in place when painting began, so the handle squares follow any offset.
					if (mouseover == InteropControllerType.InteropA)
					{
						e.Graphics.FillRectangle(mouseoverBrush, rectA);
						e.Graphics.FillRectangle(Brushes.SkyBlue, rectB);
					}
					else if (mouseover == InteropControllerType.InteropB)
					{
						e.Graphics.FillRectangle(Brushes.SkyBlue, rectA);
						e.Graphics.FillRectangle(mouseoverBrush, rectB);
					}
					else
					{
						e.Graphics.FillRectangle(Brushes.SkyBlue, rectA);
						e.Graphics.FillRectangle(Brushes.SkyBlue, rectB);
					}
					e.Graphics.DrawRectangle(Pens.Black, rectA);
					e.Graphics.DrawRectangle(Pens.Black, rectB);

					//移動する前の経路を記録
					if (Rate != 0)
					{
						// positionA and positionB are already in pixels with Y flipped, so only
						// the scale by rate and the 127 shift are applied.
						pointC = new PointF(positionA.X, positionA.Y * rate + InterpolSize.Height);
						pointD = new PointF(positionB.X, positionB.Y * rate + InterpolSize.Height);
						e.Graphics.DrawBezier(pen, new PointF(0, InterpolSize.Height * rate + InterpolSize.Height), pointC, pointD, new PointF(ControlSize.Width, InterpolSize.Height));
					}
				}
			}
			else
			{
				e.Graphics.FillRectangle(new SolidBrush(this.Parent.BackColor), -1, -1, this.Width + 1, this.Height + 1);
			}

            e.Graphics.ResetTransform();
		}

		/// <summary>
		/// マウスダウン時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			mouseDownpos = e.Location;

			if (Enable && ControllerEnable)
			{
				// Hit testing uses the enlarged mouse rectangles; A is tested first, so where the
				// two overlap, A wins.
				if (mouseRectA.Contains(e.Location))
				{
					type = InteropControllerType.InteropA;
					OnStartValueChange();
				}
				else if (mouseRectB.Contains(e.Location))
				{
					type = InteropControllerType.InteropB;
					OnStartValueChange();
				}
				else
				{
					type = InteropControllerType.None;
				}
			}
			else
			{
				type = InteropControllerType.None;
			}
		}

		/// <summary>
		/// マウス移動時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (Enable && ControllerEnable)
			{
				switch (type)
				{
					case InteropControllerType.InteropA:
						//A端点だけマウスが押されてた場合
						InteropA = new Point(InterpolSize.Width * (e.Location.X - ControllerWidth/2) / ControlSize.Width, InterpolSize.Height * (InterpolSize.Height - (e.Location.Y - ControllerWidth/2)) / ControlSize.Height);
						this.Refresh();
						break;
					case InteropControllerType.InteropB:
						//B端点だけマウスが押されてた場合
						InteropB = new Point(InterpolSize.Width * (e.Location.X - ControllerWidth/2) / ControlSize.Width, InterpolSize.Height * (InterpolSize.Height - (e.Location.Y - ControllerWidth/2)) / ControlSize.Height);
						this.Refresh();
						break;
					case InteropControllerType.None:
						// With no drag running, moves only update the hover highlight; Refresh
						// runs on every move, even when the highlight is unchanged.
						if (mouseRectA.Contains(e.Location))
						{
							mouseover = InteropControllerType.InteropA;
						}
						else if (mouseRectB.Contains(e.Location))
						{
							mouseover = InteropControllerType.InteropB;
						}
						else
						{
							mouseover = InteropControllerType.None;
						}

						this.Refresh();
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// マウスアップ時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// Runs on every mouse up, including ones that did not start on a handle, so listeners
			// can receive CompleteValueChange without a preceding StartValueChange.
			type = InteropControllerType.None;

			OnCompleteValueChange();
		}

		/// <summary>
		/// 該当パネルの外に出たときの描画(ズレ防止)
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// Drops any drag in progress when focus leaves, so later moves stop moving a handle.
			type = InteropControllerType.None;
			this.Refresh();
		}

		/// <summary>
		/// 背景の描画を行わない
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		//=========================================================================================================
		protected virtual void OnStartValueChange()
		{
			if (StartValueChange != null) 
			{ 
				StartValueChange(this); 
			}
		}

		protected virtual void OnChangeValue()
		{
			// valuechanged stays true from the first change until OnCompleteValueChange clears it.
			valuechanged = true;
			if (ChangeValue != null)
			{
				ChangeValue(this);
			}
		}

		protected virtual void OnCompleteValueChange()
		{
			valuechanged = false;
			if (CompleteValueChange != null)
			{
				CompleteValueChange(this);
			}
		}

		//=========================================================================================================
		public float Rate
		{
			set
			{
				// Setting Rate does not repaint; the new value shows on the next paint.
				rate = value;
			}
			get
			{
				return rate;
			}
		}

		public bool Enable
		{
			set
			{
				// Repaints only when the value actually changes; ControllerEnable behaves the same
				// way.
				if (enable != value)
				{
					enable = value;
					this.Refresh();
				}
			}
			get
			{
				return enable;
			}
		}

		public bool ControllerEnable
		{
			set
			{
				if (controllerEnable != value)
				{
					controllerEnable = value;
					this.Refresh();
				}
			}
			get
			{
				return controllerEnable;
			}
		}

		protected void SetInteropAwithoutEvent(Point _interopA)
		{
			interopA = _interopA;
			// Clamps to the 0..127 curve space before converting, so the pixel position stays
			// within 0..width and 0..127.
			if (interopA.X < 0) { interopA.X = 0; }
			if (interopA.X > InterpolSize.Width) { interopA.X = InterpolSize.Width; }
			if (interopA.Y < 0) { interopA.Y = 0; }
			if (interopA.Y > InterpolSize.Height) { interopA.Y = InterpolSize.Height; }

			positionA = new Point(ControlSize.Width * InteropA.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - InteropA.Y) / InterpolSize.Height);
			rectA = new Rectangle(positionA.X - ControllerWidth / 2, positionA.Y - ControllerWidth / 2, ControllerWidth, ControllerWidth);
			// The hit area starts MouseMargin further out and is 2*MouseMargin wider: for
			// positionA (128, 27) the handle is (125, 24, 6, 6) and the hit area is (121, 20, 14,
			// 14).
			mouseRectA = new Rectangle(positionA.X - ControllerWidth / 2 - MouseMargin, positionA.Y - ControllerWidth / 2 - MouseMargin, ControllerWidth+(MouseMargin*2), ControllerWidth+(MouseMargin*2));
		}

		protected void SetInteropBwithoutEvent(Point _interopB)
		{
			interopB = _interopB;
			if (interopB.X < 0) { interopB.X = 0; }
			if (interopB.X > InterpolSize.Width) { interopB.X = InterpolSize.Width; }
			if (interopB.Y < 0) { interopB.Y = 0; }
			if (interopB.Y > InterpolSize.Height) { interopB.Y = InterpolSize.Height; }

			positionB = new Point(ControlSize.Width * InteropB.X / InterpolSize.Width, ControlSize.Height * (InterpolSize.Height - InteropB.Y) / InterpolSize.Height);
			rectB = new Rectangle(positionB.X - ControllerWidth / 2, positionB.Y - ControllerWidth / 2, ControllerWidth, ControllerWidth);
			// Gives the same 14-pixel hit area as for A, with the margin values 4 and 8 written
			// inline.
			mouseRectB = new Rectangle(positionB.X - ControllerWidth / 2 - 4, positionB.Y - ControllerWidth / 2 - 4, ControllerWidth + 8, ControllerWidth + 8);
		}

		public Point InteropA
		{
			set
			{
				// The public setters clamp and recompute like the WithoutEvent methods, then raise
				// ChangeValue; AddInteropValue uses the WithoutEvent forms to stay silent.
				SetInteropAwithoutEvent(value);
				OnChangeValue();
			}
			get
			{
				return interopA;
			}
		}

		public Point InteropB
		{
			set
			{
				SetInteropBwithoutEvent(value);
				OnChangeValue();
			}
			get
			{
				return interopB;
			}
		}
	}
}
