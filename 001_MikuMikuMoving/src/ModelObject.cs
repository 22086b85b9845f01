/*
 * Defines the abstract base for a scene model, wrapping a loaded ModelFile together with its
 * sequencers, per-material effects, bone marker controls and temporary edit data. Edits from
 * SetTemporaryMotion and OverrideMotion go into CurrentSequence and the model file. Meanwhile
 * tempmotions keeps, for each bone, a list of per-stage edit values flagged Dirty.
 * UpdateTemporaryMotion rebuilds a bone's value by blending weighted clips recursively.
 * EnableRigids and InitializeRigids switch physics, and InitializeRigids poses the model from
 * CurrentSequence before building rigid bodies. Subclasses supply keyframe, rendering and physics
 * steps, and Dispose releases thumbnails, effects, controls and bone markers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SlimDX;
using System.Drawing;
using FbxLib;

namespace MikuMikuMoving
{
    #region Model Renderer

    abstract class ModelObject : IRenderableObject, IManagedObject
    {
        #region Declare Events

        /// <summary>
        /// Raised by OnChangeProperty, with this model as the argument.
        /// </summary>
        public event ModelObjectEventHandler ChangeProperty;
        /// <summary>
        /// Raised with the bone index and stage after each temporary motion change made through
        /// either SetTemporaryMotion overload.
        /// </summary>
        public event BoneIndexEventHandler TempMotionChanged;
        public event BoneIndexEventHandler TempMorphChanged;

        public abstract void SetFrameEventHandlers(FrameDataHandler addHandler, FrameDataHandler removeHandler);
        public abstract void AddSelectedToAddFrameData();
        public abstract void AddSelectedToRemoveFrameData();

        public abstract void AddUndoFrameData(UndoFrameData fdata);
        public abstract void RemoveUndoFrameData(UndoFrameData fdata);

        public abstract void InsertColumn(long frame, EditColumnType type);

        public abstract void RemoveColumn(long frame, EditColumnType type);

        public abstract CopiedData GetSelectedKeyFrames(int boneIndex, int stageId, bool force);
        public abstract void MoveKeyFrame(int boneIndex, int stageId, int frameindex, long dx);
        public abstract void MultiplyTimeLine(int boneidx, int sidx, long start, long end, float rate);

        #endregion

        #region Declare Variables

        /// <summary>
        /// Holds -1 until ID is set. The ID setter also copies the value into sequence, which must
        /// exist by then.
        /// </summary>
        protected int modelid;

        /// <summary>
        /// The EnabledPhysics and EnabledSoftBodyPhysics setters mirror these into modelfile when
        /// one is loaded. The values are kept here even when no model file is loaded.
        /// </summary>
        protected bool _enablePhysics = true;
        protected bool _enableSoftBodyPhysics = true;

        /// <summary>
        /// DisplayName uses this only while NameChanged is true. SetName sets and clears it
        /// together with NameChanged.
        /// </summary>
        public string ChangedName;

        /// <summary>
        /// Some members check this for null and fall back to defaults. Name, EnglishName,
        /// BoneCount, Bones and UpdateBoneMatricies read it directly, so they need a loaded model.
        /// </summary>
        internal ModelFile modelfile;
        /// <summary>
        /// ID, InitializeAllMotion, ClearAllMotion and UpdateTemporaryMotion(int) work on this
        /// sequence. Edits and frame registration go to CurrentSequence instead.
        /// </summary>
        public Sequencer sequence;
        /// <summary>
        /// Indexed [bone][stage]. ClearTempMotions resets the entries in place and keeps each
        /// list's length.
        /// </summary>
        public List<MotionData>[] tempmotions;
        /// <summary>
        /// One flag per morph; ClearTempMotions sets every flag back to false.
        /// </summary>
        public bool[] tempmorphs;

        public MikuMikuEffect EntireEffect; //  モデル全体に対するエフェクト
        protected MikuMikuEffect[] effects; //  Material毎のエフェクト
        public EffectObject EntireEffectObject; //  モデル全体に対するエフェクト
        public EffectObject[] MaterialEffects; //  Material毎のエフェクト
        public List<ScreenControl> ScreenControls;
        public Matrix shadowWorldMatrix = Matrix.Identity;
        public ModelObjOperationControls Controls;
        public Sequencer CurrentSequence;

        public int LocusBoneIndex = -1;
        /// <summary>
        /// One control per bone, indexed like the model's bones. SetTemporaryMotion(posedata) marks
        /// matched bones Selected, and InitializeSelectedBones resets the motion of selected bones.
        /// The array starts empty and becomes null after Dispose.
        /// </summary>
        public BoneMarkerControl[] bonemarkercontrols;
        public int lastSelectBoneIndex = 0;
        public Vector3 lastSelectedFramePosition = new Vector3(0);

        #endregion

        #region Declare Properties

        public virtual int ID
        {
            get { return modelid; }
            set
            {
                sequence.ModelID = value;
                this.modelid = value;
            }
        }

        public Guid GUID { get; set; }

        public Image Thumbnail { get; internal set; }

        public Image Thumbnail_Small { get; internal set; }

        public bool HasCenter { get; protected set; }

        public bool EnabledPhysics
        {
            get { return _enablePhysics; }
            set
            {
                _enablePhysics = value;
                if (modelfile != null)
                {
                    modelfile.EnablePhysics = value;
                }
            }
        }

        public bool EnabledSoftBodyPhysics
        {
            get { return _enableSoftBodyPhysics; }
            set
            {
                _enableSoftBodyPhysics = value;
                if (modelfile != null)
                {
                    modelfile.EnableSoftBodyPhysics = value;
                }
            }
        }
        #endregion

        protected ModelObject()
        {
            // Each instance gets a fresh GUID. The empty list and array let loops over them run
            // before a model is loaded.
            this.GUID = Guid.NewGuid();
            this.modelid = -1;
            this.ScreenControls = new List<ScreenControl>();
            this.bonemarkercontrols = new BoneMarkerControl[0];
        }

        #region Declare Properties

        public virtual string Name { get { return modelfile.ModelName; } }

        public virtual string EnglishName
        {
            // Falls back to the Japanese model name when the English name is null or empty.
            get { return !string.IsNullOrEmpty(modelfile.ModelEnglishName) ? modelfile.ModelEnglishName : modelfile.ModelName; }
        }

        public virtual string DisplayName 
        { 
            // A name set through SetName wins. Otherwise the UI language chooses between Name and
            // EnglishName.
            get 
            {
                if (this.NameChanged && !string.IsNullOrEmpty(ChangedName))
                {
                    return ChangedName;
                }

                return (SystemController.Language == Language.ja) ? Name : EnglishName;
            }
        }

        public virtual bool NameChanged { get; protected set; }

        public virtual int BoneCount { get { return modelfile.Bones.Length; } }

        public virtual PmxBone[] Bones { get { return modelfile.Bones; } }

        #endregion

        public void SetName(string name)
        {
            // Null or empty clears the custom name, so DisplayName returns to the file's names
            // instead of showing an empty string.
            if (string.IsNullOrEmpty(name))
            {
                ChangedName = null;
                NameChanged = false;
            }
            else
            {
                ChangedName = name;
                NameChanged = true;
            }
        }

        public virtual void RefreshTextures(SlimDX.Direct3D9.Device device, bool updateToonColors) { }

        public virtual void SetEffect(MikuMikuEffect effect)
        {
            // The model owns its whole-model effect, so the previous one is disposed before it is
            // replaced.
            if (this.EntireEffect != null) this.EntireEffect.Dispose();
            this.EntireEffect = effect;
        }

        public virtual void SetEffect(MikuMikuEffect effect, int materialID)
        {
            // An index past the end, or a missing array, leaves everything unchanged. The effect
            // being replaced is not disposed here.
            if (effects != null && materialID < effects.Length) effects[materialID] = effect;
        }

        public virtual void AddUndoClip(MotionSequence seq) { }
        public virtual void RemoveUndoClip(MotionSequence seq) { }

        public virtual void AddStage(int boneindex, int stageid) { }

        public virtual void UpdateEnableRigid(PhysicsContext physics) { }

        public virtual void UpdateBeforePhysics(PhysicsContext physics, bool update)
        {
            // Runs the full overload with currentFrame -1 and zero physics elapsed time.
            UpdateBeforePhysics(physics, -1, 0f, update);
        }

        public abstract void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime, bool update);
        public abstract void UpdateBeforePhysics_Absolute(PhysicsContext physics, double current, float motionElapsedTime, float physicsElapsedTime);

        public virtual void MotionBeforePhysics(float motionElapsedTime) { }

        public virtual void UpdateProperty(double frame) { }

        public virtual void OverrideMotion(int bidx, MotionData motion)
        {
            // The value is stored in CurrentSequence only when that is a MotionSequence, but it
            // reaches the model file whenever one is loaded.
            if (modelfile != null)
            {
                if (this.CurrentSequence is MotionSequence)
                {
                    (this.CurrentSequence as MotionSequence).motionvalues[bidx] = motion;
                }
                modelfile.OverrideMotion(bidx, motion);
            }
        }

        public virtual void OverrideMorph(int midx, float weight)
        {
            // Sets one weight, then re-applies the whole morph array to the model file.
            if ((modelfile != null) && (this.CurrentSequence is MotionSequence))
            {
                (this.CurrentSequence as MotionSequence).morphvalues[midx] = weight;
                modelfile.Morphing((this.CurrentSequence as MotionSequence).morphvalues);
            }
        }

        public virtual void RecordPhysics(long currentframe, int frameindex, Dictionary<int, int> selectedBonesList)
        { }

        public virtual void Update(float elapsedTime) { }

        public virtual void UpdateRelatedBoneMatricies(Dictionary<int, ModelObject> modellist) { }

        public virtual void UpdateBoneMatricies()
        {
            modelfile.UpdateBoneMatricies();
        }

        public abstract void UpdatePhysics(PhysicsContext physics, float physicsElapsedTime);
        public abstract void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime);

        public virtual void InitializeRigids(bool withSoftBody)
        {
            if (modelfile != null)
            {
                // Poses the model from the current motion and morph values first, so the rigid
                // bodies are created from the posed bones.
                modelfile.MotionBeforePhysics(this.CurrentSequence.motionvalues, this.CurrentSequence.morphvalues, null);
                modelfile.InitializeRigids(withSoftBody);
            }
        }

        public virtual bool EnableRigids(PhysicsContext physics, bool enable)
        {
            if (modelfile != null)
            {
                // A model with no rigid bodies and no soft body skips all of this and returns
                // false.
                if ((modelfile.physicsRigidbodies != null && modelfile.physicsRigidbodies.Length != 0) || modelfile.HasSoftBody)
                {
                    // On every call that gets this far, the soft-body flag follows the context
                    // type, even when the enable state does not change.
                    if (physics is SoftBodyPhysicsContext)
                    {
                        EnabledSoftBodyPhysics = true;
                    }
                    else
                    {
                        EnabledSoftBodyPhysics = false;
                    }

                    // Acts only when the state changes. Example: with physics on, enable = false
                    // clears the rigids and returns true. A second call with false then changes
                    // nothing and returns false.
                    if (EnabledPhysics != enable)
                    {
                        EnabledPhysics = enable;

                        if (!enable)
                        {
                            // Clearing is skipped when the model file's DisabledPhysicsFromSize is
                            // set. The soft-body vertices are reset either way.
                            if (!modelfile.DisabledPhysicsFromSize)
                            {
                                modelfile.ClearRigidAndConstraint(physics);
                            }

                            modelfile.InitSoftBodyVertexPositions();
                            return true;
                        }
                        else
                        {
                            // Enabling rebuilds the physics objects but still returns false. Only
                            // a switch to disabled returns true.
                            modelfile.InitializePhysics(physics);
                        }
                    }
                }
            }

            return false;
        }

        public virtual void SetTemporaryMotion(int index, int stage, MotionData mdata)
        {
            // The new value is flagged Dirty before the sequence receives it.
            mdata.Dirty = true;
            this.CurrentSequence.SetTemporaryMotion(index, stage, mdata);

            // Only the Dirty flag of the existing tempmotions entry changes; mdata itself goes
            // only to the sequence. The entry is copied out, changed and stored back, which is
            // required when the element is a value type.
            MotionData o = tempmotions[index][stage];
            o.Dirty = true;
            tempmotions[index][stage] = o;

            // The bone's value is then rebuilt from the weighted clips plus the sequence's own
            // value for that bone.
            this.CurrentSequence.motionvalues[index] = UpdateTemporaryMotion(this.CurrentSequence as MotionSequence, index);

            OnTempMotionChanged(index, stage);
        }

        /// <summary>
        /// Starts from zero move and identity rotation and adds each clip, weighted by its
        /// CurrentMotionWeight. It then applies every stage of the bone in list order. Example: a
        /// clip that moves (2, 0, 0) at weight 0.5 adds (1, 0, 0), and its rotation is slerped
        /// halfway from identity. This overload reads sequence, not CurrentSequence.
        /// </summary>
        public MotionData UpdateTemporaryMotion(int bidx)
        {
            MotionData mminfo = new MotionData(Vector3.Zero, Quaternion.Identity);

            // 過去のクリップのモーションは影響度を考慮する
            MotionSequence seq = this.sequence as MotionSequence;

            for (int m = 0; m < seq.motionClips.Count; m++)
            {
                MotionData minfo = UpdateTemporaryMotion(seq.motionClips[m], bidx);
                mminfo.Move += minfo.Move * seq.motionClips[m].CurrentMotionWeight;
                // Slerping from identity scales the clip's rotation by its weight, and the product
                // combines it with the rotation gathered so far.
                mminfo.Quaternion *= Quaternion.Slerp(Quaternion.Identity, minfo.Quaternion, seq.motionClips[m].CurrentMotionWeight);
            }

            // Stage moves are summed, while stage rotations are multiplied in list order, so the
            // order of stages matters for rotation.
            for (int s = 0; s < seq.motionlist[bidx].Count; s++)
            {
                mminfo.Move = mminfo.Move + seq.motionlist[bidx][s].Move;
                mminfo.Quaternion = mminfo.Quaternion * seq.motionlist[bidx][s].Quaternion;
            }

            return mminfo;
        }

        /// <summary>
        /// Walks nested clips first, then adds this sequence's own motion value for the bone. The
        /// recursion ends at sequences that have no clips.
        /// </summary>
        protected MotionData UpdateTemporaryMotion(MotionSequence seq, int bidx)
        {
            MotionData mmd = new MotionData(Vector3.Zero, Quaternion.Identity);

            for (int m = 0; m < seq.motionClips.Count; m++)
            {
                MotionData mdata = UpdateTemporaryMotion(seq.motionClips[m], bidx);
                mmd.Move += mdata.Move * seq.motionClips[m].CurrentMotionWeight;
                mmd.Quaternion *= Quaternion.Slerp(Quaternion.Identity, mdata.Quaternion, seq.motionClips[m].CurrentMotionWeight);
            }
            mmd.Move += seq.motionvalues[bidx].Move;
            mmd.Quaternion = mmd.Quaternion * seq.motionvalues[bidx].Quaternion;

            return mmd;
        }

        public virtual void SetTemporaryMotion(Dictionary<string, MotionFrameData> posedata)
        {
            if (modelfile == null || modelfile.Bones == null)
            {
                return;
            }

            for (int index = 0; index < modelfile.Bones.Length; index++)
            {
                // Bones are matched by name, and bones missing from posedata keep their current
                // values. Each matched bone is written to stage 0 only and marked selected.
                if (posedata.ContainsKey(modelfile.Bones[index].Name))
                {
                    // The two booleans become 1 or 0 rates in the new motion value.
                    float spline = posedata[modelfile.Bones[index].Name].bSpline ? 1f : 0f;
                    float physicsRate = posedata[modelfile.Bones[index].Name].physics ? 1f : 0f;
                    MotionData mdata = new MotionData(posedata[modelfile.Bones[index].Name].position, posedata[modelfile.Bones[index].Name].quaternion, spline, physicsRate);
                    mdata.Dirty = true;
                    this.CurrentSequence.SetTemporaryMotion(index, 0, mdata);
                    // tempmotions and bonemarkercontrols need one entry per model bone for these
                    // writes.
                    tempmotions[index][0] = mdata;
                    bonemarkercontrols[index].Selected = true;
                    OnTempMotionChanged(index, 0);
                }
            }
        }

        public virtual void SetTemporaryMorph(int morphindex, float weight)
        {
        }

        public virtual void SetTemporaryMorph(Dictionary<string, MorphFrameData> morphdata)
        {
        }

        public virtual MotionData GetCurrentMotion(int index, int stage)
        {
            return this.CurrentSequence.GetCurrentMotion(index, stage);
        }

        public virtual void UpdateMotionWithKeyFrameMove()
        {
            CurrentSequence.UpdateMotionWithKeyFrameMove();
        }

        public virtual void UpdateMotion()
        {
            this.CurrentSequence.UpdateMotion();
        }

        public abstract void UpdateMotion(MotionData[] motionlist, float[] morphvalues);

        public virtual void ClearTempMotions()
        {
            if (tempmotions != null)
            {
                for (int b = 0; b < tempmotions.Length; b++)
                {
                    // Each stage is reset to zero move, identity rotation and a third argument of
                    // 0, while list lengths stay the same.
                    for (int i = 0; i < tempmotions[b].Count; i++)
                        tempmotions[b][i] = new MotionData(Vector3.Zero, Quaternion.Identity, 0f);
                }
            }

            if (tempmorphs != null)
            {
                for (int i = 0; i < tempmorphs.Length; i++)
                {
                    tempmorphs[i] = false;
                }
            }
        }

        public virtual void InitializeMotion(int boneindex, int stage)
        {
            // 選択されたボーンの現在のモーションをクリアする
            MotionData mdata = new MotionData(Vector3.Zero, Quaternion.Identity, 0f);
            // Flagged Dirty, like the values that SetTemporaryMotion stores.
            mdata.Dirty = true;
            tempmotions[boneindex][stage] = mdata;
            this.CurrentSequence.InitializeMotion(boneindex, stage);
        }

        public virtual void InitializeAllMotion()
        {
            // Clears the temporary edits first, then resets the main sequence rather than
            // CurrentSequence.
            ClearTempMotions();
            sequence.InitializeAllMotion();
        }

        public virtual void ClearAllMotion()
        {
            sequence.ClearAllData();
        }

        public virtual void RegistFrame(int boneindex, int stage, long frame, FrameData mdata, PropertyData pdata)
        {
            // Only the motion data reaches CurrentSequence; pdata is not passed on.
            this.CurrentSequence.RegistFrame(boneindex, stage, frame, mdata);
        }

        public virtual PropertyData RegistPropertyFrame(long position) { return null; }

        public abstract void ClearFrames();
        public abstract void ClearFrames(int boneIndex, int stageId);

        public abstract void ClearAllData();

        public abstract void RemoveSelectedKeyFrame(int boneIndex, int stageId);
        public abstract void RemoveKeyFrame(int boneIndex, int stageId, long frame);
        public abstract VmdData ImportVmdFile(VmdData vmddata, long startframe, float rate);


        public virtual void UpdateControl(float elapsedTime, Camera camera, Size windowsize) { }

        public virtual void ClearControlSelections() { }

        public abstract Dictionary<int, Dictionary<FrameItemType, Dictionary<string , Dictionary<int, List<FrameData> >>>> SelectFromVmdFile(VmdData vmddata);

        public abstract void SelectAllBones(bool select);

        /// <summary>
        /// Resets the selected bones' values in CurrentSequence to zero move and identity rotation
        /// and leaves the other bones untouched.
        /// </summary>
        public virtual void InitializeSelectedBones()
        {
            for (int b = 0; b < bonemarkercontrols.Length; b++)
            {
                if (bonemarkercontrols[b].Selected)
                {
                    this.CurrentSequence.motionvalues[b] = new MotionData(Vector3.Zero, Quaternion.Identity, 0f);
                }
            }
        }

        public abstract void SetTemporaryProperty(PropertyData propdata);
        public abstract PropertyData GetCurrentProperty();

        public abstract void RegistCurrentFrame(long _position, Camera camera, LightInfo light);

        public abstract FrameData RegistFrame(int index, int stage, long position, Camera camera, LightInfo light);

        public abstract void Seek(double frame);

        public abstract MMESurface Render(RenderData renderdata, MMESurface currentSurface);

        public virtual void DefaultRender(RenderData renderdata, PmxMaterial mat, int attid) { }
        public virtual void DefaultEdgeRender(RenderData renderdata, PmxMaterial mat, int attid) { }
        public virtual void DefaultGroundShadow(RenderData renderdata, PmxMaterial mat, int attid, int lightindex) { }

        public abstract void RenderDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light, MMESurface currentSurface);
        public virtual void DefaultDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light, PmxMaterial mat, int attid) { }

        public abstract void RenderOffscreen(ModelObject parentEffect, int effectID, MikuMikuEffect effect, RenderData renderdata, MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList);

        public virtual void InitializeExportFile()
        {
        }

        public virtual FbxLib.Node ExportFbx(Scene scene)
        {
            return null;
        }

        #region Declare Matrix Proiperties

        public abstract Matrix WorldMatrix { get; }

        public abstract Vector3 ObjectPosition { get; }

        public virtual Vector3 Position
        {
            // Without a model file, Position reads as zero and writes are ignored. Rotation
            // behaves the same way, using identity.
            get { return modelfile != null ? modelfile.position : Vector3.Zero; }
            set { if (modelfile != null) modelfile.position = value; }
        }

        public virtual Quaternion Rotation
        {
            get { return modelfile != null ? modelfile.rotation : Quaternion.Identity; }
            set { if (modelfile != null) modelfile.rotation = value; }
        }

        public virtual Matrix ParentMatrix
        {
            get
            {
                // With SlimDX row vectors the rotation is applied first, about the model origin,
                // and the translation second.
                return (Matrix.RotationQuaternion(this.Rotation) * Matrix.Translation(this.Position));
            }
        }

        public Matrix ShadowWorldMatrix
        {
            get { return this.shadowWorldMatrix; }
            set { this.shadowWorldMatrix = value; }
        }

        #endregion

        public abstract float GetZPosition(Camera camera);

        public abstract float Scaling { get; }

        public abstract bool Visible { get; }

        public virtual void OnLostDevice(bool updateEffectTexture)
        {
            // Only per-material effects are notified, and null or already disposed ones are
            // skipped. EntireEffect is not touched here.
            if (effects != null)
            {
                foreach (MikuMikuEffect effect in effects)
                {
                    if (effect != null && !effect.Disposed)
                    {
                        effect.OnLostDevice(updateEffectTexture);
                    }
                }
            }
        }

        public virtual void OnResetDevice(SlimDX.Direct3D9.Device device, bool updateEffectTexture)
        {
            // Uses the same skipping rules as OnLostDevice, passing the reset on to each live
            // per-material effect.
            if (effects != null)
            {
                foreach (MikuMikuEffect effect in effects)
                {
                    if (effect != null && !effect.Disposed)
                    {
                        effect.OnResetDevice(updateEffectTexture);
                    }
                }
            }
        }

        #region Executing Events

        public virtual void OnChangeProperty()
        {
            if (ChangeProperty != null)
            {
                ChangeProperty(this);
            }
        }

        public virtual void OnTempMotionChanged(int index, int stage)
        {
            if (TempMotionChanged != null) TempMotionChanged(index, stage);
        }

        public virtual void OnTempMorphChanged(int index, int stage)
        {
            if (TempMorphChanged != null) TempMorphChanged(index, stage);
        }

        #endregion

        #region IDisposable メンバ

        public abstract long LastFrame { get; }
        public virtual void Dispose(PhysicsContext physics)
        {
            // Each thumbnail is set to null after it is disposed, so a later call does not dispose
            // it again.
            if (this.Thumbnail != null) this.Thumbnail.Dispose();
            this.Thumbnail = null;
            if (this.Thumbnail_Small != null) this.Thumbnail_Small.Dispose();
            this.Thumbnail_Small = null;

            if (effects != null)
            {
                foreach (MikuMikuEffect effect in effects)
                {
                    if (effect != null) effect.Dispose();
                }
                this.effects = null;
                // Screen controls are disposed and cleared inside this branch, so only when the
                // effects array exists.
                foreach (var screensprite in this.ScreenControls)
                {
                    screensprite.Dispose();
                }
                this.ScreenControls = null;
            }

            // Bone markers are disposed and the array is set to null. EntireEffect is not disposed
            // by this method.
            if (bonemarkercontrols != null)
            {
                for (int i = 0; i < bonemarkercontrols.Length; i++)
                {
                    bonemarkercontrols[i].Dispose();
                }
                this.bonemarkercontrols = null;
            }
            tempmotions = null;
        }

        #endregion

        public abstract BoundingSphere BoundingSphere { get; }
    }

    #endregion
}
