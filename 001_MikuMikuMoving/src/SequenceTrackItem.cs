/*
 * Provides pieces of the motion timeline. Each clip gets a toggle button and a remove button
 * placed on its parent at a given height, and both report the clip's Index. A blend link pairs two
 * clips and draws as a triangle marker whose direction depends on which clip has the lower track
 * index. A track for a single property object draws its title panel and moves, deletes, stretches
 * and selects keyframes through Model, always passing 0, 0 for the first two indices.
 */
using MikuMikuMoving.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace MikuMikuMoving
{
    /// <summary>
    /// モーショントラック内のCheckBox
    /// </summary>
    internal class MotionClipTrackInfo
    {
        /// <summary>
        /// クリップのインデックス
        /// </summary>
        public int Index;

        /// <summary>
        /// クリップの有効化
        /// </summary>
        public bool Mute { get { return muteButton.Checked; } internal set { muteButton.Checked = value; } }

        /// <summary>
        /// クリップの有効化設定イベントハンドラ
        /// </summary>
        public event IntValueEventHandler MuteStateChanged;
        /// <summary>
        /// クリップの削除イベントハンドラ
        /// </summary>
        public event IntValueEventHandler RemoveClick;

        /// <summary>
        /// Both buttons are added to the parent in the constructor, and Dispose(parent) must get
        /// that same parent to remove them.
        /// </summary>
        public CheckBox muteButton;
        public Button removeButton;

        /// <summary>
        /// クリップ状態制御ボタンの作成
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="_index"></param>
        /// <param name="posy"></param>
        public MotionClipTrackInfo(Control parent, int _index, int posy)
        {
            Index = _index;

            muteButton = new CheckBox();
            muteButton.AutoSize = false;
            muteButton.Dock = DockStyle.None;
            muteButton.Size = new Size(24, 24);
            muteButton.Image = Resources.Eye_s;
            muteButton.Appearance = Appearance.Button;
            // The handler is attached before Checked is set to true, so construction already runs
            // OnMuteStateChanged once. Nothing can be subscribed yet at that point, so only the
            // image is set.
            muteButton.CheckStateChanged += (o, e) =>
            {
                OnMuteStateChanged();
            };
            muteButton.Checked = true;
            parent.Controls.Add(muteButton);
            removeButton = new Button();
            removeButton.AutoSize = false;
            removeButton.Dock = DockStyle.None;
            removeButton.Size = new Size(24, 24);
            removeButton.Image = Resources.RemoveModel_s;
            removeButton.Click += (o, e) =>
            {
                OnRemoveClick();
            };
            parent.Controls.Add(removeButton);

            // The toggle sits at x 1 and the remove button at x 23, both 2 pixels below posy.
            UpdateButtonPositions(posy);
        }

        /// <summary>
        /// クリップ状態制御ボタンの表示位置更新
        /// </summary>
        /// <param name="posy"></param>
        public void UpdateButtonPositions(int posy)
        {
            muteButton.Location = new Point(1, posy + 2);
            removeButton.Location = new Point(23, posy + 2);
        }

        /// <summary>
        /// クリップの有効化設定が変更された際に呼ばれる
        /// </summary>
        protected virtual void OnMuteStateChanged()
        {
            // The eye image is shown only while the box is checked; an unchecked box shows no
            // image.
            if (muteButton.Checked)
            {
                muteButton.Image = Resources.Eye_s;
            }
            else
            {
                muteButton.Image = null;
            }
            // Handlers get Index rather than a reference, so Index must be kept current when clips
            // are renumbered.
            if (MuteStateChanged != null)
                MuteStateChanged(Index);
        }

        /// <summary>
        /// クリップの削除ボタンが押された際に呼ばれる
        /// </summary>
        protected virtual void OnRemoveClick()
        {
            if (RemoveClick != null)
                RemoveClick(Index);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="parent">親コントロール</param>
        public void Dispose(Control parent)
        {
            // Controls are removed from the parent before they are disposed.
            parent.Controls.Remove(muteButton);
            parent.Controls.Remove(removeButton);
            muteButton.Dispose();
            removeButton.Dispose();
        }
    }

    /// <summary>
    /// モーションブレンドリンクの管理クラス
    /// </summary>
    internal class MotionBlendLinkItem
    {
        /// <summary>
        /// モデルモーションクリップ通信クラス
        /// </summary>
        public MotionBlendLink Link;

        /// <summary>
        /// 可能性のあるクリップ
        /// </summary>
        public MotionClip ClipA;
        /// <summary>
        /// 可能性のあるクリップ
        /// </summary>
        public MotionClip ClipB;

        /// <summary>
        /// ターゲットクリップの位置
        /// </summary>
        public PointF TargetPos;

        /// <summary>
        /// 描画クリップの位置
        /// </summary>
        public PointF PaintPosition;
        /// <summary>
        /// リンクの接続マーカーをマウスオーバー中か
        /// </summary>
        public bool MouseOvered;

        /// <summary>
        /// マーカーのパス
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath path;
        /// <summary>
        /// マーカーのパス（Invert版）
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath invPath;

        /// <summary>
        /// マーカー隙間のブラシ
        /// </summary>
        public static Brush MarkerBrush;
        /// <summary>
        /// マーカー隙間のブラシ（マウスオーバー中）
        /// </summary>
        public static Brush MarkerOverBrush;

        /// <summary>
        /// マーカーの幅
        /// </summary>
        public const float MarkerWidth = 10.0f;

        /// <summary>
        /// 有効なペアかどうかの判定
        /// </summary>
        public bool Valid { get { return (ClipA.Sequence.ClipFrameLength >= 0 && ClipA.Sequence.Repeat > 0 ||
                ClipB.Sequence.ClipFrameLength >= 0 && ClipB.Sequence.Repeat > 0) &&
                ClipA.RightFrame >= ClipB.LeftFrame && ClipA.LeftFrame <= ClipB.RightFrame &&
                Math.Abs(ClipA.TrackIndex - ClipB.TrackIndex) == 1; } }

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static MotionBlendLinkItem()
        {
            // The brushes and both marker paths are shared by every link and never rebuilt.
            MarkerBrush = new SolidBrush(Color.LightGreen);
            MarkerOverBrush = new SolidBrush(Color.SpringGreen);

            path = new System.Drawing.Drawing2D.GraphicsPath(); path.Reset();
            // path is a downward triangle with its top edge at y -10 from x -10 to 10 and its apex
            // at (0, 10). invPath is the same triangle flipped, so both fill a 20x20 box centred
            // on the paint position.
            path.AddPolygon(new PointF[] { new PointF(0 - MarkerWidth, 0 - MarkerWidth), new PointF(MarkerWidth, 0 - MarkerWidth), new PointF(0, MarkerWidth) });
            invPath = new System.Drawing.Drawing2D.GraphicsPath(); invPath.Reset();
            invPath.AddPolygon(new PointF[] { new PointF(0 - MarkerWidth, MarkerWidth), new PointF(MarkerWidth, MarkerWidth), new PointF(0, 0 - MarkerWidth) });
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="clipa"></param>
        /// <param name="pos"></param>
        public MotionBlendLinkItem(MotionClip clipa, PointF pos)
        {
            // ClipB stays null here and only TargetPos records the other end. Update leaves such
            // an item unchanged because it checks ClipB.
            ClipA = clipa;
            TargetPos = pos;
            MouseOvered = false;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="clipa"></param>
        /// <param name="clipb"></param>
        public MotionBlendLinkItem(MotionClip clipa, MotionClip clipb)
        {
            ClipA = clipa;
            ClipB = clipb;
            MouseOvered = false;
            // Link is still null at this point, so this call never swaps. A swap happens only in a
            // later Update after Link is assigned.
            Update();
        }

        /// <summary>
        /// 座標によって変更が必要な場合の初期化
        /// </summary>
        public void Update()
        {
            // Swaps only when ClipA is strictly later than ClipB at both edges. Link's sequences
            // are swapped in the same step, so the pair in Link stays in the same order as
            // ClipA and ClipB.
            if (Link != null && ClipB != null && ClipA.Left > ClipB.Left && ClipA.Right > ClipB.Right)
            {
                MotionClip tmp = ClipA;
                ClipA = ClipB;
                ClipB = tmp;

                MotionSequence tmpSequence = Link.SequenceA;
                Link.SequenceA = Link.SequenceB;
                Link.SequenceB = tmpSequence;
            }
        }

        /// <summary>
        /// OnPaint
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pos"></param>
        public void OnPaint(Graphics g, PointF pos)
        {
            // The paint position is stored before drawing, so it holds the last place the marker
            // was drawn.
            PaintPosition = pos;
            g.TranslateTransform(pos.X, pos.Y);

            System.Drawing.Drawing2D.GraphicsPath drawPath;
            // The downward triangle is used when ClipA has the lower track index, and the upward
            // one otherwise.
            if (ClipA.TrackIndex < ClipB.TrackIndex)
                drawPath = path;
            else
                drawPath = invPath;

            // Only a hovered marker gets an outline, drawn over the brighter fill.
            if (MouseOvered)
            {
                g.FillPath(MarkerOverBrush, drawPath);
                g.DrawPath(Pens.DarkSlateGray, drawPath);
            }
            else
            {
                g.FillPath(MarkerBrush, drawPath);
            }
            // ResetTransform clears the translation and also any transform the caller had set.
            g.ResetTransform();
        }

        /// <summary>
        /// 同一判定
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            MotionBlendLinkItem item = obj as MotionBlendLinkItem;

            // Equality compares the unordered pair of sequences, so A-B equals B-A.
            return (item.ClipA.Sequence == this.ClipA.Sequence && item.ClipB.Sequence == this.ClipB.Sequence) ||
                (item.ClipB.Sequence == this.ClipA.Sequence && item.ClipA.Sequence == this.ClipB.Sequence);
        }
    }

    /// <summary>
    /// 単一プロパティ＋複数要素のキーフレーム群列コントローラ
    /// </summary>
    /// <typeparam name="Type">プロパティごとのキーフレームデータ型</typeparam>
    internal class PropertySequenceTrack<Type> : SequenceTrack<Type> where Type: PropertyData, new()
    {
        /// <summary>
        /// 制御対象
        /// </summary>
        public PropertyObject<Type> PropertyObj;

        /// <summary>
        /// 制御対象を識別する型
        /// </summary>
        public override FrameItemType TrackType
        {
            get
            {
                // Without a property object the track reports FrameItemType.None.
                if (PropertyObj != null)
                    return PropertyObj.FrameItemType;
                return FrameItemType.None;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親コントロール</param>
        /// <param name="obj">制御対象</param>
        /// <param name="titleBg">左側の表示パネルの背景色</param>
        /// <param name="trackBg">キーフレーム列の背景色</param>
        /// <param name="selectedList">親の選択キーフレーム管理リスト</param>
        public PropertySequenceTrack(SequencePanel parent, PropertyObject<Type> obj, System.Drawing.Color titleBg, System.Drawing.Color trackBg, List<int> selectedList)
            : base(parent, obj.Name, obj.EnglishName, titleBg, trackBg, selectedList)
        {
            // The track is always one keyframe row high.
            Height = (int)SequenceControl.KeyFrameSize.Height;
            PropertyObj = obj;
        }

        /// <summary>
        /// 左のパネルの表示
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY">モーション内の縦位置</param>
        /// <returns></returns>
        public override int PaintTitle(PaintEventArgs e, int posY)
        {
            // The title is drawn only when the track overlaps the visible area. Parent.Location.Y
            // is negative when scrolled; with -100 and a viewport height of 300, rows 100 to 400
            // are visible, so a 16-high track at 90 is drawn because 100 < 106 and 90 <= 400.
            if (-Parent.Location.Y < PositionY + Height && PositionY <= Parent.Parent.Height - Parent.Location.Y)
            {
                if (SplitterDistance > 0)
                {
                    // The panel is drawn off-screen, SplitterDistance wide, with the fill indented
                    // by Paragraph*8 pixels and the text by 6 more. It is then copied in at posY.
                    Bitmap bitmap = new Bitmap(SplitterDistance, Height);
                    Graphics fg = Graphics.FromImage(bitmap);
                    fg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    fg.FillRectangle(new SolidBrush(TitleBackColor), Paragraph * 8, 0, SplitterDistance - Paragraph * 8, Height);
                    fg.DrawString(Text, font, textBrush, new PointF(6 + Paragraph * 8, 0));

                    fg.DrawLine(Pens.DimGray, 0, Height - 1, SplitterDistance - 1, Height - 1);
                    fg.DrawLine(Pens.DimGray, 0, 0, 0, Height - 1);
                    fg.DrawLine(Pens.DimGray, SplitterDistance - 1, 0, SplitterDistance - 1, Height - 1);

                    fg.Dispose();
                    e.Graphics.TranslateTransform(0, posY);
                    e.Graphics.DrawImage(bitmap, 0, 0);
                    e.Graphics.ResetTransform();
                    bitmap.Dispose();
                }
            }
            // Height is returned even when nothing was drawn, so the caller's running y position
            // advances for hidden tracks as well.
            return Height;
        }

        /// <summary>
        /// 選択中のキーフレームを移動
        /// 移動に失敗した場合falseを返す
        /// </summary>
        /// <param name="x">移動後の値</param>
        /// <param name="y">移動後の値</param>
        /// <returns>移動結果</returns>
        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            if (selectedFramedata.Count > 0)
            {
                selectedFramedata.Sort();
                bool result = true;
                int index;

                // Moved.X is the last accepted position, so move is the step taken since then and
                // not the total drag.
                long move = x - Moved.X;

                if (move < 0)
                {
                    for (int i = 0; i < selectedFramedata.Count; i++)
                    {
                        index = selectedFramedata[i];

                        // && binds tighter than ||, so a keyframe passes when its left neighbour
                        // stays strictly below the new frame or that neighbour is also selected.
                        // Index 0 has no left neighbour and fails any leftward move. Example with
                        // frames 0, 10, 20 and index 1 selected: a move of -9 passes (0 < 1),
                        // while -10 fails (0 < 0 is false).
                        result &= index > 0 && (framedata[index - 1].frameNumber < framedata[index].frameNumber + move) ||
                            selectedFramedata.Contains(index - 1);
                    }
                }
                else
                {
                    for (int i = 0; i < selectedFramedata.Count; i++)
                    {
                        index = selectedFramedata[i];

                        // The last keyframe has no right neighbour, so it passes any rightward
                        // move.
                        result &= (index + 1 >= framedata.Count) || (framedata[index + 1].frameNumber > framedata[index].frameNumber + move) ||
                            selectedFramedata.Contains(index + 1);
                    }
                }

                if (result)
                {
                    for (int i = 0; i < selectedFramedata.Count; i++)
                    {
                        // Index 0 is never shifted, even when it is selected and the check passed.
                        if (selectedFramedata[i] > 0)
                            Model.MoveKeyFrame(0, 0, selectedFramedata[i], move);
                    }
                    // The accepted x becomes the base for the next step. On failure Moved stays
                    // unchanged, so the next step is measured from the last good position.
                    Moved = new PointL(x, 0);
                }

                return result;
            }
            else
                return false;
        }

        /// <summary>
        /// TimelineFrameの引き伸ばし
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="rate"></param>
        public override void MultiplyTimeline(long start, long end, float rate)
        {
            Model.MultiplyTimeLine(0, 0, start, end, rate);
        }

        /// <summary>
        /// 選択中のキーフレームを削除
        /// </summary>
        public override void RemoveSelectedKeyFrames()
        {
            // The local selection is refreshed first; Model then removes its own selected
            // keyframes, and the local list is cleared afterwards.
            UpdataSelectedList();
            if (selectedFramedata.Count > 0)
            {
                selectedFramedata.Sort();
                Model.RemoveSelectedKeyFrame(0, 0);
                selectedFramedata.Clear();
            }
        }

        /// <summary>
        /// 条件を満たすキーフレームを選択
        /// </summary>
        /// <param name="modelid"></param>
        /// <param name="index"></param>
        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            // boneid and stageid are not used; only a matching model ID and an index below
            // framedata.Count select a keyframe.
            if (modelid == Model.ID && index < framedata.Count)
            {
                selectedFramedata.Add(index);
                framedata[index].Selected = true;
            }
            // The status event fires whenever any selection exists, even if this call added
            // nothing.
            if (selectedFramedata.Count > 0)
            {
                Selected = true;
                OnChangeSelectStatus();
            }
        }

        /// <summary>
        /// 選択キーフレームの設定
        /// </summary>
        /// <param name="fdata"></param>
        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
        }

        /// <summary>
        /// ゼロクリアデータの取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override Type GetZeroKeyFrame(Type data)
        {
            // The argument is ignored; the zero frame is a default-constructed Type, which the
            // new() constraint allows.
            return new Type();
        }

        /// <summary>
        /// 左のパネルのマウスダウン処理
        /// </summary>
        /// <returns></returns>
        public override MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            if (Contains(e.Location))
            {
                // The base handler runs on both paths, but OnTitleMouseDownEvent is raised only
                // when the title contains the click, and only that path reports a hit in
                // MouseDownInfo.
                base.OnTitleMouseDown(e, modifiedkey);
                OnTitleMouseDownEvent(e);
                return new MouseDownInfo(SequenceMouseDownType.Title, true, false);
            }
            else
            {
                base.OnTitleMouseDown(e, modifiedkey);
                return new MouseDownInfo(SequenceMouseDownType.Title, false, false);
            }
        }
    }
}
