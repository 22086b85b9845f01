/*
 * Manages undo and redo as two stacks of groups, where each group holds everything one user action
 * changed. Edits first build up in four pending items (frame, audio, caption and temporary motion)
 * and in CurrentUndoItemList. PushUndo moves each non-empty pending item into that list, pushes
 * the list as one group and clears the redo stack. PopUndo and PopRedo move the top group between
 * the stacks and hand it back to the caller. Every method that changes the stacks raises
 * UpdateCount.
 */
using System;
using System.Collections.Generic;

namespace MikuMikuMoving
{
    class UndoRedo
    {
        protected Stack<UndoItemList> undolist;
        protected Stack<UndoItemList> redolist;
        
        /// <summary>
        /// Group being built for the next PushUndo. Items added with AddUndoItem land here
        /// directly, ahead of the pending items that PushUndo appends.
        /// </summary>
        public UndoItemList CurrentUndoItemList;
        
        public NormalUndoItem CurrentFrameUndoItem;
        public AudioUndoItem CurrentAudioUndoItem;
        public CaptionUndoItem CurrentCaptionUndoItem;
        public TempMotionUndoItem CurrentTempMotionUndoItem;

        public UndoRedo()
        {
            undolist = new Stack<UndoItemList>();
            redolist = new Stack<UndoItemList>();

            CurrentUndoItemList = new UndoItemList();

            CurrentFrameUndoItem = new NormalUndoItem();
            CurrentAudioUndoItem = new AudioUndoItem();
            CurrentCaptionUndoItem = new CaptionUndoItem();
            CurrentTempMotionUndoItem = new TempMotionUndoItem();
        }

        public void AddUndoItem(UndoItem item)
        {
            CurrentUndoItemList.Add(item);
        }

        /// <summary>
        /// Pending items are appended in a fixed order: frame, audio, caption, then temporary
        /// motion. Each one appended is replaced by a fresh empty item, so later edits start a new
        /// one. For example, if only a frame edit and a caption edit were recorded, the group holds
        /// those two items in that order.
        /// </summary>
        public void PushUndo()
        {
            if (CurrentFrameUndoItem.Count > 0)
            {
                AddUndoItem(CurrentFrameUndoItem);
                CurrentFrameUndoItem = new NormalUndoItem();
            }
            
            if (CurrentAudioUndoItem.Count > 0)
            {
                AddUndoItem(CurrentAudioUndoItem);
                CurrentAudioUndoItem = new AudioUndoItem();
            }

            if (CurrentCaptionUndoItem.Count > 0)
            {
                AddUndoItem(CurrentCaptionUndoItem);
                CurrentCaptionUndoItem = new CaptionUndoItem();
            }

            if (CurrentTempMotionUndoItem.Count > 0)
            {
                AddUndoItem(CurrentTempMotionUndoItem);
                CurrentTempMotionUndoItem = new TempMotionUndoItem();
            }

            // When no item was recorded, nothing is pushed and the redo history survives;
            // otherwise the new group discards all redo history.
            if (CurrentUndoItemList.List.Count > 0)
            {
                undolist.Push(CurrentUndoItemList);
                redolist.Clear();

                CurrentUndoItemList =  new UndoItemList();
                OnUpdateCount();
            }
        }

        /// <summary>
        /// Returns null on an empty stack. The popped group moves to the redo stack before it is
        /// returned, so PopRedo can still reach it.
        /// </summary>
        public UndoItemList PopUndo()
        {
            if (undolist.Count > 0)
            {
                UndoItemList item = undolist.Pop();
                redolist.Push(item);

                OnUpdateCount();
                return item;
            }
            return null;
        }
        public UndoItemList PopRedo()
        {
            if (redolist.Count > 0)
            {
                UndoItemList item = redolist.Pop();
                undolist.Push(item);

                OnUpdateCount();
                return item;
            }
            return null;
        }

        public void RemoveTempMotions()
        {
            // Drops consecutive groups from the top of each stack whose first item is a temporary
            // motion item, stopping at the first group that is not. PushUndo only pushes groups
            // with at least one item, which is what lets List[0] be read here.
            while (undolist.Count > 0 && undolist.Peek() != null && undolist.Peek().List[0] is TempMotionUndoItem)
            {
                undolist.Pop();
            }
            while (redolist.Count > 0 && redolist.Peek() != null && redolist.Peek().List[0] is TempMotionUndoItem)
            {
                redolist.Pop();
            }
            OnUpdateCount();
        }

        public void ClearRedo()
        {
            redolist.Clear();
            OnUpdateCount();
        }

        public void ClearUndo()
        {
            undolist.Clear();
            OnUpdateCount();
        }

        /// <summary>
        /// Unlike ClearUndo and ClearRedo, this also discards the pending items and the group being
        /// built.
        /// </summary>
        public void Clear()
        {
            ClearPusedUndo();
            redolist.Clear();
            undolist.Clear();
            OnUpdateCount();
        }

        /// <summary>
        /// Throws away pending, unpushed changes without touching either stack and without raising
        /// UpdateCount.
        /// </summary>
        public void ClearPusedUndo()
        {
            CurrentUndoItemList = new UndoItemList();

            CurrentFrameUndoItem = new NormalUndoItem();
            CurrentAudioUndoItem = new AudioUndoItem();
            CurrentCaptionUndoItem = new CaptionUndoItem();
            CurrentTempMotionUndoItem = new TempMotionUndoItem();
        }

        public event EventHandler UpdateCount;

        public virtual void OnUpdateCount()
        {
            if (UpdateCount != null)
            {
                UpdateCount(this, new EventArgs());
            }
        }

        /// <summary>
        /// Counts groups, not single items; one group may hold several UndoItems.
        /// </summary>
        public int UndoCount
        {
            get
            {
                return undolist.Count;
            }
        }
        public int RedoCount
        {
            get
            {
                return redolist.Count;
            }
        }
    }
    abstract class UndoItem
    {
        public abstract void Undo(SystemController controller);
        public abstract void Redo(SystemController controller);
    }
    /// <summary>
    /// Uses the same before and after scheme as the audio item, storing each caption's GetData
    /// result per track. ReplaceCaptionSequence also receives the controller.
    /// </summary>
    class CaptionUndoItem : UndoItem
    {
        public List<List<CaptionData> > before;
        public List<List<CaptionData>> after;

        public CaptionUndoItem()
        {
            before = new List<List<CaptionData>>();
            after = new List<List<CaptionData>>();
        }

        public void SetBefore(List<CaptionSequenceTrack> _tracks)
        {
            {
                List<CaptionData> tracklist;
                foreach (CaptionSequenceTrack track in _tracks)
                {
                    tracklist = new List<CaptionData>();
                    before.Add(tracklist);

                    foreach (Caption caption in track.captionList)
                    {
                        tracklist.Add(caption.GetData());
                    }
                }
            }
        }

        public void SetAfter(List<CaptionSequenceTrack> _tracks)
        {
            {
                List<CaptionData> tracklist;
                foreach (CaptionSequenceTrack track in _tracks)
                {
                    tracklist = new List<CaptionData>();
                    after.Add(tracklist);

                    foreach (Caption caption in track.captionList)
                    {
                        tracklist.Add(caption.GetData());
                    }
                }
            }
        }

        public override void Undo(SystemController controller)
        {
            controller.CaptionSequence.ReplaceCaptionSequence(controller, before);
            controller.OnTabChanged(TabType.Caption);
            controller.CaptionSequence.Refresh();
        }

        public override void Redo(SystemController controller)
        {
            controller.CaptionSequence.ReplaceCaptionSequence(controller, after);
            controller.OnTabChanged(TabType.Caption);
            controller.CaptionSequence.Refresh();
        }

        /// <summary>
        /// Number of track lists recorded across both snapshots; zero makes PushUndo skip the item.
        /// </summary>
        public int Count
        {
            get
            {
                return before.Count + after.Count;
            }
        }
    }
    class UndoItemList
    {
        public List<UndoItem> List;

        public UndoItemList()
        {
            List = new List<UndoItem>();
        }

        public void Add(UndoItem item)
        {
            List.Add(item);
        }

        public void Clear()
        {
            List.Clear();
        }
    }
}
