/*
 * Enums for the mouse operation under way and the kind of item it targets, motion or audio.
 */
namespace MikuMikuMoving
{
    internal enum MouseOperationType
    {
        None,
        RangeDrag,
        ItemDrag,
        TimelineDrag,
        ScaleMotionClip,
        MotionBlend,
        MotionBlendLink,
        TimeWarp,
        OpenMotionClip,
        AudioStart,
        AudioEnd
    }

    internal enum OperationTargetType
    {
        None,
        Motion,
        Audio
    }
}
