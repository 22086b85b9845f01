/*
 * Undoes and redoes frame edits as two sets of entities: the ones the edit added and the ones it
 * removed. Redo takes the removed entities out of their models and then puts the added ones in.
 * Undo runs the exact reverse: it takes the added ones out first and then restores the removed
 * ones. Both go through the controller, keyed by each entity's ModelID, and skip entities whose
 * model is no longer in ObjectList. Both then select the last model touched, refresh the active
 * sequence panel and update the markers.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
    /// <summary>
    /// Pairs a frame's data with the model ID, bone index and stage index it belongs to, so the
    /// controller can put it back in or take it out of the right place.
    /// </summary>
    class UndoFrameData : UndoEntity
    {
        public FrameData framedata;
        public int BoneIndex;
        public int StageIndex;

        public int ModelID
        {
            get;
            set;
        }

        public UndoFrameData(FrameData _fdata, int _modelid, int _bidx, int _sidx)
        {
            framedata = _fdata;
            this.ModelID = _modelid;
            this.BoneIndex = _bidx;
            this.StageIndex = _sidx;
        }
    }

    class NormalUndoItem : UndoItem
    {
        public List<UndoEntity> AddList;
        public List<UndoEntity> RemoveList;

        public NormalUndoItem()
        {
            AddList = new List<UndoEntity>();
            RemoveList = new List<UndoEntity>();
        }

        public override void Undo(SystemController controller)
        {
            ModelObject modelobj = null;
            
            // An entity whose model has since left ObjectList is skipped rather than failing.
            // modelobj ends as the model of the last entity still present, across both loops.
            foreach (UndoEntity data in AddList)
            {
                if (controller.ObjectList.ContainsKey(data.ModelID))
                {
                    controller.RemoveUndoEntity(data.ModelID, data);
                    modelobj = controller.ObjectList[data.ModelID];
                }
            }

            foreach (UndoEntity data in RemoveList)
            {
                if (controller.ObjectList.ContainsKey(data.ModelID))
                {
                    controller.AddUndoEntity(data.ModelID, data);
                    modelobj = controller.ObjectList[data.ModelID];
                }
            }

            if (modelobj != null)
            {
                controller.SelectModelObject(modelobj);
            }
            // There may be no active sequence panel, hence the null check before refreshing.
            if (controller.ActiveSequencePanel != null)
            {
                controller.ActiveSequencePanel.Refresh();
            }
            controller.UpdateMarker();
        }

        public override void Redo(SystemController controller)
        {
            ModelObject modelobj = null;
            foreach (UndoEntity data in RemoveList)
            {
                if (controller.ObjectList.ContainsKey(data.ModelID))
                {
                    controller.RemoveUndoEntity(data.ModelID, data);
                    modelobj = controller.ObjectList[data.ModelID];
                }
            }
            foreach (UndoEntity data in AddList)
            {
                if (controller.ObjectList.ContainsKey(data.ModelID))
                {
                    controller.AddUndoEntity(data.ModelID, data);
                    modelobj = controller.ObjectList[data.ModelID];
                }
            }

            if (modelobj != null)
            {
                controller.SelectModelObject(modelobj);
            }
            if (controller.ActiveSequencePanel != null)
            {
                controller.ActiveSequencePanel.Refresh();
            }
            controller.UpdateMarker();
        }

        public void AddAddEntity(UndoEntity entity)
        {
            AddList.Add(entity);
        }
        public void AddRemoveEntity(UndoEntity entity)
        {
            RemoveList.Add(entity);
        }
        public void Clear()
        {
            AddList.Clear();
            RemoveList.Clear();
        }

        /// <summary>
        /// Total size of both lists; UndoRedo.PushUndo keeps the item only when this is above zero.
        /// </summary>
        public int Count
        {
            get
            {
                return AddList.Count + RemoveList.Count;
            }
        }
    }
}
