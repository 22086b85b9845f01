/*
 * A timeline track that draws one model's keyframes of a single kind and manages their selection
 * in response to clicks, range drags, and copy or paste requests. Keys sit in framedata, which the
 * next and back searches and the index ranges assume is sorted by frame number. Selection is
 * tracked twice: by each key's Selected flag and by the index list selectedFramedata, which
 * UpdataSelectedList rebuilds from the flags. OnPaint stores PositionY and OnPaintKeyFrame records
 * the visible index range that OnSequenceMouseDown hit-tests, so clicks depend on the last paint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SlimDX;

namespace MikuMikuMoving
{
    internal abstract class SequenceTrack<Type> : SequenceControl
        where Type : FrameData
    {
        /// <summary>
        /// The track's keys, set by SetFrameData as the caller's own list; positions in this list
        /// are what selectedFramedata refers to.
        /// </summary>
        protected List<Type> framedata;
        /// <summary>
        /// Indices into framedata of the selected keys, shared with whoever passed it to the
        /// constructor; it can differ from the per-key flags until UpdataSelectedList runs.
        /// </summary>
        public List<int> selectedFramedata;  
        
        /// <summary>
        /// First and last indices of the keys covered by the last OnPaintKeyFrame or
        /// GetRenderFrames; OnSequenceMouseDown only hit-tests this range.
        /// </summary>
        protected int LeftIndex;
        protected int RightIndex;

        public abstract FrameItemType TrackType { get; }
        public abstract Type GetZeroKeyFrame(Type data);
        public ModelObject Model { get; set; }
       
        public bool selected;
		/// <summary>
		/// Anchor for Ctrl-click range selection; -1 means there is no anchor.
		/// </summary>
		public virtual int LastSelectedFrameIndex { get; set; }
        /// <summary>
        /// True only while SelectRange raises ChangeSelectStatus.
        /// </summary>
        public bool RangeSelecting { get; protected set; }

        public event SequenceControlEventHandler ChangeSelectStatus;
        public event SequenceControlEventHandler StartRegistFrame;
        public event SequenceControlEventHandler RegistedFrame;

        /// <summary>
        /// Drag offset, reset to (0, 0) by StartDragMove.
        /// </summary>
        protected PointL Moved;

        public SequenceTrack(SequencePanel parent, string name, string engname, Color titleBg, Color trackBg, List<int> selectedList)
            : base( parent, name, engname, titleBg, trackBg )
        {
            selected = false;

            this.selectedFramedata = selectedList;

            RangeSelecting = false;
        }

        /// <summary>
        /// Clears the anchor and deselects the title, always raising ChangeSelectStatus; the point
        /// is not consulted.
        /// </summary>
        public override void ClearSelectTitle(Point point)
        {
            LastSelectedFrameIndex = -1;

            Selected = false;

            OnChangeSelectStatus();
        }

        /// <summary>
        /// Clears key selection in both forms, the index list and the flags, but leaves the track's
        /// own Selected state alone and raises no event.
        /// </summary>
        public override void ClearSelectItems()
        {
            LastSelectedFrameIndex = -1;

            selectedFramedata.Clear();
            framedata.ForEach((fdata) => fdata.Selected = false);
        }

        /// <summary>
        /// Returns a one-item list holding this track when it is selected, otherwise null rather
        /// than an empty list.
        /// </summary>
        public override List<SequenceControl> GetSelectedTracks()
        {
            if (Selected == true)
            {
                return new List<SequenceControl>( new SequenceControl[] { this } );
            }

            return null;
        }

        /// <summary>
        /// Selects this track's title as an unmodified click would, raising the event only if it
        /// was unselected, and returns itself; expand is not consulted.
        /// </summary>
        public override SequenceControl SelectBottomTrack(bool expand)
        {
            SelectTitle( true, false );

            return this;
        }

        public override SequenceControl SelectTopTrack(bool expand)
        {
            SelectTitle( true, false );

            return this;
        }

        /// <summary>
        /// Gathers the keys to copy, every key when force is true and otherwise only the selected
        /// ones, into the nested layout of model ID, item type, track name, then int key 0 holding
        /// the list. Returns null when no key qualifies.
        /// </summary>
        public override CopiedData GetSelectedKeyFrames(bool force)
        {
            Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected =
                new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();

            List<FrameData> fdata = new List<FrameData>();

            FrameData _tmp;
            for (int i = 0; i < framedata.Count; i++)
            {
                if (force == true || framedata[i].Selected == true)
                {
                    // The key objects themselves go into the result, not clones, so the ModelID,
                    // Name and Type set below are written onto the track's live keys.
                    _tmp = framedata[i];

                    _tmp.ModelID = this.Model.ID;
                    _tmp.Name = this.DisplayName;
                    _tmp.Type = TrackType;

                    fdata.Add(_tmp);
                }
            }

            if (fdata.Count > 0)
            {
                selected.Add(Model.ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());
                selected[Model.ID].Add(TrackType, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                selected[Model.ID][TrackType].Add(DisplayName, new Dictionary<int, List<FrameData>>());
                selected[Model.ID][TrackType][DisplayName].Add(0, fdata);

                return new CopiedData(selected, fdata.Count);
            }

            return null;
        }

        /// <summary>
        /// Marks as selected those keys of this track that appear in the pasted layout, matching
        /// model ID, track type and display name, and reading only the list under int key 0.
        /// </summary>
        public override void SetSelectedKeyFrames( Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected )
        {
            LastSelectedFrameIndex = -1;

            int j;
            foreach ( int id in selected.Keys )
            {
                if ( id == Model.ID )
                {
                    foreach ( FrameItemType type in selected[id].Keys )
                    {
                        if (type == TrackType)
                        {
                            foreach (string trackName in selected[id][type].Keys)
                            {
                                if (trackName == DisplayName)
                                {
                                    for (int i = 0; i < selected[id][type][trackName][0].Count; i++)
                                    {
                                        j = 0;
                                        // Finds the key by object reference; if the scan runs past
                                        // the end without a match, the whole method returns at
                                        // once, leaving later keys unmarked and the track's
                                        // Selected state and event untouched.
                                        while (framedata[j] != selected[id][type][trackName][0][i])
                                        {
                                            j++;

                                            if (j >= framedata.Count)
                                            {
                                                return;
                                            }
                                        }

                                        // Keeps an index from being listed twice when the same key
                                        // occurs more than once in the input.
                                        if (selectedFramedata.Contains(j) == false)
                                        {
                                            selectedFramedata.Add(j);
                                            framedata[j].Selected = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The track becomes selected only if some key is selected, counting keys that were
            // selected before this call.
            if (selectedFramedata.Count > 0)
            {
                this.Selected = true;
                OnChangeSelectStatus();
            }
        }

        /// <summary>
        /// Selects the title when the layout holds a non-empty list for this model, type and
        /// display name under any int key; the event fires once for each such list, and a null
        /// layout only resets the anchor.
        /// </summary>
        public override void SelectTitle( Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selected )
        {
            LastSelectedFrameIndex = -1;

            if ( selected != null )
            {
                foreach ( int id in selected.Keys )
                {
                    if ( id == Model.ID )
                    {
                        foreach ( FrameItemType type in selected[id].Keys )
                        {
                            if (type == TrackType)
                            {
                                foreach (string trackName in selected[id][type].Keys)
                                {
                                    foreach ( int shadowid in selected[id][type][trackName].Keys)
                                    {
                                        if (trackName == DisplayName && selected[id][type][trackName][shadowid].Count > 0)
                                        {
                                            Selected = true;

                                            OnChangeSelectStatus();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the model ID is compared; boneid and stageid do not affect the result.
        /// </summary>
        public override void SelectTitle(int modelid, int boneid, int stageid)
        {
            if (modelid == Model.ID)
            {
                Selected = true;
                OnChangeSelectStatus();
            }
        }

        /// <summary>
        /// Adds every index missing from selectedFramedata, so earlier entries are kept and none
        /// are repeated, then selects the title and always raises the event.
        /// </summary>
        public override void SelectAllKeyFrames()
        {
            for (int i = 0; i < framedata.Count; i++)
            {
                if (selectedFramedata.Contains(i) == false)
                {
                    selectedFramedata.Add(i);
                    framedata[i].Selected = true;
                }
            }
            Selected = true;
            LastSelectedFrameIndex = -1;

            OnChangeSelectStatus();
        }


        public override void MultiplySelectedKeyFramesPosAngle(Vector3 pos, Vector3 angle, float morph)
        {
        }

        /// <summary>
        /// Resets the drag offset and resyncs the index list from the key flags before a drag
        /// starts.
        /// </summary>
        public override void StartDragMove(  )
        {
            Moved = new PointL( 0, 0 );
            UpdataSelectedList();
        }

        /// <summary>
        /// With a modifier the title toggles and the event always fires. Otherwise the title takes
        /// the given state, and the event fires only if it was unselected before, so reselecting a
        /// selected title, or deselecting one, raises nothing.
        /// </summary>
        public override void SelectTitle( bool select, bool modifiedkey )
        {
            if ( modifiedkey == true )
            {
                Selected = !Selected;
                OnChangeSelectStatus();
            }
            else
            {
                bool _selected = Selected;
                Selected = select;
                if ( _selected == false )
                {
                    OnChangeSelectStatus();
                }
            }
        }

        public override void SelectPhysicsBoneTitle( bool select, bool modifiedkey )
        {
            // bone only
        }

        /// <summary>
        /// Stores the caller's list itself, so keys added or removed there later show up in this
        /// track.
        /// </summary>
        public void SetFrameData( List<Type> _framedata )
        {
            this.framedata = _framedata;
        }

		/// <summary>
		/// Returns the keys between the two frames, keyed by frame number; when several keys share
		/// a number, only the first in list order is kept. It also records the index range in
		/// LeftIndex and RightIndex.
		/// </summary>
		public override SortedList<long, FrameData> GetRenderFrames(long leftframe, long rightframe)
		{
            SortedList<long, FrameData> slist = new SortedList<long, FrameData>();
            long currentFrameNumber = -1;

            if (framedata != null && framedata.Count > 0)
            {
                LeftIndex = Sequencer.GetFrameNumber(framedata, leftframe);
                RightIndex = Sequencer.GetFrameNumber(framedata, rightframe);

                for (int i = LeftIndex; i <= RightIndex; i++)
                {
                    if (currentFrameNumber != framedata[i].FrameNumber && !slist.ContainsKey(framedata[i].FrameNumber))
                    {
                        slist.Add(framedata[i].FrameNumber, framedata[i]);
                    }

                    currentFrameNumber = framedata[i].FrameNumber;
                }
            }
            
			return slist;
		}

        /// <summary>
        /// Fills the track's area right of the splitter and returns Height so the caller can place
        /// the next track below. PositionY stored here is what OnPaintKeyFrame and the hit tests
        /// read.
        /// </summary>
        internal override int OnPaint(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            PositionY = posY + 1;

            // Skips drawing unless the row, offset by the parent's Y location, overlaps the height
            // of the parent's parent.
            if (-Parent.Location.Y < PositionY + Height)
            {
                if (PositionY <= (Parent.Parent.Height - Parent.Location.Y))
                {
                    e.Graphics.FillRectangle(new SolidBrush(BackColor), SplitterDistance, posY, Width - SplitterDistance, Height);
                }
            }

			return Height;
        }

        /// <summary>
        /// Draws each key between the given frames as keyframePath, filled with the selected or
        /// normal brush and outlined, and records the clamped index range for later hit tests.
        /// </summary>
        internal override int OnPaintKeyFrame(PaintEventArgs e, int posY, long leftframe, long rightframe)
        {
            if (framedata != null)
            {
                if (-Parent.Location.Y < PositionY + Height)
                {
                    if (PositionY <= (Parent.Parent.Height - Parent.Location.Y))
                    {
                        
                        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                        int left = 0;

                        left = Sequencer.GetFrameNumber(framedata, leftframe);

                        int right = Sequencer.GetFrameNumber(framedata, rightframe);

                        // Clamps the indices from Sequencer.GetFrameNumber into the list so the
                        // loop cannot read outside it.
                        if (left < 0)
                        {
                            left = 0;
                        }

                        if (right >= framedata.Count)
                        {
                            right = framedata.Count - 1;
                        }

                        for (int i = left; i <= right; i++)
                        {
                            // Moves the origin to the key's centre at x = floor((FrameNumber + 1)
                            // × key width) − Position + SplitterDistance, so frame 0 sits one key
                            // width right of the splitter. With width 10, frame 3, Position 0 and
                            // splitter 200, x is 240.
                            e.Graphics.TranslateTransform((float)Math.Floor((float)(framedata[i].FrameNumber + 1) * KeyFrameSize.Width) - Position + SplitterDistance, posY + KeyFrameSize.Height / 2 - 1);
                            if (framedata[i].Selected == true)
                            {
                                e.Graphics.FillPath(selectedKeyframeBrush, keyframePath);
                            }
                            else
                            {
                                e.Graphics.FillPath(keyframeBrush, keyframePath);
                            }
                            e.Graphics.DrawPath(keyframePen, keyframePath);
                            // Resetting after each key keeps the translations from adding up
                            // across keys.
                            e.Graphics.ResetTransform();
                        }

                        LeftIndex = left;
                        RightIndex = right;
                    }
                }
            }

            return Height;
        }

        public override void ReSelectTitle( MouseEventArgs e )
        {
            if ( e.Location.X < SplitterDistance && Contains(e.Location) == true && e.Button == MouseButtons.Left )
            {
                Selected = true;
                OnChangeSelectStatus();
            }
        }

        /// <summary>
        /// A left click inside the title selects it, or toggles it with the modifier; a click
        /// outside deselects it unless the modifier is held. The anchor is always cleared and the
        /// result always reports type Title.
        /// </summary>
        public override MouseDownInfo OnTitleMouseDown( MouseEventArgs e, bool modifiedkey )
        {
            if (Contains(e.Location) == true)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (modifiedkey == true)
                    {
                        Selected = !Selected;
                    }
                    else
                    {
                        Selected = true;
                    }
                    OnChangeSelectStatus();
                }
            }
            else
            {
                if (modifiedkey == false)
                {
                    Selected = false;

                    OnChangeSelectStatus();
                }
            }

			LastSelectedFrameIndex = -1;

            return new MouseDownInfo(SequenceMouseDownType.Title, true, false);
        }

        public override void OnMouseDoubleClick( MouseEventArgs e )
        {
        }

        public override void OnTitleMouseDoubleClick( MouseEventArgs e )
        {
        }

        /// <summary>
        /// Raise StartRegistFrame and RegistedFrame with this track as sender when any handler is
        /// attached.
        /// </summary>
        protected virtual void OnStartRegistFrame()
        {
            if (StartRegistFrame != null)
            {
                StartRegistFrame(this);
            }
        }

        protected virtual void OnRegistedFrame()
        {
            if (RegistedFrame != null)
            {
                RegistedFrame(this);
            }
        }

        public override void RemoveTrack(BoneSequenceTrack track)
        {
        }

        /// <summary>
        /// When the row's key centre line lies strictly inside rect vertically, adds every key
        /// whose centre point is in rect to the selection without clearing earlier ones; returns
        /// whether any key was added.
        /// </summary>
        public override bool SelectRange( RectangleL rect )
        {
            bool selected = false;

            if (framedata != null)
            {
                if( PositionY + KeyFrameSize.Height / 2f < rect.Bottom && PositionY + KeyFrameSize.Height / 2f > rect.Top )
                {
                    // Turns rect's x extent into a widened frame window for the index search; with
                    // key width 10 and splitter 200, rect.Left 250 gives frame 4. The exact point
                    // test follows, so a wider window only costs extra checks.
                    long left = (long)((rect.Left - SplitterDistance) / KeyFrameSize.Width - 1);
                    if( left < 0 )
                    {
                        left = 0;
                    }
                    long right = (long)((rect.Right / KeyFrameSize.Width) + 1);

                    int start = Sequencer.GetFrameNumber(framedata, left);
                    int end = Sequencer.GetFrameNumber( framedata, right );

                    for (int i = start; i <= end; i++)
                    {
                        // Tests each key's centre point, x = (FrameNumber + 1) × width +
                        // SplitterDistance, against rect.
                        if (rect.Contains((int)((framedata[i].FrameNumber + 1) * KeyFrameSize.Width + SplitterDistance),
                                          (int)(PositionY + KeyFrameSize.Height / 2)) == true)
                        {
                            selectedFramedata.Add(i);
                            framedata[i].Selected = true;
                            selected = true;
                        }
                    }
                }
            }

			LastSelectedFrameIndex = -1;

            Selected = selectedFramedata.Count > 0;
            // RangeSelecting is true only around this event call, so handlers can see that the
            // change came from a range drag.
            RangeSelecting = true;

            OnChangeSelectStatus();
            RangeSelecting = false;

            return selected;
        }

		/// <summary>
		/// Replaces key selection with the keys from the index found for start to the one found for
		/// end, doing nothing unless the track is selected or all is true; no event is raised.
		/// </summary>
		public override void SelectFrameRange(long start, long end, bool all) {
			if (Selected || all) {
				int left = Sequencer.GetFrameNumber(framedata, start);
				int right = Sequencer.GetFrameNumber(framedata, end);

				// When the index found for start points at a key before start, it moves on by one
				// so that key is left out.
				if (framedata[left].FrameNumber < start) {
					left++;
				}

				selectedFramedata.Clear();
				framedata.ForEach((fdata) => fdata.Selected = false);

				for (int i = left; i <= right; i++) {
					selectedFramedata.Add(i);
					framedata[i].Selected = true;
				}
			}
		}

		/// <summary>
		/// Handles a click in the key area, where the first visible key under the pointer decides
		/// the outcome. A selected key is deselected with the modifier, or kept with the result's
		/// third flag set without it. An unselected key is added, or with Ctrl and a live anchor
		/// the whole index run from the anchor to the key is added. If no key is hit,
		/// OnSequenceMouseDown2nd gets the click, and then a Ctrl click on empty space extends from
		/// the anchor to the key found at that frame.
		/// </summary>
		public override MouseDownInfo OnSequenceMouseDown( MouseEventArgs e, bool modifiedkey, bool forceselect )
		{
			if (Contains(e.Location) == true)
			{
				if (framedata != null)
				{
                    // Rebuilds selectedFramedata from the flags so the Contains checks below match
                    // what is drawn.
                    UpdataSelectedList();

                    int y;
                    MouseDownInfo mdinfo;
                    for (int i = LeftIndex; i <= RightIndex; i++)
                    {
                        // With forceselect, the pointer's y is replaced by the row's key centre,
                        // so only x decides a hit.
                        if (forceselect == true)
                        {
                            y = (int)(PositionY + KeyFrameSize.Height / 2);
                        }
                        else
                        {
                            y = e.Location.Y;
                        }

                        // Maps the pointer into the key's local space by undoing the drawing
                        // translation, without its Floor. With width 10, frame 3, Position 0 and
                        // splitter 200, a click at x 243 tests local x 3.
                        if (keyframePath.IsVisible((float)(e.Location.X - ((framedata[i].FrameNumber + 1) * KeyFrameSize.Width - Position + SplitterDistance)),
                                                   (float)(y - PositionY - KeyFrameSize.Height / 2)) == true)
                        {
                            if (framedata[i].Selected == true)
                            {
                                // The modifier removes only this key; the track stays selected
                                // while any other key remains, and the event fires before the flag
                                // is cleared.
                                if (modifiedkey == true)
                                {
                                    if (selectedFramedata.Contains(i) == true)
                                    {
                                        selectedFramedata.Remove(i);
                                    }

                                    Selected = selectedFramedata.Count > 0;

                                    OnChangeSelectStatus();

                                    framedata[i].Selected = false;

                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                                }
                                else
                                {
                                    // Without the modifier a selected key stays as it is, and the
                                    // returned third flag is true, which no other return in this
                                    // method sets.
                                    Selected = true;

                                    OnChangeSelectStatus();

                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, true);
                                }
                            }
							else {
								// Ctrl is read from the live keyboard state, separately from
								// modifiedkey, and the range needs an anchor that is still
								// selected. Every index from the anchor to the clicked key is
								// added, the anchor is kept, and no event fires.
								if ((Control.ModifierKeys & Keys.Control) > 0 && LastSelectedFrameIndex >= 0 && selectedFramedata.Contains(LastSelectedFrameIndex)) {
									int left;
									int right;

									if (i < LastSelectedFrameIndex) {
										left = i;
										right = LastSelectedFrameIndex;
									} else {
										left = LastSelectedFrameIndex;
										right = i;
									}

									for (int j = left; j <= right; j++) {
										if (!selectedFramedata.Contains(j)) {
											selectedFramedata.Add(j);
										}
										framedata[j].Selected = true;
									}

                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);

								} else {
									// A plain click on an unselected key adds it without clearing
									// other keys and makes it the new anchor; the event fires
									// before the key is marked.
									Selected = true;
									LastSelectedFrameIndex = i;
									OnChangeSelectStatus();

									selectedFramedata.Add(i);
									framedata[i].Selected = true;

                                    return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
								}
							}
						}
					}

                    // Hook for clicks that hit no key in this row; if it reports the click
                    // handled, its result is returned as is.
                    if (OnSequenceMouseDown2nd(e, modifiedkey, forceselect, out mdinfo) == true)
                    {
                        return mdinfo;
                    }
                    else
                    {
                        if((Control.ModifierKeys & Keys.Control) > 0 && LastSelectedFrameIndex >= 0 && selectedFramedata.Contains(LastSelectedFrameIndex))
                        {
                            // Converts the pointer's x into a frame number, which
                            // Sequencer.GetFrameNumber then turns into a list index. Position 100,
                            // x 300, splitter 200 and width 10 give frame 20.
                            int index = (int) ((Position + e.Location.X - SplitterDistance) / KeyFrameSize.Width);

                            index = Sequencer.GetFrameNumber(framedata, index);

                            int left;
                            int right;

                            if(index < LastSelectedFrameIndex)
                            {
                                left = index;
                                right = LastSelectedFrameIndex;
                            }
                            else
                            {
                                left = LastSelectedFrameIndex;
                                right = index;
                            }

                            for (int j = left; j <= right && j < framedata.Count; j++)
                            {
                                if (!selectedFramedata.Contains(j))
                                {
                                    selectedFramedata.Add(j);
                                }
                                framedata[j].Selected = true;
                            }

                            return new MouseDownInfo(SequenceMouseDownType.Sequence, true, false);
                        }
                    }
				}
			}
			else
			{
				// A click outside the row reports a title result with no selection only when no
				// modifier is held; with a modifier it falls through to the plain sequence result.
				if (modifiedkey == false)
				{
                    return new MouseDownInfo(SequenceMouseDownType.Title, false, false);
				}
			}

            return new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);
		}

        /// <summary>
        /// The base version reports the click as not handled and gives an empty sequence result.
        /// </summary>
        protected virtual bool OnSequenceMouseDown2nd( MouseEventArgs e, bool modifiedkey, bool forceselect, out MouseDownInfo mdinfo )
        {
            mdinfo = new MouseDownInfo(SequenceMouseDownType.Sequence, false, false);

            return false;
        }

        /// <summary>
        /// Inside this row, deselects every key that is not under the point and keeps the one that
        /// is. Outside it, clears all keys and, when selectedkeyframe is true, deselects the title
        /// on a title-side click or applies the DeselectEmptyClick rule on the key side.
        /// </summary>
        public override void ClearSelections( Point location, bool selectedkeyframe, bool forceselect )
        {
            if( Contains( location ) == true )
            {
                if( framedata != null )
                {
                    UpdataSelectedList();

                    int y;
                    // Unlike OnSequenceMouseDown, this scans every key rather than only the
                    // painted range, so off-screen keys are cleared too.
                    for( int i = 0; i < framedata.Count; i++ )
                    {
                        if (forceselect == true)
                        {
                            y = (int)(PositionY + KeyFrameSize.Height / 2);
                        }
                        else
                        {
                            y = location.Y;
                        }

                        if (keyframePath.IsVisible((float)(location.X - ((framedata[i].FrameNumber + 1) * KeyFrameSize.Width - Position + SplitterDistance)),
                                                   (float)(y - PositionY - KeyFrameSize.Height / 2)) == false)
                        {
                            if (selectedFramedata.Contains(i) == true)
                            {
                                selectedFramedata.Remove(i);
                                framedata[i].Selected = false;
                            }
                        }
                    }

                    // The track stays selected if any key remains, or if it already was selected
                    // and SystemController.DeselectEmptyClick is false; the event always fires
                    // here.
                    Selected = selectedFramedata.Count > 0 || (Selected == true && SystemController.DeselectEmptyClick == false);

                    OnChangeSelectStatus();
                }
            }
            else
            {
                selectedFramedata.Clear();
                framedata.ForEach((fdata) => fdata.Selected = false);

                // Without selectedkeyframe, only key selection is cleared; the title state and the
                // event are left alone.
                if (selectedkeyframe == true)
                {
                    if (location.X < SplitterDistance)
                    {
                        Selected = false;
                    }
                    else
                    {
                        Selected = Selected == true && SystemController.DeselectEmptyClick == false;
                    }

                    OnChangeSelectStatus();
                }
            }
        }

        /// <summary>
        /// Sorts keys by frame number, which the searches here need. List.Sort is not stable, so
        /// keys sharing a frame number may swap, and indices in selectedFramedata point at old
        /// positions until UpdataSelectedList runs.
        /// </summary>
        public void SortFrame()
        {
            framedata.Sort(new FrameDataComparer_Frame());
        }

		/// <summary>
		/// Rebuilds the index list in ascending order from the per-key flags, then always raises
		/// ChangeSelectStatus.
		/// </summary>
		public override void UpdataSelectedList()
		{
			selectedFramedata.Clear();
			for( int i = 0; i < framedata.Count; i++ )
			{
				if( framedata[i].Selected == true )
				{
					selectedFramedata.Add( i );
				}
			}

            OnChangeSelectStatus();
		}

        /// <summary>
        /// Marks the key and records its index, found by reference; no event is raised.
        /// </summary>
        public void AddSelectedListKeyFrame(Type fdata)
        {
            fdata.Selected = true;
            selectedFramedata.Add( this.framedata.FindIndex( fd => fd == fdata ) );
        }

        /// <summary>
        /// Resets keys, title and anchor together; the event fires only when eventflag is true.
        /// </summary>
        public override void ClearSelections( bool eventflag )
        {
            selectedFramedata.Clear();
            framedata.ForEach((fdata) => fdata.Selected = false);
            Selected = false;
            LastSelectedFrameIndex = -1;

            if (eventflag == true)
            {
                OnChangeSelectStatus();
            }
        }

        /// <summary>
        /// Reports the current state only; the colours change in the Selected setter.
        /// </summary>
        public override bool UpdateSelectionColor()
        {
            return this.Selected;
        }

        protected virtual void OnChangeSelectStatus()
        {
            if (ChangeSelectStatus != null)
            {
                ChangeSelectStatus(this);
            }
        }

        /// <summary>
        /// Returns how many tracks are selected here, 1 or 0, and passes out this track or null.
        /// </summary>
        public override int IsSelected(out SequenceControl selected)
        {
            if (Selected == true)
            {
                selected = this;
                return 1;
            }
            else
            {
                selected = null;
                return 0;
            }
        }

        /// <summary>
        /// Returns -1 when unselected, when there are no keys, or when already at or past the
        /// last key.
        /// </summary>
        public override long GetNextKeyFrameNumber(long current)
        {
            if (Selected == true && framedata.Count > 0 &&
                current < framedata[framedata.Count - 1].FrameNumber)
            {
                // Searches from current + 1 for the first key at or after it. Frames 0, 10, 20
                // with current 10 search for 11, reach index 2 and return 20; the guard above
                // ensures that a later key exists.
                int i = GetNextFrameNumber(framedata, current + 1);
                return framedata[i].FrameNumber;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the frame of the last key before current when the track is selected, else -1.
        /// When no key lies before current, index 0 comes back, so with current 0 the first key's
        /// own frame 0 is returned.
        /// </summary>
        public override long GetBackKeyFrameNumber(long current)
        {
            if (Selected == true)
            {
                // Frames 0, 10, 20 with current 20 search for 19: center 1 holds 10, the range
                // narrows to index 1 alone, and 10 is returned.
                int i = GetBackFrameNumber(framedata, current - 1);
                return framedata[i].FrameNumber;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// With distinct frame numbers, returns the index of the first key at or after
        /// targetFrameNumber in a list sorted by frame; if every key is earlier, it returns the
        /// last index.
        /// </summary>
        internal static int GetNextFrameNumber<DType>(List<DType> list, long targetFrameNumber)
            where DType : FrameData
        {
            return RecursiveGetNextFrameNumber(list, targetFrameNumber, 0, list.Count - 1);
        }

        private static int RecursiveGetNextFrameNumber<DType>(List<DType> list, long targetFrameNumber, int left, int right)
            where DType : FrameData
        {
            // right is negative only for an empty list; clamping it to 0 makes the next test
            // return index 0.
            if(right < 0)
            {
                right = 0;
            }

            if (left == right || list[left].FrameNumber == targetFrameNumber)
            {
                return left;
            }
            else if(list[right].FrameNumber == targetFrameNumber || list[right].FrameNumber < targetFrameNumber)
            {
                return right;
            }

            // Halves the range: if the center key is before the target, the left half and center
            // are ruled out; otherwise center may still be the answer and stays in range.
            int center = (int)((left + right) / 2);

            if(list[center].FrameNumber < targetFrameNumber)
            {
                return RecursiveGetNextFrameNumber(list, targetFrameNumber, center + 1, right);
            }
            else
            {
                return RecursiveGetNextFrameNumber(list, targetFrameNumber, left, center);
            }
        }

         /// <summary>
         /// With distinct frame numbers, returns the index of the last key at or before
         /// targetFrameNumber in a sorted list; if no key qualifies, it returns index 0.
         /// </summary>
         internal static int GetBackFrameNumber<DType>(List<DType> list, long targetFrameNumber)
            where DType : FrameData
        {
            return RecursiveGetBackFrameNumber(list, targetFrameNumber, 0, list.Count - 1);
        }

        private static int RecursiveGetBackFrameNumber<DType>(List<DType> list, long targetFrameNumber, int left, int right)
            where DType : FrameData
        {
            if (right < 0)
            {
                right = 0;
            }
            if (left == right || list[left].FrameNumber == targetFrameNumber)
            {
                return left;
            }
            else if (list[right].FrameNumber == targetFrameNumber || list[right].FrameNumber < targetFrameNumber)
            {
                return right;
            }

            int center = (int)((left + right) / 2);
            
            // A key at or before the target keeps center in range, while right drops by one
            // because list[right] was already found to be past the target.
            if (list[center].FrameNumber <= targetFrameNumber)
            {
                return RecursiveGetBackFrameNumber(list, targetFrameNumber, center, right-1);
            }
            else
            {
                return RecursiveGetBackFrameNumber(list, targetFrameNumber, left, center-1);
            }
        }


        /// <summary>
        /// Changing the state swaps the text brush, pen and both background colours between their
        /// selected and normal values; setting the same value again does nothing. Writing the
        /// public field selected directly skips this restyling.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                if (this.selected != value)
                {
                    this.selected = value;

                    if (this.selected == true)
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
        /// Orders keys by frame number alone, for SortFrame.
        /// </summary>
        internal class FrameDataComparer_Frame : IComparer<Type>
        {
            public int Compare( Type d1, Type d2 )
            {
                return d1.FrameNumber.CompareTo( d2.FrameNumber );
            }
        }    
    }
}
