/*
 * Maps a model's display frames, groups whose items are bones or morphs, onto plugin types. The
 * collection indexes modelfile.DisplayFrames, and each DisplayFrame reads its names and builds two
 * filtered views over its Items. One view yields Bone wrappers for items of type Bone; the other
 * yields Morph wrappers for items of type Morph. Every object keeps only model and frame indices
 * and reads the model file through Controller.ObjectList each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    class DisplayFrameCollection : MikuMikuPlugin.DisplayFrameCollection
    {
        internal SystemController Controller;
        internal int ModelID;

        internal DisplayFrameCollection(SystemController _controller, int _modelID)
        {
            Controller = _controller;
            ModelID = _modelID;
        }

        public IEnumerator<MikuMikuPlugin.DisplayFrame> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return new DisplayFrame(Controller, ModelID, i);
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Counts the model file's display frames, not the bones or morphs inside them.
        /// </summary>
        public int Count { get { return Controller.ObjectList[ModelID].modelfile.DisplayFrames.Length; } }

        /// <summary>
        /// Null outside 0..Count-1.
        /// </summary>
        public MikuMikuPlugin.DisplayFrame this[int index] {
            get {
                if (index >= 0 && index < Count)
                {
                    return new DisplayFrame(Controller, ModelID, index);
                }
                else return null;
            }
        }
    }

    class DisplayFrame : MikuMikuPlugin.DisplayFrame
    {
        internal SystemController Controller;
        internal int ModelID;
        internal int FrameID;

        internal DisplayFrame(SystemController _controller, int _modelID, int _frameID)
        {
            Controller = _controller;
            ModelID = _modelID;
            FrameID = _frameID;
        }

        /// <summary>
        /// A new filtered view on each access; it offers enumeration only, with no Count or
        /// indexer.
        /// </summary>
        public MikuMikuPlugin.DisplayFrameBoneCollection Bones
        {
            get { return new DisplayFrameBoneCollection(Controller, ModelID, FrameID); }
        }

        public MikuMikuPlugin.DisplayFrameMorphCollection Morphs
        {
            get { return new DisplayFrameMorphCollection(Controller, ModelID, FrameID); }
        }

        public string Name
        {
            get
            {
                return Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Name;
            }
        }

        public string EnglishName
        {
            get
            {
                return Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].EnglishName;
            }
        }

        /// <summary>
        /// Chooses by the application-wide SystemController.Language: the Japanese name when it is
        /// ja, otherwise the English name.
        /// </summary>
        public string DisplayName
        {
            get {
                if (SystemController.Language == Language.ja)
                {
                    return Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Name;
                }
                else
                {
                    return Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].EnglishName;
                }
            }
        }
    }

    class DisplayFrameBoneCollection : MikuMikuPlugin.DisplayFrameBoneCollection
    {
        internal SystemController Controller;
        internal int ModelID;
        internal int FrameID;

        internal DisplayFrameBoneCollection(SystemController _controller, int _modelID, int _frameID)
        {
            Controller = _controller;
            ModelID = _modelID;
            FrameID = _frameID;
        }

        /// <summary>
        /// Keeps item order, skips items that are not bones, and uses each item's Index as the bone
        /// index. For example, items [Bone 5, Morph 2, Bone 7] yield bones 5 and 7.
        /// </summary>
        public IEnumerator<MikuMikuPlugin.Bone> GetEnumerator()
        {
            for (int i = 0; i < Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Items.Count; i++)
            {
                if (Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Items[i].Type == FrameItemType.Bone)
                {
                    yield return new Bone(Controller, ModelID, Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Items[i].Index);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class DisplayFrameMorphCollection : MikuMikuPlugin.DisplayFrameMorphCollection
    {
        internal SystemController Controller;
        internal int ModelID;
        internal int FrameID;

        internal DisplayFrameMorphCollection(SystemController _controller, int _modelID, int _frameID)
        {
            Controller = _controller;
            ModelID = _modelID;
            FrameID = _frameID;
        }

        /// <summary>
        /// Mirrors the bone view: for the same items [Bone 5, Morph 2, Bone 7] only morph 2 is
        /// yielded, with its Index used as the morph index.
        /// </summary>
        public IEnumerator<MikuMikuPlugin.Morph> GetEnumerator()
        {
            for (int i = 0; i < Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Items.Count; i++)
            {
                if (Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Items[i].Type == FrameItemType.Morph)
                {
                    yield return new Morph(Controller, ModelID, Controller.ObjectList[ModelID].modelfile.DisplayFrames[FrameID].Items[i].Index);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

}
