/*
 * Wraps an effect file as a timeline object that can be placed, keyed and rendered like an
 * accessory. The constructor builds a holder model, either from an existing .x mesh or as a
 * single-material placeholder. Bone motion lives in `sequence` and effect properties (visibility,
 * alpha, scale, blending, UI parameter values) live in `propSequence`; key frame edits keep the
 * two tracks aligned at the same frame numbers. File watchers on the effect file and its offscreen
 * effect files only raise the `Updating` flag. The next `Update` call snapshots the keyframes into
 * an in-memory MVD stream, raises events so handlers can install a rebuilt effect, then reloads
 * the keyframes. Each frame, `UpdateBoneMatricies` pushes property values into the effect's
 * parameters, and `Render` draws the offscreen targets and then either the object pass or the
 * post-process parameter update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
	class EffectObject : ModelObject
	{
		/// <summary>
		/// Property key track for the effect; `Propdata` holds the values at the current seek
		/// position, and entry 0 is the frame-0 base key that removals reset instead of deleting.
		/// </summary>
		public EffectPropertySequence propSequence;
		/// <summary>
		/// One entry per non-null effect parameter, rebuilt by SetEffect; position i must match
		/// `propSequence.Propdata.parameters[i]`, because UpdateBoneMatricies indexes both lists
		/// with the same i.
		/// </summary>
		public List<EffectParameterUI> UIParameters;
		/// <summary>
		/// Written from the file watcher's event thread and read by Update under `updatingObject`.
		/// </summary>
		private bool updating;
		public bool ApplyMainScreen { get; set; }
		/// <summary>
		/// Effect that was active before the last reload; Update puts it back when the handlers
		/// leave no usable effect.
		/// </summary>
		public MikuMikuEffect OldEffect;

		public EffectType EffectType { get; protected set; }
		/// <summary>
		/// One watcher per watched file that existed when SetEffect ran; SetEffect disposes and
		/// recreates them.
		/// </summary>
		public List<FileSystemWatcher> watchers;

		public override int ID
		{
			get
			{
				return modelid;
			}
			// The new id is copied into both sequences and every bone marker, so frame data and
			// markers carry the same model id as the object.
			set
			{
				sequence.ModelID = value;
				propSequence.ModelID = value;
				modelid = value;
				foreach(BoneMarkerControl c in bonemarkercontrols)
				{
					c.ModelID = modelid;
				}
			}
		}

		public bool Updating
		{
			get
			{
				return updating;
			}
			// Mirrored into EntireEffect so the effect also sees that a reload is pending; the
			// watcher thread sets it without taking the lock.
			set
			{
				updating = value;
				if (EntireEffect != null)
				{
					EntireEffect.Updating = updating;
				}
			}
		}
		/// <summary>
		/// Serializes Update so only one reload runs at a time.
		/// </summary>
		private Object updatingObject = new Object();

		public event EffectFileChangedHandler StartEffectChange;
		public event EffectFileChangedHandler EffectChanged;
		public event EffectFileChangedHandler EndEffectChange;

		/// <summary>
		/// Leaves all fields unset for derived types that build their own model and sequences.
		/// </summary>
		protected EffectObject()
			: base()
		{
			
		}
		/// <summary>
		/// Builds the holder model and per-bone state; the effect itself is attached later through
		/// SetEffect.
		/// </summary>
		public EffectObject(Device device, string _filename)
			: base()
		{
			modelfile = null;
			HasCenter = false;
			propSequence = new EffectPropertySequence();
			Updating = false;
			ApplyMainScreen = true;

			// The comparison is case-sensitive, so a path ending in ".X" takes the placeholder
			// branch.
			string ext = Path.GetExtension(_filename);
			string mimetype = null;
			MeshObject mesh;
			if (ext == ".x" && File.Exists(_filename))
			{
				mesh = XFileLoader.LoadMesh(device,_filename, mimetype);
				modelfile = AccessoryFile.Open(mesh);
			}
			else
			{
				// Placeholder with no geometry and exactly one material, so the effect slot array
				// below gets a single entry.
				mesh = new MeshObject();
				mesh.Name = _filename;
				mesh.Mesh = null;
				mesh.Materials = new PmxMaterial[1];
				mesh.Materials[0] = new PmxMaterial("_material","_material");
				mesh.Textures = null;
				mesh.BoundingSphere = new BoundingSphere();
				modelfile = AccessoryFile.Open(mesh);
			}

			#region MME初期化
			// One effect slot per material; all slots start empty because the object renders
			// through EntireEffect.
			effects = new MikuMikuEffect[modelfile.Materials.Length];
			for(int i = 0;i < effects.Length;i++)
			{
				effects[i] = null;
			}
			#endregion
			// `CurrentSequence` and `sequence` are the same MotionSequence, so bone selection and
			// keys share one store.
			sequence = new MotionSequence();
			CurrentSequence = sequence;
			(sequence as MotionSequence).SetModelData(modelfile);

			#region ボーン選択状態初期化
			CurrentSequence.CreateBoneSelect();
			#endregion

			#region 一次保存データ初期化
			// The array is sized by the bone count; each bone gets a stage-0 identity pose (zero
			// translation, unit quaternion), and AddStage appends one entry per extra stage.
			tempmotions = new List<MotionData>[modelfile.Bones.Length];
			for(int i = 0;i < CurrentSequence.BoneCount;i++)
			{
				tempmotions[i] = new List<MotionData>();
				tempmotions[i].Add(new MotionData(
							 new Vector3(0, 0, 0)
							, new Quaternion(0, 0, 0, 1f)
							, 0f)
							);
			}
			#endregion

			#region BoneMarkerControlの初期化
			// One screen marker per bone frame; each is added to ScreenControls so it can be
			// picked in the view.
			bonemarkercontrols = new BoneMarkerControl[modelfile.Bones.Length];
			for(int i = 0;i < modelfile.Bones.Length;i++)
			{
				bonemarkercontrols[i] = new BoneMarkerControl(device, 0f, 0f, 0f, modelfile.FrameList[i]);
				ScreenControls.Add(bonemarkercontrols[i]);
			}

			LocusBoneIndex = 0;
			#endregion

			// Only the root bone is listed as related.
			modelfile.RelatedList = new List<PmxBone>();
			modelfile.RelatedList.Add(modelfile.Bones[0]);
		}

		/// <summary>
		/// Installs an effect: disposes the previous one, rebuilds the UI parameter list and file
		/// watchers, and appends a frame-0 property key whose parameter values come from the new UI
		/// list.
		/// </summary>
		public override void SetEffect(MikuMikuEffect effect)
		{
            if (EntireEffect != null)
            {
                EntireEffect.Dispose();
            }
			UIParameters = new List<EffectParameterUI>();
			EffectType = effect.EffectType;

			// Disposing the old watchers stops change events for files of the replaced effect.
			if(watchers != null)
			{
				foreach(FileSystemWatcher w in watchers)
				{
					w.Dispose();
				}
				watchers.Clear(); 
			}
			watchers = new List<FileSystemWatcher>();
			// Only last-write changes to this exact file name raise watcher_Changed; a file that
			// does not exist gets no watcher.
			if(File.Exists(effect.EffectFileName))
			{
				FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(effect.EffectFileName));
			    watcher.NotifyFilter = NotifyFilters.LastWrite;
			    watcher.Filter = Path.GetFileName(effect.EffectFileName);
			    watcher.Changed += new FileSystemEventHandler(watcher_Changed);
			    watcher.EnableRaisingEvents = true;
				watchers.Add(watcher);
			}

			// Effect files referenced by offscreen render targets are watched as well, so editing
			// any of them triggers a reload.
			foreach (OffscreenRenderTarget target in effect.OffscreenList)
			{
				//別のEffectFileを必要とするか
				foreach (string filename in target.EffectPathList)
				{
					if (File.Exists(filename))
					{
						FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(filename));
					    watcher.NotifyFilter = NotifyFilters.LastWrite;
					    watcher.Filter = Path.GetFileName(filename);
					    watcher.Changed += new FileSystemEventHandler(watcher_Changed);
					    watcher.EnableRaisingEvents = true;
						watchers.Add(watcher);
					}
				}
			}
			// With no compiled effect, EntireEffect is not assigned, so it keeps the value
			// disposed above; Render and UpdateBoneMatricies skip a disposed effect.
			if (effect.Effect == null)
			{
				propSequence.propdatalist.Add(new EffectPropertyData(
					-1,0, true, false, false
					, 1f, 1f
					, UIParameters));

				propSequence.SetUIParameters(UIParameters);
				return;
			}
			// UI entries follow the dictionary's enumeration order, and that order fixes the
			// property parameter indices.
			if (effect.ParameterDic != null)
			{
				foreach (MMEParameter p in effect.ParameterDic.Values)
				{
					if(p != null)
					{
						EffectParameterUI ui = new EffectParameterUI(effect.Effect, p);
						UIParameters.Add(ui);
					}
				}
			}
			propSequence.SetUIParameters(UIParameters);
			propSequence.propdatalist.Add(new EffectPropertyData(
				-1, 0, true, false, false
				, 1f, 1f
				, UIParameters));
			// Assigned last, so EntireEffect stays on the old, disposed instance if any step above
			// throws.
			EntireEffect = effect;
		}

		public void RegistSharedParameters()
		{
			if(EntireEffect != null)
			{
				EntireEffect.RegistSharedParameters();
			}
		}

		/// <summary>
		/// Only sets the flag; several quick writes to the file collapse into one reload on the
		/// next Update call on the render side.
		/// </summary>
		void watcher_Changed(object sender, FileSystemEventArgs e)
		{
			Updating = true;
		}

		/// <summary>
		/// Reloads the effect while keeping its keyframes: save, swap, clear, load.
		/// </summary>
		public override void Update(float elapsedTime)
		{
			lock (updatingObject)
			{
				if (Updating)
				{
					Updating = false;
					OnStartEffectFileChange();
					try
					{
						// Snapshot of this object's keys over the full frame range (0 to
						// long.MaxValue), written before anything is disposed.
						MemoryStream stream = new MemoryStream();
						List<ModelObject> list = new List<ModelObject>();
						list.Add(this);
						MvdFile.SaveMvdFile(stream, list, null, null, 0, long.MaxValue);

						// Offscreen targets of the current effect are released before the change
						// handlers build the replacement.
						foreach (OffscreenRenderTarget r in this.EntireEffect.OffscreenList)
						{
							r.Dispose();
						}
						OldEffect = EntireEffect;
						// Handlers are expected to install a new effect, for example through
						// SetEffect, which also rebuilds UIParameters and appends another frame-0
						// property key.
						OnEffectFileChanged();
						// A null or disposed result means the swap failed, so the old effect is
						// kept; otherwise the old one is released.
						if (EntireEffect == null || EntireEffect.Disposed)
						{
							EntireEffect = OldEffect;
						}
						else
						{
							OldEffect.Dispose();
						}
						float fps;
						string header;
						propSequence.SetUIParameters(UIParameters);
						// Both tracks are cleared, which also drops the extra frame-0 key
						// SetEffect appended, and are then refilled from the snapshot against the
						// new parameter list.
						sequence.ClearAllData();
						propSequence.ClearAllData();
						stream.Seek(0, SeekOrigin.Begin);
						MvdFile.LoadMvdFile(stream, this, 0, false, out header, out fps);
						// Seeking to the current position recomputes Propdata from the reloaded
						// keys.
						propSequence.Seek(propSequence.Position);
					}
					catch (Exception)
					{
						// On any failure the reload is abandoned; finally still raises
						// EndEffectChange.
						return;
					}
					finally
					{
						OnEndEffectFileChange();
						// This also clears change notifications that arrived while the reload was
						// running.
						Updating = false;
					}
				}
			}
		}

		public override void UpdateMotion()
		{
			base.UpdateMotion();
			propSequence.UpdateMotion();
		}

		protected virtual void OnEffectFileChanged()
		{
			if (EffectChanged != null)
				EffectChanged(this);
		}

		protected virtual void OnStartEffectFileChange()
		{
			if (StartEffectChange != null)
				StartEffectChange(this);
		}

		protected virtual void OnEndEffectFileChange()
		{
			if (EndEffectChange != null)
				EndEffectChange(this);
		}

		/// <summary>
		/// Only stores the model table on the holder model; no matrices are computed here.
		/// </summary>
		public override void UpdateRelatedBoneMatricies(Dictionary<int, ModelObject> modellist)
		{
			modelfile.modellist = modellist;
		}

		/// <summary>
		/// After the base update, copies the current property values into the live effect
		/// parameters for this frame.
		/// </summary>
		public override void UpdateBoneMatricies()
		{
			base.UpdateBoneMatricies();
			if (EntireEffect != null && !EntireEffect.Disposed)
			{
				for (int i = 0; i < UIParameters.Count; i++)
				{
					// Buttons and hidden parameters are never written; a value type without a case
					// below is skipped as well.
					if (UIParameters[i].UIType != UIType.Button && UIParameters[i].Visible)
					{
						switch (UIParameters[i].ValueType)
						{
							case ParamValueType.Int:
								UIParameters[i].Parameter.Effect.SetValue(UIParameters[i].Parameter.Handle, this.propSequence.Propdata.parameters[i].GetValue<int>());
								break;
							case ParamValueType.Float:
								UIParameters[i].Parameter.Effect.SetValue(UIParameters[i].Parameter.Handle, propSequence.Propdata.parameters[i].GetValue<float>());
								break;
							case ParamValueType.Float2:
								UIParameters[i].Parameter.Effect.SetValue(UIParameters[i].Parameter.Handle, propSequence.Propdata.parameters[i].GetValue<Vector2>());
								break;
							case ParamValueType.Float3:
								UIParameters[i].Parameter.Effect.SetValue(UIParameters[i].Parameter.Handle, propSequence.Propdata.parameters[i].GetValue<Vector3>());
								break;
							case ParamValueType.Float4:
								UIParameters[i].Parameter.Effect.SetValue(UIParameters[i].Parameter.Handle, propSequence.Propdata.parameters[i].GetValue<Vector4>());
								break;
							case ParamValueType.Boolean:
								UIParameters[i].Parameter.Effect.SetValue(UIParameters[i].Parameter.Handle, propSequence.Propdata.parameters[i].GetValue<bool>());
								break;
							case ParamValueType.String:
								UIParameters[i].Parameter.Effect.SetString(UIParameters[i].Parameter.Handle, propSequence.Propdata.parameters[i].GetValue<string>());
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Both tracks report to the same pair of handlers, so listeners see motion and property
		/// edits through one channel.
		/// </summary>
		public override void SetFrameEventHandlers(FrameDataHandler addHandler, FrameDataHandler removeHandler)
		{
			sequence.AddFrameData += addHandler;
			sequence.RemoveFrameData += removeHandler;
			propSequence.AddFrameData += addHandler;
			propSequence.RemoveFrameData += removeHandler;
		}

		/// <summary>
		/// Reports every selected key of each selected bone stage, then every selected property
		/// key.
		/// </summary>
		public override void AddSelectedToAddFrameData()
		{
			MotionSequence motionseq = sequence as MotionSequence;
			for (int i = 0; i < CurrentSequence.BoneCount; i++)
			{
				for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
				{
					if (CurrentSequence.GetBoneSelect(i, j))
					{
						for (int k = 0; k < motionseq.motiondata[i][j].Count; k++)
						{
							if (motionseq.motiondata[i][j][k].Selected)
							{
								sequence.OnAddFrameData(motionseq.motiondata[i][j][k], i, j);
							}
						}
					}
				}
			}
			// Property keys go through the motion sequence's event with bone 0 and stage 0,
			// because they have no bone of their own.
			for (int i = 0; i < propSequence.propdatalist.Count; i++)
			{
				if (propSequence.propdatalist[i].Selected)
				{
					sequence.OnAddFrameData(propSequence.propdatalist[i], 0, 0);
				}
			}
		}

		/// <summary>
		/// Same walk as AddSelectedToAddFrameData, raising removal events instead.
		/// </summary>
		public override void AddSelectedToRemoveFrameData()
		{
			MotionSequence motionseq = sequence as MotionSequence;
			for (int i = 0; i < CurrentSequence.BoneCount; i++)
			{
				for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
				{
					if (CurrentSequence.GetBoneSelect(i, j))
					{
						for (int k = 0; k < motionseq.motiondata[i][j].Count; k++)
						{
							if (motionseq.motiondata[i][j][k].Selected)
							{
								sequence.OnRemoveFrameData(motionseq.motiondata[i][j][k], i, j);
							}
						}
					}
				}
			}
			for (int i = 0; i < propSequence.propdatalist.Count; i++)
			{
				if (propSequence.propdatalist[i].Selected)
				{
					sequence.OnRemoveFrameData(propSequence.propdatalist[i], 0, 0);
				}
			}
		}

		/// <summary>
		/// Puts an undone key back into its track and keeps the track sorted by frame number.
		/// </summary>
		public override void AddUndoFrameData(UndoFrameData fdata)
		{
			int index;
			if (fdata.framedata is MotionFrameData)
			{
				MotionSequence motionseq = sequence as MotionSequence;
				index = Sequencer.GetFrameNumber<MotionFrameData>(motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
				if(motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Count == 0)
				{
					motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Add(fdata.framedata as MotionFrameData);
				} else {
					// The key goes before the looked-up entry when its frame is earlier, otherwise
					// after it. For example, if the lookup returns index 1 for keys at 0, 10 and
					// 20, a key at 15 is not below 10, so it is inserted at 2.
					if(fdata.framedata.FrameNumber < motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex][index].FrameNumber)
					{
						motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(index, fdata.framedata as MotionFrameData);
					} else {
						motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(index + 1, fdata.framedata as MotionFrameData);
					}
				}
			}
			else if (fdata.framedata is EffectPropertyData)
			{
				EffectPropertySequence motionseq = propSequence;
				index = Sequencer.GetFrameNumber<EffectPropertyData>(motionseq.propdatalist, fdata.framedata.FrameNumber);
				if (motionseq.propdatalist.Count == 0)
				{
					motionseq.propdatalist.Add(fdata.framedata as EffectPropertyData);
				}
				else
				{
					if (fdata.framedata.FrameNumber < motionseq.propdatalist[index].FrameNumber)
					{
						motionseq.propdatalist.Insert(index, fdata.framedata as EffectPropertyData);
					}
					else
					{
						motionseq.propdatalist.Insert(index + 1, fdata.framedata as EffectPropertyData);
					}
				}
			}
		}

		/// <summary>
		/// Removes a key only when the entry found at its frame is the undo record's own object, so
		/// a different key at that frame stays.
		/// </summary>
		public override void RemoveUndoFrameData(UndoFrameData fdata)
		{
			int index;
			if (fdata.framedata is MotionFrameData)
			{
				MotionSequence motionseq = sequence as MotionSequence;
				index = Sequencer.GetFrameNumber<MotionFrameData>(motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
				if (motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex][index] == fdata.framedata)
					motionseq.motiondata[fdata.BoneIndex][fdata.StageIndex].RemoveAt(index);
			}
			else if (fdata.framedata is EffectPropertyData)
			{
				EffectPropertySequence motionseq = propSequence;
				index = Sequencer.GetFrameNumber<EffectPropertyData>(motionseq.propdatalist, fdata.framedata.FrameNumber);
				if (motionseq.propdatalist[index] == fdata.framedata)
					motionseq.propdatalist.RemoveAt(index);
			}
		}

		/// <summary>
		/// Column edits shift both tracks, so motion keys and property keys keep matching frame
		/// numbers.
		/// </summary>
		public override void InsertColumn(long frame,EditColumnType type)
		{
			sequence.InsertColumn(frame, type);
			propSequence.InsertColumn(frame, type);
		}

		public override void RemoveColumn(long frame, EditColumnType type)
		{
			sequence.RemoveColumn(frame, type);
			propSequence.RemoveColumn(frame, type);
		}

		/// <summary>
		/// Deletes the selected keys of one bone stage, together with the property keys at the same
		/// frames.
		/// </summary>
		public override void RemoveSelectedKeyFrame(int boneIndex, int stageId)
		{
			MotionSequence motionseq = sequence as MotionSequence;
			// Walks backwards so RemoveAt does not shift entries that have not been visited yet.
			for (int k = motionseq.motiondata[boneIndex][stageId].Count - 1; k >= 0; k--)
			{
				if (motionseq.motiondata[boneIndex][stageId][k].Selected)
				{
					if (k > 0)
					{
						int propindex = Sequencer.GetSameFrameIndex<EffectPropertyData>(propSequence.propdatalist, motionseq.motiondata[boneIndex][stageId][k].frameNumber);
						// A negative index means there is no property key at that frame; index 0,
						// the base key, is never removed here.
						if (propindex > 0)
						{
							propSequence.OnRemoveFrameData(propSequence.propdatalist[propindex], 0, 0);
							propSequence.propdatalist.RemoveAt(propindex);
						}
						motionseq.OnRemoveFrameData(motionseq.motiondata[boneIndex][stageId][k], boneIndex, stageId);
						motionseq.motiondata[boneIndex][stageId].RemoveAt(k);
					}
					else if (k == 0)
					{
						motionseq.OnRemoveFrameData(motionseq.motiondata[boneIndex][stageId][k], boneIndex, stageId);
						propSequence.OnRemoveFrameData(propSequence.propdatalist[0], 0, 0);
						motionseq.motiondata[boneIndex][stageId][0] = new MotionFrameData(
							motionseq.motiondata[boneIndex][stageId][0].boneName, motionseq.motiondata[boneIndex][stageId][0].StageID
							, 0, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1), false, true);
						propSequence.propdatalist[0] = new EffectPropertyData(
							propSequence.propdatalist[0].ModelID, 0, true, false, false, 1f, 1f, UIParameters
							);
						motionseq.OnAddFrameData(motionseq.motiondata[boneIndex][stageId][k], boneIndex, stageId);
						propSequence.OnAddFrameData(propSequence.propdatalist[0], 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// Same rules as RemoveSelectedKeyFrame for one frame: a negative index from the lookup
		/// leaves both tracks untouched.
		/// </summary>
		public override void RemoveKeyFrame(int boneIndex, int stageId, long frame)
		{
			MotionSequence motionseq = sequence as MotionSequence;
			int index_motion = Sequencer.GetSameFrameIndex<MotionFrameData>(motionseq.motiondata[boneIndex][stageId], frame);
			if (index_motion == 0)
			{
				motionseq.OnRemoveFrameData(motionseq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
				propSequence.OnRemoveFrameData(propSequence.propdatalist[0], 0, 0);
				motionseq.motiondata[boneIndex][stageId][0] = new MotionFrameData(
					motionseq.motiondata[boneIndex][stageId][0].boneName, motionseq.motiondata[boneIndex][stageId][0].StageID
					, 0, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1), false, true);
				propSequence.propdatalist[0] = new EffectPropertyData(
					propSequence.propdatalist[0].ModelID, 0, true, false, false, 1f, 1f, UIParameters
					);
				motionseq.OnAddFrameData(motionseq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
				propSequence.OnAddFrameData(propSequence.propdatalist[0], 0, 0);
			}
			else if (index_motion > 0)
			{
				int index_prop = Sequencer.GetSameFrameIndex<EffectPropertyData>(propSequence.propdatalist, frame);
				if (index_prop > 0)
				{
					propSequence.OnRemoveFrameData(propSequence.propdatalist[index_prop], 0, 0);
					propSequence.propdatalist.RemoveAt(index_prop);
				}
				motionseq.OnRemoveFrameData(motionseq.motiondata[boneIndex][stageId][index_motion], boneIndex, stageId);
				motionseq.motiondata[boneIndex][stageId].RemoveAt(index_motion);
			}
		}

		public override void ClearFrames()
		{
			sequence.ClearFrames();
			propSequence.ClearFrames();
		}

		/// <summary>
		/// Property keys are tied to stage 0, the stage whose registration writes them, so clearing
		/// another stage leaves them in place.
		/// </summary>
		public override void ClearFrames(int boneIndex, int stageId)
		{
			sequence.ClearFrames(boneIndex, stageId);
			if(stageId == 0)
			{
				propSequence.ClearFrames();
			}
		}

		public override void ClearAllData()
		{
			sequence.ClearAllData();
			propSequence.ClearAllData();
		}

		/// <summary>
		/// Collects the chosen keys of one bone stage (all of them when force is set) plus the
		/// property keys at the same frames. It returns null for a bone or stage past the end, or
		/// when nothing is chosen.
		/// </summary>
		public override CopiedData GetSelectedKeyFrames(int boneIndex, int stageId, bool force)
		{
			if (boneIndex >= this.Bones.Length || stageId >= sequence.StageCount[boneIndex])
			{
				return null;
			}
			FrameData f;
			// Nesting is model id, then item type, then item name, then stage id, then the list of
			// keys.
			Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> ret
				= new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();
			List<FrameData> bList = new List<FrameData>();
			List<FrameData> pList = new List<FrameData>();
			MotionSequence mseq = sequence as MotionSequence;
			int index;
			for (int i = 0; i < mseq.motiondata[boneIndex][stageId].Count; i++)
			{
				if (force || mseq.motiondata[boneIndex][stageId][i].Selected)
				{
					f = mseq.motiondata[boneIndex][stageId][i];
					f.ModelID = this.ID;
					f.Name = modelfile.Bones[boneIndex].Name;
					f.Type = FrameItemType.Bone;
					bList.Add(f);
					index = Sequencer.GetSameFrameIndex<EffectPropertyData>(this.propSequence.propdatalist, f.FrameNumber);
					if (index >= 0)
					{
						f = this.propSequence.propdatalist[index];
						f.ModelID = this.ID;
						f.Type = FrameItemType.EffectProperty;
						pList.Add(f);
					}
				}
			}
			// Once anything is collected, both the bone and the property branches are created,
			// even if one of their lists is empty.
			if (bList.Count + pList.Count > 0)
			{
				ret.Add(this.ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());

				ret[this.ID].Add(FrameItemType.Bone, new Dictionary<string, Dictionary<int, List<FrameData>>>());
				ret[this.ID][FrameItemType.Bone].Add(modelfile.Bones[boneIndex].Name, new Dictionary<int, List<FrameData>>());
				ret[this.ID][FrameItemType.Bone][modelfile.Bones[boneIndex].Name].Add(stageId, bList);

				ret[this.ID].Add(FrameItemType.EffectProperty, new Dictionary<string, Dictionary<int, List<FrameData>>>());
				// Property keys are filed under the bone name with "_prop" appended and stage 0.
				ret[this.ID][FrameItemType.EffectProperty].Add(modelfile.Bones[boneIndex].Name + "_prop", new Dictionary<int, List<FrameData>>());
				ret[this.ID][FrameItemType.EffectProperty][modelfile.Bones[boneIndex].Name + "_prop"].Add(0, pList);

				// Carries the marker position and the number of bone keys.
				return new CopiedData(ret, modelfile.FrameList[boneIndex].Position, bList.Count);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Moves one key by dx frames by replacing it with a shifted clone, and moves the property
		/// key at the old frame by the same amount; the list is not re-sorted here.
		/// </summary>
		public override void MoveKeyFrame(int boneIndex, int stageId, int frameindex, long dx)
		{
			MotionSequence seq = sequence as MotionSequence;
			long lastframe;
			MotionFrameData oldd, newd;
			oldd = seq.motiondata[boneIndex][stageId][frameindex].Clone();
			newd = seq.motiondata[boneIndex][stageId][frameindex].Clone();
			lastframe = oldd.frameNumber;
			newd.frameNumber += dx;
			seq.motiondata[boneIndex][stageId][frameindex] = newd;

			int propindex = Sequencer.GetSameFrameIndex<EffectPropertyData>(propSequence.propdatalist, lastframe);
			if (propindex >= 0)
			{
				EffectPropertyData d = propSequence.propdatalist[propindex];
				int propnextindex = Sequencer.GetSameFrameIndex<EffectPropertyData>(propSequence.propdatalist, (d.frameNumber + dx));
				d.frameNumber += dx;
				// When another property key already sits at the target frame, it is dropped. For
				// example, with keys at 0, 10 and 30, moving 10 by +20 overwrites it as 30 and
				// removes the old 30. The dx != 0 check stops a zero move from deleting the key
				// itself, since its own index would match.
				if (dx != 0 && propnextindex >= 0)
				{
					propSequence.propdatalist[propindex] = d;
					propSequence.propdatalist.RemoveAt(propnextindex);
				}
				else
				{
					propSequence.propdatalist[propindex] = d;
				}
			}
		}

		/// <summary>
		/// The property track is rescaled only together with bone 0, so a call for any other bone
		/// leaves property keys in place.
		/// </summary>
		public override void MultiplyTimeLine(int boneidx,int sidx, long start, long end, float rate)
		{
			Sequencer.MultiplyTimeline<MotionFrameData>((sequence as MotionSequence).motiondata[boneidx][sidx], start, end, rate);
			if (boneidx == 0)
			{
				Sequencer.MultiplyTimeline<EffectPropertyData>(this.propSequence.propdatalist, start, end, rate);
			}
		}

		/// <summary>
		/// Adds one stage only when stageid exceeds the current stage count, for example count 1
		/// with stageid 2. Selection state and an identity temporary motion are added with it so
		/// every per-stage array stays the same length.
		/// </summary>
		public override void AddStage(int boneindex, int stageid)
		{
			if (stageid > sequence.StageCount[boneindex])
			{
				sequence.AddStage(boneindex);
				CurrentSequence.AddBoneLayerSelect(boneindex);
				tempmotions[boneindex].Add(new MotionData(
											 new Vector3(0, 0, 0)
											, new Quaternion(0, 0, 0, 1f)
											, 0f)
											);
			}
		}

		/// <summary>
		/// VMD data is not imported for effect objects; this always returns null.
		/// </summary>
		public override VmdData ImportVmdFile(VmdData vmddata, long startframe, float rate)
		{
			return null;
		}

		/// <summary>
		/// Always returns null, so nothing is selected from VMD data.
		/// </summary>
		public override Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> SelectFromVmdFile(VmdData vmddata)
		{
			return null;
		}

		public override void SelectAllBones(bool select)
		{
			for (int i = 0; i < CurrentSequence.BoneCount; i++)
			{
				bonemarkercontrols[i].Selected = select;
				for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
				{
					CurrentSequence.SetBoneSelect(i, j, select);
				}
			}
		}

		public override void SetTemporaryMotion(int index, int stage, MotionData mdata)
		{
			sequence.SetTemporaryMotion(index, stage, mdata);
		}

		/// <summary>
		/// Only effect property data is accepted; any other property type is ignored.
		/// </summary>
		public override void SetTemporaryProperty(PropertyData propdata)
		{
			if (propdata is EffectPropertyData)
			{
				propSequence.SetTemporary(propdata as EffectPropertyData);
			}
		}

		/// <summary>
		/// Returns the values at the current seek position, not a stored key.
		/// </summary>
		public override PropertyData GetCurrentProperty()
		{
			return propSequence.Propdata;
		}

		public void ClearAllMotion()
		{
			sequence.ClearAllData();
			propSequence.ClearAllData();
		}

		/// <summary>
		/// Keys the temporary pose of every selected bone stage at _position, and writes one
		/// property key if any stage 0 was selected.
		/// </summary>
		public override void RegistCurrentFrame(long _position, Camera camera, LightInfo light)
		{
			//モデルの基本情報を取得
			MotionData motion;
			bool propflag = false;            // モデル全体情報が変更されていなければEffectデータを変更しない
			for (int i = 0; i < modelfile.Bones.Length; i++)
			{
				for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
				{
					if (CurrentSequence.GetBoneSelect(i, j))
					{
						// The Dirty flag is cleared on a copy that is written back, so the stored
						// temporary motion is marked as registered.
						motion = tempmotions[i][j];
						motion.Dirty = false;
						tempmotions[i][j] = motion;
						sequence.RegistCurrentFrame(i, j, _position, motion, light).ModelID = this.ID;
						if (j == 0)
						{
							propflag = true;
						}
					}
				}
			}
			if (propflag)
			{
				propSequence.RegistCurrentProperty(_position);
			}
		}

		/// <summary>
		/// A stage-0 registration also records a property key at the same position, ahead of the
		/// motion key.
		/// </summary>
		public override FrameData RegistFrame(int index, int stage, long position, Camera camera, LightInfo light)
		{
			if (stage == 0)
			{
				propSequence.RegistCurrentProperty(position);
			}
			return sequence.RegistCurrentFrame(index, stage, position, tempmotions[index][stage], light);
		}

		/// <summary>
		/// With stage 0 and no pdata, the property taken from the track at that frame is
		/// registered, which turns it into an explicit key; types other than effect property data
		/// are ignored.
		/// </summary>
		public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata, PropertyData pdata)
		{
			sequence.RegistFrame(boneindex, stage, frame, mdata);
			if (stage == 0)
			{
				if (pdata == null)
				{
					pdata = propSequence.GetProperty(frame);
					if (pdata is EffectPropertyData)
					{
						propSequence.RegistProperty(pdata as EffectPropertyData);
					}
				}
				else
				{
					if (pdata is EffectPropertyData)
					{
						propSequence.RegistProperty(pdata as EffectPropertyData);
					}
				}
			}
		}

		public override void ClearControlSelections()
		{
			foreach (BoneMarkerControl c in bonemarkercontrols)
			{
				c.Selected = false;
			}
		}

		/// <summary>
		/// A negative frame skips seeking but still applies the current values; with update false,
		/// the holder model is posed without motion.
		/// </summary>
		public override void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime, bool update)
		{
			if (update)
			{
				if (currentFrame >= 0)
				{
					sequence.Seek(currentFrame);
					propSequence.Seek(currentFrame);
				}
				modelfile.MotionBeforePhysics(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
			}
			else
			{
				modelfile.MotionBeforePhysicsWithoutMotion(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
			}
		}

		/// <summary>
		/// Always seeks both tracks to the given time before posing.
		/// </summary>
		public override void UpdateBeforePhysics_Absolute(PhysicsContext physics, double current, float motionElapsedTime, float physicsElapsedTime)
		{
			sequence.Seek(current);
			propSequence.Seek(current);
			modelfile.MotionBeforePhysics(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
		}

		public override void MotionBeforePhysics(float motionElapsedTime)
		{
			modelfile.MotionBeforePhysics(sequence.motionvalues, sequence.morphvalues, propSequence.Propdata);
		}

		public override void UpdatePhysics(PhysicsContext physics, float physicsElapsedTime)
		{
			modelfile.UpdatePhysics(physics, physicsElapsedTime);
		}

		public override void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime)
		{

		}

		/// <summary>
		/// Applies only the given bone motions; morph values and properties are passed as null.
		/// </summary>
		public override void UpdateMotion(MotionData[] motionlist, float[] morphvalues)
		{
			modelfile.MotionBeforePhysics (motionlist, null, null);
		}

		/// <summary>
		/// Projects the root frame into window pixels for marker 0. For example, clip x = 0 and y =
		/// 0 in a 1280x720 window give (640, 360), and y = 1 maps to the top row; clip z is kept as
		/// depth.
		/// </summary>
		public override void UpdateControl(float elapsedTime, Camera camera, System.Drawing.Size windowsize)
		{
			base.UpdateControl(elapsedTime, camera, windowsize);
			Matrix worldViewProj = camera.View * camera.Projection;
			Vector3 v = Vector3.TransformCoordinate(modelfile.FrameList[0].Position, worldViewProj);

			bonemarkercontrols[0].Location = new Vector3(
				(v.X + 1f) * (float)windowsize.Width / 2f,
				(1f - v.Y) * (float)windowsize.Height / 2f,
				v.Z);
			bonemarkercontrols[0].ChildBoneLocation = bonemarkercontrols[0].Location;
		}

		/// <summary>
		/// Also reinitializes the holder model's rigid bodies and raises the property change, so UI
		/// bound to properties refreshes after a jump.
		/// </summary>
		public override void Seek(double frame)
		{
			sequence.Seek(frame);
			propSequence.Seek(frame);
			modelfile.InitializeRigids(false);
			OnChangeProperty();
		}

		/// <summary>
		/// Returns the surface that later drawing should target, which the offscreen passes may
		/// have replaced.
		/// </summary>
		public override MMESurface Render(RenderData renderdata, MMESurface currentSurface)
		{
			if(propSequence.Propdata.visible && renderdata.EnableEffect)
			{
				if (this.EntireEffect != null && !this.EntireEffect.Disposed)
				{
					//先にオフスクリーン描画を行う
					if (EffectType != EffectType.PostEffect)
					{
						// Each offscreen target receives the surface returned by the previous one;
						// post effects skip this here and run their targets in StartPostEffect
						// instead.
						for (int i = 0; i < EntireEffect.OffscreenList.Count; i++)
						{
							currentSurface = EntireEffect.OffscreenList[i].Render(
								renderdata.renderpanel.characterRenderData, renderdata.renderpanel.modellist, currentSurface);
						}
					}

					//次にポストエフェクトを処理する
					if ((EntireEffect.ScriptClass & MME_ScriptClass.Object) > 0
							&& EntireEffect.ScriptOrder == MME_ScriptOrder.Postprocess)
					{
						PmxMaterial mat;
						for (int i = 0; i < modelfile.Materials.Length; i++)
						{
							mat = modelfile.Materials[i].Clone();
							// Material alpha is scaled by the property alpha and halved again in
							// translucent mode. For example, 0.8 with property alpha 0.5 gives
							// 0.4, and 0.2 when translucent.
							mat.Diffuse.Alpha *= propSequence.Propdata.alpha;
							if (renderdata.renderpanel.Translucently)
							{
								mat.Diffuse.Alpha *= 0.5f;
							}
							if (EntireEffect.ParameterDic != null)
							{
								foreach (string key in this.EntireEffect.ParameterDic.Keys)
								{
									EntireEffect.ParameterDic[key].Update(this, this, renderdata, mat);
								}
							}
						}
					}
					else
					{
						if (modelfile.HasMesh)
						{
							renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.WorldViewProjMatrix, this.WorldMatrix * renderdata.Camera.View * renderdata.Camera.Projection);
							renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.ViewMatrix, renderdata.Camera.View);
							renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.WorldMatrix, this.WorldMatrix);

							renderdata.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
							// Additive blending adds the source weighted by its alpha onto the
							// target; otherwise a standard alpha blend is used.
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

							PmxMaterial mat;
							for (int i = 0; i < modelfile.Materials.Length; i++)
							{
								mat = modelfile.Materials[i].Clone();
								mat.Diffuse.Alpha *= propSequence.Propdata.alpha;
								if (renderdata.renderpanel.Translucently)
								{
									mat.Diffuse.Alpha *= 0.5f;
								}
								if (EntireEffect != null)
								{
									MME_MMDPass pass = MME_MMDPass.Object;
									// The surface's NeedRtDispose flag is cleared only for the
									// duration of the effect call and then restored to the
									// caller's value.
									bool disposeflag = currentSurface.NeedRtDispose;
									currentSurface.NeedRtDispose = false;
									EntireEffect.Render(this, i, mat, 0, pass, renderdata, currentSurface);
									currentSurface.NeedRtDispose = disposeflag;
								}
							}
						}
						// The effect may leave its own render target or depth buffer bound, so the
						// surface's target and depth stencil are rebound before returning.
						if (renderdata.renderpanel.Device.GetRenderTarget(0) != currentSurface.RenderTarget
							&& !currentSurface.RenderTarget.Disposed)
						{
							renderdata.renderpanel.Device.SetRenderTarget(0, currentSurface.RenderTarget);
						}
						if (renderdata.renderpanel.Device.DepthStencilSurface != currentSurface.DepthStencil)
						{
							renderdata.renderpanel.Device.DepthStencilSurface = currentSurface.DepthStencil;
						}
					}
				}
			}
			return currentSurface;
		}

		/// <summary>
		/// Draws each material into the shadow depth buffer, only when the object is visible and
		/// casts shadows.
		/// </summary>
		public override void RenderDepthBuffer(RenderData renderdata, DepthRenderEffectData effect,int TechniqueIndex, bool drawnormal, LightObject light, MMESurface currentSurface)
		{
			if (propSequence.Propdata.visible && propSequence.Propdata.shadow)
			{
				if (modelfile.HasMesh)
				{
					int pass = 0;
					effect.effect.Technique = effect.effect.GetTechnique(TechniqueIndex);
					effect.effect.Begin();
					effect.effect.SetValue(effect.WorldViewProjMatrix, this.WorldMatrix * light.WorldViewProjMatrix);

					PmxMaterial mat;
					for (int i = 0; i < modelfile.Materials.Length; i++)
					{
						pass = 0;
						mat = modelfile.Materials[i];
						effect.effect.SetValue(effect.MaterialDiffuse, mat.Diffuse);
						if (mat.UseTexture)
						{
							// Pass index is 0, plus 3 when textured, plus 6 for soft shadows on a
							// non-8-bit target format. For example, a textured material with soft
							// shadows uses pass 9.
							pass += 3;
							effect.effect.SetTexture(effect.ObjectTexture, modelfile.Textures[mat.TextureIndex]);
						}
						if (renderdata.renderpanel.SoftSelfShadow && renderdata.renderpanel.FloatingTextureFormat != Format.A8R8G8B8)
						{
							pass += 6;
						}
						effect.effect.BeginPass(pass);
						if (modelfile.Palettes[0].Mesh != null)
						{
							modelfile.Palettes[0].Mesh.DrawSubset(i);
						}
						effect.effect.EndPass();
					}
					effect.effect.End();
				}
			}
		}

		/// <summary>
		/// Draws only the materials that the offscreen target assigns to effectID; modelEffectList
		/// must contain this object's id.
		/// </summary>
		public override void RenderOffscreen(ModelObject parentEffect,int effectID, MikuMikuEffect effect, RenderData renderdata, MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList)
		{
		    if (propSequence.Propdata.visible && effect != null && !effect.Disposed)
			{
                if (modelfile.HasMesh)
                {
					renderdata.Device.SetRenderState(RenderState.DepthBias, 0);
					renderdata.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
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

					PmxMaterial mat;
                    for (int i = 0; i < modelfile.Materials.Length; i++)
                    {
                        mat = modelfile.Materials[i].Clone();
                        mat.Diffuse.Alpha *= propSequence.Propdata.alpha;
                        if (renderdata.renderpanel.Translucently)
                        {
                            mat.Diffuse.Alpha *= 0.5f;
                        }

                        if (modelEffectList[this.ID].MaterialEffectIndexList != null
                            && modelEffectList[this.ID].MaterialEffectIndexList[i] == effectID)
                        {
                            if (effect != null)
                            {
                                effect.RenderOffscreen(parentEffect, this, i,
                                    mat, MME_MMDPass.Object, renderdata, surface);
                            }
                            else
                            {
								DefaultRender(renderdata, mat, i);
                            }
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Runs the offscreen targets, then starts the post effect for each material, chaining the
		/// returned surface. An invisible object returns the input surface unchanged, and
		/// EntireEffect must be set.
		/// </summary>
		public MMESurface StartPostEffect(RenderData renderdata, MMESurface currentSurface)
		{
			MMESurface retsurface = currentSurface;
			if (propSequence.Propdata.visible)
			{
				if (!EntireEffect.Effect.Disposed)
				{
					for (int i = 0; i < EntireEffect.OffscreenList.Count; i++)
					{
						currentSurface = EntireEffect.OffscreenList[i].Render(
							renderdata.renderpanel.characterRenderData, renderdata.renderpanel.modellist, currentSurface);
					}
					PmxMaterial mat;
					for (int i = 0; i < modelfile.Materials.Length; i++)
					{
						mat = modelfile.Materials[i].Clone();
						mat.Diffuse.Alpha *= propSequence.Propdata.alpha;
						// Unlike Render, no translucent halving of alpha is applied in the
						// post-effect path.
						retsurface = EntireEffect.StartPostEffect(this, i, mat, renderdata, currentSurface, retsurface);
					}
				}
				else
				{
					return currentSurface;
				}
			}
			return retsurface;
		}

		/// <summary>
		/// Closes the per-material post effect begun by StartPostEffect, with the same alpha
		/// scaling.
		/// </summary>
		public void EndPostEffect(RenderData renderdata)
		{
			if (propSequence.Propdata.visible)
			{
				PmxMaterial mat;
				for (int i = 0; i < modelfile.Materials.Length; i++)
				{
					mat = modelfile.Materials[i].Clone();
					mat.Diffuse.Alpha *= propSequence.Propdata.alpha;
					EntireEffect.EndPostEffect(this, i, mat, renderdata);
				}
			}
		}

        public override void OnLostDevice(bool updateEffectTexture)
        {
            base.OnLostDevice(updateEffectTexture);
		}

		public override void OnResetDevice(Device device, bool updateEffectTexture)
        {
            base.OnResetDevice(device, updateEffectTexture);
		}

		/// <summary>
		/// A user rename wins when set; otherwise the effect file name without extension is used.
		/// With no effect, the name follows the UI language.
		/// </summary>
		public override String DisplayName
		{
			get
			{
				if (EntireEffect != null)
				{
					if (this.NameChanged && !String.IsNullOrEmpty(this.ChangedName))
					{
						return this.ChangedName;
					}
					return Path.GetFileNameWithoutExtension(EntireEffect.EffectFileName);
				}
				else
				{
					if (SystemController.Language == Language.ja)
					{
						return Name;
					}
					else
					{
						return EnglishName;
					}
				}
			}
		}

		public override Matrix WorldMatrix
		{
			// Uniform scale of 10 times the property scale, so a scale of 0.5 gives 5, applied
			// before the root frame transform.
			get { return Matrix.Scaling(10f * propSequence.Propdata.scale, 10f * propSequence.Propdata.scale, 10f * propSequence.Propdata.scale) * modelfile.FrameList[0].CombinedMatrix; }
		}

		public override Vector3 ObjectPosition
		{
			get
			{
				return modelfile.FrameList[0].Position;
			}
		}

		/// <summary>
		/// Returns the depth after the perspective divide; when w is 0 it returns 0 instead of
		/// dividing.
		/// </summary>
		public override float GetZPosition(Camera camera)
		{
			Vector4 v = Vector3.Transform(ObjectPosition, camera.View * camera.Projection);
			if (v.W == 0)
			{
				return 0f;
			}
			return v.Z / v.W;
		}

		public override float Scaling
		{
			get
			{
				// Objects built through the protected constructor may have no property track; they
				// report a scale of 1.
				if (this.propSequence == null)
				{
					return 1f;
				}
				return this.propSequence.Propdata.scale;
			}
		}

		public override bool Visible
		{
			get
			{
				// Reports false until a property track with current data exists.
				if (this.propSequence == null || this.propSequence.Propdata == null)
				{
					return false;
				}
				return this.propSequence.Propdata.visible;
			}
		}

		public override BoundingSphere BoundingSphere
		{
			get { return modelfile.BoundingSphere; }
		}

		public override long LastFrame
		{
			get
			{
                // Counts only motion keys; property keys beyond that frame do not extend it.
                return this.sequence.LastFrame;
			}
		}

		/// <summary>
		/// Releases the holder model, the effect and every file watcher, and clears EntireEffect so
		/// the render paths skip it afterwards.
		/// </summary>
		public override void Dispose(PhysicsContext physics)
		{
            base.Dispose(physics);
			modelfile.Dispose(physics);
			if (EntireEffect != null)
			{
				EntireEffect.Dispose();
			}
			EntireEffect = null;
			if (this.watchers != null)
			{
				foreach (FileSystemWatcher f in this.watchers)
				{
					if(f != null)
						f.Dispose();
				}
			}
		}
	}
}
