
/*
 * Nodes for an IK chain: each PmxIKFrameChild ties a frame to the IK data of that frame's bone, to
 * the link entry it came from, to its parent node and to the next node in the list. PmxIkRootFrame
 * heads a chain, has no link, and adds start and end frames and a length.
 */
namespace MikuMikuMoving
{
    class PmxIKFrameChild
    {
        public PmxFrame Frame
        {
            get;
            protected set;
        }
        public PmxIKFrameChild ParentFrame
        {
            get;
            protected set;
        }
        public PmxIKFrameChild NextFrame
        {
            get;
            set;
        }
        public PmxIK IK
        {
            get;
            protected set;
        }
        public PmxIkLink Link
        {
            get;
            protected set;
        }
        public PmxIKFrameChild(PmxIKFrameChild _parentframe, PmxFrame _frame, PmxIkLink _link)
        {
            this.ParentFrame = _parentframe;
            this.Frame = _frame;
            // Reads through _frame.Bone, so neither the frame nor its bone may be null.
            this.IK = this.Frame.Bone.IK;
            this.Link = _link;
        }
    }
    class PmxIkRootFrame : PmxIKFrameChild
    {
        public PmxIKFrameChild EndFrame
        {
            get;
            set;
        }
        public PmxFrame StartFrame
        {
            get;
            private set;
        }
        public float Length
        {
            get;
            set;
        }
        public PmxIkRootFrame(PmxIKFrameChild _parentframe, PmxFrame _frame, PmxFrame _startframe)
            : base(_parentframe, _frame, null)
        {
            StartFrame = _startframe;
        }
    }
}
