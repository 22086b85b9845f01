/*
 * Delegate types for the motion clip and sequence editing UI: blend links, clip changes, context
 * menus, track mouse input and layer changes.
 */
namespace MikuMikuMoving
{
    internal delegate void MotionBlendEventHandler(MotionBlendLink link);
    /// <summary>
    /// Subscribers get the changed sequence plus an open callback, which takes a sequence and a
    /// clearundo flag.
    /// </summary>
    internal delegate void MotionClipChangedEventHandler(MotionSequence seq, OpenMotionClipEventHandler handle);
    internal delegate void MotionClipContextMenuEventHandler(System.Windows.Forms.Control parent, System.Drawing.Point mouseposition, MotionClip ctrl);
    internal delegate void MotionClipEventHandler(MotionSequence seq);
    internal delegate void MotionClipItemEventHandler(MotionClip ctrl);
    internal delegate void MotionClipPropetyEventHandler(MotionSequenceProperties prop);
    internal delegate void MotionClipTrackEventHandler(MotionClipSequenceTrack track);
    internal delegate void MotionClipTrackMouseEventHandler(MotionClipSequenceTrack track, System.Windows.Forms.MouseEventArgs args);
    /// <summary>
    /// Carries a model, a bone index and a string in one call.
    /// </summary>
    internal delegate void MotionLayerEventHandler(ModelObject model, int boneidx, string str);
    internal delegate void OpenMotionClipEventHandler(MotionSequence seq, bool clearundo);
}
