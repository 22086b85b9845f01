/*
 * Loads a static mesh accessory (X, MQO, FBX or OBJ) as a single-root model and drives it from two
 * timelines that are kept in step: a bone motion sequence and an accessory property sequence
 * holding visibility, scale, opacity, blending and shadow settings. The constructor builds the
 * model data, a bone selection per stage, one temporary pose per bone and one on-screen marker per
 * bone. Most key edits (insert, remove, move, copy, scale the timeline) touch the motion track and
 * then repeat the change on the property track at the same frame, usually only for stage 0. Each
 * frame, both sequences are seeked and their values fed to the model before physics runs.
 * Rendering picks, per material, either the default accessory shader with a pass index built from
 * feature flags or an assigned material effect, and adds stencil-limited planar ground shadows and
 * an FBX export of the posed mesh.
 */
using SlimDX;
using SlimDX.Direct3D9;
using FbxLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    class Accessory : ModelObject
    {
        /// <summary>
        /// Property keys for this accessory; a default key is added in the constructor, and the
        /// remove methods below reset rather than delete the first key, so index 0 stays present.
        /// </summary>
        public AccessoryPropertySequence propSequence;
        /// <summary>
        /// Which loader produced the mesh; DefaultRender checks it to decide where the ambient
        /// colour comes from.
        /// </summary>
        public AccessoryFileType AccessoryFileType;
        /// <summary>
        /// Technique slot in the default accessory effect used by DefaultRender: 0 for X files, 1
        /// for the other formats.
        /// </summary>
        public int TechniqueIndex;

        public override int ID
        {
            get { return modelid; }
            // Pushes the new ID into the motion sequence, the property sequence and every bone
            // marker, so frame events and marker clicks report the same model.
            set
            {
                sequence.ModelID = value;
                propSequence.ModelID = value;
                modelid = value;
                foreach (var c in bonemarkercontrols)
                    c.ModelID = modelid;
            }
        }
       
        public Accessory(Device device, string _filename, string modelfilename)
        {
            // Stays null if any loader below fails or the extension is unknown, because those
            // paths return before the model is built; RefreshTextures and Update test for this.
            modelfile = null;

            HasCenter = false;

            propSequence = new AccessoryPropertySequence();
            // Seeds the property track with one key built from the same values that the first-key
            // reset in RemoveKeyFrame writes.
            propSequence.propdatalist.Add(new AccessoryPropertyData(-1, 0, true, false, false, 1, 1f));

            string ex = Path.GetExtension(_filename).ToLower();

            bool isCompressed = false;
            // A compressed source gives no usable extension of its own, so the format is taken
            // from the model file name inside it instead.
            if (SystemController.IsCompressedFile(_filename))
            {
                ex = Path.GetExtension(modelfilename).ToLower();
                isCompressed = true;
            }

            MeshObject mesh;
            switch (ex)
            {
                case ".x":
                    mesh = XFileLoader.LoadMesh(device, _filename, modelfilename);
                    if (mesh == null)
                        return;
                    AccessoryFileType = AccessoryFileType.XFile;
                    TechniqueIndex = 0;
                    break;
                case ".mqo":
                    MqoFile mqo = new MqoFile(_filename, modelfilename);
                    mesh = mqo.GetMesh(device);
                    AccessoryFileType = AccessoryFileType.MQO;
                    TechniqueIndex = 1;
                    break;
                case ".fbx":
                    FbxFile fbx = new FbxFile(_filename, modelfilename);
                    if (fbx == null)
                        return;
                    mesh = fbx.GetMesh(device);
                    if (mesh == null || mesh.Mesh == null)
                        return;
                    AccessoryFileType = AccessoryFileType.FBX;
                    TechniqueIndex = 1;
                    break;
                case ".obj":
                    mesh = ObjFile.Open(device, _filename, modelfilename);
                    if (mesh == null || mesh.Mesh == null)
                        return;
                    AccessoryFileType = AccessoryFileType.FBX;
                    TechniqueIndex = 1;
                    break;
                default: return;
            }
            // Wraps the loaded mesh as a model and records its only bone as the related bone list,
            // together with the names needed to reload textures later.
            modelfile = AccessoryFile.Open(mesh);
            modelfile.RelatedList = new List<PmxBone>();
            modelfile.RelatedList.Add(modelfile.Bones[0]);
            modelfile.ModelFileName = modelfilename;
            modelfile.CompressedFile = isCompressed;

            for (int i = 0; i < modelfile.Materials.Length; i++)
            {
                var m = modelfile.Materials[i];
                m.UseToon = false;
                // A texture is used only when its index is inside the texture array and that slot
                // holds a loaded texture; for example index 2 with a 2-element array gives false.
                m.UseTexture = m.TextureIndex >= 0 && m.TextureIndex < modelfile.Textures.Length && modelfile.Textures[m.TextureIndex] != null;
                // Sphere maps need a loaded texture in range and the Adding or Multiple mode; any
                // other sphere mode leaves UseSphere false.
                m.UseSphere = m.SphereTextureIndex >= 0 && modelfile.Textures != null && m.SphereTextureIndex < modelfile.Textures.Length && modelfile.Textures[m.SphereTextureIndex] != null && (m.SphereMode == SphereType.Adding || m.SphereMode == SphereType.Multiple);
            }

            // Effect slots are one per material and stay null until an effect is assigned; null
            // means default rendering in Render.
            effects = new MikuMikuEffect[modelfile.Materials.Length];
            MaterialEffects = new EffectObject[modelfile.Materials.Length];

            sequence = new MotionSequence();
            CurrentSequence = sequence;
            (sequence as MotionSequence).SetModelData(modelfile);
            CurrentSequence.CreateBoneSelect();

            // The array is sized by the bone count, and the loop gives each bone one zero-pose
            // entry for stage 0; AddStage appends entries for later stages.
            tempmotions = new List<MotionData>[modelfile.Bones.Length];

            for (int i = 0; i < CurrentSequence.BoneCount; i++)
            {
                tempmotions[i] = new List<MotionData>();
                tempmotions[i].Add(new MotionData(Vector3.Zero, Quaternion.Identity, 0f));
            }

            // One screen marker per bone, positioned later by UpdateControl from the bone's frame.
            bonemarkercontrols = new BoneMarkerControl[modelfile.Bones.Length];
            for (int i = 0; i < modelfile.Bones.Length; i++)
            {
                bonemarkercontrols[i] = new BoneMarkerControl(device, 0.0f, 0.0f, 0.0f, modelfile.FrameList[i]);
                ScreenControls.Add(bonemarkercontrols[i]);
            }
            LocusBoneIndex = 0;
        }

        public override void RefreshTextures(Device device, bool updateToonColors)
        {
            if(modelfile != null)
                modelfile.RefreshTextures(device, false);
        }

        public override void SetFrameEventHandlers(FrameDataHandler addHandler, FrameDataHandler removeHandler)
        {
            // Events from both sequences go to the same handlers, so listeners see motion and
            // property key changes alike.
            sequence.AddFrameData += addHandler;
            sequence.RemoveFrameData += removeHandler;
            propSequence.AddFrameData += addHandler;
            propSequence.RemoveFrameData += removeHandler;
        }

        public override void AddSelectedToAddFrameData()
        {
            // Walks every bone and stage that is selected in the sequence and raises an add event
            // for each selected motion key in it.
            MotionSequence mseq = (sequence as MotionSequence);
            for (int boneIndex = 0; boneIndex < CurrentSequence.BoneCount; boneIndex++)
            {
                for (int stageIndex = 0; stageIndex < CurrentSequence.StageCount[boneIndex]; stageIndex++)
                {
                    if (CurrentSequence.GetBoneSelect(boneIndex, stageIndex))
                    {
                        for (int i = 0; i < mseq.motiondata[boneIndex][stageIndex].Count; i++)
                        {
                            if (mseq.motiondata[boneIndex][stageIndex][i].Selected)
                            {
                                sequence.OnAddFrameData(mseq.motiondata[boneIndex][stageIndex][i], boneIndex, stageIndex);
                            }
                        }
                    }
                }
            }

            // Property keys are reported through the motion sequence's event, not through
            // propSequence's own event.
            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                if (propSequence.propdatalist[i].Selected)
                {
                    sequence.OnAddFrameData(propSequence.propdatalist[i]);
                }
            }
        }

        public override void AddSelectedToRemoveFrameData()
        {
            // Same traversal as AddSelectedToAddFrameData, raising remove events instead.
            MotionSequence mseq = (sequence as MotionSequence);
            for (int boneIndex = 0; boneIndex < CurrentSequence.BoneCount; boneIndex++)
            {
                for (int stageIndex = 0; stageIndex < CurrentSequence.StageCount[boneIndex]; stageIndex++)
                {
                    if (CurrentSequence.GetBoneSelect(boneIndex, stageIndex))
                    {
                        for (int i = 0; i < mseq.motiondata[boneIndex][stageIndex].Count; i++)
                        {
                            if (mseq.motiondata[boneIndex][stageIndex][i].Selected)
                            {
                                sequence.OnRemoveFrameData(mseq.motiondata[boneIndex][stageIndex][i], boneIndex, stageIndex);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                if (propSequence.propdatalist[i].Selected)
                {
                    sequence.OnRemoveFrameData(propSequence.propdatalist[i]);
                }
            }
        }

        public override void AddUndoFrameData(UndoFrameData fdata)
        {
            // Restores an undone key into the right list, keeping the list in frame order: the
            // looked-up index is compared with the key's frame and the key goes before or after
            // it. For keys at 0, 10 and 20, restoring frame 15 when the lookup returns the index
            // of 10 inserts at index 2.
            if (fdata.framedata is MotionFrameData)
            {
                MotionSequence mseq = (sequence as MotionSequence);
                int inx = Sequencer.GetFrameNumber(mseq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
                // An empty list has no entry to compare with, so the key is simply appended.
                if (mseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Count == 0)
                    mseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Add(fdata.framedata as MotionFrameData);
                else if (fdata.framedata.FrameNumber < mseq.motiondata[fdata.BoneIndex][fdata.StageIndex][inx].FrameNumber)
                    mseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(inx, fdata.framedata as MotionFrameData);
                else
                    mseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(inx + 1, fdata.framedata as MotionFrameData);
            }
            else if (fdata.framedata is AccessoryPropertyData)
            {
                // Property keys are restored by the same ordered-insert rule as motion keys.
                AccessoryPropertySequence mseq = propSequence;
                int inx = Sequencer.GetFrameNumber(mseq.propdatalist, fdata.framedata.FrameNumber);
                if (mseq.propdatalist.Count == 0)
                    mseq.propdatalist.Add(fdata.framedata as AccessoryPropertyData);
                else if (fdata.framedata.FrameNumber < mseq.propdatalist[inx].FrameNumber)
                    mseq.propdatalist.Insert(inx, fdata.framedata as AccessoryPropertyData);
                else
                    mseq.propdatalist.Insert(inx + 1, fdata.framedata as AccessoryPropertyData);
            }

        }

        public override void RemoveUndoFrameData(UndoFrameData fdata)
        {
            if (fdata.framedata is MotionFrameData)
            {
                MotionSequence mseq = (sequence as MotionSequence);
                // Deletes only when the key found at that frame is the undo record's own data, so
                // another key at the same frame is left alone.
                int inx = Sequencer.GetFrameNumber(mseq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
                if (mseq.motiondata[fdata.BoneIndex][fdata.StageIndex][inx] == fdata.framedata as MotionFrameData)
                    mseq.motiondata[fdata.BoneIndex][fdata.StageIndex].RemoveAt(inx);
            }
            else if (fdata.framedata is AccessoryPropertyData)
            {
                AccessoryPropertySequence mseq = propSequence;
                int inx = Sequencer.GetFrameNumber(mseq.propdatalist, fdata.framedata.FrameNumber);
                if (mseq.propdatalist[inx] == fdata.framedata)
                    mseq.propdatalist.RemoveAt(inx);
            }
        }

        public override void InsertColumn(long frame, EditColumnType type)
        {
            // Inserting a column shifts both timelines, keeping property keys aligned with the
            // motion keys they belong to.
            sequence.InsertColumn(frame, type);
            propSequence.InsertColumn(frame, type);
        }

        public override void RemoveColumn(long frame, EditColumnType type)
        {
            // Removing a column shifts both timelines back together.
            sequence.RemoveColumn(frame, type);
            propSequence.RemoveColumn(frame, type);
        }

        public override void RemoveSelectedKeyFrame(int boneIndex, int stageId)
        {
            MotionSequence mseq = (sequence as MotionSequence);

            int pinx;
            // Runs from the end so RemoveAt does not move keys that are still to be visited.
            for (int i = mseq.motiondata[boneIndex][stageId].Count - 1; i >= 0; i--)
            {
                if (mseq.motiondata[boneIndex][stageId][i].Selected)
                {
                    if (i > 0)
                    {
                        // Deleting a non-first motion key also deletes the property key at the
                        // same frame when one is found at an index above 0.
                        pinx = Sequencer.GetSameFrameIndex(propSequence.propdatalist, mseq.motiondata[boneIndex][stageId][i].frameNumber);
                        if (pinx > 0)
                        {
                            propSequence.OnRemoveFrameData(propSequence.propdatalist[pinx]);
                            propSequence.propdatalist.RemoveAt(pinx);
                        }
                        mseq.OnRemoveFrameData(mseq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
                        mseq.motiondata[boneIndex][stageId].RemoveAt(i);
                    }
                    else if (i == 0)
                    {
                        mseq.OnRemoveFrameData(mseq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
                        propSequence.OnRemoveFrameData(propSequence.propdatalist[i]);
                        mseq.motiondata[boneIndex][stageId][0] = new MotionFrameData(mseq.motiondata[boneIndex][stageId][0].boneName, mseq.motiondata[boneIndex][stageId][0].StageID, 0, Vector3.Zero, Quaternion.Identity, false, true);
                        propSequence.propdatalist[0] = new AccessoryPropertyData(propSequence.propdatalist[0].ModelID, 0, true, false, false, 1, 1f);
                        mseq.OnAddFrameData(mseq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
                        propSequence.OnAddFrameData(propSequence.propdatalist[i]);
                    }
                }
            }
        }

        public override void RemoveKeyFrame(int boneIndex, int stageId, long frame)
        {
            MotionSequence mseq = (sequence as MotionSequence);

            // Same rule as RemoveSelectedKeyFrame, for the one key at the given frame.
            int inx = Sequencer.GetSameFrameIndex(mseq.motiondata[boneIndex][stageId], frame);
            // A match at index 0 resets the first motion key and the first property key to their
            // defaults instead of deleting them.
            if (inx == 0)
            {
                mseq.OnRemoveFrameData(mseq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
                propSequence.OnRemoveFrameData(propSequence.propdatalist[0]);
                mseq.motiondata[boneIndex][stageId][0] = new MotionFrameData(mseq.motiondata[boneIndex][stageId][0].boneName, mseq.motiondata[boneIndex][stageId][0].StageID, 0, Vector3.Zero, Quaternion.Identity, false, true);
                propSequence.propdatalist[0] = new AccessoryPropertyData(propSequence.propdatalist[0].ModelID, 0, true, false, false, 1, 1f);
                mseq.OnAddFrameData(mseq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
                propSequence.OnAddFrameData(propSequence.propdatalist[0]);
            }
            else if (inx > 0)
            {
                // Other keys are removed together with a property key at the same frame, if that
                // key is not the first one.
                int pinx = Sequencer.GetSameFrameIndex(propSequence.propdatalist, frame);
                if (pinx > 0)
                {
                    propSequence.OnRemoveFrameData(propSequence.propdatalist[pinx]);
                    propSequence.propdatalist.RemoveAt(pinx);
                }
                mseq.OnRemoveFrameData(mseq.motiondata[boneIndex][stageId][inx], boneIndex, stageId);
                mseq.motiondata[boneIndex][stageId].RemoveAt(inx);
            }
        }

        public override void ClearFrames()
        {
            sequence.ClearFrames();
            propSequence.ClearFrames();
        }

        public override void ClearFrames(int boneIndex, int stageId)
        {
            sequence.ClearFrames(boneIndex, stageId);
            // The property track belongs to stage 0 only, so clearing any other stage leaves the
            // property keys.
            if (stageId == 0)
            {
                propSequence.ClearFrames();
            }
        }

        public override void ClearAllData()
        {
            sequence.ClearAllData();
            propSequence.ClearAllData();
        }

        public override CopiedData GetSelectedKeyFrames(int boneIndex, int stageId, bool force)
        {
            // Returns null when the bone or stage index is beyond what this accessory has.
            if (boneIndex >= this.Bones.Length || stageId >= sequence.StageCount[boneIndex])
                return null;
            FrameData framedata;
            var selected = new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();
            var flist = new List<FrameData>();
            var flist2 = new List<FrameData>();
            MotionSequence mseq = (sequence as MotionSequence);
            for (int i = 0; i < mseq.motiondata[boneIndex][stageId].Count; i++)
            {

                // With force set, every key on the track is copied, not only the selected ones.
                if (force || mseq.motiondata[boneIndex][stageId][i].Selected)
                {
                    framedata = mseq.motiondata[boneIndex][stageId][i];
                    framedata.ModelID = ID;
                    framedata.Name = modelfile.Bones[boneIndex].Name;
                    framedata.Type = FrameItemType.Bone;
                    flist.Add(framedata);

                    // When a property key exists at the motion key's frame, the copied entry is
                    // taken by that matched index, and it is clamped to the last property key.
                    int pinx = Sequencer.GetSameFrameIndex(propSequence.propdatalist, framedata.FrameNumber);
                    if (pinx >= 0)
                    {
                        if (pinx >= propSequence.propdatalist.Count)
                            framedata = propSequence.propdatalist[propSequence.propdatalist.Count - 1];
                        else
                            framedata = propSequence.propdatalist[pinx];
                        framedata.ModelID = ID;
                        framedata.Type = FrameItemType.AccessoryProperty;
                        flist2.Add(framedata);
                    }
                }
            }

            // Builds the nested clipboard map model ID, then item type, then name, then stage.
            // Motion keys go under the bone name and stage; property keys go under the bone name
            // plus "_prop" at stage 0.
            if (flist.Count + flist2.Count > 0)
            {
                selected.Add(ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());
                selected[ID].Add(FrameItemType.Bone, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                selected[ID][FrameItemType.Bone].Add(modelfile.Bones[boneIndex].Name, new Dictionary<int, List<FrameData>>());
                selected[ID][FrameItemType.Bone][modelfile.Bones[boneIndex].Name].Add(stageId, flist);
                selected[ID].Add(FrameItemType.AccessoryProperty, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                selected[ID][FrameItemType.AccessoryProperty].Add(modelfile.Bones[boneIndex].Name + "_prop", new Dictionary<int, List<FrameData>>());
                selected[ID][FrameItemType.AccessoryProperty][modelfile.Bones[boneIndex].Name + "_prop"].Add(0, flist2);

                // The count passed on is the number of motion keys only; property keys are not
                // counted.
                return new CopiedData(selected, modelfile.FrameList[boneIndex].Position, flist.Count);
            }
            return null;
        }

        public override void MoveKeyFrame(int boneIndex, int stageId, int frameindex, long dx)
        {
            MotionSequence mseq = (sequence as MotionSequence);
            // The key is cloned, shifted by dx and written back in place; the list order is not
            // rebuilt here.
            MotionFrameData d = mseq.motiondata[boneIndex][stageId][frameindex].Clone();
            long srcframenumber = d.frameNumber;
            d.frameNumber += dx;
            mseq.motiondata[boneIndex][stageId][frameindex] = d;

            // A property key at the source frame moves with the motion key; if another property
            // key already sits at the destination frame and dx is not 0, that key is removed. With
            // property keys at 10 and 15, moving 10 by +5 leaves one key at 15, the moved one.
            int sinx = Sequencer.GetSameFrameIndex(propSequence.propdatalist, srcframenumber);
            if (sinx >= 0)
            {
                AccessoryPropertyData ad = propSequence.propdatalist[sinx];
                int dind = Sequencer.GetSameFrameIndex(propSequence.propdatalist, ad.frameNumber + dx);
                ad.frameNumber += dx;
                if (dx != 0 && dind >= 0)
                {
                    propSequence.propdatalist[sinx] = ad;
                    propSequence.propdatalist.RemoveAt(dind);
                }
                else
                    propSequence.propdatalist[sinx] = ad;
            }
        }

        public override void MultiplyTimeLine(int boneidx, int sidx, long start, long end, float rate)
        {
            // The motion track of the chosen bone and stage is always scaled; the property track
            // only when bone 0 is scaled.
            Sequencer.MultiplyTimeline((sequence as MotionSequence).motiondata[boneidx][sidx], start, end, rate);
            if(boneidx == 0)
                Sequencer.MultiplyTimeline(propSequence.propdatalist, start, end, rate);
        }

        public override void AddStage(int boneindex, int stageid)
        {
            // A stage is added only when the requested stage does not exist yet, along with its
            // selection slot and a zero temporary pose.
            if (stageid >= sequence.StageCount[boneindex])
            {
                sequence.AddStage(boneindex);
                CurrentSequence.AddBoneLayerSelect(boneindex);
                tempmotions[boneindex].Add(new MotionData(Vector3.Zero, Quaternion.Identity, 0));
            }
        }

        public override VmdData ImportVmdFile(VmdData vmddata, long startframe, float rate)
        {
            // Accessories take no VMD import here; callers get null.
            return null;
        }

        public override Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> SelectFromVmdFile(VmdData vmddata)
        {
            // Accessories return no VMD-based selection; callers get null.
            return null;
        }

        public override void SelectAllBones(bool select)
        {
            // Selects or clears the marker and every stage of each bone.
            for (int i = 0; i < CurrentSequence.BoneCount; i++)
            {
                bonemarkercontrols[i].Selected = select;
                for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
                    CurrentSequence.SetBoneSelect(i, j, select);
            }
        }

        public override void UpdateRelatedBoneMatricies(Dictionary<int, ModelObject> modellist)
        {
            // Only hands the model list to the model data; no matrices are computed in this
            // method.
            modelfile.modellist = modellist;
        }

        public override void UpdateBoneMatricies()
        {
            base.UpdateBoneMatricies();
        }

        public override void SetTemporaryMotion(int index, int stage, MotionData mdata)
        {
            sequence.SetTemporaryMotion(index, stage, mdata);
        }

        public override void SetTemporaryProperty(PropertyData propdata)
        {
            // Only accessory property data is applied; other property types are ignored.
            if (propdata is AccessoryPropertyData)
                propSequence.SetTemporary(propdata as AccessoryPropertyData);
        }

        public override PropertyData GetCurrentProperty()
        {
            return propSequence.Propdata;
        }

        public override void RegistCurrentFrame(long _position, Camera camera, LightInfo light)
        {
            MotionData mo;
            bool acc = false;
            for (int boneIndex = 0; boneIndex < modelfile.Bones.Length; boneIndex++)
            {
                for (int stageIndex = 0; stageIndex < CurrentSequence.StageCount[boneIndex]; stageIndex++)
                {
                    if (CurrentSequence.GetBoneSelect(boneIndex, stageIndex))
                    {
                        // The temporary pose's dirty flag is cleared and the changed value is
                        // stored back into the list before it is registered as a key at the
                        // current position.
                        mo = tempmotions[boneIndex][stageIndex];
                        mo.Dirty = false;
                        tempmotions[boneIndex][stageIndex] = mo;
                        sequence.RegistCurrentFrame(boneIndex, stageIndex, _position, mo, light).ModelID = ID;
                        // A selected stage 0 on any bone makes the current property get registered
                        // once, after the loop.
                        if (stageIndex == 0)
                            acc = true;
                    }
                }
            }

            if (acc)
                propSequence.RegistCurrentProperty(_position);
        }

        public override FrameData RegistFrame(int index, int stage, long position, Camera camera, LightInfo light)
        {
            // Registering a stage 0 key also stores the current property at the same position.
            if (stage == 0)
                propSequence.RegistCurrentProperty(position);

            return sequence.RegistCurrentFrame(index, stage, position, tempmotions[index][stage], light);
        }

        public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata, PropertyData pdata)
        {
            sequence.RegistFrame(boneindex, stage, frame, mdata);
            if (stage == 0)
            {
                // Without supplied property data, the property at that frame is read from the
                // property sequence and registered as a key there, so a stage 0 key always has a
                // matching property key.
                if (pdata == null)
                {
                    pdata = propSequence.GetProperty(frame);
                    if (pdata is AccessoryPropertyData)
                        propSequence.RegistProperty(pdata as AccessoryPropertyData);
                }
                else if (pdata is AccessoryPropertyData)
                    propSequence.RegistProperty(pdata as AccessoryPropertyData);
            }
        }

        public override void ClearControlSelections()
        {
            // Clears title selections on the main sequence panel and on each clip panel, then
            // deselects every bone marker.
            ClearControlSelections(sequence as MotionSequence);
            foreach (var c in bonemarkercontrols)
                c.Selected = false;
        }

        protected void ClearControlSelections(MotionSequence seq)
        {
            seq.SequencePanel.ClearSelectTitle();
            foreach (MotionSequence mseq in seq.motionClips)
                mseq.SequencePanel.ClearSelectTitle();
        }

        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
            // Texture update runs each frame after the base update, but only once a model was
            // loaded.
            if (modelfile != null)
                modelfile.TextureUpdate();
        }

        public override void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime, bool update)
        {
            // With update false the sequences are not seeked and the current values are applied
            // through the without-motion path.
            if (update)
            {
                // A negative frame skips seeking but still applies the current motion, morph and
                // property values.
                if (currentFrame >= 0)
                {
                    sequence.Seek(currentFrame);
                    propSequence.Seek(currentFrame);
                }

                this.modelfile.MotionBeforePhysics(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
            }
            else
                this.modelfile.MotionBeforePhysicsWithoutMotion(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
        }

        public override void UpdateBeforePhysics_Absolute(PhysicsContext physics, double current, float motionElapsedTime, float physicsElapsedTime)
        {
            // Always seeks both sequences to the given frame before applying their values,
            // regardless of sign.
            this.sequence.Seek(current);
            this.propSequence.Seek(current);
            this.modelfile.MotionBeforePhysics(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
        }

        public override void MotionBeforePhysics(float motionElapsedTime)
        {
            this.modelfile.MotionBeforePhysics(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
        }

        public override void UpdatePhysics(PhysicsContext physics, float physicsElapsedTime)
        {
            this.modelfile.UpdatePhysics(physics, physicsElapsedTime);
        }

        /// <summary>
        /// Accessories do nothing after physics.
        /// </summary>
        public override void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime)
        {
        }

        public override void UpdateMotion(MotionData[] motionlist, float[] morphvalues)
        {
            // Applies a given pose list with no morph or property values.
            modelfile.MotionBeforePhysics(motionlist, null, null);
        }

        public override void UpdateControl(float elapsedTime, Camera camera, Size windowsize)
        {
            base.UpdateControl(elapsedTime, camera, windowsize);

            // Projects the root bone position to normalized device coordinates and maps them to
            // pixels: x = (X+1)*W/2, y = (1-Y)*H/2. With width 800, X = 0 gives 400; Y = 1 gives
            // row 0 at the top.
            Matrix matrixWorldViewProj = camera.View * camera.Projection;
            Vector3 pos = Vector3.TransformCoordinate(modelfile.FrameList[0].Position, matrixWorldViewProj);
            bonemarkercontrols[0].Location = new Vector3((pos.X + 1) * windowsize.Width / 2.0f, (1 - pos.Y) * windowsize.Height / 2.0f, pos.Z);
            // Child location equals the marker's own location, because the accessory has no child
            // bone.
            bonemarkercontrols[0].ChildBoneLocation = bonemarkercontrols[0].Location;
        }

        public override void UpdateMotion()
        {
            base.UpdateMotion();

            // Runs the base motion update, then refreshes the property sequence.
            propSequence.UpdateMotion();
        }

        public override void Seek(double frame)
        {
            sequence.Seek(frame);
            propSequence.Seek(frame);
            // After seeking, rigid bodies are reset to the new pose and a property change is
            // raised so bound controls show the new values.
            modelfile.InitializeRigids(false);

            OnChangeProperty();
        }

        public override MMESurface Render(RenderData renderdata, MMESurface currentSurface)
        {
            // Nothing is drawn when the property key makes the accessory invisible, or when the
            // whole-model effect has the scene script class.
            if (propSequence.Propdata.visible)
            {
                if (EntireEffect == null || (EntireEffect.ScriptClass & MME_ScriptClass.Scene) == 0)
                {
                    PmxMaterial mat0;

                    Matrix tex = Matrix.Identity;
                    tex.M11 = 0.5f;
                    tex.M22 = 0.5f;
                    tex.M33 = 0.5f;
                    tex.M41 = 0.5f;
                    tex.M42 = 0.5f;
                    tex.M43 = 0.5f;

                    // Shared values of the default accessory effect; material-specific values are
                    // set later in DefaultRender.
                    renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.WorldViewProjMatrix, WorldMatrix * renderdata.Camera.View * renderdata.Camera.Projection);
                    renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.ViewMatrix, renderdata.Camera.View);
                    renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.WorldMatrix, WorldMatrix);
                    renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_IsDinamicProjection, renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFov);

                    // Self-shadow depth is split into three values. Depth 1.5 gives ShadowDeep
                    // 0.75, plus 0.5 and minus 1; depth 0.6 gives 0.3, plus 1 and minus 0.6.
                    renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_ShadowDeep, renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep * 0.5f);
                    if (renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep > 1.0f)
                    {
                        renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_ShadowDeepPlus, 2.0f - renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep);
                        renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_ShadowDeepMinus, 1f);
                    }
                    else
                    {
                        renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_ShadowDeepPlus, 1f);
                        renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_ShadowDeepMinus, renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep);
                    }

                    // With self shadow on, the world-to-light matrices of the first three lights
                    // go to the effect.
                    if (renderdata.renderpanel.SelfShadow)
                        renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.LightWVPTransMatrix, new Matrix[]{
                            this.WorldMatrix * renderdata.renderpanel.lightlist[0].WorldViewProjMatrix, 
                            this.WorldMatrix * renderdata.renderpanel.lightlist[1].WorldViewProjMatrix, 
                            this.WorldMatrix * renderdata.renderpanel.lightlist[2].WorldViewProjMatrix
                        });

                    renderdata.Device.SetRenderState(RenderState.DepthBias, 0);

                    //アルファブレンドの設定
                    renderdata.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
                    // Additive blending adds the source scaled by its alpha to the target;
                    // otherwise the usual alpha-over blend is used.
                    if (propSequence.Propdata.addBlending)
                    {
                        renderdata.Device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
                        renderdata.Device.SetRenderState(RenderState.DestinationBlend, Blend.One);
                    }
                    else
                    {
                        renderdata.Device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
                        renderdata.Device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
                    }

                    for (int n = 0; n < modelfile.Materials.Length; n++)
                    {
                        // Each material is cloned before the alpha changes below, so the stored
                        // material keeps its values. Material alpha 0.8 with property alpha 0.5
                        // and translucent display gives 0.8 * 0.5 * 0.5 = 0.2.
                        mat0 = modelfile.Materials[n].Clone();
                        // Opacity is applied here once, for both the default and the effect
                        // paths.
                        mat0.Diffuse.Alpha *= (propSequence.Propdata.alpha);
                        //透過表示が有効ならば、Diffuse.Alphaを0.5倍する
                        if (renderdata.renderpanel.Translucently)
                            mat0.Diffuse.Alpha *= 0.5f;

                        //Effectが有効ならば
                        if (renderdata.EnableEffect)
                        {
                            //エフェクト情報が入っているならば
                            if (MaterialEffects[n] != null)
                            {
                                //エフェクトオブジェクトでないならば
                                if (!(MaterialEffects[n] is NoRenderEffectObject))
                                {
                                    //アクセサリ本体が非表示設定ならば
                                    if (!MaterialEffects[n].propSequence.Propdata.visible)
                                    {
                                        //通常レンダリング
                                        DefaultRender(renderdata, mat0, n);
                                    }
                                    else
                                    {//通常
                                        // The object pass with light index 0 goes to the
                                        // material's assigned effect.
                                        MME_MMDPass pass = MME_MMDPass.Object;
                                        //Effectレンダリング
                                        MaterialEffects[n].EntireEffect.Render(this, n, mat0, 0, pass, renderdata, currentSurface);
                                    }

                                }
                            }
                            else
                            {
                                //通常レンダリング
                                DefaultRender(renderdata, mat0, n);
                            }
                        }
                        else
                        {
                            //通常レンダリング
                            DefaultRender(renderdata, mat0, n);
                        }
                    }

                    // Ground shadows are drawn only when the panel enables them and the property
                    // key allows shadows for this accessory.
                    if (renderdata.renderpanel.GroundShadow && propSequence.Propdata.shadow)
                    {
                        // The stencil test passes only where the reference is greater than the
                        // stored value and then writes the reference, so within one light's shadow
                        // each pixel is darkened once even where triangles overlap.
                        renderdata.Device.SetRenderState(RenderState.StencilEnable, true);
                        renderdata.Device.SetRenderState(RenderState.StencilFunc, Compare.Greater);
                        renderdata.Device.SetRenderState(RenderState.StencilPass, StencilOperation.Replace);
                        renderdata.Device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);

                        renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_IsDinamicProjection, false);

                        // Depth bias is raised for the shadow geometry; the main pass above sets
                        // it to 0.
                        renderdata.Device.SetRenderState(RenderState.DepthBias, 15);
                        for (int lightIndex = 0; lightIndex < 3; lightIndex++)
                        {
                            // Disabled lights cast no ground shadow.
                            if (renderdata.renderpanel.lightlist[lightIndex].propSequence.Propdata.Enable == false)
                                continue;
                            renderdata.Device.SetRenderState(RenderState.StencilRef, lightIndex + 1);
                            // Flattens the mesh onto a plane along a directional light (w = 0).
                            // The plane sits at height 0.02 times (light index + 1), so each
                            // light's shadow lies at its own height, for example 0.02, 0.04 and
                            // 0.06.
                            renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.WorldViewProjMatrix, WorldMatrix * Matrix.Shadow(new Vector4(renderdata.renderpanel.lightPosition[lightIndex], 0), new Plane(Vector3.UnitY, (-0.02f * (lightIndex + 1)))) * renderdata.Camera.View * renderdata.Camera.Projection);
                            for (int n = 0; n < modelfile.Materials.Length; n++)
                            {
                                // Unlike the main pass, the property alpha is not applied to
                                // shadow materials; only translucent display halves the alpha.
                                mat0 = modelfile.Materials[n].Clone();
                                //透過表示が有効ならば、Diffuse.Alphaを0.5倍する
                                if (renderdata.renderpanel.Translucently)
                                    mat0.Diffuse.Alpha *= 0.5f;

                                //Effectが有効で
                                if (renderdata.EnableEffect && MaterialEffects[n] != null)
                                {
                                    //エフェクトオブジェクトでないならば
                                    if (!(MaterialEffects[n] is NoRenderEffectObject))
                                    {
                                        //アクセサリ本体が非表示設定ならば
                                        if (!MaterialEffects[n].propSequence.Propdata.visible)
                                        {
                                            //通常の地面影レンダリング
                                            DefaultGroundShadow(renderdata, mat0, n, lightIndex);
                                        }
                                        else
                                        {
                                            //Effect影レンダリング
                                            MaterialEffects[n].EntireEffect.Render(this, n, mat0, lightIndex, MME_MMDPass.Shadow, renderdata, currentSurface);
                                        }
                                    }
                                }
                                else
                                {
                                    //通常の地面影レンダリング
                                    DefaultGroundShadow(renderdata, mat0, n, lightIndex);
                                }
                            }
                        }
                        // Stencil is turned off once all lights are drawn, so later draws are not
                        // limited by it.
                        renderdata.Device.SetRenderState(RenderState.StencilEnable, false);
                    }
                }
            }

            return currentSurface;
        }

        public override void RenderDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light, MMESurface currentSurface)
        {
            if (propSequence.Propdata.visible)
            {
                // Returns unless soft self shadow is on or the property key allows shadows.
                if (!renderdata.renderpanel.SoftSelfShadow && !propSequence.Propdata.shadow)
                    return;

                for (int n = 0; n < modelfile.Materials.Length; n++)
                {
                    // Materials are used as stored here; no alpha changes are made, so no clone is
                    // taken.
                    PmxMaterial mat0 = modelfile.Materials[n];

                    //Effectが有効ならば
                    if (renderdata.EnableEffect)
                    {
                        //エフェクト情報が入っているならば
                        if (MaterialEffects[n] != null)
                        {
                            //エフェクトオブジェクトでないならば
                            if (!(MaterialEffects[n] is NoRenderEffectObject))
                            {
                                //アクセサリ本体が非表示設定ならば
                                if (!MaterialEffects[n].propSequence.Propdata.visible)
                                {
                                    //通常レンダリング
                                    DefaultDepthBuffer(renderdata, effect, TechniqueIndex, drawnormal, light, mat0, n);
                                }
                                else
                                {//通常
                                    //Effectレンダリング
                                    MaterialEffects[n].EntireEffect.Render(this, n, mat0, 0, MME_MMDPass.Zplot, renderdata, currentSurface);
                                }

                            }
                        }
                        else
                        {
                            //通常レンダリング
                            DefaultDepthBuffer(renderdata, effect, TechniqueIndex, drawnormal, light, mat0, n);
                        }
                    }
                    else
                    {
                        //通常レンダリング
                        DefaultDepthBuffer(renderdata, effect, TechniqueIndex, drawnormal, light, mat0, n);
                    }
                }
            }
        }

        public override void RenderOffscreen(ModelObject parentEffect, int effectID, MikuMikuEffect effect, RenderData renderdata, MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList)
        {
            // Skips the draw when the accessory is invisible or the offscreen effect is missing or
            // disposed.
            if (!propSequence.Propdata.visible || effect == null || effect.Disposed)
                return;

            if (propSequence.Propdata.addBlending)
            {
                renderdata.Device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
                renderdata.Device.SetRenderState(RenderState.DestinationBlend, Blend.One);
            }
            else
            {
                renderdata.Device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
                renderdata.Device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
            }

            for (int n = 0; n < modelfile.Materials.Length; n++)
            {
                // Only materials whose assigned effect index for this model equals the requested
                // effect are drawn into the offscreen target.
                if (modelEffectList[ID].MaterialEffectIndexList[n] != effectID)
                    continue;

                PmxMaterial mat0 = modelfile.Materials[n].Clone();
                mat0.Diffuse.Alpha *= propSequence.Propdata.alpha;
                //透過表示が有効ならば、Diffuse.Alphaを0.5倍する
                if (renderdata.renderpanel.Translucently)
                    mat0.Diffuse.Alpha *= 0.5f;

                if (effect != null)
                    effect.RenderOffscreen(parentEffect, this, n, mat0, MME_MMDPass.Object, renderdata, surface);
                else
                    DefaultRender(renderdata, mat0, n);
            }
        }

        public override void DefaultRender(RenderData renderdata, PmxMaterial mat, int attid)
        {
            var parentEffect = renderdata.DefaultAccessoryEffect;
            // Selects the technique chosen at load time, then builds the pass index by adding one
            // value per active feature: self shadow 8, soft self shadow 16, texture or screen 4,
            // sphere map 2, vertex colour 1, normal map 32. Self shadow with a texture and vertex
            // colour gives pass 13.
            parentEffect.effect.Technique = parentEffect.effect.GetTechnique(TechniqueIndex);
            parentEffect.effect.Begin();
            Color4 diffuse = mat.Diffuse;
            parentEffect.effect.SetValue(parentEffect.MaterialDiffuse, diffuse);
            // X files use the diffuse colour without alpha as ambient; the other formats use the
            // material's own ambient.
            if (AccessoryFileType == AccessoryFileType.XFile)
                parentEffect.effect.SetValue(parentEffect.MaterialAmbient, new Color3(mat.Diffuse.Red, mat.Diffuse.Green, mat.Diffuse.Blue));
            else
                parentEffect.effect.SetValue(parentEffect.MaterialAmbient, mat.Ambient);
            parentEffect.effect.SetValue(parentEffect.MaterialEmissive, mat.Emissive);
            parentEffect.effect.SetValue(parentEffect.MaterialSpecular, mat.Specular);
            parentEffect.effect.SetValue(parentEffect.SpecularPower, mat.SpecularPower);

            int p = 0;

            if (renderdata.renderpanel.SelfShadow)
                p += 8;
            if (renderdata.renderpanel.SoftSelfShadow)
                p += 16;

            // Screen materials take the movie, then the camera texture, then the background image,
            // in that order of preference; the texture flag is added even when none of the three
            // is available.
            if (renderdata.renderpanel.MovieScreen && mat.IsScreen && renderdata.renderpanel.EnableObjectScreen)
            {
                if (renderdata.renderpanel.backgroundMovieControl.Enable)
                    parentEffect.effect.SetTexture(parentEffect.ObjectTexture, renderdata.renderpanel.backgroundMovieControl.Texture);
                else if (renderdata.renderpanel.ScreenCamera != null && renderdata.renderpanel.CameraTexture != null && !renderdata.renderpanel.CameraTexture.Disposed)
                    parentEffect.effect.SetTexture(parentEffect.ObjectTexture, renderdata.renderpanel.CameraTexture);
                else if (renderdata.renderpanel.backgroundImageControl.Opened)
                    parentEffect.effect.SetTexture(parentEffect.ObjectTexture, renderdata.renderpanel.backgroundImageControl.Texture);

                p += 4;
            }
            else if (mat.UseTexture && modelfile.Textures[mat.TextureIndex] != null)
            {
                parentEffect.effect.SetTexture(parentEffect.ObjectTexture, modelfile.Textures[mat.TextureIndex]);
                p += 4;
            }
            // Adding sets spadd true and Multiple false; any other enabled mode leaves spadd as it
            // was set before.
            if (mat.SphereMode != SphereType.Disable && mat.SphereTextureIndex >= 0)
            {
                if (mat.SphereMode == SphereType.Adding)
                    parentEffect.effect.SetValue(parentEffect.spadd, true);
                else if (mat.SphereMode == SphereType.Multiple)
                    parentEffect.effect.SetValue(parentEffect.spadd, false);
                parentEffect.effect.SetTexture(parentEffect.ObjectSphereMap, modelfile.Textures[mat.SphereTextureIndex]);
                p += 2;
            }
            if (mat.UseVertexColor && renderdata.renderpanel.EnableVertexColor)
                p += 1;
            // Normal maps need pixel shader version 3 or higher and the panel switch on.
            if (mat.UseNormalMap && renderdata.renderpanel.PixelShaderVersion.Major >= 3 && renderdata.renderpanel.EnableNormalMap)
            {
                parentEffect.effect.SetTexture(parentEffect.NormalMap, modelfile.Textures[mat.NormalMapTextureIndex]);
                p += 32;
            }

            parentEffect.effect.BeginPass(p);
            modelfile.Palettes[0].Mesh.DrawSubset(attid);
            parentEffect.effect.EndPass();
            parentEffect.effect.End();
        }

        public override void DefaultGroundShadow(RenderData renderdata, PmxMaterial mat, int attid, int lightindex)
        {
            // Ground shadows always use technique 0 and pass 64, whatever technique the accessory
            // uses for its normal draw.
            renderdata.DefaultAccessoryEffect.effect.Technique = renderdata.DefaultAccessoryEffect.effect.GetTechnique(0);
            renderdata.DefaultAccessoryEffect.effect.Begin();
            renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MaterialDiffuse, mat.Diffuse);
            renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MaterialAmbient, mat.Ambient);
            renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MaterialEmissive, mat.Emissive);
            renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MaterialSpecular, mat.Specular);
            renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.SpecularPower, mat.SpecularPower);

            // In SlimDX order the arguments are alpha, red, green, blue, so alpha carries the
            // shadow depth and the colour is the light's ambient scaled by (1 - depth). Depth 0.6
            // with ambient 0.5 gives alpha 0.6 and 0.2 per channel.
            renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.EdgeColor,
                new Color4(
                renderdata.renderpanel.GroundShadowDeep,
                (1f - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightAmbient[lightindex].Red,
                (1f - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightAmbient[lightindex].Green,
                (1f - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightAmbient[lightindex].Blue));

            renderdata.DefaultAccessoryEffect.effect.BeginPass(64);
            modelfile.Palettes[0].Mesh.DrawSubset(attid);

            renderdata.DefaultAccessoryEffect.effect.EndPass();
            renderdata.DefaultAccessoryEffect.effect.End();
        }

        public override void DefaultDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light, PmxMaterial mat, int attid)
        {
            // The same visibility and shadow checks as RenderDepthBuffer are repeated so direct
            // callers of this method are held to them too.
            if (!propSequence.Propdata.visible)
                return;
            if (!renderdata.renderpanel.SoftSelfShadow && !propSequence.Propdata.shadow)
                return;
            int p = 0;
            effect.effect.Technique = effect.effect.GetTechnique(TechniqueIndex);
            effect.effect.Begin();
            // Geometry is transformed into the light's view for the shadow map.
            effect.effect.SetValue(effect.WorldViewProjMatrix, WorldMatrix * light.WorldViewProjMatrix);
            effect.effect.SetValue(effect.WorldMatrix, WorldMatrix);

            p = 0;
            effect.effect.SetValue(effect.MaterialDiffuse, mat.Diffuse);
            // Pass indices here add 3 for a texture and 6 for soft shadow on a non-A8R8G8B8 float
            // format, giving 0, 3, 6 or 9.
            if (mat.UseTexture)
            {
                p += 3;
                effect.effect.SetTexture(effect.ObjectTexture, modelfile.Textures[mat.TextureIndex]);
            }

            if (renderdata.renderpanel.SoftSelfShadow && renderdata.renderpanel.FloatingTextureFormat != Format.A8R8G8B8)
                p += 6;

            effect.effect.BeginPass(p);
            modelfile.Palettes[0].Mesh.DrawSubset(attid);
            effect.effect.EndPass();
            effect.effect.End();
        }

        public override void InitializeExportFile()
        {
            // Fills the vertex and face arrays that ExportFbx reads; without this call ExportFbx
            // finds them null and returns null.
            modelfile.GetVerticesAndFaces();
        }

        public override Node ExportFbx(Scene scene)
        {
            // Export happens only when the accessory is visible and the vertex and face arrays
            // exist.
            if (propSequence.Propdata.visible && modelfile._vertices != null && modelfile._faces != null)
            {
                try
                {
                    var fbxMesh = new FbxLib.Mesh(scene, EnglishName);
                    fbxMesh.InitControlPoints(modelfile._vertices.Length);
                    Node fbxNode;

                    var normalLayer = fbxMesh.CreateElementNormal();
                    normalLayer.SetMappingMode(MappingMode.ByControlPoint);
                    normalLayer.SetReferenceMode(ReferenceMode.Direct);

                    var uvLayer = fbxMesh.CreateElementUV("MMM_UV");
                    uvLayer.SetMappingMode(MappingMode.ByPolygonVertex);
                    uvLayer.SetReferenceMode(ReferenceMode.IndexToDirect);

                    PmxAnalyzableVertex v;
                    for (int i = 0; i < modelfile._vertices.Length; i++)
                    {
                        v = modelfile._vertices[i];

                        // Each vertex is baked into posed space by the property scale and the root
                        // frame's combined matrix; this path uses the scale directly, while
                        // WorldMatrix multiplies it by 10.
                        Matrix m = Matrix.Scaling(propSequence.Propdata.scale, propSequence.Propdata.scale, propSequence.Propdata.scale) * modelfile.FrameList[0].CombinedMatrix;
                        Vector3 pos = Vector3.TransformCoordinate(v.Position, m);
                        // TransformNormal ignores translation, and normalizing afterwards removes
                        // the scale.
                        Vector3 nor = Vector3.TransformNormal(v.Normal, m);
                        fbxMesh.ControlPoints[i] = new Vector4(pos.X, pos.Y, -pos.Z, 0);
                        normalLayer.GetDirectArray().Add(Vector4.Normalize(new Vector4(nor.X, nor.Y, -nor.Z, 0)));

                        // V is flipped for FBX: a V of 0.25 becomes 0.75.
                        uvLayer.GetDirectArray().Add(new Vector2(v.UV.X, 1.0f - v.UV.Y));
                    }

                    LayerElementMaterial materialLayer = fbxMesh.CreateElementMaterial();
                    materialLayer.SetMappingMode(MappingMode.ByPolygon);
                    materialLayer.SetReferenceMode(ReferenceMode.IndexToDirect);

                    int facecount = 0;
                    // The UV index array is sized to the face index count, one entry per polygon
                    // vertex.
                    uvLayer.GetIndexArray().SetCount(modelfile._faces.Length);
                    // Faces are read three indices at a time, and the material of triangle i / 3
                    // is taken from the material index list.
                    for (int i = 0; i < modelfile._faces.Length; i += 3)
                    {
                        fbxMesh.BeginPolygon(modelfile._matindices[i / 3], -1, -1, true);
                        // Order 0, 2, 1 reverses the winding; with Z mirrored this keeps faces
                        // pointing outward. Each vertex index doubles as its UV index.
                        fbxMesh.AddPolygon(modelfile._faces[i + 0], modelfile._faces[i + 0]);
                        fbxMesh.AddPolygon(modelfile._faces[i + 2], modelfile._faces[i + 2]);
                        fbxMesh.AddPolygon(modelfile._faces[i + 1], modelfile._faces[i + 1]);
                        fbxMesh.EndPolygon();
                        facecount += 3;
                    }
                    fbxNode = new Node(scene, "Mesh Node");

                    fbxNode.SetNodeAttribute(fbxMesh);
                    fbxNode.SetShadingMode(ShadingMode.TextureShading);
                    Node tnode = fbxMesh.GetNode(0);

                    if (tnode.IsValid)
                    {
                        SurfacePhong material;
                        FileTexture texture;
                        // One Phong material per model material, with the diffuse alpha used as
                        // transparency colour and factor.
                        for (int i = 0; i < modelfile.Materials.Length; i++)
                        {
                            material = new SurfacePhong(scene, "MMM_Material" + i);
                            material.Emissive.Value = modelfile.Materials[i].Emissive;
                            material.Ambient.Value = modelfile.Materials[i].Ambient;
                            material.AmbientFactor.Value = 1.0;
                            material.Diffuse.Value = new Color3(modelfile.Materials[i].Diffuse.Red, modelfile.Materials[i].Diffuse.Green, modelfile.Materials[i].Diffuse.Blue);
                            material.DiffuseFactor.Value = 1.0;
                            material.TransparentColor.Value = new Color3(modelfile.Materials[i].Diffuse.Alpha, modelfile.Materials[i].Diffuse.Alpha, modelfile.Materials[i].Diffuse.Alpha);
                            material.TransparencyFactor.Value = modelfile.Materials[i].Diffuse.Alpha;
                            material.ShadingModel = "phong";
                            material.Shininess.Value = modelfile.Materials[i].SpecularPower;
                            material.Specular.Value = modelfile.Materials[i].Specular;
                            material.SpecularFactor.Value = 1.0;

                            tnode.AddMaterial(material);


                            // A diffuse texture is connected only when the index is inside the
                            // file name list and the name is not empty.
                            if (modelfile.Materials[i].TextureIndex >= 0 && modelfile.Materials[i].TextureIndex < modelfile.TextureFileNames.Length && !string.IsNullOrEmpty(modelfile.TextureFileNames[modelfile.Materials[i].TextureIndex]))
                            {
                                texture = new FileTexture(scene, "MMM_Texture" + i);
                                texture.SetFileName(modelfile.TextureFileNames[modelfile.Materials[i].TextureIndex]);
                                texture.SetTextureUse(TextureUse.Standard); //作成したテクスチャを標準のものにする
                                texture.SetMappingType(MappingType.UV); //UV座標を使用
                                texture.SetMaterialUse(MaterialUse.ModelMaterial);  //モデルのマテリアルを使用する
                                texture.SetSwapUV(false);
                                texture.SetTranslation(0, 0);   //テクスチャー平行移動の量を設定します。
                                texture.SetScale(1, 1); //テクスチャの拡大率を設定します
                                texture.SetRotation(0, 0, 0);
                                material.Diffuse.ConnectSrcObject(texture);
                            }
                            tnode = fbxMesh.GetNode(0);
                        }
                    }

                    return fbxNode;
                }
                catch (Exception e)
                {
                    // Any export failure is shown as a warning and yields null for this node.
                    MessageBox.Show(null, e.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                finally
                {
                    // The face arrays are released after export whether it succeeded or failed.
                    modelfile._faces = null;
                    modelfile._matindices = null;
                    modelfile._matindices = null;
                }
            }
            else
            {
                // Also released when export is skipped, so a later export needs
                // InitializeExportFile again.
                modelfile._faces = null;
                modelfile._matindices = null;
                modelfile._matindices = null;
            }
            return null;
        }

        public override void OnLostDevice(bool updateEffectTexture)
        {
            base.OnLostDevice(updateEffectTexture);
            // Textures in the default pool must be released before the device is reset; textures
            // in managed pools survive and are not touched here.
            if (RenderPanel.TexturePool == Pool.Default)
            {
                if (modelfile != null && modelfile.Textures != null)
                {
                    for (int i = 0; i < modelfile.Textures.Length; i++)
                    {
                        if (modelfile.Textures[i] != null && !modelfile.Textures[i].Disposed)
                        {
                            modelfile.Textures[i].Dispose();
                        }
                    }
                }
            }
        }
        public override void OnResetDevice(Device device, bool updateEffectTexture)
        {
            base.OnResetDevice(device, updateEffectTexture);
            // Default-pool textures are reloaded from their file names after reset; a load failure
            // leaves that slot null, which DefaultRender's null check skips.
            if (RenderPanel.TexturePool == Pool.Default)
            {
                if (modelfile != null && modelfile.Textures != null)
                {
                    for (int i = 0; i < modelfile.Textures.Length; i++)
                    {
                        // Slots without a file name are not reloaded.
                        if (!string.IsNullOrEmpty(modelfile.TextureFileNames[i]))
                        {
                            try
                            {
                                modelfile.Textures[i] = ModelFile.LoadTextureFromFile(device, modelfile.FileName, modelfile.ModelFileName, modelfile.TextureFileNames[i]);
                            }
                            catch (Direct3D9Exception)
                            {
                                modelfile.Textures[i] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The property scale is multiplied by 10 before the root frame's combined matrix; a scale
        /// of 1.5 gives 15 on every axis.
        /// </summary>
        public override Matrix WorldMatrix { get { return Matrix.Scaling(10 * propSequence.Propdata.scale, 10 * propSequence.Propdata.scale, 10 * propSequence.Propdata.scale) * modelfile.FrameList[0].CombinedMatrix; } }

        /// <summary>
        /// The root frame's position stands for the whole accessory.
        /// </summary>
        public override Vector3 ObjectPosition { get { return modelfile.FrameList[0].Position; } }

        public override float GetZPosition(Camera camera)
        {
            // Perspective divide of the root position; a W of 0 returns 0 instead of dividing by
            // zero.
            Vector4 p = Vector3.Transform(ObjectPosition, camera.View * camera.Projection);
            if (p.W == 0.0f)
                return 0.0f;
            return p.Z / p.W;
        }

        public override float Scaling
        {
            get { return propSequence.Propdata.scale; }
        }

        public override bool Visible { get { return propSequence.Propdata.visible; } }
        public override BoundingSphere BoundingSphere { get { return modelfile.BoundingSphere; } }

        /// <summary>
        /// The end frame comes from the motion sequence only; property keys are not counted.
        /// </summary>
        public override long LastFrame
        {
            get
            {
                return sequence.LastFrame;
            }
        }

        public override void Dispose(PhysicsContext physics)
        {
            base.Dispose(physics);
            modelfile.Dispose(physics);
            // The property sequence is dropped after disposal, so members that read propSequence
            // must not be called afterwards.
            propSequence = null;
        }
    }
}
