/*
 * Keeps one timeline track of captions: a list of Caption objects ordered by start time, plus a
 * list of selected positions into that list that SortCaptionItem remaps whenever the order
 * changes. The three paint methods each take a Y offset and return Height. OnPaintBackground also
 * stores the offset in PositionY, which getCaptionRectangle, Contains, SelectRange and OnMouseDown
 * read, so hit tests follow the last background paint. getCaptionRectangle turns a caption's
 * frames into pixels from SequenceControl.KeyFrameSize.Width, the Position scroll offset and the
 * title width SplitterDistance. A mouse press either raises TitleMouseDown, selects a caption, or
 * raises MouseDown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    /// <summary>
    /// One caption row, split at SplitterDistance into a title area on the left and a caption area
    /// on the right. selectedItems holds indexes into captionList, not Caption references, so any
    /// reordering of captionList must go through SortCaptionItem to keep the two lists consistent.
    /// </summary>
    class CaptionSequenceTrack
    {

        /// <summary>
        /// キャプションのリスト
        /// </summary>
        public List<Caption> captionList;

        /// <summary>
        /// 選択したアイテムリスト
        /// </summary>
        public List<int> selectedItems;

        #region プロパティ

        /// <summary>
        /// トラックの親   
        /// </summary>
        public CaptionSequencePanel Parent { get; protected set; }

        /// <summary>
        /// トラックのインデックス
        /// </summary>
        public int Index { get; protected set; }

        /// <summary>
        /// トラックの高さ
        /// </summary>
        public int Height { get; protected set; }

        /// <summary>
        /// トラックの幅
        /// </summary>
        public int Width
        {
            get
            {
                // Reads the parent panel's width on every call, so the track follows panel resizes
                // without storing its own width.
                return Parent.Width;
            }
        }

        /// <summary>
        /// トラックのY位置
        /// </summary>
        public int PositionY { get; protected set; }

        /// <summary>
        /// バックカラー
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// タイトルバックカラー
        /// </summary>
        public Color TitleBackColor { get; set; }

        /// <summary>
        /// タイトル部分の幅
        /// </summary>
        public virtual int SplitterDistance { get; set; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Text
        {
            get
            {
                // Every language case yields the same "Track " plus Index text.
                Language language = SystemController.Language;
                switch (language)
                {
                    case Language.ja:
                        return ("Track " + Index.ToString());
                    case Language.en:
                        return ("Track " + Index.ToString());
                    default:
                        return ("Track " + Index.ToString());
                }
            }
        }

        /// <summary>
        /// 位置
        /// </summary>
        protected long position;
        /// <summary>
        /// Horizontal scroll offset in pixels; getCaptionRectangle subtracts it from each caption's
        /// X.
        /// </summary>
        public virtual long Position
        {
            get { return position; }
            set
            {
                // Negative values are clamped, so setting -30 stores 0.
                if (value < 0) value = 0;
                // MovePosition fires only on a real change, so assigning the current value raises
                // nothing.
                if(position != value)
                {
                    position = value;
                    OnMovePosition();
                }
            }
        }

        #endregion

        #region フィールド、プロパティ

        /// <summary>
        /// 描画するフォント
        /// </summary>
        protected Font font;

        /// <summary>
        /// 文字の描画ブラシ
        /// </summary>
        protected Brush textBrush;

        /// <summary>
        /// 文字の描画ペン
        /// </summary>
        protected Pen textPen;

        /// <summary>
        /// 標準のタイトルの色
        /// </summary>
        public Color NormalTitleColor;

        /// <summary>
        /// 標準のトラックの色
        /// </summary>
        public Color NormalTrackColor;

        /// <summary>
        /// Shared static drawing objects are created once for all tracks and are not disposed per
        /// instance.
        /// </summary>
        protected static readonly Brush normalTextBrush   = Brushes.Black;
        protected static readonly Brush selectedTextBrush = Brushes.Black;

        protected static readonly LinearGradientBrush normalItemBrush;
        protected static readonly LinearGradientBrush selectedItemBrush;

        // PanelColor
        protected static readonly Color selectedTitleColor = Color.LightPink;
        protected static readonly Color selectedTrackColor = Color.FromArgb(80, 100, 80);

        protected static readonly Pen normalPen = new Pen(Color.WhiteSmoke,    1); // 標準のText色
        protected static readonly Pen selectedPen = new Pen(Color.LightCoral,  1.6f); // 選択状態のText色
        #endregion

        #region 定数

        /// <summary>
        /// キャプショントラックの高さ
        /// </summary>
        public static int CaptionHeight = 20;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// The gradients run vertically from 0 to CaptionHeight. OnPaintCaptionItem translates to
        /// each item's origin before filling, so the gradient starts at every item's top edge. They
        /// are built once at type initialisation, so later changes to CaptionHeight do not resize
        /// them.
        /// </summary>
        static CaptionSequenceTrack()
        {
            normalItemBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, CaptionHeight), Color.MediumAquamarine, Color.LightSeaGreen);
            normalItemBrush.GammaCorrection = true;
            selectedItemBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, CaptionHeight), Color.DarkSeaGreen, Color.MediumSeaGreen);
            selectedItemBrush.GammaCorrection = true;
        }

        /// <summary>
        /// Height is fixed to CaptionHeight here. Both back colours start as the given normal
        /// colours.
        /// </summary>
        public CaptionSequenceTrack(int index, CaptionSequencePanel parent, Color titleBg, Color trackBg)
        {
            Index = index;
            Parent = parent;

            textBrush = normalTextBrush;
            textPen = normalPen;
     
            Height = CaptionHeight;
            font = new Font(MikuMikuMoving.Properties.Resources.FontFamilyName, 9);
            captionList = new List<Caption>();
            selectedItems = new List<int>();

            NormalTrackColor = trackBg;
            NormalTitleColor = titleBg;
            BackColor        = NormalTrackColor;
            TitleBackColor   = NormalTitleColor;
        }

        #endregion

        #region 追加
        /// <summary>
        /// キャプションを追加します
        /// </summary>
        /// <param name="caption"></param>
        public void AddCaption(Caption caption)
        {
            // Re-sorts after every add, so an index taken before this call may point at a
            // different caption afterwards.
            captionList.Add(caption);
            SortCaptionItem();
        }
        #endregion

        #region ソート
        /// <summary>
        /// アイテムのソート
        /// </summary>
        public void SortCaptionItem()
        {
            // Pairs each caption with its position before the sort, so old selection indexes can
            // be translated afterwards.
            var sctmp = new List<SortCaptionItem>(captionList.Count);
            for (int i = 0; i < captionList.Count; i++)
            {
                sctmp.Add(new SortCaptionItem(i, captionList[i]));
            }

            // Orders by Caption.StartTime. List.Sort is not stable, so captions with equal
            // StartTime may swap places.
            sctmp.Sort(new SortCaptionItemComparer_StartTime());
            for (int i = 0; i < captionList.Count; i++)
            {
                captionList[i] = sctmp[i].Caption;
            }

            // 選択中のキーフレームを書き換えたソート結果に適用
            for (int i = 0; i < selectedItems.Count; i++)
            {
                // Maps old index to new position. Example: captions A (StartTime 30) and B
                // (StartTime 10), with selection [0] meaning A. After sorting to [B, A],
                // sctmp[1].Index is 0, so the selection becomes [1].
                for (int j = 0; j < sctmp.Count; j++)
                {
                    if (selectedItems[i] == sctmp[j].Index)
                    {
                        selectedItems[i] = j;
                        break;
                    }
                }
            }
        }
        #endregion

        #region グループ解除
        /// <summary>
        /// 選択をすべて解除します
        /// </summary>
        public void ClearSelections()
        {
            // Clears both the per-caption Selected flag and the index list, because the two are
            // kept in parallel.
            foreach (var item in captionList)
            {
                item.Selected = false;
            }
            selectedItems.Clear();
        }

        #endregion

        #region 描画

        /// <summary>
        /// バックグラウンドの描画
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY"></param>
        internal int OnPaintBackground(PaintEventArgs e, int posY)
        {
            // Records the row's Y so later hit tests and getCaptionRectangle use this paint's
            // placement.
            PositionY = posY;
            
            // Fills only the area right of the title, from SplitterDistance to the panel width.
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), this.SplitterDistance, posY, this.Width - this.SplitterDistance, this.Height);
            
            return this.Height;
        }

        /// <summary>
        /// トラック情報部分の描画
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY"></param>
        public int OnPaintTitle(PaintEventArgs e, int posY)
        {
            // A zero or negative width would make the Bitmap constructor throw, so the title is
            // skipped but Height is still returned.
            if (SplitterDistance <= 0) return Height;
            
            // The title is composed in an off-screen bitmap of the title size, then drawn onto the
            // panel in one DrawImage.
            var bmp = new Bitmap(SplitterDistance, Height);
            var g = Graphics.FromImage(bmp);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            g.FillRectangle(new SolidBrush(this.TitleBackColor), 0, 0, SplitterDistance, Height);
            
            var size = g.MeasureString(Text, font);
            // Centres the text vertically: with Height 20 and text height 14, y is (20 - 14) / 2 =
            // 3.
            g.DrawString(Text, font, textBrush, new PointF(6, (Height - size.Height) / 2));

            g.DrawLine(Pens.DimGray, 0, 0, 0, Height - 1);
            g.Dispose();

            // Shifts the origin to this row so the bitmap and border lines can use row-local
            // coordinates. ResetTransform afterwards keeps later drawing from inheriting the
            // offset.
            e.Graphics.TranslateTransform(0, posY);
            e.Graphics.DrawImage(bmp, 0, 0);
            e.Graphics.DrawLine(Pens.DimGray, 0, Height - 1, SplitterDistance - 1, Height - 1);
            e.Graphics.DrawLine(Pens.DimGray, SplitterDistance - 1, 0, SplitterDistance - 1, Height - 1);
            e.Graphics.ResetTransform();

            bmp.Dispose();
            return Height;
        }

        /// <summary>
        /// キャプションアイテム部分の描画
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY"></param>
        internal int OnPaintCaptionItem(PaintEventArgs e, int posY)
        {
            // Antialiasing stays set on the shared Graphics after this method returns.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle rect;
            SizeF size;
            int begin, end;
            for (int i = 0; i < captionList.Count; i++)
            {
                rect = getCaptionRectangle(i);
                // Only captions that meet the clip rectangle are drawn; the others are skipped.
                if (e.ClipRectangle.IntersectsWith(rect) || e.ClipRectangle.Contains(rect))
                {
                    // After this translation, drawing coordinates are relative to the caption's
                    // top-left corner, so label X values are j times the frame width.
                    e.Graphics.TranslateTransform(rect.X, rect.Y);

                    if (selectedItems.Contains(i))
                    {//選択中のキャプションは色を変える
                        e.Graphics.FillRectangle(selectedItemBrush, 0, 0, rect.Width, rect.Height - 2);
                    }
                    else
                    {// 選択されていない
                        e.Graphics.FillRectangle(normalItemBrush, 0, 0, rect.Width, rect.Height - 2);
                    }

                    // 文字列を描く
                    begin = (int)(-rect.X / SequenceControl.KeyFrameSize.Width / 5f * 5f) + 5;
                    // When the caption ends inside the panel, labels run to its width in frames.
                    // Otherwise they stop one panel width of frames past begin.
                    if (rect.Width + rect.X < Width)
                    {
                        end = (int)(rect.Width / SequenceControl.KeyFrameSize.Width / 5f * 5f);
                    }
                    else
                    {
                        end = (int)((float)(begin + Width / SequenceControl.KeyFrameSize.Width));
                    }
                    // Labels never start before offset 5, the first label position.
                    if (begin < 5) begin = 5;

                    // Spaces labels at least 12 pixels apart in steps of 5 frames. A frame width
                    // of 4 gives floor(12/4) = 3, so labels every 15 frames. A frame width of 20
                    // gives floor(0.6) = 0, which is raised to 1, so labels every 5 frames.
                    int MinDisplayDuration = (int)Math.Max(Math.Floor(12f / SequenceControl.KeyFrameSize.Width), 1) * 5;
                    for (int j = begin; j < end; j += MinDisplayDuration)
                    {
                        size = e.Graphics.MeasureString(j.ToString(), font);
                        e.Graphics.DrawString(j.ToString(), font, Brushes.WhiteSmoke,
                            new PointF(j * SequenceControl.KeyFrameSize.Width - size.Width / 2, (Height - size.Height) / 2));
                    }

                    // 枠を描く
                    e.Graphics.DrawLine(Pens.WhiteSmoke, 1, 1, rect.Width - 2, 1);
                    // Light top-left and dark bottom-right lines give the item a raised bevel
                    // inside the dim-gray outline.
                    e.Graphics.DrawLine(Pens.WhiteSmoke, 1, 1, 1, rect.Height - 3);
                    e.Graphics.DrawLine(Pens.DarkSlateGray, 1, rect.Height - 3, rect.Width - 2, rect.Height - 3);
                    e.Graphics.DrawLine(Pens.DarkSlateGray, rect.Width - 1, 1, rect.Width - 1, rect.Height - 3);
                    e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, rect.Width, rect.Height - 2);
                }
                // Runs for every caption, drawn or not, so the next iteration always starts from
                // an untransformed Graphics.
                e.Graphics.ResetTransform();
            }
            return Height;
        }

        #endregion

        #region 判定系

        /// <summary>
        /// トラックの座標内に入っているかどうか
        /// </summary>
        /// <param name="location">調べるトラック座標</param>
        /// <returns>入っている場合True</returns>
        public virtual bool Contains(Point location)
        {
            // Tests only Y, inclusive at both ends, against the row placement from the last
            // OnPaintBackground. X is ignored.
            if (location.Y < PositionY || location.Y > PositionY + Height) return false;
            return true;
        }


        /// <summary>
        /// キャプションの表示位置を指定位置に移動します。
        /// </summary>
        /// <param name="position"></param>
        public void SetSelectedCaptionStartPoit(double position)
        {
            // Every selected caption gets the same StartFrame. The list is not re-sorted here;
            // SortCaptionItem does that and remaps the selection.
            for (int i = 0; i < selectedItems.Count; i++)
            {
                captionList[selectedItems[i]].StartFrame = position;
            }
        }

        /// <summary>
        /// 範囲内のキーフレームを選択する
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public bool SelectRange(Rectangle rect)
        {
            Rectangle captionRect;
            bool select = false;
            // Adds to the existing selection without clearing it, and does not check whether an
            // index is already in selectedItems.
            for (int i = 0; i < captionList.Count; i++)
            {
                captionRect = getCaptionRectangle(i);
                // Uses the same rectangles as painting, so the result depends on the current
                // Position, SplitterDistance and PositionY.
                if (rect.IntersectsWith(captionRect) || rect.Contains(captionRect))
                {
                    selectedItems.Add(i);
                    captionList[i].Selected = true;
                    select = true;
                }
            }
            return select;
        }

        /// <summary>
        /// index番目のキャプションの描画矩形を返す
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Rectangle getCaptionRectangle(int index)
        {
            // Width is at least one frame wide, so a caption with zero or negative duration is
            // still visible and clickable.
            int width = (int)Math.Max(captionList[index].DurationFrame * SequenceControl.KeyFrameSize.Width, SequenceControl.KeyFrameSize.Width);

            // X is StartFrame times the frame width, minus the scroll offset, plus the title width
            // and one extra frame. With frame width 4, StartFrame 10, Position 0 and
            // SplitterDistance 100, X is 40 + 100 + 4 = 144.
            return new Rectangle(
                (int)(captionList[index].StartFrame * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance + SequenceControl.KeyFrameSize.Width),
                PositionY,
                width,
                Height);
        }

        /// <summary>
        /// マウスダウンイベント
        /// </summary>
        /// <returns>選択できたかどうか</returns>
        public virtual MouseDownInfo OnMouseDown(MouseEventArgs e)
        {
            // A press inside the title area never reaches caption hit testing.
            if (e.X < SplitterDistance)
            {
                if (TitleMouseDown != null) TitleMouseDown(this, e);
                return new MouseDownInfo(SequenceMouseDownType.Title, true, true);
            }

            Rectangle rect;
            // Stops at the first caption, in list order, whose rectangle contains the point.
            for (int i = 0; i < captionList.Count; i++)
            {
                rect = getCaptionRectangle(i);
                if (rect.Contains(new Point(e.Location.X, e.Location.Y)))
                {
                    // Pressing an already selected caption leaves the selection unchanged; the
                    // third argument is true only in this case and the title case.
                    if (selectedItems.Contains(i))
                    {
                        return new MouseDownInfo(SequenceMouseDownType.Sequence, true, true);
                    }
                    // A newly hit caption is added to the existing selection, and no event is
                    // raised.
                    selectedItems.Add(i);
                    captionList[i].Selected = true;
                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                }
            }

            // MouseDown is raised only when the press lands on no caption.
            if (MouseDown != null) MouseDown(this, e);
            return new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
        }
        
        #endregion

        #region イベントメソッド

        /// <summary>
        /// 位置が移動した場合に発生する
        /// </summary>
        internal event EventHandler MovePosition;
        /// <summary>
        /// Raised from the Position setter only after the new value is stored, so handlers read the
        /// updated offset.
        /// </summary>
        protected virtual void OnMovePosition()
        {
            if (MovePosition != null) MovePosition(this, new EventArgs());
        }


        /// <summary>
        /// マウスダウンした際に発生する
        /// </summary>
        internal event MouseEventHandler MouseDown;

        /// <summary>
        /// タイトル部分をマウスダウンした際に発生する
        /// </summary>
        internal event MouseEventHandler TitleMouseDown;

        #endregion
    }


    /// <summary>
    /// Orders Caption objects directly by StartTime.
    /// </summary>
    class CaptionComparer_StartTime : IComparer<Caption>
    {
        public int Compare(Caption d1, Caption d2)
        {
            return (d1.StartTime.CompareTo(d2.StartTime));
        }
    }

    /// <summary>
    /// Holds a caption together with its index before sorting, for remapping selectedItems in
    /// SortCaptionItem.
    /// </summary>
    class SortCaptionItem
    {
        public int Index;
        public Caption Caption;
        public SortCaptionItem(int _index, Caption _caption)
        {
            Index = _index;
            Caption = _caption;
        }
    }
    
    /// <summary>
    /// Compares wrapped captions by StartTime, matching CaptionComparer_StartTime.
    /// </summary>
    class SortCaptionItemComparer_StartTime : IComparer<SortCaptionItem>
    {
        public int Compare(SortCaptionItem d1, SortCaptionItem d2)
        {
            return d1.Caption.StartTime.CompareTo(d2.Caption.StartTime);
        }
    }
}
