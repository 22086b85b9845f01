/*
 * Abstract base for one track row of a sequence panel: each row has a title column left of
 * SplitterDistance and a keyframe area to its right. The base draws the title into an offscreen
 * bitmap and copies it to the panel at the row's offset. It keeps the play and marker positions
 * and sends each mouse press to the title or sequence handler by its X coordinate. The keyframe
 * drawing, selection and editing members are left to subclasses. Static keyframe shapes and
 * brushes are shared by every row, and SetKeyFrameSize rebuilds them and notifies all
 * KeyframeSizeChanged listeners at once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using SlimDX;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    /// <summary>
    /// Sequenceのコントロールのベースクラス
    /// </summary>
    abstract class SequenceControl
    {
    #region フィールド
        /// <summary>
        /// Made per instance by the constructor from the resource font family at size 9, and used
        /// by PaintTitle for the row name.
        /// </summary>
        protected Font font;
        /// <summary>
        /// The Position setter keeps this at zero or above and raises MovePosition only when the
        /// value changes; a subclass that writes the field directly skips both.
        /// </summary>
        protected long position;
        /// <summary>
        /// Unlike position, the MarkerPosition accessors store and return this value as given, with
        /// no clamping and no event.
        /// </summary>
        private long markerPos;
        /// <summary>
        /// Set to normalTextBrush in the constructor; PaintTitle draws the row name with it.
        /// </summary>
        protected Brush textBrush;
        /// <summary>
        /// Set to normalPen in the constructor.
        /// </summary>
        protected Pen textPen;
    #endregion
    #region プロパティ

        /// <summary>
        /// 親のシーケンスのパネル
        /// </summary>
        public SequencePanel Parent { get; protected set; }

        /// <summary>
        /// このパネルの高さ
        /// </summary>
        public virtual int Height { get; protected set; }

        /// <summary>
        /// このパネルの幅
        /// </summary>
        public int Width
        {
            // Follows the parent panel's current width, so Parent must be assigned before this is
            // read; the constructor assigns it.
            get { return Parent.Width; }
        }

        /// <summary>
        /// このパネルの左上の位置
        /// </summary>
        public int PositionY { get; set; }

        /// <summary>
        /// モデルなとの表示名
        /// </summary>
        public virtual string DisplayName { get; protected set; }

        /// <summary>
        /// モデルボーンなとの英語表示名
        /// </summary>
        public string DisplayEnglishName { get; protected set; }

        public string StageName { get; set; }

        /// <summary>
        /// Indent level of the title text: PaintTitle draws it at x = 6 + Paragraph * 8, so level 2
        /// starts at x = 22. The constructor sets it to 0.
        /// </summary>
        public int Paragraph { get; set; }

        /// <summary>
        /// バックグラウンドカラー
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// タイトルのバックグラウンドカラー
        /// </summary>
        public Color TitleBackColor { get; set; }

        /// <summary>
        /// Hold the title and track colors passed to the constructor, which also uses them to seed
        /// TitleBackColor and BackColor.
        /// </summary>
        public Color NormalTitleColor;
        public Color NormalTrackColor;

        /// <summary>
        /// キーフレームのサイズ
        /// </summary>
        public static SizeF KeyFrameSize = new Size(12, 14);

        /// <summary>
        /// スプリッター距離
        /// </summary>
        public virtual int SplitterDistance { get; set; }
    #endregion
    #region イベント

        /// <summary>
        /// 再生位置が変わったイベント
        /// </summary>
        internal event SequenceControlEventHandler MovePosition;

        /// <summary>
        /// マウスボタンを押したイベント
        /// </summary>
        internal event MouseEventHandler MouseDown;

        /// <summary>
        /// タイトルのマウスボタンを押したイベント
        /// </summary>
        internal event MouseEventHandler TitleMouseDown;

        /// <summary>
        /// キーフレームの表示サイズが変わったイベントのデリゲート
        /// </summary>
        internal static event EventHandler KeyframeSizeChanged;
    #endregion
    #region 定数
        /// <summary>
        /// キーフレームのキャンバス
        /// </summary>
        protected static readonly GraphicsPath keyframePath;

        /// <summary>
        /// キーフレームのキャンバス
        /// </summary>
        protected static readonly GraphicsPath keyframePhysicsPath;

        /// <summary>
        /// キーフレームの通常色
        /// </summary>
        protected static readonly Brush keyframeBrush, selectedKeyframeBrush, keyframeFolderBrush, selectedKeyframeFolderBrush;
        /// <summary>
        /// Shared black outline pen for keyframe marks.
        /// </summary>
        protected static readonly Pen keyframePen;
        /// <summary>
        /// Both brushes are black; the constructor gives every row normalTextBrush as its text
        /// brush.
        /// </summary>
        protected static readonly Brush normalTextBrush, selectedTextBrush;

        /// <summary>
        /// 選択時のバックグラウンドカラー
        /// </summary>
        protected static readonly Color selectedTitleColor;
        /// <summary>
        /// Dark reddish track color shared by all rows.
        /// </summary>
        protected static readonly Color selectedTrackColor;
        protected static readonly Pen normalPen;
        protected static readonly Pen selectedPen;
    #endregion
    #region コンストラクタ

        /// <summary>
        /// Both paths must exist before UpdateKeyframePath runs, because it calls Reset on them
        /// rather than creating them.
        /// </summary>
        static SequenceControl()
        {
            keyframePath = new GraphicsPath();
            keyframePhysicsPath = new GraphicsPath();
            // Builds the first shapes from the initial KeyFrameSize width of 12.
            UpdateKeyframePath();
            keyframeBrush = Brushes.WhiteSmoke;
            keyframePen = Pens.Black;
            selectedKeyframeBrush = Brushes.LightCoral;
            keyframeFolderBrush = Brushes.LightGray;
            selectedKeyframeFolderBrush = Brushes.IndianRed;
            normalTextBrush = Brushes.Black;
            selectedTextBrush = Brushes.Black;
            selectedTitleColor = Color.LightPink;
            selectedTrackColor = Color.FromArgb(100,80,80);
            normalPen = new Pen(Color.WhiteSmoke, 1);
            // Unlike the stock brushes above, these two pens are created here and shared by every
            // row.
            selectedPen = new Pen(Color.LightCoral, 1.6f);
        }

        /// <summary>
        /// キーフレームのリサイズ
        /// </summary>
        /// <param name="width"></param>
        public static void SetKeyFrameSize(float width)
        {
            // Only widths from 0.1 to 12 inclusive are accepted; any other width, such as 15,
            // changes nothing and raises no event.
            if (width >= 0.1 && width <= 12)    // 0.1 - 12
            {
                // Only the width changes; the height stays at 14, so row heights set from it are
                // not affected.
                KeyFrameSize = new SizeF(width, 14);
                UpdateKeyframePath();
                // Raised after the paths are rebuilt, so listeners that redraw already see the new
                // shape.
                OnKeyframeSizeChanged();
            }
        }

        /// <summary>
        /// キーフレームのキャンバス更新
        /// </summary>
        public static void UpdateKeyframePath()
        {
            // The drawn size is kept between 3 and 12 even though the stored width may be as small
            // as 0.1; a width of 1 still draws a 3-unit mark.
            float size = KeyFrameSize.Width;
            if (size < 3)
            {
                size = 3;
            }
            else if (size > 12)
            {
                size = 12;
            }

            // Reset clears the previous figure so that repeated calls replace the shape instead of
            // adding to it.
            keyframePath.Reset();
            keyframePath.StartFigure();
            // Diamond centred on the origin with corners at ±size/2; for size 12 the corners are
            // (0,-6), (6,0), (0,6) and (-6,0). Callers must move the origin to the keyframe's
            // centre before filling it.
            keyframePath.AddLines(new PointF[] { new PointF(0, -size/2), new PointF(size/2, 0), new PointF(0, size/2), new PointF(-size/2, 0) });
            keyframePath.CloseFigure();

            keyframePhysicsPath.Reset();
            keyframePhysicsPath.StartFigure();
            // Twelve-point X-shaped cross centred on the origin. For size 10 the upper-left arm
            // runs from (-5,-3) to (-3,-5) and the notch between the top arms sits at (0,-2).
            keyframePhysicsPath.AddLines(new PointF[] { new PointF(-size*0.5f, -size*0.3f), new PointF(-size*0.3f, -size*0.5f), new PointF(0, -size*0.2f),
                new PointF(size*0.3f, -size*0.5f), new PointF(size*0.5f, -size*0.3f),
                new PointF(size*0.2f, 0), new PointF(size*0.5f, size*0.3f), new PointF(size*0.3f, size*0.5f),
                new PointF(0, size*0.2f), new PointF(-size*0.3f, size*0.5f), new PointF(-size*0.5f, size*0.3f), new PointF(-size*0.2f, 0)});
            keyframePhysicsPath.CloseFigure();
        }
    #endregion


        /// <summary>
        /// キーフレーム表示サイズが変わった
        /// </summary>
        protected static void OnKeyframeSizeChanged()
        {
            // The event is static, so there is no instance to send as sender and null is passed.
            // The null check skips the call when nobody has subscribed.
            if (KeyframeSizeChanged != null)
            {
                KeyframeSizeChanged(null, new EventArgs());
            }
        }
        #region メソッド

        /// <summary>
        /// Height is read from KeyFrameSize.Height (14 unless the field was reassigned) at
        /// construction time. Later SetKeyFrameSize calls change only the width, so existing rows
        /// keep their height.
        /// </summary>
        public SequenceControl(SequencePanel parent, string name, string engname, Color titleBg, Color trackBg)
        {
            Paragraph = 0;
            this.textBrush = normalTextBrush;
            this.textPen = normalPen;
            this.Parent = parent;
            this.Height = (int)KeyFrameSize.Height;
            this.DisplayName = name;
            this.DisplayEnglishName = engname;
            this.font = new Font(Resources.FontFamilyName, 9);
            this.NormalTrackColor = trackBg;
            this.NormalTitleColor = titleBg;
            this.BackColor = NormalTrackColor;
            this.TitleBackColor = NormalTitleColor;
        }

        /// <summary>
        /// 選択されているトラックのゲッター
        /// </summary>
        public abstract List<SequenceControl> GetSelectedTracks();

        /// <summary>
        /// The base returns -1 for every input; subclasses that hold bone tracks override it.
        /// </summary>
        public virtual int SelectBoneTrack(FrameItemType type, int boneindex, int stageid)
        {
            return -1;
        }
	
	    /// <summary>
	    /// 下のトラック
	    /// 選択状態は変更
	    /// </summary>
        public abstract SequenceControl SelectBottomTrack(bool expand);

	    /// <summary>
	    /// 上のトラック
	    /// 選択状態は変更
	    /// </summary>
        public abstract SequenceControl SelectTopTrack(bool expand);
        
        public virtual void RemoveTrack(BoneSequenceTrack track)
        {
        }
        public virtual void RemoveTrack(CameraSequenceTrack track)
        {
        }

        /// <summary>
        /// ボーントラックの削除
        /// </summary>
        /// <param name="boneindex"></param>
        public virtual void RemoveBoneTrack(int boneindex, int stageid)
        {
        }

        /// <summary>
        /// ボーントラックの名前変更
        /// </summary>
        /// <param name="boneindex"></param>
        public virtual void RenameBoneTrack(int boneindex, int stageid, string name)
        {
        }

        public virtual void RenameCameraTrack(int stageid, string name)
        {
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY"></param>
        /// <returns>描画した高さ</returns>
        public virtual int PaintTitle(PaintEventArgs e, int posY)
        {
            // Draws only when the row overlaps the visible band of the parent's container.
            // -Parent.Location.Y is the band's top and container height minus Location.Y its
            // bottom. With Location.Y = -100 and a 300-high container the band is 100 to 400: a
            // 14-high row at 90 ends at 104 and is drawn, while one at 80 ends at 94 and is
            // skipped.
            if ((-Parent.Location.Y < (PositionY + Height)) && (PositionY <= (Parent.Parent.Height - Parent.Location.Y)))
            {
                // A bitmap cannot be created with zero or negative width, so a collapsed title
                // column draws nothing. The row height is still returned so that callers keep
                // stacking rows.
                if (SplitterDistance <= 0)
                {
                    return Height;
                }
                // The title is composed offscreen first and reaches the panel in a single
                // DrawImage call.
                Bitmap bmp = new Bitmap(SplitterDistance, Height);
                Graphics g = Graphics.FromImage(bmp);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.FillRectangle(new SolidBrush(TitleBackColor), 0, 0, SplitterDistance, Height);
                // Text picks the Japanese or English name by language, and the indent comes from
                // Paragraph.
                g.DrawString(Text, font, textBrush, new PointF(6 + Paragraph * 8, 0));
                // The -1 offsets keep the bottom, left and right border lines inside the bitmap's
                // last pixel row and column.
                g.DrawLine(Pens.DimGray, 0, Height - 1, SplitterDistance - 1, Height - 1);    // 下線
                g.DrawLine(Pens.DimGray, 0, 0, 0, Height - 1);                          // 左線
                g.DrawLine(Pens.DimGray, SplitterDistance - 1, 0, SplitterDistance - 1, Height - 1);    // 右線
                g.Dispose();

                // GUIスレッドから描画
                e.Graphics.TranslateTransform(0, posY);
                // The translate places the bitmap at posY, and the reset stops the offset from
                // shifting whatever is drawn on e.Graphics next.
                e.Graphics.DrawImage(bmp, 0, 0);
                e.Graphics.ResetTransform();
                bmp.Dispose();
            }

            // Height is returned whether or not the row was drawn, so a caller can add it to posY
            // for the next row.
            return Height;
        }
        internal abstract int OnPaint(PaintEventArgs e, int posY, long leftframe, long rightframe);
        internal abstract int OnPaintKeyFrame(PaintEventArgs e, int posY, long leftframe, long rightframe);

        /// <summary>
        /// タイトルだけを再描画
        /// </summary>
        public void TitleRefresh()
        {
            // Draws the title straight onto the parent surface at PositionY, outside a Paint
            // event, without repainting the keyframe area.
            Graphics g = Parent.CreateGraphics();
            PaintEventArgs events = new PaintEventArgs(g, new Rectangle(0, 0, Width, Height));
            PaintTitle(events, PositionY);
        }

        /// <summary>
        /// Repaints this row's title, then has the parent redraw the sequence area of the whole
        /// panel, not only this row.
        /// </summary>
        public void Refresh()
        {
            // タイトル部だけがわかっていて描画
            Graphics g = Parent.CreateGraphics();
            PaintEventArgs events = new PaintEventArgs(g, new Rectangle(0, 0, Width, Height));
            PaintTitle(events, PositionY);

            // シーケンスを描画
            Parent.PaintSequences(new PaintEventArgs(Parent.CreateGraphics(), new Rectangle(0, 0, Parent.Width, Parent.Height)));
        }

        /// <summary>
        /// Textが選択されているかどうか
        /// </summary>
        /// <returns></returns>
        public abstract int IsSelected(out SequenceControl selected);


        public abstract long GetNextKeyFrameNumber(long current);

        public abstract long GetBackKeyFrameNumber(long current);

        /// <summary>
        /// キーフレーム配列のゲッター
        /// </summary>
        /// <returns></returns>
        public abstract CopiedData GetSelectedKeyFrames(bool force);

        /// <summary>
        /// 全てのFrameDataを取得する
        /// </summary>
        /// <returns></returns>
        public abstract SortedList<long, FrameData> GetRenderFrames(long leftframe, long rightframe);


        public virtual void InsertStageBoneTrack(CreateBoneTrackHandler createHandler, ModelObject model, int boneindex, int stage, List<int> selectlist)
        {
        }

        /// <summary>
        /// キーフレームを選択状態にする
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="all">全てのStageを対象にする</param>
        public abstract void SelectFrameRange(long start, long end, bool all);

        /// <summary>
        /// キーフレームを移動させる準備
        /// </summary>
        public abstract void StartDragMove();

        /// <summary>
        /// キーフレームを移動
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public abstract bool MoveSelectedKeyFrames(long x, int y);

        /// <summary>
        /// 展開状態が変更された
        /// </summary>
        /// <param name="expanded"></param>
        public virtual void UpdateExpand(bool expanded)
        {
        }

        public virtual void UpdateSelectedTitles(ModelObject model)
        {
        }

        public virtual void ReSelectTitle(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Pointが範囲内かどうか
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public virtual bool Contains(Point location)
        {
            // The range is half-open: with PositionY 28 and Height 14, Y values 28 to 41 hit and
            // 42 belongs to the next row.
            return ((location.Y >= PositionY) && (location.Y < (PositionY + Height)));
        }

        /// <summary>
        /// 再生位置のプロパティ
        /// </summary>
        public virtual long Position
        {
            get
            {
                return position;
            }
            set
            {
                // Negative values become 0 before the comparison, so setting -5 while already at 0
                // raises no event.
                if (value < 0)
                {
                    value = 0;
                }
                // Reassigning the current value fires nothing, so listeners see only real moves.
                if (position != value)
                {
                    position = value;
                    OnMovePosition();
                }
            }
        }

        /// <summary>
        /// マーカー位置のプロパティ
        /// </summary>
        public virtual long MarkerPosition
        {
            set
            {
                markerPos = value;
            }
            get
            {
                return markerPos;
            }
        }

        /// <summary>
        /// キーフレームの強調をしていく
        /// </summary>
        /// <param name="selected"></param>
        public abstract void SetSelectedKeyFrames(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected);

        public abstract void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index);

        /// <summary>
        /// モデル/ボーン/カメラトラックを強調をしていく
        /// </summary>
        /// <param name="selected"></param>
        public abstract void SelectTitle(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected);
        public abstract void SelectTitle(int modelid, int boneid, int stageid);

        /// <summary>
        /// ClipBoardから入れてきた選択キーフレーム情報を当てはめます
        /// </summary>
        /// <param name="fdata"></param>
        public abstract void SetInteropSelectedKeyFrames(FrameData fdata);

        /// <summary>
        /// 選択全キーフレームの姿勢を倍します。ボーン用
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="angle"></param>
        /// <param name="morph"></param>
        public abstract void MultiplySelectedKeyFramesPosAngle(Vector3 pos, Vector3 angle, float morph);

        /// <summary>
        /// 指定した範囲の再生速度をいじります
        /// </summary>
        /// <param name="start">範囲始点</param>
        /// <param name="end">範囲終点</param>
        /// <param name="rate">倍率</param>
        public abstract void MultiplyTimeline(long start, long end, float rate);

        /// <summary>
        /// 全てのキーフレームを選択状態にする
        /// </summary>
        public abstract void SelectAllKeyFrames();

        /// <summary>
        /// 選択しているキーフレームの削除
        /// </summary>
        public abstract void RemoveSelectedKeyFrames();

        /// <summary>
        /// タイトルの選択状態をクリア
        /// </summary>
        /// <param name="point"></param>
        public abstract void ClearSelectTitle(Point point);
        public abstract void SelectTitle(bool select, bool modifiedkey);
        public abstract void SelectPhysicsBoneTitle(bool select, bool modifiedkey);

        /// <summary>
        /// 選択しているアイテムのクリア
        /// </summary>
        public abstract void ClearSelectItems();

        /// <summary>
        /// PMXボーン位置修正の関係で選択しているキーフレーム配列を更新
        /// </summary>
        public abstract void UpdataSelectedList();

        /// <summary>
        /// 範囲選択する
        /// </summary>
        /// <param name="rect"></param>
        public abstract bool SelectRange(RectangleL rect);

        /// <summary>
        /// 選択状態のキーフレームをクリア
        /// </summary>
        public abstract void ClearSelections(bool eventflag);

        /// <summary>
        /// 選択状態のキーフレームをクリア
        /// </summary>
        public abstract void ClearSelections(Point location, bool selectedkeyframe, bool forceselect);

        /// <summary>
        /// 色だけ変更する
        /// </summary>
        public abstract bool UpdateSelectionColor();

        /// <summary>
        /// マウスボタンを押したイベントを発火する
        /// </summary>
        public virtual MouseDownInfo OnMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            // X strictly left of the splitter goes to the title handler; X equal to
            // SplitterDistance counts as the keyframe area, which is handled without forced
            // selection.
            if (e.X < SplitterDistance)
            {
                return OnTitleMouseDown(e, modifiedkey);
            }
            else
            {
                return OnSequenceMouseDown(e, modifiedkey, false);
            }
        }
        public virtual MouseDownInfo OnSequenceMouseDown(MouseEventArgs e, bool modifiedkey, bool forceselect)
        {
            // The second MouseDownInfo argument reports whether a MouseDown subscriber was called;
            // the third is false in both branches.
            if (MouseDown != null)
            {
                MouseDown(this, e);
                return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
            }
            else
            {
                return new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
            }
        }
        public virtual MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            // Same pattern as the sequence press, but tagged as a Title press.
            if (TitleMouseDown != null)
            {
                TitleMouseDown(this, e);
                return new MouseDownInfo(SequenceMouseDownType.Title, true, false);
            }
            else
            {
                return new MouseDownInfo(SequenceMouseDownType.Title, false, false);
            }
        }
        /// <summary>
        /// Raises TitleMouseDown like OnTitleMouseDown but returns no MouseDownInfo.
        /// </summary>
        public virtual void OnTitleMouseDownEvent(MouseEventArgs e)
        {
            if (TitleMouseDown != null)
            {
                TitleMouseDown(this, e);
            }
        }
        public virtual void OnMouseMiddleDown(MouseEventArgs e)
        {
        }

        public virtual void OnMouseMiddleMove(MouseEventArgs e, Vector2 move)
        {
        }
        public virtual void OnMouseUp(MouseEventArgs e)
        {
        }
        public abstract void OnMouseDoubleClick(MouseEventArgs e);
        public abstract void OnTitleMouseDoubleClick(MouseEventArgs e);

        /// <summary>
        /// 再生位置が変わった
        /// </summary>
        protected virtual void OnMovePosition()
        {
            // Handlers receive only this row; they read the new value from Position.
            if (MovePosition != null)
            {
                MovePosition(this);
            }
        }
        #endregion


        public virtual string Text
        {
            get
            {
                // Uses the English name only when the language is not ja and the English name has
                // some non-blank text. An English name of "  " or null falls back to DisplayName,
                // and under ja DisplayName is always used.
                return (SystemController.Language == Language.ja || DisplayEnglishName == null || string.IsNullOrEmpty(DisplayEnglishName.Trim())) ? DisplayName : DisplayEnglishName;
            }
        }
    }
}
