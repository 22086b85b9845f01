/*
 * Represents a scene light as a one-bone model object with two keyframe stores. LightSequence
 * holds position and ambient keys under bone 0, stage 0, and LightPropertySequence holds the
 * enable flag. Most edits, including clearing, column insert or remove, key deletion and ID
 * changes, are applied to both stores so a motion key and a property key at the same frame are
 * handled together. Undo and redo dispatch on the frame data's runtime type, and deleting the
 * frame-0 key resets it to defaults instead of removing it. Seeking drives both stores; Visible,
 * WorldMatrix and ObjectPosition then read the seeked values, while rendering and physics hooks do
 * nothing.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
	// ライト
	// ボーン数は1(中心)に固定
	internal class LightObject : ModelObject
	{
		// ライトID
		public int lightID
		{
			get;
			protected set;
		}

		// 描画スクリーンに対して選択されているかどうか
		public bool Selected
		{
			get;
			set;
		}

		// デフォルトで使用可能かどうか
		internal bool DefaultEnable
		{
			get;
			set;
		}


		// 変換行列群
		internal Matrix World { get; set; }				// ワールド行列
		internal Matrix View { get; set; }				// ビュー行列
		internal Matrix Projection { get; set; }			// 射影行列
		internal Matrix WorldViewProjMatrix { get; set; }	// スクリーン → オブジェクトの行列

		internal float zNear { get; set; }
		internal float zFar { get; set; }
		internal float Distance { get; set; }

		public LightPropertySequence propSequence;

		public LightObject(Device device, int _lightID, bool enable)
		{
			lightID = _lightID;
			modelfile = null;
			HasCenter = false;
			Selected = false;
			DefaultEnable = enable;

			WorldViewProjMatrix = Matrix.Identity;

			// モーションシーケンスをライト関数専用の物にする
			sequence = new LightSequence();
			// CurrentSequence points at the same light sequence, so ClearControlSelections and
			// SelectFirstTrack act on it.
			CurrentSequence = sequence;

			propSequence = new LightPropertySequence(enable);
			// Seeds a frame-0 property entry with model ID -1; RemoveKeyFrame and
			// RemoveSelectedKeyFrame index propdatalist[0] directly.
			propSequence.propdatalist.Add(new LightPropertyData(-1, 0L, enable));

			bonemarkercontrols = new BoneMarkerControl[0];
		}

		// フレームデータの追加・削除イベントハンドラを登録する
		public override void SetFrameEventHandlers(FrameDataHandler addHandler, FrameDataHandler removeHandler)
		{
			// Both stores report to the same handlers, so undo and redo records cover motion and
			// property keys alike.
			sequence.AddFrameData += addHandler;
			sequence.RemoveFrameData += removeHandler;

			propSequence.AddFrameData += addHandler;
			propSequence.RemoveFrameData += removeHandler;
		}

		//----------------------- キーフレーム選択・削除

		// 現在表示中のシーケンス上で選択されている項目をRedo/Undoに追加する
		public override void AddSelectedToAddFrameData()
		{
			LightSequence seq = sequence as LightSequence;

			// Only bone 0, stage 0 is scanned, since the light has one bone.
			for (int i = 0; i < seq.motiondata[0][0].Count; i++)
			{
				if (seq.motiondata[0][0][i].Selected)
				{
					sequence.OnAddFrameData(seq.motiondata[0][0][i], 0, 0);
				}
			}
			for (int i = 0; i < propSequence.propdatalist.Count; i++)
			{
				if (propSequence.propdatalist[i].Selected)
				{
					// Property keys are raised through the motion sequence's event too, with bone
					// and stage 0, so they reach the same handler.
					sequence.OnAddFrameData(propSequence.propdatalist[i], 0, 0);
				}
			}
		}

		// 現在表示中のシーケンス上で選択されている項目をRedo/Undoから取り除く
		public override void AddSelectedToRemoveFrameData()
		{
			LightSequence seq = sequence as LightSequence;

			for (int i = 0; i < seq.motiondata[0][0].Count; i++)
			{
				if (seq.motiondata[0][0][i].Selected)
				{
					sequence.OnRemoveFrameData(seq.motiondata[0][0][i], 0, 0);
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

		public override void AddUndoFrameData(UndoFrameData fdata)
		{
			int idx;
			// Restores a frame according to its runtime type; frame data of any other type is
			// ignored.
			if (fdata.framedata is LightFrameData)
			{
				LightSequence seq = sequence as LightSequence;
				idx = Sequencer.GetFrameNumber(seq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);

				// An empty list has no key to place against, so the frame is simply appended.
				if (seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Count == 0)
				{
					seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Add(fdata.framedata as LightFrameData);
				}
				else
				{
					// The frame goes before or after the located key to keep the list ordered,
					// e.g. with keys 0, 10 and 20 and idx at key 10, restoring frame 15 inserts at
					// idx + 1, giving 0, 10, 15, 20.
					if (fdata.framedata.FrameNumber < seq.motiondata[fdata.BoneIndex][fdata.StageIndex][idx].FrameNumber)    // 表示位置より以前
					{
						seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(idx, fdata.framedata as LightFrameData);
					}
					else                                                      // 表示位置より以降
					{
						seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(idx + 1, fdata.framedata as LightFrameData);
					}
				}
			}
			else if (fdata.framedata is LightPropertyData)
			{
				LightPropertySequence palettedata = propSequence;
				// Same placement logic as above, applied to the property list.
				idx = Sequencer.GetFrameNumber(palettedata.propdatalist, fdata.framedata.FrameNumber);

				if (palettedata.propdatalist.Count == 0)
				{
					palettedata.propdatalist.Add(fdata.framedata as LightPropertyData);
				}
				else
				{
					if (fdata.framedata.FrameNumber < palettedata.propdatalist[idx].FrameNumber)    // 表示位置より以前
					{
						palettedata.propdatalist.Insert(idx, fdata.framedata as LightPropertyData);
					}
					else                                                      // 表示位置より以降
					{
						palettedata.propdatalist.Insert(idx + 1, fdata.framedata as LightPropertyData);
					}
				}
			}
		}

		public override void RemoveUndoFrameData(UndoFrameData fdata)
		{
			int idx;
			if (fdata.framedata is LightFrameData)
			{
				LightSequence seq = sequence as LightSequence;
				idx = Sequencer.GetFrameNumber(seq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);

				// The entry is removed only when the key found at that frame compares equal to the
				// undo record's frame data; otherwise the list is left unchanged.
				if (seq.motiondata[fdata.BoneIndex][fdata.StageIndex][idx] == fdata.framedata)
				{
					seq.motiondata[fdata.BoneIndex][fdata.StageIndex].RemoveAt(idx);
				}
			}
			else if (fdata.framedata is LightPropertyData)
			{
				LightPropertySequence palettedata = propSequence;
				idx = Sequencer.GetFrameNumber(palettedata.propdatalist, fdata.framedata.FrameNumber);

				if (palettedata.propdatalist[idx] == fdata.framedata)
				{
					palettedata.propdatalist.RemoveAt(idx);
				}
			}
		}

		public override void InsertColumn(long frame, EditColumnType type)
		{
			// Column edits go to both stores so motion and property keys keep the same frame
			// numbers.
			sequence.InsertColumn(frame, type);
			propSequence.InsertColumn(frame, type);
		}

		public override void RemoveColumn(long frame, EditColumnType type)
		{
			sequence.RemoveColumn(frame, type);
			propSequence.RemoveColumn(frame, type);
		}

		// 現在のキーフレームのうち選択されているものを削除する
		public override void RemoveSelectedKeyFrame(int boneIndex, int stageId)
		{
			int idx;
			LightSequence motionSeq = sequence as LightSequence;
			// Walks backwards so RemoveAt does not shift indices that are still to be visited.
			for (int i = motionSeq.motiondata[boneIndex][stageId].Count - 1; i >= 0; i--)
			{
				if (motionSeq.motiondata[boneIndex][stageId][i].Selected)
				{
					if (i > 0)
					{

						// Deletes the property key at the same frame as the motion key; idx > 0
						// skips both a missing match and the frame-0 property entry.
						idx = Sequencer.GetSameFrameIndex(propSequence.propdatalist, motionSeq.motiondata[boneIndex][stageId][i].frameNumber);
						if (idx > 0)
						{
							propSequence.OnRemoveFrameData(propSequence.propdatalist[idx], 0, 0);
							propSequence.propdatalist.RemoveAt(idx);
						}
						motionSeq.OnRemoveFrameData(motionSeq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
						motionSeq.motiondata[boneIndex][stageId].RemoveAt(i);
					}
					else if (i == 0)
					{
						// The frame-0 key is never removed. It is swapped for a default one, with
						// remove events fired before and add events after so undo records the
						// replacement.
						motionSeq.OnRemoveFrameData(motionSeq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
						propSequence.OnRemoveFrameData(propSequence.propdatalist[0], 0, 0);

						// The reset motion key keeps its StageID but takes the default position
						// and ambient at frame 0.
						motionSeq.motiondata[boneIndex][stageId][0] = new LightFrameData(motionSeq.motiondata[boneIndex][stageId][0].StageID, 0L, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
						// The reset property key keeps its model ID and enable flag.
						propSequence.propdatalist[0] = new LightPropertyData(propSequence.propdatalist[0].ModelID, 0L, propSequence.propdatalist[0].Enable);

						motionSeq.OnAddFrameData(motionSeq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
						propSequence.OnAddFrameData(propSequence.propdatalist[0], 0, 0);
					}
				}
			}
		}

		// 現在のキーフレームから、指定したフレーム番号の物を削除する
		// フレーム0のデータは削除できないため、そのデータのみ取り出して初期化する
		public override void RemoveKeyFrame(int boneIndex, int stageId, long frame)
		{
			LightSequence motionSeq = sequence as LightSequence;
			int idx = Sequencer.GetSameFrameIndex(motionSeq.motiondata[boneIndex][stageId], frame);

			// Frame 0 is reset in place, as in RemoveSelectedKeyFrame.
			if (idx == 0)    // 削除対象が0フレームの場合は、取り出して初期化する
			{
				motionSeq.OnRemoveFrameData(motionSeq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
				propSequence.OnRemoveFrameData(propSequence.propdatalist[0], 0, 0);
				motionSeq.motiondata[boneIndex][stageId][0] = new LightFrameData(motionSeq.motiondata[boneIndex][stageId][0].StageID, 0L, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
				propSequence.propdatalist[0] = new LightPropertyData(propSequence.propdatalist[0].ModelID, 0L, propSequence.propdatalist[0].Enable);
				motionSeq.OnAddFrameData(motionSeq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
				propSequence.OnAddFrameData(propSequence.propdatalist[0], 0, 0);
			}
			else if (idx > 0)   // それ以外は、削除する
			{
				// The property key at the same frame is deleted too, except the one at index 0.
				int idxps = Sequencer.GetSameFrameIndex(propSequence.propdatalist, frame);
				if (idxps > 0)
				{
					propSequence.OnRemoveFrameData(propSequence.propdatalist[idxps], 0, 0);
					propSequence.propdatalist.RemoveAt(idxps);
				}
				motionSeq.OnRemoveFrameData(motionSeq.motiondata[boneIndex][stageId][idx], boneIndex, stageId);
				motionSeq.motiondata[boneIndex][stageId].RemoveAt(idx);
			}
		}


		//----------------------- 各種データのクリア

		// キーフレームをクリアする
		public override void ClearFrames()
		{
			sequence.ClearFrames();
			propSequence.ClearFrames();
		}

		public override void ClearFrames(int boneIndex, int stageId)
		{
			sequence.ClearFrames(boneIndex, stageId);
			// The property list is cleared only for stage 0, the only stage the light's property
			// keys use.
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



		//----------------------- コピー&ペースト

		public override CopiedData GetSelectedKeyFrames(int boneIndex, int stageId, bool force)
		{
			FrameData fdata;

			// Dictionary<ID, Dictionary<FrameType, Dictionary<Category, Dictionary<StageID, FrameData>>>>
			Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> copydatalist =
				new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();

			List<FrameData> framedatalist = new List<FrameData>();
			List<FrameData> propdatalist = new List<FrameData>();


			//--- ボーン
			LightSequence motionseq = sequence as LightSequence;
			for (int i = 0; i < motionseq.motiondata[boneIndex][stageId].Count; i++)
			{
				// With force set, every key is copied regardless of selection.
				if (force || motionseq.motiondata[boneIndex][stageId][i].Selected)
				{
					fdata = motionseq.motiondata[boneIndex][stageId][i];
					// fdata refers to the stored keyframe, so these assignments change the list
					// entry itself, not a copy.
					fdata.ModelID = ID;
					fdata.Name = DisplayName;
					fdata.Type = FrameItemType.Bone;

					framedatalist.Add(fdata);

					// Each copied motion key brings along the property key at the same frame, if
					// one exists, including the frame-0 entry.
					int propIdx = Sequencer.GetSameFrameIndex(propSequence.propdatalist, fdata.FrameNumber);
					if (propIdx >= 0)
					{
						fdata = propSequence.propdatalist[propIdx];
						fdata.ModelID = ID;
						fdata.Type = FrameItemType.LightProperty;
						propdatalist.Add(fdata);
					}
				}
			}

			// The result is nested as ID, then frame type, then display name, then stage. Motion
			// keys go under Light at stageId and property keys under LightProperty at stage 0;
			// only the motion key count is passed to CopiedData, and null is returned when nothing
			// was picked.
			if ((framedatalist.Count + propdatalist.Count) > 0)
			{
				copydatalist.Add(ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());
				copydatalist[ID].Add(FrameItemType.Light, new Dictionary<string, Dictionary<int, List<FrameData>>>());
				copydatalist[ID][FrameItemType.Light].Add(DisplayName, new Dictionary<int, List<FrameData>>());
				copydatalist[ID][FrameItemType.Light][DisplayName].Add(stageId, framedatalist);
				copydatalist[ID].Add(FrameItemType.LightProperty, new Dictionary<string, Dictionary<int, List<FrameData>>>());
				copydatalist[ID][FrameItemType.LightProperty].Add(DisplayName, new Dictionary<int, List<FrameData>>());
				copydatalist[ID][FrameItemType.LightProperty][DisplayName].Add(0, propdatalist);

				return new CopiedData(copydatalist, framedatalist.Count);
			}
			else
			{
				return null;
			}
		}

		public override void MoveKeyFrame(int boneIndex, int stageId, int frameindex, long dx)
		{
			LightSequence motionSeq = sequence as LightSequence;
			long fn;

			// ダミーフレームを入れる
			LightFrameData fd = motionSeq.motiondata[boneIndex][stageId][frameindex].Clone();
			// Keeps the old frame number so the matching property key can be found at its pre-move
			// frame, e.g. a key at 10 with dx 5 moves both the motion key and the property key to
			// 15.
			fn = fd.frameNumber;
			fd.frameNumber = fd.frameNumber + dx;
			motionSeq.motiondata[boneIndex][stageId][frameindex] = fd;

			int idx = Sequencer.GetSameFrameIndex(propSequence.propdatalist, fn);
			if (idx >= 0)
			{
				// pd is the stored entry itself, so the shift applies to it and the write-back
				// stores the same object.
				LightPropertyData pd = propSequence.propdatalist[idx];
				pd.frameNumber += dx;
				propSequence.propdatalist[idx] = pd;
			}
		}

		public override void MultiplyTimeLine(int boneidx, int sidx, long start, long end, float rate)
		{
			// Only the motion keys of the given bone and stage are rescaled; property keys keep
			// their frames.
			Sequencer.MultiplyTimeline<LightFrameData>((sequence as LightSequence).motiondata[boneidx][sidx], start, end, rate);
		}

		// すべて初期化する
		public override void ClearAllMotion()
		{
			sequence.ClearAllData();
			propSequence.ClearAllData();
		}


		// VMDファイルデータを取り込む
		public override VmdData ImportVmdFile(VmdData vmddata, long startframe, float rate)
		{
			LightSequence seq = sequence as LightSequence;
			CurrentSequence = sequence;
			int idx;
			foreach (LightFrameData i in vmddata.LightData)
			{
				i.ModelID = ID;
				// Imported frames are scaled and then offset, e.g. frame 40 with rate 0.5 and
				// startframe 100 becomes 100 + 20 = 120; the cast truncates fractional results.
				i.frameNumber = startframe + (long)(i.frameNumber * rate);
				idx = Sequencer.GetSameFrameIndex(seq.motiondata[0][0], i.frameNumber);
				// A key already at that frame is replaced, with remove and add events fired;
				// otherwise the key is appended to the end of the list.
				if (idx >= 0)
				{
					seq.OnRemoveFrameData(seq.motiondata[0][0][idx], 0, 0);
					seq.motiondata[0][0][idx] = i;
					seq.OnAddFrameData(i, 0, 0);
				}
				else
				{
					seq.motiondata[0][0].Add(i);
					seq.OnAddFrameData(i, 0, 0);
				}
			}

			return vmddata;
		}

		//----------------------- ペースト貼り付けデータ取得

		//未対応
		// VMDファイルデータからライトデータの取得
		public override Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> SelectFromVmdFile(VmdData vmddata)
		{
			return null;
        }

		//----------------------- モーションの操作

		// 手動でフレームを更新する
		public override void SetTemporaryMotion(int index, int stage, MotionData mdata)
		{
			sequence.SetTemporaryMotion(index, stage, mdata);
		}

		public override void SetTemporaryProperty(PropertyData propdata)
		{
			// Only light property data is applied; other property types are ignored.
			if (propdata is LightPropertyData)
			{
				propSequence.SetTemporary(propdata as LightPropertyData);
			}
		}




		//----------------------- ライト制御

		// すべてのボーンを選択状態にする
		public override void SelectAllBones(bool select)
		{
			Selected = select;
		}

		// 現在の状態をポーズデータ形式で返す
		public override PropertyData GetCurrentProperty()
		{
			return propSequence.Propdata;
		}

		//----------------------- キーフレーム登録

		public override void RegistCurrentFrame(long _position, Camera camera, LightInfo light)
		{
			// ライトの値から登録する
			if (Selected)
			{
				// A motion key is registered only while the light is selected, but a property key
				// is registered on every call.
				FrameData fd = sequence.RegistCurrentFrame(0, 0, _position, new MotionData(light, false), light);
				fd.ModelID = ID;
			}
			propSequence.RegistCurrentProperty(_position);
		}

		public override FrameData RegistFrame(int index, int stage, long position, Camera camera, LightInfo light)
		{
			// ライトの値から登録する
			propSequence.RegistCurrentProperty(position);
			// Always registers the temporary motion of bone 0, stage 0, whatever index and stage
			// are passed.
			return sequence.RegistCurrentFrame(0, 0, position, tempmotions[0][0], light);
		}

		// 現在の状態を登録する
		public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata, PropertyData pdata)
		{
			if (pdata == null)
			{
				sequence.RegistFrame(boneindex, stage, frame, mdata); ;
				// Without explicit property data, the property value in effect at that frame is
				// registered, so a property key exists alongside the new motion key.
				pdata = propSequence.GetProperty(frame);

				if (pdata is LightPropertyData)
				{
					propSequence.RegistProperty(pdata as LightPropertyData);
				}
			}
			else
			{
				sequence.RegistFrame(boneindex, stage, frame, mdata); ;
				if (pdata is LightPropertyData)
				{
					propSequence.RegistProperty(pdata as LightPropertyData);
				}
			}
		}

		public override void ClearControlSelections()
		{
			CurrentSequence.SequencePanel.ClearSelectTitle();
		}

		public void SelectFirstTrack()
		{
			foreach (SequenceControl sc in CurrentSequence.SequencePanel.SequenceControls)
			{
				if (sc is LightSequenceTrack)
				{
					if ((sc as LightSequenceTrack).LightObject == this)
					{
						// Passes true as the second argument when Shift or Control is held.
						sc.SelectTitle(true, (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0);
						return;
					}
				}
			}
		}



		//----------------------- 更新処理

		public override void UpdateProperty(double frame)
		{
			propSequence.Seek(frame);
		}

		// フレーム変更による表示変更があったときに呼び出される
		public override void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime, bool update)
		{
			// フレーム操作
			if (update)
			{
				// Negative frames are ignored, so neither store is seeked.
				if (currentFrame >= 0)
				{
					sequence.Seek(currentFrame);
					propSequence.Seek(currentFrame);
				}
			}
		}

		public override void UpdateBeforePhysics_Absolute(PhysicsContext physics, double current, float motionElapsedTime, float physicsElapsedTime)
		{
			sequence.Seek(current);
			propSequence.Seek(current);
		}

		public override void UpdatePhysics(PhysicsContext physics, float physicsElapsedTime)
		{
		}


		// カメラ・キャラクタアップデート
		public override void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime)
		{
		}


		//モーション更新
		public override void UpdateMotion(MotionData[] motionlist, float[] morphvalues)
		{
        }

        public override void UpdateControl(float elapsedTime, Camera camera, Size windowsize)
        {
            base.UpdateControl(elapsedTime, camera, windowsize);
        }

        public override void UpdateMotion()
		{
			base.UpdateMotion();
			//モーション更新
			propSequence.UpdateMotion();
		}





		//----------------------- 描画処理

		public override void Seek(double frame)
		{
			sequence.Seek(frame);
			propSequence.Seek(frame);
			// Unlike the update paths, a direct seek also raises OnChangeProperty after both
			// stores are positioned.
			OnChangeProperty();
		}

		public override MMESurface Render(RenderData renderdata, MMESurface currentSurface)
		{
			return currentSurface;
		}

		public override void RenderDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light, MMESurface currentSurface)
		{
		}

		public override void RenderOffscreen(ModelObject parentEffect, int effectID, MikuMikuEffect effect, RenderData renderdata, MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList)
		{
		}



		//---------------------

		public override void UpdateBoneMatricies()
		{
		}

		public override void InitializeRigids(bool withSoftBody)
		{
		}


		//---------------------

		public override BoundingSphere BoundingSphere
		{
			get
			{
				return new BoundingSphere();
			}
		}

		public override long LastFrame
		{
			get
			{
				// The length comes from the motion keys only; property keys do not extend it.
				return sequence.LastFrame;
			}
		}

		//--------------------

		#region IDisposable メンバ

		public override void Dispose(PhysicsContext physics)
		{
			base.Dispose(physics);
		}

		#endregion


		//----------------------

		public override int ID
		{
			get
			{
				return modelid;
			}
			set
			{
				// The new ID is pushed to both sequences before being stored, so frames they
				// create carry the new ID.
				sequence.ModelID = value;
				propSequence.ModelID = value;
				modelid = value;
            }
        }

		public override string Name
		{
			get
			{
				// The "00" format pads to two digits, e.g. lightID 3 gives "ライト03".
				return ("ライト" + lightID.ToString("00"));
			}
		}

		public override string EnglishName
		{
			get
			{
				return ("Light" + lightID.ToString("00"));
			}
		}

		public override int BoneCount
		{
			get
			{
				return 1;
			}
		}

        public override PmxBone[] Bones
        {
            get
            {
                return null;
            }
		}


		public override bool Visible
		{
			get
			{
				// Visibility follows the enable flag of the property value from the last seek.
				return propSequence.Propdata.Enable;
            }
        }

        public override Matrix WorldMatrix
		{
			get
			{
				// The world matrix is a pure translation by bone 0's seeked Move vector, with no
				// rotation or scale.
				return Matrix.Translation(sequence.motionvalues[0].Move);
            }
        }

        public override Vector3 ObjectPosition
        {
            get
            {
                return sequence.motionvalues[0].Move;
            }
        }

        public override float GetZPosition(Camera camera)
        {
            return 0.0f;
        }

        public override float Scaling
        {
            get
            {
                return 1.0f;
            }
        }
    }
}
