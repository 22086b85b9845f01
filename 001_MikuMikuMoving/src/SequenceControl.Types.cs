/*
 * Delegates for sequence control events, plus enums for editor mode and mouse-down hit areas.
 */
namespace MikuMikuMoving
{
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// Unlike the other handlers here, it returns a bool to its caller along with the mouse event.
    /// </summary>
    internal delegate bool SeqControlMouseEventHandler(System.Windows.Forms.MouseEventArgs e);

    internal delegate void SequenceControlEventHandler(SequenceControl ctrl);

    internal delegate void SequenceMarkerControlEventHandler(SequenceMarkerPanel ctrl);

    internal delegate void SequenceTrackEventHandler(BoneSequenceTrack track, System.Windows.Forms.MouseEventArgs args);

    /// <summary>
    /// Edit is zero, so a default SequenceMode is Edit.
    /// </summary>
    internal enum SequenceMode
    {
        Edit,
        Camera,
        Caption
    }

    internal enum SequenceMouseDownType
    {
        Title,
        Sequence,
        Expand,
        ContextMenu,
        MotionClip,
        MotionBlendLink,
        ClipOperation
    }
}
