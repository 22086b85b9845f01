/*
 * Builds and places one InteropSequenceBox for each visible keyframe segment of a motion or camera
 * track. All boxes are rebuilt whenever the scroll Position, the size, the curve Type, the Enable
 * state or the frame list changes. UpdateInterop turns Position and width into a frame range and
 * maps it to keyframe indices through the InteropFrameList wrapper. For each pair of neighbouring
 * keys it creates a box sized and placed by frame distance, fills it with the current key's
 * interpolation points for the selected Type, and gives it a Rate and a Minus flag from the keys'
 * values. Box events are forwarded to this track's own events with the box as argument, so
 * listeners can read its Index, FrameNumber and points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;

namespace MikuMikuMoving
{
	class InteropSequenceTrack : Panel
	{
		//=========================================================================================================
		private long position;
		/// <summary>
		/// Boxes currently on screen; each rebuild disposes all of them and creates new ones.
		/// </summary>
		protected List<InteropSequenceBox> interopList;
		/// <summary>
		/// Null until SetFrame is called and again after ClearFrame; while it is null,
		/// UpdateInterop removes every box.
		/// </summary>
		protected InteropFrameList framedata;

		/// <summary>
		/// Index range of the last rebuild, written only when frame data exists.
		/// </summary>
		protected int LeftIndex, RightIndex;

		public const int PanelMargin = 3;

		//=========================================================================================================
		/// <summary>
		/// モデルのボーンインデックス
		/// </summary>
		public int BoneIndex { get; set; }

		/// <summary>
		/// モーションステージのID
		/// </summary>
		public int StageID { get; set; }

		/// <summary>
		/// 右側にあるパネルとパネルの開き具合
		/// </summary>
		public int SplitterDistance { get; set; }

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



		
		private bool enable;

		/// <summary>
		/// Starts as Rotate; None suppresses all boxes.
		/// </summary>
		private InteropType _type;

		//=========================================================================================================
		public InteropSequenceTrack()
		{
			//即時描画のため
			this.DoubleBuffered = true;
			this.BackColor = Color.FromArgb(240,240,240);

			// Resizing changes how many frames fit, so the boxes are rebuilt.
			this.SizeChanged += new EventHandler(InteropSequencePanel_SizeChanged);

			interopList = new List<InteropSequenceBox>();

			_type = InteropType.Rotate;
		}

		//=========================================================================================================
		public void SetFrame(List<MotionFrameData> _framedata)
		{
			// Wraps the caller's list and rebuilds at once; motion Types take effect only with
			// motion frames, and camera Types only with camera frames.
			framedata = new InteropMotionFrame(_framedata);
			UpdateInterop();
		}

		public void SetFrame(List<CameraFrameData> _framedata)
		{
			framedata = new InteropCameraFrame(_framedata);
			UpdateInterop();
		}

		public void ClearFrame()
		{
			framedata = null;
			UpdateInterop();
		}

		public void ClearInteropValues()
		{
			// Disposing each box also removes it from this panel's Controls.
			foreach (InteropSequenceBox box in interopList)
			{
				box.Dispose();
			}
			interopList.Clear();
		}

		//=========================================================================================================
		/// <summary>
		/// 描画メソッドのオーバーライド
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			//ビューを描画
			if (Enable)
			{
                // Clears with the parent's color, then fills with WhiteSmoke from PanelMargin at
                // the top and left; when disabled, only the base painting with BackColor runs.
                e.Graphics.FillRectangle(new SolidBrush(this.Parent.BackColor), -1, -1, this.Width + 1, this.Height + 1);
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, PanelMargin, PanelMargin, this.Width, this.Height);
			}
		}

		//=========================================================================================================
		//サイズの変更
		public void UpdateInterop()
		{
			//見た目を動的に変更する際は一時的に描画を無効にする
			this.SuspendLayout();

			// An empty or missing list leaves no boxes and keeps LeftIndex and RightIndex from the
			// previous rebuild.
			if (framedata == null || framedata.Count <= 0)
			{
				foreach (InteropSequenceBox box in interopList)
				{
					box.Dispose();
				}
				interopList.Clear();	
			}
			else
			{
				//作っていくbox
				InteropSequenceBox box;

				//どこからどこまでの補間曲線があるか見る
				long left = (long)(Position / SequenceControl.KeyFrameSize.Width);
				if (left < 0) { left = 0; }
				// Together with left, converts scroll pixels to frames: with a key frame width of
				// 10, Position 95, Width 400 and SplitterDistance 100, left is frame 9 and right
				// is (95+400-100)/10+1 = 40, the extra frame covering the partly visible one at
				// the right edge.
				long right = (long)((Position + this.Width - SplitterDistance) / SequenceControl.KeyFrameSize.Width + 1);
				int leftIndex = 0;
				// The loop below treats each returned index as a key whose segment to a
				// neighbouring key may be visible.
				leftIndex = framedata.GetIndex(left);
				int rightIndex = framedata.GetIndex(right);
				// Includes one more key when there is one, so the segment crossing the right edge
				// is still built.
				if (rightIndex + 1 < framedata.Count) { rightIndex++; }

				//余剰分は消去
				foreach (InteropSequenceBox tmpbox in interopList)
				{
					// Every rebuild starts from scratch; the new boxes get fresh handlers below.
					tmpbox.Dispose();
				}
				interopList.Clear();

				if (Type != InteropType.None)
				{
					// Box i spans the segment from key i-1 to key i, so starting at leftIndex+1
					// keeps i-1 in range.
					for (int i = leftIndex + 1; i <= rightIndex; i++)
					{
						// Pixel width of the segment: for example, keys at frames 10 and 30 with a
						// key frame width of 10 give 200.
						int width = (int)((framedata[i].FrameNumber - framedata[i - 1].FrameNumber)
							* SequenceControl.KeyFrameSize.Width);
						// Segments of 5 pixels or less get no box, so closely packed keys show no
						// curve.
						if (width > 5)
						{
							//コンポーネントを作成
							box = new InteropSequenceBox();
							box.FrameNumber = framedata[i].FrameNumber;
							box.Index = i;
							box.Dock = DockStyle.None;

							//イベントハンドラの追加
							box.StartValueChange += new InteropSequenceHandler(box_StartValueChange);
							box.ChangeValue += new InteropSequenceHandler(box_ChangeValue);
							box.CompleteValueChange += new InteropSequenceHandler(box_CompleteValueChange);


							//パネルのサイズを設定
							box.Size = new System.Drawing.Size(width, 200);

							//補間曲線の設定
							if (framedata is InteropMotionFrame)
							{
								MotionFrameData prev, current;
								prev = framedata[i - 1] as MotionFrameData;
								current = framedata[i] as MotionFrameData;
								box.Enable = true;
								switch (Type)
								{
									case InteropType.Rotate:
										// Size was set above, so AddInteropValue computes the
										// handle pixel positions against this box's width; the
										// points come from the current key, the one at the
										// segment's end.
										box.AddInteropValue(new InteropValue(current.interpolRA, current.interpolRB));
										box.Minus = false;
										break;
									case InteropType.MoveX:
										box.AddInteropValue(new InteropValue(current.interpolXA, current.interpolXB));
										// Minus marks a value that falls over the segment, for
										// example X going from 5 to 2, which the box draws in dark
										// red; rotation never sets it.
										box.Minus = (prev.position.X > current.position.X);
										break;
									case InteropType.MoveY:
										box.AddInteropValue(new InteropValue(current.interpolYA, current.interpolYB));
										box.Minus = (prev.position.Y > current.position.Y);
										break;
									case InteropType.MoveZ:
										box.AddInteropValue(new InteropValue(current.interpolZA, current.interpolZB));
										box.Minus = (prev.position.Z > current.position.Z);
										break;
								}

								//alphaの設定
								if (i + 1 < framedata.Count)
								{
									// Rate compares this segment's change (prev to current) with
									// the next segment's change (current to next); the last key
									// has no next segment and gets 0.
									MotionFrameData next = framedata[i + 1] as MotionFrameData;
									double dist;
									switch (Type)
									{
										case InteropType.Rotate:
											// The rotation change is the angle from the quaternion
											// dot product; Math.Acos gives NaN if the dot falls
											// outside -1..1, and the check after the switch turns
											// that into 0.
											dist = Math.Acos(Quaternion.Dot(current.quaternion, next.quaternion));
											if (dist != 0)
											{
												box.Rate = (float)Math.Abs(Math.Acos(Quaternion.Dot(prev.quaternion, current.quaternion)) / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;

										case InteropType.MoveX:
											dist = current.position.X - next.position.X;
											if (dist != 0)
											{
												// For example, X values of 0, 2 and 6 for prev,
												// current and next give dist -4 and Rate |(0-2)/-4|
												// = 0.5; a zero dist yields 0 instead of dividing by
												// zero.
												box.Rate = (float)Math.Abs((prev.position.X - current.position.X) / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;

										case InteropType.MoveY:
											dist = current.position.Y - next.position.Y;
											if (dist != 0)
											{
												box.Rate = (float)Math.Abs((prev.position.Y - current.position.Y) / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;

										case InteropType.MoveZ:
											dist = current.position.Z - next.position.Z;
											if (dist != 0)
											{
												box.Rate = (float)Math.Abs((prev.position.Z - current.position.Z) / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;
									}

									// Catches NaN or infinite ratios that get past the zero
									// checks, such as Acos of an out-of-range dot.
									if (float.IsNaN(box.Rate) || float.IsInfinity(box.Rate))
									{
										box.Rate = 0.0f;
									}
								}
								else
								{
									box.Rate = 0;
								}
							}
							else if (framedata is InteropCameraFrame)
							{
								CameraFrameData prev, current;
								prev = framedata[i - 1] as CameraFrameData;
								current = framedata[i] as CameraFrameData;
								box.Enable = true;
								switch (Type)
								{
									case InteropType.CameraRotate:
										// Camera rotation and movement always draw in the normal
										// color; only distance and field of view set Minus.
										box.AddInteropValue(new InteropValue(current.interopRoteA, current.interopRoteB));
										box.Minus = false;
										break;
									case InteropType.CameraMove:
										box.AddInteropValue(new InteropValue(current.interopMoveA, current.interopMoveB));
										box.Minus = false;
										break;
									case InteropType.CameraDist:
										box.AddInteropValue(new InteropValue(current.interopDistA, current.interopDistB));
										box.Minus = (prev.radius > current.radius);
										break;
									case InteropType.CameraFov:
										box.AddInteropValue(new InteropValue(current.interopFovA, current.interopFovB));
										box.Minus = (prev.fov > current.fov);
										break;
								}

								//alphaの設定
								if (i + 1 < framedata.Count)
								{
									CameraFrameData next = framedata[i + 1] as CameraFrameData;
									double dist;
									switch (Type)
									{
										case InteropType.CameraRotate:
											// Vector cases compare lengths of the change, which
											// cannot be negative, so dist > 0 serves as the
											// non-zero test and no Abs is needed.
											dist = (float)(current.rotate - next.rotate).Length();

											if (dist > 0)
											{
												box.Rate = (float)((prev.rotate - current.rotate).Length() / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;

										case InteropType.CameraMove:
											dist = (current.position - next.position).Length();
											if (dist > 0)
											{
												box.Rate = (float)((prev.position - current.position).Length() / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;

										case InteropType.CameraDist:
											dist = current.radius - next.radius;
											if (dist != 0)
											{
												box.Rate = (float)Math.Abs((prev.radius - current.radius) / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;

										case InteropType.CameraFov:
											dist = current.fov - next.fov;
											if (dist != 0)
											{
												box.Rate = (float)Math.Abs((prev.fov - current.fov) / dist);
											}
											else
											{
												box.Rate = 0;
											}
											break;
									}

									if (float.IsNaN(box.Rate) || float.IsInfinity(box.Rate))
									{
										box.Rate = 0.0f;
									}
								}
								else
								{
									box.Rate = 0;
								}
							}
							// Kept in interopList so the next rebuild can dispose it.
							interopList.Add(box);

							//画面に追加
							Controls.Add(box);

							//横位置を計算
							//Panel同士位置が被らないようにするため
							box.Location = new System.Drawing.Point((int)(SequenceControl.KeyFrameSize.Width * framedata[i - 1].FrameNumber - Position + SequenceControl.KeyFrameSize.Width), 0);

							// The box is placed one key frame width right of the previous key's
							// pixel X, minus the scroll: for a previous key at frame 10, that is
							// 10*10-95+10 = 15. Switching the controller on last makes the box
							// show its draggable handles.
							box.ControllerEnable = true;
						}
					}
				}

				// Recorded only after a rebuild with frame data.
				LeftIndex = leftIndex;
				RightIndex = rightIndex;
			}

			// Layout resumes only after all boxes are added and placed.
			this.ResumeLayout();
			this.Refresh();
		}

		void box_StartValueChange(InteropSequenceBox box)
		{
			// The forwarders pass the box, not the track, so a listener knows which segment was
			// edited.
			OnStartValueChange(box);
		}


		//=========================================================================================================
		void box_ChangeValue(InteropSequenceBox box)
		{
			OnChangeValue(box);
		}

		void box_CompleteValueChange(InteropSequenceBox box)
		{
			OnCompleteValueChange(box);
		}

		protected virtual void OnStartValueChange(InteropSequenceBox box)
		{
			if (StartValueChange != null)
			{
				StartValueChange(box);
			}
		}

		protected virtual void OnChangeValue(InteropSequenceBox box)
		{
			if (ChangeValue != null)
			{
				ChangeValue(box);
			}
		}

		protected virtual void OnCompleteValueChange(InteropSequenceBox box)
		{
			if (CompleteValueChange != null)
			{
				CompleteValueChange(box);
			}
		}

		//=========================================================================================================
		private void InteropSequencePanel_SizeChanged(object sender, EventArgs e)
		{
			// Rebuilds even when disabled, unlike the Position and Type setters.
			UpdateInterop();
			this.Refresh();
		}

		//=========================================================================================================
		/// <summary>
		/// 表示オンオフ
		/// </summary>
		public bool Enable 
		{
			set
			{
				if (enable != value)
				{
					enable = value;

					// Only the switch to true rebuilds the boxes.
					if (enable == true)
					{
						UpdateInterop();
					}
				}
			}
			get
			{
				return enable;
			}
		}

		/// <summary>
		/// シークバーの座標
		/// </summary>
		public long Position
		{
			set
			{
				// Negative scroll is clamped to 0; while enabled, the rebuild below runs on every
				// set, even when the value is unchanged.
				if (value < 0) { value = 0; }
				if (position != value)
				{
					position = value;
					this.Refresh();
				}

				if (Enable)
				{
					UpdateInterop();
				}
			}
			get
			{
				return position;
			}
		}

		/// <summary>
		/// 補間曲線タイプ
		/// </summary>
		public InteropType Type
		{
			set
			{
				// Stored even while disabled; the boxes pick it up when Enable next turns on.
				_type = value;

				if (Enable)
				{
					UpdateInterop();
				}
			}
			get
			{
				return _type;
			}
		}
	}
}
