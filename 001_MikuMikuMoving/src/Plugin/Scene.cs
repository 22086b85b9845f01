/*
 * Exposes the host's scene to plugins by wrapping a SystemController. Each property reads or
 * writes controller state at call time, and the collection properties return a new wrapper bound
 * to the same controller on every access. SceneFrameCollection and SceneSelectedFrameCollection
 * both read the project's propSequence.propdatalist by index and convert entries through
 * CommonAPI.ConvertTo. Writes go through ProjectObject, and afterwards the active sequence panel's
 * selected list is refreshed if a panel is active. Mode is derived from State, so an edit mode is
 * reported only while the scene is in the normal state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class Scene : MikuMikuPlugin.Scene
    {
        /// <summary>
        /// Shared controller that every property reads through; every wrapper this class hands out
        /// is given the same instance.
        /// </summary>
        internal SystemController Controller;

        internal Scene(SystemController controller)
        {
            this.Controller = controller;
        }
        /// <summary>
        /// Reports the version of the assembly that contains this code, as a dotted version string.
        /// </summary>
        public string ApplicationVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
        /// <summary>
        /// Reads the static SystemController.FPS, so it does not depend on this instance's
        /// controller.
        /// </summary>
        public float KeyFramePerSec { get { return SystemController.FPS; } }
        public string Language { get { return SystemController.Language.ToString(); } }

        /// <summary>
        /// Passes straight through to the marker panel, with no range check at this level.
        /// </summary>
        public long MarkerPosition
        {
            get
            {
                return Controller.markerPanel.MarkerPosition;
            }
            set
            {
                Controller.markerPanel.MarkerPosition = value;
            }
        }
        /// <summary>
        /// Builds a new SystemInformation on each access, so it reads the controller's current
        /// settings rather than a stored copy.
        /// </summary>
        public ISystemInformation SystemInformation
        {
            get
            {
                return new SystemInformation(Controller);
            }
        }
        /// <summary>
        /// Maps the type of the controller's main state to a SceneState. Both
        /// PlayingControllerState and KinectPlayingControllerState report Playing, and any state
        /// type not listed falls back to Normal.
        /// </summary>
        public SceneState State
        {
            get
            {
                if (Controller.MainState is NormalControllerState)
                {
                    return SceneState.Normal;
                }
                else if (Controller.MainState is PlayingControllerState)
                {
                    return SceneState.Playing;
                }
                else if (Controller.MainState is KinectPlayingControllerState)
                {
                    return SceneState.Playing;
                }
                else if (Controller.MainState is RenderingPhysicsControllerState)
                {
                    return SceneState.RenderPhysics;
                }
                else if (Controller.MainState is RenderingFileControllerState)
                {
                    return SceneState.RenderingFile;
                }
                else
                {
                    return SceneState.Normal;
                }
            }
        }
        /// <summary>
        /// Returns None outside the normal state, so during playback it is None even if the camera
        /// panel is active. Otherwise the render panel state picks Camera or Caption. In the
        /// editing state, the active object's type picks Model, Accessory or Effect, and any other
        /// combination also gives None.
        /// </summary>
        public EditMode Mode
        {
            get
            {
                if (State != SceneState.Normal)
                {
                    return EditMode.None;
                }
                if (Controller.RenderPanel.state is RenderPanelCameraState)
                {
                    return EditMode.Camera;
                }
                if (Controller.RenderPanel.state is RenderPanelCaptionState)
                {
                    return EditMode.Caption;
                }
                if (Controller.RenderPanel.state is RenderPanelEditingState)
                {
                    if (Controller.ActiveObject is Character)
                    {
                        return EditMode.Model;
                    }
                    if (Controller.ActiveObject is MikuMikuMoving.Accessory)
                    {
                        return EditMode.Accessory;
                    }
                    if (Controller.ActiveObject is EffectObject)
                    {
                        return EditMode.Effect;
                    }
                }
                return EditMode.None;
            }
        }

        public int Volume
        {
            get
            {
                return Controller.Volume;
            }
            // Clamps the value to 0..100 before storing it, so 150 becomes 100 and -5 becomes 0.
            // OnChangeVolume is then raised in every case, even when the clamped value equals the
            // old volume.
            set
            {
                if (value < 0)
                {
                    Controller.SetVolume(0);
                }
                else if (value > 100)
                {
                    Controller.SetVolume(100);
                }
                else
                {
                    Controller.SetVolume(value);
                }
                Controller.OnChangeVolume();
            }
        }
        /// <summary>
        /// Unlike the other collection properties, this returns the plugin manager's own collection
        /// instance rather than a new wrapper.
        /// </summary>
        public MikuMikuPlugin.ScreenObjectCollection ScreenObjects
        {
            get
            {
                return Controller.pluginManager.ScreenObjects;
            }
        }
        /// <summary>
        /// The getter builds a new Model wrapper from the active object's ID on each call, and
        /// returns null when the active object is not a Character. The setter selects by value.ID
        /// only when ObjectList contains that ID, and otherwise does nothing.
        /// </summary>
        public MikuMikuPlugin.Model ActiveModel
        {
            get
            {
                if (Controller.ActiveObject is Character)
                {
                    return new Model(Controller, Controller.ActiveObject.ID);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Controller.ObjectList.ContainsKey(value.ID))
                {
                    Controller.SelectModelObject(value.ID);
                }
            }
        }
        /// <summary>
        /// Same pattern as ActiveModel, keyed on the host's MikuMikuMoving.Accessory type; an
        /// unknown ID in the setter is ignored.
        /// </summary>
        public MikuMikuPlugin.Accessory ActiveAccessory
        {
            get
            {
                if (Controller.ActiveObject is MikuMikuMoving.Accessory)
                {
                    return new Accessory(Controller, Controller.ActiveObject.ID);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Controller.ObjectList.ContainsKey(value.ID))
                {
                    Controller.SelectModelObject(value.ID);
                }
            }
        }
        /// <summary>
        /// Same pattern as ActiveModel, keyed on EffectObject.
        /// </summary>
        public MikuMikuPlugin.Effect ActiveEffect
        {
            get
            {
                if (Controller.ActiveObject is EffectObject)
                {
                    return new Effect(Controller, Controller.ActiveObject.ID);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Controller.ObjectList.ContainsKey(value.ID))
                {
                    Controller.SelectModelObject(value.ID);
                }
            }
        }
        /// <summary>
        /// Camera wrappers are identified by their position in RenderPanel.cameralist, not by
        /// object ID. The setter therefore maps value.ID back to an object ID through
        /// CameraIndexList before checking ObjectList and selecting.
        /// </summary>
        public MikuMikuPlugin.Camera ActiveCamera
        {
            get
            {
                if (Controller.ActiveObject is CameraObject)
                {
                    return new Camera(Controller, Controller.RenderPanel.cameralist.IndexOf((CameraObject)Controller.ActiveObject));
                }
                else
                {
                    return null;
                }
            }
            set
            {
                int id = Controller.CameraIndexList[value.ID];
                if (Controller.ObjectList.ContainsKey(id))
                {
                    Controller.SelectModelObject(id);
                }
            }
        }
        /// <summary>
        /// Light wrappers use the LightObject's lightID. The setter treats value.ID as an index
        /// into RenderPanel.lightlist and selects that entry's object ID if ObjectList contains it.
        /// </summary>
        public MikuMikuPlugin.Light ActiveLight
        {
            get
            {
                if (Controller.ActiveObject is LightObject)
                {
                    return new Light(Controller, (Controller.ActiveObject as LightObject).lightID);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Controller.ObjectList.ContainsKey(Controller.RenderPanel.lightlist[value.ID].ID))
                {
                    Controller.SelectModelObject(Controller.RenderPanel.lightlist[value.ID].ID);
                }
            }
        }
        /// <summary>
        /// A new wrapper on each access; it holds no frames itself and reads the project whenever
        /// it is used.
        /// </summary>
        public MikuMikuPlugin.SceneFrameCollection PropertyFrames
        {
            get
            {
                return new SceneFrameCollection(Controller);
            }
        }
        public MikuMikuPlugin.SelectedSceneFrameCollection SelectedPropertyFrames
        {
            get
            {
                return new SceneSelectedFrameCollection(Controller);
            }
        }
        /// <summary>
        /// Like the other collection properties below, this returns a fresh wrapper around the
        /// controller, so two reads give distinct objects over the same live data.
        /// </summary>
        public MikuMikuPlugin.CameraCollection Cameras
        {
            get
            {
                return new CameraCollection(Controller);
            }
        }
        public MikuMikuPlugin.LightCollection Lights
        {
            get
            {
                return new LightCollection(Controller);
            }
        }
        public MikuMikuPlugin.ModelCollection Models
        {
            get
            {
                return new ModelCollection(Controller);
            }
        }
        public MikuMikuPlugin.AccessoryCollection Accessories
        {
            get
            {
                return new AccessoryCollection(Controller);
            }
        }
        public MikuMikuPlugin.EffectCollection Effects
        {
            get
            {
                return new EffectCollection(Controller);
            }
        }
        public MikuMikuPlugin.CaptionCollection Captions
        {
            get
            {
                return new CaptionCollection(Controller);
            }
        }
        public MikuMikuPlugin.SelectedCaptionCollection SelectedCaptions
        {
            get
            {
                return new SelectedCaptionCollection(Controller);
            }
        }
        public MikuMikuPlugin.AudioTrackCollection AudioTracks
        {
            get
            {
                return new AudioTrackCollection(Controller);
            }
        }
        public MikuMikuPlugin.BookmarkCollection Bookmarks
        {
            get
            {
                return new BookmarkCollection(Controller);
            }
        }
        /// <summary>
        /// Taken from the Direct3D device viewport, so it reflects the current back-buffer viewport
        /// rather than the output size in settings.
        /// </summary>
        public Size ScreenSize
        {
            get
            {
                return new Size(Controller.RenderPanel.Device.Viewport.Width, Controller.RenderPanel.Device.Viewport.Height);
            }
        }
    }

    /// <summary>
    /// Plugin view of the project's property key frames in propSequence.propdatalist. Each write
    /// passes 0, 0 as the leading arguments and null as the fourth argument to ProjectObject.
    /// </summary>
    public class SceneFrameCollection : MikuMikuPlugin.SceneFrameCollection
    {
        internal SystemController Controller;

        internal SceneFrameCollection(SystemController _controller)
        {
            Controller = _controller;
        }

        /// <summary>
        /// Converts each entry into a new list, so adding or removing items in the returned list
        /// does not change the project until it is passed back, for example to ReplaceAllKeyFrames.
        /// </summary>
        public List<SceneFrameData> GetKeyFrames()
        {
            List<SceneFrameData> framelist = new List<SceneFrameData>();
            for (int count = 0; count < Controller.ProjectObject.propSequence.propdatalist.Count; count++)
            {
                framelist.Add(CommonAPI.ConvertTo(Controller.ProjectObject.propSequence.propdatalist[count]));
            }
            return framelist;
        }
        /// <summary>
        /// Same conversion as GetKeyFrames, keeping only the entries whose Selected flag is set.
        /// </summary>
        public List<SceneFrameData> GetSelectedKeyFrames()
        {
            List<SceneFrameData> framelist = new List<SceneFrameData>();
            for (int count = 0; count < Controller.ProjectObject.propSequence.propdatalist.Count; count++)
            {
                if (Controller.ProjectObject.propSequence.propdatalist[count].Selected)
                {
                    framelist.Add(CommonAPI.ConvertTo(Controller.ProjectObject.propSequence.propdatalist[count]));
                }
            }
            return framelist;
        }
        /// <summary>
        /// Asks propSequence.GetProperty for the given frame number and converts the
        /// ProjectPropertyData it returns.
        /// </summary>
        public SceneFrameData GetFrame(long frameNumber)
        {
            return CommonAPI.ConvertTo((ProjectPropertyData)Controller.ProjectObject.propSequence.GetProperty(frameNumber));
        }
        /// <summary>
        /// Registers one frame at its own FrameNumber, then refreshes the active sequence panel's
        /// selected list so the panel reflects the change.
        /// </summary>
        public void AddKeyFrame(SceneFrameData framedata)
        {
            Controller.ProjectObject.RegistFrame(0, 0, framedata.FrameNumber, null, CommonAPI.ConvertTo(framedata));
            if (Controller.ActiveSequencePanel != null)
            {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        /// <summary>
        /// Registers every frame in list order, then refreshes the panel once at the end rather
        /// than after each frame.
        /// </summary>
        public void AddKeyFrame(List<SceneFrameData> framelist)
        {
            for (int count = 0; count < framelist.Count; count++)
            {
                Controller.ProjectObject.RegistFrame(0, 0, framelist[count].FrameNumber, null, CommonAPI.ConvertTo(framelist[count]));
            }
            if (Controller.ActiveSequencePanel != null)
            {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        public void RemoveKeyFrame(long frameNumber)
        {
            Controller.ProjectObject.RemoveKeyFrame(0, 0, frameNumber);
            if (Controller.ActiveSequencePanel != null)
            {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }
        /// <summary>
        /// Sorts the caller's list in place by FrameNumber, so the caller sees the reordered list.
        /// It then clears the project's frames and registers them in ascending order; for example,
        /// input frames 30, 0 and 10 are registered as 0, 10, 30.
        /// </summary>
        public void ReplaceAllKeyFrames(List<SceneFrameData> framelist)
        {
            framelist.Sort((SceneFrameData f1, SceneFrameData f2) =>
            {
                return f1.FrameNumber.CompareTo(f2.FrameNumber);
            });
            Controller.ProjectObject.ClearFrames();
            for (int count = 0; count < framelist.Count; count++)
            {
                Controller.ProjectObject.RegistFrame(0, 0, framelist[count].FrameNumber, null, CommonAPI.ConvertTo(framelist[count]));
            }
            if (Controller.ActiveSequencePanel != null)
            {
                Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }

        /// <summary>
        /// Yields index-based CSceneFrameData views, and Count is re-read on each step, so frames
        /// added or removed during enumeration shift what later indices refer to.
        /// </summary>
        public System.Collections.Generic.IEnumerator<ISceneFrameData> GetEnumerator()
        {
            for (int i = 0; i < Controller.ProjectObject.propSequence.propdatalist.Count; i++)
            {
                yield return new CSceneFrameData(Controller, i);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return Controller.ProjectObject.propSequence.propdatalist.Count; }
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public ISceneFrameData this[int index]
        {
            get 
            {
                if (index >= 0 && index < Controller.ProjectObject.propSequence.propdatalist.Count)
                {
                    return new CSceneFrameData(Controller, index);
                }
                else
                {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Enumerates only the selected entries of the same property list. Each CSceneFrameData gets
    /// the entry's position in the full list, not its position among the selected entries.
    /// </summary>
    public class SceneSelectedFrameCollection : MikuMikuPlugin.SelectedSceneFrameCollection
    {
        internal SystemController Controller;

        internal SceneSelectedFrameCollection(SystemController _controller)
        {
            Controller = _controller;
        }

        #region IEnumerable<ISceneFrameData> メンバ

        public System.Collections.Generic.IEnumerator<ISceneFrameData> GetEnumerator()
        {
            for (int i = 0; i < Controller.ProjectObject.propSequence.propdatalist.Count; i++)
            {
                if (Controller.ProjectObject.propSequence.propdatalist[i].Selected)
                {
                    yield return new CSceneFrameData(Controller, i);
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
