/*
 * Shows the caption rows of a timeline editor: a list of CaptionSequenceTrack rows under a title
 * strip, with captions placed so that captions in one row do not overlap in time. The editing
 * methods (add, remove, select, copy, cut, paste, replace) change each track's captionList and its
 * selectedItems, a list of indexes into captionList that must stay in step with it. Mouse handling
 * works as a state machine: OnMouseDown picks an operation, OnMouseMove carries out range
 * selection, caption dragging in time and across rows, or timeline scrolling, and OnMouseUp ends
 * it. Content changes are wrapped in SetBefore and SetAfter events, and other events report
 * additions, removals, moves and selection changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace MikuMikuMoving
{
    class CaptionSequencePanel : GrowOnlyPanel
    {
        /*Content Data*/
        public List<CaptionSequenceTrack> Tracks;

        /*position*/
        protected PointL dragStartPosition;
        /// <summary>
        /// Total time offset, in caption time units, already applied during the current item drag.
        /// Each mouse move subtracts it, so only the new part is applied and the total stays tied
        /// to how far the mouse has moved since the press.
        /// </summary>
        protected long dragPrevious_X;
        /// <summary>
        /// Number of rows the dragged captions have already been shifted during the current drag,
        /// used the same way as dragPrevious_X.
        /// </summary>
        protected int dragPrevious_Y;
        /// <summary>
        /// Number of selected captions when the drag began; the tooltip is shown only when this is
        /// exactly one.
        /// </summary>
        protected int dragCount;
        /// <summary>
        /// Last selected caption of the last track that has a selection at drag start; its text
        /// fills the drag tooltip.
        /// </summary>
        protected Caption dragCaption;
        protected ToolTip dragToolTip;

        /*状態*/
        protected bool itemmoved;
        /// <summary>
        /// Horizontal scroll offset in pixels, shared with every track through the Position
        /// property.
        /// </summary>
        protected long position;
        /// <summary>
        /// Width of the title column to the left of the timeline; the setter stores one more than
        /// the value it is given.
        /// </summary>
        protected int splitterdist;

        /// <summary>
        /// Current mouse operation; None between drags, and it decides what OnMouseMove and OnPaint
        /// do.
        /// </summary>
        protected MouseOperationType operation;

        /// <summary>
        /// mouseDownPosition and mousePosition are the two corners of the range rectangle;
        /// mouseScreenPosition is kept in screen coordinates because the panel itself moves while
        /// the timeline drag scrolls the parent.
        /// </summary>
        protected Point mouseDownPosition, mousePosition, mouseScreenPosition;
        /// <summary>
        /// Position and parent scroll Y at the moment a middle-button drag started.
        /// </summary>
        protected long downPositionX;
        protected int downPositionY;

        protected Pen rangeSelectPen;
        /// <summary>
        /// Normalised rectangle built by SetRange and drawn as a dashed outline during a range
        /// drag.
        /// </summary>
        protected Rectangle rangeRectangle;
        protected Brush titleBrush;
        public static Brush framelineBrush = Brushes.DarkGray;

        /// <summary>
        /// Total height used by the title strip and all tracks in the last paint, worked out in
        /// OnPaint.
        /// </summary>
        public int SequenceHeight { get; protected set; }
        /// <summary>
        /// Height in pixels of the title strip at the top; the tracks start one pixel below it.
        /// </summary>
        protected int TitleHeight = 16;

        /// <summary>
        /// Row colours picked by row parity: even rows use the Even pair, odd rows the Odd pair.
        /// </summary>
        public static Color EvenRowTitleColor { get; private set; }
        public static Color OddRowTitleColor { get; private set; }
        public static Color EvenRowColor { get; private set; }
        public static Color OddRowColor { get; private set; }

        /// <summary>
        /// Sets the four row colours once, before any instance is built.
        /// </summary>
        static CaptionSequencePanel()
        {
            CaptionSequencePanel.EvenRowTitleColor = Color.FromArgb(190, 202, 229);
            CaptionSequencePanel.EvenRowColor = Color.FromArgb(105, 117, 134);
            CaptionSequencePanel.OddRowTitleColor = Color.FromArgb(212, 217, 229);
            CaptionSequencePanel.OddRowColor = Color.FromArgb(127, 132, 138);
        }

        /*Event*/
        public event SplitterEventHandler SplitterMoved;
        public event ControlEventHandler MovePosition;
        public event CaptionEventHandler AddCaptionItem;
        public event CaptionEventHandler RemoveCaptionItem;
        public event CaptionEventHandler SelectCaptionItem;
        public event ControlEventHandler ItemMoved;
        public event ControlEventHandler ItemMoving;
        public event ControlEventHandler SetBefore;
        public event ControlEventHandler SetAfter;
        public event EventHandler AllSelectCaptionItem;

        /// <summary>
        /// Sets up an empty panel with no tracks, a hidden tooltip for drags, and custom painting.
        /// </summary>
        public CaptionSequencePanel()
        {
            Tracks = new List<CaptionSequenceTrack>();
            dragToolTip = new ToolTip();
            dragToolTip.Hide(this);

            SequenceHeight = 0;

            Margin = new Padding(0);
            Padding = new Padding(0, 1, 0, 0);
            AutoSize = true;

            // With UserPaint, AllPaintingInWmPaint and Opaque set, the background is not erased
            // for the panel, so OnPaint must fill the whole area itself, which it does first;
            // double buffering keeps the redraws during drags from flickering.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.Opaque, true);

            operation = MouseOperationType.None;
            rangeRectangle = new Rectangle();
            rangeSelectPen = new Pen(Color.Orange, 2.0f);
            rangeSelectPen.DashStyle = DashStyle.Dash;
            // Vertical gradient covering exactly the title strip height, from the top edge to
            // TitleHeight.
            titleBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, TitleHeight), Color.LimeGreen, Color.LightGreen);

            Font = new Font(Properties.Resources.FontFamilyName, 8.0f);
        }


        /// <summary>
        /// Discards every caption in every track, then adds each CaptionData in list through the
        /// controller's CaptionManager and selects the new captions. The outer list is flattened:
        /// its index does not pick a track, the new captions land wherever they get placed.
        /// </summary>
        public void ReplaceCaptionSequence(SystemController controller, List<List<CaptionData>> list)
        {
            Caption caption;
            List<Caption> addedlist = new List<Caption>();
            CaptionData d;
            bool flag;

            for (int x = 0; x < Tracks.Count; x++)
            {

                // Goes from the end so removing a caption does not shift the indexes still to be
                // visited; each removed caption is disposed and reported to listeners.
                for (int i = Tracks[x].captionList.Count - 1; i >= 0; i--)
                {
                    caption = Tracks[x].captionList[i];
                    Tracks[x].captionList.Remove(caption);
                    caption.Dispose();

                    OnRemoveCaptionItem(caption);
                }

                // The old indexes would point at captions that are gone, so the selection list is
                // emptied with them.
                Tracks[x].selectedItems.Clear();
            }

            for (int x = 0; x < list.Count; x++)
            {
                for (int i = 0; i < list[x].Count; i++)
                {
                    d = list[x][i];

                    caption = controller.CaptionManager.AddCaption(controller.RenderPanel.Device, controller.RenderPanel, d, controller.RenderPanel.Size, new Point(0, 0), true, false);
                    addedlist.Add(caption);
                    
                }

            }

            // Finds each new caption in the tracks and selects it. flag stops both loops at the
            // first match, so each caption adds one index at most; captions not found in any track
            // stay unselected.
            for (int i = 0; i < addedlist.Count; i++)
            {
                flag = true;
                for (int x = 0; x < Tracks.Count & flag; x++)
                {
                    for (int j = 0; j < Tracks[x].captionList.Count & flag; j++)
                    {
                        if (Tracks[x].captionList[j] == addedlist[i])
                        {
                            Tracks[x].selectedItems.Add(j);
                            Tracks[x].captionList[j].Selected = true;
                            flag = false;
                            break;
                        }
                    }
                }
            }

            this.Refresh();
        }

        /// <summary>
        /// Puts every selected caption's data on the clipboard together with the earliest start
        /// time among them, so a paste can keep their spacing while shifting them as a group. With
        /// nothing selected the clipboard is left untouched.
        /// </summary>
        public void CopySelectedCaption()
        {
            List<CaptionData> list = new List<CaptionData>();
            long mintime = long.MaxValue;
            CaptionCopyData copydata;

            for (int x = 0; x < Tracks.Count; x++)
            {
                for (int i = 0; i < Tracks[x].selectedItems.Count; i++)
                {
                    if (Tracks[x].captionList[Tracks[x].selectedItems[i]].StartTime < mintime)
                    {
                        mintime = Tracks[x].captionList[Tracks[x].selectedItems[i]].StartTime;
                    }

                    list.Add(Tracks[x].captionList[Tracks[x].selectedItems[i]].GetData());
                }
            }

            copydata = new CaptionCopyData(mintime, list);

            if (list.Count > 0)
            {
                Clipboard.Clear();
                Clipboard.SetData(SystemController.ClipboardCaptionDataName, copydata);
            }
        }



        /// <summary>
        /// Adds the clipboard's captions so that the earliest one starts at frame markerpos, clears
        /// any old selection and selects only the pasted captions. Does nothing if the clipboard
        /// has no caption data, and only clears the selection if the data is not a CaptionCopyData.
        /// </summary>
        public void PasteCaption(SystemController controller, long markerpos)
        {
            if (Clipboard.ContainsData(SystemController.ClipboardCaptionDataName))
            {
                foreach (var track in Tracks)
                {
                    track.ClearSelections();
                }

                CaptionCopyData copydata = Clipboard.GetData(SystemController.ClipboardCaptionDataName) as CaptionCopyData;
                if (copydata == null) return;

                // SetBefore and SetAfter wrap only the additions, so listeners see the whole paste
                // as one change.
                OnSetBefore();

                List<Caption> addedlist = new List<Caption>();
                Caption caption;
                CaptionData d;
                bool flag;

                for (int i = 0; i < copydata.captionlist.Count; i++)
                {
                    d = copydata.captionlist[i];
                    // Keeps each caption's offset from the earliest copied one and moves the group
                    // to the marker, turning frames into time units at 10,000,000 per second. E.g.
                    // copied starts 5 s and 7 s (mintime 5 s), marker at frame 60 with an FPS of
                    // 30: 60 * 10,000,000 / 30 = 2 s, so the captions start at 2 s and 4 s.
                    d.StartTime = copydata.captionlist[i].StartTime - copydata.mintime + (long)(markerpos * 10000000L / SystemController.FPS);

                    caption = controller.CaptionManager.AddCaption(controller.RenderPanel.Device, controller.RenderPanel, d, controller.RenderPanel.Size, new Point(16, 16), true, false);
                    addedlist.Add(caption);
                }

                OnSetAfter();

                // Same lookup as in ReplaceCaptionSequence: selects each pasted caption in
                // whatever track and index it ended up in.
                for (int i = 0; i < addedlist.Count; i++)
                {
                    flag = true;
                    for (int x = 0; x < Tracks.Count & flag; x++)
                    {
                        for (int j = 0; j < Tracks[x].captionList.Count & flag; j++)
                        {
                            if (Tracks[x].captionList[j] == addedlist[i])
                            {
                                Tracks[x].selectedItems.Add(j);
                                Tracks[x].captionList[j].Selected = true;
                                flag = false;
                                break;
                            }
                        }
                    }
                }

                this.Refresh();
            }
        }
        
        /// <summary>
        /// Copies before removing, as removal clears the selection the copy reads from; the outer
        /// SetBefore/SetAfter pair wraps the whole cut.
        /// </summary>
        public void CutSelectedCaption()
        {
            OnSetBefore();
            CopySelectedCaption();
            RemoveSelectedCaption();
            OnSetAfter();
        }

        /// <summary>
        /// Deletes every selected caption in every track, disposing each and raising
        /// RemoveCaptionItem, then raises AllSelectCaptionItem because the selection is now empty.
        /// </summary>
        public void RemoveSelectedCaption()
        {
            OnSetBefore();

            Caption caption;

            for (int x = 0; x < Tracks.Count; x++)
            {
                // Goes from the last selected index down; as long as selectedItems is ascending
                // (the drag code sorts it), each removal leaves the lower indexes still to be read
                // valid.
                for (int i = Tracks[x].selectedItems.Count - 1; i >= 0; i--)
                {
                    caption = Tracks[x].captionList[Tracks[x].selectedItems[i]];
                    Tracks[x].captionList.Remove(caption);
                    caption.Dispose();

                    OnRemoveCaptionItem(caption);
                }

                Tracks[x].selectedItems.Clear();
            }

            OnSetAfter();

            OnAllSelectCaptionItem();
            this.Refresh();
        }

        /// <summary>
        /// Makes caption the only entry in the index lists, in whichever track holds it, and marks
        /// it Selected. A caption found in no track leaves every index list empty.
        /// </summary>
        public void SelectCaption(Caption caption)
        {
            for (int x = 0; x < Tracks.Count; x++)
            {
                Tracks[x].selectedItems.Clear();

                for (int i = 0; i < Tracks[x].captionList.Count; i++)
                {
                    if (Tracks[x].captionList[i] == caption)
                    {
                        Tracks[x].selectedItems.Add(i);
                        Tracks[x].captionList[i].Selected = true;
                    }
                }
            }

            OnAllSelectCaptionItem();

            this.Refresh();
        }

        /// <summary>
        /// Selects every caption in every track, both in the index lists and through each caption's
        /// Selected flag.
        /// </summary>
        public void SelectAllCaption()
        {
            for (int x = 0; x < Tracks.Count; x++)
            {
                Tracks[x].selectedItems.Clear();

                for (int i = 0; i < Tracks[x].captionList.Count; i++)
                {
                    Tracks[x].selectedItems.Add(i);
                    Tracks[x].captionList[i].Selected = true;
                }
            }

            OnAllSelectCaptionItem();

            this.Refresh();
        }

        /// <summary>
        /// Clears the selection in both forms: the index lists and each caption's Selected flag.
        /// </summary>
        public void ClearAllSelectedCaption()
        {
            for (int x = 0; x < Tracks.Count; x++)
            {
                Tracks[x].selectedItems.Clear();

                for (int i = 0; i < Tracks[x].captionList.Count; i++)
                {
                    Tracks[x].captionList[i].Selected = false;
                }
            }

            OnAllSelectCaptionItem();

            this.Refresh();
        }

        /// <summary>
        /// Rebuilds the index lists from the captions' Selected flags, the reverse direction of the
        /// Select methods, for use when flags were changed outside this panel.
        /// </summary>
        public void UpdateCaptionSelection()
        {
            for (int x = 0; x < Tracks.Count; x++)
            {
                Tracks[x].selectedItems.Clear();

                for (int i = 0; i < Tracks[x].captionList.Count; i++)
                {
                    if (Tracks[x].captionList[i].Selected)
                    {
                        Tracks[x].selectedItems.Add(i);
                    }
                }
            }

            this.Refresh();
        }

        /// <summary>
        /// Gives the pixel width needed to show the latest caption end. E.g. an end at 30,000,000
        /// units (3 s) with an FPS of 30 and a key frame width of 6: 3 * 30 * 6 = 540 pixels. With
        /// no captions it gives 0.
        /// </summary>
        public int GetMaxWidth()
        {
            long duration = 0;

            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                for (int i = 0; i < Tracks[trackidx].captionList.Count; i++)
                {
                    if (duration < Tracks[trackidx].captionList[i].StartTime + Tracks[trackidx].captionList[i].Duration)
                    {
                        duration = Tracks[trackidx].captionList[i].StartTime + Tracks[trackidx].captionList[i].Duration;
                    }
                }
            }

            return (int)(duration / 10000000.0 * SystemController.FPS * SequenceControl.KeyFrameSize.Width);
        }


        /*Caption edit method*/

        public int AddCaption(Caption caption, bool withoutevent, bool withoutUndo)
        {
            // Places caption in the first track where it overlaps nothing, and adds a new track at
            // the end if none is free or there are no tracks. Gives back the track index used.
            int idx = 0;

            bool flag = false;

            for (int trackidx = 0; trackidx < Tracks.Count; trackidx++)
            {
                flag = true;

                for (int i = 0; i < Tracks[trackidx].captionList.Count; i++)
                {
                    // Overlap test on half-open spans: [0,10) and [10,20) touch but do not
                    // overlap, so a caption may start exactly where another ends.
                    if (Tracks[trackidx].captionList[i].StartTime + Tracks[trackidx].captionList[i].Duration > caption.StartTime && caption.StartTime + caption.Duration > Tracks[trackidx].captionList[i].StartTime)
                    {
                        flag = false;
                        break;
                    }
                }

                if (flag)
                {
                    idx = trackidx;
                    break;
                }
            }
            if (!flag)
            {
                AddTrack();
                idx = Tracks.Count - 1;
            }

            // SetBefore is raised only when undo is wanted, and before the track changes, so
            // listeners see the state before the addition. No SetAfter is raised here.
            if (!withoutUndo)
            {
                OnSetBefore();
            }
            Tracks[idx].AddCaption(caption);

            if (!withoutevent)
            {
                OnAddCaptionItem(caption);
            }

            return idx;
        }

        /// <summary>
        /// Puts caption into track trackidx, first adding tracks until that index exists. If it
        /// overlaps a caption there, it goes into a new track added at the end, not the next row.
        /// Raises no events.
        /// </summary>
        public int AddCaption(Caption caption, int trackidx)
        {
            int idx = 0;

            bool flag = false;

            while (Tracks.Count <= trackidx)
            {
                AddTrack();
            }

            flag = true;

            for (int i = 0; i < Tracks[trackidx].captionList.Count; i++)
            {
                if (Tracks[trackidx].captionList[i].StartTime + Tracks[trackidx].captionList[i].Duration > caption.StartTime && caption.StartTime + caption.Duration > Tracks[trackidx].captionList[i].StartTime)
                {
                    flag = false;
                    break;
                }
            }

            if (flag)
            {
                idx = trackidx;
            }

            if (!flag)
            {
                AddTrack();
                idx = Tracks.Count - 1;
            }

            Tracks[idx].AddCaption(caption);

            return idx;
        }

        /// <summary>
        /// Adds an empty track at the bottom; its index is its position in Tracks, and the parity
        /// of that index picks its colours, so rows alternate.
        /// </summary>
        public void AddTrack()
        {
            Color circlecolor, backcolor;
            if (Tracks.Count % 2 == 0)
            {
                circlecolor = SequencePanel.EvenRowTitleColor;
                backcolor = SequencePanel.EvenRowColor;
            }
            else
            {
                circlecolor = SequencePanel.OddRowTitleColor;
                backcolor = SequencePanel.OddRowColor;
            }
            CaptionSequenceTrack track = new CaptionSequenceTrack(this.Tracks.Count, this, circlecolor, backcolor);
            track.SplitterDistance = this.SplitterDistance;

            Tracks.Add(track);

            this.Refresh();
        }

        /// <summary>
        /// Removes the last track, asking for confirmation only if it holds captions. The first
        /// track is never removed. Its captions are disposed and reported one by one.
        /// </summary>
        public void RemoveTrack()
        {
            if (Tracks.Count <= 1) return;

            CaptionSequenceTrack track = Tracks[Tracks.Count - 1];
            bool flag = true;
            if (track.captionList.Count > 0)
            {
                flag = MessageBox.Show(this, Properties.Resources.RemoveCaptionTrackMessage, Properties.Resources.ConfirmString, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
            }

            if (flag)
            {
                foreach (Caption caption in track.captionList)
                {
                    caption.Dispose();
                    OnRemoveCaptionItem(caption);
                }
                track.captionList.Clear();

                Tracks.Remove(track);

                this.Refresh();
            }
        }

        /// <summary>
        /// Empties every track, disposing and reporting each caption, but keeps the tracks
        /// themselves; no repaint is requested.
        /// </summary>
        public void RemoveAllCaptions()
        {
            foreach (var track in Tracks)
            {
                foreach (var caption in track.captionList)
                {
                    caption.Dispose();
                    OnRemoveCaptionItem(caption);
                }
                track.captionList.Clear();
                track.selectedItems.Clear();
            }
        }

        /// <summary>
        /// Takes caption out of whichever track holds it without disposing it, and fixes the index
        /// list to match. E.g. selected [1,3,5], removing index 3: the value 3 goes, giving [1,5],
        /// then 5 is above 3 and becomes 4, giving [1,4].
        /// </summary>
        public void RemoveCaption(Caption caption, bool withoutevent)
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                if (Tracks[i].captionList.Contains(caption))
                {
                    int removedIdx = Tracks[i].captionList.IndexOf(caption);
                    Tracks[i].captionList.Remove(caption);
                    // List<int>.Remove removes by value, so this drops the removed caption's index
                    // entry if it was selected.
                    Tracks[i].selectedItems.Remove(removedIdx);
                    for (int j = 0; j < Tracks[i].selectedItems.Count; j++)
                    {
                        if (Tracks[i].selectedItems[j] > removedIdx) Tracks[i].selectedItems[j]--;
                    }

                    if (!withoutevent)
                    {
                        OnRemoveCaptionItem(caption);
                    }
                }
            }
        }

        public string Title
        {
            get
            {
                // Header text depends on the interface language setting.
                if (SystemController.Language == Language.ja)
                {
                    return "字幕";
                }
                else
                {
                    return "Caption";
                }
            }
        }

        /*OnPaint*/
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints in layers: background, title strip, track backgrounds, frame lines, captions,
            // track titles, then the range outline, so each layer covers the ones before it. Each
            // track method gets its top y and gives back the height it used, and the sums stack
            // the rows.
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 0, 0, this.Width, this.Height);
            e.Graphics.DrawLine(Pens.DimGray, 0, 0, this.Width - 1, 0);

            // Visible frame span: leftpos is the first frame at the scroll offset, rightpos the
            // first frame past the right edge once the title column width is taken off.
            long leftpos = (long)(Position / SequenceControl.KeyFrameSize.Width);
            if (leftpos < 0) leftpos = 0;
            long rightpos = (int)((Position + this.Width - SplitterDistance) / SequenceControl.KeyFrameSize.Width + 1);
            int previouspos = 1;
            e.Graphics.FillRectangle(titleBrush, 0, 0, this.Width, TitleHeight);
            e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, this.Width, TitleHeight);

            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            e.Graphics.DrawString(Title, this.Font, Brushes.Black, new PointF(4, 3));
            previouspos = TitleHeight + 1;


            for (int i = 0; i < Tracks.Count; i++)
            {
                previouspos += Tracks[i].OnPaintBackground(e, previouspos);
            }

            // SequenceHeight is the bottom of the last track; the panel is stretched to at least
            // the parent's height so the area under the rows is still painted by this control.
            SequenceHeight = previouspos;

            if (SequenceHeight < this.Parent.Height)
            {
                this.Height = this.Parent.Height;
            }
            else
            {
                this.Height = SequenceHeight;
            }


            /*Frameの描写*/
            int v = (int)Math.Max(Math.Floor(12 / SequenceControl.KeyFrameSize.Width), 1);

            // v thins the frame lines when frames are narrow: width 4 gives floor(12/4) = 3, a
            // line every third frame; widths of 12 or more give a line every frame. A line sits at
            // the right edge of its frame, e.g. width 4, Position 100, SplitterDistance 200, frame
            // 30: 31*4 - 100 + 200 = 224.
            for (long i = leftpos; i < rightpos; i++)
            {
                if (i % v == 0)
                {
                    long w = (long)((i + 1) * SequenceControl.KeyFrameSize.Width - Position + SplitterDistance);
                    // Only lines inside the area being repainted are drawn.
                    if (e.ClipRectangle.Left <= w && w <= e.ClipRectangle.Right)
                    {
                        e.Graphics.FillRectangle(framelineBrush, w - 0.5f, TitleHeight + 1, 1, SequenceHeight - TitleHeight - 1);
                    }
                }
            }

            previouspos = TitleHeight + 1;
            for (int i = 0; i < Tracks.Count; i++)
            {
                previouspos += Tracks[i].OnPaintCaptionItem(e, previouspos);
            }


            /*Titleの描写*/
            previouspos = TitleHeight + 1;
            // Titles are painted after the captions so the title column stays on top of captions
            // scrolled under it.
            for (int x = 0; x < Tracks.Count; x++)
            {
                previouspos += Tracks[x].OnPaintTitle(e, previouspos);
            }

            /*もし枠外を描写するときはここ*/
            if (this.Parent.Height > this.Height)
            {
                // Fills any part of the parent left below the panel with the background colour.
                e.Graphics.FillRectangle(new SolidBrush(this.BackColor), 0, SequenceHeight, this.Width, this.Height - SequenceHeight);
            }

            /*Rangeの描写*/
            if (operation == MouseOperationType.RangeDrag)
            {
                // Four dashed lines trace the range rectangle while a range drag is active.
                e.Graphics.DrawLine(rangeSelectPen, rangeRectangle.Left, rangeRectangle.Top, rangeRectangle.Right, rangeRectangle.Top);
                e.Graphics.DrawLine(rangeSelectPen, rangeRectangle.Right, rangeRectangle.Top, rangeRectangle.Right, rangeRectangle.Bottom);
                e.Graphics.DrawLine(rangeSelectPen, rangeRectangle.Left, rangeRectangle.Bottom, rangeRectangle.Right, rangeRectangle.Bottom);
                e.Graphics.DrawLine(rangeSelectPen, rangeRectangle.Left, rangeRectangle.Top, rangeRectangle.Left, rangeRectangle.Bottom);
            }
        }

        /*OnMouseDown*/
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Chooses the mouse operation for the coming drag. Middle button: timeline scroll.
            // Otherwise the hit track handles the click; a miss starts a range selection, a left
            // click on a caption starts an item drag, a right click opens a menu.
            base.OnMouseDown(e);

            MouseDownInfo downinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
            mouseDownPosition = e.Location;
            mouseScreenPosition = this.PointToScreen(e.Location);

            if (e.Button == MouseButtons.Middle)
            {
                operation = MouseOperationType.TimelineDrag;
                Cursor.Current = Cursors.NoMove2D;

                // Scroll values at the press; later moves add the mouse delta to these instead of
                // to the current values.
                this.downPositionX = Position;
                this.downPositionY = (Parent as SequenceContentPanel).AutoScrollPosition.Y;

                return;
            }
            else
            {
                // Shrinks the range rectangle to the press point, using the last known mouse
                // position as the other corner.
                SetRange();
                for (int i = 0; i < Tracks.Count; i++)
                {
                    if (Tracks[i].Contains(e.Location))
                    {
                        downinfo = Tracks[i].OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.Location.X, e.Location.Y, e.Delta));
                        break;
                    }
                }

                // A plain click on a caption that is not already selected replaces the selection:
                // all selections are cleared and the hit is repeated so the clicked caption alone
                // ends up selected. With Shift or Ctrl held, or on an already selected caption,
                // the existing selection is kept.
                if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0 && !downinfo.selected)
                {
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

                if (!downinfo.success)
                {
                    operation = MouseOperationType.RangeDrag;
                }
                else if (e.Button == MouseButtons.Left)
                {
                    operation = MouseOperationType.ItemDrag;

                    // Drag start in timeline pixels (scroll included) for X and as a row number
                    // for Y, so later moves can be compared in the same terms.
                    dragStartPosition = new PointL(mouseDownPosition.X + Position, (mouseDownPosition.Y - TitleHeight) / CaptionSequenceTrack.CaptionHeight);
                    dragPrevious_X = 0;
                    dragPrevious_Y = 0;
                    dragCount = 0;
                    itemmoved = false;

                    foreach (var track in Tracks)
                    {
                        // Sorting both lists before the drag lets the move code treat index
                        // neighbours in a track as time neighbours and walk selectedItems in
                        // ascending order.
                        track.SortCaptionItem();
                        track.selectedItems.Sort();
                        dragCount += track.selectedItems.Count;
                        if (track.selectedItems.Count > 0)
                        {
                            dragCaption = track.captionList[track.selectedItems[track.selectedItems.Count - 1]];
                        }
                    }

                    if (dragCount == 1)
                    {
                        dragToolTip.Show(dragCaption.Text, this);
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    ContextMenuStrip menu = new ContextMenuStrip();

                    // Menu of two entries: setting a start point for the selected captions and
                    // removing them.
                    menu.Items.Add(Properties.Resources.SetAudioStartPointMenuText, Properties.Resources.SetAudioStartPoint, SetAudioStartPoint);
                    menu.Items.Add(Properties.Resources.RemoveAudioMenuText, Properties.Resources.Delete, RemoveCaption);

                    menu.Show(this, e.Location);
                }
            }

            // Runs for every non-middle press, telling listeners the selection may have changed
            // and giving focus to the parent.
            this.Refresh();
            OnAllSelectCaptionItem();

            this.Parent.Focus();
        }

        /// <summary>
        /// Asks for a frame and passes it to each track's SetSelectedCaptionStartPoit for its
        /// selected captions, then reports the move. Cancelling the dialog changes nothing.
        /// </summary>
        private void SetAudioStartPoint(object obj, EventArgs args)
        {
            SetAudioStartPointDialog dialog = new SetAudioStartPointDialog();
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                for (int i = 0; i < Tracks.Count; i++)
                {
                    Tracks[i].SetSelectedCaptionStartPoit(dialog.Frame);
                }

                OnItemMoved();

                this.Refresh();
            }
        }

        private void RemoveCaption(object obj, EventArgs args)
        {
            RemoveSelectedCaption();
        }

        /*OnMouseMove*/
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Carries on the operation chosen in OnMouseDown; with no operation only the mouse
            // position is stored.
            mousePosition = e.Location;

            switch (operation)
            {
                case MouseOperationType.RangeDrag:
                    // Without Shift or Ctrl the selection is rebuilt from the rectangle on each
                    // move; with either held, captions caught by the rectangle are added to the
                    // selection already present.
                    SetRange();
                    if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
                    {
                        foreach (var track in Tracks)
                        {
                            track.ClearSelections();
                        }
                    }

                    bool selected = false;
                    foreach (var track in Tracks)
                    {
                        selected |= track.SelectRange(rangeRectangle);
                    }

                    this.Refresh();
                    break;

                case MouseOperationType.ItemDrag:
                    // The mouse delta becomes a time offset: pixels * 10,000,000 / (frame width *
                    // FPS), minus what is already applied. E.g. 8 pixels at width 4 and FPS 30: 8
                    // * 10,000,000 / 120 = 666,666 units, about two frames.
                    PointL mousecurrentpos = new PointL(mousePosition.X + Position, (mousePosition.Y - TitleHeight) / AudioSequenceTrack.AudioHeight);
                    long dragOffset_X = (long)((mousecurrentpos.X - dragStartPosition.X) * 10000000 / (SequenceControl.KeyFrameSize.Width * SystemController.FPS)) - dragPrevious_X;
                    int dragOffset_Y = (int)(mousecurrentpos.Y - dragStartPosition.Y) - dragPrevious_Y;

                    int idx;
                    Caption c1, c2;
                    bool timeflag = true, dragflag = true;
                    for (int x = 0; x < Tracks.Count && dragflag; x++)
                    {

                        if (Tracks[x].selectedItems.Count > 0)
                        {
                            // Moving earlier: the first caption of a track cannot go below time 0,
                            // and a selected caption cannot pass into the end of an unselected
                            // caption just before it. Math.Max raises the negative offset toward
                            // zero, e.g. predecessor ends at 100, selected starts at 150, offset
                            // -80 becomes -50.
                            if (dragOffset_X < 0)
                            {
                                if (Tracks[x].selectedItems[0] == 0)
                                {
                                    if (Tracks[x].captionList[0].StartTime + dragOffset_X < 0)
                                    {
                                        dragOffset_X = Math.Max(dragOffset_X, -Tracks[x].captionList[0].StartTime);
                                    }
                                }
                                {
                                    for (int i = 0; i < Tracks[x].selectedItems.Count && dragflag && dragOffset_X < 0; i++)
                                    {
                                        idx = Tracks[x].selectedItems[i];
                                        if (idx > 0 && Tracks[x].captionList[idx - 1].StartTime + Tracks[x].captionList[idx - 1].Duration > Tracks[x].captionList[idx].StartTime + dragOffset_X && !Tracks[x].selectedItems.Contains(idx - 1))
                                        {
                                            dragOffset_X = Math.Max(dragOffset_X, Tracks[x].captionList[idx - 1].StartTime + Tracks[x].captionList[idx - 1].Duration - Tracks[x].captionList[idx].StartTime);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Moving later: a selected caption stops at the start of an
                                // unselected caption right after it. E.g. selected ends at 200,
                                // next starts at 230, offset 50 becomes 30.
                                for (int i = 0; i < Tracks[x].selectedItems.Count && dragflag && dragOffset_X > 0; i++)
                                {
                                    idx = Tracks[x].selectedItems[i];
                                    if (idx != Tracks[x].captionList.Count - 1 && Tracks[x].captionList[idx].StartTime + Tracks[x].captionList[idx].Duration + dragOffset_X > Tracks[x].captionList[idx + 1].StartTime && !Tracks[x].selectedItems.Contains(idx + 1))
                                    {
                                        // Each clamp only lowers the offset, so the nearest
                                        // blocking successor over all selected captions sets the limit.
                                        dragOffset_X = Tracks[x].captionList[idx + 1].StartTime - (Tracks[x].captionList[idx].StartTime + Tracks[x].captionList[idx].Duration);
                                    }
                                }
                            }
                        }
                    }

                    // Checks whether the selection can move by dragOffset_Y rows. The move is
                    // refused if a selected caption would leave the top or bottom row, or would
                    // touch an unselected caption in its target row; this test counts captions
                    // that only touch at an edge as a clash.
                    for (int x = 0; x < Tracks.Count && timeflag; x++)
                    {
                        if (Tracks[x].selectedItems.Count > 0)
                        {
                            if (dragOffset_Y < 0)
                            {
                                if (x == 0)
                                {
                                    if (Tracks[x].selectedItems.Count > 0)
                                    {
                                        timeflag = false;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < Tracks[x].selectedItems.Count && timeflag; i++)
                                    {
                                        if (x + dragOffset_Y < 0)
                                        {
                                            timeflag = false;
                                            break;
                                        }

                                        c1 = Tracks[x].captionList[Tracks[x].selectedItems[i]];
                                        for (int j = 0; j < Tracks[x + dragOffset_Y].captionList.Count; j++)
                                        {
                                            c2 = Tracks[x + dragOffset_Y].captionList[j];
                                            if (!Tracks[x + dragOffset_Y].selectedItems.Contains(j) && c1.StartTime + c1.Duration >= c2.StartTime && c1.StartTime <= c2.StartTime + c2.Duration)
                                            {
                                                timeflag = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (x == Tracks.Count - 1)
                                {
                                    if (Tracks[x].selectedItems.Count > 0)
                                    {
                                        timeflag = false;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < Tracks[x].selectedItems.Count && timeflag; i++)
                                    {
                                        if (x + dragOffset_Y >= Tracks.Count)
                                        {
                                            timeflag = false;
                                            break;
                                        }

                                        c1 = Tracks[x].captionList[Tracks[x].selectedItems[i]];
                                        for (int j = 0; j < Tracks[x + dragOffset_Y].captionList.Count; j++)
                                        {
                                            c2 = Tracks[x + dragOffset_Y].captionList[j];
                                            if (!Tracks[x + dragOffset_Y].selectedItems.Contains(j) && c1.StartTime + c1.Duration >= c2.StartTime && c1.StartTime <= c2.StartTime + c2.Duration)
                                            {
                                                timeflag = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Applies the time shift to every selected caption; SetBefore is raised only
                    // on the first change of the drag.
                    if (dragflag && dragOffset_X != 0)
                    {
                        if (!itemmoved)
                        {
                            OnSetBefore();
                        }

                        for (int i = 0; i < Tracks.Count; i++)
                        {
                            for (int j = 0; j < Tracks[i].selectedItems.Count; j++)
                            {
                                Tracks[i].captionList[Tracks[i].selectedItems[j]].StartTime += dragOffset_X;
                            }
                        }
                        dragPrevious_X += dragOffset_X;

                        itemmoved = true;

                        OnItemMoving();
                    }


                    // selectedItemsCount records, for each source track, how many of its captions
                    // were selected before captions from other rows were added to its lists.
                    int[] selectedItemsCount = new int[Tracks.Count];
                    int tmp;

                    if (timeflag && dragOffset_Y != 0)
                    {
                        if (!itemmoved)
                        {
                            OnSetBefore();
                        }
                        // Moving up: each track from the second on appends its selected captions
                        // to the target row and selects them there. Indexes added beyond the
                        // original count sit after every caption to be removed, so they drop by
                        // that count; the original selections are then removed from the highest
                        // index down.
                        if (dragOffset_Y < 0)
                        {
                            for (int x = 1; x < Tracks.Count; x++)
                            {
                                for (int i = Tracks[x].selectedItems.Count - 1; i >= 0; i--)
                                {
                                    selectedItemsCount[x] = Tracks[x].selectedItems.Count;

                                    Tracks[x + dragOffset_Y].captionList.Add(Tracks[x].captionList[Tracks[x].selectedItems[i]]);
                                    Tracks[x + dragOffset_Y].selectedItems.Add(Tracks[x + dragOffset_Y].captionList.Count - 1);
                                }
                            }

                            for (int x = 1; x < Tracks.Count; x++)
                            {
                                for (int i = selectedItemsCount[x]; i < Tracks[x].selectedItems.Count; i++)
                                {
                                    Tracks[x].selectedItems[i] -= selectedItemsCount[x];
                                }

                                for (int i = selectedItemsCount[x] - 1; i >= 0; i--)
                                {
                                    tmp = Tracks[x].selectedItems[i];
                                    Tracks[x].selectedItems.Remove(tmp);
                                    Tracks[x].captionList.RemoveAt(tmp);
                                }
                            }
                        }
                        else
                        {
                            // Moving down works the same way, going from the second-to-last track
                            // upward so a row is emptied of its own selections only after it has
                            // received the captions from the row above.
                            for (int x = Tracks.Count - 2; x >= 0; x--)
                            {
                                for (int i = Tracks[x].selectedItems.Count - 1; i >= 0; i--)
                                {
                                    selectedItemsCount[x] = Tracks[x].selectedItems.Count;

                                    Tracks[x + dragOffset_Y].captionList.Add(Tracks[x].captionList[Tracks[x].selectedItems[i]]);
                                    Tracks[x + dragOffset_Y].selectedItems.Add(Tracks[x + dragOffset_Y].captionList.Count - 1);
                                }
                            }

                            for (int x = Tracks.Count - 2; x >= 0; x--)
                            {
                                for (int i = selectedItemsCount[x]; i < Tracks[x].selectedItems.Count; i++)
                                {
                                    Tracks[x].selectedItems[i] -= selectedItemsCount[x];
                                }

                                for (int i = selectedItemsCount[x] - 1; i >= 0; i--)
                                {
                                    tmp = Tracks[x].selectedItems[i];
                                    Tracks[x].selectedItems.Remove(tmp);
                                    Tracks[x].captionList.RemoveAt(tmp);
                                }
                            }
                        }
                        dragPrevious_Y += dragOffset_Y;

                        // Appending breaks the order in lists, so both are sorted again for the
                        // next move event.
                        foreach (var track in Tracks)
                        {
                            track.SortCaptionItem();
                            track.selectedItems.Sort();
                        }

                        itemmoved = true;
                    }

                    if (dragCount == 1)
                    {
                        // The tooltip follows the cursor, 20 pixels below it.
                        dragToolTip.Show(dragCaption.Text, this, new Point(e.Location.X, e.Location.Y + 20));
                    }

                    this.Refresh();

                    break;

                case MouseOperationType.TimelineDrag:
                    int SplitTo = 0;
                    // Dragging left moves the view right: Position is the start offset plus how
                    // far the mouse went left since the press.
                    Position = downPositionX + (mouseDownPosition.X - mousePosition.X);
                    if (SplitTo == 0)
                    {
                        // Vertical scrolling uses screen coordinates, since the panel moves inside
                        // its parent as it scrolls. AutoScrollPosition reads as negative and is
                        // set as positive, so -downPositionY is the start scroll, e.g. 50, plus a
                        // 10 pixel upward move gives 60.
                        int y = this.PointToScreen(e.Location).Y;
                        (this.Parent as SequenceContentPanel).AutoScrollPosition = new Point(-this.AutoScrollPosition.X, -downPositionY + mouseScreenPosition.Y - y);
                    }
                    base.Refresh();

                    break;
            }


            base.OnMouseMove(e);
        }


        /*OnMouseUp*/
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends any operation: resets the cursor and tooltip and, if captions moved, raises
            // ItemMoved and, for an item drag, the SetAfter that pairs with the SetBefore raised
            // on the first move.
            base.OnMouseUp(e);

            if (operation != MouseOperationType.None)
            {
                Cursor.Current = Cursors.Default;
                dragStartPosition = new PointL(0, 0);
                if (dragToolTip.Active)
                {
                    dragToolTip.Hide(this);
                }
                if (itemmoved)
                {
                    OnItemMoved();
                    if (operation == MouseOperationType.ItemDrag)
                    {
                        OnSetAfter();
                    }
                }
                operation = MouseOperationType.None;
                this.Refresh();
            }
            itemmoved = false;
        }

        /// <summary>
        /// Builds a rectangle with positive size from the press point and the current mouse point,
        /// whatever the drag direction. E.g. press (50,40), mouse (20,70): X 20, width 30, Y 40,
        /// height 30.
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

        public int SplitterDistance
        {
            get
            {
                return this.splitterdist;
            }
            // Stores one more than the given value, passes it to every track and repaints.
            set
            {
                this.splitterdist = value + 1;
                foreach (var track in Tracks)
                {
                    track.SplitterDistance = splitterdist;
                }
                this.Refresh();
            }
        }

        public virtual long Position
        {
            get { return this.position; }
            // Negative values become 0; tracks and MovePosition listeners are updated only when
            // the value actually changes.
            set
            {
                if (value < 0) value = 0;
                if (position != value)
                {
                    position = value;
                    foreach (var track in Tracks)
                    {
                        track.Position = value;
                    }
                    OnMovePosition();
                }
            }
        }

        /// <summary>
        /// Passes distance + 1 to the SplitterDistance setter, which adds its own one.
        /// </summary>
        public void MoveSplitter(int distance)
        {
            SplitterDistance = distance + 1;
        }

        protected virtual void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            if (SplitterMoved != null) SplitterMoved(sender, e);
        }

        /// <summary>
        /// Each raiser below calls its event only when something is subscribed.
        /// </summary>
        protected virtual void OnMovePosition()
        {
            if (MovePosition != null) MovePosition(this, new ControlEventArgs(this));
        }

        protected virtual void OnAddCaptionItem(Caption caption)
        {
            if (AddCaptionItem != null) AddCaptionItem(caption);
        }

        protected virtual void OnRemoveCaptionItem(Caption caption)
        {
            if (RemoveCaptionItem != null) RemoveCaptionItem(caption);
        }

        protected virtual void OnSelectCaptionItem(Caption caption)
        {
            if (SelectCaptionItem != null) SelectCaptionItem(caption);
        }

        protected virtual void OnAllSelectCaptionItem()
        {
            if (AllSelectCaptionItem != null) AllSelectCaptionItem(this, new EventArgs());
        }

        protected virtual void OnItemMoved()
        {
            if (ItemMoved != null) ItemMoved(this, new ControlEventArgs(this));
        }

        protected virtual void OnItemMoving()
        {
            if (ItemMoving != null) ItemMoving(this, new ControlEventArgs(this));
        }

        /// <summary>
        /// Raised before a content change and paired with OnSetAfter, so listeners can record the
        /// state before and after.
        /// </summary>
        protected void OnSetBefore()
        {
            if (SetBefore != null)
            {
                SetBefore(this, new ControlEventArgs(this));
            }
        }

        protected void OnSetAfter()
        {
            if (SetAfter != null)
            {
                SetAfter(this, new ControlEventArgs(this));
            }
        }
    }
}
