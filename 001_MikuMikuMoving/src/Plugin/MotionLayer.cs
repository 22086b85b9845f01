/*
 * Wraps one layer of one bone of a model for plugins, addressed by ModelID, BoneID and LayerID.
 * Selection and the layer name are read from the model's current sequence, and renaming goes
 * through the controller's RenameBoneMotionStage. CurrentLocalMotion converts between the internal
 * MotionData and the plugin form in both directions. Frames and SelectedFrames build new
 * collections for the same layer each time they are read.
 */
using MikuMikuPlugin;
using SlimDX;

namespace MikuMikuMoving.Plugin
{
    public class MotionLayer : MikuMikuPlugin.MotionLayer
    {
        internal SystemController Controller;
        internal int ModelID { get; set; }
        internal int BoneID { get; set; }

        public int LayerID { get; protected set; }

        public bool Selected {
            get {
                return Controller.ObjectList[ModelID].CurrentSequence.GetBoneSelect(BoneID, LayerID);
            }
            set {
                //このレイヤの選択状態を変更する
                Controller.ObjectList[ModelID].CurrentSequence.SetBoneSelect(BoneID, LayerID, value);
                // After the select flag changes, the current sequence's panel redraws its selected
                // titles, if a panel is attached.
                if (Controller.ObjectList[ModelID].CurrentSequence.SequencePanel != null) {
                    Controller.ObjectList[ModelID].CurrentSequence.SequencePanel.UpdateSelectedTitles(Controller.ObjectList[ModelID] as Character);
                }
            }
        }

        internal MotionLayer(SystemController _controller, int _modelID, int _boneID, int _layerID) {
            Controller = _controller;
            ModelID = _modelID;
            BoneID = _boneID;
            LayerID = _layerID;
        }

        public MikuMikuPlugin.MotionData CurrentLocalMotion {
            get {
                // Reads the layer's current motion from the model object and converts its move and
                // quaternion into a new plugin MotionData.
                MikuMikuMoving.MotionData mdata = Controller.ObjectList[ModelID].GetCurrentMotion(BoneID, LayerID);
                return new MikuMikuPlugin.MotionData(CommonAPI.ConvertTo(mdata.Move), CommonAPI.ConvertTo(mdata.Quaternion));
            }
            set {
                // A write stores a temporary motion built with 0.0f as its third value, then calls
                // UpdateBeforePhysics with the render panel's physics and true.
                Controller.ObjectList[ModelID].SetTemporaryMotion(BoneID, LayerID, new MikuMikuMoving.MotionData(CommonAPI.ConvertTo(value.Move), CommonAPI.ConvertTo(value.Rotation), 0.0f));
                Controller.ObjectList[ModelID].UpdateBeforePhysics(Controller.RenderPanel.physics, true);
            }
        }

        public string Name {
            get {
                // Read through 'as MotionSequence', so the current sequence has to be a
                // MotionSequence.
                return (Controller.ObjectList[ModelID].CurrentSequence as MotionSequence).stageNames[BoneID][LayerID];
            }
            set {
                // A null or empty name is ignored without error, and the old name stays.
                if (!string.IsNullOrEmpty(value)) {
                    Controller.RenameBoneMotionStage(Controller.ObjectList[ModelID], BoneID, LayerID, value);
                }
            }
        }
        public MikuMikuPlugin.MotionFrameCollection Frames {
            get {
                return new MotionFrameCollection(Controller, ModelID, BoneID, LayerID);
            }
        }
        public MikuMikuPlugin.SelectedMotionFrameCollection SelectedFrames {
            get {
                return new SelectedMotionFrameCollection(Controller, ModelID, BoneID, LayerID);
            }
        }
    }
}
