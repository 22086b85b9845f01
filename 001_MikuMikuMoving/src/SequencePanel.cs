/*
 * Hosts a vertical stack of track controls and draws a keyframe timeline: a title column left of
 * SplitterDistance and a frame grid to its right, scrolled sideways by Position in pixels. Most
 * public methods pass the same call to every control in SequenceControls and then repaint.
 * SplitterDistance, MarkerPosition and Position are stored here and pushed into every child, so
 * children always share one horizontal layout. Mouse input follows the order down, move, up:
 * OnMouseDown picks a mode in operation, OnMouseMove acts on it, and OnMouseUp resets it. Keyframe
 * drags raise start, then push or clear undo events. GrowOnlyPanel never reports a preferred size
 * smaller than its current size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// A panel that sets its own height in its paint (the sequence, audio and caption panels).
    /// </summary>
    class GrowOnlyPanel : Panel
    {
        // AutoSizeMode.GrowOnly: the panel grows to fit but keeps the size set on it (its paint sets the height). Mono's
        // layout ignores the mode and shrank it again after each paint, so that it painted without end.
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);
            // Each dimension takes the larger of the base preferred size and the current size. For
            // example, a base of 200x50 with a current size of 200x600 returns 200x600, so the
            // height set by PaintSequences survives layout.
            return new Size(Math.Max(size.Width, Width), Math.Max(size.Height, Height));
        }
    }

    /// <summary>
    /// シーケンスオブジェクトコントロールのパネル
    /// キーフレームの操作、トラック
    /// </summary>
    class SequencePanel : GrowOnlyPanel
    {
        /// <summary>
        /// Horizontal scroll offset in pixels, not frames: PaintSequences divides it by the
        /// keyframe width to get the first visible frame. The Position setter keeps it at zero or
        /// above.
        /// </summary>
        protected long position;
        /// <summary>
        /// The getter returns DisplayName, while the setter only writes base.Text, so assigning
        /// Text does not change what Text later returns.
        /// </summary>
        public override string Text
        {
            get
            {
                return DisplayName;
            }
            set
            {
                base.Text = value;
            }
        }

        public string DisplayName { get; set; }
        public string DisplayEnglishName { get; protected set; }
        /// <summary>
        /// Frame number of the current marker. PaintSequences compares each grid frame with it to
        /// draw the highlighted current-frame line.
        /// </summary>
        protected long markerPos;
        /// <summary>
        /// X pixel where the title column ends and the frame area begins. All frame-to-pixel
        /// conversions in this class add or subtract it.
        /// </summary>
        protected int splitterdist;
        /// <summary>
        /// Set while a mouse-down is being handled and during range-drag moves. OnPaintBackground
        /// does nothing while it is true.
        /// </summary>
        public bool RestrictPaint { get; set; }
        /// <summary>
        /// When true, OnPaint still draws the frame area but skips the titles, the filler below the
        /// tracks and the range rectangle.
        /// </summary>
        public bool NoPaint { get; set; }
        /// <summary>
        /// Current mouse mode. OnMouseDown sets it, OnMouseMove switches on it, and OnMouseUp and
        /// OnMouseDoubleClick put it back to None.
        /// </summary>
        public MouseOperationType operation;

        protected Point mouseDownPosition;
        /// <summary>
        /// Range anchor. X is stored in content coordinates (client x plus Position), so the anchor
        /// stays on the same frame while the timeline autoscrolls during the drag.
        /// </summary>
        protected PointL rangeStartPosition;
        protected Point mousePosition;
        /// <summary>
        /// Position and vertical scroll value captured at a middle-button press. TimelineDrag
        /// offsets these by how far the cursor has travelled.
        /// </summary>
        protected long downPositionX;
        protected int downPositionY;
        /// <summary>
        /// Press point in screen coordinates. The vertical pan compares screen y, because the panel
        /// itself moves as the page scrolls and client y would shift under the cursor.
        /// </summary>
        protected Point mouseScreenPosition;
        /// <summary>
        /// Set during an item drag once any child reports that a keyframe moved. OnMouseUp uses it
        /// to choose between the push-undo and clear-undo events.
        /// </summary>
        protected bool moved;

        protected Pen rangeSelectPen;
        public List<SequenceControl> SequenceControls;
        public MotionClipSequenceTrack MotionClipTrack;
        public static Color EvenRowTitleColor { get; private set; }
        public static Color OddRowTitleColor { get; private set; }
        public static Color EvenRowColor { get; private set; }
        public static Color OddRowColor { get; private set; }
        public static Color FolderRowTitleColor { get; private set; }
        public static Color FolderRowColor { get; private set; }
        public static Color EvenRowStageTitleColor { get; private set; }
        public static Color OddRowStageTitleColor { get; private set; }
        public static Color EvenRowStageColor { get; private set; }
        public static Color OddRowStageColor { get; private set; }

        /// <summary>
        /// Frame under the press point when an item drag starts. It is not updated during the drag,
        /// so each move passes the total offset from the press to the children.
        /// </summary>
        protected long dragCurrentFrame;
        /// <summary>
        /// Normalised range-selection box kept by SetRange: X and Width are in content coordinates,
        /// Y and Height in client coordinates.
        /// </summary>
        protected RectangleL rangeRectangle;
        public int Count { get; protected set; }
        /// <summary>
        /// Total painted height of all tracks plus the 1 px top line. AddTrack and InsertTrack add
        /// to it, and PaintSequences recomputes it on every paint.
        /// </summary>
        public int SequenceHeight { get; protected set; }            
        public static Brush framelineBrush;
        public static Brush frameline5Brush;
        public static Brush currentlienBrush;
        /// <summary>
        /// Alternating row colours, plus a separate pair for stage tracks. InsertStageBoneTrack and
        /// InsertStageCameraTrack choose between the even and odd stage pair by the parity of the
        /// stage number.
        /// </summary>
        static SequencePanel()
        {
            EvenRowTitleColor = Color.FromArgb(190, 202, 229);
            EvenRowColor = Color.FromArgb(105, 117, 134);
            OddRowTitleColor = Color.FromArgb(212, 217, 229);
            OddRowColor = Color.FromArgb(127, 132, 138);

            FolderRowTitleColor = Color.FromArgb(162, 167, 179);
            FolderRowColor = Color.FromArgb(67, 72, 78);
            EvenRowStageTitleColor = Color.FromArgb(170, 182, 219);
            EvenRowStageColor = Color.FromArgb(95, 107, 124);
            OddRowStageTitleColor = Color.FromArgb(192, 197, 219);
            OddRowStageColor = Color.FromArgb(117, 122, 128);

            framelineBrush = Brushes.DarkGray;
            frameline5Brush = Brushes.CornflowerBlue;
            currentlienBrush = Brushes.YellowGreen;
        }
        //コンストラクタ1
        public SequencePanel(string name, string engname)
        {
            // The styles make the control paint everything itself, in OnPaint and into a buffer.
            // With Opaque, WinForms does not clear the background first, which is why OnPaint
            // fills the area below the tracks itself. AutoSize together with GrowOnlyPanel lets
            // the height set in PaintSequences stick.
            this.DisplayName = name;
            this.DisplayEnglishName = engname;
            this.SequenceHeight = 0;
            this.Count = 0;
            this.SequenceControls = new List<SequenceControl>();
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.AutoSize = true;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.Opaque, true);
            RestrictPaint = false;
            this.operation = MouseOperationType.None;
            this.rangeRectangle = new RectangleL();
            // Orange dashed 2 px pen used only to outline the range rectangle during RangeDrag.
            rangeSelectPen = new Pen(Color.Orange, 2);
            rangeSelectPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        }
        //選択中トラックを取得
        public List<SequenceControl> GetSelectedTracks()
        {
            // Concatenates each child's selected tracks in SequenceControls order and skips
            // children that return null. The result is an empty list, never null, when nothing is
            // selected.
            List<SequenceControl> ret;
            List<SequenceControl> allret = new List<SequenceControl>();
            foreach (SequenceControl seq in SequenceControls)
            {
                ret = seq.GetSelectedTracks();
                if (ret != null)
                {
                    allret.AddRange(ret);
                }
            }
            return allret;
        }
        //選択中のキーフレームを取得
        public CopiedData GetSelectedKeyFrames(bool force)
        {
            // Merges each child's copied selection into one nested map of id, then type, then
            // name, then frame, then list of FrameData. A new id is added only if it holds at
            // least one FrameData. Under an existing id, a missing type, name or frame is added
            // whole, and an existing frame's list has the new items appended. Count is the sum
            // over all children, and the centre is the Position of the last child that returned
            // data.
            Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> allfdata
             = new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();
            Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> fdata;
            CopiedData copdat;
            SlimDX.Vector3 kfCenter = SlimDX.Vector3.Zero;
            int count = 0;

            // An InvalidOperationException raised while walking the children is shown in a message
            // box. Whatever was merged up to that point is still returned.
            try
            {
                foreach (SequenceControl seq in SequenceControls)
                {
                    copdat = seq.GetSelectedKeyFrames(force);
                    if (copdat != null)
                    {
                        fdata = copdat.data;
                        kfCenter = copdat.Position;
                        count += copdat.Count;

                        foreach (int id in fdata.Keys)
                        {
                            if (allfdata.ContainsKey(id))
                            {
                                foreach (FrameItemType type in fdata[id].Keys)
                                {
                                    if (allfdata[id].ContainsKey(type))
                                    {
                                        foreach (string name in fdata[id][type].Keys)
                                        {
                                            if (!allfdata[id][type].ContainsKey(name))
                                            {
                                                allfdata[id][type].Add(name, fdata[id][type][name]);
                                            }
                                            else
                                            {
                                                foreach (int frame in fdata[id][type][name].Keys)
                                                {
                                                    if (!allfdata[id][type][name].ContainsKey(frame))
                                                    {
                                                        allfdata[id][type][name].Add(frame, fdata[id][type][name][frame]);
                                                    }
                                                    else
                                                    {
                                                        // For example, if child A gives id 1, type T, name
                                                        // "n", frame 10 with [a], and child B gives the same
                                                        // path with [b], the merged frame 10 holds [a, b].
                                                        foreach (FrameData fd in fdata[id][type][name][frame])
                                                        {
                                                            allfdata[id][type][name][frame].Add(fd);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        allfdata[id].Add(type, fdata[id][type]);
                                    }
                                }
                            }
                            else
                            {
                                // Counts every FrameData under this id across all types, names and
                                // frames, so that an id from a child with nothing actually
                                // selected is left out of the result.
                                int selectnum = 0;
                                foreach (FrameItemType type in fdata[id].Keys)
                                {
                                    foreach (string name in fdata[id][type].Keys)
                                    {
                                        foreach (int frame in fdata[id][type][name].Keys)
                                        {
                                            selectnum += fdata[id][type][name][frame].Count;
                                        }
                                    }
                                }
                                if (selectnum > 0)
                                {
                                    allfdata.Add(id, fdata[id]);
                                }
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show(ex.Message);
            }

            return new CopiedData(allfdata, kfCenter, count);
        }
        //キーフレームが含まれるトラックを選択
        public void SelectTitle(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected)
        {
            foreach (SequenceControl s in SequenceControls)
            {
                s.SelectTitle(selected);
            }
        }

        public void SelectTitle(int modelid, int boneid, int stageid)
        {
            foreach (SequenceControl s in SequenceControls)
            {
                s.SelectTitle(modelid, boneid, stageid);
            }
        }
        //前のトラックを選択
        public void SelectPrevTitle()
        {
            // Only the first selected track is used as the reference. The loop walks downwards,
            // keeping prev as the last top-level control it passed. A folder's answer is read
            // three ways: the selected track itself means "step out above this folder", another
            // control means "select this one", and null means the track is not inside that folder.
            List<SequenceControl> selected = GetSelectedTracks();
            if (selected.Count <= 0)
            {
                return;
            }

            SequenceControl prev = null;
            SequenceControl folder;
            for (int i = 0; i < SequenceControls.Count; i++)
            {
                if (SequenceControls[i] is SequenceFolder)
                {
                    folder = (SequenceControls[i] as SequenceFolder).SelectPrevTitle(selected[0]);
                    if (folder == selected[0])
                    {
                        ClearSelectTitle();
                        // Walks upwards through earlier top-level controls until one yields a
                        // bottom track to select. It returns with nothing selected if the top is
                        // reached first.
                        do
                        {
                            i--;
                            if (i < 0)
                            {
                                return;
                            }
                            prev = SequenceControls[i].SelectBottomTrack(true);
                        } while (prev == null);
                        if (this.Parent is SequencePage)
                        {
                            // AutoScrollPosition.Y is zero or negative, so the sum is the track's
                            // on-screen top. For example, PositionY 300 with AutoScrollPosition.Y
                            // -400 gives 300-10-400 < 0, so the page scrolls to 290 and the track
                            // sits 10 px below the top.
                            if(prev.PositionY - 10 + (this.Parent as SequencePage).AutoScrollPosition.Y < 0)
                            {
                                (this.Parent as SequencePage).OnVerticalScroll_Absolute(prev.PositionY - 10);
                            }
                        }
                        return;
                    }
                    else if (folder != null)
                    {
                        this.ClearSelectTitle();
                        folder.SelectTitle(true, false);
                        if (this.Parent is SequencePage)
                        {
                            if (folder.PositionY - 10 + (this.Parent as SequencePage).AutoScrollPosition.Y < 0)
                            {
                                (this.Parent as SequencePage).OnVerticalScroll_Absolute(folder.PositionY - 10);
                            }
                        }
                        return;
                    }
                    prev = SequenceControls[i];
                }
                else if (SequenceControls[i] == selected[0])
                {
                    // If the selected track is the first control, prev is still null and the
                    // selection is left unchanged.
                    if (prev != null)
                    {
                        this.ClearSelectTitle();
                        prev.SelectTitle(true, false);
                        if(this.Parent is SequencePage)
                        {
                            if (prev.PositionY - 10 + (this.Parent as SequencePage).AutoScrollPosition.Y < 0)
                            {
                                (this.Parent as SequencePage).OnVerticalScroll_Absolute(prev.PositionY - 10);
                            }
                        }
                    }
                    return;
                }
                else
                {
                    prev = SequenceControls[i];
                }

            }
        }
        //次のトラックを選択
        public void SelectNextTitle()
        {
            // Mirror of SelectPrevTitle: the loop walks upwards from the last control, so prev is
            // the control just below the current one, and the page scrolls down when the new
            // track's bottom plus 10 px passes the visible bottom.
            List<SequenceControl> selected = GetSelectedTracks();
            if (selected.Count <= 0)
            {
                return;
            }

            SequenceControl prev = null;
            SequenceControl folder;
            for (int i = SequenceControls.Count - 1; i >= 0; i--)
            {
                if (SequenceControls[i] is SequenceFolder)
                {
                    folder = (SequenceControls[i] as SequenceFolder).SelectNextTitle(selected[0]);
                    if (folder == selected[0])
                    {
                        ClearSelectTitle();
                        SequenceControl next = null;
                        // When this folder is the last control there is nothing below it, and the
                        // method returns after the selection has been cleared.
                        if (i + 1 < SequenceControls.Count)
                        {
                            do
                            {
                                i++;
                                if (i >= SequenceControls.Count)
                                {
                                    return;
                                }
                                next = SequenceControls[i].SelectTopTrack(true);
                            } while (next == null);
                            if (this.Parent is SequencePage)
                            {
                                // For example, PositionY 500, Height 20, parent Height 400 and
                                // AutoScrollPosition.Y -100 give 500+20-400+10-100 = 30 > 0, so
                                // the page scrolls to 130.
                                if (next.PositionY + next.Height - this.Parent.Height + 10 + (this.Parent as SequencePage).AutoScrollPosition.Y > 0)
                                {
                                    (this.Parent as SequencePage).OnVerticalScroll_Absolute(next.PositionY + next.Height - this.Parent.Height + 10);
                                }
                            }
                        }
                        return;
                    }
                    else if (folder != null)
                    {
                        this.ClearSelectTitle();
                        folder.SelectTitle(true, false);
                        if (this.Parent is SequencePage)
                        {
                            if (folder.PositionY + folder.Height - this.Parent.Height + 10 + (this.Parent as SequencePage).AutoScrollPosition.Y > 0)
                            {
                                (this.Parent as SequencePage).OnVerticalScroll_Absolute(folder.PositionY + folder.Height - this.Parent.Height + 10);
                            }
                        }
                        return;
                    }
                    prev = SequenceControls[i];
                }
                else if (SequenceControls[i] == selected[0])
                {
                    // When the control below is a folder, its header is not selected. Instead, the
                    // following controls are asked in turn for their top track.
                    if (prev is SequenceFolder)
                    {
                        this.ClearSelectTitle();
                        SequenceControl next;
                        do
                        {
                            i++;
                            if (i >= SequenceControls.Count)
                            {
                                return;
                            }
                            next = SequenceControls[i].SelectTopTrack(true);
                        } while (next == null);
                        if (this.Parent is SequencePage)
                        {
                            if (next.PositionY + next.Height - this.Parent.Height + 10 + (this.Parent as SequencePage).AutoScrollPosition.Y > 0)
                            {
                                (this.Parent as SequencePage).OnVerticalScroll_Absolute(next.PositionY + next.Height - this.Parent.Height + 10);
                                return;
                            }
                        }
                    }
                    else if (prev != null)
                    {
                        this.ClearSelectTitle();
                        prev.SelectTitle(true, false);
                        if (this.Parent is SequencePage)
                        {
                            if (prev.PositionY + prev.Height - this.Parent.Height + 10 + (this.Parent as SequencePage).AutoScrollPosition.Y > 0)
                            {
                                (this.Parent as SequencePage).OnVerticalScroll_Absolute(prev.PositionY + prev.Height - this.Parent.Height + 10);
                            }
                        }
                    }
                    return;
                }
                else
                {
                    prev = SequenceControls[i];
                }
            }
        }

        //全キーフレームを選択
        public void SelectAllKeyFrames()
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.SelectAllKeyFrames();
            }
        }

        //全トラックを選択
        public void SelectAllTitles()
        {
            for (int i = SequenceControls.Count - 1; i >= 0; i--)
            {
                SequenceControls[i].SelectTitle(true, false);
            }
        }

        public void SelectPhysicsBoneTitles()
        {
            // Without Shift or Ctrl, existing keyframe selections are cleared first. With either
            // key held, the physics bone titles are added to the current selection.
            if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
            {
                this.ClearSelections();
            }

            for (int i = SequenceControls.Count - 1; i >= 0; i--)
            {
                SequenceControls[i].SelectPhysicsBoneTitle(true, false);
            }
            this.Refresh();
        }
        /// <summary>
        /// These methods pass the operation to every child and then repaint once, so the children
        /// do not refresh the panel themselves.
        /// </summary>
        public void RemoveSelectedKeyFrames()
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.RemoveSelectedKeyFrames();
            }
            this.Refresh();
        }
        public void SetInteropSelectedKeyFrames(FrameData fdata)
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.SetInteropSelectedKeyFrames(fdata);
            }
            this.Refresh();
        }

        public void MultiplySelectedKeyFramesPosAngle(SlimDX.Vector3 pos, SlimDX.Vector3 angle, float morph)
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.MultiplySelectedKeyFramesPosAngle(pos, angle, morph);
            }
            this.Refresh();
        }
        public void RemoveMotionBlend()
        {
            // MotionClipTrack is set only by InsertTrack, so after a motion clip track has been
            // added with AddTrack this method does nothing.
            if (MotionClipTrack != null)
            {
                MotionClipTrack.RemoveMotionLink();
                this.Refresh();
            }
        }
        public void MultiplyTimeline(long start, long end, float rate)
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.MultiplyTimeline(start, end, rate);
            }
            this.Refresh();
        }
        public void UpdateSelectedList()
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.UpdataSelectedList();
            }
        }
        //すべてのトラックから、指定のキーフレームを選択
        public void Select(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> framedata)
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.SetSelectedKeyFrames(framedata);
            }
        }

        /// <summary>
        /// With clearselected, every child is cleared before any child applies the new selection,
        /// so a later child's clear cannot wipe what an earlier child has just selected.
        /// </summary>
        public void SetSelectedKeyFrames(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selectddata, bool clearselected)
        {
            if (clearselected)
            {
                foreach (SequenceControl seq in SequenceControls)
                {
                    seq.ClearSelections(true);
                }
            }
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.SetSelectedKeyFrames(selectddata);
            }
        }

        public void SetSelectedKeyFrame(int modelid, int boneid, int stageid, int index, bool clearselected)
        {
            if (clearselected)
            {
                foreach (SequenceControl seq in SequenceControls)
                {
                    seq.ClearSelections(true);
                }
            }
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.SetSelectedKeyFrame(modelid, boneid, stageid, index);
            }
        }
        //選択しているトラックを取得
        public int IsSelect(out SequenceControl selected)
        {
            // Adds up the counts only from children that report a selected control, and ignores
            // the count from children whose out value is null. When several children report one,
            // selected ends up as the last child's control.
            int count = 0;
            int retval = 0;
            SequenceControl ret;
            selected = null;
            foreach (SequenceControl seq in SequenceControls)
            {
                retval = seq.IsSelected(out ret);
                if (ret != null)
                {
                    count += retval;
                    selected = ret;
                }
            }
            return count;
        }
        public void MoveSplitter(int distance)
        {
            // Goes through the SplitterDistance setter, so the new width reaches every child and
            // the panel repaints.
            this.SplitterDistance = distance;
        }

        protected virtual void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.SplitterMoved != null)
            {
                this.SplitterMoved(sender, e);
            }
        }

        private void split_SplitterMoved(object sender, SplitterEventArgs e)
        {
            this.OnSplitterMoved(sender, e);
        }      
        public event SplitterEventHandler SplitterMoved;

        //パネルにトラック（bone）を追加
        public void AddTrack(SequenceControl track)
        {
            // SequenceHeight grows by the track's height. Unlike InsertTrack, this does not
            // register a motion clip track in MotionClipTrack.
            SequenceControls.Add(track);
            this.SequenceHeight += track.Height;
        }
        //パネルに指定indexにトラック（bone）を挿入
        public void InsertTrack(SequenceControl track, int index)
        {
            SequenceControls.Insert(index, track);
            this.SequenceHeight += track.Height;
            if (track is MotionClipSequenceTrack)
            {
                MotionClipTrack = track as MotionClipSequenceTrack;
            }
        }
        //パネルからボーントラックを削除
        public void RemoveTrack(BoneSequenceTrack track)
        {
            // A top-level track is removed directly, and otherwise every child is asked to remove
            // it, which reaches tracks nested in folders. SequenceHeight is not reduced here; the
            // next PaintSequences recomputes it.
            if (SequenceControls.Contains(track))
            {
                SequenceControls.Remove(track);
            }
            else
            {
                foreach (SequenceControl seq in SequenceControls)
                {
                    seq.RemoveTrack(track);
                }
            }
        }
        //パネルからカメラトラックを削除
        public void RemoveTrack(CameraSequenceTrack track)
        {
            if (SequenceControls.Contains(track))
            {
                SequenceControls.Remove(track);
            }
            else
            {
                foreach (SequenceControl seq in SequenceControls)
                {
                    seq.RemoveTrack(track);
                }
            }
        }
        //パネルからモーションクリップトラックを削除
        public void RemoveTrack(MotionClipSequenceTrack track)
        {
            if (SequenceControls.Contains(track))
            {
                SequenceControls.Remove(track);
            }
        }

        //段取りの削除　指定index、stageのボーントラックを削除
        public void RemoveBoneTrack(int boneindex, int stage)
        {
            // Iterates backwards so that RemoveAt does not shift controls still to be visited.
            // After removing a stage, the tracks that directly follow for the same bone with
            // stages s+1, s+2 and so on are renumbered down by one. For example, stages 0,1,2,3
            // with stage 1 removed become 0,1,2. Controls that do not match get the same call,
            // which reaches nested tracks.
            int removeindex, findstage;
            for (int i = SequenceControls.Count - 1; i >= 0; i--)
            {
                if (SequenceControls[i] is BoneSequenceTrack
                 && (SequenceControls[i] as BoneSequenceTrack).BoneIndex == boneindex
                 && (SequenceControls[i] as BoneSequenceTrack).StageID == stage)
                {
                    this.Height -= SequenceControls[i].Height;
                    SequenceControls.RemoveAt(i);
                    for (removeindex = i, findstage = stage + 1;
                     removeindex < SequenceControls.Count
                     && SequenceControls[removeindex] is BoneSequenceTrack
                     && (SequenceControls[removeindex] as BoneSequenceTrack).BoneIndex == boneindex
                     && (SequenceControls[removeindex] as BoneSequenceTrack).StageID == findstage;
                     findstage++, removeindex++)
                    {
                        (SequenceControls[removeindex] as BoneSequenceTrack).StageID--;
                    }
                }
                else
                {
                    SequenceControls[i].RemoveBoneTrack(boneindex, stage);
                }
            }
        }
        //段取り名変更　指定index、stageのボーントラックの名前を変更
        public void RenameBoneTrack(int boneindex, int stage, string name)
        {
            for (int i = SequenceControls.Count - 1; i >= 0; i--)
            {
                if (SequenceControls[i] is BoneSequenceTrack
                 && (SequenceControls[i] as BoneSequenceTrack).BoneIndex == boneindex
                 && (SequenceControls[i] as BoneSequenceTrack).StageID == stage)
                {
                    // Only the exact bone index and stage pair is renamed at the top level. Every
                    // other control gets the call, so matches inside folders are renamed too.
                    SequenceControls[i].StageName = name;
                }
                else
                {
                    SequenceControls[i].RenameBoneTrack(boneindex, stage, name);
                }
            }
        }
        //カメラトラックを削除
        public void RemoveCameraTrack(CameraObject camobj, int stage)
        {
            // Matches on the camera object and stage, then renumbers the directly following camera
            // tracks as RemoveBoneTrack does. Those following tracks are matched by type and
            // consecutive stage only. Non-matching controls are not asked to search their own
            // children.
            int removeindex, findstage;
            for (int i = SequenceControls.Count - 1; i >= 0; i--)
            {
                if (SequenceControls[i] is CameraSequenceTrack)
                {
                    CameraSequenceTrack camTrack = SequenceControls[i] as CameraSequenceTrack;
                    if (camTrack.Model == camobj && camTrack.StageID == stage)
                    {
                        this.Height -= SequenceControls[i].Height;
                        SequenceControls.RemoveAt(i);
                        for (removeindex = i, findstage = stage + 1;
                         removeindex < SequenceControls.Count
                         && SequenceControls[removeindex] is CameraSequenceTrack
                         && (SequenceControls[removeindex] as CameraSequenceTrack).StageID == findstage;
                         findstage++, removeindex++)
                        {
                            (SequenceControls[removeindex] as CameraSequenceTrack).StageID--;
                        }
                    }
                }
            }
        }
        //カメラトラック段取り名変更
        public void RenameCameraTrack(int stage, string name)
        {
            for (int i = SequenceControls.Count - 1; i >= 0; i--)
            {
                if (SequenceControls[i] is CameraSequenceTrack
                 && (SequenceControls[i] as CameraSequenceTrack).StageID == stage)
                {
                    SequenceControls[i].StageName = name;
                }
                else
                {
                    SequenceControls[i].RenameCameraTrack(stage, name);
                }
            }
        }
        //トラックの選択解除
        public void ClearSelectTitle()
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.ClearSelectTitle(new Point(-100, -100));
            }
        }
        public void ClearSelectItems()
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.ClearSelectItems();
            }
        }

        public void UpdateSelectedTitles(Character model)
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.UpdateSelectedTitles(model);
            }
            this.Refresh();
        }
        public void UpdateSelectedTitles(CameraObject model)
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.UpdateSelectedTitles(model);
            }
            this.Refresh();
        }
        //キーフレームの選択解除
        public void ClearSelections()
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.ClearSelections(true);
            }
        }
        //パネルの集合からボーン名を基にトラックを選択
        public void SelectBoneTrack(FrameItemType type, int boneindex, int stageid)
        {
            // Each child returns a y of 0 or more when it selected the track, and -1 when it did
            // not. The last hit wins, and the page scrolls so that row sits 20 px below the top,
            // clamped at 0; for example, y 15 scrolls to 0.
            int y;
            int y2 = -1;
            foreach (SequenceControl seq in SequenceControls)
            {
                y = seq.SelectBoneTrack(type, boneindex, stageid);
                if (y >= 0)
                {
                    y2 = y;
                }
            }
            if (y2 >= 0)
            {
                if (this.Parent is SequencePage)
                {
                    (this.Parent as SequencePage).OnVerticalScroll_Absolute(Math.Max(0, y2 - 20));
                }
            }
        }

        /// <summary>
        /// Returns the smallest non-negative frame any child reports after current. For example,
        /// children giving 30, -1 and 12 return 12. When every child returns a negative value,
        /// current is returned unchanged.
        /// </summary>
        public long GetNextKeyFrameNumber(long current)
        {
            long next;
            long min = long.MaxValue;
            foreach (SequenceControl seq in SequenceControls)
            {
                next = seq.GetNextKeyFrameNumber(current);
                if (next >= 0 && next < min)
                {
                    min = next;
                }
            }

            if (min == long.MaxValue)
            {
                return current;
            }
            return min;
        }
        /// <summary>
        /// Returns the largest non-negative frame the children report. For example, 5, -1 and 20
        /// give 20. When no child finds one, the result is 0, not current.
        /// </summary>
        public long GetBackKeyFrameNumber(long current)
        {
            long back;
            long max = 0;
            foreach (SequenceControl seq in SequenceControls)
            {
                back = seq.GetBackKeyFrameNumber(current);
                if (back >= 0 && back > max)
                {
                    max = back;
                }
            }
            return max;
        }

        public void SelectFrameRange(long start, long end, bool all)
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.SelectFrameRange(start, end, all);
            }
            this.Refresh();
        }
        public void UpdateSelectionColor()
        {
            foreach (SequenceControl seq in SequenceControls)
            {
                seq.UpdateSelectionColor();
            }
            this.Refresh();
        }

        public void UpdateExpanded()
        {
            foreach (SequenceControl s in SequenceControls)
            {
                s.UpdateExpand(true);
            }
        }

        /// <summary>
        /// For each top-level stage-0 track of this bone on this model, skips over the stage tracks
        /// that follow it for the same bone. If the last track in that group has a lower stage than
        /// the requested one, the index just after the group is recorded. For example, stages 0 and
        /// 1 at indices 3 and 4 with stage 2 record index 5. Other controls get the call along with
        /// the shared selectedTracks list.
        /// </summary>
        public void InsertStageBoneTrack(CreateBoneTrackHandler createHandler, ModelObject model, int boneindex, int stage)
        {
            List<int> selectedTracks = new List<int>();
            List<int> index = new List<int>();
            BoneSequenceTrack track;
            Color c1, c2;
            for (int i = 0; i < SequenceControls.Count; i++)
            {
                track = SequenceControls[i] as BoneSequenceTrack;
                if(track != null && track.BoneIndex == boneindex && track.StageID == 0 && track.Model.ID == model.ID)
                {
                    i++;
                    // When the stage-0 track is the last control, the new stage track is appended
                    // at the end.
                    if (i >= SequenceControls.Count)
                    {
                        index.Add(i);
                        break;
                    }
                    while (i < SequenceControls.Count)
                    {
                        track = (SequenceControls[i] as BoneSequenceTrack);
                        if(track != null && track.BoneIndex == boneindex && track.StageID > 0)
                        {
                            i++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    track = SequenceControls[i - 1] as BoneSequenceTrack;
                    if(track != null && track.StageID < stage)
                    {
                        index.Add(i);
                    }
                }
                else
                {
                    SequenceControls[i].InsertStageBoneTrack(createHandler, model, boneindex, stage, selectedTracks);
                }
            }
            if (stage % 2 == 0)
            {
                c1 = SequencePanel.EvenRowStageTitleColor;
                c2 = SequencePanel.EvenRowStageColor;
            }
            else
            {
                c1 = SequencePanel.OddRowStageTitleColor;
                c2 = SequencePanel.OddRowStageColor;
            }
            for (int i = 0; i < index.Count; i++)
            {
                // The caller's handler builds the track. The panel then detaches it from any
                // folder and copies in the stage, splitter distance and scroll position so it
                // lines up with its neighbours. The panel's Height grows by the track's height.
                track = createHandler(model, this, (model.CurrentSequence as MotionSequence), model.Bones[boneindex], stage, c1, c2, selectedTracks);
                SequenceControls.Insert(index[i], track);
                track.Folder = null;
                track.StageID = stage;
                track.Paragraph = 1;
                track.SplitterDistance = this.SplitterDistance;
                track.Position = this.Position;
                this.Height += track.Height;
            }
            this.Refresh();
        }

        /// <summary>
        /// Same layout as InsertStageBoneTrack, but the search is by camera object and stays at the
        /// top level: no child is asked to insert nested tracks.
        /// </summary>
        public void InsertStageCameraTrack(CreateCameraBoneTrackHandler createHandler, CameraObject camera, int stage)
        {
            List<int> selectedTracks = new List<int>();
            List<int> index = new List<int>();
            CameraSequenceTrack track;
            Color c1, c2;
            for (int i = 0; i < SequenceControls.Count; i++)
            {
                track = SequenceControls[i] as CameraSequenceTrack;
                if(track != null && track.CameraObject == camera && track.StageID == 0)
                {
                    i++;
                    if (i >= SequenceControls.Count)
                    {
                        index.Add(i);
                        break;
                    }
                    while (i < SequenceControls.Count)
                    {
                        track = (SequenceControls[i] as CameraSequenceTrack);
                        if(track != null && track.StageID > 0)
                        {
                            i++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    track = SequenceControls[i - 1] as CameraSequenceTrack;
                    if (track != null && track.StageID < stage)
                    {
                        index.Add(i);
                    }
                }
            }
            if (stage % 2 == 0)
            {
                c1 = SequencePanel.EvenRowStageTitleColor;
                c2 = SequencePanel.EvenRowStageColor;
            }
            else
            {
                c1 = SequencePanel.OddRowStageTitleColor;
                c2 = SequencePanel.OddRowStageColor;
            }
            for (int i = 0; i < index.Count; i++)
            {
                track = createHandler(camera, this, CameraBoneType.Camera, stage, camera.Name, camera.EnglishName, c1, c2, selectedTracks);
                SequenceControls.Insert(index[i], track);
                track.Folder = null;
                track.StageID = stage;
                track.Paragraph = 1;
                track.SplitterDistance = this.SplitterDistance;
                track.Position = this.Position;
                this.Height += track.Height;
            }
            this.Refresh();
        }

        /// <summary>
        /// Drawing order matters: the frame area first, then titles over the left column, then the
        /// filler below the tracks, and finally the range rectangle so it lies on top. Titles start
        /// at ypos 1, below the 1 px line that PaintSequences draws at the top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintSequences(e);
            if (NoPaint) return;
            int ypos = 1;
            for (int i = 0; i < SequenceControls.Count; i++)
            {
                ypos += SequenceControls[i].PaintTitle(e, ypos);
            }

            // The heights match only when the tracks are shorter than the view, because
            // PaintSequences then stretches the panel to its parent's height. The strip between
            // SequenceHeight and the bottom is filled with BackColor, since the Opaque style
            // leaves it unpainted.
            if (this.Parent.Height == this.Height)
            {
                e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 0, SequenceHeight, this.Width, this.Height - SequenceHeight);
            }


            if (operation == MouseOperationType.RangeDrag)
            {
                // Subtracting Position turns content x into client x. The edges are clamped to the
                // frame area, and a side line is drawn only when that edge is visible. For
                // example, with Position 100, a rectangle starting at content x 50 and the
                // splitter at 200, left is 200 and the left line is not drawn, so the box looks
                // open on that side.
                float left = Math.Max(this.SplitterDistance, rangeRectangle.Left - Position);
                float right = Math.Min(this.Width, rangeRectangle.Right - Position);
                e.Graphics.DrawLine(rangeSelectPen, left, rangeRectangle.Top, right, rangeRectangle.Top); //上四角
                if (right < Width)
                {
                    e.Graphics.DrawLine(rangeSelectPen, right, rangeRectangle.Top, right, rangeRectangle.Bottom); //右四角
                }
                e.Graphics.DrawLine(rangeSelectPen, left, rangeRectangle.Bottom, right, rangeRectangle.Bottom); //下四角
                if (left > SplitterDistance)
                {
                    e.Graphics.DrawLine(rangeSelectPen, left, rangeRectangle.Top, left, rangeRectangle.Bottom); //左四角
                }
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Skips background painting while a mouse press is being handled or a range drag
            // updates, which avoids flicker between the background and the full repaint.
            if (this.RestrictPaint) return;
            base.OnPaintBackground(e);
        }
        //Keyframe画面の描画
        public void PaintSequences(PaintEventArgs e)
        {
            // Returns early without a parent, because the sizing below reads Parent.Height.
            if (this.Parent == null)
            {
                return;
            }

            e.Graphics.DrawLine(Pens.DimGray, 0, 0, this.Width - 1, 0);

            // The visible frames run from start up to, but not including, end. For example, frame
            // width 8, Position 80, Width 600 and splitter 200 give start 80/8 = 10 and end
            // (80+400)/8+1 = 61.
            long start = (long)(Position / SequenceControl.KeyFrameSize.Width);
            if(start < 0)
            {
                start = 0;
            }
            long end = (long)((Position + this.Width - this.SplitterDistance) / SequenceControl.KeyFrameSize.Width + 1);
            int height = 1;

            // Each child paints its rows starting at the given y and returns the height it used.
            // The running total becomes SequenceHeight.
            for (int i = 0; i < SequenceControls.Count; i++)
            {
                height += SequenceControls[i].OnPaint(e, height, start, end);
            }

            SequenceHeight = height;
            // The panel's height becomes the larger of the tracks' height and the parent's height,
            // so the panel always fills the page and grows with its tracks. GrowOnlyPanel keeps
            // this height through layout.
            if(SequenceHeight < this.Parent.Height)
            {
                this.Height = this.Parent.Height;
            }
            else
            {
                this.Height = SequenceHeight;
            }

            // Keeps grid lines about 12 px apart or more. For example, a frame width of 4 gives
            // mulframe 3 and mul10frame 15, so there is a grey line every 3 frames and a blue one
            // every 15. Widths of 12 or more draw every frame, with blue every 5.
            int mul10frame = (int)Math.Max(Math.Floor(12 / SequenceControl.KeyFrameSize.Width), 1) * 5;
            int mulframe = (int)Math.Max(Math.Floor(12 / SequenceControl.KeyFrameSize.Width), 1);
            long frametepos;
            //縦線の描画
            for (long f = start; f < end; f++)
            {
                // The line sits on frame f's right edge: (f+1)*width - Position + splitter. Only
                // lines inside the clip rectangle are drawn, and the marker frame's line takes
                // precedence over the grid colours.
                frametepos = (long)((f + 1) * SequenceControl.KeyFrameSize.Width - Position + this.SplitterDistance);
                if(e.ClipRectangle.Left <= frametepos)
                {
                    if(frametepos <= e.ClipRectangle.Right)
                    {
                        if (f == this.MarkerPosition)
                        {
                            e.Graphics.FillRectangle(currentlienBrush, (float)frametepos - 0.5f, 0, 1, SequenceHeight);
                        }
                        else if ((f) % (mul10frame) == 0)
                        {
                            e.Graphics.FillRectangle(frameline5Brush, (float)frametepos - 0.5f, 0, 1, SequenceHeight);
                        }
                        else if (f % mulframe == 0)
                        {
                            e.Graphics.FillRectangle(framelineBrush, (float)frametepos - 0.5f, 0, 1, SequenceHeight);
                        }
                    }
                }
            }

            // Keyframes are drawn in a second pass, with the same y layout, so they lie over the
            // grid lines.
            height = 1;
            for (int i = 0; i < SequenceControls.Count; i++)
            {
                height += SequenceControls[i].OnPaintKeyFrame(e, height, start, end);
            }
        }

        //キーフレームのマウス検出
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            MouseDownInfo info = new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);

            // Reset to false just before the final Refresh at the end of this method, so the
            // intermediate refreshes done by children skip the background.
            RestrictPaint = true;

            mouseDownPosition = e.Location;
            mouseScreenPosition = PointToScreen(e.Location);
            // Middle button pans the timeline: it records the current horizontal and vertical
            // scroll and returns before any selection logic runs.
            if(e.Button == MouseButtons.Middle)
            {
                operation = MouseOperationType.TimelineDrag;
                Cursor.Current = Cursors.NoMove2D;
                downPositionX = Position;
                downPositionY = (this.Parent as SequencePage).VerticalScroll.Value;
                return;
            }

            // The anchor's X includes Position, so it stays pinned to the same frame if the view
            // scrolls during the drag.
            rangeStartPosition = new PointL(e.Location.X + Position, e.Location.Y);

            SetRange();

            // Without modifiers, every child under the point handles the click. Their results are
            // OR-ed together, and the type comes from a successful child. A left click that
            // selected nothing clears all selections, and a successful keyframe hit makes each
            // child reselect its titles.
            if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
            {
                for (int i = 0; i < SequenceControls.Count; i++)
                {
                    if (SequenceControls[i].Contains(e.Location))
                    {
                        MouseDownInfo ret = SequenceControls[i].OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.Location.X, e.Location.Y, e.Delta), false);
                        if (ret.success && info.type != SequenceMouseDownType.Expand && info.type != SequenceMouseDownType.ContextMenu)
                        {
                            info.type = ret.type;
                        }
                        info.selected |= ret.selected;
                        info.success |= ret.success;
                    }
                }
                if (e.Button == MouseButtons.Left)
                {
                    if (!info.selected)
                    {
                        foreach (SequenceControl seq in SequenceControls)
                        {
                            seq.ClearSelections(e.Location, true, false);
                        }
                    }
                    if (info.success && info.type == SequenceMouseDownType.Sequence)
                    {
                        foreach (SequenceControl seq in SequenceControls)
                        {
                            seq.ReSelectTitle(e);
                        }
                    }
                }
            }
            else
            {
                // With Shift or Ctrl, only the first child under the point gets the click, and it
                // is passed true instead of false.
                for (int i = 0; i < SequenceControls.Count; i++)
                {
                    if (SequenceControls[i].Contains(e.Location))
                    {
                        info = SequenceControls[i].OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.Location.X, e.Location.Y, e.Delta), true);
                        break;
                    }
                }
            }

            // Frame under the cursor, measured from the start of the frame area. For example, x
            // 300, Position 80, splitter 200 and width 8 give (300+80-200-4)/8 = 22.
            long newframe = (long)((e.Location.X + Position - this.SplitterDistance - SequenceControl.KeyFrameSize.Width / 2) / SequenceControl.KeyFrameSize.Width);
            // A click that hit nothing starts a range drag on the left button. On the right
            // button, the rows under the cursor first get a synthetic left click at x 1, left of
            // the splitter, and then the keyframe context menu is requested.
            if (!info.success)
            {
                if (e.Button == MouseButtons.Left)
                {
                    this.operation = MouseOperationType.RangeDrag;
                    OnSequenceClicked();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    for (int i = 0; i < SequenceControls.Count; i++)
                    {
                        if (SequenceControls[i].Contains(e.Location))
                        {
                            SequenceControls[i].OnMouseDown(new MouseEventArgs(MouseButtons.Left, e.Clicks, 1, e.Location.Y, e.Delta), false);
                        }
                    }
                    OnShowKeyFrameContextMenu(this, Control.MousePosition, newframe, info.success);
                }
            }
            else if (info.type == SequenceMouseDownType.Sequence || info.type == SequenceMouseDownType.MotionClip)
            {
                if (e.Button == MouseButtons.Left)
                {
                    operation = MouseOperationType.ItemDrag;
                    this.moved = false;
                    // The move handler uses the same formula, without the splitter offset, so only
                    // the difference counts. For example, width 8 and Position 80: a press at x
                    // 300 gives (300+80+4)/8 = 48, and moving to x 320 gives 50, a delta of 2
                    // frames.
                    this.dragCurrentFrame = (long)((this.mouseDownPosition.X + this.Position + SequenceControl.KeyFrameSize.Width / 2) / SequenceControl.KeyFrameSize.Width);
                    foreach (SequenceControl seq in SequenceControls)
                    {
                        seq.StartDragMove();
                    }
                    // Raised before anything moves, so listeners can take a snapshot that
                    // OnMouseUp later either pushes or discards.
                    OnMoveFrameStartUndo();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    if (info.type == SequenceMouseDownType.Sequence)
                    {
                        OnShowKeyFrameContextMenu(this, Control.MousePosition, newframe, info.success);
                    }
                    else if (info.type == SequenceMouseDownType.MotionClip)
                    {
                        OnShowMotionClipContextMenu(this, Control.MousePosition, newframe, info.success);
                    }
                }
            }
            else if (info.type == SequenceMouseDownType.MotionBlendLink)
            {
                if (e.Button == MouseButtons.Right)
                {
                    OnShowMotionBlendContextMenu(this, Control.MousePosition, newframe, info.success);
                }
            }


            // After any click, the selection colours are refreshed. Then either KeyFrameSelected
            // or Expanded is raised, then SelectUpdated. Focus goes to the parent page after the
            // repaint.
            UpdateSelectionColor();
            if (info.type != SequenceMouseDownType.Expand)
            {
                OnKeyFrameSelected();
            }
            else
            {
                OnExpanded();
            }
            OnSelectUpdated();
            RestrictPaint = false;
            this.Refresh();
            this.Parent.Focus();
        }
        //キーフレームのマウスのドラッグ
        protected override void OnMouseMove(MouseEventArgs e)
        {
            this.mousePosition = e.Location;
            switch (this.operation)
            {
                case MouseOperationType.RangeDrag:
                    SetRange();

                    this.RestrictPaint = true;

                    // A box whose width plus height is 6 px or less is treated as a click, not a
                    // range, so small jitter does not reselect. Without modifiers, each move
                    // replaces the previous range result instead of adding to it.
                    if ((rangeRectangle.Width + rangeRectangle.Height) > 6)
                    {
                        if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
                        {
                            foreach (SequenceControl seq in SequenceControls)
                            {
                                seq.ClearSelections(false);
                            }
                        }
                        bool result = false;
                        foreach (SequenceControl seq in SequenceControls)
                        {
                            result |= seq.SelectRange(rangeRectangle);
                        }

                        OnKeyFrameSelected();
                    }

                    // Autoscroll while dragging: a cursor left of the splitter pulls Position back
                    // by the overshoot, and a cursor within half a frame of the right edge pushes
                    // it forward. For example, splitter 200 and x 180 reduce Position by 20.
                    if (mousePosition.X < this.SplitterDistance)
                    {
                        Position = Position - (this.SplitterDistance - mousePosition.X);
                    }
                    else if (mousePosition.X > this.Parent.Width - SequenceControl.KeyFrameSize.Width / 2)
                    {
                        Position = Position + (long)(mousePosition.X - (this.Parent.Width - SequenceControl.KeyFrameSize.Width / 2));
                    }

                    // Vertical autoscroll scrolls the page when the cursor goes above the panel's
                    // visible top or passes a bottom threshold 20 px above the parent's bottom
                    // edge.
                    int maxy = this.Parent.Bounds.Bottom - 20 - (this.Parent as SequencePage).AutoScrollPosition.Y;
                    if (mousePosition.Y + this.Bounds.Top < 0)
                    {
                        (this.Parent as SequencePage).OnVerticalScroll(-(mousePosition.Y + this.Bounds.Top));
                    }
                    else if (mousePosition.Y > maxy)
                    {
                        (this.Parent as SequencePage).OnVerticalScroll(maxy - mousePosition.Y);
                    }
                    this.RestrictPaint = false;
                    this.Refresh();
                    break;
                case MouseOperationType.ItemDrag:
                    // Both deltas are measured from the press point. The horizontal delta is in
                    // frames and the vertical delta is press y minus current y, so children
                    // receive the total offset, not the step since the last move.
                    long currentFrame = (long)((this.mousePosition.X + this.Position + SequenceControl.KeyFrameSize.Width / 2) / SequenceControl.KeyFrameSize.Width);
                    foreach (SequenceControl seq in SequenceControls)
                    {
                        this.moved |= seq.MoveSelectedKeyFrames(currentFrame - this.dragCurrentFrame, this.mouseDownPosition.Y - this.mousePosition.Y);
                    }
                    if (this.moved)
                    {
                        this.OnKeyFrameMoved();
                        this.Refresh();
                    }
                    // The edge margin here is two frames wide, so the view starts scrolling before
                    // the cursor reaches the splitter or the right edge.
                    if (this.mousePosition.X < this.SplitterDistance + SequenceControl.KeyFrameSize.Width * 2)
                    {
                        this.Position = this.Position - (long)(this.SplitterDistance + SequenceControl.KeyFrameSize.Width * 2 - this.mousePosition.X);
                    }
                    else if (this.mousePosition.X > this.Parent.Width - SequenceControl.KeyFrameSize.Width * 2)
                    {
                        this.Position = Position + (long)(this.mousePosition.X - (this.Parent.Width - SequenceControl.KeyFrameSize.Width * 2));
                    }
                    if (MotionClipTrack != null)
                    {
                        MotionClipTrack.OnMouseMove(e, operation);
                    }
                    break;
                case MouseOperationType.TimelineDrag:
                    // The content follows the cursor. For example, a start Position of 400, press
                    // x 300 and current x 350 give Position 350; the setter clamps the result at
                    // 0.
                    this.Position = downPositionX + (mouseDownPosition.X - mousePosition.X);

                    int smouseyPos = PointToScreen(e.Location).Y;
                    (this.Parent as SequencePage).OnVerticalScroll_Absolute(downPositionY + mouseScreenPosition.Y - smouseyPos);
                    base.Refresh();
                    break;
                default:
                    // With no operation active, hover movement still reaches the motion clip
                    // track.
                    if (MotionClipTrack != null)
                    {
                        MotionClipTrack.OnMouseMove(e, MouseOperationType.None);
                    }
                    break;
            }
            base.OnMouseMove(e);
        }

        //キーフレームの操作を終了
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Does nothing unless a drag mode is active. Range and timeline drags never set moved,
            // so they end by raising MoveFrameClearUndo.
            if (this.operation != MouseOperationType.None)
            {
                operation = MouseOperationType.None;
                Cursor.Current = Cursors.Default;
                for (int i = 0; i < SequenceControls.Count; i++)
                {
                    SequenceControls[i].OnMouseUp(e);
                }

                if (this.moved)
                {
                    OnMoveFramePushUndo();
                    this.moved = false;
                }
                else
                {
                    OnMoveFrameClearUndo();
                }
                this.dragCurrentFrame = 0;
                this.Refresh();
            }
        }
        public void OnMouseUp()
        {
            // Synthetic left-button release at (0,0), so code outside the panel can end any active
            // operation.
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Any pending title selection and drag mode are cancelled before dispatch. The X
            // buttons stop after the base call. Otherwise, a double click left of the splitter
            // goes to the children's title handlers, and anywhere else to their frame handlers.
            this.ClearSelectTitle();
            this.operation = MouseOperationType.None;
            base.OnMouseDoubleClick(e);
            if (e.Button == System.Windows.Forms.MouseButtons.XButton1 || e.Button == System.Windows.Forms.MouseButtons.XButton2) return;

            if (e.X < this.SplitterDistance)
            {
                for (int i = 0; i < SequenceControls.Count; i++)
                {
                    SequenceControls[i].OnTitleMouseDoubleClick(e);
                }
            }
            else
            {
                for (int i = 0; i < SequenceControls.Count; i++)
                {
                    SequenceControls[i].OnMouseDoubleClick(e);
                }
            }
            this.Refresh();
        }

        protected virtual void OnZoomTimeline(float d)
        {
            if (ZoomTimeline != null)
            {
                ZoomTimeline(d);
            }
        }

        protected void SetRange()
        {
            // Normalises the box so Width and Height are never negative, whichever way the drag
            // goes. For example, an anchor at content x 500 with the cursor at x 100 and Position
            // 300 gives current 400, so X is 400 and Width is 100.
            if (this.rangeStartPosition.X < this.mousePosition.X + this.Position)
            {
                this.rangeRectangle.X = this.rangeStartPosition.X;
                this.rangeRectangle.Width = this.mousePosition.X + this.Position - this.rangeStartPosition.X;
            }
            else
            {
                this.rangeRectangle.X = this.mousePosition.X + this.Position;
                this.rangeRectangle.Width = this.rangeStartPosition.X - (this.mousePosition.X + this.Position);
            }
            if (rangeStartPosition.Y < this.mousePosition.Y)
            {
                this.rangeRectangle.Y = this.mouseDownPosition.Y;
                this.rangeRectangle.Height = this.mousePosition.Y - this.rangeStartPosition.Y;
            }
            else
            {
                this.rangeRectangle.Y = this.mousePosition.Y;
                this.rangeRectangle.Height = this.rangeStartPosition.Y - this.mousePosition.Y;
            }
        }

        public int SplitterDistance
        {
            get { return this.splitterdist; }
            // Every child receives the new width and the panel repaints at once.
            set
            {
                this.splitterdist = value;
                foreach (SequenceControl control in SequenceControls)
                {
                    control.SplitterDistance = this.splitterdist;
                }
                this.Refresh();
            }
        }

        public virtual long MarkerPosition
        {
            get { return this.markerPos; }
            // Pushes the marker frame to every child without repainting. The caller refreshes when
            // it needs to.
            set
            {
                this.markerPos = value;
                foreach (SequenceControl control in SequenceControls)
                {
                    control.MarkerPosition = this.markerPos;
                }
            }
        }
        public virtual long Position
        {
            get { return this.position; }
            // Negative values clamp to 0. Children and MovePosition listeners are told only when
            // the value actually changes, so autoscroll pinned at 0 raises no events.
            set
            {
                if(value < 0)
                {
                    value = 0;
                }
                if (this.position != value)
                {
                    this.position = value;
                    foreach (SequenceControl control in SequenceControls)
                    {
                        control.Position = value;
                    }
                    OnMovePosition();
                }
            }
        }

        protected virtual void OnMovePosition()
        {
            if (this.MovePosition != null)
            {
                this.MovePosition(this, new System.Windows.Forms.ControlEventArgs(this));
            }
        }

        /// <summary>
        /// Re-pushes the stored Position to every child, skipping the change check and the
        /// MovePosition event.
        /// </summary>
        public void UpdatePosition()
        {
            foreach (SequenceControl control in SequenceControls)
            {
                control.Position = this.position;
            }
        }


        public event ControlEventHandler MovePosition;
        public event ControlEventHandler KeyFrameSelected;
        public event ControlEventHandler SelectUpdated;
        public event ControlEventHandler KeyFrameMoved;
        public event ControlEventHandler MoveFrameStartUndo;
        public event ControlEventHandler MoveFramePushUndo;
        public event ControlEventHandler MoveFrameClearUndo;
        public event ControlEventHandler Expanded;
        protected virtual void OnKeyFrameSelected()
        {
            if (KeyFrameSelected != null)
            {
                KeyFrameSelected(this, new ControlEventArgs(this));
            }
        }
        protected virtual void OnSelectUpdated()
        {
            if (SelectUpdated != null)
            {
                SelectUpdated(this, new ControlEventArgs(this));
            }
        }

        protected void OnKeyFrameMoved()
        {
            if (KeyFrameMoved != null)
            {
                KeyFrameMoved(this, new ControlEventArgs(this));
            }
        }

        protected void OnMoveFrameStartUndo()
        {
            if (MoveFrameStartUndo != null)
            {
                MoveFrameStartUndo(this, new ControlEventArgs(this));
            }
        }

        protected void OnMoveFramePushUndo()
        {
            if (MoveFramePushUndo != null)
            {
                MoveFramePushUndo(this, new ControlEventArgs(this));
            }
        }

        protected void OnMoveFrameClearUndo()
        {
            if (MoveFrameClearUndo != null)
            {
                MoveFrameClearUndo(this, new ControlEventArgs(this));
            }
        }

        public event KeyFrameEventHandler ShowKeyFrameContextMenu;
        /// <summary>
        /// Listeners receive mouseDownPosition, the press point in this panel's client coordinates,
        /// in place of the mouseposition argument. The same holds for the motion clip and motion
        /// blend menu events below.
        /// </summary>
        protected void OnShowKeyFrameContextMenu(Control parent, Point mouseposition, long frame, bool keyframeselected)
        {
            if (ShowKeyFrameContextMenu != null)
            {
                ShowKeyFrameContextMenu(parent, this.mouseDownPosition, frame, keyframeselected);
            }
        }

        public event ControlEventHandler SequenceClicked;
        protected void OnSequenceClicked()
        {
            if (SequenceClicked != null)
            {
                SequenceClicked(this, new ControlEventArgs(this));
            }
        }

        public event KeyFrameEventHandler ShowMotionClipContextMenu;        
        protected void OnShowMotionClipContextMenu(Control parent, Point mouseposition, long frame, bool keyframeselected)
        {
            if (ShowMotionClipContextMenu != null)
            {
                ShowMotionClipContextMenu(parent, this.mouseDownPosition, frame, keyframeselected);
            }
        }

        public event KeyFrameEventHandler ShowMotionBlendContextMenu;
        protected void OnShowMotionBlendContextMenu(Control parent, Point mouseposition, long frame, bool keyframeselected)
        {
            if (ShowMotionBlendContextMenu != null)
            {
                ShowMotionBlendContextMenu(parent, this.mouseDownPosition, frame, keyframeselected);
            }
        }

        public event FloatValueEventHandler ZoomTimeline;
        protected void OnExpanded()
        {
            if (Expanded != null)
            {
                Expanded(this, new ControlEventArgs(this));
            }
        }
    }
}
