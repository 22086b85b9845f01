/*
 * Shows one collapsible timeline row that groups child SequenceControl tracks under a header and
 * acts for all of them. Nearly every selection, editing and navigation call is forwarded to each
 * entry of Tracks in list order, and the results are combined with OR, a sum, a minimum or a
 * maximum. The expanded flag decides painting and hit-testing: expanded, the children paint and
 * take clicks below the header row; collapsed, the folder paints one merged keyframe row and sends
 * header-row clicks on to every child. Height grows and shrinks by each child's height as tracks
 * are added, inserted or removed. Bone tracks of one bone sit together with consecutive StageID
 * values, and the insert and remove methods keep that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using SlimDX;

namespace MikuMikuMoving
{
    class SequenceFolder : SequenceControl
    {
        /// <summary>
        /// トラック
        /// </summary>
        internal List<SequenceControl> Tracks;

        /// <summary>
        /// Backing field of Expanded. It is false after construction, so a new folder starts
        /// collapsed and paints only its header row.
        /// </summary>
        protected bool expanded;
        /// <summary>
        /// Static, so every folder shares one pen. PaintTitle uses it to outline the expand box.
        /// </summary>
        protected static Pen blackPen = new Pen(Color.Black, 1.0f);
        /// <summary>
        /// Applied by UpdateSelectionColor while any child reports a selection; NormalTitleColor
        /// and NormalTrackColor restore the row otherwise.
        /// </summary>
        protected static readonly Color selectedFolderTitleColor = Color.FromArgb(225, 162, 173);
        protected static readonly Color selectedFolderTrackColor = Color.FromArgb(80, 60, 60);

        /// <summary>
        /// フォルダ
        /// </summary>
        /// <param name="parent">パネル</param>
        /// <param name="name">名称</param>
        public SequenceFolder(SequencePanel parent, string name, string engname, Color titleBg, Color trackBg) : base(parent, name, engname, titleBg, trackBg)
        {
            Tracks = new List<SequenceControl>();
            expanded = false;
        }

        /// <summary>
        /// トラック追加
        /// </summary>
        /// <param name="track">追加対象</param>
        public void AddTrack(SequenceControl track)
        {
            // Appends at the end of the list. Only bone tracks get the back-reference to this
            // folder; other track types are added without it.
            Tracks.Add(track);
            if (track is BoneSequenceTrack)
            {
                (track as BoneSequenceTrack).Folder = this;
            }
            // The child sits one level deeper than the folder. PaintTitle and OnTitleMouseDown
            // multiply Paragraph by 8 pixels to indent the text and the expand box.
            track.Paragraph = Paragraph + 1;

            // The folder's Height is what the expanded paint methods return, so every added child
            // must add its own height here.
            Height += track.Height;
        }

        /// <summary>
        /// Looks for each run of this bone's tracks that begins with StageID 0. A run qualifies
        /// when its last track has a StageID below the requested stage, and its end index becomes
        /// an insertion point. Example: Tracks [A0, A1, B0], bone A, stage 2. The run A0..A1 ends
        /// at index 2, and A1 has stage 1 &lt; 2, so the new track goes to index 2, giving [A0, A1,
        /// A2, B0]. If no run qualifies, addpos stays empty and the created track is not inserted.
        /// </summary>
        public override void InsertStageBoneTrack(CreateBoneTrackHandler createHandler, ModelObject model, int boneindex, int stage, List<int> selectlist)
        {
            // 対象のトラックが見つからないとき -> 最後に追加
            // 対象がStageIDがstageに達したとき -> その中間に追加
            // 対象がStageIDが達していないとき -> 最後に追加
            BoneSequenceTrack track;
            List<int> addpos = new List<int>();

            for (int i = 0; i < Tracks.Count; i++)
            {
                track = Tracks[i] as BoneSequenceTrack;
                if (track != null && track.BoneIndex == boneindex && track.StageID == 0)
                {
                    // Steps past the stage-0 track to look at what follows it.
                    i++;
                    // 同じボーンの気配あり
                    if (i < Tracks.Count)
                    {
                        track = Tracks[i] as BoneSequenceTrack;
                    }
                    // 末尾
                    else
                    {
                        // The stage-0 track is the last entry, so the insertion point is
                        // Tracks.Count, which appends.
                        addpos.Add(i);
                        break;
                    }

                    // Skips every following track of the same bone. i ends on the first index
                    // outside the run, or on Tracks.Count when the run reaches the end.
                    while (track != null && track.BoneIndex == boneindex && track.StageID >= 0)
                    {
                        i++;
                        if (i >= Tracks.Count) break;
                        track = Tracks[i] as BoneSequenceTrack;
                    }
                    // Tracks[i - 1] is the last track of the run, and its StageID says how many
                    // stages the bone already has.
                    track = Tracks[i - 1] as BoneSequenceTrack;
                    // 対象が対象のStage 達してないとき
                    if (track != null && track.StageID < stage)
                    {
                        // The index just past the run, so the new stage lands directly after its
                        // siblings.
                        addpos.Add(i);
                    }
                }
            }

            Color titleBg;
            Color trackBg;
            // Stage rows alternate colours by parity: stage 2 takes the even-row colours and stage
            // 3 the odd-row ones.
            if (stage % 2 == 0)
            {
                titleBg = SequencePanel.EvenRowStageTitleColor;
                trackBg = SequencePanel.EvenRowStageColor;
            }
            else
            {
                titleBg = SequencePanel.OddRowStageTitleColor;
                trackBg = SequencePanel.OddRowStageColor;
            }
            // ハンドラを使って生成
            track = createHandler(model, Parent, model.CurrentSequence as MotionSequence, model.Bones[boneindex], stage, titleBg, trackBg, selectlist);

            // そして追加
            for (int i = 0; i < addpos.Count; i++)
            {
                // At each recorded index the track is inserted and given this folder, the child
                // indent, the stage and the folder's current splitter and horizontal position, so
                // that it lines up with its siblings. The folder's height grows by the track's
                // height each time.
                Tracks.Insert(addpos[i], track);

                track.Folder = this;
                track.Paragraph = Paragraph + 1;
                track.StageID = stage;
                track.SplitterDistance = SplitterDistance;
                track.Position = Position;
                Height += track.Height;
            }
        }

        /// <summary>
        /// 対象のトラック近くに挿入
        /// </summary>
        /// <param name="parenttrack">対象のトラック</param>
        /// <param name="track">挿入するトラック</param>
        public void InsertTrack(BoneSequenceTrack parenttrack, BoneSequenceTrack track)
        {
            // -1 means parenttrack is not a direct child, and the track is then appended through
            // AddTrack.
            int position = -1;
            for (int i = 0; i < Tracks.Count; i++)
            {
                if (Tracks[i] == parenttrack)
                {
                    // Places the new track as many rows below the parent as their stages differ.
                    // Example: a parent at index 3 with StageID 0 and a new track with StageID 2
                    // gives index 5.
                    position = i + track.StageID - parenttrack.StageID;
                    break;
                }
            }
            if (position >= 0)
            {
                Tracks.Insert(position, track);
                if (track != null)
                {
                    track.Folder = this;
                }
                // Same indent and height bookkeeping as AddTrack.
                track.Paragraph = Paragraph + 1;

                Height += track.Height;
            }
            else
            {
                AddTrack(track);
            }
        }

        /// <summary>
        /// 描画対象キーフレーム取得
        /// </summary>
        /// <param name="leftframe">描画左側キーフレーム</param>
        /// <param name="rightframe">描画右側キーフレーム</param>
        /// <returns>描画するキーフレーム</returns>
        /// <remarks>重複はフォルダ化した時点でマージする</remarks>
        public override SortedList<long, FrameData> GetRenderFrames(long leftframe, long rightframe)
        {
            // Merges every child's visible keyframes into one list keyed by frame number for the
            // collapsed row. The first child to supply a frame number keeps it, unless a later
            // child's frame at that number is selected. Example: child 1 has frame 10 unselected
            // and child 2 has frame 10 selected, so the merged frame 10 is child 2's and draws as
            // selected.
            SortedList<long, FrameData> work;
            SortedList<long, FrameData> ret = new SortedList<long, FrameData>();
            foreach (SequenceControl track in Tracks)
            {
                work = track.GetRenderFrames(leftframe, rightframe);
                foreach (long index in work.Keys)
                {
                    int keyframe = (int)index;
                    if (!ret.ContainsKey(keyframe))
                    {
                        ret.Add(keyframe, work[keyframe]);
                    }
                    else if (work[keyframe].Selected)
                    {
                        ret[keyframe] = work[keyframe];
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 各パートの背景描画
        /// </summary>
        /// <param name="e">グラフィックス</param>
        /// <param name="posY">現在のY座標</param>
        /// <param name="leftframe">左端のフレーム位置</param>
        /// <param name="rightframe">右端のフレーム位置</param>
        /// <returns>パネルの描画に使った縦幅</returns>
        internal override int OnPaint(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            // Records this row's top for the mouse, range-selection and visibility tests that run
            // later.
            PositionY = posY + 1;

            // Fills only the track area right of the splitter, and only for the header row's
            // height.
            e.Graphics.FillRectangle(new SolidBrush(BackColor), SplitterDistance, posY, Width - SplitterDistance, KeyFrameSize.Height - 1);
            // When expanded, the children paint one after another below the header, each returning
            // the height it used, and the folder reports its whole Height.
            if (expanded)
            {
                posY += (int)KeyFrameSize.Height;
                Tracks.ForEach(ctrl =>
                {
                    posY += ctrl.OnPaint(e, posY, leftframe, rightframe);
                });

                return Height;
            }
            // Parent.Location.Y goes negative as the panel scrolls. The row is drawn only when its
            // bottom is below the visible top and its top is above the visible bottom. Example:
            // Location.Y of -200 and a viewport height of 300 draw rows that overlap y 200..500.
            if (-Parent.Location.Y < PositionY + KeyFrameSize.Height)
            {
                if (PositionY <= Parent.Parent.Height - Parent.Location.Y)
                {
                    // Separator under the collapsed row.
                    e.Graphics.DrawLine(Pens.Black, SplitterDistance, PositionY + KeyFrameSize.Height - 1.0f, Width, PositionY + KeyFrameSize.Height - 1.0f);
                }
            }
            // A collapsed folder takes up only the header row's height.
            return (int)KeyFrameSize.Height;
        }

        /// <summary>
        /// 各パートのキーフレーム描画
        /// </summary>
        /// <param name="e">グラフィックス</param>
        /// <param name="posY">現在のY座標</param>
        /// <param name="leftframe">左端のフレーム位置</param>
        /// <param name="rightframe">右端のフレーム位置</param>
        /// <returns>パネルの描画に使った縦幅</returns>
        internal override int OnPaintKeyFrame(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            if (expanded)
            {
                posY += (int)KeyFrameSize.Height;
                Tracks.ForEach(ctrl =>
                {
                    posY += ctrl.OnPaintKeyFrame(e, posY, leftframe, rightframe);
                });

                return Height;
            }

            if (-Parent.Location.Y < PositionY + KeyFrameSize.Height)
            {
                if (PositionY <= Parent.Parent.Height - Parent.Location.Y)
                {
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    // Collapsed: every child's keyframes are drawn merged on this one row, with
                    // selection taken from GetRenderFrames.
                    SortedList<long, FrameData> work = GetRenderFrames(leftframe, rightframe);
                    foreach (long frame in work.Keys)
                    {
                        // Moves the origin to the frame's marker. Horizontally that is
                        // (FrameNumber + 1) key widths, shifted left by the scroll Position and
                        // right by the title column; vertically it is the middle of the row.
                        // keyframePath is then drawn around that origin.
                        e.Graphics.TranslateTransform((work[frame].FrameNumber + 1) * KeyFrameSize.Width - Position + SplitterDistance, posY + KeyFrameSize.Height / 2 - 1);
                        if (work[frame].Selected)
                        {
                            e.Graphics.FillPath(selectedKeyframeFolderBrush, keyframePath);
                        }
                        else
                        {
                            e.Graphics.FillPath(keyframeFolderBrush, keyframePath);
                        }
                        e.Graphics.DrawPath(keyframePen, keyframePath);
                        // Resets the transform so that the next frame's translation starts from
                        // the panel origin and does not add to this one.
                        e.Graphics.ResetTransform();
                    }
                }
            }
            return (int)KeyFrameSize.Height;
        }

        /// <summary>
        /// Draws the header into an offscreen bitmap as wide as the title column and as tall as the
        /// folder, then copies it onto the panel. The visibility test uses the full Height here, so
        /// an expanded folder whose header is scrolled away still reaches the child titles below.
        /// </summary>
        public override int PaintTitle(PaintEventArgs e, int posY)
        {
            if (-Parent.Location.Y < PositionY + Height)
            {
                if (PositionY <= Parent.Parent.Height - Parent.Location.Y)
                {
                    // Bitmap needs a positive width, so a title column of zero or less skips
                    // drawing and reports the full Height.
                    if (SplitterDistance <= 0)
                    {
                        return Height;
                    }

                    Bitmap bitmap = new Bitmap(SplitterDistance, Height);
                    Graphics graphics = Graphics.FromImage(bitmap);
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.FillRectangle(new SolidBrush(TitleBackColor), -1, -1, SplitterDistance + 1, Height + 1);
                    // The text starts past the expand box, indented 8 pixels per Paragraph level.
                    graphics.DrawString(Text, font, textBrush, new PointF(KeyFrameSize.Height - 3 + Paragraph * 8, 0.0f));
                    // The expand box is a white square outlined by four short lines.
                    graphics.FillRectangle(Brushes.WhiteSmoke, Paragraph * 8 + 3, 3, Paragraph * 8 + KeyFrameSize.Height - 8, KeyFrameSize.Height - 8);
                    graphics.DrawLine(blackPen, Paragraph * 8 + 3, 2, Paragraph * 8 + KeyFrameSize.Height - 5, 2);
                    graphics.DrawLine(blackPen, Paragraph * 8 + KeyFrameSize.Height - 4, 3, Paragraph * 8 + KeyFrameSize.Height - 4, KeyFrameSize.Height - 5);
                    graphics.DrawLine(blackPen, Paragraph * 8 + 3, KeyFrameSize.Height - 4, Paragraph * 8 + KeyFrameSize.Height - 5, KeyFrameSize.Height - 4);
                    graphics.DrawLine(blackPen, Paragraph * 8 + 2, 3, Paragraph * 8 + 2, KeyFrameSize.Height - 5);
                    // The horizontal stroke alone reads as a minus sign while expanded.
                    graphics.DrawLine(Pens.Black, Paragraph * 8 + 4, KeyFrameSize.Height / 2 - 1, Paragraph * 8 + KeyFrameSize.Height - 6, KeyFrameSize.Height / 2 - 1);
                    if (!expanded)
                    {
                        // Collapsed adds the vertical stroke, making a plus sign.
                        graphics.DrawLine(Pens.Black, Paragraph * 8 + KeyFrameSize.Height / 2 - 1, 4, Paragraph * 8 + KeyFrameSize.Height / 2 - 1, KeyFrameSize.Height - 6);
                    }
                    // draw border
                    graphics.DrawLine(Pens.DimGray, 0, 0, 0, Height - 1);
                    graphics.DrawLine(Pens.DimGray, SplitterDistance - 1, 0, SplitterDistance - 1, Height - 1);
                    // The bitmap's Graphics is released before the bitmap is drawn and disposed.
                    graphics.Dispose();
                    e.Graphics.DrawImage(bitmap, 0, posY);
                    // Separator under the header row, drawn straight on the panel.
                    e.Graphics.DrawLine(Pens.DimGray, 0, posY + KeyFrameSize.Height - 1, SplitterDistance - 1, posY + KeyFrameSize.Height - 1);

                    bitmap.Dispose();
                }
            }
            // Expanded: children paint their titles in order below the header.
            if (expanded)
            {
                posY += (int)KeyFrameSize.Height;
                Tracks.ForEach(ctrl =>
                {
                    posY += ctrl.PaintTitle(e, posY);
                });

                return Height;
            }

            // Collapsed children are not painted, but each child's PositionY still advances as if
            // it were stacked below the header. The range selection of a collapsed folder relies
            // on those positions.
            posY += (int)KeyFrameSize.Height;
            Tracks.ForEach(ctrl =>
            {
                ctrl.PositionY = posY + 1;
                posY += ctrl.Height;
            });

            return (int)KeyFrameSize.Height;
        }

        /// <summary>
        /// Title reselection only reaches children while they are visible.
        /// </summary>
        public override void ReSelectTitle(MouseEventArgs e)
        {
            if (Expanded)
            {
                foreach (SequenceControl ctrl in Tracks)
                {
                    ctrl.ReSelectTitle(e);
                }
            }
        }

        /// <summary>
        /// Header clicks either toggle the box or select all child titles, and clicks below the
        /// header go to the children. A click outside the folder deselects the children's titles.
        /// </summary>
        public override MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            if (Contains(e.Location))
            {
                if (e.Y < KeyFrameSize.Height + PositionY)
                {
                    // Hit test for the expand box. Example: Paragraph 1 gives x strictly between 9
                    // and 5 + KeyFrameSize.Height. The new state is pushed to every child as well
                    // as stored here.
                    if (e.X > Paragraph * 8 + 1 && e.X < Paragraph * 8 + KeyFrameSize.Height - 3)
                    {
                        Expanded = !Expanded;
                        for (int i = 0; i < Tracks.Count; i++)
                        {
                            Tracks[i].UpdateExpand(Expanded);
                        }

                        return new MouseDownInfo(SequenceMouseDownType.Expand, true, true);
                    }
                    // Clicks between the box and the splitter select every child's title.
                    if (e.X > Paragraph * 8 + KeyFrameSize.Height - 3 && e.X < SplitterDistance)
                    {
                        SelectTitle(true, modifiedkey);
                    }
                    return new MouseDownInfo(SequenceMouseDownType.Title, true, true);
                }
                else
                {
                    MouseDownInfo ret = new MouseDownInfo(SequenceMouseDownType.Title, false, false);
                    MouseDownInfo work;
                    // Children are asked from last to first, and their success and selected flags
                    // are ORed.
                    for (int i = Tracks.Count - 1; i >= 0; i--)
                    {
                        work = Tracks[i].OnMouseDown(e, modifiedkey);
                        ret.success |= work.success;
                        ret.selected |= work.selected;
                    }
                    return ret;
                }
            }
            SelectTitle(false, modifiedkey);
            return new MouseDownInfo(SequenceMouseDownType.Title, false, false);
        }

        public override MouseDownInfo OnSequenceMouseDown(MouseEventArgs e, bool modifiedkey, bool forceselect)
        {
            // A click strictly inside the header band is re-aimed at each child's vertical centre
            // with forceselect set. That way one click on the merged row reaches the keyframe at
            // that X in every child.
            if (e.Y < KeyFrameSize.Height + PositionY && e.Y > PositionY)
            {
                MouseDownInfo ret = new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
                MouseEventArgs work;
                foreach (SequenceControl ctrl in Tracks)
                {
                    // Only Y is replaced; button, click count, X and wheel delta are kept.
                    work = new MouseEventArgs(e.Button, e.Clicks, e.X, ctrl.PositionY + ctrl.Height / 2, e.Delta);
                    MouseDownInfo result = ctrl.OnSequenceMouseDown(work, modifiedkey, true);
                    ret.selected |= result.selected;
                    ret.success |= result.success;
                }
                return ret;
            }
            // Collapsed children occupy no visible area, so they receive a point far off the panel
            // and the click cannot land on their stored positions.
            if (!Expanded)
            {
                e = new MouseEventArgs(e.Button, e.Clicks, -100, -100, e.Delta);
            }

            MouseDownInfo ret2 = new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
            foreach (SequenceControl ctrl in Tracks)
            {
                MouseDownInfo result = ctrl.OnSequenceMouseDown(e, modifiedkey, false);
                ret2.selected |= result.selected;
                ret2.success |= result.success;
            }
            return ret2;
        }

        /// <summary>
        /// Double Click
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Double clicks only reach children while they are shown, and only the child
            // containing the point.
            if (Expanded)
            {
                foreach (SequenceControl ctrl in Tracks)
                {
                    if (ctrl.Contains(e.Location))
                    {
                        ctrl.OnMouseDoubleClick(e);
                    }
                }
            }
        }

        /// <summary>
        /// Double Click
        /// </summary>
        /// <param name="e"></param>
        public override void OnTitleMouseDoubleClick(MouseEventArgs e)
        {
            if (Expanded)
            {
                foreach (SequenceControl ctrl in Tracks)
                {
                    if (ctrl.Contains(e.Location))
                    {
                        ctrl.OnTitleMouseDoubleClick(e);
                    }
                }
            }
        }

        public override void OnMouseMiddleDown(MouseEventArgs e)
        {
            // Middle-button presses go only to the visible child under the cursor.
            if (Expanded)
            {
                foreach (SequenceControl ctrl in Tracks)
                {
                    if (ctrl.Contains(new Point(e.X, e.Y)))
                    {
                        ctrl.OnMouseMiddleDown(e);
                    }
                }
            }
        }
        public override void OnMouseMiddleMove(MouseEventArgs e, Vector2 move)
        {
            // Middle-button moves go to all children while expanded, without a hit test, so the
            // children decide for themselves whether the move applies.
            if (Expanded)
            {
                foreach (SequenceControl ctrl in Tracks)
                {
                    ctrl.OnMouseMiddleMove(e, move);
                }
            }
        }

        public override void StartDragMove()
        {
            // Forwarded even while collapsed, so keys selected on the merged row get ready to move
            // together.
            foreach (SequenceControl track in Tracks)
            {
                track.StartDragMove();
            }
        }

        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            // True if any child moved something.
            bool ret = false;
            foreach(SequenceControl track in Tracks)
            {
                ret |= track.MoveSelectedKeyFrames(x, y);
            }
            return ret;
        }

        public override bool SelectRange(RectangleL rect)
        {
            bool ret = false;
            // Expanded: each child tests the rectangle against its own row.
            if (Expanded)
            {
                foreach (SequenceControl ctrl in Tracks)
                {
                    ret |= ctrl.SelectRange(rect);
                }
                return ret;
            }
            else
            {
                // Collapsed: the rectangle must cross the header row's vertical centre.
                if (rect.Y < PositionY + KeyFrameSize.Height / 2.0f && rect.Y + rect.Height > PositionY + KeyFrameSize.Height / 2.0f)
                {
                    // The rectangle is stretched down to the folder's bottom so it covers the
                    // children's stacked positions. Example: PositionY 100, Height 80 and rect.Y
                    // 95 give height 85, ending at 180 = PositionY + Height.
                    RectangleL work = new RectangleL(rect.X, rect.Y, rect.Width, Height - (rect.Y - PositionY));
                    foreach (SequenceControl ctrl in Tracks)
                    {
                        ret |= ctrl.SelectRange(work);
                    }
                }
            }
            return ret;
        }
        public override void ClearSelections(bool eventflag)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.ClearSelections(eventflag);
            }
        }
        public override void ClearSelections(Point location, bool selectedkeyframe, bool forceselect)
        {
            // Same re-aiming as OnSequenceMouseDown. A point on the header row clears or keeps
            // selections at each child's centre with forceselect set.
            if (location.Y < KeyFrameSize.Height + PositionY && location.Y > PositionY)
            {
                Point work;
                foreach (SequenceControl ctrl in Tracks)
                {
                    work = new Point(location.X, ctrl.PositionY + ctrl.Height / 2);
                    ctrl.ClearSelections(work, selectedkeyframe, true);
                }
            }
            else
            {
                if (Expanded)
                {
                    foreach (SequenceControl ctrl in Tracks)
                    {
                        ctrl.ClearSelections(location, selectedkeyframe, false);
                    }
                }
                else
                {
                    foreach (SequenceControl ctrl in Tracks)
                    {
                        // Collapsed children receive an off-panel point, so nothing of theirs is
                        // hit.
                        ctrl.ClearSelections(new Point(-1, -1), selectedkeyframe, false);
                    }
                }
            }
        }

        /// <summary>
        /// Every child is updated, and the folder takes the selected colours when any child reports
        /// a selection.
        /// </summary>
        public override bool UpdateSelectionColor()
        {
            bool ret = false;
            foreach (SequenceControl ctrl in Tracks)
            {
                ret |= ctrl.UpdateSelectionColor();
            }
            if (ret)
            {
                TitleBackColor = selectedFolderTitleColor;
                BackColor = selectedFolderTrackColor;
            }
            else
            {
                TitleBackColor = NormalTitleColor;
                BackColor = NormalTrackColor;
            }
            return ret;
        }
        /// <summary>
        /// All children are asked, so their own state updates, but a result is returned only while
        /// expanded. The last child with a non-negative result wins, and -1 means none.
        /// </summary>
        public override int SelectBoneTrack(FrameItemType type, int boneindex, int stageid)
        {
            int work;
            int selected = -1;
            foreach (SequenceControl ctrl in Tracks)
            {
                work = ctrl.SelectBoneTrack(type, boneindex, stageid);
                if (work >= 0 && Expanded)
                {
                    selected = work;
                }
            }

            return selected;
        }
        public override List<SequenceControl> GetSelectedTracks()
        {
            List<SequenceControl> work;
            List<SequenceControl> ret = new List<SequenceControl>();
            foreach(SequenceControl ctrl in Tracks)
            {
                work = ctrl.GetSelectedTracks();
                // A child may return null, and that child is skipped.
                if (work != null) ret.AddRange(work);
            }
            return ret;
        }

        public override void UpdataSelectedList()
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.UpdataSelectedList();
            }
        }
        /// <summary>
        /// Merges each child's copy data, a nesting of id, item type, name and stage down to frame
        /// lists. count sums the children's counts, and null is returned when it stays 0.
        /// positiondif is taken from the last child that returned data.
        /// </summary>
        public override CopiedData GetSelectedKeyFrames(bool force)
        {
            Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> work;
            Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> ret = new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();
            CopiedData data;
            Vector3 positiondif = Vector3.Zero;
            int count = 0;
            foreach (SequenceControl ctrl in Tracks)
            {
                data = ctrl.GetSelectedKeyFrames(force);
                if (data != null)
                {
                    work = data.data;
                    positiondif = data.Position;
                    count += data.Count;
                    foreach (int id in work.Keys)
                    {
                        // At each level the first child's entry is kept. A new type or name is
                        // added whole, and for an existing name only stages not already present
                        // are added.
                        if (ret.ContainsKey(id))
                        {
                            foreach (FrameItemType type in work[id].Keys)
                            {
                                if (ret[id].ContainsKey(type))
                                {
                                    foreach (string name in work[id][type].Keys)
                                    {
                                        if (!ret[id][type].ContainsKey(name))
                                        {
                                            ret[id][type].Add(name, work[id][type][name]);
                                        }
                                        else
                                        {
                                            foreach (int stage in work[id][type][name].Keys)
                                            {
                                                if (!ret[id][type][name].ContainsKey(stage))
                                                {
                                                    ret[id][type][name].Add(stage, work[id][type][name][stage]);
                                                }
                                            }
                                        }
                                    }
                                    continue;
                                }
                                ret[id].Add(type, work[id][type]);
                                continue;
                            }
                            continue;
                        }
                        ret.Add(id, work[id]);
                    }
                }
            }
            
            return count > 0 ? new CopiedData(ret, positiondif, count) : null;
        }

        public override void SetSelectedKeyFrames(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
            // Each child applies the selection that concerns it.
            foreach(SequenceControl ctrl in Tracks)
            {
                ctrl.SetSelectedKeyFrames(selected);
            }
        }

        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.SetSelectedKeyFrame(modelid, boneid, stageid, index);
            }
        }
        public override void SelectTitle(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
            foreach(SequenceControl ctrl in Tracks)
            {
                ctrl.SelectTitle(selected);
            }
        }
        public override void SelectTitle(int modelid, int boneid, int stageid)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.SelectTitle(modelid, boneid, stageid);
            }
        }

        /// <summary>
        /// Walks in reverse, so it returns the track shown below ctrl, or ctrl itself at the end.
        /// Nested folders are searched with SelectNextTitle.
        /// </summary>
        public SequenceControl SelectNextTitle(SequenceControl ctrl)
        {
            SequenceControl prev = null;

            // Walking backwards, prev holds the entry that comes after index i. Example: [A, B, C]
            // with ctrl B returns C, and ctrl C returns C itself. A nested folder is searched at
            // its own place, and null means ctrl is in neither this folder nor any nested one.
            for (int i = Tracks.Count - 1; i >= 0; i--)
            {
                if (Tracks[i] is SequenceFolder)
                {
                    SequenceControl temp = (Tracks[i] as SequenceFolder).SelectNextTitle(ctrl);
                    if(temp != null)
                    {
                        return temp;
                    }
                }
                else if(Tracks[i] == ctrl)
                {
                    if (prev == null)
                    {
                        return ctrl;
                    }
                    return prev;
                }
                prev = Tracks[i];
            }
            return null;
        }

        public SequenceControl SelectPrevTitle(SequenceControl ctrl)
        {
            SequenceControl prev = null;

            // Mirror of SelectNextTitle walking forwards. Example: [A, B, C] with ctrl B returns
            // A, and ctrl A returns A. Null means not found.
            for (int i = 0; i < Tracks.Count; i++)
            {
                if (Tracks[i] is SequenceFolder)
                {
                    SequenceControl temp = (Tracks[i] as SequenceFolder).SelectPrevTitle(ctrl);
                    if (temp != null)
                    {
                        return temp;
                    }
                }
                else if (Tracks[i] == ctrl)
                {
                    if(prev == null)
                    {
                        return ctrl;
                    }
                    return prev;
                }
                prev = Tracks[i];
            }
            return null;
        }


        public override SequenceControl SelectBottomTrack(bool expand)
        {
            if (Tracks.Count > 0)
            {
                // Only the folder's own flag is set here; the children are not notified.
                if (expand && !Expanded)
                {
                    Expanded = true;
                }
                // Selects the last child's title without modifier-key behaviour, and returns that
                // child. An empty folder returns null.
                Tracks[Tracks.Count - 1].SelectTitle(true, false);
                return Tracks[Tracks.Count - 1];
            }
            return null;
        }

        public override SequenceControl SelectTopTrack(bool expand)
        {
            if (Tracks.Count > 0)
            {
                if (expand && !Expanded)
                {
                    Expanded = true;
                }
                // Same as SelectBottomTrack but for the first child.
                Tracks[0].SelectTitle(true, false);
                return Tracks[0];
            }
            return null;
        }

        public override void SelectAllKeyFrames()
        {
            // Forwarded regardless of the expanded state, so hidden children's keys are included.
            foreach(SequenceControl ctrl in Tracks)
            {
                ctrl.SelectAllKeyFrames();
            }
        }

        public override void UpdateSelectedTitles(ModelObject model)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.UpdateSelectedTitles(model);
            }
        }

        public override void SelectFrameRange(long start, long end, bool all)
        {
            foreach(SequenceControl ctrl in Tracks)
            {
                ctrl.SelectFrameRange(start, end, all);
            }
        }

        public override void RemoveSelectedKeyFrames()
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.RemoveSelectedKeyFrames();
            }
        }

        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.SetInteropSelectedKeyFrames(fdata);
            }
        }

        public override void MultiplySelectedKeyFramesPosAngle(Vector3 pos, Vector3 angle, float morph)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.MultiplySelectedKeyFramesPosAngle(pos, angle, morph);
            }
        }
        public override void MultiplyTimeline(long start, long end, float rate)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.MultiplyTimeline(start, end, rate);
            }
        }

        public override void UpdateExpand(bool expanded)
        {
            for(int i = 0; i < Tracks.Count; i++)
            {
                // Each child receives this folder's Expanded state, so a nested folder passes its
                // own state on down.
                Tracks[i].UpdateExpand(Expanded);
            }
        }

        public override long GetNextKeyFrameNumber(long current)
        {
            long work;
            long nearest = long.MaxValue;

            foreach (SequenceControl ctrl in Tracks)
            {
                work = ctrl.GetNextKeyFrameNumber(current);
                // Takes the smallest non-negative result among the children. Example: 30, -1 and
                // 12 give 12, and -1 is returned when no child has one.
                if (work >= 0 && work < nearest)
                {
                    nearest = work;
                }
            }
            
            return nearest == long.MaxValue ? -1 : nearest;
        }

        public override long GetBackKeyFrameNumber(long current)
        {
            long work;
            long nearest = 0;

            foreach (SequenceControl ctrl in Tracks)
            {
                work = ctrl.GetBackKeyFrameNumber(current);
                // Takes the largest non-negative result among the children. Example: 5 and 8 give
                // 8. Because nearest starts at 0, 0 comes back when no child reports one.
                if(work >= 0 && work > nearest)
                {
                    nearest = work;
                }
            }

            return nearest;
        }

        /// <summary>
        /// 本トラックまたはサブトラック下に選択されたトラックがあるかどうか & 選択されたサブトラックへの参照
        /// </summary>
        /// <param name="selected">選択されたサブトラック</param>
        /// <returns>サブトラックにおける選択状態の合計値</returns>
        public override int IsSelected(out SequenceControl selected)
        {
            int work = 0;
            int ret = 0;
            selected = null;
            SequenceControl temp;

            // Only children that return a selected control add to the sum, and selected ends up as
            // the last such child's reference.
            foreach (SequenceControl track in Tracks)
            {
                work = track.IsSelected(out temp);
                if (temp != null)
                {
                    ret += work;
                    selected = temp;
                }
            }

            return ret;
        }

        public override void RemoveTrack(BoneSequenceTrack track)
        {
            // Renumbers the stages of the remaining tracks of the same bone as 0,1,2 in list
            // order. Height is reduced by the removed track.
            if (Tracks.Remove(track)) Height -= track.Height;
            int stage = 0;
            for (int i = 0; i < Tracks.Count; i++)
            {
                // Stages are counted across the whole folder by BoneIndex. Example: stages 0, 1
                // and 2 with stage 1 removed leave 0 and 2, which become 0 and 1.
                if (Tracks[i] is BoneSequenceTrack && (Tracks[i] as BoneSequenceTrack).BoneIndex == track.BoneIndex)
                {
                    (Tracks[i] as BoneSequenceTrack).StageID = stage;
                    stage++;
                }
            }
        }
        public override void RemoveTrack(CameraSequenceTrack track)
        {
            if (Tracks.Remove(track)) Height -= track.Height;
            int stage = 0;
            for (int i = 0; i < Tracks.Count; i++)
            {
                // Same renumbering as the bone overload, grouped by CameraObject.
                if (Tracks[i] is CameraSequenceTrack && (Tracks[i] as CameraSequenceTrack).CameraObject == track.CameraObject)
                {
                    (Tracks[i] as CameraSequenceTrack).StageID = stage;
                    stage++;
                }
            }

        }
        public override void RemoveBoneTrack(int boneindex, int stageid)
        {
            // Scans backwards, so RemoveAt does not shift any index still to be visited.
            for (int i = Tracks.Count - 1; i >= 0; i--)
            {
                if (Tracks[i] is BoneSequenceTrack && (Tracks[i] as BoneSequenceTrack).BoneIndex == boneindex && (Tracks[i] as BoneSequenceTrack).StageID == stageid)
                {
                    Height -= Tracks[i].Height;
                    Tracks.RemoveAt(i);

                    // stageidを修正
                    int j;
                    int stage;
                    // Only the tracks directly after the removed one are shifted, while they are
                    // the same bone with the expected next stage. Example: [A0, A1, A2, A3] with
                    // stage 1 removed turns A2 into 1 and A3 into 2, stopping at the first gap or
                    // another bone.
                    for (j = i, stage = stageid + 1; j < Tracks.Count; j++, stage++)
                    {
                        if (!(Tracks[j] is BoneSequenceTrack) || (Tracks[j] as BoneSequenceTrack).BoneIndex != boneindex || (Tracks[j] as BoneSequenceTrack).StageID != stage)
                        {
                            break;
                        }
                        (Tracks[j] as BoneSequenceTrack).StageID--;
                    }
                }
            }
        }

        public override void RenameBoneTrack(int boneindex, int stageid, string name)
        {
            for (int i = Tracks.Count - 1; i >= 0; i--)
            {
                // Every match is renamed, not only the first.
                if (Tracks[i] is BoneSequenceTrack && (Tracks[i] as BoneSequenceTrack).BoneIndex == boneindex && (Tracks[i] as BoneSequenceTrack).StageID == stageid)
                {
                    Tracks[i].StageName = name;
                }
            }
        }

        public override void RenameCameraTrack(int stageid, string name)
        {
            for (int i = Tracks.Count - 1; i >= 0; i--)
            {
                // Matches on StageID alone, so camera tracks of any camera with that stage are
                // renamed.
                if (Tracks[i] is CameraSequenceTrack && (Tracks[i] as CameraSequenceTrack).StageID == stageid)
                {
                    Tracks[i].StageName = name;
                }
            }
        }

        public override void SelectTitle(bool select, bool modifiedkey)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.SelectTitle(select, modifiedkey);
            }
        }

        public override void SelectPhysicsBoneTitle(bool select, bool modifiedkey)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.SelectPhysicsBoneTitle(select, modifiedkey);
            }
        }

        public override void ClearSelectTitle(Point point)
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.ClearSelectTitle(point);
            }
        }

        public override void ClearSelectItems()
        {
            foreach (SequenceControl ctrl in Tracks)
            {
                ctrl.ClearSelectItems();
            }
        }

        public override bool Contains(Point location)
        {
            // Collapsed: only the header band counts, with both edges included, so clicks on the
            // hidden children's area miss the folder.
            if (expanded)
                return base.Contains(location);
            else
                return location.Y >= PositionY && location.Y <= PositionY + KeyFrameSize.Height;
        }

        public override int SplitterDistance
        {
            get
            {
                return base.SplitterDistance;
            }
            set
            {
                // The title column width is pushed to every child so their columns stay aligned.
                base.SplitterDistance = value;
                foreach (SequenceControl ctrl in Tracks)
                {
                    ctrl.SplitterDistance = value;
                }
            }
        }

        public override long Position
        {
            get { return base.Position; }
            set
            {
                // The horizontal scroll is shared with every child, including hidden ones.
                base.Position = value;
                foreach (SequenceControl ctrl in Tracks)
                {
                    ctrl.Position = value;
                }
            }
        }

        public override long MarkerPosition
        {
            get
            {
                return base.MarkerPosition;
            }
            set
            {
                // The marker position is copied to every child as well.
                base.MarkerPosition = value;
                foreach (SequenceControl ctrl in Tracks)
                {
                    ctrl.MarkerPosition = value;
                }
            }
        }

        public bool Expanded
        {
            get
            {
                return expanded;
            }
            // Only the flag changes. OnTitleMouseDown calls UpdateExpand on the children itself
            // after toggling it.
            set
            {
                expanded = value;
            }
        }
    }
}
