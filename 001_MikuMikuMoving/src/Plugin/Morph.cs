/*
 * Wraps one morph of one model as a plugin Morph identified only by ModelID and MorphID, and
 * resolves every value through Controller.ObjectList on each access. Selection is kept in the
 * Character's morphSelected array, the weight in the current MotionSequence's morphvalues, and
 * names and types in the model file's Morphs array. Frames and SelectedFrames create new
 * collection objects each time they are read.
 */
using MikuMikuPlugin;
using SlimDX;

namespace MikuMikuMoving.Plugin
{
    public class Morph : MikuMikuPlugin.Morph
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }

        public int MorphID { get; protected set; }
        
        public bool Selected {
            get { return (Controller.ObjectList[ModelID] as Character).morphSelected[MorphID]; }
            // After the flag is stored, the sequence panel of the current sequence redraws its
            // selected titles, if a panel is attached.
            set {
                (Controller.ObjectList[ModelID] as Character).morphSelected[MorphID] = value;
                if (Controller.ObjectList[ModelID].CurrentSequence.SequencePanel != null) {
                    Controller.ObjectList[ModelID].CurrentSequence.SequencePanel.UpdateSelectedTitles(Controller.ObjectList[ModelID] as Character);
                }
            }
        }
        internal Morph(SystemController _controller, int _modelID, int _morphID) {
            Controller = _controller;
            ModelID = _modelID;
            MorphID = _morphID;
        }

        /// <summary>
        /// A read returns morphvalues[MorphID] from the current sequence cast to MotionSequence. A
        /// write does not store into that array; it calls OverrideMorph on the model object, so
        /// what a later read returns depends on that call.
        /// </summary>
        public float CurrentWeight {
            get {
                return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).morphvalues[MorphID];
            }
            set {
                //変更時はオーバーライドを行う
                Controller.ObjectList[ModelID].OverrideMorph(MorphID, value);
            }
        }
        public MikuMikuPlugin.MorphFrameCollection Frames {
            get {
                return new MorphFrameCollection(Controller, ModelID, MorphID);
            }
        }
        public MikuMikuPlugin.SelectedMorphFrameCollection SelectedFrames {
            get {
                return new SelectedMorphFrameCollection(Controller, ModelID, MorphID);
            }
        }
        public string Name {
            get { return Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].Name; }
        }
        public string EnglishName {
            get { return Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].EnglishName; }
        }
        public string DisplayName {
            get { return Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].DisplayName; }
        }
        public MikuMikuPlugin.MorphType MorphType {
            // The cast keeps the underlying number, so the result is meaningful only where the
            // model file's values and the plugin enum agree.
            get { return (MikuMikuPlugin.MorphType)Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].MorphType; }
        }
        public MikuMikuPlugin.PanelType PanelType {
            get { return (MikuMikuPlugin.PanelType)Controller.ObjectList[ModelID].modelfile.Morphs[MorphID].PanelType; }
        }
    }
}
