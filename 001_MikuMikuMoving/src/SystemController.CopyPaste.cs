/*
 * Handles copy and paste for the editor: interpolation curve points of the interpolation controls,
 * keyframes of the active sequence, captions and audio media, plus reordering of the render and
 * external-parent object lists. A curve edit flows from a control's ChangeValue handler into a
 * frame-data object, which the active sequence panel applies to its selected keyframes; motion is
 * then recomputed and the selection view redrawn. Keyframe copies go to the clipboard as
 * MotionClipCopiedData. Each keyframe paste first takes a deep copy through ClipboardCopy, then,
 * depending on the path, shifts frames to start at zero, re-targets them to the active object,
 * bone or stage, and hands them to the matching sequence. The shared state is ActiveObject,
 * ActiveSequencePanel, FocusedPanel, the marker position and RenderPanel's object lists, and the
 * keyframe paste paths end by pushing an undo step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Security;

namespace MikuMikuMoving
{
    internal partial class SystemController : IDisposable
    {
        /// <summary>
        /// Applies the morph interpolation control's two curve points to every keyframe selected in
        /// the active sequence panel, then refreshes the marker, the interpolation view and the
        /// selection view.
        /// </summary>
        private void morphInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            // Only the interpolation fields are filled; the rest of the new frame data keeps its
            // defaults and is just a carrier for the two points.
            MorphFrameData framedata = new MorphFrameData();
            framedata.interpolA = morphInterop.InteropA;
            framedata.interpolB = morphInterop.InteropB;

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(framedata);
                // RestrictSound is held true only for the UpdateMarker call and then set back to
                // its earlier value, so a caller that already had it true keeps it true.
                bool rs = RestrictSound;
                RestrictSound = true;
                UpdateMarker(false);
                RestrictSound = rs;
                // The curve view is redrawn after the keyframes change, so it shows the values
                // just written.
                UpdateInterpolSequence(ActiveSequencePanel);
                KeyFrameSelected(ActiveSequencePanel);
            }
        }

        /// <summary>
        /// Resets an interpolation control to the default curve points and, if a sequence panel is
        /// active, re-reads the selection and re-evaluates the active object at the marker.
        /// </summary>
        public void InitializeInteropValue(InteropControl interopCtrl)
        {
            interopCtrl.InteropA = SystemController.DefaultInterpol.InterpolA;
            interopCtrl.InteropB = SystemController.DefaultInterpol.InterpolB;
            interopCtrl.Refresh();
            if (ActiveSequencePanel != null)
            {
                KeyFrameSelected(ActiveSequencePanel);
                // Re-seeking to the marker and updating motion makes the pose match the reset
                // curve. Temporary motions are then dropped and RenderPanel's TempMotionStarted
                // flag is cleared, so no leftover temporary pose stays on screen.
                ActiveObject.Seek(markerPanel.MarkerPosition);
                ActiveObject.UpdateMotion();
                ActiveObject.ClearTempMotions();
                RenderPanel.TempMotionStarted = false;
            }
        }
        /// <summary>
        /// Puts one control's pair of curve points on the clipboard under the single-curve format.
        /// </summary>
        public void CopyInteropValue(InteropControl interopCtrl)
        {
            InteropValue value = new InteropValue(interopCtrl.InteropA, interopCtrl.InteropB);
            // Clearing first removes any all-curves entry, so after this copy a paste only finds
            // the single-curve format written by these methods.
            Clipboard.Clear();
            Clipboard.SetData(ClipboardInteropDataName, value);
        }
        /// <summary>
        /// Copies the points of every given control, in list order, as one list under the
        /// all-curves format; PasteInteropValue later maps the list back by index.
        /// </summary>
        public void CopyAllInteropValue(List<InteropControl> interopCtrl)
        {
            List<InteropValue> value = new List<InteropValue>();
            for (int i = 0; i < interopCtrl.Count; i++)
            {
                value.Add(new InteropValue(interopCtrl[i].InteropA, interopCtrl[i].InteropB));
            }
            // Clear runs first here as well, so the single-curve entry from CopyInteropValue does
            // not stay beside the list.
            Clipboard.Clear();
            Clipboard.SetData(ClipboardAllInteropDataName, value);
        }
        /// <summary>
        /// Single-control paste; passing no list means the all-curves format is never considered.
        /// </summary>
        public void PasteInteropValue(InteropControl interopCtrl)
        {
            PasteInteropValue(interopCtrl, null);
        }
        /// <summary>
        /// Pastes curve points, preferring the single-curve format. The all-curves list is used
        /// only when the target control is disabled or the single format is absent, a control list
        /// was given, and the list lengths match. For example, four copied curves paste into a
        /// panel of four controls but do nothing for a panel of three.
        /// </summary>
        public void PasteInteropValue(InteropControl interopCtrl, List<InteropControl> interopCtrlList)
        {
            // A disabled control skips the single-curve branch entirely and falls through to the
            // list form.
            if (interopCtrl.Enable && Clipboard.ContainsData(ClipboardInteropDataName))
            {
                // The as-cast yields null for clipboard data of another type, and the check below
                // turns that into a silent no-op.
                InteropValue value = Clipboard.GetData(ClipboardInteropDataName) as InteropValue;
                if (value != null)
                {
                    interopCtrl.InteropA = value.InteropA;
                    interopCtrl.InteropB = value.InteropB;
                    interopCtrl.Refresh();
                    if (ActiveSequencePanel != null)
                    {
                        // After the control changes, the marker, the selection and the pose at the
                        // marker are recomputed, and temporary motions are cleared, in the same
                        // order InitializeInteropValue uses.
                        UpdateMarker(false);
                        KeyFrameSelected(ActiveSequencePanel);
                        ActiveObject.Seek(markerPanel.MarkerPosition);
                        ActiveObject.UpdateMotion();
                        ActiveObject.ClearTempMotions();
                        RenderPanel.TempMotionStarted = false;
                    }
                }
            }
            else if (interopCtrlList != null && Clipboard.ContainsData(ClipboardAllInteropDataName))
            {
                // The stored list is matched to the controls purely by position, so entry i always
                // goes to control i.
                List<InteropValue> value = Clipboard.GetData(ClipboardAllInteropDataName) as List<InteropValue>;
                // The exact count check is what stops an index past the end when the copied set
                // and the target panel differ in size.
                if (value != null && value.Count == interopCtrlList.Count)
                {
                    for (int i = 0; i < value.Count; i++)
                    {
                        interopCtrlList[i].InteropA = value[i].InteropA;
                        interopCtrlList[i].InteropB = value[i].InteropB;
                        interopCtrlList[i].Refresh();
                    }
                    // Refresh of the pose and selection runs once after all controls are written,
                    // not per control.
                    if (ActiveSequencePanel != null)
                    {
                        UpdateMarker(false);
                        KeyFrameSelected(ActiveSequencePanel);
                        ActiveObject.Seek(markerPanel.MarkerPosition);
                        ActiveObject.UpdateMotion();
                        ActiveObject.ClearTempMotions();
                        RenderPanel.TempMotionStarted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the rotation curve of the camera interpolation control to the selected camera
        /// keyframes. Only the A points of the other three curves are set to (-1,-1); their B
        /// points keep the defaults of a fresh CameraFrameData.
        /// </summary>
        private void roteCamInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            CameraFrameData framedata = new CameraFrameData();
            framedata.interopRoteA = roteCamInterop.InteropA;
            framedata.interopRoteB = roteCamInterop.InteropB;
            // The same (-1,-1) pattern on the non-edited curves appears in each of the four camera
            // handlers, with the edited curve left out each time.
            framedata.interopMoveA = new Point(-1, -1);
            framedata.interopDistA = new Point(-1, -1);
            framedata.interopFovA = new Point(-1, -1);

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(framedata);
                // Unlike the morph handler, the motion is recomputed directly and the marker is
                // not updated.
                ActiveObject.UpdateMotion();
                KeyFrameSelected(ActiveSequencePanel);
            }
        }

        /// <summary>
        /// Distance-curve counterpart of the rotation handler; here the rotation, move and
        /// field-of-view A points get (-1,-1).
        /// </summary>
        private void distCamInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            CameraFrameData framedata = new CameraFrameData();
            framedata.interopDistA = distCamInterop.InteropA;
            framedata.interopDistB = distCamInterop.InteropB;
            framedata.interopRoteA = new Point(-1, -1);
            framedata.interopMoveA = new Point(-1, -1);
            framedata.interopFovA = new Point(-1, -1);

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(framedata);
                ActiveObject.UpdateMotion();
                KeyFrameSelected(ActiveSequencePanel);
            }
        }

        /// <summary>
        /// Field-of-view-curve counterpart; the rotation, move and distance A points get (-1,-1).
        /// </summary>
        private void fovCamInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            CameraFrameData framedata = new CameraFrameData();
            framedata.interopFovA = fovCamInterop.InteropA;
            framedata.interopFovB = fovCamInterop.InteropB;
            framedata.interopRoteA = new Point(-1, -1);
            framedata.interopMoveA = new Point(-1, -1);
            framedata.interopDistA = new Point(-1, -1);

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(framedata);
                ActiveObject.UpdateMotion();
                KeyFrameSelected(ActiveSequencePanel);
            }
        }

        /// <summary>
        /// Move-curve counterpart; the rotation, field-of-view and distance A points get (-1,-1).
        /// </summary>
        private void moveCamInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            CameraFrameData framedata = new CameraFrameData();
            framedata.interopMoveA = moveCamInterop.InteropA;
            framedata.interopMoveB = moveCamInterop.InteropB;
            framedata.interopRoteA = new Point(-1, -1);
            framedata.interopFovA = new Point(-1, -1);
            framedata.interopDistA = new Point(-1, -1);

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(framedata);
                ActiveObject.UpdateMotion();
                KeyFrameSelected(ActiveSequencePanel);
            }
        }

        /// <summary>
        /// Rebuilds RenderPanel.modellist with characters, accessories and effects in the order of
        /// the given IDs and rebuilds the post-effect list to match; a null list changes nothing.
        /// </summary>
        public void OrderRenderingObject(List<int> modellist)
        {
            if (modellist != null)
            {
                // Walking backwards lets RemoveAt run without shifting entries not yet visited.
                // Objects of any other type stay at the front in their old order. For example, [X,
                // CharA(3), AccB(5)] with input [5, 3] becomes [X, AccB, CharA].
                for (int i = RenderPanel.modellist.Count - 1; i >= 0; i--)
                {
                    if (RenderPanel.modellist[i] is Character
                        || RenderPanel.modellist[i] is Accessory
                        || RenderPanel.modellist[i] is EffectObject)
                    {
                        RenderPanel.modellist.RemoveAt(i);
                    }
                }

                // The post-effect list is cleared and refilled inside the loop below, so its order
                // always follows the new ordering.
                RenderPanel.postEffectList.Clear();
                for (int i = 0; i < modellist.Count; i++)
                {
                    // Each ID is looked up in modelDic, so every ID in the list must be a key
                    // there; an ID given twice is added twice.
                    RenderPanel.modellist.Add(RenderPanel.modelDic[modellist[i]]);
                    if (RenderPanel.modelDic[modellist[i]] is EffectObject)
                    {
                        // Only effect objects whose whole-effect type is PostEffect go into the
                        // post-effect list; other effects are only placed in the render order.
                        if ((RenderPanel.modelDic[modellist[i]] as EffectObject).EntireEffect.EffectType == EffectType.PostEffect)
                        {
                            RenderPanel.postEffectList.Add(RenderPanel.modelDic[modellist[i]] as EffectObject);
                        }
                    }
                }
                // Shared effect parameters are refreshed after the lists are final. The Changed
                // flag and the shader tree follow.
                RenderPanel.RefreshEffectSharedParameters();
                Changed = true;
                RefreshShaderTree();
            }
        }

        /// <summary>
        /// Reorders RenderPanel.exmodellist: characters are replaced by the given IDs in order, and
        /// accessories and effects are moved behind them.
        /// </summary>
        public void OrderExParentObject(List<int> modellist)
        {
            if (modellist != null)
            {
                // tmp holds the accessories and effects taken out. Because the scan runs
                // backwards, they come back in reverse of their earlier order: [Char, Acc1, Eff1]
                // leaves tmp as [Eff1, Acc1].
                List<ModelObject> tmp = new List<ModelObject>();
                for (int i = RenderPanel.exmodellist.Count - 1; i >= 0; i--)
                {
                    // Characters are dropped outright because the ID list supplies them again
                    // below; objects of other types are left in place at the front.
                    if (RenderPanel.exmodellist[i] is Character)
                    {
                        RenderPanel.exmodellist.RemoveAt(i);
                    }
                    else if (RenderPanel.exmodellist[i] is Accessory
                        || RenderPanel.exmodellist[i] is EffectObject)
                    {
                        tmp.Add(RenderPanel.exmodellist[i]);
                        RenderPanel.exmodellist.RemoveAt(i);
                    }
                }

                // The ordered IDs are appended after the surviving non-character objects, and the
                // saved accessories and effects follow them.
                for (int i = 0; i < modellist.Count; i++)
                {
                    RenderPanel.exmodellist.Add(RenderPanel.modelDic[modellist[i]]);
                }
                for (int i = 0; i < tmp.Count; i++)
                {
                    RenderPanel.exmodellist.Add(tmp[i]);
                }
                Changed = true;
            }
        }

        /// <summary>
        /// Copies whatever the current mode and focus point at: captions in caption mode, selected
        /// keyframes of the active object, or selected audio media when the audio panel has focus.
        /// </summary>
        public void CopySelectedKeyFrames()
        {
            if (this.RenderPanel.SequenceMode == SequenceMode.Caption)
            {
                this.CaptionSequence.CopySelectedCaption();
                OnUpdateGUI();
            }
            else
            {
                // Keyframe copy needs both an active object and an active sequence panel and must
                // not be aimed at the audio panel.
                if (ActiveObject != null && ActiveSequencePanel != null && FocusedPanel != FocusPanelType.Audio)
                {
                    // Gathers the selected keyframes of the active object's current sequence into
                    // one clipboard payload.
                    MotionClipCopiedData clipdata = new MotionClipCopiedData(ActiveObject, ActiveObject.CurrentSequence, true);
                    // With nothing selected the clipboard is left as it was, so an earlier copy
                    // survives an empty copy.
                    if (clipdata.Count > 0)
                    {
                        Clipboard.Clear();
                        Clipboard.SetData(ClipboardMotionDataName, clipdata);
                        // Not disposed: Mono's clipboard keeps this object itself, not a serialized copy.
                    }
                    OnUpdateGUI();
                    // Focus goes back to the sequence panel's parent so keyboard shortcuts keep
                    // acting on the timeline after the copy.
                    ActiveSequencePanel.Parent.Focus();
                }
                else if (FocusedPanel == FocusPanelType.Audio)
                {
                    // Audio copy needs no active object; the audio sequence handles its own
                    // selection.
                    AudioSequence.CopySelectedMedia();
                    OnUpdateGUI();
                }
            }
        }
        // Mono hands back the stored object itself; pastes change what they get, so each gets a fresh copy as on Windows.
        static object ClipboardCopy(string format)
        {
            object o = Clipboard.GetData(format);
            if (o == null) return null;
            var f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Serialize leaves the stream at its end, so Position is reset to 0 before Deserialize
            // reads the copy back. Every object in the stored graph must be serializable for this
            // round trip.
            using (var ms = new System.IO.MemoryStream()) { f.Serialize(ms, o); ms.Position = 0; return f.Deserialize(ms); }
        }
        /// <summary>
        /// Pastes captions, keyframes or audio media by mode and focus. Keyframes are deep-copied,
        /// moved so the earliest one sits at frame 0, re-targeted to the active object, bone or
        /// camera stage, and sent to the sequence that owns each item type. The timeline width is
        /// recomputed on every call.
        /// </summary>
        public void PasteKeyFrames()
        {
            // Caption paste lands at the marker and bypasses the keyframe logic completely.
            if (this.RenderPanel.SequenceMode == SequenceMode.Caption)
            {
                this.CaptionSequence.PasteCaption(this, this.markerPanel.MarkerPosition);
                OnUpdateGUI();
            }
            else
            {
                // Keyframe paste is narrower than copy: it runs only when focus is on the sequence
                // or render panel.
                if (ActiveObject != null
                    && (FocusedPanel == FocusPanelType.Sequence || FocusedPanel == FocusPanelType.RenderPanel))
                {
                    // Without motion data on the clipboard nothing is pasted, but the re-seek loop
                    // below still runs.
                    if (Clipboard.ContainsData(ClipboardMotionDataName))
                    {
                        // Taking a deep copy lets the frame shifting and renaming below edit the
                        // frames freely while the clipboard keeps its own copy untouched.
                        MotionClipCopiedData clipdata = ClipboardCopy(ClipboardMotionDataName) as MotionClipCopiedData;
                        if (clipdata != null)
                        {
                            // frameCounts records how many frames each source object ID
                            // contributes. It drives the single-source check used for accessories
                            // and effects.
                            Dictionary<int, int> frameCounts = new Dictionary<int, int>();
                            Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> data = clipdata.motiondata.data;
                            if (data != null)
                            {
                                // time0 starts at long.MaxValue so the first non-empty list sets
                                // it. The first frame of every list is compared to find the
                                // earliest copied frame.
                                long time0 = long.MaxValue;
                                foreach (int id in data.Keys)
                                {
                                    foreach (FrameItemType eType in data[id].Keys)
                                    {
                                        foreach (string str in data[id][eType].Keys)
                                        {
                                            foreach (int num in data[id][eType][str].Keys)
                                            {
                                                if (data[id][eType][str][num].Count > 0 && data[id][eType][str][num][0].FrameNumber < time0)
                                                {
                                                    time0 = data[id][eType][str][num][0].FrameNumber;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Motion clips can pull time0 earlier. Math.Ceiling rounds a
                                // fractional clip start up, so keyframes stay on whole frames:
                                // keys at 120 and 130 with a clip at 110.5 give time0 = 111.
                                if (clipdata.motionClipData != null)
                                {
                                    foreach (MotionClipCopiedData motionClip in clipdata.motionClipData)
                                    {
                                        if (motionClip.properties.StartClipFrame < time0)
                                        {
                                            time0 = (long)Math.Ceiling(motionClip.properties.StartClipFrame);
                                        }
                                    }
                                }

                                // Every frame is shifted by time0, so the earliest copy lands at
                                // 0. Continuing the example, 120 becomes 9 and 130 becomes 19, and
                                // each frame is tallied under its source ID.
                                foreach (int id in data.Keys)
                                {
                                    frameCounts[id] = 0;
                                    foreach (FrameItemType eType in data[id].Keys)
                                    {
                                        foreach (string str in data[id][eType].Keys)
                                        {
                                            foreach (int num in data[id][eType][str].Keys)
                                            {
                                                foreach (FrameData frame in data[id][eType][str][num])
                                                {
                                                    frame.FrameNumber = frame.FrameNumber - time0;
                                                    frameCounts[id]++;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (clipdata.motionClipData != null)
                                {
                                    foreach (MotionClipCopiedData motionClip in clipdata.motionClipData)
                                    {
                                        // The clip start is clamped at 0, so 110.5 - 111 = -0.5
                                        // becomes 0 instead of a negative start.
                                        motionClip.properties.StartClipFrame = Math.Max(0.0f, motionClip.properties.StartClipFrame - time0);
                                    }
                                }
                                // Motion clips are added only when the target is a character. The
                                // keyframe data itself is pasted further down for every object
                                // type.
                                if (ActiveObject is Character)
                                {
                                    AddMotionClip(ActiveObject as Character, ActiveObject.CurrentSequence as MotionSequence, clipdata.motionClipData, true);
                                }
                                else if (ActiveObject is Accessory || ActiveObject is EffectObject)
                                {
                                    // For accessories and effects, re-targeting happens only when
                                    // exactly one source object has frames and exactly one bone
                                    // stage is selected on the active object; otherwise the data
                                    // keeps its source keys.
                                    int count = 0;
                                    foreach (int id in frameCounts.Keys)
                                    {
                                        if (frameCounts[id] > 0)
                                        {
                                            count++;
                                        }
                                    }
                                    if (count == 1)
                                    {
                                        count = 0;
                                        int bone = 0;
                                        // count is reused here to tally selected bone stages
                                        // across every bone of the active object.
                                        for (bone = 0; bone < ActiveObject.Bones.Length; bone++)
                                        {
                                            for (int stage = 0; stage < ActiveObject.CurrentSequence.StageCount[bone]; stage++)
                                            {
                                                if (ActiveObject.CurrentSequence.GetBoneSelect(bone, stage))
                                                {
                                                    count++;
                                                }
                                            }
                                        }

                                        if (count == 1)
                                        {
                                            // tmp44 keeps the item dictionary of the one source
                                            // with frames. Its entries are re-keyed to the active
                                            // object's first bone, so the paste lands on this
                                            // accessory or effect.
                                            Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>> tmp44 = null;
                                            Dictionary<int, List<FrameData>> _dataproperty = null;
                                            foreach (int id in data.Keys)
                                            {
                                                if (frameCounts[id] > 0)
                                                {
                                                    tmp44 = data[id];
                                                    foreach (FrameItemType eItem in tmp44.Keys)
                                                    {
                                                        if (eItem == FrameItemType.Bone)
                                                        {
                                                            // Each frame takes the active object's ID and the
                                                            // name it was filed under. The last enumerated
                                                            // name's stage table is then moved to the key of
                                                            // Bones[0].
                                                            string str = "";
                                                            foreach (string bstr in tmp44[eItem].Keys)
                                                            {
                                                                str = bstr;
                                                                foreach (int num in tmp44[eItem][bstr].Keys)
                                                                {
                                                                    foreach (FrameData frame in tmp44[eItem][bstr][num])
                                                                    {
                                                                        frame.ModelID = ActiveObject.ID;
                                                                        frame.Name = str;
                                                                    }
                                                                }
                                                            }
                                                            _dataproperty = tmp44[eItem][str];
                                                            tmp44[eItem].Remove(str);
                                                            // Bone data is filed under the first bone's name,
                                                            // and property data under that name with "_prop"
                                                            // appended, as the next branch does.
                                                            tmp44[eItem].Add(ActiveObject.Bones[0].Name, _dataproperty);
                                                        }
                                                        else if (eItem == FrameItemType.AccessoryProperty
                                                            || eItem == FrameItemType.EffectProperty
                                                            )
                                                        {
                                                            string str = "";
                                                            foreach (string bstr in tmp44[eItem].Keys)
                                                            {
                                                                str = bstr;
                                                                foreach (int num in tmp44[eItem][bstr].Keys)
                                                                {
                                                                    foreach (FrameData frame in tmp44[eItem][bstr][num])
                                                                    {
                                                                        frame.ModelID = ActiveObject.ID;
                                                                        frame.Name = str;
                                                                    }
                                                                }
                                                            }
                                                            _dataproperty = tmp44[eItem][str];
                                                            tmp44[eItem].Remove(str);
                                                            tmp44[eItem].Add(ActiveObject.Bones[0].Name + "_prop", _dataproperty);
                                                        }
                                                    }
                                                }
                                            }
                                            // The whole payload is replaced by one entry keyed by
                                            // the active object's ID, so the dispatch below sees
                                            // only that object.
                                            data.Clear();
                                            data.Add(ActiveObject.ID, tmp44);
                                        }
                                    }
                                }
                                else if (ActiveObject is CameraObject)
                                {
                                    // For a camera target, the first source ID that is a camera in
                                    // ObjectList is taken. The stage entries under its Camera item
                                    // are counted, and the loop stops there.
                                    Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>> tmp44 = null;
                                    int key = -1;
                                    int count = 0;
                                    foreach (int id in data.Keys)
                                    {
                                        if (ObjectList[id] is CameraObject)
                                        {
                                            tmp44 = data[id];
                                            key = id;
                                            if (data[id].ContainsKey(FrameItemType.Camera))
                                            {
                                                foreach (string bstr in data[id][FrameItemType.Camera].Keys)
                                                {
                                                    foreach (int num in data[id][FrameItemType.Camera][bstr].Keys)
                                                    {
                                                        count++;
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    // The found camera entry is moved under the active camera's
                                    // ID, unless the payload already holds data for that ID.
                                    if (key >= 0 && !data.ContainsKey(ActiveObject.ID))
                                    {
                                        data.Remove(key);
                                        data.Add(ActiveObject.ID, tmp44);
                                    }

                                    // With exactly one copied camera stage, the frames move to the
                                    // stage of the single selected camera track, or to stage 0
                                    // when the selection is not exactly one camera track.
                                    if (count == 1)
                                    {
                                        int target = 0;
                                        List<SequenceControl> selTracks = ActiveObject.CurrentSequence.SequencePanel.GetSelectedTracks();
                                        if (selTracks.Count == 1 && selTracks[0] is CameraSequenceTrack)
                                        {
                                            target = (selTracks[0] as CameraSequenceTrack).StageID;
                                        }
                                        foreach (int id in data.Keys)
                                        {
                                            if (data[id].ContainsKey(FrameItemType.Camera))
                                            {
                                                foreach (string bstr in data[id][FrameItemType.Camera].Keys)
                                                {
                                                    List<FrameData> _data = null;
                                                    foreach (int num in data[id][FrameItemType.Camera][bstr].Keys)
                                                    {
                                                        _data = data[id][FrameItemType.Camera][bstr][num];
                                                        foreach (FrameData frame in _data)
                                                        {
                                                            frame.StageID = target;
                                                        }
                                                    }
                                                    // Each name's stage table is rebuilt as one entry
                                                    // under target. It holds the last enumerated list,
                                                    // whose frames were all given that StageID.
                                                    data[id][FrameItemType.Camera][bstr].Clear();
                                                    data[id][FrameItemType.Camera][bstr].Add(target, _data);
                                                }
                                            }
                                        }
                                    }
                                }
                                // The tracks about to receive data are selected in the panel
                                // before pasting.
                                ActiveSequencePanel.SelectTitle(data);

                                // Each item type is routed to the sequence that owns it. Bone and
                                // morph data always go to the active object, while camera, light,
                                // project and filter data go to the object whose ID keys them and
                                // only if it has the matching type.
                                foreach (int id in data.Keys)
                                {
                                    foreach (FrameItemType eType in data[id].Keys)
                                    {
                                        switch (eType)
                                        {
                                            case FrameItemType.Bone:
                                            case FrameItemType.Morph:
                                                // Because bone and morph data ignore the source ID,
                                                // keys copied from one model paste onto whichever
                                                // character, accessory or effect is active.
                                                if (ActiveObject is Character
                                                    || ActiveObject is Accessory
                                                    || ActiveObject is EffectObject
                                                    )
                                                {
                                                    ActiveObject.CurrentSequence.PasteMotionData(eType, data[id][eType], false);
                                                }
                                                break;
                                            case FrameItemType.CharacterProperty:
                                                if (ActiveObject is Character)
                                                {
                                                    (ActiveObject as Character).propSequence.PasteMotionData(eType, data[id][eType], false);
                                                }
                                                break;
                                            case FrameItemType.AccessoryProperty:
                                                if (ActiveObject is Accessory)
                                                {
                                                    (ActiveObject as Accessory).propSequence.PasteMotionData(eType, data[id][eType], false);
                                                }
                                                break;
                                            case FrameItemType.Camera:
                                                // Camera data is followed at once by a motion update
                                                // and a camera refresh, so the view shows the pasted
                                                // keys.
                                                if (ObjectList[id] is CameraObject)
                                                {
                                                    ObjectList[id].CurrentSequence.PasteMotionData(eType, data[id][eType], false);
                                                    ObjectList[id].UpdateMotion();
                                                    OnUpdateCamera();
                                                }
                                                break;
                                            case FrameItemType.CameraProperty:
                                                if (ObjectList[id] is CameraObject)
                                                {
                                                    (ObjectList[id] as CameraObject).propSequence.PasteMotionData(eType, data[id][eType], false);
                                                }
                                                break;
                                            case FrameItemType.Light:
                                                if (ObjectList[id] is LightObject)
                                                {
                                                    ObjectList[id].CurrentSequence.PasteMotionData(eType, data[id][eType], false);
                                                    LightObject.UpdateMotion();
                                                }
                                                break;
                                            case FrameItemType.LightProperty:
                                                if (ObjectList[id] is LightObject)
                                                {
                                                    (ObjectList[id] as LightObject).propSequence.PasteMotionData(eType, data[id][eType], false);
                                                }
                                                break;
                                            case FrameItemType.EffectProperty:
                                                if (ActiveObject is EffectObject)
                                                {
                                                    (ActiveObject as EffectObject).propSequence.PasteMotionData(eType, data[id][eType], false);
                                                }
                                                break;
                                            case FrameItemType.ProjectProperty:
                                                if (ObjectList[id] is ProjectObject)
                                                {
                                                    (ObjectList[id] as ProjectObject).propSequence.PasteMotionData(eType, data[id][eType], false);
                                                    ObjectList[id].UpdateMotion();
                                                    OnUpdateProjectProperty();
                                                }
                                                break;
                                            case FrameItemType.FilterProperty:
                                                if (ObjectList[id] is FilterObject)
                                                {
                                                    (ObjectList[id] as FilterObject).propSequence.PasteMotionData(eType, data[id][eType], false);
                                                    ObjectList[id].UpdateMotion();
                                                    OnUpdateFilterProperty();
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                // One undo step covers the whole paste, after all sequences have
                                // received their data.
                                UndoSystem.PushUndo();
                                ActiveSequencePanel.Refresh();
                            }
                        }
                    }
                    // Every object is re-seeked to the marker and updated before physics. Cameras
                    // are skipped unless a camera is the active object.
                    foreach (int i in ObjectList.Keys)
                    {
                        if (ObjectList[i] is CameraObject
                            && !(ActiveObject is CameraObject))
                        {
                            continue;
                        }
                        ObjectList[i].Seek(markerPanel.MarkerPosition);
                        ObjectList[i].UpdateBeforePhysics(RenderPanel.physics, true);
                    }
                    // Selection info, the GUI and timeline focus are refreshed even when the
                    // clipboard held nothing.
                    KeyFrameSelected(ActiveSequencePanel);
                    OnUpdateGUI();
                    ActiveSequencePanel.Parent.Focus();
                }
                else if (FocusedPanel == FocusPanelType.Audio)
                {
                    AudioSequence.PasteMedia(this.markerPanel.MarkerPosition);
                    OnUpdateGUI();
                }
            }
            // Runs after every branch, including caption and audio paste and pastes that did
            // nothing.
            EntireWidth = GetEntireWidth(LastFrame);
        }

        /// <summary>
        /// Pastes the keys of one copied bone or morph onto the one bone stage or morph selected on
        /// the active character, whatever the copied name was. The copied frames are shifted to
        /// start at 0.
        /// </summary>
        public void PasteOtherBone(Control parent)
        {
            if (ActiveObject != null && ActiveObject is Character)
            {
                if (FocusedPanel == FocusPanelType.Sequence)
                {
                    if (Clipboard.ContainsData(ClipboardMotionDataName))
                    {
                        // Works on a deep copy, so the renaming and shifting below never touch the
                        // stored clipboard object.
                        Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> data = (ClipboardCopy(ClipboardMotionDataName) as MotionClipCopiedData).motiondata.data;
                        if (data != null)
                        {
                            // count is the number of non-empty stage lists copied, and time0 is
                            // the earliest first frame among them; both feed the checks and the
                            // shift below.
                            int count = 0;
                            long time0 = long.MaxValue;
                            foreach (int id in data.Keys)
                            {
                                foreach (FrameItemType eType in data[id].Keys)
                                {
                                    foreach (string str in data[id][eType].Keys)
                                    {
                                        foreach (int num in data[id][eType][str].Keys)
                                        {
                                            if (data[id][eType][str][num].Count > 0)
                                            {
                                                count++;
                                                if (data[id][eType][str][num][0].FrameNumber < time0)
                                                {
                                                    time0 = data[id][eType][str][num][0].FrameNumber;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Selected bone stages are counted, and the last one found supplies
                            // the target name and stage.
                            string str1 = "";
                            int select = 0;
                            int stage = -1;
                            for (int bn = 0; bn < ActiveObject.CurrentSequence.BoneCount; bn++)
                            {
                                for (int st = 0; st < ActiveObject.CurrentSequence.StageCount[bn]; st++)
                                {
                                    if (ActiveObject.CurrentSequence.GetBoneSelect(bn, st))
                                    {
                                        str1 = ActiveObject.Bones[bn].Name;
                                        stage = st;
                                        select++;
                                    }
                                }
                            }
                            // With no bone selected, the selected tracks are checked for morphs.
                            // The first morph track names the target at stage 0, and the number of
                            // selected tracks becomes the selection count.
                            if (select == 0)
                            {
                                List<SequenceControl> selTracks = ActiveSequencePanel.GetSelectedTracks();
                                if (selTracks.Count > 0 && selTracks[0] is MorphSequenceTrack)
                                {
                                    int morphIndex = (selTracks[0] as MorphSequenceTrack).MorphIndex;
                                    select = selTracks.Count;
                                    str1 = ActiveObject.modelfile.Morphs[morphIndex].Name;
                                    stage = 0;
                                }
                            }

                            // The checks run in order: several copied and several selected,
                            // several copied, then several selected, each with its own message.
                            // Nothing copied or nothing selected returns without a message.
                            if (count > 1 && select > 1)
                            {
                                MessageBox.Show(parent, MikuMikuMoving.Properties.Resources.PasteOtherBone_MultiBonesMessage,
                                    MikuMikuMoving.Properties.Resources.ComfirmCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                            if (count > 1)
                            {
                                MessageBox.Show(parent,MikuMikuMoving.Properties.Resources.PasteOtherBone_CopyMultiBonesMessage, 
                                    MikuMikuMoving.Properties.Resources.ComfirmCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                            if (select > 1)
                            {
                                MessageBox.Show(parent, MikuMikuMoving.Properties.Resources.PasteOtherBone_PasteMultiBonesMessage,
                                    MikuMikuMoving.Properties.Resources.ComfirmCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                            if (count == 0 || select == 0)
                            {
                                return;
                            }

                            // Each frame is renamed to the target, moved to the target stage and
                            // shifted by time0. Keys at 50, 60 and 75 become 0, 10 and 25 on the
                            // selected bone.
                            Dictionary<string, Dictionary<int, List<FrameData>>> tmp456 = new Dictionary<string, Dictionary<int, List<FrameData>>>();
                            foreach (int id in data.Keys)
                            {
                                foreach (FrameItemType eType in data[id].Keys)
                                {
                                    foreach (string str in data[id][eType].Keys)
                                    {
                                        foreach (int num in data[id][eType][str].Keys)
                                        {
                                            foreach (FrameData frame in data[id][eType][str][num])
                                            {
                                                frame.Name = str1;
                                                frame.StageID = stage;
                                                frame.FrameNumber = frame.FrameNumber - time0;
                                            }
                                            if (data[id][eType][str][num].Count > 0)
                                            {
                                                // With count forced to 1 above, only one non-empty
                                                // list reaches this Add, so the single target key is
                                                // never added twice.
                                                tmp456.Add(str1, new Dictionary<int, List<FrameData>>());
                                                tmp456[str1].Add(stage, data[id][eType][str][num]);
                                            }
                                        }
                                    }
                                }
                            }
                            // Bone and morph items are pasted into the active sequence from the
                            // rebuilt table; camera and light items are ignored here.
                            foreach (int id in data.Keys)
                            {
                                foreach (FrameItemType eType in data[id].Keys)
                                {
                                    switch (eType)
                                    {
                                        case FrameItemType.Bone:
                                        case FrameItemType.Morph:
                                            {
                                                ActiveObject.CurrentSequence.PasteMotionData(eType, tmp456, false);
                                                break;
                                            }
                                        case FrameItemType.Camera:
                                            {
                                                break;
                                            }
                                        case FrameItemType.Light:
                                            {
                                                break;
                                            }
                                        default:
                                            break;
                                    }
                                }
                            }
                            // Selection, the Changed flag and one undo step are set. Then the
                            // active character's motion is recomputed and updated before physics.
                            ActiveSequencePanel.SelectTitle(data);
                            Changed = true;
                            UndoSystem.PushUndo();
                            KeyFrameSelected(ActiveSequencePanel);
                            ActiveSequencePanel.Refresh();
                            ActiveObject.UpdateMotion();
                            ActiveObject.UpdateBeforePhysics(RenderPanel.physics, true);
                        }
                        OnUpdateGUI();
                        ActiveSequencePanel.Parent.Focus();
                    }
                    // Every non-camera object's motion is updated, even when the clipboard held no
                    // motion data.
                    foreach (int i in ObjectList.Keys)
                    {
                        if (ObjectList[i] is CameraObject)
                        {
                            continue;
                        }
                        ObjectList[i].UpdateMotion();
                    }
                    OnUpdateGUI();
                }
            }
        }

        /// <summary>
        /// Pastes only the stored position of the copied motion data onto the single selected bone
        /// stage of a character, accessory or effect. A rotation of identity is passed alongside
        /// it.
        /// </summary>
        public void PastePositionOnly(Control parent)
        {
            if (ActiveObject != null)
            {
                if (ActiveObject is Character || ActiveObject is Accessory || ActiveObject is EffectObject)
                {
                    if (FocusedPanel == FocusPanelType.Sequence)
                    {
                        if (Clipboard.ContainsData(ClipboardMotionDataName))
                        {
                            MotionClipCopiedData clipdata = ClipboardCopy(ClipboardMotionDataName) as MotionClipCopiedData;
                            // The payload is deep-copied first, as in the other paste paths.
                            Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> data = clipdata.motiondata.data;
                            if (data != null)
                            {
                                // Bone and camera frames are counted across all copied lists,
                                // since exactly one copied frame is required for this paste.
                                int count = 0;
                                foreach (int id in data.Keys)
                                {
                                    foreach (FrameItemType eType in data[id].Keys)
                                    {
                                        if (eType == FrameItemType.Bone
                                            || eType == FrameItemType.Camera
                                            )
                                        {
                                            foreach (string str in data[id][eType].Keys)
                                            {
                                                foreach (int num in data[id][eType][str].Keys)
                                                {
                                                    count += data[id][eType][str][num].Count;
                                                }
                                            }
                                        }
                                    }
                                }
                                // The selected bone and stage are recorded, and select counts how
                                // many bone stages are selected.
                                int bone = -1;
                                int select = 0;
                                int stage = -1;
                                for (int bn = 0; bn < ActiveObject.CurrentSequence.BoneCount; bn++)
                                {
                                    for (int st = 0; st < ActiveObject.CurrentSequence.StageCount[bn]; st++)
                                    {
                                        if (ActiveObject.CurrentSequence.GetBoneSelect(bn, st))
                                        {
                                            bone = bn;
                                            stage = st;
                                            select++;
                                        }
                                    }
                                }
                                // Anything other than one copied frame and one selected stage
                                // shows a message and returns without changing data.
                                if (count != 1 || select != 1)
                                {
                                    MessageBox.Show(parent, MikuMikuMoving.Properties.Resources.PastePositionOnly_CopyMultiBonesMessage,
                                        MikuMikuMoving.Properties.Resources.ComfirmCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    return;
                                }
                                if (count == 0 || select == 0)
                                {
                                    return;
                                }

                                // The position comes from motiondata.Position on the clipboard
                                // copy, not from the frame lists. SlimDX's identity quaternion
                                // stands in for the rotation.
                                AdjustBonePosition(ActiveObject.ID, bone, stage, clipdata.motiondata.Position, SlimDX.Quaternion.Identity);

                                Changed = true;
                                UndoSystem.PushUndo();
                                KeyFrameSelected(ActiveSequencePanel);
                                ActiveSequencePanel.Refresh();
                            }
                            OnUpdateGUI();
                            ActiveSequencePanel.Parent.Focus();
                        }
                        // The other objects are updated afterward; the active object and cameras
                        // are skipped.
                        foreach (int i in ObjectList.Keys)
                        {
                            if (ObjectList[i] == ActiveObject || ObjectList[i] is CameraObject)
                            {
                                continue;
                            }
                            ObjectList[i].UpdateMotion();
                        }
                        OnUpdateGUI();
                    }
                }
            }
        }
    }
}
