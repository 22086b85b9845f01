/*
 * Shows a stack of audio tracks and lets the user add, paste, copy, cut, delete, select and drag
 * clips along the timeline and between tracks. Each track holds a list of clips, with StartTime
 * and Duration in TimeSpan ticks, and a list of selected positions in that list. Mouse handling is
 * a small state machine: OnMouseDown picks an operation (range select, item drag, timeline drag or
 * context menu), OnMouseMove applies it and OnMouseUp ends it and raises events. Edits are wrapped
 * in PushUndo before and SetCurrentUndo after, so a subscriber can take snapshots around each
 * change. Painting draws in layers over all tracks, and the scroll Position and SplitterDistance
 * are copied into every track.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// 音声シーケンスパネル
    /// </summary>
    class AudioSequencePanel : GrowOnlyPanel
    {
        /// <summary>
        /// 音声トラック群
        /// </summary>
        public List<AudioSequenceTrack> Tracks;

        /// <summary>
        /// ドラッグ開始位置を保持
        /// </summary>
        protected PointL dragStartPosition;
        /// <summary>
        /// ドラッグ移動量計算用。直前のX座標を保存しておく
        /// </summary>
        protected long dragPrevious_X;
        /// <summary>
        /// ドラッグ移動量計算用。直前のY座標を保存しておく
        /// </summary>
        protected int dragPrevious_Y;
        /// <summary>
        /// ドラッグ中のmediaの個数を保持しておく
        /// </summary>
        protected int dragCount;
        /// <summary>
        /// ドラッグ中のmediaファイル
        /// </summary>
        protected MediaFile dragMediaFile;
        /// <summary>
        /// ドラッグ中に表示するツールチップ
        /// </summary>
        protected ToolTip dragToolTip;
        /// <summary>
        /// ドラッグ時に動かしたか
        /// </summary>
        protected bool itemmoved;
        /// <summary>
        /// 再生位置
        /// </summary>
        protected long position;

        /// <summary>
        /// スプリッタの位置
        /// </summary>
        protected int splitterdist;

        /// <summary>
        /// マウスドラッグの種類
        /// </summary>
        protected MouseOperationType operation;
        /// <summary>
        /// ドラッグ開始時のマウス位置
        /// </summary>
        protected Point mouseDownPosition;
        /// <summary>
        /// マウス位置
        /// </summary>
        protected Point mousePosition;
        /// <summary>
        /// マウスドラッグ開始時のスクリーン位置
        /// </summary>
        protected Point mouseScreenPosition;
        /// <summary>
        /// ドラッグ開始時のスクロールバー位置
        /// </summary>
        protected long downPositionX;
        /// <summary>
        /// Vertical scroll offset of the parent panel at a middle-button press, as read from
        /// AutoScrollPosition (zero or negative); the timeline drag scrolls relative to it.
        /// </summary>
        protected int downPositionY;
        /// <summary>
        /// 選択ペン設定
        /// </summary>
        protected Pen rangeSelectPen;
        /// <summary>
        /// 範囲指定用矩形
        /// </summary>
        protected Rectangle rangeRectangle;

        /// <summary>
        /// Vertical gradient for the panel's title bar, built once in the constructor from
        /// TitleHeight.
        /// </summary>
        protected Brush titleBrush;

        /// <summary>
        /// フレームの線のブラシ
        /// </summary>
        public static Brush framelineBrush = Brushes.DarkGray;
        /// <summary>
        /// タイトルバーの高さ
        /// </summary>
        protected int TitleHeight = 16;

        /// <summary>
        /// 音声キー位置の高さ
        /// </summary>
        public int SequenceHeight { get; protected set; }

        /// <summary>
        /// 偶数行タイトル背景色
        /// </summary>
        public static Color EvenRowTitleColor { get; private set; }
        /// <summary>
        /// 奇数行タイトル背景色
        /// </summary>
        public static Color OddRowTitleColor { get; private set; }
        /// <summary>
        /// 偶数行背景色
        /// </summary>
        public static Color EvenRowColor { get; private set; }
        /// <summary>
        /// 奇数行背景色
        /// </summary>
        public static Color OddRowColor { get; private set; }

        /// <summary>
        /// Fixed colours for alternating rows, assigned once before the type is first used.
        /// </summary>
        static AudioSequencePanel()
        {
            EvenRowTitleColor = Color.FromArgb(190, 202, 229);
            EvenRowColor = Color.FromArgb(105, 117, 134);
            OddRowTitleColor = Color.FromArgb(212, 217, 229);
            OddRowColor = Color.FromArgb(127, 132, 138);
        }

        /// <remarks/>
        public AudioSequencePanel()
            : base()
        {
            // Starts with no tracks; tracks are created by AddTrack, either directly or from
            // AddMediaFile when no existing track has room.
            Tracks = new List<AudioSequenceTrack>();

            // The tooltip stays hidden until a drag of exactly one clip starts, and it is hidden
            // again on mouse up.
            dragToolTip = new ToolTip();
            dragToolTip.Hide(this);
            // Stays zero until the first paint adds up the heights of the tracks.
            this.SequenceHeight = 0;
            this.Margin = new Padding(0);
            this.Padding = new Padding(0, 1, 0, 0);
            this.AutoSize = true;
            // Double buffering with UserPaint, AllPaintingInWmPaint and Opaque means all drawing
            // happens in OnPaint and the background erase is skipped, because OnPaint fills the
            // whole client area itself.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.Opaque, true);
            this.operation = MouseOperationType.None;
            this.rangeRectangle = new Rectangle();
            // Dashed pen, two pixels wide, for the rubber-band rectangle that OnPaint draws during
            // RangeDrag.
            this.rangeSelectPen = new Pen(Color.Orange, 2);
            rangeSelectPen.DashStyle = DashStyle.Dash;
            // The gradient runs from y 0 to TitleHeight. Changing TitleHeight after construction
            // would not resize this brush.
            this.titleBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, TitleHeight), Color.SkyBlue, Color.LightBlue);
            this.Font = new Font(Properties.Resources.FontFamilyName, 8F);
        }

        /// <summary>
        /// シーケンスを置き換え
        /// </summary>
        /// <param name="list"></param>
        public void ReplaceAudioSequence(List<List<MediaFile>> list)
        {
            // Overwrites the clip lists of the existing tracks by index. Tracks beyond list.Count
            // end empty, and inner lists beyond Tracks.Count are dropped because no tracks are
            // created here. For example, 3 tracks and a 2-element list leave track 2 empty.
            // Selections are not changed, and the clip objects are added by reference.
            int trackidx, middleidx;

            for (trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                Tracks[trackidx].mediaList.Clear();
                if (trackidx < list.Count)
                {
                    for (middleidx = 0; middleidx < list[trackidx].Count; middleidx++)
                    {
                        Tracks[trackidx].mediaList.Add(list[trackidx][middleidx]);
                    }
                }
            }
        }

        /// <summary>
        /// 選択中のメディアをコピー
        /// </summary>
        public void CopySelectedMedia()
        {
            // Collects every selected clip across all tracks, and the earliest start time among
            // them, so that paste can keep the clips' spacing relative to that earliest clip.
            List<MediaFile> list = new List<MediaFile>();
            // Starts at the maximum so the first selected clip always lowers it. With nothing
            // selected it stays there, but nothing reaches the clipboard.
            long mintime = Int64.MaxValue;

            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                for (int middleidx = 0; middleidx < Tracks[trackidx].selectedItems.Count; middleidx++)
                {
                    if (Tracks[trackidx].mediaList[Tracks[trackidx].selectedItems[middleidx]].StartTime < mintime)
                        mintime = Tracks[trackidx].mediaList[Tracks[trackidx].selectedItems[middleidx]].StartTime;

                    list.Add(Tracks[trackidx].mediaList[Tracks[trackidx].selectedItems[middleidx]]);
                }
            }
            // The data object is built even when empty, but it is stored only when at least one
            // clip was collected.
            AudioCopyData data = new AudioCopyData(mintime, list);

            if (list.Count > 0)
            {
                // The clipboard is cleared and then given only the custom media format, so earlier
                // contents in any format are replaced.
                Clipboard.Clear();
                Clipboard.SetData(SystemController.ClipboardMediaDataName, data);
            }
        }
        /// <summary>
        /// マウスカーソル位置にMediaを張り付け
        /// </summary>
        /// <param name="markerpos">貼り付け位置</param>
        public void PasteMedia(long markerpos)
        {
            // Does nothing unless the clipboard holds the custom media format.
            if (Clipboard.ContainsData(SystemController.ClipboardMediaDataName))
            {
                // Existing selections are cleared so that only the pasted clips end up selected.
                foreach (var track in this.Tracks)
                {
                    track.ClearSelections();
                }
                // The as cast gives null when the stored object is not AudioCopyData, and then
                // nothing is pasted or pushed to undo.
                AudioCopyData data = Clipboard.GetData(SystemController.ClipboardMediaDataName) as AudioCopyData;
                if (data != null)
                {
                    // One undo snapshot before the pasted clips are placed. Each AddMediaFile call
                    // below also raises its own undo pair and AddMediaItem.
                    OnPushUndo();
                    // For each clip, the wave data is reloaded by file path and the clip is
                    // shifted so the earliest copied clip lands on the marker frame. The frame
                    // becomes ticks through TicksPerSecond / FPS. Example: mintime 10 s, clip at
                    // 12 s, markerpos 60 at FPS 30 gives 60 × 10,000,000 / 30 = 20,000,000 ticks
                    // (2 s), so the clip lands at 12 − 10 + 2 = 4 s.
                    for (int mediaidx = 0; mediaidx < (data.medialist as List<MediaFile>).Count; mediaidx++)
                    {
                        (data.medialist as List<MediaFile>)[mediaidx].WaveData = MediaFile.manager.GetMediaWave((data.medialist as List<MediaFile>)[mediaidx].FilePath);
                        (data.medialist as List<MediaFile>)[mediaidx].StartTime = (data.medialist as List<MediaFile>)[mediaidx].StartTime - data.mintime + (long)(markerpos * TimeSpan.TicksPerSecond / SystemController.FPS);
                        // The one-argument overload puts the clip on the first track where it
                        // overlaps nothing, adding a track at the end if none fits, so pasted
                        // clips never overlap existing ones.
                        this.AddMediaFile((data.medialist as List<MediaFile>)[mediaidx]);
                    }
                    OnSetCurrentUndo();

                    // Second pass: each pasted clip is found again by reference in whatever track
                    // it landed on, and its position is selected. findflg and the break end both
                    // loops after the first match.
                    for (int medialoopidx = 0; medialoopidx < (data.medialist as List<MediaFile>).Count; medialoopidx++)
                    {
                        bool findflg = true;
                        for (int trackidx = 0; trackidx < this.Tracks.Count && findflg; trackidx++)
                        {
                            for (int middleidx = 0; middleidx < this.Tracks[trackidx].mediaList.Count && findflg; middleidx++)
                            {
                                if (Tracks[trackidx].mediaList[middleidx] == (data.medialist as List<MediaFile>)[medialoopidx])
                                {
                                    Tracks[trackidx].selectedItems.Add(middleidx);
                                    findflg = false;
                                    break;
                                }
                            }
                        }
                    }
                    Refresh();
                }
            }
        }

        /// <summary>
        /// 選択中のメディアを切り取り
        /// </summary>
        public void CutSelectedMedia()
        {
            // Copy must run before remove, because RemoveSelectedMedia disposes the selected clips
            // and clears the selections, leaving nothing to copy. The outer undo pair wraps the
            // inner pair that RemoveSelectedMedia raises itself.
            this.OnPushUndo();
            this.CopySelectedMedia();
            this.RemoveSelectedMedia();
            this.OnSetCurrentUndo();
        }
        /// <summary>
        /// 選択中のメディアを削除
        /// </summary>
        public void RemoveSelectedMedia()
        {
            this.OnPushUndo();
            {
                MediaFile item;

                for (int outeridx = 0; outeridx < Tracks.Count; outeridx++)
                {
                    // Removal is by object, while the selection holds positions. When
                    // selectedItems is ascending, walking it from the end removes higher positions
                    // first, so the lower positions still to be read point at the same clips.
                    for (int inneridx = Tracks[outeridx].selectedItems.Count - 1; inneridx >= 0; inneridx--)
                    {
                        item = Tracks[outeridx].mediaList[Tracks[outeridx].selectedItems[inneridx]];
                        Tracks[outeridx].mediaList.Remove(item);
                        // The clip is disposed once it is out of the list, so it must not be used
                        // again after this call.
                        item.Dispose();
                    }
                    // Clears the track's selection, because its positions refer to the list before
                    // the removals.
                    Tracks[outeridx].selectedItems.Clear();
                }
            }
            // RemoveMediaItem is raised once after all tracks are processed, not once per clip.
            this.OnRemoveMediaItem();
            this.OnSetCurrentUndo();
            Refresh();
        }

        /// <summary>
        /// Removes one given clip from one track, but only if the track contains it. No undo events
        /// are raised and the clip is not disposed. Selections are cleared first because they are
        /// positions that the removal would shift, and the list is re-sorted by start time
        /// afterwards.
        /// </summary>
        public void RemoveMediaFileFromPlugin(int trackID, MediaFile mf)
        {
            if (Tracks[trackID].mediaList.Contains(mf))
            {
                ClearSelections();
                Tracks[trackID].mediaList.Remove(mf);
                Tracks[trackID].mediaList.Sort(new MediaFileComparer_StartTime());
                OnRemoveMediaItem();
                Refresh();
            }
        }

        /// <summary>
        /// すべてのメディアを選択
        /// </summary>
        public void SelectAllMedia()
        {
            // Rebuilds each track's selection as 0..Count−1, so it is ascending and covers every
            // clip. An empty track ends with an empty selection.
            for (int trackidx = 0; trackidx < this.Tracks.Count; trackidx++)
            {
                this.Tracks[trackidx].selectedItems.Clear();
                for (int middleidx = 0; middleidx < this.Tracks[trackidx].mediaList.Count; middleidx++)
                {
                    this.Tracks[trackidx].selectedItems.Add(middleidx);
                }
            }
            Refresh();
        }
        /// <summary>
        /// 全ての選択解除
        /// </summary>
        public void ClearSelections()
        {
            // Clears only the selection lists; the clips stay. The one Refresh after the loop
            // repaints every track.
            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                this.Tracks[trackidx].selectedItems.Clear();
            }
            this.Refresh();
        }

        /// <summary>
        /// シーケンス全体の幅取得
        /// </summary>
        /// <returns></returns>
        public int GetMaxWidth()
        {
            // Finds the latest clip end (StartTime + Duration) over all tracks and converts it to
            // pixels: ticks → seconds → frames → KeyFrameSize.Width per frame. Example: an end at
            // 5 s with FPS 30 and a width of 6 gives 5 × 30 × 6 = 900. With no clips the result is
            // 0.
            long maxposition = 0;

            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                for (int middleidx = 0; middleidx < Tracks[trackidx].mediaList.Count; middleidx++)
                {
                    if (maxposition < Tracks[trackidx].mediaList[middleidx].StartTime + Tracks[trackidx].mediaList[middleidx].Duration)
                        maxposition = Tracks[trackidx].mediaList[middleidx].StartTime + Tracks[trackidx].mediaList[middleidx].Duration;
                }
            }
            // The int cast truncates any fraction of a pixel.
            return (int)(maxposition / (double)TimeSpan.TicksPerSecond * SystemController.FPS * SequenceControl.KeyFrameSize.Width);
        }

        /// <summary>
        /// オーディオメディアを新規追加
        /// </summary>
        /// <param name="mediafile"></param>
        public int AddMediaFile(MediaFile mediafile)
        {
            // Picks the first track, from index 0, on which the new clip overlaps no clip. Two
            // clips are apart when one ends at or before the other starts, so touching ends are
            // allowed. For example, an existing clip at 0–5 s does not block a new clip starting
            // at 5 s.
            int trackidx;
            bool findflg;

            // findflg starts false so that when there are no tracks at all, the code below creates
            // one.
            trackidx = 0;
            findflg = false;
            for (int outeridx = 0; outeridx < Tracks.Count; outeridx++)
            {
                findflg = true;
                for (int middleidx = 0; middleidx < Tracks[outeridx].mediaList.Count; middleidx++)
                {
                    if (!(Tracks[outeridx].mediaList[middleidx].StartTime + Tracks[outeridx].mediaList[middleidx].Duration <= mediafile.StartTime
                        || mediafile.StartTime + mediafile.Duration <= Tracks[outeridx].mediaList[middleidx].StartTime))
                    {
                        findflg = false;
                        break;
                    }
                }
                if (findflg)
                {
                    trackidx = outeridx;
                    break;
                }
            }
            // No track had room, so a new track is appended at the end and receives the clip.
            if (!findflg)
            {
                this.AddTrack();
                trackidx = Tracks.Count - 1;
            }

            // The undo pair brackets only the insert into the chosen track. AddMediaItem is raised
            // after it, with the clip, and the method returns the track index the clip went to.
            this.OnPushUndo();
            Tracks[trackidx].AddMediaFile(mediafile);
            this.OnSetCurrentUndo();
            this.OnAddMediaItem(mediafile);
            return trackidx;
        }
        /// <summary>
        /// オーディオメディアを新規追加
        /// </summary>
        /// <param name="mediafile"></param>
        public int AddMediaFile(MediaFile mediafile, int trackidx, bool forceadd)
        {
            // Places a clip on a requested track, creating empty tracks as needed. Unlike the
            // one-argument overload, it raises no undo or AddMediaItem events.
            int selectindex = 0;
            bool findflg;

            // Appends tracks until the requested index exists. For example, trackidx 3 with one
            // track adds three tracks.
            while (Tracks.Count <= trackidx)
            {
                this.AddTrack();
            }
            findflg = true;
            for (int middleidx = 0; middleidx < Tracks[trackidx].mediaList.Count; middleidx++)
            {
                // Same overlap rule as the one-argument overload, but applied only to the
                // requested track.
                if (!(Tracks[trackidx].mediaList[middleidx].StartTime + Tracks[trackidx].mediaList[middleidx].Duration <= mediafile.StartTime
                    || mediafile.StartTime + mediafile.Duration <= Tracks[trackidx].mediaList[middleidx].StartTime))
                {
                    findflg = false;
                    break;
                }
            }
            if (findflg)
            {
                selectindex = trackidx;
            }
            if (!findflg)
            {
                // On overlap with forceadd, a brand-new track is appended at the end of the list,
                // not next to trackidx, and its index is returned. Without forceadd the method
                // returns −1 and adds nothing, although any tracks created above remain.
                if (forceadd)
                {
                    this.AddTrack();
                    selectindex = Tracks.Count - 1;
                }
                else
                    return -1;
            }

            Tracks[selectindex].AddMediaFile(mediafile);
            return selectindex;
        }

        /// <summary>
        /// オーディオトラック追加
        /// </summary>
        /// <returns></returns>
        public void AddTrack()
        {
            // Row colours alternate by the index the new track will get: index 0 is even, 1 odd,
            // and so on.
            Color titlecolor, rowcolor;

            if (Tracks.Count % 2 == 0)
            {
                titlecolor = SequencePanel.EvenRowTitleColor;
                rowcolor = SequencePanel.EvenRowColor;
            }
            else
            {
                titlecolor = SequencePanel.OddRowTitleColor;
                rowcolor = SequencePanel.OddRowColor;
            }

            // The track gets its index in the list and this panel as its owner.
            AudioSequenceTrack track = new AudioSequenceTrack(this.Tracks.Count, this, titlecolor, rowcolor);
            // The panel's current SplitterDistance, which already includes the +1 from the setter,
            // is given straight to the track so the new row lines up with the others.
            track.SplitterDistance = this.SplitterDistance;
            this.Tracks.Add(track);
            this.Refresh();
        }
        /// <summary>
        /// オーディオトラック除去
        /// </summary>
        /// <returns></returns>
        public void RemoveTrack(int index, bool showmessage)
        {
            // An index outside the track list is ignored without any message.
            if (index >= 0 && index < Tracks.Count)
            {
                AudioSequenceTrack audiotrack = Tracks[index];
                bool removeflg = true;

                // The confirmation box is shown only when the track has clips and showmessage is
                // true; an empty track is removed without asking. The non-short-circuit &
                // evaluates both sides but gives the same result as &&.
                if (audiotrack.mediaList.Count > 0 & showmessage)
                {
                    // Only OK removes the track; Cancel or closing the box keeps it.
                    removeflg = (MessageBox.Show(this, Properties.Resources.RemoveAudioTrackMessage, Properties.Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK);
                }
                if (removeflg)
                {
                    // Each clip's wave data, when present, is disposed along with the clip before
                    // the list is cleared.
                    foreach (MediaFile audiofile in audiotrack.mediaList)
                    {
                        if (audiofile.WaveData != null)
                            audiofile.WaveData.Dispose();
                        audiofile.Dispose();
                    }
                    audiotrack.mediaList.Clear();
                    // Tracks after the removed one shift down by one position in the list.
                    Tracks.Remove(audiotrack);
                    // RemoveMediaItem is raised here without an undo pair, so a removal through
                    // this method creates no undo snapshot.
                    this.OnRemoveMediaItem();
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// Disposes every clip and its wave data on every track but keeps the tracks. There is no
        /// undo pair and no Refresh; only RemoveMediaItem is raised.
        /// </summary>
        public void RemoveAllMediaFile()
        {
            foreach (AudioSequenceTrack tracks in Tracks)
            {
                foreach (MediaFile media in tracks.mediaList)
                {
                    if (media.WaveData != null)
                        media.WaveData.Dispose();
                    media.Dispose();
                }
                tracks.mediaList.Clear();
            }
            this.OnRemoveMediaItem();
        }

        //Event
        protected override void OnPaint(PaintEventArgs e)
        {
            // パネル全体の描画
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 0, 0, this.Width, this.Height);
            // One-pixel dim line along the top edge of the panel.
            e.Graphics.DrawLine(Pens.DimGray, new Point(0, 0), new Point(this.Width - 1, 0));

            // フレームごとの描画の開始と終了のフレームを調べる。描画されないものはスキップする
            long framestartindex = (long)(this.Position / SequenceControl.KeyFrameSize.Width);
            // Position is a horizontal scroll offset in pixels, so dividing by the frame width
            // gives the first visible frame. The end frame adds the width of the area right of the
            // splitter, plus one for a partial frame. Example: Position 120, frame width 6, Width
            // 800, splitter 200 gives start 20 and end (120 + 600) / 6 + 1 = 121.
            if (framestartindex < 0) framestartindex = 0;
            long frameendindex = (int)((this.Position + this.Width - this.SplitterDistance) / SequenceControl.KeyFrameSize.Width + 1.0f);
            int drawframestartposy = 1, drawframestartposx;

            // タイトルバー描画
            e.Graphics.FillRectangle(titleBrush, 0, 0, this.Width, TitleHeight);
            // Title bar outline over the gradient fill, then the title text drawn with
            // antialiasing at a small inset.
            e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, this.Width, TitleHeight);
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            e.Graphics.DrawString(this.Title, this.Font, Brushes.Black, new PointF(4, 3));

            // 背景描画
            drawframestartposy = TitleHeight + 1;
            // Each track paints its row background at the running y and returns its own height, so
            // the rows stack below the title bar.
            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                drawframestartposy += Tracks[trackidx].OnPaintBackground(e, drawframestartposy);
            }

            // After the loop, the running y is the bottom of the last track in pixels, title bar
            // included.
            this.SequenceHeight = drawframestartposy;
            // The panel is stretched to at least the parent's height, so empty space below the
            // last track still belongs to this control and gets painted.
            if (this.SequenceHeight < this.Parent.Height)
            {
                this.Height = this.Parent.Height;
            }
            else
            {
                this.Height = this.SequenceHeight;
            }

            // 目盛線描画
            int framelineskip = (int)Math.Max(Math.Floor(12f / SequenceControl.KeyFrameSize.Width), 1);
            // framelineskip thins the grid so that lines stay about 12 px or more apart. Example:
            // frame width 3 gives floor(12 / 3) = 4, so every 4th frame is drawn; widths of 12 or
            // more give 1, so every frame is drawn.
            for (long frameindex = framestartindex; frameindex < frameendindex; frameindex++)
            {
                if (frameindex % framelineskip == 0)
                {
                    // Lines sit at the right edge of each frame: (frameindex + 1) × width, moved
                    // left by the scroll and right by the splitter.
                    drawframestartposx = (int)((frameindex + 1) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance);
                    // Only lines inside the invalidated clip rectangle are filled; each is a
                    // one-pixel bar from below the title bar down to SequenceHeight.
                    if (e.ClipRectangle.Left <= drawframestartposx && drawframestartposx <= e.ClipRectangle.Right)
                        e.Graphics.FillRectangle(AudioSequencePanel.framelineBrush, drawframestartposx - 0.5f, TitleHeight + 1, 1, SequenceHeight - TitleHeight - 1);
                }
            }

            // メディアアイテム描画
            drawframestartposy = TitleHeight + 1;
            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                // Clips are drawn after the grid so that they cover the frame lines.
                drawframestartposy += Tracks[trackidx].OnPaintMediaItem(e, drawframestartposy);
            }

            // タイトル描画
            drawframestartposy = TitleHeight + 1;
            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                // Track titles are drawn last, so they sit on top of backgrounds, grid lines and
                // clips.
                drawframestartposy += Tracks[trackidx].OnPaintTitle(e, drawframestartposy);
            }

            // 残りを描画
            if (this.Parent.Height > this.Height)
                e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 0, this.SequenceHeight, this.Width, this.Height - this.SequenceHeight);

            // The rubber band is drawn as four dashed lines, only while a range drag is in
            // progress, from the rectangle SetRange last computed.
            if (this.operation == MouseOperationType.RangeDrag)
            {
                e.Graphics.DrawLine(this.rangeSelectPen, rangeRectangle.Left, rangeRectangle.Top, rangeRectangle.Right, rangeRectangle.Top);
                e.Graphics.DrawLine(this.rangeSelectPen, rangeRectangle.Right, rangeRectangle.Top, rangeRectangle.Right, rangeRectangle.Bottom);
                e.Graphics.DrawLine(this.rangeSelectPen, rangeRectangle.Left, rangeRectangle.Bottom, rangeRectangle.Right, rangeRectangle.Bottom);
                e.Graphics.DrawLine(this.rangeSelectPen, rangeRectangle.Left, rangeRectangle.Top, rangeRectangle.Left, rangeRectangle.Bottom);
            }
        }


        /// <summary>
        /// 親クラスのマウスダウン操作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Stays as the result when no track contains the click point, which leads to the
            // range-drag branch below.
            MouseDownInfo downinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);

            // The screen position is kept as well, because the timeline drag scrolls the parent,
            // and that moves this control under the cursor.
            this.mouseDownPosition = e.Location;
            this.mouseScreenPosition = PointToScreen(e.Location);

            // 中クリックはタイムラインドラッグ
            if (e.Button == MouseButtons.Middle)
            {
                // A middle-button press starts a timeline drag: it records the current scroll
                // Position and the parent's vertical scroll, then returns before any selection or
                // clip handling.
                this.operation = MouseOperationType.TimelineDrag;
                Cursor.Current = Cursors.NoMove2D;
                this.downPositionX = Position;
                this.downPositionY = (Parent as SequenceContentPanel).AutoScrollPosition.Y;

                return;
            }

            // Recomputes rangeRectangle from the new press point and the last recorded mouse
            // position.
            this.SetRange();

            // どのトラックをクリックしているか調べる。調べて操作の初期化
            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                // The first track whose area contains the point handles the press, and its result
                // decides the operation below.
                if (Tracks[trackidx].Contains(e.Location))
                {
                    downinfo = Tracks[trackidx].OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.Location.X, e.Location.Y, e.Delta));
                    break;
                }
            }

            // マウスシフトが押されていない　かつ　選択アイテムが押されていないならばすべての選択解除
            if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0 && !downinfo.selected)
            {
                // Without Shift or Ctrl, and when the press did not land on an already selected
                // clip, every selection is cleared. The press is then handed to the track a second
                // time, now with all selections empty.
                foreach (var track in Tracks)
                {
                    track.ClearSelections();
                }
                for (int i = 0; i < Tracks.Count; i++)
                {
                    if (Tracks[i].Contains(e.Location))
                    {
                        downinfo = Tracks[i].OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.Location.X, e.Location.Y, e.Delta));
                        break;
                    }
                }
            }

            // A press that did not hit a clip on any track starts a rubber-band range selection.
            if (!downinfo.success)
            {
                operation = MouseOperationType.RangeDrag;
            }
            else if (e.Button == MouseButtons.Left)
            {
                operation = MouseOperationType.ItemDrag;
                // The drag anchor's X is in content pixels (mouse X plus scroll Position). Its Y
                // is a row number from integer division by the track height. Example: with rows 20
                // px high and TitleHeight 16, a mouse Y of 57 gives (57 − 16) / 20 = 2.
                dragStartPosition = new PointL(mouseDownPosition.X + Position, (mouseDownPosition.Y - TitleHeight) / AudioSequenceTrack.AudioHeight);
                // The accumulated shifts start at zero. Each move event later applies only the
                // difference between the total drag and what was already applied.
                dragPrevious_X = 0;
                dragPrevious_Y = 0;
                dragCount = 0;
                this.itemmoved = false;

                // Clips and selection positions are sorted before the drag, because the move
                // checks treat mediaList[idx − 1] and mediaList[idx + 1] as time neighbours and
                // walk selections in order.
                foreach (var tracks in Tracks)
                {
                    tracks.SortMediaItem();
                    tracks.selectedItems.Sort();
                    dragCount += tracks.selectedItems.Count;
                    if (tracks.selectedItems.Count > 0)
                    {
                        // dragMediaFile ends up as the last selected clip of the last track that
                        // has a selection. The tooltip uses it only when exactly one clip is
                        // selected.
                        dragMediaFile = tracks.mediaList[tracks.selectedItems[tracks.selectedItems.Count - 1]];
                    }
                }
                if (dragCount == 1)
                {
                    // マウスドラッグメディア表示
                    dragToolTip.Show(dragMediaFile.FileName, this);
                }
                // Undo is pushed when the drag starts. OnMouseUp raises the matching
                // SetCurrentUndo only for ItemDrag.
                OnPushUndo();
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right-clicking a clip opens a menu with a properties entry and a delete entry;
                // the mouse operation is not changed by this branch.
                ContextMenuStrip menu = new ContextMenuStrip() 
                { 
                    Items = {
                                { Properties.Resources.AudioPropertyMenuText, Properties.Resources.Property_s, SetAudioStartPoint },
                                { Properties.Resources.RemoveAudioMenuText, Properties.Resources.Delete, RemoveAudio }
                            } 
                };
                menu.Show(this, e.Location);
            }

            // After any press the panel repaints and hands focus to the parent panel.
            Refresh();
            Parent.Focus();
        }
        /// <summary>
        /// Opens the audio property dialog. The form is disposed by the using block after the
        /// dialog closes.
        /// </summary>
        private void SetAudioStartPoint(object obj, EventArgs args)
        {
            using (var form = new AudioPropertyForm())
            {
                // 選択されているアイテムが１つならその設定で初期化する
                int selectedcount = 0;
                MediaFile media = null;
                for (var trackidx = 0; trackidx < this.Tracks.Count; trackidx++)
                {
                    selectedcount += this.Tracks[trackidx].selectedItems.Count;
                    // media becomes the last selected clip of the last track with a selection,
                    // with a bounds check on the position. The dialog is prefilled from it only
                    // when exactly one clip is selected in total.
                    if (this.Tracks[trackidx].selectedItems.Count > 0 && this.Tracks[trackidx].selectedItems[this.Tracks[trackidx].selectedItems.Count - 1] < this.Tracks[trackidx].mediaList.Count)
                        media = this.Tracks[trackidx].mediaList[this.Tracks[trackidx].selectedItems[this.Tracks[trackidx].selectedItems.Count - 1]];
                }

                if (selectedcount == 1 && media != null)
                {
                    form.SetMediaFile(media);
                }

                // On OK, each track applies the dialog values to its own selected clips, so
                // several clips can be changed at once. ItemMoved is then raised; no undo pair is
                // raised here.
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    for (var trackidx = 0; trackidx < this.Tracks.Count; trackidx++)
                        this.Tracks[trackidx].SetSelectedAudioProperty(form.StarthFrame, form.LocalStartTime, form.Volume, form.FadeInSec, form.FadeOutSec);
                    this.OnItemMoved();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Context-menu handler; it removes every selected clip, with its own undo pair.
        /// </summary>
        private void RemoveAudio(object obj, EventArgs args)
        {
            this.RemoveSelectedMedia();
        }

        /// <summary>
        /// 親クラスのマウス移動操作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            mousePosition = e.Location;

            // Every track receives the move, because |= does not short-circuit. If any track
            // reports that it handled the move, the panel's own drag handling is skipped for this
            // event.
            bool findflg = false;
            foreach (var track in Tracks)
            {
                findflg |= track.OnMouseMove(e);
            }

            if (!findflg)
            {
                switch (operation)
                {
                    case MouseOperationType.RangeDrag:
                        // The rectangle is rebuilt from the press point to the current point.
                        // Without Shift or Ctrl the selection is reset on each move, so it tracks
                        // the current rectangle only; with them, clips caught by the rectangle are
                        // added.
                        this.SetRange();
                        if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
                        {
                            foreach (var track in Tracks)
                            {
                                track.ClearSelections();
                            }
                        }
                        findflg = false;
                        foreach (var track in Tracks)
                        {
                            findflg |= track.SelectRange(rangeRectangle);
                        }
                        this.Refresh();
                        break;

                    case MouseOperationType.ItemDrag:
                        {
                            // ドラッグ量を求める
                            PointL mousepos = new PointL(mousePosition.X + Position, (mousePosition.Y - TitleHeight) / AudioSequenceTrack.AudioHeight);
                            // The pixel distance from the drag anchor is converted to ticks
                            // (pixels ÷ (width × FPS) seconds), minus what was already applied.
                            // Example: width 6, FPS 30 and 12 px from the anchor give 12 ×
                            // 10,000,000 / 180 = 666,666 ticks. With 333,333 already applied, this
                            // event moves 333,333.
                            long move_offset_x = (long)((mousepos.X - dragStartPosition.X) * TimeSpan.TicksPerSecond / (SequenceControl.KeyFrameSize.Width * SystemController.FPS)) - dragPrevious_X;
                            // The same idea in whole track rows: total rows from the anchor minus
                            // rows already moved.
                            int move_offset_y = (int)(mousepos.Y - dragStartPosition.Y - dragPrevious_Y);

                            // 移動可能かチェック
                            bool movex = true;
                            bool movey = true;
                            {
                                int mediaidx;
                                MediaFile movemedia, basemedia;
                                // The horizontal check clamps move_offset_x so that no selected
                                // clip would run into an unselected neighbour on its own track.
                                for (int i = 0; i < Tracks.Count && movey; i++)
                                {
                                    if (Tracks[i].selectedItems.Count > 0)
                                    {
                                        if (move_offset_x < 0)
                                        {
                                            // If the only selected clip is at index 0, nothing
                                            // sits before it on this track, so a leftward move is
                                            // not clamped here. Skipping index 0 in the loop also
                                            // keeps mediaIdx - 1 from being read at -1.
                                            if (Tracks[i].selectedItems[Tracks[i].selectedItems.Count - 1] != 0)
                                            {
                                                // While the offset is still negative, each selected
                                                // clip whose unselected left neighbour would be
                                                // overlapped raises the offset to just reach that
                                                // neighbour's end. Example: the neighbour ends at 4
                                                // s and the clip starts at 5 s; a request of −2 s
                                                // becomes −1 s.
                                                for (int middleidx = 0; middleidx < Tracks[i].selectedItems.Count && movey && move_offset_x < 0; middleidx++)
                                                {
                                                    mediaidx = Tracks[i].selectedItems[middleidx];
                                                    if (mediaidx != 0
                                                        && Tracks[i].mediaList[mediaidx - 1].StartTime + Tracks[i].mediaList[mediaidx - 1].Duration > Tracks[i].mediaList[mediaidx].StartTime + move_offset_x
                                                        && !Tracks[i].selectedItems.Contains(mediaidx - 1))
                                                    {
                                                        move_offset_x = Math.Max(move_offset_x, Tracks[i].mediaList[mediaidx - 1].StartTime + Tracks[i].mediaList[mediaidx - 1].Duration - Tracks[i].mediaList[mediaidx].StartTime);
                                                    }
                                                }
                                            }
                                        }
                                        else if (move_offset_x > 0)
                                        {
                                            // While the offset is still positive, a selected clip
                                            // that would pass the start of its unselected right
                                            // neighbour cuts the offset down to the gap. The
                                            // condition makes that gap smaller than the offset.
                                            // Example: the clip ends at 5 s and the next clip
                                            // starts at 5.5 s; a request of +1 s becomes +0.5 s.
                                            for (int middleidx = 0; middleidx < Tracks[i].selectedItems.Count && movey && move_offset_x > 0; middleidx++)
                                            {
                                                mediaidx = Tracks[i].selectedItems[middleidx];
                                                if (mediaidx != Tracks[i].mediaList.Count - 1
                                                    && Tracks[i].mediaList[mediaidx].StartTime + Tracks[i].mediaList[mediaidx].Duration + move_offset_x > Tracks[i].mediaList[mediaidx + 1].StartTime
                                                    && !Tracks[i].selectedItems.Contains(mediaidx + 1))
                                                {
                                                    move_offset_x = Tracks[i].mediaList[mediaidx + 1].StartTime - (Tracks[i].mediaList[mediaidx].StartTime + Tracks[i].mediaList[mediaidx].Duration);
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Vertical check: the move between tracks is blocked when any
                                // selected clip would leave the track range or touch an unselected
                                // clip on its target track.
                                for (int i = 0; i < Tracks.Count && movex; i++)
                                {
                                    if (Tracks[i].selectedItems.Count > 0)
                                    {
                                        if (move_offset_y < 0)
                                        {
                                            // A selection on track 0 cannot go up, so moving up is
                                            // blocked for the whole selection.
                                            if (i == 0)
                                            {
                                                if (Tracks[i].selectedItems.Count > 0)
                                                {
                                                    movex = false;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                for (int middleidx = 0; middleidx < Tracks[i].selectedItems.Count && movex; middleidx++)
                                                {
                                                    if (i + move_offset_y < 0)
                                                    {
                                                        movex = false;
                                                        break;
                                                    }
                                                    movemedia = Tracks[i].mediaList[Tracks[i].selectedItems[middleidx]];
                                                    // This overlap test uses >= and <=, so clips that
                                                    // only touch end to start also block the move
                                                    // between tracks, unlike the placement rule in
                                                    // AddMediaFile.
                                                    for (int outeridx = 0; outeridx < Tracks[i + move_offset_y].mediaList.Count; outeridx++)
                                                    {
                                                        basemedia = Tracks[i + move_offset_y].mediaList[outeridx];
                                                        if (!Tracks[i + move_offset_y].selectedItems.Contains(outeridx)
                                                            && movemedia.StartTime + movemedia.Duration >= basemedia.StartTime
                                                            && movemedia.StartTime <= basemedia.StartTime + basemedia.Duration)
                                                        {
                                                            movex = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // This branch also runs when the vertical offset is
                                            // zero. movex is read only when the offset is
                                            // non-zero, so the result then has no effect. A
                                            // selection on the last track cannot go down.
                                            if (i == Tracks.Count - 1)
                                            {
                                                if (Tracks[i].selectedItems.Count > 0)
                                                {
                                                    movex = false;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                for (int middleidx = 0; middleidx < Tracks[i].selectedItems.Count && movex; middleidx++)
                                                {
                                                    if (i + move_offset_y >= Tracks.Count)
                                                    {
                                                        movex = false;
                                                        break;
                                                    }
                                                    movemedia = Tracks[i].mediaList[Tracks[i].selectedItems[middleidx]];
                                                    for (int outeridx = 0; outeridx < Tracks[i + move_offset_y].mediaList.Count; outeridx++)
                                                    {
                                                        basemedia = Tracks[i + move_offset_y].mediaList[outeridx];
                                                        if (!Tracks[i + move_offset_y].selectedItems.Contains(outeridx)
                                                            && movemedia.StartTime + movemedia.Duration >= basemedia.StartTime
                                                            && movemedia.StartTime <= basemedia.StartTime + basemedia.Duration)
                                                        {
                                                            movex = false;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The clamped offset is added to every selected clip on all tracks and
                            // added to dragPrevious_X. ItemMoving is raised on each such step.
                            if (movey && move_offset_x != 0)
                            {
                                for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
                                    for (int middleidx = 0; middleidx < Tracks[trackidx].selectedItems.Count; middleidx++)
                                    {
                                        Tracks[trackidx].mediaList[Tracks[trackidx].selectedItems[middleidx]].StartTime += move_offset_x;
                                    }

                                dragPrevious_X += move_offset_x;
                                this.itemmoved = true;
                                this.OnItemMoving();
                            }

                            // 移動描画
                            int[] itemcount = new int[Tracks.Count];
                            // A move between tracks appends each selected clip to its target track
                            // and selects it there. itemcount records how many selection entries
                            // the source track had before receiving clips from its neighbour.
                            if (movex && move_offset_y != 0)
                            {
                                int itemidx;

                                if (move_offset_y < 0)
                                {
                                    // Moving up, the source tracks are processed from the top
                                    // down. Each track gives away its own selected clips before it
                                    // receives clips from the track below, so its first itemcount
                                    // selection entries are always its originals.
                                    for (int trackidx = 1; trackidx < Tracks.Count; trackidx++)
                                    {
                                        for (int middleidx = Tracks[trackidx].selectedItems.Count - 1; middleidx >= 0; middleidx--)
                                        {
                                            itemcount[trackidx] = Tracks[trackidx].selectedItems.Count;
                                            Tracks[trackidx + move_offset_y].mediaList.Add(Tracks[trackidx].mediaList[Tracks[trackidx].selectedItems[middleidx]]);
                                            Tracks[trackidx + move_offset_y].selectedItems.Add(Tracks[trackidx + move_offset_y].mediaList.Count - 1);
                                        }
                                    }
                                    for (int trackidx = 1; trackidx < Tracks.Count; trackidx++)
                                    {
                                        // The clips a track received were appended after all its
                                        // originals. Once the originals are removed, they shift
                                        // down by itemcount, so their selection positions are
                                        // lowered first.
                                        for (int middleidx = itemcount[trackidx]; middleidx < Tracks[trackidx].selectedItems.Count; middleidx++)
                                        {
                                            Tracks[trackidx].selectedItems[middleidx] -= itemcount[trackidx];
                                        }
                                        // The originals are removed from the highest position
                                        // down, so the lower positions still to be removed stay
                                        // valid.
                                        for (int middleidx = itemcount[trackidx] - 1; middleidx >= 0; middleidx--)
                                        {
                                            itemidx = Tracks[trackidx].selectedItems[middleidx];
                                            Tracks[trackidx].selectedItems.Remove(itemidx);
                                            Tracks[trackidx].mediaList.RemoveAt(itemidx);
                                        }
                                    }
                                }
                                else
                                {
                                    // Moving down mirrors the upward case. Tracks are processed
                                    // from the second-to-last upwards, so each gives away its
                                    // clips before receiving from the track above.
                                    for (int trackidx = Tracks.Count - 2; trackidx >= 0; trackidx--)
                                    {
                                        for (int middleidx = Tracks[trackidx].selectedItems.Count - 1; middleidx >= 0; middleidx--)
                                        {
                                            itemcount[trackidx] = Tracks[trackidx].selectedItems.Count;
                                            Tracks[trackidx + move_offset_y].mediaList.Add(Tracks[trackidx].mediaList[Tracks[trackidx].selectedItems[middleidx]]);
                                            Tracks[trackidx + move_offset_y].selectedItems.Add(Tracks[trackidx + move_offset_y].mediaList.Count - 1);
                                        }
                                    }
                                    for (int trackidx = Tracks.Count - 2; trackidx >= 0; trackidx--)
                                    {
                                        for (int middleidx = itemcount[trackidx]; middleidx < Tracks[trackidx].selectedItems.Count; middleidx++)
                                        {
                                            Tracks[trackidx].selectedItems[middleidx] -= itemcount[trackidx];
                                        }
                                        for (int middleidx = itemcount[trackidx] - 1; middleidx >= 0; middleidx--)
                                        {
                                            itemidx = Tracks[trackidx].selectedItems[middleidx];
                                            Tracks[trackidx].selectedItems.Remove(itemidx);
                                            Tracks[trackidx].mediaList.RemoveAt(itemidx);
                                        }
                                    }
                                }
                                dragPrevious_Y += move_offset_y;

                                // The received clips were appended at the end, so clips and
                                // selections are re-sorted to restore the order that the neighbour
                                // checks rely on.
                                foreach (var tracks in Tracks)
                                {
                                    tracks.SortMediaItem();
                                    tracks.selectedItems.Sort();
                                }

                                this.itemmoved = true;
                            }

                            // The single-clip tooltip follows the cursor, 20 px below it.
                            if (dragCount == 1)
                                dragToolTip.Show(dragMediaFile.FileName, this, new Point(e.Location.X, e.Location.Y + 20));

                            Refresh();
                            break;
                        }

                    case MouseOperationType.TimelineDrag:
                        // マウスの移動ベクトルをコントロールの移動に変換
                        int diff = 0;

                        // Dragging right by 30 px from the press point lowers Position by 30, so
                        // the content follows the hand. The Position setter clamps the result at
                        // 0.
                        Position = this.downPositionX + (this.mouseDownPosition.X - mousePosition.X);

                        // 上方向の更新を実施しない場合、コントロールの二重移動が発生してしまうので、何かしらの表示変更を加えてInvalidate(移動先に再配置)させる
                        if (diff == 0)
                        {
                            // Screen coordinates are used because scrolling the parent moves this
                            // control, which would shift client coordinates under a still cursor.
                            int mousepositionnow = PointToScreen(e.Location).Y;
                            (Parent as SequenceContentPanel).AutoScrollPosition = new Point(-AutoScrollPosition.X, -this.downPositionY + this.mouseScreenPosition.Y - mousepositionnow);
                        }
                        this.Refresh();
                        break;
                }
            }

            base.OnMouseMove(e);
        }


        /// <summary>
        /// 親クラスのマウスリリース操作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // 移動時の情報を初期化
            if (this.operation != MouseOperationType.None)
            {
                // Drag state is reset only when an operation was active. itemmoved is cleared in
                // every case, and every track always receives the release afterwards.
                Cursor.Current = Cursors.Default;
                dragStartPosition = new PointL(0, 0);
                if (dragToolTip.Active)
                    dragToolTip.Hide(this);
                // ItemMoved is raised only if the drag actually shifted something, so a click that
                // does not move a clip leaves ItemMoved unraised.
                if (itemmoved)
                    OnItemMoved();
                // Closes the undo step opened on mouse down. Only ItemDrag opened one.
                if (this.operation == MouseOperationType.ItemDrag)
                    this.OnSetCurrentUndo();
                operation = MouseOperationType.None;
                this.Refresh();
            }
            this.itemmoved = false;

            foreach (var track in Tracks)
            {
                track.OnMouseUp(e);
            }
        }



        /// <summary>
        /// Turns the press point and the current point into a rectangle with non-negative width and
        /// height, whatever the drag direction. Example: press at (100, 50) and mouse at (40, 80)
        /// give X 40, Width 60, Y 50, Height 30.
        /// </summary>
        protected void SetRange()
        {
            if (mouseDownPosition.X < mousePosition.X)
            {
                rangeRectangle.X = mouseDownPosition.X;
                rangeRectangle.Width = mousePosition.X - mouseDownPosition.X;
            }
            else
            {
                rangeRectangle.X = mousePosition.X;
                rangeRectangle.Width = mouseDownPosition.X - mousePosition.X;
            }
            if (mouseDownPosition.Y < mousePosition.Y)
            {
                rangeRectangle.Y = mouseDownPosition.Y;
                rangeRectangle.Height = mousePosition.Y - mouseDownPosition.Y;
            }
            else
            {
                rangeRectangle.Y = mousePosition.Y;
                rangeRectangle.Height = mouseDownPosition.Y - mousePosition.Y;
            }
        }

        /// <summary>
        /// Together with the setter's own +1, the stored value becomes distance + 2. For example,
        /// 200 is stored as 202 and passed to every track.
        /// </summary>
        public void MoveSplitter(int distance)
        {
            this.SplitterDistance = distance + 1;
        }

        //Event
        public event SplitterEventHandler SplitterMoved;
        public event ControlEventHandler MovePosition;
        public event MediaFileEventHandler AddMediaItem;
        public event ControlEventHandler RemoveMediaItem;
        public event ControlEventHandler ItemMoved;
        public event ControlEventHandler ItemMoving;
        public event ControlEventHandler PushUndo;
        public event ControlEventHandler SetCurrentUndo;

        /// <summary>
        /// Each raiser checks for subscribers, so raising an event with no handlers does nothing.
        /// </summary>
        protected virtual void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.SplitterMoved != null)
                this.SplitterMoved(sender, e);
        }
        protected virtual void OnMovePosition()
        {
            if (this.MovePosition != null)
                this.MovePosition(this, new ControlEventArgs(this));
        }
        protected virtual void OnAddMediaItem(MediaFile media)
        {
            if (this.AddMediaItem != null)
                this.AddMediaItem(media);
        }
        protected virtual void OnRemoveMediaItem() //Remove=削除で選択解除
        {                                          //spaceキーでの配置撤回処理にも使用
            if (this.RemoveMediaItem != null)
                this.RemoveMediaItem(this, new ControlEventArgs(this));
        }
        protected virtual void OnItemMoved()
        {
            if (this.ItemMoved != null)
                this.ItemMoved(this, new ControlEventArgs(this));
        }
        protected virtual void OnItemMoving() //Drag時
        {
            if (this.ItemMoving != null)
                this.ItemMoving(this, new ControlEventArgs(this));
        }
        /// <summary>
        /// PushUndo is raised before an edit and SetCurrentUndo after it. AddMediaFile, PasteMedia,
        /// CutSelectedMedia, RemoveSelectedMedia and an item drag (from mouse down to mouse up)
        /// each raise the pair.
        /// </summary>
        protected void OnPushUndo()
        {
            if (this.PushUndo != null)
                this.PushUndo(this, new ControlEventArgs(this));
        }
        protected void OnSetCurrentUndo()
        {
            if (this.SetCurrentUndo != null)
                this.SetCurrentUndo(this, new ControlEventArgs(this));
        }

        //property
        public string Title
        {
            get
            {
                // The panel title is picked by the current UI language: Japanese text for ja and
                // English for any other value.
                return SystemController.Language == Language.ja ? "オーディオ" : "Audio";
            }
        }
        public int SplitterDistance
        {
            get
            {
                return splitterdist;
            }
            set
            {
                // Stores value + 1, so writing back a value that was read raises it by one. Every
                // track gets the stored value, then the panel repaints.
                this.splitterdist = value + 1;

                foreach (var tracks in this.Tracks)
                {
                    tracks.SplitterDistance = this.splitterdist;
                }
                this.Refresh();
            }
        }
        public virtual long Position
        {
            get
            {
                return position;
            }
            set
            {
                // Negative values are clamped to 0. Setting the current value again does nothing,
                // so the tracks and MovePosition subscribers are updated only on a real change.
                if (value < 0) value = 0;
                if (position != value)
                {
                    position = value;
                    foreach (var tracks in Tracks)
                    {
                        tracks.Position = value;
                    }
                    OnMovePosition();
                }
            }
        }

    }
}
