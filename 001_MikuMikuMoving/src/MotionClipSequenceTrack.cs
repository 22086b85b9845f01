/*
 * Lays out the clips of one motion sequence on stacked lanes inside a single timeline control. It
 * draws the clips and the blend links between them, and turns mouse input into moving, resizing,
 * linking, opening and time-warping clips. trackInfoList holds one header per lane, so TrackCount
 * and the painted height follow its length. motionClipList is re-sorted by lane and then start
 * frame, and several loops stop early on that order. A hover pass in OnMouseMove picks an
 * operation and a target index, OnSequenceMouseDown acts on that choice, drag moves continue it,
 * and OnMouseUp commits a pending link and records undo from the properties snapshotted at press
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// モーションクリップタイムラインのトラック
    /// </summary>
    class MotionClipSequenceTrack : SequenceControl
    {
        /// <summary>
        /// モーションクリップのリスト
        /// </summary>
        public List<MotionClip> motionClipList;

        /// <summary>
        /// モーションブレンドリンクのリスト
        /// </summary>
        public List<MotionBlendLinkItem> motionBlendList;

        /// <summary>
        /// モーションクリップのシーケンス
        /// </summary>
        public MotionSequence sequence;

        /// <summary>
        /// モーションクリップトラック情報のリスト
        /// </summary>
        public List<MotionClipTrackInfo> trackInfoList;

        /// <summary>
        /// Provisional link shown during a blend drag, pointing at another clip or at the cursor.
        /// It is rebuilt on each drag move, drawn last in OnPaintKeyFrame, handed to AddMotionLink
        /// by OnMouseUp, then reset to null.
        /// </summary>
        private MotionBlendLinkItem tempLink = null;

        // トラックが選択されているかどうか
        public bool selected;

        /// <summary>
        /// モーションクリップが選択されたとき発生します。
        /// </summary>
        public event MotionClipItemEventHandler OpenMotionClip;
        /// <summary>
        /// モーションクリップが選択状態になったとき発生します。
        /// </summary>
        public event MotionClipItemEventHandler SelectChanged;
        /// <summary>
        /// モーションブレンドの値が変更されたとき発生します。
        /// </summary>
        public event MotionClipItemEventHandler PropertyChanged;
        /// <summary>
        /// トラックの削除が指示されたとき発生します
        /// </summary>
        public event EventHandler RemoveTrack;
        /// <summary>
        /// ミュートが変更されたとき発生します
        /// </summary>
        public event EventHandler MuteChanged;
        /// <summary>
        /// 操作が行われたときにUndo用の履歴を追加するよう通知します
        /// </summary>
        public event EventHandler PushUndo;

        /// <summary>
        /// トラックの高さ
        /// </summary>
        public const int TrackHeight = 48;

        /// <summary>
        /// プロパティが変更されたクリップのインデックス
        /// </summary>
        public int propertyUpdatedIndex = -1;

        // マウスが乗っているトラックのインデックス
        protected int MouseTargetIndex = -1;

        // 表示中の左端フレーム
        protected long LeftFrame;

        // 表示中の右端フレーム
        protected long RightFrame;
        
        /// <summary>
        /// Builds the pen and brush shared by all instances; PaintMotionBlendLink uses the pen for
        /// pending links and the brush for the overlap band of finished links.
        /// </summary>
        static MotionClipSequenceTrack()
        {
            // A 10-pixel line with an arrow anchor end cap, so a pending link ends in an arrowhead
            // at the cursor.
            LinkPen = new Pen(Color.LightGreen, 10);
            LinkPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            // Alpha 100 out of 255 keeps the clips under the overlap band visible.
            BlendBlush = new SolidBrush(Color.FromArgb(100, Color.DarkSeaGreen));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親SequencePanel</param>
        /// <param name="seq">モーションクリップシーケンス</param>
        /// <param name="name">日本語名</param>
        /// <param name="engname">英語名</param>
        /// <param name="titleBg">タイトルの背景色</param>
        /// <param name="trackBg">タイムラインの背景色</param>
        public MotionClipSequenceTrack(SequencePanel parent, MotionSequence seq, string name, string engname, Color titleBg, Color trackBg)
            :base ( parent, name, engname, titleBg, trackBg )
        {
            // The owning sequence; links added or removed here are registered with it as well.
            sequence = seq;

            motionClipList = new List<MotionClip>();
            motionBlendList = new List<MotionBlendLinkItem>();
            trackInfoList = new List<MotionClipTrackInfo>();

            //メインのシーケンスをトラックのリストに加える
            AddTrack();

            // Starts at one lane's height because the constructor has created exactly one lane;
            // OnPaint resets Height to TrackHeight times the lane count on each paint.
            Height = TrackHeight;
        }

        /// <summary>
        /// モーションクリップにシーケンスを追加します
        /// </summary>
        /// <param name="seq"></param>
        public void AddClip(MotionSequence seq)
        {
            // A sequence that already has a clip in the list is ignored, so adding the same
            // sequence twice yields one clip.
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].Sequence == seq)
                {
                    return;
                }
            }
            MotionClip clip = new MotionClip(Parent,seq);

            // Lane search: the candidate starts at the sequence's own lane, and each clip on the
            // candidate lane whose span overlaps the new clip pushes the candidate one lane
            // further. Because the list is sorted by lane, clips on the next lane come later in
            // the loop and are checked too. Example: a new clip 10–30 asking for lane 0, with lane
            // 0 holding 20–40, moves to candidate 1; lane 1 holds 0–5, which does not overlap, so
            // lane 1 is used. Edges that only touch count as overlapping because both tests are
            // strict.
            RectangleF clideRect1 = clip.GetFrameRectangle();
            int ValidTrackIndex = seq.TrackIndex;
            for (int j = 0; j < motionClipList.Count; j++)
            {
                RectangleF clipRect2 = motionClipList[j].GetFrameRectangle();
                if (motionClipList[j].TrackIndex == ValidTrackIndex)
                {
                    //トラックが同じで範囲が被ってないならこのトラックインデックスで行ける
                    if (clideRect1.Right < clipRect2.Left || clipRect2.Right < clideRect1.Left)
                    {
                    }
                    else
                    {
                        //インデックスを現在チェックしているトラックのものに更新して次のトラックを選択
                        ValidTrackIndex = motionClipList[j].TrackIndex + 1;
                    }
                }
            }

            //現在追加できるトラックがない場合
            if (ValidTrackIndex >= TrackCount)
            {
                // 新しく作って加える
                AddTrack();
                // When the search ran past the last lane, one lane is appended and the clip goes
                // on it, at the new last index.
                clip.TrackIndex = TrackCount - 1;
            }
            else
            {
                //加えれるトラックがあったので加える
                clip.TrackIndex = ValidTrackIndex;
            }

            //リストに加える
            motionClipList.Add(clip);
            // Forwards the clip's own selection changes as this control's SelectChanged event.
            clip.SelectedChanged += OnSelectChanged;

            // Restores lane-then-start order before anything else walks the list.
            Sort();

            // Listeners get PropertyChanged for the newly added clip.
            OnPropertyChanged(clip);
            
            Refresh();
        }

        /// <summary>
        /// トラックを1トラック分増やす
        /// </summary>
        public void AddTrack()
        {
            // A new lane takes the next index, and its buttons are placed one pixel below the top
            // of its band; the third lane, for example, gets index 2 at y = 2 * 48 + 1 = 97.
            MotionClipTrackInfo info = new MotionClipTrackInfo(Parent, TrackCount, TrackCount * TrackHeight + 1);
            // The header reports mute toggles and remove clicks with its lane index, which the two
            // handlers below receive as tidx.
            info.MuteStateChanged += info_MuteStateChanged;

            info.RemoveClick += info_RemoveClick;

            trackInfoList.Add(info);
        }

        /// <summary>
        /// Removes lane tidx with its clips, asking for confirmation when the lane is not empty.
        /// Lane indices above it then drop by one, and the control takes itself off the parent
        /// panel once no lane is left.
        /// </summary>
        void info_RemoveClick(int tidx)
        {

            // The clips are collected first so that removing them does not disturb a loop over
            // motionClipList.
            List<MotionClip> mclist = new List<MotionClip>();
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].TrackIndex == tidx)
                {
                    mclist.Add(motionClipList[i]);
                }
            }

            if (mclist.Count > 0)
            {
                // Cancelling leaves the lane and its clips untouched.
                if (MessageBox.Show(Properties.Resources.RemoveMotionClipTrackMessage, Properties.Resources.WarningTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                {
                    return;
                }
            }

            // Each clip is removed from the display list, together with its links, and its
            // sequence is then removed from the owning sequence's clip list.
            for (int i = mclist.Count - 1; i >= 0; i--)
            {
                RemoveMotionClip(mclist[i].Sequence);
                sequence.motionClips.Remove(mclist[i].Sequence);
            }

            //トラックを削除
            trackInfoList[tidx].Dispose(Parent);
            // The header's controls are disposed on the parent before the header is dropped from
            // the list.
            trackInfoList.RemoveAt(tidx);

            // 残ったトラックそれぞれのインデックスと位置を更新
            for (int i = 0; i < trackInfoList.Count; i++)
            {
                // Renumbers the remaining headers so each index equals its position again, and
                // moves their buttons to the matching band; the old lane 3, for example, becomes
                // lane 2 at y = 97.
                trackInfoList[i].Index = i;
                trackInfoList[i].UpdateButtonPositions(i * TrackHeight + 1);
            }

            // 削除したトラック以下のTrackIndexを更新
            for (int i = 0; i < motionClipList.Count; i++)
            {
                // Clips on later lanes move up one index so they keep pointing at the same header;
                // clips on the removed lane were already taken out above.
                if (motionClipList[i].TrackIndex > tidx)
                {
                    motionClipList[i].TrackIndex--;
                }
            }

            //トラックが消えた
            if (TrackCount == 0)
            {
                // With no lanes left, the parent drops its reference to this control and removes
                // it from its tracks.
                Parent.MotionClipTrack = null;
                Parent.RemoveTrack(this);
            }
            Parent.Refresh();
        }

        /// <summary>
        /// モーションクリップのプロパティを更新したときに呼ばれます
        /// </summary>
        /// <param name="seq"></param>
        public void ClipPropertyUpdated(MotionSequence seq)
        {
            // Runs after a clip's properties change. It recomputes that clip's frame span for the
            // current visible range and control width, pushes each other clip on the same lane
            // that now overlaps it to the nearest free lane, and re-sorts. Only the first clip
            // found for the sequence is handled.
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].Sequence == seq)
                {
                    float mpix;
                    int lofs;
                    // LeftFrame and RightFrame are the visible range cached by the last
                    // OnPaintKeyFrame; the two out values are not used here.
                    motionClipList[i].UpdateFrame(LeftFrame, RightFrame, Width, out mpix, out lofs);

                    for (int j = 0; j < motionClipList.Count; j++)
                    {
                        // Overlap uses strict comparisons, so clips that share an edge frame count
                        // as colliding.
                        if (j != i && motionClipList[i].TrackIndex == motionClipList[j].TrackIndex &&
                            !(motionClipList[i].RightFrame < motionClipList[j].LeftFrame || motionClipList[j].RightFrame < motionClipList[i].LeftFrame))
                        {
                            // かぶっていたら適切な位置に移動する
                            MoveNearTrack(j);
                        }
                    }

                    break;
                }
            }
            Sort();         
        }
        
        // かぶっているトラックの近い位置に移動する
        private void MoveNearTrack(int idx)
        {
            // まずかぶっているか見る
            bool[] CanMove = new bool[TrackCount];
            // 戻り値
            int newtrack;

            // 全て空きとしておく
            for (int i = 0; i < TrackCount; i++)
            {
                // Every lane starts as free. The next loop marks as taken each lane holding a clip
                // whose span overlaps the clip at idx, which includes that clip's own lane, since
                // it overlaps itself.
                CanMove[i] = true;
            }

            // 実際に循環して確認する
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (!(motionClipList[idx].RightFrame < motionClipList[i].LeftFrame || motionClipList[i].RightFrame < motionClipList[idx].LeftFrame))
                {
                    // かぶっていたら空きをfalseに
                    CanMove[motionClipList[i].TrackIndex] = false;
                }
            }

            // 近い場所を探す
            newtrack = TrackCount;
            // Picks the free lane closest to the clip's current lane, starting from TrackCount, a
            // lane index that does not exist yet. Strict less-than keeps the lower lane on a tie:
            // with the clip on lane 2 and lanes 1 and 3 free, lane 1 wins.
            for (int i = 0; i < TrackCount; i++)
            {
                if (CanMove[i] && Math.Abs(motionClipList[idx].TrackIndex - i) < Math.Abs(motionClipList[idx].TrackIndex - newtrack))
                {
                    // 新しいトラックの方が近い場合更新
                    newtrack = i;
                }
            }

            // No free lane was found, so a lane is appended; its index equals the old TrackCount,
            // which newtrack already holds.
            if (newtrack >= TrackCount)
            {
                AddTrack();
            }

            motionClipList[idx].TrackIndex = newtrack;
        }

        /// <summary>
        /// トラックのミュート状態が変更された
        /// </summary>
        /// <param name="tidx"></param>
        void info_MuteStateChanged(int tidx)
        {
            // An index outside the current lanes skips the clip update, but MuteChanged is still
            // raised.
            if (tidx >= 0 && tidx < TrackCount)
            {
                // The loop stops at the first clip past lane tidx, which works only while the list
                // is sorted by lane.
                for (int i = 0; i < motionClipList.Count && motionClipList[i].TrackIndex <= tidx; i++)
                {
                    if (motionClipList[i].TrackIndex == tidx)
                    {
                        // The header's Mute flag is stored as the opposite of the sequence's Mute:
                        // UpdateProperty sets it true when some clip on the lane is not muted.
                        motionClipList[i].Sequence.Mute = !trackInfoList[tidx].Mute;
                    }
                }
            }
            OnMuteChanged();
        }

        /// <summary>
        /// モーションクリップのリストをトラックインデックス、左寄せフレーム番号の順に並び替えます
        /// </summary>
        public void Sort()
        {
            // Orders by lane index and then by start frame. CanMove, UpdateClipLocation,
            // info_MuteStateChanged and the hover hit test stop once they pass the lane they look
            // at, so they need this order.
            motionClipList.Sort((x, y) =>
            {
                if (x.TrackIndex != y.TrackIndex)
                    return x.TrackIndex - y.TrackIndex;
                else
                    return x.Sequence.StartClipFrame.CompareTo(y.Sequence.StartClipFrame);
            });
        }

        /// <summary>
        /// 引数で指定したインデックスの左寄せフレームに基づきモーションクリップのリストを適切箇所に挿入します
        /// </summary>
        /// <param name="idx"></param>
        public void Sort(int idx)
        {
            // Takes the clip out and reinserts it in front of the first clip on its lane that
            // starts earlier, or at the end when there is none.
            MotionClip mc = motionClipList[idx];
            // Taking the clip out before the search keeps it from matching itself; entries after
            // idx shift down by one.
            motionClipList.RemoveAt(idx);

            bool inserted = false;
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].TrackIndex == mc.TrackIndex && motionClipList[i].LeftFrame < mc.LeftFrame)
                {
                    motionClipList.Insert(i, mc);
                    inserted = true;
                    break;
                }
            }
            if (!inserted)
            {
                motionClipList.Add(mc);
            }
        }

        /// <summary>
        /// 移動終了時にクリップの位置を更新します
        /// </summary>
        /// <param name="mainclip"></param>
        public void UpdateClipLocation(MotionClip mainclip)
        {
            // Resolves collisions after a clip is dropped. Each other clip on its lane that
            // overlaps its frame rectangle moves up one lane if that lane is free there, or else
            // down one lane, and is then resolved in turn by a recursive call, so a chain of clips
            // can shift downward. Example: dropping onto lane 1 over clip X sends X to lane 0 when
            // lane 0 is free over X's span, and to lane 2 otherwise.
            RectangleF mainrect = mainclip.GetFrameRectangle();

            //インデックスがオーバーしてたらトラック足してやり直す
            if (mainclip.TrackIndex >= TrackCount)
            {
                // A lane index past the end first gets one new lane, and that call returns without
                // checking collisions.
                AddTrack();
                return;
            }

            // Stops once past mainclip's lane, relying on the sorted order.
            for (int i = 0; i < motionClipList.Count && motionClipList[i].TrackIndex <= mainclip.TrackIndex; i++)
            {
                if (mainclip.TrackIndex == motionClipList[i].TrackIndex && motionClipList[i] != mainclip)
                {
                    RectangleF secondrect = motionClipList[i].GetFrameRectangle();
                    if (!(mainrect.Right < secondrect.Left || secondrect.Right < mainrect.Left))
                    {
                        //あたってたら上のトラックへ移動を試み、衝突する場合下に行く
                        if (motionClipList[i].TrackIndex > 0 && CanMove(motionClipList[i], motionClipList[i].TrackIndex - 1))
                        {
                            motionClipList[i].TrackIndex--;
                            // Re-sorting after the lane change keeps the list in lane order for
                            // the rest of the loop and for later early-exit loops.
                            Sort();
                        }
                        else
                        {
                            // Moving down can pass the last lane; the recursive call then appends
                            // a lane.
                            motionClipList[i].TrackIndex++;
                            UpdateClipLocation(motionClipList[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// モーションブレンドリンクの表示を更新します
        /// </summary>
        public void UpdateMotionBlendLinks()
        {
            // Recomputes each link's geometry from its clips, as needed after clips are resized or
            // moved.
            for (int i = 0; i < motionBlendList.Count; i++)
            {
                motionBlendList[i].Update();
            }
        }

        /// <summary>
        /// Reports whether clip could sit on lane trackidx. The result is false as soon as another
        /// clip on that lane overlaps it in frames, and true otherwise; the clip itself is skipped,
        /// so it does not block its own lane. Spans 10–20 and 20–30 share frame 20 and count as
        /// overlapping.
        /// </summary>
        protected bool CanMove(MotionClip clip, int trackidx)
        {
            RectangleF buf = clip.GetFrameRectangle();

            // The early exit past trackidx needs the lane-sorted order.
            for (int i = 0; i < motionClipList.Count && motionClipList[i].TrackIndex <= trackidx; i++)
            {
                if (motionClipList[i].TrackIndex == trackidx && clip != motionClipList[i] &&
                    !(clip.RightFrame < motionClipList[i].LeftFrame || motionClipList[i].RightFrame < clip.LeftFrame))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// タイトル部分の描画
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY"></param>
        /// <returns></returns>
        public override int PaintTitle(PaintEventArgs e, int posY)
        {
            // Draws the lane labels and separators of the title column and returns the total lane
            // height for the parent's layout.
            if (Parent != null && Parent.Parent != null )
            {
                // Parent.Location.Y is negative by the scroll offset, so the band from PositionY
                // to PositionY + Height is drawn only when it meets the visible window of the
                // parent's parent.
                if (-Parent.Location.Y < PositionY + Height && PositionY <= Parent.Parent.Height - Parent.Location.Y)
                {
                    // With no lanes, nothing is drawn and zero height is reported.
                    if (TrackCount == 0) return 0;

                    // タイトル部分をまず描画
                    if (SplitterDistance <= 0) return Height;

                    // Drawing goes to an offscreen bitmap the width of the title column, which is
                    // copied to posY afterwards. A width of zero or less was returned above, since
                    // a GDI+ bitmap needs a positive width.
                    Bitmap bmp = new Bitmap(SplitterDistance, Height);
                    Graphics g = Graphics.FromImage(bmp);
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                    // 背景塗りつぶし
                    g.FillRectangle(new SolidBrush(TitleBackColor), 0, 0, SplitterDistance, Height);

                    // トラックの区切り線とトラック名
                    for (int i = 0; i < TrackCount; i++)
                    {
                        // yy is the bottom of lane i; the label sits just above it and the
                        // separator one row higher. Lane 1, for example, gives yy = 96, a
                        // separator at y = 95 and the label at 96 minus the font height minus 4.
                        int yy = TrackHeight * (i + 1);
                        g.DrawString("Track" + i.ToString(), font, textBrush, new PointF(2, yy-font.Height - 4));
                        g.DrawLine(Pens.DimGray, 0, yy-1, SplitterDistance - 1, yy-1);
                    }

                    // Outer left and right borders of the title column.
                    g.DrawLine(Pens.DimGray, 0, 0, 0, Height - 1);
                    g.DrawLine(Pens.DimGray, SplitterDistance - 1, 0, SplitterDistance - 1, Height - 1);
                    g.Dispose();

                    // Shifts the bitmap down to posY, then resets the transform so later drawing
                    // is not offset.
                    e.Graphics.TranslateTransform(0, posY);
                    e.Graphics.DrawImage(bmp, 0, 0);
                    e.Graphics.ResetTransform();
                    bmp.Dispose();
                }
            }
            // Returned even when nothing was drawn, so the parent still reserves the full band.
            return TrackHeight * TrackCount;
        }

        /// <summary>
        /// モーションクリップ、モーションブレンドリンクの描画
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY"></param>
        /// <param name="leftframe"></param>
        /// <param name="rightframe"></param>
        /// <returns></returns>
        internal override int OnPaintKeyFrame(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            // Draws clip bodies, then finished links, then clip text, then the pending link, so
            // text lies over the link bands and the pending arrow lies over everything else.
            if (TrackCount == 0) return 0;

            if (Parent != null && Parent.Parent != null)
            {
                // Same visibility test as PaintTitle, but with the height computed from the lane
                // count.
                if (-Parent.Location.Y < PositionY + TrackHeight * TrackCount && PositionY <= Parent.Parent.Height - Parent.Location.Y)
                {
                    // Caches the visible frame range, which ClipPropertyUpdated passes on when it
                    // recomputes a clip's span.
                    LeftFrame = leftframe;
                    RightFrame = rightframe;
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    // モーションの描画
                    for (int i = 0; i < motionClipList.Count; i++)
                    {
                        PointF ps = GetClipPosition(i);

                        // Each clip paints in its own coordinates, with the origin moved to the
                        // clip position and reset afterwards.
                        e.Graphics.TranslateTransform(ps.X, ps.Y);
                        motionClipList[i].OnPaint(e.Graphics, leftframe, rightframe, Width);
                        e.Graphics.ResetTransform();
                    }
                    e.Graphics.ResetTransform();

                    // ブレンドリンクを表示
                    for (int i = 0; i < motionBlendList.Count; i++)
                    {
                        // Links come after all clip bodies, so a band spanning two lanes lies over
                        // both clips.
                        PaintMotionBlendLink(e.Graphics, motionBlendList[i]);
                    }

                    // テキストはリンクの上に書く
                    for (int i = 0; i < motionClipList.Count; i++)
                    {
                        // A second pass writes clip text on top of the link bands.
                        PointF ps = GetClipPosition(i);

                        e.Graphics.TranslateTransform(ps.X, ps.Y);
                        motionClipList[i].OnPaintText(e.Graphics, Width);
                        e.Graphics.ResetTransform();
                    }
                    e.Graphics.ResetTransform();

                    // 仮リンクを表示
                    if (tempLink != null)
                    {
                        PaintMotionBlendLink(e.Graphics, tempLink);
                    }
                }
            }

            return TrackHeight * TrackCount;
        }

        /// <summary>
        /// モーションブレンドリンクを表示する
        /// </summary>
        protected void PaintMotionBlendLink(Graphics g, MotionBlendLinkItem link)
        {
            // Skips links whose clips have not been painted yet, since their pixel positions are
            // not set up.
            if (!link.ClipA.Painted || (link.ClipB != null && !link.ClipB.Painted)) return;

            // A link without clip B is the pending drag arrow. It runs from the horizontal middle
            // of clip A, at the bottom edge of A's lane, to the cursor point stored in TargetPos.
            if (link.ClipB == null)
            {
                //Bがnullなら線だけ引いて終了
                float lineposy;
                // Clip positions are timeline pixels, so the splitter width and KeyFrameSize.Width
                // are added and the scroll Position is subtracted. Example: Left 100, Right 200,
                // splitter 150, key frame width 10 and Position 50 give 150 + 150 + 10 - 50 = 260.
                lineposy = (float)(link.ClipA.Right - link.ClipA.Left) / 2 + link.ClipA.Left + (SplitterDistance + KeyFrameSize.Width - Position);
                float headposy = (link.ClipA.TrackIndex + 1) * TrackHeight;
                PointF start = new PointF(lineposy, headposy);
                PointF end = link.TargetPos;
                g.DrawLine(LinkPen, start, end);
                return;
            }

            // A complete link that is not Valid is not drawn.
            if (!link.Valid) return;

            // Bがnullでないとき
            float textposx;
            float textposy;
            float px;
            float py;

            // 必ず始点が上になるようにY値を調整
            textposx = Math.Max(link.ClipA.Left, link.ClipB.Left);
            // The geometry comes from the upper of the two lanes: textposy is its bottom edge and
            // py its top plus 3 pixels. The band starts at the later of the two left edges.
            if (link.ClipA.TrackIndex < link.ClipB.TrackIndex)
            {
                textposy = (link.ClipA.TrackIndex + 1) * TrackHeight;
                py = link.ClipA.TrackIndex * TrackHeight + 3;
            }
            else
            {
                textposy = (link.ClipB.TrackIndex + 1) * TrackHeight;
                py = link.ClipB.TrackIndex * TrackHeight + 3;
            }

            // 重なっている範囲の幅を計算
            px = (float)(Math.Min(link.ClipA.Right, link.ClipB.Right) - textposx);
            // px is the overlap width, from the later left edge to the earlier right edge. The
            // start is then moved into control coordinates and the width is clamped to the control
            // width. Example: A at 100–200 on lane 0 and B at 150–300 on lane 1 give a start of
            // 150, a width of 50, py 3 and textposy 48.
            textposx += SplitterDistance + KeyFrameSize.Width - Position;

            // 幅がコントロールの幅を超えないようにしておく
            if (px > Width) px = Width;

            // The band is two lanes tall minus 4 pixels (92) from py, so it covers the upper lane
            // and the one below it.
            g.FillRectangle(BlendBlush, textposx, py, px, TrackHeight * 2 - 4);
            // The four vertical edges are drawn in halves, leaving a gap across the lane boundary
            // where the link marker is painted.
            g.DrawLine(Pens.DarkSlateGray, textposx, py, textposx, py + TrackHeight - 2);
            g.DrawLine(Pens.DarkSlateGray, textposx + px, py + TrackHeight + 1, textposx + px, py + TrackHeight * 2 - 2);
            g.DrawLine(Pens.DarkSlateGray, textposx + px, py, textposx + px, py + TrackHeight - 2);
            g.DrawLine(Pens.DarkSlateGray, textposx, py + TrackHeight + 1, textposx, py + TrackHeight * 2 - 2);

            // The marker is centred on the overlap, on the lane boundary; in the example above it
            // sits 25 pixels right of the band's shifted left edge.
            px = px / 2 + textposx;
            link.OnPaint(g, new PointF(px, textposy));
        }
        
        /// <summary>
        /// 目標のインデックスのモーションクリップの位置を取得します
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        protected PointF GetClipPosition(int idx)
        {
            // Pixel origin of clip idx in control coordinates. x is the splitter plus the floor of
            // key frame width plus the clip's timeline Left minus the scroll Position; y is the
            // lane's band top plus 1. Example: splitter 150, Position 50, key frame width 10 and
            // Left 100.4 give x = 150 + floor(60.4) = 210; lane 2 with PositionY 0 gives y = 97.
            return new PointF
            (
                SplitterDistance + (float)Math.Floor((double)(-Position + KeyFrameSize.Width + motionClipList[idx].Left)),
                PositionY + motionClipList[idx].TrackIndex * TrackHeight + 1
            );
        }

        /// <summary>
        /// 背景とトラックの区切り線を描画する
        /// </summary>
        /// <param name="e"></param>
        /// <param name="posY"></param>
        /// <param name="leftframe"></param>
        /// <param name="rightframe"></param>
        /// <returns></returns>
        internal override int OnPaint(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            // PositionY is one pixel above posY, and GetClipPosition adds that pixel back.
            PositionY = posY-1;
            // Height follows the lane count on each paint, so added or removed lanes take effect
            // at the next paint.
            Height = TrackHeight * TrackCount;

            if (-Parent.Location.Y < PositionY + Height && PositionY <= Parent.Parent.Height - Parent.Location.Y)
            {
                // Fills only the timeline area to the right of the splitter.
                e.Graphics.FillRectangle(new SolidBrush(BackColor), SplitterDistance, posY, Width - SplitterDistance, Height);

                // Separators between lanes start at lane 1; the bottom edge after the loop is
                // drawn in black.
                for (int i = 1; i < TrackCount; i++)
                {
                    e.Graphics.DrawLine(Pens.DarkGray, SplitterDistance, TrackHeight * i, Width, TrackHeight * i);
                }
                e.Graphics.DrawLine(Pens.Black, SplitterDistance, TrackHeight * TrackCount, Width, TrackHeight * TrackCount);
            }

            return TrackHeight * TrackCount;
        }
        
        /// <summary>
        /// マウスが押下された
        /// </summary>
        public override MouseDownInfo OnSequenceMouseDown(MouseEventArgs e, bool modifiedkey, bool forceselect)
        {
            // The x value includes the scroll Position, so drag distances stay correct if the view
            // scrolls.
            MouseDownPos = new PointL(e.Location.X + Position, e.Location.Y);

            // 現在の操作で分岐
            switch (operation)
            {
                // operation and MouseTargetIndex come from the last hover pass in OnMouseMove. A
                // resize starts dragging, selects only the target clip and snapshots its
                // properties into beforeProp, which OnMouseUp turns into an undo entry.
                case MouseOperationType.ScaleMotionClip:
                    dragging = true;
                    Cursor.Current = Cursors.SizeWE;

                    if (MouseTargetIndex >= 0)
                    {
                        for (int i = 0; i < motionClipList.Count; i++) motionClipList[i].Selected = false;

                        motionClipList[MouseTargetIndex].Selected = true;
                        beforeProp = new MotionSequenceProperties(motionClipList[MouseTargetIndex].Sequence);
                        OnPropertyChanged(motionClipList[MouseTargetIndex]);
                    }
                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, true);
                // Opening fires on a left click only, and only with a target index inside the clip
                // list.
                case MouseOperationType.OpenMotionClip:
                    if (e.Button == MouseButtons.Left && MouseTargetIndex >= 0 && MouseTargetIndex< motionClipList.Count)
                    {
                        OnOpenMotionClip(motionClipList[MouseTargetIndex]);
                    }
                    return new MouseDownInfo(SequenceMouseDownType.ClipOperation, true, false);
                // Starting a blend drag selects only the source clip; the link is built during the
                // drag and added on mouse up.
                case MouseOperationType.MotionBlend:
                    dragging = true;
                    Cursor.Current = Cursors.Hand;
                    if (MouseTargetIndex >= 0)
                    {
                        for (int i = 0; i < motionClipList.Count; i++) motionClipList[i].Selected = false;

                        motionClipList[MouseTargetIndex].Selected = true;
                        OnPropertyChanged(motionClipList[MouseTargetIndex]);
                    }
                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, true);
                // The dialog edits a copy of the time warp points. On OK the list is replaced and
                // an undo entry is recorded from the pmp snapshot taken before the dialog; any
                // other result changes nothing.
                case MouseOperationType.TimeWarp:
                    if (e.Button == MouseButtons.Left && MouseTargetIndex >= 0 && MouseTargetIndex < motionClipList.Count)
                    {
                        MotionSequenceProperties pmp = new MotionSequenceProperties(motionClipList[MouseTargetIndex].Sequence);
                        using (TimeWarpDialog dlg = new TimeWarpDialog(motionClipList[MouseTargetIndex].Sequence.TimeWarpPointList.ToArray()))
                        {
                            if (dlg.ShowDialog(Parent) == DialogResult.OK)
                            {
                                List<PointF> newlist = new List<PointF>(dlg.PointList.Length);
                                for (int i = 0; i < dlg.PointList.Length; i++)
                                {
                                    newlist.Add(dlg.PointList[i]);
                                }
                                motionClipList[MouseTargetIndex].Sequence.TimeWarpPointList = newlist;

                                // Undoに加える
                                motionClipList[MouseTargetIndex].Sequence.OnRemoveProperties_undo(pmp);
                                motionClipList[MouseTargetIndex].Sequence.OnAddProperties_undo();
                                OnPushUndo();
                            }
                        }
                    }
                    return new MouseDownInfo(SequenceMouseDownType.ClipOperation, true, false);
                // Here MouseTargetIndex indexes motionBlendList rather than the clips, because the
                // hover pass set it for a link.
                case MouseOperationType.MotionBlendLink:
                    if (e.Button == MouseButtons.Left)
                    {
                        // 全てのフォーカスを一度消す
                        for (int i = 0; i < motionClipList.Count; i++)
                        {
                            motionClipList[i].Selected = false;
                        }
                        for (int i = 0; i < motionBlendList.Count; i++)
                        {
                            motionBlendList[i].MouseOvered = false;
                        }
                        if (MouseTargetIndex >= 0 && MouseTargetIndex < motionBlendList.Count)
                        {
                            using (MotionBlendDialog dlg = new MotionBlendDialog(motionBlendList[MouseTargetIndex].Link.pointlist.ToArray()))
                            {
                                DialogResult ret = dlg.ShowDialog(Parent);

                                if (ret == DialogResult.OK)
                                {
                                    // On OK the old link is removed and a clone with the new
                                    // points is added, both through the owning sequence, and one
                                    // undo entry is pushed for the pair.
                                    MotionBlendLink newlink = motionBlendList[MouseTargetIndex].Link.Clone();
                                    newlink.pointlist = dlg.PointList;
                                    
                                    // 一度削除して作りなおす
                                    RemoveMotionLink(motionBlendList[MouseTargetIndex]);
                                    AddMotionLink(newlink);

                                    OnPushUndo();
                                }
                                // リンクの削除が指示されたとき
                                else if(ret == DialogResult.Abort)
                                {
                                    // Abort from the dialog deletes the link.
                                    RemoveMotionLink(motionBlendList[MouseTargetIndex]);
                                    OnPushUndo();
                                }
                            }
                        }
                    }
                    return new MouseDownInfo(SequenceMouseDownType.MotionBlendLink, true, false);
                default:
                    // With no operation, the first clip in list order that contains the point
                    // becomes the target, and its properties are snapshotted for undo.
                    for (int i = 0; i < motionClipList.Count; i++)
                    {
                        PointF p = GetClipPosition(i);
                        if (motionClipList[i].Contains(e.Location.X - p.X, e.Location.Y - p.Y))
                        {
                            MouseTargetIndex = i;
                            beforeProp = new MotionSequenceProperties(motionClipList[i].Sequence);
                            // An already selected clip returns true as the third value; otherwise
                            // the clip is selected now and false is returned, so callers can tell
                            // the two cases apart.
                            if (motionClipList[i].Selected)
                            {
                                return new MouseDownInfo(SequenceMouseDownType.MotionClip, true, true);
                            }
                            else
                            {
                                motionClipList[i].Selected = true;
                                return new MouseDownInfo(SequenceMouseDownType.MotionClip, true, false);
                            }
                        }
                    }
                    // Nothing was hit.
                    return new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
            }
        }

        /// <summary>
        /// マウスの移動情報を取得
        /// </summary>
        public virtual void OnMouseMove(MouseEventArgs e, MouseOperationType op)
        {
            // There are three modes. While dragging, the target clip is resized or a blend link is
            // built. When op is ItemDrag, the selected clips move. Otherwise a hover pass picks
            // the next operation and target.
            if (dragging)
            {
                if (operation == MouseOperationType.ScaleMotionClip)
                {
                    // モーションクリップの長さ設定
                    Cursor.Current = Cursors.SizeWE;

                    if (MouseTargetIndex >= 0)
                    {
                        // diff is the horizontal pixel distance since the press, in timeline
                        // coordinates; newScale converts it to frames and adds it to the width
                        // recorded at hover time. A width of 30 frames dragged 50 pixels at 10
                        // pixels per frame gives 35.
                        long diff = e.Location.X + Position - MouseDownPos.X;
                        float newScale = origin_width + diff / KeyFrameSize.Width;
                        float tmpscale = 0;

                        // Growing is capped at the distance to the next clip on the same lane,
                        // which is the next entry in the sorted list; a clip at frame 100 with the
                        // next at 130 gets at most 30. Otherwise the length is kept at one frame
                        // or more.
                        if (diff > 0 && MouseTargetIndex + 1 < motionClipList.Count && motionClipList[MouseTargetIndex].TrackIndex == motionClipList[MouseTargetIndex + 1].TrackIndex)
                        {
                            tmpscale = motionClipList[MouseTargetIndex + 1].LeftFrame - motionClipList[MouseTargetIndex].LeftFrame;
                            if (newScale > tmpscale) { newScale = tmpscale; }
                        }
                        // ADD 1.2.9.3追加 1F以下にしない
                        else if (newScale < 1) { newScale = 1; }

                        // 1.0.3.3追加 リピートがあったときに短くするとリピートも短くする必要がある
                        if (motionClipList[MouseTargetIndex].Sequence.Repeat > 1)
                        {
                            // With a repeat count above 1, the frames are divided among the
                            // repetitions; 36 frames with Repeat 3 gives 12.
                            newScale /= motionClipList[MouseTargetIndex].Sequence.Repeat;
                        }
                        
                        // Ctrl changes the playback Scale so that ClipFrameLength times Scale
                        // equals the new width. Shift sets the length truncated to whole frames.
                        // With neither key, the length is set exactly. Example: newScale 12 with
                        // Scale 0.5 gives a length of 24, while Ctrl with a length of 20 gives a
                        // Scale of 0.6.
                        if ((Control.ModifierKeys & Keys.Control) > 0)
                        {
                            // 再生速度の倍率で調整
                            motionClipList[MouseTargetIndex].Sequence.Scale = newScale / motionClipList[MouseTargetIndex].Sequence.ClipFrameLength;
                        }
                        else if ((Control.ModifierKeys & Keys.Shift) > 0)
                        {
                            //整数で切りたいなら
                            motionClipList[MouseTargetIndex].Sequence.ClipFrameLength = (float)Math.Truncate((double)(newScale / motionClipList[MouseTargetIndex].Sequence.Scale));
                        }
                        // 両方押されていなければクリップの長さで調整
                        else
                        {
                            motionClipList[MouseTargetIndex].Sequence.ClipFrameLength = newScale / motionClipList[MouseTargetIndex].Sequence.Scale;
                        }
                        OnPropertyChanged(motionClipList[MouseTargetIndex]);
                        // Marks the clip for which OnMouseUp records undo.
                        propertyUpdatedIndex = MouseTargetIndex;
                        UpdateMotionBlendLinks();
                        Parent.Invalidate();
                    }
                }
                else if (operation == MouseOperationType.MotionBlend)
                {
                    // モーションブレンドのリンク位置決め
                    Cursor.Current = Cursors.Hand;

                    // The pending link is rebuilt from scratch on each move.
                    tempLink = null;

                    if (MouseTargetIndex >= 0)
                    {
                        // The lane under the cursor and the cursor x in timeline pixels, the same
                        // units as the clips' Left; y = 60 gives lane (60 - 1) / 48 = 1.
                        int target_track = (e.Location.Y - 1) / TrackHeight;
                        long target_frame = e.Location.X - SplitterDistance + Position - (int)KeyFrameSize.Width;

                        // 他のモーションクリップとリンクする
                        for (int i = 0; i < motionClipList.Count; i++)
                        {
                            // Links to the first other clip on that lane whose drawn span contains
                            // the cursor and whose frame span overlaps the source clip; clips that
                            // do not overlap in time are not linked.
                            if (i != MouseTargetIndex && target_track == motionClipList[i].TrackIndex &&
                                target_frame >= motionClipList[i].Left && target_frame <= motionClipList[i].Left + motionClipList[i].EntireWidth &&
                                !(motionClipList[MouseTargetIndex].RightFrame < motionClipList[i].LeftFrame ||
                                motionClipList[MouseTargetIndex].LeftFrame > motionClipList[i].RightFrame))
                            {
                                tempLink = new MotionBlendLinkItem(motionClipList[MouseTargetIndex], motionClipList[i]);
                                break;
                            }
                        }

                        if (tempLink == null)
                        {
                            // With no such clip, the link ends at the cursor and is drawn as an
                            // arrow.
                            tempLink = new MotionBlendLinkItem(motionClipList[MouseTargetIndex], e.Location);
                        }

                        tempLink.Update();
                    }
                }
            }
            else if (op == MouseOperationType.ItemDrag)
            {
                // Dragging the selected clips ends any hover operation.
                operation = MouseOperationType.None;
                MouseTargetIndex = -1;
                Cursor.Current = Cursors.Default;

                bool redraw_fg = false;
                for (int i = 0; i < motionClipList.Count; i++)
                {
                    // Each selected clip is offset from the start position recorded by
                    // StartDragMove (MoveStartX, MoveStartY), so each move applies the whole
                    // distance from the press.
                    if (motionClipList[i].Selected)
                    {
                        // 移動量を計算　縦と横
                        PointL diff = new PointL(e.Location.X + Position - MouseDownPos.X, e.Location.Y - MouseDownPos.Y);

                        // 縦移動量の丸め
                        int track_diff = (int)Math.Round((double)((float)diff.Y / (float)TrackHeight), MidpointRounding.ToEven);
                        // The vertical offset rounds to whole lanes with banker's rounding: 72
                        // pixels is 1.5 lanes and gives 2, and 24 pixels is 0.5 and gives 0. The
                        // lane changes only when the target lane exists and CanMove finds it free
                        // there.
                        if (motionClipList[i].MoveStartY + track_diff >= 0 && motionClipList[i].MoveStartY + track_diff < TrackCount &&
                            this.CanMove(motionClipList[i], motionClipList[i].MoveStartY + track_diff)
                            )
                        {
                            motionClipList[i].TrackIndex = motionClipList[i].MoveStartY + track_diff;
                            // On a downward move, the sequence's mute follows the target lane's
                            // header flag, inverted as in info_MuteStateChanged.
                            if (track_diff > 0)
                            {
                            //ミュートの更新
                            motionClipList[i].Sequence.Mute = !trackInfoList[motionClipList[i].TrackIndex].Mute;
                            }
                            redraw_fg = true;
                            propertyUpdatedIndex = i;
                        }

                        // 横移動量
                        float val = 0;
                        // buf holds the chosen collision correction; float.MaxValue means none has
                        // been found yet.
                        float buf = float.MaxValue;
                        float framediff = (float)(diff.X / KeyFrameSize.Width);

                        // Shiftが押されていれば整数フレームに揃える
                        if ((Control.ModifierKeys & Keys.Shift) > 0) framediff = (float)Math.Round((double)(framediff), MidpointRounding.AwayFromZero) + 1 - (motionClipList[i].MoveStartX - (float)Math.Truncate((double)(motionClipList[i].MoveStartX)));

                        // With Shift, framediff was snapped above: the offset is rounded, one
                        // frame is added and the start's fraction is removed. An offset of 2.4
                        // from a start of 10.25 gives 2 + 1 - 0.25 = 2.75, so the clip starts at
                        // 13.
                        float calc_framediff = framediff;

                        // Moving right: clips on the same lane that start at or after this clip's
                        // right end (less one pixel's worth of frames) are checked for how far the
                        // moved end would pass their start, and the smallest such overrun is taken
                        // off. Example: start 10, width 20 and offset 15 put the end at 45; a clip
                        // starting at 40 gives an overrun of 5, so the offset becomes 10.
                        if (motionClipList[i].MoveStartX + framediff > motionClipList[i].LeftFrame)
                        {
                            for (int j = 0; j < motionClipList.Count; j++)
                            {
                                if (j != i && motionClipList[j].TrackIndex == motionClipList[i].TrackIndex &&
                                    motionClipList[j].LeftFrame >= motionClipList[i].RightFrame - (1.0 / KeyFrameSize.Width))
                                {
                                    // +側ならバッティング
                                    val = motionClipList[i].MoveStartX + motionClipList[i].WidthFrame + framediff - motionClipList[j].LeftFrame;

                                    if (val > 0 && val < buf)
                                    {
                                        buf = val;
                                        // The correction is taken from the raw offset each time,
                                        // so earlier corrections in the loop do not add up.
                                        calc_framediff = framediff - buf;//常に完全な値で移動を考える
                                    }
                                }
                            }
                            if (buf > 0)
                            {
                                //移動してリストをリフレッシュ
                                motionClipList[i].Move(calc_framediff);
                                // The moved clip is reported through PropertyChanged and marked
                                // for undo on release.
                                OnPropertyChanged(motionClipList[i]);
                                propertyUpdatedIndex = i;
                            }
                        }
                        else if (motionClipList[i].MoveStartX + framediff < motionClipList[i].LeftFrame)
                        {
                            // Moving left: clips on the lane that start at or before this clip's
                            // right end are checked for how far their end reaches past the new
                            // start, and the largest such amount is added back. Example: a start
                            // of 50 moving to 35 past a clip ending at 40 gets 5 added and starts
                            // at 40.
                            for (int j = 0; j < motionClipList.Count; j++)
                            {
                                if (j != i && motionClipList[j].TrackIndex == motionClipList[i].TrackIndex &&
                                    motionClipList[j].LeftFrame <= motionClipList[i].RightFrame)
                                {
                                    // -側でバッティング
                                    val = (motionClipList[j].RightFrame - (motionClipList[i].MoveStartX + framediff));
                                    if (val > 0 && (buf == float.MaxValue || val > buf))
                                    {
                                        buf = val;
                                        calc_framediff = framediff + buf;
                                    }
                                }
                            }
                            if (buf > 0)
                            {
                                //移動してリストをリフレッシュ
                                motionClipList[i].Move(calc_framediff);
                                OnPropertyChanged(motionClipList[i]);
                                propertyUpdatedIndex = i;
                            }
                        }
                    }
                }

                // Only a lane change needs re-sorting and a full repaint here.
                if (redraw_fg)
                {
                    Sort();
                    Parent.Invalidate();
                }

                // Link geometry follows the moved clips.
                UpdateMotionBlendLinks();
            }
            else
            {
                // The hover pass starts with no operation, so leaving a hot area drops the
                // previous choice.
                operation = MouseOperationType.None;
                MouseTargetIndex = -1;

                bool redraw = false;

                // モーションブレンドリンク
                if (e.Location.Y <= Height)
                {
                    // Link markers are hit-tested with the shared marker path, shifted to each
                    // link's paint position. A later hit overwrites an earlier one, and a change
                    // in hover state triggers one repaint.
                    for (int i = 0; i < motionBlendList.Count; i++)
                    {
                        PointF p = new PointF(
                            e.Location.X - motionBlendList[i].PaintPosition.X,
                            e.Location.Y - motionBlendList[i].PaintPosition.Y);

                        bool isVisible = MotionBlendLinkItem.path.IsVisible(p);

                        if (isVisible)
                        {
                            operation = MouseOperationType.MotionBlendLink;
                            MouseTargetIndex = i;

                        }
                        if (isVisible != motionBlendList[i].MouseOvered)
                        {
                            motionBlendList[i].MouseOvered = isVisible;
                            redraw = true;
                        }
                    }

                    // モーションクリップ
                    {
                        // p is the cursor in timeline pixels relative to the top of the lanes, the
                        // same origin as clip Left; dividing y by 48 gives the lane, so 100 pixels
                        // down is lane 2.
                        PointF p = new PointF(e.Location.X - (SplitterDistance - Position + KeyFrameSize.Width),
                            e.Location.Y - (PositionY + 2));
                        int trackidx = (int)(p.Y / TrackHeight);
                        // The early exit past the lane relies on the sorted list.
                        for (int i = 0; i < motionClipList.Count && motionClipList[i].TrackIndex <= trackidx; i++)
                        {
                            if (motionClipList[i].TrackIndex == trackidx)
                            {
                                // p2 is the cursor relative to the clip's own top-left corner, the
                                // space of its OpenRect, BlendRect and TimeWarpRect.
                                PointF p2 = new PointF(p.X - motionClipList[i].Left,
                                    p.Y - (motionClipList[i].TrackIndex * TrackHeight) - 1);

                                // Hot areas are tried in the order open, blend, time warp, then
                                // right edge; a clip hit is tested after the link test and
                                // overrides it.
                                if (motionClipList[i].OpenRect.Contains(p2))
                                {
                                    // クリックで開く
                                    Cursor.Current = Cursors.Hand;
                                    operation = MouseOperationType.OpenMotionClip;
                                    MouseTargetIndex = i;
                                }
                                else if (motionClipList[i].BlendRect.Contains(p2))
                                {
                                    // モーションブレンドリンク
                                    Cursor.Current = Cursors.Hand;
                                    operation = MouseOperationType.MotionBlend;
                                    MouseTargetIndex = i;
                                }
                                else if (motionClipList[i].TimeWarpRect.Contains(p2))
                                {
                                    // タイムワープ
                                    Cursor.Current = Cursors.Hand;
                                    operation = MouseOperationType.TimeWarp;
                                    MouseTargetIndex = i;
                                }
                                else if (Math.Abs(motionClipList[i].Right - p.X) < KeyFrameSize.Width)
                                {
                                    // 幅
                                    Cursor.Current = Cursors.SizeWE;
                                    operation = MouseOperationType.ScaleMotionClip;
                                    MouseTargetIndex = i;
                                    // Within one key frame width of the right edge the cursor
                                    // resizes; the width at this moment is the base for newScale
                                    // during the drag.
                                    origin_width = motionClipList[i].WidthFrame;
                                }
                            }
                        }
                    }
                }

                if (redraw)
                {
                    Parent.Invalidate();
                }
            }
        }

        /// <summary>
        /// タイトル部分でマウスが押下された
        /// </summary>
        public override MouseDownInfo OnTitleMouseDown(MouseEventArgs e, bool modifiedkey)
        {
            // A press inside the control counts as a title click; elsewhere the base class
            // decides.
            if (Contains(e.Location))
            {
                return new MouseDownInfo(SequenceMouseDownType.Title, true, false);
            }
            return base.OnTitleMouseDown(e, modifiedkey);
        }

        /// <summary>
        /// 仮リンクからモーションブレンドリンクを追加します
        /// </summary>
        public void AddMotionLink(MotionBlendLinkItem link)
        {
            // Only a complete link that is not already listed is kept; a pending link that ends at
            // the cursor has no ClipB and is dropped. A new model link is made from the two clips'
            // sequences and registered through AddMotionBlendLink on the owning sequence.
            if (link != null && link.ClipB != null && !motionBlendList.Contains(link))
            {
                MotionBlendLink newlink = new MotionBlendLink(link.ClipA.Sequence, link.ClipB.Sequence);
                link.Link = newlink;
                sequence.AddMotionBlendLink(newlink);
                motionBlendList.Add(link);
            }
        }

        /// <summary>
        /// モーションブレンドリンクを追加します
        /// </summary>
        public void AddMotionLink(MotionBlendLink link)
        {
            // Looks up the display clips for both sequences of an existing model link; the link is
            // registered and shown only when both are found. Because of the else-if, a link whose
            // two sequences are the same finds only clip A.
            MotionClip clipA = null;
            MotionClip clipB = null;
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (link.SequenceA == motionClipList[i].Sequence)
                {
                    clipA = motionClipList[i];
                }
                else if (link.SequenceB == motionClipList[i].Sequence)
                {
                    clipB = motionClipList[i];
                }
            }

            if (clipA != null && clipB != null)
            {
                MotionBlendLinkItem item = new MotionBlendLinkItem(clipA, clipB);
                item.Link = link;
                sequence.AddMotionBlendLink(link);
                motionBlendList.Add(item);
            }
        }

        /// <summary>
        /// シーケンスが持つモーションブレンドリンクを表示用に追加します
        /// </summary>
        public void AddMotionLink_fromSequence()
        {
            // Creates display items for links the owning sequence already holds, without
            // registering them again; links whose clips are not in this control are skipped.
            for (int i = 0; i < sequence.motionBlendList.Count; i++)
            {
                MotionClip clipA = null;
                MotionClip clipB = null;
                for (int j = 0; j < motionClipList.Count; j++)
                {
                    if (sequence.motionBlendList[i].SequenceA == motionClipList[j].Sequence)
                    {
                        clipA = motionClipList[j];
                    }
                    else if (sequence.motionBlendList[i].SequenceB == motionClipList[j].Sequence)
                    {
                        clipB = motionClipList[j];
                    }
                }

                if (clipA != null && clipB != null)
                {
                    MotionBlendLinkItem item = new MotionBlendLinkItem(clipA, clipB);
                    item.Link = sequence.motionBlendList[i];
                    motionBlendList.Add(item);
                }
            }
        }

        /// <summary>
        /// Undo用 イベントを発生させずにモーションブレンドリンクを追加します
        /// </summary>
        public void AddMotionLink_Undo(MotionBlendLink link)
        {
            // Same lookup as the MotionBlendLink overload, but the link is registered through
            // AddMotionBlendLinkWithoutEvent, for undo and redo replay.
            MotionClip clipA = null;
            MotionClip clipB = null;
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].Sequence == link.SequenceA)
                {
                    clipA = motionClipList[i];
                }
                else if (motionClipList[i].Sequence == link.SequenceB)
                {
                    clipB = motionClipList[i];
                }
            }

            if (clipA != null && clipB != null)
            {
                MotionBlendLinkItem item = new MotionBlendLinkItem(clipA, clipB);
                item.Link = link;
                sequence.AddMotionBlendLinkWithoutEvent(link);
                motionBlendList.Add(item);
            }
        }

        /// <summary>
        /// モーションブレンドリンクを削除します
        /// </summary>
        public void RemoveMotionLink(MotionBlendLinkItem link)
        {
            // Removes the link from the owning sequence and from the display list in one step, so
            // the two stay paired.
            sequence.RemoveMotionBlendLink(link.Link);
            motionBlendList.Remove(link);
        }

        /// <summary>
        /// マウスが乗っているモーションブレンドリンクを削除します
        /// </summary>
        public void RemoveMotionLink()
        {
            // MouseTargetIndex is read as an index into motionBlendList, as the hover pass sets it
            // when it finds a link; undo is pushed only when a link is removed.
            if (MouseTargetIndex >= 0 && MouseTargetIndex < motionBlendList.Count)
            {
                RemoveMotionLink(motionBlendList[MouseTargetIndex]);
                OnPushUndo();
            }
        }

        /// <summary>
        /// Undo用 イベントを発生させずにモーションブレンドリンクを削除します
        /// </summary>
        public void RemoveMotionLink_Undo(MotionBlendLink link)
        {
            // Removes the display item whose model link is the given one, and unregisters it from
            // the sequence without an event.
            for (int i = 0; i < motionBlendList.Count; i++)
            {
                if (motionBlendList[i].Link == link)
                {
                    sequence.RemoveMotionBlendLinkWithoutEvent(link);
                    motionBlendList.Remove(motionBlendList[i]);
                }
            }
        }

        /// <summary>
        /// Undo用 モーションクリップのプロパティを戻します
        /// </summary>
        public void SetMotionClipProperty_Undo(MotionSequenceProperties prop)
        {
            // For the clip whose sequence matches the snapshot, the snapshot's values are written
            // back to that sequence.
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].Sequence == prop.sequence)
                {
                    prop.SetProperties(prop.sequence);
                }
            }
        }
        
        /// <summary>
        /// マウスボタンが離された
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            // A blend drag ends by committing the pending link; AddMotionLink ignores a null link
            // or one without ClipB.
            if (operation == MouseOperationType.MotionBlend)
            {
                AddMotionLink(tempLink);
                OnPushUndo();
            }

            // When a press snapshot exists and a drag changed a clip, the change becomes one undo
            // entry that removes the old properties and adds the current ones.
            if (beforeProp != null && propertyUpdatedIndex >= 0 && propertyUpdatedIndex < motionClipList.Count)
            {
                motionClipList[propertyUpdatedIndex].Sequence.OnRemoveProperties_undo(beforeProp);
                motionClipList[propertyUpdatedIndex].Sequence.OnAddProperties_undo();
            }
            // Resets the drag state so the next hover pass starts with no operation, no pending
            // link and no snapshot.
            dragging = false;
            operation = MouseOperationType.None;
            tempLink = null;
            propertyUpdatedIndex = -1;
            beforeProp = null;

            base.OnMouseUp(e);

            Parent.Invalidate();
        }

        /// <summary>
        /// Double clicks do nothing on this control.
        /// </summary>
        public override void OnTitleMouseDoubleClick(MouseEventArgs e)
        {
        }

        public override void OnMouseDoubleClick(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Reports true without changing anything; the colours change in the Selected property.
        /// </summary>
        public override bool UpdateSelectionColor()
        {
            return true;
        }
        
        // 全てのモーションクリップのフォーカスを外す
        public override void ClearSelections(bool eventflag)
        {
            // Deselects every clip; eventflag is not used.
            for (int i = 0; i < motionClipList.Count; i++)
            {
                motionClipList[i].Selected = false;
            }
        }
        
        // locationの場所以外のフォーカスを外す
        public override void ClearSelections(Point location, bool selectedkeyframe, bool forceselect)
        {
            // Deselects the clips that do not contain location, leaving a clip under the point as
            // it was.
            for (int i = 0; i < motionClipList.Count; i++)
            {
                PointF p = GetClipPosition(i);

                if (!motionClipList[i].Contains(location.X - p.X, location.Y - p.Y))
                {
                    motionClipList[i].Selected = false;
                }
            }
        }

        /// <summary>
        /// Selects each clip whose full drawn rectangle lies inside rect, without deselecting
        /// others, and reports whether any was selected. The rectangle uses the clip's timeline x
        /// without the scroll offset and the lane's y without PositionY.
        /// </summary>
        public override bool SelectRange(RectangleL rect)
        {
            bool ret = false;

            for (int i = 0; i < motionClipList.Count; i++)
            {
                Rectangle viewrect = new Rectangle(
                    (int)(motionClipList[i].Left + SplitterDistance + KeyFrameSize.Width),
                    motionClipList[i].TrackIndex * TrackHeight + 1,
                    (int)(motionClipList[i].EntireWidth),
                    TrackHeight);

                if (rect.Contains(viewrect))
                {
                    motionClipList[i].Selected = true;
                    ret = true;
                }
            }

            return ret;
        }

        public override void SelectTitle(bool select, bool modifiedkey)
        {
        }
        public override void SelectPhysicsBoneTitle(bool select, bool modifiedkey)
        {
        }
        public override void UpdataSelectedList()
        {
        }

        public override void ClearSelectItems()
        {
        }

        public override void ClearSelectTitle(Point point)
        {
        }

        /// <summary>
        /// Clips supply no key frames for rendering.
        /// </summary>
        public override SortedList<long, FrameData> GetRenderFrames(long leftframe, long rightframe)
        {
            // モーションクリップは何もしない
            return null;
        }

        /// <summary>
        /// Clips are moved in the ItemDrag branch of OnMouseMove, so this reports success without
        /// moving anything.
        /// </summary>
        public override bool MoveSelectedKeyFrames(long x, int y)
        {
            return true;
        }
        
        /// <summary>
        /// Records the start position of each selected clip; the ItemDrag branch of OnMouseMove
        /// offsets from these positions.
        /// </summary>
        public override void StartDragMove()
        {
            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].Selected)
                {
                    motionClipList[i].MoveStart();
                }
            }
        }

        public override void SelectFrameRange(long start, long end, bool all)
        {
        }

        /// <summary>
        /// There are no key frames to step to, so -1 is returned for both directions.
        /// </summary>
        public override long GetBackKeyFrameNumber(long current)
        {
            return -1;
        }

        public override long GetNextKeyFrameNumber(long current)
        {
            return -1;
        }
        
        /// <summary>
        /// Counts the selected clips; this control is handed out as selected when the count is
        /// above zero, and null otherwise.
        /// </summary>
        public override int IsSelected(out SequenceControl selected)
        {
            int ret = 0;
            selected = null;

            for (int i = 0; i < motionClipList.Count; i++)
            {
                if (motionClipList[i].Selected)
                {
                    ret++;
                    selected = this;
                }
            }
            return ret;
        }

        public override void MultiplyTimeline(long start, long end, float rate)
        {
        }

        public override void MultiplySelectedKeyFramesPosAngle(Vector3 pos, Vector3 angle, float morph)
        {
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not skip entries. Each selected clip is disposed,
        /// removed from its parent sequence and dropped, and links touching disposed clips are
        /// removed after the loop.
        /// </summary>
        public override void RemoveSelectedKeyFrames()
        {
            for (int i = motionClipList.Count - 1; i >= 0; i--)
            {
                if (motionClipList[i].Selected)
                {
                    motionClipList[i].Dispose();
                    motionClipList[i].Sequence.ParentSequence.RemoveMotionClip(motionClipList[i].Sequence);
                    motionClipList.RemoveAt(i);
                }
            }
            RemoveMotionBlendLink_fromRemovedClip();
        }

        /// <summary>
        /// Removes only the first clip showing rmseq, disposes it and drops its links. The sequence
        /// itself stays in the owning sequence's clip list, which info_RemoveClick clears
        /// separately.
        /// </summary>
        public void RemoveMotionClip(MotionSequence rmseq)
        {
            for (int i = motionClipList.Count - 1; i >= 0; i--)
            {
                if (motionClipList[i].Sequence == rmseq)
                {
                    motionClipList[i].Dispose();
                    motionClipList.RemoveAt(i);
                    RemoveMotionBlendLink_fromRemovedClip();
                    return;
                }
            }
        }

        /// <summary>
        /// 削除されたクリップにつながるリンクを削除する
        /// </summary>
        protected void RemoveMotionBlendLink_fromRemovedClip()
        {
            // Walks backwards because RemoveMotionLink removes from this same list; each link with
            // a disposed end is also removed from the owning sequence.
            for (int i = motionBlendList.Count - 1; i >= 0; i--)
            {
                if (motionBlendList[i].ClipA.Disposed || motionBlendList[i].ClipB.Disposed)
                {
                    RemoveMotionLink(motionBlendList[i]);
                }
            }
        }

        /// <summary>
        /// Selects every clip.
        /// </summary>
        public override void SelectAllKeyFrames()
        {
            for (int i = 0; i < motionClipList.Count; i++)
            {
                motionClipList[i].Selected = true;
            }
        }

        public override void SelectTitle(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
        }

        public override void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index)
        {
        }

        public override void SetSelectedKeyFrames(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
        }

        public override CopiedData GetSelectedKeyFrames(bool force)
        {
            return null;
        }
        
        public override SequenceControl SelectTopTrack(bool expand)
        {
            return null;
        }

        public override SequenceControl SelectBottomTrack(bool expand)
        {
            return null;
        }

        public override List<SequenceControl> GetSelectedTracks()
        {
            // ない
            return null;
        }

        public override void SetInteropSelectedKeyFrames(FrameData fdata)
        {
        }

        public override void SelectTitle(int modelid, int boneid, int stageid)
        {
        }

        /// <summary>
        /// The event raisers below invoke their handler only when one is attached.
        /// </summary>
        public virtual void OnOpenMotionClip(MotionClip clip)
        {
            if (OpenMotionClip != null)
            {
                OpenMotionClip(clip);
            }
        }

        /// <summary>
        /// Hooked to each clip's SelectedChanged in AddClip.
        /// </summary>
        public virtual void OnSelectChanged(MotionClip clip)
        {
            if (SelectChanged != null)
            {
                SelectChanged(clip);
            }
        }

        public virtual void OnPropertyChanged(MotionClip clip)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(clip);
            }
        }

        public virtual void OnRemoveTrack()
        {
            if (RemoveTrack != null)
            {
                RemoveTrack(this, new EventArgs());
            }
        }

        public virtual void OnMuteChanged()
        {
            if (MuteChanged != null)
            {
                MuteChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// ミュートの状態を更新する
        /// </summary>
        public void UpdateProperty()
        {
            // A lane's flag ends up true when at least one clip on it is not muted, and false for
            // an empty lane or one whose clips are all muted; this is the inverse mapping used by
            // info_MuteStateChanged.
            bool[] isValid = new bool[trackInfoList.Count];

            for (int i = 0; i < isValid.Length; i++)
            {
                isValid[i] = false;
            }

            for (int i = 0; i < motionClipList.Count; i++)
            {
                // The |= keeps a lane's flag true once any of its clips has set it.
                isValid[motionClipList[i].TrackIndex] |= !motionClipList[i].Sequence.Mute;
            }

            for (int i = 0; i < trackInfoList.Count; i++)
            {
                trackInfoList[i].Mute = isValid[i];
            }
        }

        /// <summary>
        /// Raised after user edits that the undo history should record.
        /// </summary>
        public virtual void OnPushUndo()
        {
            if (PushUndo != null)
            {
                PushUndo(this, new EventArgs());
            }
        }
        
        // 選択状態
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // The title and timeline brushes and colours are swapped only on an actual change.
                if (selected != value)
                {
                    selected = value;

                    if (selected)
                    {
                        textBrush = selectedTextBrush;
                        textPen = selectedPen;
                        TitleBackColor = selectedTitleColor;
                        BackColor = selectedTrackColor;
                    }
                    else
                    {
                        textBrush = normalTextBrush;
                        textPen = normalPen;
                        TitleBackColor = NormalTitleColor;
                        BackColor = NormalTrackColor;
                    }
                }
            }
        }

        /// <summary>
        /// One lane for each header in trackInfoList.
        /// </summary>
        public int TrackCount
        {
            get
            {
                return trackInfoList.Count;
            }
        }

        /// <summary>
        /// Set once in the static constructor and shared by all instances.
        /// </summary>
        public static Pen LinkPen;
        public static Brush BlendBlush;

        /// <summary>
        /// Properties of the target clip captured at mouse down; OnMouseUp uses them with
        /// propertyUpdatedIndex to record undo, then clears them.
        /// </summary>
        public MotionSequenceProperties beforeProp = null;

        /// <summary>
        /// 操作の種別
        /// </summary>
        protected MouseOperationType operation = MouseOperationType.None;

        // マウスでドラッグしているかどうか
        protected bool dragging = false;

        // リサイズ部分で使う、取得幅
        protected float origin_width;

        /// <summary>
        /// Press position whose x includes the scroll Position; it is the base for drag offsets in
        /// OnMouseMove.
        /// </summary>
        public PointL MouseDownPos;
    }
}
