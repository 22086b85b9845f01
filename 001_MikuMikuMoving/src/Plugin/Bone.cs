/*
 * Exposes one bone of one loaded model to plugins by keeping only the controller, a model index
 * and a bone index, and looking up the live model through Controller.ObjectList on every access
 * instead of holding bone data. Layer calls go to the controller's bone motion-stage methods. The
 * motion property either reads the current sequence or stores a temporary motion and reruns the
 * model's pre-physics update. The other properties pass host bone fields through
 * CommonAPI.ConvertTo into plugin types.
 */
using DxMath;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class Bone : MikuMikuPlugin.Bone
    {
        /// <summary>
        /// Shared host controller; every member resolves the model and bone through it, so a
        /// wrapper reflects whatever model and bone currently sit at ModelID and BoneID.
        /// </summary>
        internal SystemController Controller;
        internal int ModelID { get; set; }
        public int BoneID { get; protected set; }

        internal Bone(SystemController _controller, int _modelID, int _boneID)
        {
            Controller = _controller;
            ModelID = _modelID;
            BoneID = _boneID;
        }

        /// <summary>
        /// The new layer takes the bone's current stage count as its ID, so it lands after the
        /// existing ones: with layers 0–2 the new one is 3. The count must be read before
        /// AddBoneMotionStage, because the rename and the returned wrapper both use that ID.
        /// </summary>
        public MikuMikuPlugin.MotionLayer AddLayer(string name)
        {
            int newLayer = Controller.ObjectList[ModelID].CurrentSequence.StageCount[BoneID];
            Controller.AddBoneMotionStage(Controller.ObjectList[ModelID], BoneID, newLayer);
            Controller.RenameBoneMotionStage(Controller.ObjectList[ModelID], BoneID, newLayer, name);
            return new MotionLayer(Controller, ModelID, BoneID, newLayer);
        }

        /// <summary>
        /// Layer 0 and any ID at or past the bone's current stage count are ignored without error.
        /// </summary>
        public void RemoveLayer(int layerID)
        {
            //0番レイヤは削除できない（リピートレイヤ用に予約）
            if (layerID > 0 && layerID < Controller.ObjectList[ModelID].CurrentSequence.StageCount[BoneID])
                Controller.RemoveBoneMotionStage(Controller.ObjectList[ModelID], BoneID, layerID);
        }

        public void RemoveLayer(MikuMikuPlugin.MotionLayer layer)
        {
            RemoveLayer(layer.LayerID);
        }

        /// <summary>
        /// The getter converts the bone's current move and rotation from the current sequence's
        /// motionvalues. The setter stores a temporary motion for this bone on layer 0, then calls
        /// UpdateBeforePhysics with the render panel's physics so the model is updated from the new
        /// value right away.
        /// </summary>
        public MikuMikuPlugin.MotionData CurrentLocalMotion
        {
            get
            {
                MikuMikuMoving.MotionData mdata = Controller.ObjectList[ModelID].CurrentSequence.motionvalues[BoneID];
                return new MikuMikuPlugin.MotionData(CommonAPI.ConvertTo(mdata.Move), CommonAPI.ConvertTo(mdata.Quaternion));
            }
            set
            {
                Controller.ObjectList[ModelID].SetTemporaryMotion(BoneID, 0, 
                    new MikuMikuMoving.MotionData(CommonAPI.ConvertTo(value.Move), CommonAPI.ConvertTo(value.Rotation), 0.0f));
                Controller.ObjectList[ModelID].UpdateBeforePhysics(Controller.RenderPanel.physics, true);
            }
        }

        /// <summary>
        /// Each access builds a fresh wrapper that holds indices only, so it sees layers added or
        /// removed later.
        /// </summary>
        public MikuMikuPlugin.MotionLayerCollection Layers
        {
            get { return new MotionLayerCollection(Controller, ModelID, BoneID); }
        }

        public MikuMikuPlugin.SelectedMotionLayerCollection SelectedLayers
        {
            get { return new SelectedMotionLayerCollection(Controller, ModelID, BoneID); }
        }

        /// <summary>
        /// Name, EnglishName and DisplayName come straight from the model's bone entry; DisplayName
        /// is not chosen here by language.
        /// </summary>
        public string Name
        {
            get
            {
                return Controller.ObjectList[ModelID].Bones[BoneID].Name;
            }
        }

        public string EnglishName
        {
            get
            {
                return Controller.ObjectList[ModelID].Bones[BoneID].EnglishName;
            }
        }

        public string DisplayName
        {
            get
            {
                return Controller.ObjectList[ModelID].Bones[BoneID].DisplayName;
            }
        }

        /// <summary>
        /// Reads the model's bone Position field, not the animated motion values.
        /// </summary>
        public Vector3 InitialPosition
        {
            get { return CommonAPI.ConvertTo(Controller.ObjectList[ModelID].Bones[BoneID].Position); }
        }
        public int ParentBoneID
        {
            get { return Controller.ObjectList[ModelID].Bones[BoneID].Parent; }
        }
        public Vector3 Axis
        {
            get { return CommonAPI.ConvertTo(Controller.ObjectList[ModelID].Bones[BoneID].Axis); }
        }
        public int InhereBoneID
        {
            get { return Controller.ObjectList[ModelID].Bones[BoneID].InhereBoneIndex; }
        }
        public float InheraRate
        {
            get { return Controller.ObjectList[ModelID].Bones[BoneID].InhereRate; }
        }
        public int LinkBoneID
        {
            get { return Controller.ObjectList[ModelID].Bones[BoneID].LinkBoneIndex; }
        }
        public int ExternalParentKey
        {
            get { return Controller.ObjectList[ModelID].Bones[BoneID].Key; }
        }
        /// <summary>
        /// A plain cast of the host flag value, so the plugin BoneType bits must match the host's
        /// flag bits one for one.
        /// </summary>
        public MikuMikuPlugin.BoneType BoneFlags
        {
            get { return (MikuMikuPlugin.BoneType)Controller.ObjectList[ModelID].Bones[BoneID].BoneFlags; }
        }

        public Vector3 LocalAxisX
        {
            get { return CommonAPI.ConvertTo(Controller.ObjectList[ModelID].Bones[BoneID].XAxis); }
        }
        public Vector3 LocalAxisY
        {
            get { return CommonAPI.ConvertTo(Controller.ObjectList[ModelID].Bones[BoneID].YAxis); }
        }
        public Vector3 LocalAxisZ
        {
            get { return CommonAPI.ConvertTo(Controller.ObjectList[ModelID].Bones[BoneID].ZAxis); }
        }
    }
}
