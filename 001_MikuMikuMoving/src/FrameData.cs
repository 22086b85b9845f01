/*
 * Abstract base for keyframe records: holds the model and stage IDs, the item type and a selection
 * flag, and leaves the name, frame number and cloning to each subclass.
 */
namespace MikuMikuMoving
{
    using System;


    [Serializable]
    internal abstract class FrameData
    {
        public int ModelID;
        public int StageID;
        public FrameItemType Type;

        public bool _selected;

        public abstract FrameData FrameDataClone();

        public abstract string Name { get; set; }
        public abstract long FrameNumber { get; set; }

        public bool Selected
        {
            get { return this._selected; }
            set { this._selected = value; }
        }

        protected FrameData()
        {
        }
    }
}
