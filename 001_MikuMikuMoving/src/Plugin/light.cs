/*
 * Exposes the render panel's lights and their key frames to plugins through short-lived wrappers
 * that store only the controller and integer positions. LightCollection yields a Light for each
 * position in lightlist. Each Light reads or sets its current motion and hands out frame
 * collections. The frame collections work on motiondata[0][LayerID] of that light's sequence, with
 * LayerID set to 0 by every constructor. Every key frame edit is followed by a refresh of the
 * active sequence panel's selected list, when such a panel exists. Wrappers are built anew on each
 * access and compute every value live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// Count comes straight from lightlist, so the enumerator and the indexer follow the panel's
    /// current list.
    /// </summary>
    public class LightCollection : MikuMikuPlugin.LightCollection, IEnumerable<MikuMikuPlugin.Light>, System.Collections.IEnumerable
    {
        internal SystemController Controller;

        internal LightCollection(SystemController _controller)
        {
            this.Controller = _controller;
        }

        public IEnumerator<MikuMikuPlugin.Light> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
            {
                // A new Light wrapper is built for each position; two enumerations yield distinct
                // objects for the same light.
                yield return new Light(Controller, i);
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public int Count
        {
            get { return this.Controller.RenderPanel.lightlist.Count; }
        }

        /// <summary>
        /// Returns null outside the range rather than throwing. With one light, indices 0 gives a
        /// Light and -1 or 1 give null.
        /// </summary>
        public MikuMikuPlugin.Light this[int index]
        {
            get
            {
                if (index >= 0 && index < this.Count)
                {
                    return new Light(this.Controller, index);
                }
                return null;
            }
        }
    }

    public class Light : MikuMikuPlugin.Light
    {
        internal SystemController Controller;
        /// <summary>
        /// Position in RenderPanel.lightlist; every member of Light indexes that list with it.
        /// </summary>
        public int ID { get; protected set; }
        internal int LayerID { get; set; }

        internal Light(SystemController _controller, int _id)
        {
            Controller = _controller;
            ID = _id;
            LayerID = 0;
        }

        /// <summary>
        /// The quaternion slot of the motion data carries the light's color: the getter returns its
        /// X, Y and Z as the second vector, and the setter writes Color there.
        /// </summary>
        public MikuMikuPlugin.LightMotionData CurrentMotion
        {
            get
            {
                // Reads only the first motion value of the current sequence.
                MikuMikuMoving.MotionData cmd = this.Controller.RenderPanel.lightlist[this.ID].CurrentSequence.motionvalues[0];

                return new MikuMikuPlugin.LightMotionData(CommonAPI.ConvertTo(cmd.Move),
                    new DxMath.Vector3(cmd.Quaternion.X, cmd.Quaternion.Y, cmd.Quaternion.Z));
            }

            set
            {
                // Builds a temporary motion with the position, the color in the quaternion's X/Y/Z
                // with W set to 1.0, a zero vector and two zero values, then hands it to slot 0,
                // 0.
                this.Controller.RenderPanel.lightlist[this.ID].SetTemporaryMotion(0, 0, new MikuMikuMoving.MotionData(CommonAPI.ConvertTo(value.Position),
                    new Quaternion(value.Color.X, value.Color.Y, value.Color.Z, 1.0f), Vector3.Zero, 0.0f, 0.0f));

                // Sets the controller flag after the temporary motion is applied, so code that
                // reads UpdatedLightFromPlugin sees that a plugin changed the light.
                Controller.UpdatedLightFromPlugin = true;
            }
        }

        public MikuMikuPlugin.LightFrameCollection Frames
        {
            get
            {
                return new LightFrameCollection(this.Controller, this.ID);
            }
        }

        public MikuMikuPlugin.SelectedLightFrameCollection SelectedFrames
        {
            get
            {
                return new LightSelectedFrameCollection(this.Controller, ID);
            }
        }

        /// <summary>
        /// The cast from the plugin EditColumnType to the internal one works by numeric value, so
        /// the two enums must keep matching underlying values.
        /// </summary>
        public void InsertColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            this.Controller.InsertColumn(this.Controller.RenderPanel.lightlist[ID], frameposition, (EditColumnType)columnType);
        }

        public void RemoveColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            this.Controller.RemoveColumn(this.Controller.RenderPanel.lightlist[ID], frameposition, (EditColumnType)columnType);
        }
    }

    /// <summary>
    /// Reads and edits key frames on track 0, layer LayerID, of one light chosen by LightID.
    /// </summary>
    public class LightFrameCollection : MikuMikuPlugin.LightFrameCollection, IEnumerable<MikuMikuPlugin.ILightFrameData>, System.Collections.IEnumerable
    {
        internal SystemController Controller;
        internal int LightID { get; set; }
        internal int LayerID { get; set; }

        internal LightFrameCollection(SystemController _controller, int _lightID)
        {
            this.Controller = _controller;
            this.LightID = _lightID;
            LayerID = 0;
        }

        /// <summary>
        /// Returns a new list, so adding or removing items in it does not change the light's
        /// frames.
        /// </summary>
        public List<MikuMikuPlugin.LightFrameData> GetKeyFrames()
        {
            List<MikuMikuPlugin.LightFrameData> list = new List<MikuMikuPlugin.LightFrameData>();
            for (int i = 0; i < (this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID].Count; i++)
            {
                list.Add(CommonAPI.ConvertTo((this.Controller.RenderPanel.lightlist[LightID].sequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID][i]));
            }
            return list;
        }

        /// <summary>
        /// Keeps the sequence order and includes only frames whose Selected flag is set.
        /// </summary>
        public List<MikuMikuPlugin.LightFrameData> GetSelectedKeyFrames()
        {
            List<MikuMikuPlugin.LightFrameData> list = new List<MikuMikuPlugin.LightFrameData>();
            for (int i = 0; i < (this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID].Count; i++)
            {
                if ((this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID][i].Selected)
                {
                    list.Add(CommonAPI.ConvertTo((this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID][i]));
                }
            }
            return list;
        }

        /// <summary>
        /// Asks the sequence for the motion at frameNumber on track 0, layer 0, and converts the
        /// result after casting it to LightFrameData.
        /// </summary>
        public MikuMikuPlugin.LightFrameData GetFrame(long frameNumber)
        {
            return CommonAPI.ConvertTo((LightFrameData)this.Controller.RenderPanel.lightlist[LightID].CurrentSequence.GetMotion(0, 0, frameNumber));
        }

        public void AddKeyFrame(MikuMikuPlugin.LightFrameData fdata)
        {
            // Registers on track 0 and the collection's layer at the frame number carried by the
            // data; the last argument is passed as null.
            this.Controller.RenderPanel.lightlist[LightID].RegistFrame(0, LayerID, fdata.FrameNumber,
                CommonAPI.ConvertTo(fdata),
                null);

            // The panel refresh is skipped when no sequence panel is active.
            if (this.Controller.ActiveSequencePanel != null)
            {
                this.Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }

        /// <summary>
        /// Registers every frame first and refreshes the panel only once at the end, so n frames
        /// cost one refresh.
        /// </summary>
        public void AddKeyFrame(List<MikuMikuPlugin.LightFrameData> framelist)
        {
            for (int i = 0; i < framelist.Count; i++)
            {
                this.Controller.RenderPanel.lightlist[LightID].RegistFrame(0, LayerID, framelist[i].FrameNumber,
                    CommonAPI.ConvertTo(framelist[i]),
                    null);
            }

            if (this.Controller.ActiveSequencePanel != null)
            {
                this.Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }

        public void RemoveKeyFrame(long frameNumber)
        {
            this.Controller.RenderPanel.lightlist[LightID].RemoveKeyFrame(0, LayerID, frameNumber);

            if (this.Controller.ActiveSequencePanel != null)
            {
                this.Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }

        /// <summary>
        /// Sorts the caller's list in place by frame number, so the caller sees it reordered. For
        /// example, frames 30, 0, 15 become 0, 15, 30 and are registered in that order.
        /// </summary>
        public void ReplaceAllKeyFrames(List<MikuMikuPlugin.LightFrameData> framelist)
        {
            framelist.Sort(
                delegate(MikuMikuPlugin.LightFrameData f1, MikuMikuPlugin.LightFrameData f2) { return f1.FrameNumber.CompareTo(f2.FrameNumber); }
                    );

            // Clears the layer before registering so that no old key frame survives. An empty list
            // leaves the layer with no key frames.
            this.Controller.RenderPanel.lightlist[LightID].ClearFrames(0, LayerID);

            for (int i = 0; i < framelist.Count; i++)
            {
                this.Controller.RenderPanel.lightlist[LightID].RegistFrame(0, LayerID, framelist[i].FrameNumber,
                    CommonAPI.ConvertTo(framelist[i]),
                    null);
            }

            if (this.Controller.ActiveSequencePanel != null)
            {
                this.Controller.ActiveSequencePanel.UpdateSelectedList();
            }
        }

        /// <summary>
        /// Yields wrappers that hold the frame's position in the layer, not a copy of its data.
        /// </summary>
        public IEnumerator<MikuMikuPlugin.ILightFrameData> GetEnumerator()
        {
            for (int i = 0; i < (this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID].Count; i++)
            {
                yield return new CLightFrameData(this.Controller, LightID, LayerID, i);
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public int Count
        {
            get { return (this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID].Count; }
        }

        /// <summary>
        /// Out-of-range indices return null; the bound is the layer's current key frame count.
        /// </summary>
        public MikuMikuPlugin.ILightFrameData this[int index]
        {
            get
            {
                if (index >= 0 && index < (this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID].Count)
                {
                    return new CLightFrameData(this.Controller, this.LightID, this.LayerID, index);
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Enumerates only the selected key frames. Each wrapper keeps the frame's position in the
    /// whole layer, so frames selected at positions 1 and 4 yield wrappers with indices 1 and 4.
    /// </summary>
    public class LightSelectedFrameCollection : MikuMikuPlugin.SelectedLightFrameCollection, IEnumerable<MikuMikuPlugin.ILightFrameData>, System.Collections.IEnumerable
    {
        internal SystemController Controller;
        internal int LightID { get; set; }
        internal int LayerID { get; set; }

        internal LightSelectedFrameCollection(SystemController _controller, int _lightID)
        {
            Controller = _controller;
            LightID = _lightID;
            LayerID = 0;
        }

        public IEnumerator<MikuMikuPlugin.ILightFrameData> GetEnumerator()
        {
            for (int i = 0; i < (this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID].Count; i++)
            {
                if ((this.Controller.RenderPanel.lightlist[LightID].CurrentSequence as MikuMikuMoving.LightSequence).motiondata[0][LayerID][i].Selected)
                {
                    yield return new CLightFrameData(this.Controller, LightID, LayerID, i);
                }
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

}
