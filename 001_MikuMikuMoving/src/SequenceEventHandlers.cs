/*
 * Delegates for mouse events on camera and morph tracks, keyframe clicks, and factories that build
 * sequence tracks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal delegate void CameraTrackEventHandler(CameraSequenceTrack track, MouseEventArgs args);

    internal delegate void MorphTrackEventHandler(MorphSequenceTrack track, MouseEventArgs args);

    /// <summary>
    /// A factory: the caller supplies the model, panel, sequence, bone, stage, title and track
    /// colours and a selected-index list, and gets a new track back.
    /// </summary>
    internal delegate BoneSequenceTrack CreateBoneTrackHandler(ModelObject obj, SequencePanel panel, MotionSequence seq, PmxBone bone, int stage, Color titleBg, Color trackBg, List<int> selectedList);

    internal delegate CameraSequenceTrack CreateCameraBoneTrackHandler(CameraObject obj, SequencePanel panel, CameraBoneType cameraType, int stage, string name, string engname, Color titleBg, Color trackBg, List<int> selectedList);

    /// <summary>
    /// Passes the control, mouse position, frame number and whether a keyframe was under the click.
    /// </summary>
    internal delegate void KeyFrameEventHandler(Control parent, Point mouseposition, long frame, bool keyframeselected);
}
