/*
 * Stores and evaluates keyframe animation for one model: for each bone, a list of layers
 * ("stages"), each holding keys sorted by frame, plus one key list per morph. It also holds a tree
 * of child clips of the same class, which are offset in time, scaled, looped, time-warped,
 * weighted and cross-faded through blend links. Editing methods insert, replace or shift keys, and
 * most of them wrap each change to a stored key in OnRemoveFrameData/OnAddFrameData calls;
 * structural changes raise clip, blend and property events instead. Evaluation enters through Seek
 * or UpdateMotion, maps the frame into clip time, evaluates every child clip first, then adds this
 * sequence's own weighted result to theirs in motionvalues and morphvalues. SetModelData or
 * SetAccessoryData has to run before the editing and evaluation methods, because it allocates the
 * per-bone and per-morph arrays they index.
 */
namespace MikuMikuMoving{
  using System.Collections.Generic;
  using System.Linq;
  
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  
  using SlimDX;

/// <summary>
/// An instance acts as a top-level sequence or, once it sits in another instance's motionClips, as
/// a child clip. ParentSequence, IsMotionClip and the event subscriptions made in GetMotionClip tie
/// a child to its parent.
/// </summary>
internal class MotionSequence : MikuMikuMoving.Sequencer, MikuMikuMoving.UndoEntity {
      /// <summary>
      /// Supplies bone and morph names, BoneFlags and the name-to-index dictionaries used by paste.
      /// SetAccessoryData sets it to null.
      /// </summary>
      private MikuMikuMoving.ModelFile modelfile;
      /// <summary>
      /// Indexed as [bone][stage], with each inner list sorted by ascending frame number and
      /// holding at most one key per frame. Lookups index the result of GetFrameNumber with no
      /// bounds check, so they rely on every stage keeping a key at frame 0. SetModelData,
      /// ClearFrames, AddStage and RemoveColumn at frame 0 all keep that key.
      /// </summary>
      public System.Collections.Generic.List<System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>>[] motiondata;
      /// <summary>
      /// One sorted key list per morph. It stays null when the model has no morph array, which is
      /// why the column edits test it before use.
      /// </summary>
      public System.Collections.Generic.List<MikuMikuMoving.MorphFrameData>[] morphdata;
      /// <summary>
      /// Holds the last evaluated value of each bone stage, at the same [bone][stage] positions as
      /// motiondata. Motion(int,double), MotionWithTemp and SetTemporaryMotion write it;
      /// RegistCurrentFrame reads it back to build a key.
      /// </summary>
      public System.Collections.Generic.List<MikuMikuMoving.MotionData>[] motionlist;
      public int TrackIndex;
      /// <summary>
      /// Offset of this clip in its parent's clip time. The parent evaluates the child at its own
      /// clip frame minus this value.
      /// </summary>
      public float StartClipFrame;
      /// <summary>
      /// In Motion, a muted child produces neutral bones and zero morphs, and top-level evaluation
      /// ignores the flag. MotionWithTemp(int,...) checks it at any level.
      /// </summary>
      public bool Mute;
      public bool IsMotionClip;
      public static bool EnableSpline;
      public event MikuMikuMoving.MotionClipEventHandler AddClipData;
      public event MikuMikuMoving.MotionClipEventHandler RemoveClipData;
      public event MikuMikuMoving.MotionBlendEventHandler AddMotionBlend;
      public event MikuMikuMoving.MotionBlendEventHandler RemoveMotionBlend;
      public event MikuMikuMoving.MotionClipPropetyEventHandler AddProperties = null;
      public event MikuMikuMoving.MotionClipPropetyEventHandler RemoveProperties = null;
      /// <summary>
      /// Child clips. They are evaluated before this sequence, and their results are added onto it.
      /// </summary>
      public System.Collections.Generic.List<MikuMikuMoving.MotionSequence> motionClips = new System.Collections.Generic.List<MikuMikuMoving.MotionSequence>(0);
      /// <summary>
      /// Cross-fade links between pairs of clips. Motion walks them to set each linked clip's
      /// CurrentMotionWeight.
      /// </summary>
      public System.Collections.Generic.List<MikuMikuMoving.MotionBlendLink> motionBlendList = new System.Collections.Generic.List<MikuMikuMoving.MotionBlendLink>(0);
      /// <summary>
      /// A negative length marks the clip as unbounded: no looping, no time warp and no end
      /// cut-off. The default of -1 keeps the top clip unbounded.
      /// </summary>
      private float _clipframelength = -1.0F;
      private int _repeat = 1;
      /// <summary>
      /// Clip time is parent time divided by this value. With Scale 2, parent frame 20 maps to clip
      /// frame 10, so the clip plays at half speed; LastFrame multiplies the clip length by it.
      /// </summary>
      public float Scale = 1.0F;
      public MikuMikuMoving.SplineType TimeWarpSplineType = MikuMikuMoving.SplineType.Bezier;
      /// <summary>
      /// GetClipTime reads indices 0 to 3 directly, so the list must hold at least four points.
      /// </summary>
      public System.Collections.Generic.List<System.Drawing.PointF> TimeWarpPointList = new System.Collections.Generic.List<System.Drawing.PointF>();
      public float MotionWeight = 1.0F;
      /// <summary>
      /// Cached ClipFrameLength * Repeat, or Single.MaxValue when the clip is unbounded or Repeat
      /// is not positive. Only the blend contact-point computation in Motion reads it.
      /// </summary>
      private float EntireFrameLength = System.Single.MaxValue;
      
      public float ClipFrameLength {
          get {
              return this._clipframelength;
          }
          set {
              this._clipframelength = value;
              // Both setters apply the same rule. With length 30 and Repeat 3 the total is 90;
              // with Repeat 0, or a negative length, it becomes Single.MaxValue, so Math.Min in
              // the blend code picks the other clip's end.
              if (this._clipframelength < 0.0F || this.Repeat <= 0) {
                  this.EntireFrameLength = System.Single.MaxValue;
              }
              else {
                  this.EntireFrameLength = (this._clipframelength * this.Repeat);
              }
          }
      }
      
      public int Repeat {
          get {
              return this._repeat;
          }
          set {
              this._repeat = value;
              if (this._clipframelength < 0.0F || this.Repeat <= 0) {
                  this.EntireFrameLength = System.Single.MaxValue;
              }
              else {
                  this.EntireFrameLength = (this._clipframelength * this.Repeat);
              }
          }
      }
      
      /// <summary>
      /// Effective weight for the current evaluation. The top clip sets it to MotionWeight. A
      /// parent resets each child to 1 or overrides it through a blend link before the child's
      /// Motion multiplies it by the child's own MotionWeight, so the value ends up as the product
      /// of the weights along the clip chain.
      /// </summary>
      public float CurrentMotionWeight {
          get;
          protected set;
      }
      
      public int MorphCount {
          get;
          protected set;
      }
      
      /// <summary>
      /// Top-level sequence: the length stays at the -1 default, so it is unbounded and GetClipTime
      /// never loops or warps it.
      /// </summary>
      public MotionSequence() {
          this.ClipName = "TopClip";
          this.InitializeTimeWarp();
      }
      
      /// <summary>
      /// The length goes through the property setter so that EntireFrameLength is derived at once.
      /// </summary>
      public MotionSequence(float start, float length) {
          this.ClipName = "Clip";
          this.StartClipFrame = start;
          this.ClipFrameLength = length;
          this.InitializeTimeWarp();
      }
      
      /// <summary>
      /// Appends to the list without clearing it, so only the constructors call it. The four points
      /// all lie on the line y = x, running from (0,0) to (1,1).
      /// </summary>
      protected void InitializeTimeWarp() {
          this.TimeWarpSplineType = MikuMikuMoving.SplineType.Bezier;
          this.TimeWarpPointList.Add(new System.Drawing.PointF(0, 0));
          this.TimeWarpPointList.Add(new System.Drawing.PointF(0.2F, 0.2F));
          this.TimeWarpPointList.Add(new System.Drawing.PointF(0.8F, 0.8F));
          this.TimeWarpPointList.Add(new System.Drawing.PointF(1, 1));
      }
      
      /// <summary>
      /// A neutral key: zero move, identity rotation, spline flag false and physics flag true. This
      /// is the same key that seeds or resets each stage elsewhere.
      /// </summary>
      public override MikuMikuMoving.FrameData GetDefaultFrame(string name, int stageid, long frame) {
          return new MikuMikuMoving.MotionFrameData(name, stageid, frame, SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, false, true);
      }
      
      public override void RenameStage(int boneindex, int stageid, string name) {
          // Out-of-range bone or stage indices are ignored rather than raising an exception.
          if ((boneindex < this.stageNames.Length && stageid < this.stageNames[boneindex].Count)) {
              this.stageNames[boneindex][stageid] = name;
          }
      }
      
      /// <summary>
      /// Shifts every bone and/or morph key at or after the given frame one frame later. Keys 0, 10
      /// and 20 with an insert at 10 become 0, 11 and 21; an insert at 15 gives 0, 10 and 21.
      /// </summary>
      public override void InsertColumn(long frame, MikuMikuMoving.EditColumnType type) {
          int findex;
          if (((type & MikuMikuMoving.EditColumnType.Bone) 
                      > 0)) {
              for (int idx = 0; (idx < this.motiondata.Length); idx = (idx + 1)) {
                  for (int sid = 0; (sid < this.motiondata[idx].Count); sid = (sid + 1)) {
                      findex = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[idx][sid], frame);
                      // When frame is 0, the search lands on the key at 0, and the index is
                      // advanced so that key never moves. This keeps every stage starting at frame
                      // 0. For any other frame, a key exactly at that frame is shifted along with
                      // the later ones.
                      if (((frame != 0) 
                                  && (this.motiondata[idx][sid][findex].frameNumber >= frame))) {
                      }
                      else {
                          findex++;
                      }
                      // Each entry is replaced by its Clone() result and only that result is
                      // renumbered, so the object passed to OnRemoveFrameData keeps its old frame
                      // number for the handlers.
                      for (  ; (findex < this.motiondata[idx][sid].Count); findex = (findex + 1)) {
                          this.OnRemoveFrameData(this.motiondata[idx][sid][findex], idx, sid);
                          this.motiondata[idx][sid][findex] = this.motiondata[idx][sid][findex].Clone();
                          this.motiondata[idx][sid][findex].frameNumber = (this.motiondata[idx][sid][findex].frameNumber + 1);
                          this.OnAddFrameData(this.motiondata[idx][sid][findex], idx, sid);
                      }
                  }
              }
          }
          // Morph keys report stage 0 in their events, because morphs have a single key list each.
          if (((this.morphdata != null) 
                      && ((type & MikuMikuMoving.EditColumnType.Morph) 
                      > 0))) {
              for (int idx = 0; (idx < this.morphdata.Length); idx = (idx + 1)) {
                  findex = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[idx], frame);
                  if (((frame != 0) 
                              && (this.morphdata[idx][findex].frameNumber >= frame))) {
                  }
                  else {
                      findex++;
                  }
                  for (  ; (findex < this.morphdata[idx].Count); findex = (findex + 1)) {
                      this.OnRemoveFrameData(this.morphdata[idx][findex], idx, 0);
                      this.morphdata[idx][findex] = this.morphdata[idx][findex].Clone();
                      this.morphdata[idx][findex].frameNumber = (this.morphdata[idx][findex].frameNumber + 1);
                      this.OnAddFrameData(this.morphdata[idx][findex], idx, 0);
                  }
              }
          }
      }
      
      /// <summary>
      /// Deletes the keys exactly at the frame and pulls later keys one frame earlier. At frame 0,
      /// the first key cannot be deleted, so it is reset to the default instead. Keys 0, 10 and 20
      /// with a removal at 10 become 0 and 19.
      /// </summary>
      public override void RemoveColumn(long frame, MikuMikuMoving.EditColumnType type) {
          int findex;
          if (((type & MikuMikuMoving.EditColumnType.Bone) 
                      > 0)) {
              for (int idx = 0; (idx < this.motiondata.Length); idx = (idx + 1)) {
                  for (int sid = 0; (sid < this.motiondata[idx].Count); sid = (sid + 1)) {
                      findex = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[idx][sid], frame);
                      // The index from GetFrameNumber points at the last key not after the frame;
                      // it is deleted only on an exact match, and otherwise the shift starts from
                      // the next key.
                      if ((this.motiondata[idx][sid][findex].frameNumber == frame)) {
                          this.OnRemoveFrameData(this.motiondata[idx][sid][findex], idx, sid);
                          if ((frame > 0)) {
                              this.motiondata[idx][sid].RemoveAt(findex);
                          }
                          else if ((frame == 0)) {
                              this.motiondata[idx][sid][findex] = ((MikuMikuMoving.MotionFrameData)(this.GetDefaultFrame(this.motiondata[idx][sid][findex].boneName, this.motiondata[idx][sid][findex].StageID, 0)));
                              this.OnAddFrameData(this.motiondata[idx][sid][findex], idx, sid);
                              // Step past the reset key at 0 so the shift loop starts with the
                              // next key.
                              findex = (findex + 1);
                          }
                      }
                      else {
                          findex = (findex + 1);
                      }
                      // The loop has no increment of its own. One branch removes index 0, which
                      // moves the remaining keys down, so the same findex then refers to the next
                      // key.
                      for (  ; (findex < this.motiondata[idx][sid].Count);  ) {
                          this.OnRemoveFrameData(this.motiondata[idx][sid][findex], idx, sid);
                          // This branch runs when the key at frame 1 would fall onto frame 0. Keys
                          // 0, 1 and 5 with a removal at 0 become: reset key at 0, then the old
                          // frame-1 key takes index 0 at frame 0, and 5 becomes 4. The result is
                          // two keys, at 0 and 4.
                          if (((frame == 0) 
                                      && ((findex == 1) 
                                      && (this.motiondata[idx][sid][findex].frameNumber == 1)))) {
                              this.motiondata[idx][sid].RemoveAt(0);
                              this.motiondata[idx][sid][0] = this.motiondata[idx][sid][0].Clone();
                              this.motiondata[idx][sid][0].frameNumber = 0;
                              this.OnAddFrameData(this.motiondata[idx][sid][0], idx, sid);
                          }
                          else {
                              this.motiondata[idx][sid][findex] = this.motiondata[idx][sid][findex].Clone();
                              this.motiondata[idx][sid][findex].frameNumber = (this.motiondata[idx][sid][findex].frameNumber - 1);
                              this.OnAddFrameData(this.motiondata[idx][sid][findex], idx, sid);
                              findex = (findex + 1);
                          }
                      }
                  }
              }
          }
          if (((this.morphdata != null) 
                      && ((type & MikuMikuMoving.EditColumnType.Morph) 
                      > 0))) {
              for (int idx = 0; (idx < this.morphdata.Length); idx = (idx + 1)) {
                  findex = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[idx], frame);
                  if ((this.morphdata[idx][findex].frameNumber == frame)) {
                      this.OnRemoveFrameData(this.morphdata[idx][findex], idx, 0);
                      if ((frame > 0)) {
                          this.morphdata[idx].RemoveAt(findex);
                      }
                      else if ((frame == 0)) {
                          // The frame-0 morph key is reset to weight 0 under the same morph name.
                          this.morphdata[idx][findex] = new MikuMikuMoving.MorphFrameData(this.morphdata[idx][findex].boneName, 0, 0);
                          this.OnAddFrameData(this.morphdata[idx][findex], idx, 0);
                          findex = (findex + 1);
                      }
                  }
                  else {
                      findex = (findex + 1);
                  }
                  // Same shifting as for bones: removing index 0 lets findex stay put for the next
                  // key.
                  for (  ; (findex < this.morphdata[idx].Count);  ) {
                      this.OnRemoveFrameData(this.morphdata[idx][findex], idx, 0);
                      if (((frame == 0) 
                                  && ((findex == 1) 
                                  && (this.morphdata[idx][findex].frameNumber == 1)))) {
                          this.morphdata[idx].RemoveAt(0);
                          this.morphdata[idx][0] = this.morphdata[idx][0].Clone();
                          this.morphdata[idx][0].frameNumber = 0;
                          this.OnAddFrameData(this.morphdata[idx][0], idx, 0);
                      }
                      else {
                          this.morphdata[idx][findex] = this.morphdata[idx][findex].Clone();
                          this.morphdata[idx][findex].frameNumber = (this.morphdata[idx][findex].frameNumber - 1);
                          this.OnAddFrameData(this.morphdata[idx][findex], idx, 0);
                          findex = (findex + 1);
                      }
                  }
              }
          }
      }
      
      /// <summary>
      /// Resets every bone stage to one default key at frame 0. Neither overload raises frame
      /// events.
      /// </summary>
      public override void ClearFrames() {
          for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
              for (int sidx = 0; (sidx < this.StageCount[bidx]); sidx = (sidx + 1)) {
                  this.ClearFrames(bidx, sidx);
              }
          }
      }
      
      public override void ClearFrames(int boneindex, int stageid) {
          // The default key gets this stage's id, so stages above 0 still report the correct
          // layer.
          this.motiondata[boneindex][stageid].Clear();
          this.motiondata[boneindex][stageid].Add(new MikuMikuMoving.MotionFrameData(this.modelfile.Bones[boneindex].Name, stageid, 0, SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, false, true));
      }
      
      /// <summary>
      /// Resets every morph to a single zero-weight key at frame 0, without frame events.
      /// </summary>
      public void ClearMorphFrames() {
          for (int midx = 0; (midx < this.MorphCount); midx = (midx + 1)) {
              this.morphdata[midx].Clear();
              this.morphdata[midx].Add(new MikuMikuMoving.MorphFrameData(this.modelfile.Morphs[midx].Name, 0, 0F));
          }
      }
      
      /// <summary>
      /// After base.ClearAllData, each bone is cut back to one unnamed stage holding a single
      /// default key, its cached stage value and morph values are zeroed, and each morph keeps one
      /// zero key.
      /// </summary>
      public override void ClearAllData() {
          base.ClearAllData();
          for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
              this.motionlist[bidx].Clear();
              this.motionlist[bidx].Add(new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, 0F));
              this.stageNames[bidx].Clear();
              this.stageNames[bidx].Add(null);
              this.StageCount[bidx] = 1;
              // Stages are removed from the end down to index 1. This keeps the remaining indices
              // valid and leaves stage 0's list object in place, so it can be refilled.
              for (int sidx = (this.motiondata[bidx].Count - 1); (1 <= sidx); sidx = (sidx - 1)) {
                  this.motiondata[bidx].RemoveAt(sidx);
              }
              this.motiondata[bidx][0].Clear();
              this.motiondata[bidx][0].Add(new MikuMikuMoving.MotionFrameData(this.modelfile.Bones[bidx].Name, 0, 0, SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, false, true));
          }
          for (int midx = 0; (midx < this.MorphCount); midx = (midx + 1)) {
              this.morphvalues[midx] = 0F;
              this.morphdata[midx].Clear();
              this.morphdata[midx].Add(new MikuMikuMoving.MorphFrameData(this.modelfile.Morphs[midx].Name, 0, 0F));
          }
      }
      
      /// <summary>
      /// Appends a new stage at the end. It is named after the previous count as three digits: with
      /// one stage present, the new stage is named "001" and receives id 1. The stage is seeded
      /// with a default key at frame 0.
      /// </summary>
      public override void AddStage(int boneindex) {
          this.motionlist[boneindex].Add(new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, 0F));
          this.motiondata[boneindex].Add(new System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>());
          this.stageNames[boneindex].Add(StageCount[boneindex].ToString("000"));
          this.StageCount[boneindex] = (this.StageCount[boneindex] + 1);
          this.boneSelected[boneindex].Add(false);
          // StageCount has already been incremented, so subtracting one gives the index of the
          // stage just added.
          int stageid = (StageCount[boneindex] - 1);
          this.motiondata[boneindex][stageid].Add(new MikuMikuMoving.MotionFrameData(this.modelfile.Bones[boneindex].Name, stageid, 0, SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, false, true));
      }
      
      /// <summary>
      /// Removes the stage's cached value, keys and name, then renumbers StageID on every remaining
      /// key so it matches its list position. Removing stage 1 of 3 turns stage 2's keys into
      /// StageID 1.
      /// </summary>
      public override void RemoveStage(int boneindex, int stageid) {
          motionlist[boneindex].RemoveAt(stageid);
          motiondata[boneindex].RemoveAt(stageid);
          this.stageNames[boneindex].RemoveAt(stageid);
          this.StageCount[boneindex] = (this.StageCount[boneindex] - 1);
          for (int sidx = 0; (sidx < this.StageCount[boneindex]); sidx = (sidx + 1)) {
              for (int fidx = 0; (fidx < this.motiondata[boneindex][sidx].Count); fidx = (fidx + 1)) {
                  this.motiondata[boneindex][sidx][fidx].StageID = sidx;
              }
          }
      }
      
      /// <summary>
      /// Builds a child clip for the same model without adding it to motionClips; AddMotionClip
      /// does that. SetModelData gives the clip its own fresh key arrays.
      /// </summary>
      public MotionSequence GetMotionClip(string name, long currentframe, float length) {
          MotionSequence newclip = new MotionSequence(currentframe, length);
          newclip.SetModelData(this.modelfile);
          newclip.ModelID = this.ModelID;
          newclip.ParentSequence = this;
          newclip.ClipName = name;
          newclip.IsMotionClip = true;
          // The child's key events are routed through this sequence's handlers, so listeners
          // attached to the top sequence also see edits made inside child clips.
          newclip.AddFrameData += new FrameDataHandler(OnAddFrameData);
          newclip.RemoveFrameData += new FrameDataHandler(OnRemoveFrameData);
          newclip.AddMotionBlend += new MotionBlendEventHandler(OnAddMotionBlend);
          newclip.RemoveMotionBlend += new MotionBlendEventHandler(OnRemoveMotionBlend);
          // Delegates are immutable, so the child receives the property handlers subscribed at
          // this moment. Handlers added to this sequence later are not passed on.
          newclip.AddProperties += AddProperties;
          newclip.RemoveProperties += RemoveProperties;
          return newclip;
      }
      /// <summary>
      /// Same as the other overload, but takes placement, scale, repeat, weight and time warp from
      /// a property snapshot.
      /// </summary>
      public MotionSequence GetMotionClip(string name, MotionSequenceProperties prop) {
          MotionSequence newclip = new MotionSequence(prop.StartClipFrame, prop.ClipFrameLength);
          newclip.SetModelData(modelfile);
          newclip.Scale = prop.Scale;
          newclip.Repeat = prop.Repeat;
          newclip.TrackIndex = prop.TrackIndex;
          newclip.MotionWeight = prop.MotionWeight;
          newclip.TimeWarpSplineType = prop.TimeWarpSplineType;
          // The list is assigned, not copied, so the clip and the snapshot share one point list.
          // The four default points added by the constructor are dropped.
          newclip.TimeWarpPointList = prop.TimeWarpPointList;
          newclip.ModelID = this.ModelID;
          newclip.ParentSequence = this;
          newclip.ClipName = name;
          newclip.IsMotionClip = true;
          newclip.Mute = false;
          newclip.AddFrameData += new FrameDataHandler(OnAddFrameData);
          newclip.RemoveFrameData += new FrameDataHandler(OnRemoveFrameData);
          newclip.AddMotionBlend += new MotionBlendEventHandler(OnAddMotionBlend);
          newclip.RemoveMotionBlend += new MotionBlendEventHandler(OnRemoveMotionBlend);
          newclip.AddProperties += AddProperties;
          newclip.RemoveProperties += RemoveProperties;
          return newclip;
      }
      /// <summary>
      /// Creates the clip, appends it, then raises AddClipData with the clip already in the list.
      /// </summary>
      public MotionSequence AddMotionClip(string name, long currentframe, float length) {
          MotionSequence newclip = GetMotionClip(name, currentframe, length);
          motionClips.Add(newclip);
          OnAddClipData(newclip);
          return newclip;
      }
      /// <summary>
      /// The mute argument overrides the false set by GetMotionClip before the clip is added.
      /// </summary>
      public MotionSequence AddMotionClip(string name, MotionSequenceProperties prop, bool mute) {
          MotionSequence newclip = GetMotionClip(name, prop);
          newclip.Mute = mute;
          motionClips.Add(newclip);
          OnAddClipData(newclip);
          return newclip;
      }
      /// <summary>
      /// Raises AddClipData after the clip is attached.
      /// </summary>
      public void AddMotionClip(MotionSequence seq) {
          this.AddMotionClipWithoutEvent(seq);
          this.OnAddClipData(seq);
      }
      /// <summary>
      /// Attaches an existing clip without raising events or subscribing its key events, adopting
      /// this sequence's ModelID and parent.
      /// </summary>
      public void AddMotionClipWithoutEvent(MotionSequence seq) {
          seq.ModelID = this.ModelID;
          seq.ParentSequence = this;
          seq.IsMotionClip = true;
          motionClips.Add(seq);
      }
      /// <summary>
      /// Raises RemoveClipData after the clip is detached.
      /// </summary>
      public void RemoveMotionClip(MotionSequence seq) {
          this.RemoveMotionClipWithoutEvent(seq);
          this.OnRemoveClipData(seq);
      }
      /// <summary>
      /// List.Remove drops only the first matching entry and does nothing when the clip is absent.
      /// </summary>
      public void RemoveMotionClipWithoutEvent(MotionSequence seq) {
          motionClips.Remove(seq);
      }
      
      /// <summary>
      /// The *WithoutEvent variants change motionBlendList silently; the plain ones raise the blend
      /// event after the change.
      /// </summary>
      public void AddMotionBlendLink(MotionBlendLink link) {
          this.AddMotionBlendLinkWithoutEvent(link);
          this.OnAddMotionBlend(link);
      }
      public void AddMotionBlendLinkWithoutEvent(MotionBlendLink link) {
          // The link adopts this sequence's ModelID.
          link.ModelID = ModelID;
          motionBlendList.Add(link);
      }
      public void RemoveMotionBlendLink(MotionBlendLink link) {
          this.RemoveMotionBlendLinkWithoutEvent(link);
          this.OnRemoveMotionBlend(link);
      }
      public void RemoveMotionBlendLinkWithoutEvent(MotionBlendLink link) {
          motionBlendList.Remove(link);
      }
      
      /// <summary>
      /// Allocates all per-bone arrays from FrameList.Length and seeds each bone with one unnamed
      /// stage holding a default key. Bone names come from Bones, which must have at least as many
      /// entries as FrameList. Existing keys are discarded.
      /// </summary>
      public void SetModelData(MikuMikuMoving.ModelFile _modelfile) {
          this.modelfile = _modelfile;
          this.BoneCount = this.modelfile.FrameList.Length;
          this.motiondata = new System.Collections.Generic.List<System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>>[this.BoneCount];
          this.motionlist = new System.Collections.Generic.List<MikuMikuMoving.MotionData>[this.BoneCount];
          this.motionvalues = new MikuMikuMoving.MotionData[this.BoneCount];
          this.StageCount = new int[this.BoneCount];
          this.stageNames = new List<string>[this.BoneCount];
          this.boneSelected = new List<bool>[this.BoneCount];
          for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
              this.motionlist[bidx] = new System.Collections.Generic.List<MikuMikuMoving.MotionData>();
              this.motionlist[bidx].Add(new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, 0F));
              this.StageCount[bidx] = 1;
              this.stageNames[bidx] = new List<string>();
              this.stageNames[bidx].Add(null);
              this.boneSelected[bidx] = new List<bool>();
              this.boneSelected[bidx].Add(false);
              this.motiondata[bidx] = new System.Collections.Generic.List<System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>>();
              this.motiondata[bidx].Add(new System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>());
              this.motiondata[bidx][0].Add(new MikuMikuMoving.MotionFrameData(this.modelfile.Bones[bidx].Name, 0, 0, SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, false, true));
          }
          // With no morph array, MorphCount becomes 0 and morphdata and morphvalues keep their
          // previous values, which are null on a fresh instance.
          if ((this.modelfile.Morphs != null)) {
              this.MorphCount = this.modelfile.Morphs.Length;
              this.morphdata = new System.Collections.Generic.List<MikuMikuMoving.MorphFrameData>[this.MorphCount];
              this.morphvalues = new float[MorphCount];
          }
          else {
              this.MorphCount = 0;
          }
          for (int midx = 0; (midx < this.MorphCount); midx = (midx + 1)) {
              this.morphvalues[midx] = 0F;
              this.morphdata[midx] = new System.Collections.Generic.List<MikuMikuMoving.MorphFrameData>();
              this.morphdata[midx].Add(new MikuMikuMoving.MorphFrameData(this.modelfile.Morphs[midx].Name, 0, 0F));
          }
      }
      
      /// <summary>
      /// Sets up the sequence for a single nameless bone with no model and no morphs. Members that
      /// read modelfile.Bones or Morphs cannot run in this state.
      /// </summary>
      public void SetAccessoryData() {
          this.modelfile = null;
          this.BoneCount = 1;
          this.motiondata = new System.Collections.Generic.List<System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>>[this.BoneCount];
          this.motionlist = new System.Collections.Generic.List<MikuMikuMoving.MotionData>[this.BoneCount];
          this.motionvalues = new MikuMikuMoving.MotionData[this.BoneCount];
          this.StageCount = new int[this.BoneCount];
          this.stageNames = new List<string>[this.BoneCount];
          for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
              this.motionlist[bidx] = new System.Collections.Generic.List<MikuMikuMoving.MotionData>();
              this.motionlist[bidx].Add(new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, 0F));
              this.StageCount[bidx] = 1;
              this.stageNames[bidx] = new List<string>();
              this.stageNames[bidx].Add(null);
              this.motiondata[bidx] = new System.Collections.Generic.List<System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>>();
              this.motiondata[bidx].Add(new System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>());
              this.motiondata[bidx][0].Add(new MikuMikuMoving.MotionFrameData("", 0, 0, SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, false, true));
          }
          MorphCount = 0;
          this.morphdata = new System.Collections.Generic.List<MikuMikuMoving.MorphFrameData>[this.MorphCount];
          this.morphvalues = new float[this.MorphCount];
          for (int midx = 0; (midx < this.MorphCount); midx = (midx + 1)) {
              this.morphvalues[midx] = 0F;
          }
      }
      
      /// <summary>
      /// Stores one stage's value and rebuilds that bone's combined value at once.
      /// </summary>
      public override void SetTemporaryMotion(int boneindex, int stage, MikuMikuMoving.MotionData data) {
          motionlist[boneindex][stage] = data;
          UpdateTemporaryMotion(boneindex);
      }
      
      /// <summary>
      /// Moves are added and rotations multiplied in stage order, so stage 0's rotation is on the
      /// left of the product. Quaternion products do not commute, which makes stage order matter.
      /// </summary>
      public void UpdateTemporaryMotion(int boneindex) {
          SlimDX.Vector3 move = SlimDX.Vector3.Zero;
          SlimDX.Quaternion quaternion = SlimDX.Quaternion.Identity;
          for (int sidx = 0; (sidx < this.motiondata[boneindex].Count); sidx = (sidx + 1)) {
              move = (move + this.motionlist[boneindex][sidx].Move);
              quaternion = (quaternion * this.motionlist[boneindex][sidx].Quaternion);
          }
          this.motionvalues[boneindex] = new MikuMikuMoving.MotionData(move, quaternion);
      }
      
      /// <summary>
      /// Writes the morph value directly; nothing else is recombined.
      /// </summary>
      public void SetTemporaryMorph(int morphindex, float weight) {
          morphvalues[morphindex] = weight;
      }
      
      /// <summary>
      /// Turns the current cached stage value into a selected key at the given position. A positive
      /// ValueA or ValueB becomes the key's spline or physics flag. An existing key at that frame
      /// is replaced; otherwise the new key is inserted after the last key before it, which keeps
      /// the list sorted.
      /// </summary>
      public override MikuMikuMoving.FrameData RegistCurrentFrame(int boneindex, int stage, long position, MikuMikuMoving.MotionData mdata, MikuMikuMoving.LightInfo light) {
          MikuMikuMoving.MotionFrameData newframe = new MikuMikuMoving.MotionFrameData(this.modelfile.Bones[boneindex].Name, stage, position, motionlist[boneindex][stage].Move, motionlist[boneindex][stage].Quaternion, (0 < motionlist[boneindex][stage].ValueA), (0 < motionlist[boneindex][stage].ValueB));
          newframe.Selected = true;
          int fidx = -1;
          fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[boneindex][stage], newframe.frameNumber);
          if ((this.motiondata[boneindex][stage][fidx].FrameNumber == newframe.FrameNumber)) {
              OnRemoveFrameData(motiondata[boneindex][stage][fidx], boneindex, stage);
              // When a key is replaced, it keeps the old key's interpolation curves.
              newframe.CopyInterpols(this.motiondata[boneindex][stage][fidx]);
              this.motiondata[boneindex][stage][fidx] = newframe;
              OnAddFrameData(newframe, boneindex, stage);
          }
          else {
              this.motiondata[boneindex][stage].Insert((fidx + 1), newframe);
              OnAddFrameData(newframe, boneindex, stage);
          }
          return newframe;
      }
      
      /// <summary>
      /// Samples the stage at position with GetMotion and inserts that value as a key, but only
      /// when no key is there yet. In both cases the sampled frame is returned, even if it was not
      /// stored.
      /// </summary>
      public override MikuMikuMoving.FrameData RegistSpecifiedFrame(int bidx, int sidx, long position) {
          MikuMikuMoving.MotionFrameData newframe = ((MikuMikuMoving.MotionFrameData)(this.GetMotion(bidx, sidx, position)));
          newframe.ModelID = ModelID;
          newframe.Selected = true;
          int fidx = -1;
          fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[bidx][sidx], newframe.frameNumber);
          if ((this.motiondata[bidx][sidx][fidx].FrameNumber != newframe.FrameNumber)) {
              this.motiondata[bidx][sidx].Insert((fidx + 1), newframe);
              OnAddFrameData(newframe, bidx, sidx);
          }
          return newframe;
      }
      
      /// <summary>
      /// The morph name is taken from the morph's first key. An existing key at the position is
      /// left unchanged.
      /// </summary>
      public MikuMikuMoving.FrameData RegistMorph(int morphindex, float weight, long position) {
          MikuMikuMoving.MorphFrameData newframe = new MikuMikuMoving.MorphFrameData(this.morphdata[morphindex][0].boneName, position, weight);
          newframe.ModelID = ModelID;
          newframe.Selected = true;
          int fidx = -1;
          fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[morphindex], newframe.frameNumber);
          if ((this.morphdata[morphindex][fidx].FrameNumber != newframe.FrameNumber)) {
              this.morphdata[morphindex].Insert((fidx + 1), newframe);
              OnAddFrameData(newframe, morphindex, 0);
          }
          return newframe;
      }
      
      /// <summary>
      /// Only MotionFrameData is accepted; other frame types are ignored. No frame events are
      /// raised.
      /// </summary>
      public override void RegistFrame(int boneindex, int stage, long frame, MikuMikuMoving.FrameData mdata) {
          if ((mdata is MikuMikuMoving.MotionFrameData)) {
              MikuMikuMoving.Sequencer.AddSort<MikuMikuMoving.MotionFrameData>(motiondata[boneindex][stage], (mdata as MikuMikuMoving.MotionFrameData));
          }
      }
      
      /// <summary>
      /// Stores the bone's UserXYZ and UserRotation as a key one frame after position, so position
      /// 0 gives frame 1. Any NaN component is replaced by zero or identity before storing.
      /// </summary>
      public void RegistKinectFrame(int boneindex, int stage, long position, int baseIndex) {
          MikuMikuMoving.MotionFrameData md = new MikuMikuMoving.MotionFrameData(modelfile.Bones[boneindex].Name, stage, position + 1, modelfile.FrameList[boneindex].UserXYZ, modelfile.FrameList[boneindex].UserRotation, false, true);
          md.Selected = false;
          if (float.IsNaN(md.position.X) || float.IsNaN(md.position.Y) || float.IsNaN(md.position.Z)) {
              md.position = Vector3.Zero;
          }
          if (float.IsNaN(md.quaternion.X) || float.IsNaN(md.quaternion.Y) || float.IsNaN(md.quaternion.Z) || float.IsNaN(md.quaternion.W)) {
              md.quaternion = Quaternion.Identity;
          }
          // baseIndex is a starting point for a linear forward scan. A caller recording rising
          // positions can pass the previous index and avoid rescanning from the start.
          while (this.motiondata[boneindex][stage].Count > baseIndex && this.motiondata[boneindex][stage][baseIndex].frameNumber < md.frameNumber) {
              baseIndex++;
          }
          // The key is appended when it is past every key, inserted before the first later key, or
          // swapped in for a key at the same frame.
          if (motiondata[boneindex][stage].Count <= baseIndex) {
              motiondata[boneindex][stage].Add(md);
              OnAddFrameData(md, boneindex, stage);
          }
          else if ((motiondata[boneindex][stage][baseIndex].frameNumber != md.frameNumber)) {
              motiondata[boneindex][stage].Insert(baseIndex, md);
              OnAddFrameData(md, boneindex, stage);
          }
          else {
              OnRemoveFrameData(motiondata[boneindex][stage][baseIndex], boneindex, stage);
              motiondata[boneindex][stage][baseIndex] = md;
              OnAddFrameData(md, boneindex, stage);
          }
      }
      
      /// <summary>
      /// Writes a key with only ModelID, frame, position and rotation set; every other field comes
      /// from the parameterless constructor. Unlike RegistCurrentFrame, a replaced key's
      /// interpolation is not kept.
      /// </summary>
      public void SetFrame(int boneindex, int stage, long position, MikuMikuMoving.MotionData mdata) {
          MikuMikuMoving.MotionFrameData newframe = new MikuMikuMoving.MotionFrameData();
          newframe.ModelID = this.ModelID;
          newframe.FrameNumber = position;
          newframe.position = mdata.Move;
          newframe.quaternion = mdata.Quaternion;
          int fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[boneindex][stage], position);
          if ((this.motiondata[boneindex][stage][fidx].FrameNumber == position)) {
              OnRemoveFrameData(motiondata[boneindex][stage][fidx], boneindex, stage);
              this.motiondata[boneindex][stage][fidx] = newframe;
              OnAddFrameData(newframe, boneindex, stage);
          }
          else {
              this.motiondata[boneindex][stage].Insert((fidx + 1), newframe);
              OnAddFrameData(newframe, boneindex, stage);
          }
      }
      
      /// <summary>
      /// Turns the current morphvalues entry into a selected key, keeping the interpolation curves
      /// of any key it replaces.
      /// </summary>
      public MikuMikuMoving.FrameData RegistCurrentMorph(int morphindex, long position) {
          MikuMikuMoving.MorphFrameData newframe = new MikuMikuMoving.MorphFrameData(this.modelfile.Morphs[morphindex].Name, position, morphvalues[morphindex]);
          newframe.Selected = true;
          int fidx = -1;
          fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[morphindex], newframe.frameNumber);
          if ((this.morphdata[morphindex][fidx].FrameNumber == newframe.FrameNumber)) {
              OnRemoveFrameData(morphdata[morphindex][fidx], morphindex, 0);
              newframe.CopyInterpols(this.morphdata[morphindex][fidx]);
              this.morphdata[morphindex][fidx] = newframe;
              OnAddFrameData(newframe, morphindex, 0);
          }
          else {
              this.morphdata[morphindex].Insert((fidx + 1), newframe);
              OnAddFrameData(newframe, morphindex, 0);
          }
          return newframe;
      }
      
      /// <summary>
      /// A stage index past the end returns a neutral value instead of throwing.
      /// </summary>
      public override MikuMikuMoving.MotionData GetCurrentMotion(int index, int stage) {
          if ((stage < this.motionlist[index].Count)) {
              return this.motionlist[index][stage];
          }
          else {
              return new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, 0F);
          }
      }
      
      /// <summary>
      /// Merges imported keys into this sequence, placing each one at startframe plus its frame
      /// times rate. Keys are matched to bones and morphs by name, and names with no match are
      /// skipped. The imported key objects are renumbered and stored directly, so the caller's VMD
      /// data is modified.
      /// </summary>
      public override void SetVmdData(MikuMikuMoving.VmdData _vmddata, long startframe, float rate) {
          if ((_vmddata == null)) {
              return;
          }
          int fidx, sidx;
          MikuMikuMoving.MotionFrameData mdata;
          MikuMikuMoving.MorphFrameData midata;
          if ((0 < _vmddata.MotionData.Count)) {
              for (int bidx = 0; (bidx < BoneCount); bidx = (bidx + 1)) {
                  // When Position is negative, bone keys are skipped while morph keys are still
                  // imported.
                  if ((_vmddata.MotionData.ContainsKey(this.modelfile.Bones[bidx].Name) && 0 <= Position)) {
                      System.Collections.Generic.List<MikuMikuMoving.MotionFrameData> mlist = _vmddata.MotionData[this.modelfile.Bones[bidx].Name];
                      foreach (MikuMikuMoving.MotionFrameData mdata_loopVariable in mlist) {
                          mdata = mdata_loopVariable;
                          // The cast truncates: with rate 0.5 and startframe 100, a key at 15
                          // lands on 107.
                          mdata.frameNumber = (startframe + ((long)((mdata.frameNumber * rate))));
                          // Stages missing for a key's StageID are created first; each new stage
                          // brings its own default key at frame 0.
                          while ((this.motiondata[bidx].Count <= mdata.StageID)) {
                              this.AddStage(bidx);
                          }
                          fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[bidx][mdata.StageID], mdata.frameNumber);
                          if ((this.motiondata[bidx][mdata.StageID][fidx].FrameNumber == mdata.frameNumber)) {
                              this.OnRemoveFrameData(this.motiondata[bidx][mdata.StageID][fidx], bidx, mdata.StageID);
                              this.motiondata[bidx][mdata.StageID][fidx] = mdata;
                              this.OnAddFrameData(mdata, bidx, mdata.StageID);
                          }
                          else {
                              this.motiondata[bidx][mdata.StageID].Insert((fidx + 1), mdata);
                              this.OnAddFrameData(mdata, bidx, mdata.StageID);
                          }
                      }
                  }
              }
          }
          if ((0 < _vmddata.MorphData.Count)) {
              for (int midx = 0; (midx < MorphCount); midx = (midx + 1)) {
                  if (_vmddata.MorphData.ContainsKey(this.modelfile.Morphs[midx].Name)) {
                      System.Collections.Generic.List<MikuMikuMoving.MorphFrameData> mlist = _vmddata.MorphData[this.modelfile.Morphs[midx].Name];
                      foreach (MikuMikuMoving.MorphFrameData midata_loopVariable in mlist) {
                          midata = midata_loopVariable;
                          midata.frameNumber = (startframe + ((long)((midata.frameNumber * rate))));
                          fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[midx], midata.frameNumber);
                          if ((this.morphdata[midx][fidx].FrameNumber == midata.frameNumber)) {
                              this.OnRemoveFrameData(this.morphdata[midx][fidx], midx, 0);
                              this.morphdata[midx][fidx] = midata;
                              this.OnAddFrameData(midata, midx, 0);
                          }
                          else {
                              this.morphdata[midx].Insert((fidx + 1), midata);
                              this.OnAddFrameData(midata, midx, 0);
                          }
                      }
                  }
              }
          }
          // Re-evaluates the pose at frame 0 after the import.
          this.Seek(0);
      }
      
      /// <summary>
      /// Pastes at the current Position; a negative Position pastes nothing.
      /// </summary>
      public override void PasteMotionData(MikuMikuMoving.FrameItemType type, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MikuMikuMoving.FrameData>>> copieddata, bool createLayer) {
          if ((this.Position < 0)) {
              return;
          }
          this.PasteMotionData(type, copieddata, createLayer, this.Position);
      }
      /// <summary>
      /// Copied keys hold frame offsets relative to the copy; each key's offset is added to
      /// framepos. Keys at an existing frame replace that key, and others are inserted in sorted
      /// order. The copied objects themselves are renumbered and stored.
      /// </summary>
      public void PasteMotionData(MikuMikuMoving.FrameItemType type, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MikuMikuMoving.FrameData>>> copieddata, bool createLayer, double framepos) {
          if ((framepos < 0)) {
              return;
          }
          int fidx, bidx;
          MikuMikuMoving.FrameData fd;
          switch (type) {
              case MikuMikuMoving.FrameItemType.Bone:
                  foreach (string bonename in copieddata.Keys) {
                      if (this.modelfile.FrameIndexDic.TryGetValue(bonename, out bidx)) {
                          foreach (int sidx in copieddata[bonename].Keys) {
                              // With createLayer, missing stages are added. Without it, data for a
                              // stage index that the bone does not have is skipped.
                              while ((createLayer && (this.motiondata[bidx].Count <= sidx))) {
                                  this.AddStage(bidx);
                              }
                              if ((sidx < this.motiondata[bidx].Count)) {
                                  for (int didx = 0; (didx < copieddata[bonename][sidx].Count); didx = (didx + 1)) {
                                      fd = copieddata[bonename][sidx][didx];
                                      fd.ModelID = this.ModelID;
                                      fd.Name = bonename;
                                      // Keys copied at offsets 0 and 5 and pasted at 100 land on
                                      // 100 and 105. A fractional framepos is truncated by the
                                      // cast.
                                      fd.FrameNumber = ((long)(framepos + fd.FrameNumber));
                                      fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(motiondata[bidx][fd.StageID], fd.FrameNumber);
                                      if ((this.motiondata[bidx][fd.StageID][fidx].FrameNumber == fd.FrameNumber)) {
                                          this.OnRemoveFrameData(this.motiondata[bidx][fd.StageID][fidx], bidx, fd.StageID);
                                          this.motiondata[bidx][fd.StageID][fidx] = (fd as MikuMikuMoving.MotionFrameData);
                                          this.OnAddFrameData(fd, bidx, fd.StageID);
                                      }
                                      else {
                                          this.motiondata[bidx][fd.StageID].Insert((fidx + 1), (fd as MikuMikuMoving.MotionFrameData));
                                          this.OnAddFrameData(fd, bidx, fd.StageID);
                                      }
                                  }
                              }
                          }
                      }
                  }
                  break;
              case MikuMikuMoving.FrameItemType.Morph:
                  // Morphs have a single list each, so only entry 0 of each copied morph is read.
                  foreach (string morphname in copieddata.Keys) {
                      if (this.modelfile.MorphIndexDic.TryGetValue(morphname, out bidx)) {
                          for (int didx = 0; (didx < copieddata[morphname][0].Count); didx = (didx + 1)) {
                              fd = copieddata[morphname][0][didx];
                              fd.ModelID = this.ModelID;
                              fd.FrameNumber = ((long)(framepos + fd.FrameNumber));
                              fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[bidx], fd.FrameNumber);
                              if ((this.morphdata[bidx][fidx].FrameNumber == fd.FrameNumber)) {
                                  this.OnRemoveFrameData(this.morphdata[bidx][fidx], bidx, 0);
                                  this.morphdata[bidx][fidx] = (fd as MikuMikuMoving.MorphFrameData);
                                  this.OnAddFrameData(fd, bidx, 0);
                              }
                              else {
                                  this.morphdata[bidx].Insert((fidx + 1), (fd as MikuMikuMoving.MorphFrameData));
                                  this.OnAddFrameData(fd, bidx, 0);
                              }
                          }
                      }
                  }
                  break;
              default:
                  break;
          }
      }
      
      /// <summary>
      /// Evaluates the whole clip tree at the given frame as the top clip.
      /// </summary>
      public override void Seek(double frame) {
          this.Motion(frame);
      }
      
      /// <summary>
      /// Walks the child clip tree, then re-evaluates the pose at the current Position.
      /// </summary>
      public override void UpdateMotionWithKeyFrameMove() {
          this.UpdateMotionWithKeyFrameMove_Rec();
          this.Motion(this.Position);
      }
      
      protected void UpdateMotionWithKeyFrameMove_Rec() {
          foreach (MikuMikuMoving.MotionSequence submc in this.motionClips) {
              submc.UpdateMotionWithKeyFrameMove_Rec();
          }
      }
      
      /// <summary>
      /// Maps a parent frame into this clip's time. Negative frames pass through unchanged, so
      /// Motion can treat them as lying before the clip. For a bounded child, the frame is divided
      /// by Scale, looped according to Repeat and passed through the time-warp curve. Example:
      /// frame 75, Scale 1.5 gives 50; with length 30 and Repeat 3, 50 wraps to 20, and the warp is
      /// sampled at 20/30.
      /// </summary>
      protected double GetClipTime(double frame, bool top) {
          if ((frame < 0)) {
              return frame;
          }
          double clipframe;
          float _scale;
          if (top) {
              _scale = 1F;
          }
          else {
              _scale = this.Scale;
          }
          if (((0 > this.ClipFrameLength) 
                      | top)) {
              clipframe = (frame / _scale);
          }
          else {
              clipframe = (frame / _scale);
              // With Repeat above 1, time inside the repeated span wraps around, while time beyond
              // it is left as is. The exact end of the first loop stays at the full length instead
              // of wrapping to 0. Repeat 1 never wraps, and Repeat 0 or less wraps forever.
              if ((1 < this.Repeat)) {
                  if ((clipframe == this.ClipFrameLength)) {
                      clipframe = this.ClipFrameLength;
                  }
                  else if ((clipframe < (this.ClipFrameLength * this.Repeat))) {
                      clipframe = (clipframe % this.ClipFrameLength);
                  }
              }
              else if ((this.Repeat <= 0)) {
                  clipframe = (clipframe % this.ClipFrameLength);
              }
              // The warp maps the fraction of the loop reached, for example 20/30, to a new
              // fraction; multiplying by the length turns it back into a frame.
              float y = MikuMikuMoving.Sequencer.Interpolate(TimeWarpPointList[0], TimeWarpPointList[1], TimeWarpPointList[2], TimeWarpPointList[3], (float)(clipframe / this.ClipFrameLength), this.ClipFrameLength);
              clipframe = (this.ClipFrameLength * y);
          }
          return clipframe;
      }
      
      public override void UpdateMotion() {
          this.Motion(this.Position);
      }
      
      private void Motion(double frame) {
          this.Motion(frame, true);
      }
      
      /// <summary>
      /// Evaluates this clip at a parent frame and leaves the combined result in motionvalues and
      /// morphvalues. The steps run in a fixed order: map the time, set this clip's weight, reset
      /// the children's weights, apply blend weights, evaluate the children, then mix. Evaluating
      /// the children before the blend pass would lose the cross-fade.
      /// </summary>
      private void Motion(double frame, bool top) {
          double clipframe = this.GetClipTime(frame, top);
          if (top) {
              this.CurrentMotionWeight = this.MotionWeight;
          }
          else {
              this.CurrentMotionWeight = (CurrentMotionWeight * this.MotionWeight);
          }
          // Every child starts at weight 1 so that blend links from the previous evaluation do not
          // persist. Each child's own Motion then multiplies this by its MotionWeight.
          for (int cidx = 0; (cidx < motionClips.Count); cidx = (cidx + 1)) {
              motionClips[cidx].CurrentMotionWeight = 1F;
          }
          for (int clidx = 0; (clidx < motionBlendList.Count); clidx = (clidx + 1)) {
              if (((motionBlendList[clidx].SequenceA.Mute != true) 
                          && (motionBlendList[clidx].SequenceB.Mute != true))) {
                  // A link blends only when neither clip is muted and at least one has a
                  // non-negative length and Repeat, so the fade window has a finite end.
                  if ((((motionBlendList[clidx].SequenceA.ClipFrameLength >= 0) 
                              && (motionBlendList[clidx].SequenceA.Repeat >= 0)) 
                              || ((motionBlendList[clidx].SequenceB.ClipFrameLength >= 0) 
                              && (motionBlendList[clidx].SequenceB.Repeat >= 0)))) {
                      // The fade runs from the start of clip B to whichever of the two clips ends
                      // first, using their scaled total lengths. With A at 0 for 60 frames and B
                      // starting at 40 for 60 frames, the window is 40 to 60.
                      float contactpointA = motionBlendList[clidx].SequenceB.StartClipFrame;
                      float contactpointB = System.Math.Min((motionBlendList[clidx].SequenceA.StartClipFrame + (motionBlendList[clidx].SequenceA.EntireFrameLength * motionBlendList[clidx].SequenceA.Scale)), (motionBlendList[clidx].SequenceB.StartClipFrame + (motionBlendList[clidx].SequenceB.EntireFrameLength * motionBlendList[clidx].SequenceB.Scale)));
                      if (((contactpointA <= clipframe) 
                                  && (clipframe <= contactpointB))) {
                          // At clip time 50 in that window, the curve is sampled at 0.5; A
                          // receives 1 - y and B receives y, and the two weights always sum to 1.
                          float y = MikuMikuMoving.Sequencer.Interpolate(motionBlendList[clidx].pointlist[0], motionBlendList[clidx].pointlist[1], motionBlendList[clidx].pointlist[2], motionBlendList[clidx].pointlist[3], (float)((clipframe - contactpointA) / (contactpointB - contactpointA)), (contactpointB - contactpointA));
                          motionBlendList[clidx].SequenceA.CurrentMotionWeight = (1 - y);
                          motionBlendList[clidx].SequenceB.CurrentMotionWeight = y;
                      }
                  }
              }
          }
          // Children are evaluated in this clip's time, each shifted by its own start; a child
          // starting at 40 sees clip frame 50 as its frame 10.
          for (int cidx = 0; (cidx < motionClips.Count); cidx = (cidx + 1)) {
              motionClips[cidx].Motion((clipframe - motionClips[cidx].StartClipFrame), false);
          }
          float entireframelength;
          // Unlike EntireFrameLength, this local uses -1 only when Repeat is negative. With Repeat
          // 0 the value is 0, and the 0 < check below then leaves the clip without an end.
          if (((ClipFrameLength < 0) 
                      || (Repeat < 0))) {
              entireframelength = -1;
          }
          else {
              entireframelength = (ClipFrameLength * Repeat);
          }
          // A child outside its span, before 0 or past length * Repeat, or a muted child outputs
          // neutral bones and zero morphs, so the parent adds nothing for it. The top clip always
          // computes values.
          if ((!top 
                      && (Mute 
                      || ((clipframe < 0) 
                      || ((0 < entireframelength) 
                      && (clipframe > entireframelength)))))) {
              for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
                  this.motionvalues[bidx] = new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity);
              }
              for (int midx = 0; (midx < this.MorphCount); midx = (midx + 1)) {
                  this.morphvalues[midx] = 0F;
              }
          }
          else {
              MikuMikuMoving.MotionData preMd;
              // The children's results are gathered first: moves added and rotations multiplied in
              // child order.
              for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
                  preMd = new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity);
                  for (int cidx = 0; (cidx < motionClips.Count); cidx = (cidx + 1)) {
                      preMd.Move = (preMd.Move + this.motionClips[cidx].motionvalues[bidx].Move);
                      preMd.Quaternion = (preMd.Quaternion * this.motionClips[cidx].motionvalues[bidx].Quaternion);
                  }
                  this.motionvalues[bidx] = this.Motion(bidx, clipframe);
                  // Only this clip's own move is weighted. At weight 0.5, a move of (2,0,0) with
                  // children totalling (1,0,0) gives (2,0,0).
                  this.motionvalues[bidx].Move = ((this.motionvalues[bidx].Move * this.CurrentMotionWeight) 
                              + preMd.Move);
                  // The rotation is weighted by slerping from identity, so weight 0 adds no
                  // rotation and weight 1 the full rotation. The children's product is then
                  // multiplied on the right.
                  this.motionvalues[bidx].Quaternion = (SlimDX.Quaternion.Slerp(SlimDX.Quaternion.Identity, motionvalues[bidx].Quaternion, CurrentMotionWeight) * preMd.Quaternion);
              }
              for (int midx = 0; (midx < this.MorphCount); midx = (midx + 1)) {
                  if ((this.morphdata[midx] != null 
                              && (0 < this.morphdata[midx].Count))) {
                      // The frame is truncated for the key search, while the fraction below uses
                      // the exact clip time.
                      int fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[midx], ((long)(clipframe)));
                      if (((fidx + 1) 
                                  < this.morphdata[midx].Count)) {
                          // Keys are distinct and sorted, so the gap is positive. With keys at 10
                          // (0.2) and 20 (0.8), frame 15 gives x = 0.5 before the next key's curve
                          // is applied.
                          long diff = (this.morphdata[midx][(fidx + 1)].frameNumber - this.morphdata[midx][fidx].frameNumber);
                          float x = (((float)(clipframe - this.morphdata[midx][fidx].frameNumber)) 
                                      / diff);
                          float inx;
                          float t;
                          inx = MikuMikuMoving.Sequencer.Interpolate(this.morphdata[midx][(fidx + 1)].interpolA, this.morphdata[midx][(fidx + 1)].interpolB, x, 0, diff, out t);
                          // The curve output blends the two weights: a curve value of 0.5 gives
                          // 0.2 + 0.6 * 0.5 = 0.5.
                          inx = (this.morphdata[midx][fidx].weight 
                                      + ((this.morphdata[midx][(fidx + 1)].weight - this.morphdata[midx][fidx].weight) 
                                      * inx));
                          this.morphvalues[midx] = 0;
                          for (int cidx = 0; (cidx < motionClips.Count); cidx = (cidx + 1)) {
                              this.morphvalues[midx] = (morphvalues[midx] + motionClips[cidx].morphvalues[midx]);
                          }
                          morphvalues[midx] = (morphvalues[midx] + (inx * this.CurrentMotionWeight));
                      }
                      else {
                          this.morphvalues[midx] = 0;
                          for (int cidx = 0; (cidx < motionClips.Count); cidx = (cidx + 1)) {
                              this.morphvalues[midx] = (morphvalues[midx] + motionClips[cidx].morphvalues[midx]);
                          }
                          // Past the last key, the last weight holds. It is still added on top of
                          // the children's morph values.
                          morphvalues[midx] = (morphvalues[midx] + (this.morphdata[midx][(this.morphdata[midx].Count - 1)].weight * this.CurrentMotionWeight));
                      }
                  }
              }
          }
          // Position ends up in this clip's own time. For the top clip that equals the requested
          // frame.
          this.Position = clipframe;
      }
      
      /// <summary>
      /// Evaluates one bone at a clip-time frame. Each stage is interpolated between the last key
      /// at or before the frame and the next key, and the result is cached in motionlist. Moves
      /// from all stages are then summed and rotations multiplied, and the physics flags of all
      /// stages are totalled in the returned value.
      /// </summary>
      public MikuMikuMoving.MotionData Motion(int bidx, double frame) {
          float _y;
          int fidx;
          long _diff;
          SlimDX.Vector3 move = default(SlimDX.Vector3);
          SlimDX.Quaternion quaternion;
          float _x;
          float _s;
          for (int sidx = 0; (sidx < this.motiondata[bidx].Count); sidx = (sidx + 1)) {
              if ((0 < this.motiondata[bidx][sidx].Count)) {
                  // The frame is truncated for the key search, while _x keeps the fractional
                  // position between keys.
                  fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[bidx][sidx], ((long)(frame)));
                  if (((fidx + 1) 
                              < this.motiondata[bidx][sidx].Count)) {
                      _diff = (this.motiondata[bidx][sidx][(fidx + 1)].frameNumber - this.motiondata[bidx][sidx][fidx].frameNumber);
                      _x = (((float)((frame - this.motiondata[bidx][sidx][fidx].frameNumber))) 
                                  / _diff);
                      MikuMikuMoving.MotionFrameData left;
                      MikuMikuMoving.MotionFrameData right = this.motiondata[bidx][sidx][fidx];
                      MikuMikuMoving.MotionFrameData second = this.motiondata[bidx][sidx][(fidx + 1)];
                      // left and third are the outer neighbours used by the splines. At the ends
                      // of the list they fall back to the segment's own keys.
                      if (((fidx - 1) 
                                  >= 0)) {
                          left = this.motiondata[bidx][sidx][(fidx - 1)];
                      }
                      else {
                          left = right;
                      }
                      MikuMikuMoving.MotionFrameData third;
                      if (((fidx + 2) 
                                  < this.motiondata[bidx][sidx].Count)) {
                          third = this.motiondata[bidx][sidx][(fidx + 2)];
                      }
                      else {
                          third = second;
                      }
                      // Rotation is interpolated only when BoneFlags has bit value 2 set;
                      // otherwise the stage contributes identity.
                      if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                                  & 2))) {
                          // When either segment key has its spline flag set, the eased parameter
                          // drives a four-point curve. An outer neighbour whose own flag is off is
                          // replaced by the nearer segment key, so the curve does not bend toward
                          // it.
                          if ((right.bSpline || second.bSpline)) {
                              _s = MikuMikuMoving.Sequencer.Interpolate(second.interpolRA, second.interpolRB, _x, 0, _diff, out _y);
                              SlimDX.Quaternion p1, p2 = right.quaternion, p3 = second.quaternion, p4;
                              if ((left.bSpline == false)) {
                                  p1 = p2;
                              }
                              else {
                                  p1 = left.quaternion;
                              }
                              if ((third.bSpline == false)) {
                                  p4 = p3;
                              }
                              else {
                                  p4 = third.quaternion;
                              }
                              quaternion = UniformedRationalBSpline(p1, p2, p3, p4, _s);
                          }
                          else {
                              // Without spline flags, the rotation is a curve-eased lerp between
                              // the two segment keys.
                              quaternion = GetMotionQuaternion(this.motiondata[bidx][sidx][fidx], this.motiondata[bidx][sidx][(fidx + 1)], _x, 0, _diff, out _y);
                          }
                      }
                      else {
                          quaternion = SlimDX.Quaternion.Identity;
                      }
                      // Position is interpolated only when BoneFlags has bit value 4 set;
                      // otherwise the stage contributes a zero move.
                      if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                                  & 4))) {
                          if ((right.bSpline || second.bSpline)) {
                              // Here the outer points are chosen by the flags of the segment keys
                              // themselves: p1 comes from left only when right is flagged, and p4
                              // from third only when second is flagged.
                              SlimDX.Vector3 p1, p2 = right.position, p3 = second.position, p4;
                              if ((right.bSpline == false)) {
                                  p1 = right.position;
                              }
                              else {
                                  p1 = left.position;
                              }
                              if ((second.bSpline == false)) {
                                  p4 = p3;
                              }
                              else {
                                  p4 = third.position;
                              }
                              move.X = MikuMikuMoving.Sequencer.Interpolate(second.interpolXA, second.interpolXB, _x, 0, _diff, out _y);
                              // Each axis is run through the library's two-dimensional Catmull-Rom
                              // with y fixed at 0, and only x is read back, which gives a scalar
                              // spline per axis.
                              move.X = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.X, 0), new SlimDX.Vector2(p2.X, 0), new SlimDX.Vector2(p3.X, 0), new SlimDX.Vector2(p4.X, 0), move.X).X;
                              
                              move.Y = MikuMikuMoving.Sequencer.Interpolate(second.interpolYA, second.interpolYB, _x, 0, _diff, out _y);
                              move.Y = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.Y, 0), new SlimDX.Vector2(p2.Y, 0), new SlimDX.Vector2(p3.Y, 0), new SlimDX.Vector2(p4.Y, 0), move.Y).X;
                              
                              move.Z = MikuMikuMoving.Sequencer.Interpolate(second.interpolZA, second.interpolZB, _x, 0, _diff, out _y);
                              move.Z = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.Z, 0), new SlimDX.Vector2(p2.Z, 0), new SlimDX.Vector2(p3.Z, 0), new SlimDX.Vector2(p4.Z, 0), move.Z).X;
                              
                          }
                          else {
                              // The linear path uses each axis's own easing curve from the later
                              // key: with keys at 0 and 10 on X and an eased value of 0.25, X is
                              // 2.5.
                              move.X = MikuMikuMoving.Sequencer.Interpolate(motiondata[bidx][sidx][(fidx + 1)].interpolXA, motiondata[bidx][sidx][(fidx + 1)].interpolXB, _x, 0, _diff, out _y);
                              move.X = this.motiondata[bidx][sidx][fidx].position.X + ((this.motiondata[bidx][sidx][(fidx + 1)].position.X - this.motiondata[bidx][sidx][fidx].position.X) * move.X);
                              move.Y = MikuMikuMoving.Sequencer.Interpolate(motiondata[bidx][sidx][(fidx + 1)].interpolYA, motiondata[bidx][sidx][(fidx + 1)].interpolYB, _x, 0, _diff, out _y);
                              move.Y = this.motiondata[bidx][sidx][fidx].position.Y + ((this.motiondata[bidx][sidx][(fidx + 1)].position.Y - this.motiondata[bidx][sidx][fidx].position.Y) * move.Y);
                              move.Z = MikuMikuMoving.Sequencer.Interpolate(motiondata[bidx][sidx][(fidx + 1)].interpolZA, motiondata[bidx][sidx][(fidx + 1)].interpolZB, _x, 0, _diff, out _y);
                              move.Z = this.motiondata[bidx][sidx][fidx].position.Z + ((this.motiondata[bidx][sidx][(fidx + 1)].position.Z - this.motiondata[bidx][sidx][fidx].position.Z) * move.Z);
                          }
                      }
                      else {
                          move = SlimDX.Vector3.Zero;
                      }
                      // The earlier key's spline and physics flags are stored as 1 or 0 in the
                      // cached value, where RegistCurrentFrame reads them back.
                      float btint;
                      if (this.motiondata[bidx][sidx][fidx].bSpline) {
                          btint = 1.0F;
                      }
                      else {
                          btint = 0.0F;
                      }
                      float physicsniax;
                      if (this.motiondata[bidx][sidx][fidx].physics) {
                          physicsniax = 1.0F;
                      }
                      else {
                          physicsniax = 0.0F;
                      }
                      this.motionlist[bidx][sidx] = new MikuMikuMoving.MotionData(move, quaternion, btint, physicsniax);
                  }
                  else {
                      // At or after the last key, the last key's rotation and position hold, still
                      // subject to the BoneFlags bits.
                      if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                                  & 2))) {
                          quaternion = this.motiondata[bidx][sidx][(this.motiondata[bidx][sidx].Count - 1)].quaternion;
                      }
                      else {
                          quaternion = SlimDX.Quaternion.Identity;
                      }
                      if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                                  & 4))) {
                          move = this.motiondata[bidx][sidx][(this.motiondata[bidx][sidx].Count - 1)].position;
                      }
                      else {
                          move = SlimDX.Vector3.Zero;
                      }
                      float btint;
                      if (((fidx < this.motiondata[bidx][sidx].Count) 
                                  && this.motiondata[bidx][sidx][fidx].bSpline)) {
                          btint = 1.0F;
                      }
                      else {
                          btint = 0.0F;
                      }
                      float physicsniax;
                      if (((fidx < this.motiondata[bidx][sidx].Count) 
                                  && this.motiondata[bidx][sidx][fidx].physics)) {
                          physicsniax = 1.0F;
                      }
                      else {
                          physicsniax = 0.0F;
                      }
                      this.motionlist[bidx][sidx] = new MikuMikuMoving.MotionData(move, quaternion, btint, physicsniax);
                  }
              }
              else {
                  // An empty stage contributes a neutral value.
                  this.motionlist[bidx][sidx] = new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, 0.0F);
              }
          }
          // With two stages each flagged for physics, the returned physics value is 2; the ValueA
          // slot is always 0 here.
          move = SlimDX.Vector3.Zero;
          quaternion = SlimDX.Quaternion.Identity;
          float physics = 0.0F;
          for (int sidx = 0; (sidx < this.motiondata[bidx].Count); sidx = (sidx + 1)) {
              move = (move + this.motionlist[bidx][sidx].Move);
              quaternion = (quaternion * this.motionlist[bidx][sidx].Quaternion);
              physics = (physics + this.motionlist[bidx][sidx].ValueB);
          }
          return new MikuMikuMoving.MotionData(move, quaternion, 0, physics);
      }
      
      /// <summary>
      /// Same interpolation as Motion(int,double) for a single stage at a whole frame. The result
      /// is a new key object, and motionlist is not touched.
      /// </summary>
      public override MikuMikuMoving.FrameData GetMotion(int bidx, int sidx, long frame) {
          int fidx;
          long _diff;
          SlimDX.Vector3 move = default(SlimDX.Vector3);
          SlimDX.Quaternion quaternion;
          if ((0 < this.motiondata[bidx][sidx].Count)) {
              fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[bidx][sidx], frame);
              if (((fidx + 1) 
                          < this.motiondata[bidx][sidx].Count)) {
                  _diff = (this.motiondata[bidx][sidx][(fidx + 1)].frameNumber - this.motiondata[bidx][sidx][fidx].frameNumber);
                  float _x = (((float)((frame - this.motiondata[bidx][sidx][fidx].frameNumber))) 
                              / ((float)(_diff)));
                  float _y;
                  float _s;
                  MikuMikuMoving.MotionFrameData left;
                  MikuMikuMoving.MotionFrameData right = this.motiondata[bidx][sidx][fidx];
                  MikuMikuMoving.MotionFrameData second = this.motiondata[bidx][sidx][(fidx + 1)];
                  if (((fidx - 1) 
                              >= 0)) {
                      left = this.motiondata[bidx][sidx][(fidx - 1)];
                  }
                  else {
                      left = right;
                  }
                  MikuMikuMoving.MotionFrameData third;
                  if (((fidx + 2) 
                              < this.motiondata[bidx][sidx].Count)) {
                      third = this.motiondata[bidx][sidx][(fidx + 2)];
                  }
                  else {
                      third = second;
                  }
                  if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                              & 2))) {
                      if ((right.bSpline || second.bSpline)) {
                          _s = MikuMikuMoving.Sequencer.Interpolate(second.interpolRA, second.interpolRB, _x, 0, _diff, out _y);
                          SlimDX.Quaternion p1, p2 = right.quaternion, p3 = second.quaternion, p4;
                          if ((right.bSpline == false)) {
                              p1 = p2;
                          }
                          else {
                              p1 = left.quaternion;
                          }
                          if ((second.bSpline == false)) {
                              p4 = p3;
                          }
                          else {
                              p4 = third.quaternion;
                          }
                          quaternion = UniformedRationalBSpline(p1, p2, p3, p4, _s);
                      }
                      else {
                          quaternion = GetMotionQuaternion(this.motiondata[bidx][sidx][fidx], this.motiondata[bidx][sidx][(fidx + 1)], _x, 0, _diff, out _y);
                      }
                  }
                  else {
                      quaternion = SlimDX.Quaternion.Identity;
                  }
                  if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                              & 4))) {
                      if ((right.bSpline || second.bSpline)) {
                          SlimDX.Vector3 p1, p2 = right.position, p3 = second.position, p4;
                          if ((right.bSpline == false)) {
                              p1 = right.position;
                          }
                          else {
                              p1 = left.position;
                          }
                          if ((second.bSpline == false)) {
                              p4 = p3;
                          }
                          else {
                              p4 = third.position;
                          }
                          move.X = MikuMikuMoving.Sequencer.Interpolate(second.interpolXA, second.interpolXB, _x, 0, _diff, out _y);
                          move.X = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.X, 0), new SlimDX.Vector2(p2.X, 0), new SlimDX.Vector2(p3.X, 0), new SlimDX.Vector2(p4.X, 0), move.X).X;
                          
                          move.Y = MikuMikuMoving.Sequencer.Interpolate(second.interpolYA, second.interpolYB, _x, 0, _diff, out _y);
                          move.Y = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.Y, 0), new SlimDX.Vector2(p2.Y, 0), new SlimDX.Vector2(p3.Y, 0), new SlimDX.Vector2(p4.Y, 0), move.Y).X;
                          
                          move.Z = MikuMikuMoving.Sequencer.Interpolate(second.interpolZA, second.interpolZB, _x, 0, _diff, out _y);
                          move.Z = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.Z, 0), new SlimDX.Vector2(p2.Z, 0), new SlimDX.Vector2(p3.Z, 0), new SlimDX.Vector2(p4.Z, 0), move.Z).X;
                          
                      }
                      else {
                          move.X = MikuMikuMoving.Sequencer.Interpolate(motiondata[bidx][sidx][(fidx + 1)].interpolXA, motiondata[bidx][sidx][(fidx + 1)].interpolXB, _x, 0, _diff, out _y);
                          move.X = this.motiondata[bidx][sidx][fidx].position.X + ((this.motiondata[bidx][sidx][(fidx + 1)].position.X - this.motiondata[bidx][sidx][fidx].position.X) * move.X);
                          move.Y = MikuMikuMoving.Sequencer.Interpolate(motiondata[bidx][sidx][(fidx + 1)].interpolYA, motiondata[bidx][sidx][(fidx + 1)].interpolYB, _x, 0, _diff, out _y);
                          move.Y = this.motiondata[bidx][sidx][fidx].position.Y + ((this.motiondata[bidx][sidx][(fidx + 1)].position.Y - this.motiondata[bidx][sidx][fidx].position.Y) * move.Y);
                          move.Z = MikuMikuMoving.Sequencer.Interpolate(motiondata[bidx][sidx][(fidx + 1)].interpolZA, motiondata[bidx][sidx][(fidx + 1)].interpolZB, _x, 0, _diff, out _y);
                          move.Z = this.motiondata[bidx][sidx][fidx].position.Z + ((this.motiondata[bidx][sidx][(fidx + 1)].position.Z - this.motiondata[bidx][sidx][fidx].position.Z) * move.Z);
                      }
                  }
                  else {
                      move = SlimDX.Vector3.Zero;
                  }
              }
              else {
                  if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                              & 2))) {
                      quaternion = this.motiondata[bidx][sidx][(this.motiondata[bidx][sidx].Count - 1)].quaternion;
                  }
                  else {
                      quaternion = SlimDX.Quaternion.Identity;
                  }
                  if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                              & 4))) {
                      move = this.motiondata[bidx][sidx][(this.motiondata[bidx][sidx].Count - 1)].position;
                  }
                  else {
                      move = SlimDX.Vector3.Zero;
                  }
              }
          }
          else {
              // An empty stage yields the default neutral key.
              return new MikuMikuMoving.MotionFrameData(modelfile.Bones[bidx].Name, sidx, frame, SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, false, true);
          }
          // The returned key takes its flags from the key at or before the frame.
          return new MikuMikuMoving.MotionFrameData(this.modelfile.Bones[bidx].Name, sidx, frame, move, quaternion, this.motiondata[bidx][sidx][fidx].bSpline, this.motiondata[bidx][sidx][fidx].physics);
      }
      
      /// <summary>
      /// Evaluates every bone at a top-level frame, optionally with one temporary key per stage
      /// overlaid on the stored keys. Children are evaluated first, and no weights are applied in
      /// this path.
      /// </summary>
      public void MotionWithTemp(double frame, System.Collections.Generic.List<MikuMikuMoving.MotionFrameData>[] tempmotions) {
          double clipframe = GetClipTime(frame, true);
          for (int cidx = 0; (cidx < motionClips.Count); cidx = (cidx + 1)) {
              motionClips[cidx].Motion((clipframe - motionClips[cidx].StartClipFrame), false);
          }
          if (tempmotions == null) {
              for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
                  this.motionvalues[bidx] = MotionWithTemp(bidx, clipframe, null);
              }
          }
          else {
              for (int bidx = 0; (bidx < this.BoneCount); bidx = (bidx + 1)) {
                  this.motionvalues[bidx] = MotionWithTemp(bidx, clipframe, tempmotions[bidx]);
              }
          }
      }
      
      /// <summary>
      /// Interpolates each stage as Motion(int,double) does, but first substitutes the temporary
      /// key into the window of four keys around the frame. The returned flag is set when a stored
      /// key sits exactly on the truncated frame.
      /// </summary>
      public MikuMikuMoving.MotionData MotionWithTemp(int bidx, double frame, System.Collections.Generic.List<MikuMikuMoving.MotionFrameData> currentmotions) {
          float _y;
          int fidx;
          long _diff;
          SlimDX.Vector3 move = default(SlimDX.Vector3);
          SlimDX.Quaternion quaternion;
          bool hit = false;
          float _x;
          float _s;
          MikuMikuMoving.MotionFrameData cm;
          float entireframelength;
          if (((ClipFrameLength < 0) 
                      || (Repeat < 0))) {
              entireframelength = -1;
          }
          else {
              entireframelength = (ClipFrameLength * Repeat);
          }
          // Mute and the end of the clip span are checked even for the top clip. Out of range, the
          // bone gets a neutral result and motionlist is left unchanged.
          if ((Mute 
                      || ((frame < 0) 
                      || ((0 < entireframelength) 
                      && (frame > entireframelength))))) {
              move = SlimDX.Vector3.Zero;
              quaternion = SlimDX.Quaternion.Identity;
          }
          else {
              for (int sidx = 0; (sidx < this.motiondata[bidx].Count); sidx = (sidx + 1)) {
                  if ((0 < this.motiondata[bidx][sidx].Count)) {
                      fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MotionFrameData>(this.motiondata[bidx][sidx], ((long)(frame)));
                      if ((motiondata[bidx][sidx][fidx].frameNumber == (long)frame)) {
                          hit = true;
                      }
                      // The temporary key takes the spline flag of the stored key at or before the
                      // frame. When no temporary keys are given, the stored key itself plays that
                      // role, and the chain below changes nothing.
                      if ((currentmotions != null)) {
                          cm = currentmotions[sidx];
                          cm.bSpline = this.motiondata[bidx][sidx][fidx].bSpline;
                      }
                      else {
                          cm = this.motiondata[bidx][sidx][fidx];
                      }
                      // m1 to m4 are the keys before, at or before, after, and two after the
                      // frame, repeating the nearest key at the list ends.
                      MikuMikuMoving.MotionFrameData m1;
                      MikuMikuMoving.MotionFrameData m2 = this.motiondata[bidx][sidx][fidx];
                      if (((fidx - 1) 
                                  >= 0)) {
                          m1 = this.motiondata[bidx][sidx][(fidx - 1)];
                      }
                      else {
                          m1 = m2;
                      }
                      MikuMikuMoving.MotionFrameData m3;
                      if (((fidx + 1) 
                                  < this.motiondata[bidx][sidx].Count)) {
                          m3 = this.motiondata[bidx][sidx][(fidx + 1)];
                      }
                      else {
                          m3 = m2;
                      }
                      MikuMikuMoving.MotionFrameData m4;
                      if (((fidx + 2) 
                                  < this.motiondata[bidx][sidx].Count)) {
                          m4 = this.motiondata[bidx][sidx][(fidx + 2)];
                      }
                      else {
                          m4 = m3;
                      }
                      // The first matching rule wins. A temporary key on an existing frame
                      // replaces that key. A key between the segment start and the frame becomes
                      // the new start, pushing the old start out to m1. A key after the frame but
                      // before m3 becomes the new end, pushing m3 out to m4. Keys falling between
                      // outer neighbours replace those neighbours.
                      if ((m1.frameNumber == cm.frameNumber)) {
                          m1 = cm;
                      }
                      else if ((m2.frameNumber == cm.frameNumber)) {
                          m2 = cm;
                      }
                      else if ((m3.frameNumber == cm.frameNumber)) {
                          m3 = cm;
                      }
                      else if ((m4.frameNumber == cm.frameNumber)) {
                          m4 = cm;
                      }
                      else if (((m2.frameNumber < cm.frameNumber) 
                                  && (cm.frameNumber <= frame))) {
                          m1 = m2;
                          m2 = cm;
                      }
                      else if (((m1.frameNumber < cm.frameNumber) 
                                  && (cm.frameNumber < m2.frameNumber))) {
                          m1 = cm;
                      }
                      else if (((frame < cm.frameNumber) 
                                  && (cm.frameNumber < m3.frameNumber))) {
                          m4 = m3;
                          m3 = cm;
                      }
                      else if (((m3.frameNumber < cm.frameNumber) 
                                  && (cm.frameNumber < m4.frameNumber))) {
                          m4 = cm;
                      }
                      else if (((m2.frameNumber == m3.frameNumber) 
                                  && (m3.frameNumber < cm.frameNumber))) {
                          m3 = cm;
                          m4 = m3;
                      }
                      // With m2 and m3 on the same frame, as at the last key, there is no segment
                      // to divide by. The stage then keeps whatever motionlist already held for
                      // it.
                      if (((m3.frameNumber - m2.frameNumber) 
                                  > 0)) {
                          _diff = (m3.frameNumber - m2.frameNumber);
                          _x = (((float)((frame - m2.frameNumber))) 
                                      / ((float)(_diff)));
                          if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                                      & 2))) {
                              if ((m2.bSpline || m3.bSpline)) {
                                  _s = MikuMikuMoving.Sequencer.Interpolate(m3.interpolRA, m3.interpolRB, _x, 0, _diff, out _y);
                                  SlimDX.Quaternion p1, p2 = m2.quaternion, p3 = m3.quaternion, p4;
                                  if ((m2.bSpline == false)) {
                                      p1 = p2;
                                  }
                                  else {
                                      p1 = m1.quaternion;
                                  }
                                  if ((m3.bSpline == false)) {
                                      p4 = p3;
                                  }
                                  else {
                                      p4 = m4.quaternion;
                                  }
                                  quaternion = UniformedRationalBSpline(p1, p2, p3, p4, _s);
                              }
                              else {
                                  quaternion = GetMotionQuaternion(m2, m3, _x, 0, _diff, out _y);
                              }
                          }
                          else {
                              quaternion = SlimDX.Quaternion.Identity;
                          }
                          if ((0 < (((int)(this.modelfile.Bones[bidx].BoneFlags)) 
                                      & 4))) {
                              if ((m2.bSpline || m3.bSpline)) {
                                  SlimDX.Vector3 p1, p2 = m2.position, p3 = m3.position, p4;
                                  if ((m2.bSpline == false)) {
                                      p1 = m2.position;
                                  }
                                  else {
                                      p1 = m1.position;
                                  }
                                  if ((m3.bSpline == false)) {
                                      p4 = p3;
                                  }
                                  else {
                                      p4 = m4.position;
                                  }
                                  move.X = MikuMikuMoving.Sequencer.Interpolate(m3.interpolXA, m3.interpolXB, _x, 0, _diff, out _y);
                                  move.X = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.X, 0), new SlimDX.Vector2(p2.X, 0), new SlimDX.Vector2(p3.X, 0), new SlimDX.Vector2(p4.X, 0), move.X).X;
                                  
                                  move.Y = MikuMikuMoving.Sequencer.Interpolate(m3.interpolYA, m3.interpolYB, _x, 0, _diff, out _y);
                                  move.Y = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.Y, 0), new SlimDX.Vector2(p2.Y, 0), new SlimDX.Vector2(p3.Y, 0), new SlimDX.Vector2(p4.Y, 0), move.Y).X;
                                  
                                  move.Z = MikuMikuMoving.Sequencer.Interpolate(m3.interpolZA, m3.interpolZB, _x, 0, _diff, out _y);
                                  move.Z = SlimDX.Vector2.CatmullRom(new SlimDX.Vector2(p1.Z, 0), new SlimDX.Vector2(p2.Z, 0), new SlimDX.Vector2(p3.Z, 0), new SlimDX.Vector2(p4.Z, 0), move.Z).X;
                                  
                              }
                              else {
                                  move.X = MikuMikuMoving.Sequencer.Interpolate(m3.interpolXA, m3.interpolXB, _x, 0, _diff, out _y);
                                  move.X = m2.position.X + ((m3.position.X - m2.position.X) * move.X);
                                  move.Y = MikuMikuMoving.Sequencer.Interpolate(m3.interpolYA, m3.interpolYB, _x, 0, _diff, out _y);
                                  move.Y = m2.position.Y + ((m3.position.Y - m2.position.Y) * move.Y);
                                  move.Z = MikuMikuMoving.Sequencer.Interpolate(m3.interpolZA, m3.interpolZB, _x, 0, _diff, out _y);
                                  move.Z = m2.position.Z + ((m3.position.Z - m2.position.Z) * move.Z);
                              }
                          }
                          else {
                              move = SlimDX.Vector3.Zero;
                          }
                          float btint;
                          if (m2.bSpline) {
                              btint = 1.0F;
                          }
                          else {
                              btint = 0.0F;
                          }
                          float physicsniax;
                          if (m2.physics) {
                              physicsniax = 1.0F;
                          }
                          else {
                              physicsniax = 0.0F;
                          }
                          this.motionlist[bidx][sidx] = new MikuMikuMoving.MotionData(move, quaternion, btint, physicsniax);
                      }
                  }
                  else {
                      this.motionlist[bidx][sidx] = new MikuMikuMoving.MotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, 0F);
                  }
              }
              move = SlimDX.Vector3.Zero;
              quaternion = SlimDX.Quaternion.Identity;
              // Children's results come first in the product, then this sequence's stages, unlike
              // Motion, which multiplies the children's rotation on the right.
              for (int cidx = 0; (cidx < motionClips.Count); cidx = (cidx + 1)) {
                  move = (move + this.motionClips[cidx].motionvalues[bidx].Move);
                  quaternion = (quaternion * this.motionClips[cidx].motionvalues[bidx].Quaternion);
              }
              for (int sidx = 0; (sidx < this.motiondata[bidx].Count); sidx = (sidx + 1)) {
                  move = (move + this.motionlist[bidx][sidx].Move);
                  quaternion = (quaternion * this.motionlist[bidx][sidx].Quaternion);
              }
          }
          return new MikuMikuMoving.MotionData(move, quaternion, hit);
      }
      
      /// <summary>
      /// Eases x with the later key's rotation curve and lerps the two key rotations by the eased
      /// amount; the curve's secondary output is passed back through t.
      /// </summary>
      public static SlimDX.Quaternion GetMotionQuaternion(MikuMikuMoving.MotionFrameData left, MikuMikuMoving.MotionFrameData right, float x, float motionpos, long framediff, out float t) {
          float RT = MikuMikuMoving.Sequencer.Interpolate(right.interpolRA, right.interpolRB, x, motionpos, framediff, out t);
          return SlimDX.Quaternion.Lerp(left.quaternion, right.quaternion, RT);
      }
      
      /// <summary>
      /// Uses the key gap as the frame difference and discards the secondary output.
      /// </summary>
      public static SlimDX.Quaternion GetMotionQuaternion(MikuMikuMoving.MotionFrameData left, MikuMikuMoving.MotionFrameData right, float x) {
          float dummy;
          return MotionSequence.GetMotionQuaternion(left, right, x, 0, (right.frameNumber - left.frameNumber), out dummy);
      }
      
      /// <summary>
      /// Each axis is eased with the later key's curve for that axis, then blended linearly between
      /// the two key positions.
      /// </summary>
      public static SlimDX.Vector3 GetMotionPosition(MikuMikuMoving.MotionFrameData left, MikuMikuMoving.MotionFrameData right, float x) {
          SlimDX.Vector3 pos = default(SlimDX.Vector3);
          float dummy;
          long diff = (right.frameNumber - left.frameNumber);
          pos.X = MikuMikuMoving.Sequencer.Interpolate(right.interpolXA, right.interpolXB, x, 0, diff, out dummy);
          pos.X = (left.position.X + ((right.position.X - left.position.X) * pos.X));
          
          pos.Y = MikuMikuMoving.Sequencer.Interpolate(right.interpolYA, right.interpolYB, x, 0, diff, out dummy);
          pos.Y = (left.position.Y + ((right.position.Y - left.position.Y) * pos.Y));
          
          pos.Z = MikuMikuMoving.Sequencer.Interpolate(right.interpolZA, right.interpolZB, x, 0, diff, out dummy);
          pos.Z = (left.position.Z + ((right.position.Z - left.position.Z) * pos.Z));
          
          return pos;
      }
      
      /// <summary>
      /// Runs a Catmull-Rom curve through the four quaternions' components as plain four-vectors,
      /// then rebuilds the rotation from the resulting axis and angle rather than using the raw
      /// components.
      /// </summary>
      public static SlimDX.Quaternion UniformedRationalBSpline(SlimDX.Quaternion q0, SlimDX.Quaternion q1, SlimDX.Quaternion q2, SlimDX.Quaternion q3, float t) {
          SlimDX.Vector4 v = SlimDX.Vector4.CatmullRom(new SlimDX.Vector4(q0.X, q0.Y, q0.Z, q0.W), new SlimDX.Vector4(q1.X, q1.Y, q1.Z, q1.W), new SlimDX.Vector4(q2.X, q2.Y, q2.Z, q2.W), new SlimDX.Vector4(q3.X, q3.Y, q3.Z, q3.W), t);
          SlimDX.Quaternion q = new SlimDX.Quaternion(v.X, v.Y, v.Z, v.W);
          // Capping W at 1 keeps the angle read from the interpolated components defined when the
          // curve overshoots.
          if ((q.W > 1)) {
              q.W = 1;
          }
          return SlimDX.Quaternion.RotationAxis(q.Axis, q.Angle);
      }
      
      /// <summary>
      /// Samples a morph at a whole frame using a straight linear ratio between the surrounding
      /// keys, without the key's easing curve that Motion applies. Past the last key, the last
      /// weight holds.
      /// </summary>
      public MikuMikuMoving.MorphFrameData GetMorph(int morphindex, long frame) {
          if ((this.morphdata[morphindex] != null)) {
              int fidx = MikuMikuMoving.Sequencer.GetFrameNumber<MikuMikuMoving.MorphFrameData>(this.morphdata[morphindex], frame);
              if (((fidx + 1) 
                          < this.morphdata[morphindex].Count)) {
                  float x = (((float)((frame - this.morphdata[morphindex][fidx].frameNumber))) 
                              / ((float)((this.morphdata[morphindex][(fidx + 1)].frameNumber - this.morphdata[morphindex][fidx].frameNumber))));
                  return new MikuMikuMoving.MorphFrameData(this.modelfile.Morphs[morphindex].Name, frame, (this.morphdata[morphindex][fidx].weight 
                                  + ((this.morphdata[morphindex][(fidx + 1)].weight - this.morphdata[morphindex][fidx].weight) 
                                  * x)));
              }
              else {
                  return new MikuMikuMoving.MorphFrameData(this.modelfile.Morphs[morphindex].Name, frame, this.morphdata[morphindex][(this.morphdata[morphindex].Count - 1)].weight);
              }
          }
          else {
              return new MikuMikuMoving.MorphFrameData();
          }
      }
      
      /// <summary>
      /// The largest frame reached by any bone or morph key, or by any child clip's scaled span.
      /// Since the lists are sorted, only each list's last key is checked. A child with length 30,
      /// Repeat 2, Scale 1.5 and start 10 reaches 30 * 2 * 1.5 + 10 = 100.
      /// </summary>
      public override long LastFrame {
          get {
              long last = 0;
              long trackframe;
              if ((this.motiondata != null)) {
                  for (int bidx = 0; (bidx < this.motiondata.Length); bidx = (bidx + 1)) {
                      for (int sidx = 0; (sidx < this.motiondata[bidx].Count); sidx = (sidx + 1)) {
                          if (((0 < this.motiondata[bidx][sidx].Count) 
                                      && (last < this.motiondata[bidx][sidx][(this.motiondata[bidx][sidx].Count - 1)].FrameNumber))) {
                              last = this.motiondata[bidx][sidx][(this.motiondata[bidx][sidx].Count - 1)].FrameNumber;
                          }
                      }
                  }
              }
              if ((this.morphdata != null)) {
                  for (int midx = 0; (midx < this.morphdata.Length); midx = (midx + 1)) {
                      if (((0 < this.morphdata[midx].Count) 
                                  && (last < this.morphdata[midx][(this.morphdata[midx].Count - 1)].FrameNumber))) {
                          last = this.morphdata[midx][(this.morphdata[midx].Count - 1)].FrameNumber;
                      }
                  }
              }
              for (int trackidx = 0; (trackidx < this.motionClips.Count); trackidx = (trackidx + 1)) {
                  // An unbounded child uses its own LastFrame, computed recursively, scaled and
                  // shifted by its start.
                  if ((this.motionClips[trackidx].ClipFrameLength < 0)) {
                      trackframe = ((long)(((this.motionClips[trackidx].LastFrame * this.motionClips[trackidx].Scale) 
                                      + this.motionClips[trackidx].StartClipFrame)));
                  }
                  else {
                      // A negative Repeat counts the clip as one length.
                      if ((this.motionClips[trackidx].Repeat < 0)) {
                          trackframe = ((long)(this.motionClips[trackidx].ClipFrameLength));
                      }
                      else {
                          trackframe = ((long)((this.motionClips[trackidx].ClipFrameLength * this.motionClips[trackidx].Repeat)));
                      }
                      trackframe = ((long)(((trackframe 
                                      * this.motionClips[trackidx].Scale) 
                                      + this.motionClips[trackidx].StartClipFrame)));
                  }
                  if ((trackframe > last)) {
                      last = trackframe;
                  }
              }
              return last;
          }
      }

      /// <summary>
      /// These raisers are virtual, so derived classes can intercept clip and blend notifications.
      /// </summary>
      protected virtual void OnAddClipData(MotionSequence seq) {
          if (AddClipData != null) {
              AddClipData(seq);
          }
      }

      protected virtual void OnRemoveClipData(MotionSequence seq) {
          if (RemoveClipData != null) {
              RemoveClipData(seq);
          }
      }
      
      protected virtual void OnAddMotionBlend(MotionBlendLink link) {
          if (AddMotionBlend != null) {
              AddMotionBlend(link);
          }
      }
      
      protected virtual void OnRemoveMotionBlend(MotionBlendLink link) {
          if (RemoveMotionBlend != null) {
              RemoveMotionBlend(link);
          }
      }
      
      public virtual void OnAddProperties_undo(MotionSequenceProperties prop) {
          if (AddProperties != null) {
              AddProperties(prop);
          }
      }
      
      /// <summary>
      /// The parameterless overloads send a fresh snapshot of this clip's current properties.
      /// </summary>
      public virtual void OnAddProperties_undo() {
          if (AddProperties != null) {
              AddProperties(new MotionSequenceProperties(this));
          }
      }
      
      public virtual void OnRemoveProperties_undo(MotionSequenceProperties prop) {
          if (RemoveProperties != null) {
              RemoveProperties(prop);
          }
      }
      
      public virtual void OnRemoveProperties_undo() {
          if (RemoveProperties != null) {
              RemoveProperties(new MotionSequenceProperties(this));
          }
      }
      
      public string ClipName {
          get;
          set;
      }
      
      public MotionSequence ParentSequence {
          get;
          set;
      }
      
      /// <summary>
      /// Setting the id updates every child clip recursively, so the whole tree reports one model.
      /// </summary>
      public override int ModelID {
          get {
              return base.ModelID;
          }
          set {
              base.ModelID = value;
              foreach (MotionSequence subclip in motionClips) {
                  subclip.ModelID = value;
              }
          }
      }
      
      /// <summary>
      /// Disposes child clips recursively, then drops the key and cached-value arrays; any later
      /// use of the instance has to call SetModelData again.
      /// </summary>
      public override void Dispose() {
          base.Dispose();
          foreach (MotionSequence subclip in motionClips) {
              subclip.Dispose();
          }
          this.motiondata = null;
          this.morphdata = null;
          this.motionlist = null;
      }
  }
}
