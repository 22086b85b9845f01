/*
 * Snapshots a character's temporary motion lists, one list per track of its MotionSequence, before
 * and after an edit. On undo or redo it writes either snapshot back over the live lists. The
 * target is looked up again by ModelID at that time, so a model that has been removed, or is no
 * longer a Character, is ignored. Once SetAfter has been called with moveframe true, both setters
 * stop taking snapshots for this item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MikuMikuMoving
{
    class TempMotionUndoItem : UndoItem
    {
        public int ModelID;
        public List< MotionData >[] before = null;
        public List<MotionData>[] after = null;

        /// <summary>
        /// Only SetAfter changes this flag; SetBefore ignores its own moveframe argument and just
        /// checks the flag.
        /// </summary>
        public Boolean _moveframe = false;

        public TempMotionUndoItem()
        {
        }

        public void SetBefore(Character model, Boolean moveframe)
        {
            if (!_moveframe)
            {
                ModelID = model.ID;
                MotionSequence seq = model.CurrentSequence as MotionSequence;
                // The current sequence must be a MotionSequence. The snapshot gets its own list
                // per track, so later changes to the live lists' contents do not change it.
                before = new List<MotionData>[seq.motionlist.Length];
                for (int i = 0; i < seq.motionlist.Length; i++)
                {
                    before[i] = new List<MotionData>(seq.motionlist[i].Count);
                    for (int j = 0; j < seq.motionlist[i].Count; j++)
                    {
                        before[i].Add(seq.motionlist[i][j]);
                    }
                }
            }
        }
        public void SetAfter(Character model, Boolean moveframe)
        {
            if (!_moveframe)
            {
                ModelID = model.ID;
                MotionSequence seq = model.CurrentSequence as MotionSequence;
                after = new List<MotionData>[seq.motionlist.Length];
                for (int i = 0; i < seq.motionlist.Length; i++)
                {
                    after[i] = new List<MotionData>(seq.motionlist[i].Count);
                    for (int j = 0; j < seq.motionlist[i].Count; j++)
                    {
                        after[i].Add(seq.motionlist[i][j]);
                    }
                }
            }
            _moveframe = moveframe;
        }

        public override void Undo(SystemController controller)
        {
            if (controller.ObjectList.ContainsKey(ModelID) && controller.ObjectList[ModelID] is Character)
            {
                SetUndoData(controller, controller.ObjectList[ModelID] as Character, before);
            }
        }
        public override void Redo(SystemController controller)
        {
            if (controller.ObjectList.ContainsKey(ModelID) && controller.ObjectList[ModelID] is Character)
            {
                SetUndoData(controller, controller.ObjectList[ModelID] as Character, after);
            }
        }

        protected void SetUndoData(SystemController controller, Character model, List<MotionData>[] tempmotions)
        {
            if (model != controller.ActiveObject)
            {
                controller.SelectModelObject(model);
            }

            MotionSequence seq = model.CurrentSequence as MotionSequence;
            for (int i = 0; i < seq.motionlist.Length; i++)
            {
                // Only indices present in both the live list and the snapshot are overwritten.
                // With 5 live entries and 3 saved ones, entries 0 to 2 are replaced and entries 3
                // and 4 stay as they are.
                for (int j = 0; j < seq.motionlist[i].Count && j < tempmotions[i].Count; j++)
                {
                    seq.motionlist[i][j] = tempmotions[i][j];
                }
                // UpdateTemporaryMotion runs for each track after its entries are overwritten, and
                // UpdateBeforePhysics runs once after all tracks are done.
                seq.UpdateTemporaryMotion(i);
            }
            model.UpdateBeforePhysics(controller.RenderPanel.physics, true);

            controller.OnTabChanged(TabType.Sequence);
            controller.ActiveSequencePanel.ClearSelectTitle();
            controller.SelectUnregistedBone();
        }

        public int Count
        {
            get
            {
                // Returns zero until both snapshots exist, so PushUndo drops an item that only got
                // SetBefore.
                if (before == null || after == null)
                {
                    return 0;
                }

                return before.Length + after.Length;
            }
        }
    }
}
