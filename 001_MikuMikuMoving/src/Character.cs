/*
 * Wraps one loaded model file as an editable, animated and drawable scene object. Its motion
 * sequence holds bone and morph keys, a second property sequence holds per-frame settings such as
 * visibility, scale, physics, edges and IK switches, and temporary motion and morph buffers hold
 * edited poses that are not yet keyed. Each frame, Seek moves both sequences, UpdateBeforePhysics
 * pushes the sampled pose into the model file, UpdatePhysics and UpdateAfterPhysics run the
 * simulation and apply its matrices, and UpdateControl projects bone markers and arm and body
 * handles to screen coordinates. Render draws materials, then edges, then planar ground shadows
 * for up to three lights, sending each material either through its effect object or through the
 * DefaultRender, DefaultEdgeRender and DefaultGroundShadow fallbacks. Editing and undo methods
 * insert, replace or remove keys and raise add and remove events so that listeners can follow each
 * change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// キャラクタ本体
    ///  プロパティはPmdファイルの値をそのまま使用し、編集しない
    ///  モーション、表情データとして複数キーフレーム情報を扱い、線形補正や、再生位置情報を保持します。
    /// </summary>
    class Character : ModelObject
    {
        /// <summary>
        /// Second key track beside the motion sequence. Its current Propdata is read for
        /// visibility, scale, physics, shadow, edge width and IK state throughout the update and
        /// draw paths, and its keys are selected, copied, scaled and undone alongside bone and
        /// morph keys.
        /// </summary>
        public CharacterPropertySequence propSequence;

        /// <summary>
        /// 表情が選択されている場合、Trueが設定されます。
        /// </summary>
        public bool[] morphSelected;

        /// <summary>
        /// プロパティが選択されている場合、Trueが設定されます。
        /// </summary>
        public bool propertySelected;

        /// <summary>
        /// 物理演算が有効かどうか
        /// </summary>
        public bool enablePhysics;

        /// <summary>
        /// 腕などを操作する物体としての操作
        /// </summary>
        public List<WellKnownBoneIKControl> WKBoneControls;

        #region properties

        /// <summary>
        /// ボーン番号
        /// </summary>
        public override int ID
        {
            get
            {
                // The value is held in modelid; the setter below also pushes it into the sequences
                // and markers.
                return modelid;
            }

            set
            {
                // Setting the ID pushes the same value into both sequences, every property key and
                // every bone marker, so events and copied keys from this character all report one
                // model ID.
                sequence.ModelID = value;
                propSequence.ModelID = value;
                modelid = value;
                foreach (CharacterPropertyData prop in propSequence.propdatalist)
                    prop.ModelID = modelid;
                foreach (BoneMarkerControl bc in bonemarkercontrols)
                    bc.ModelID = modelid;
            }
        }

        #endregion


#region コンストラクタ

        /// <summary>
        /// キャラクタインスタンスを作成します。
        /// </summary>
        /// <param name="device">DirectXデバイス</param>
        /// <param name="pmdfile">Pmdファイル</param>
        public Character(Device device, PhysicsContext physics, ModelFile _modelfile)
        {
            //キャラクタモデルの読み込み
            modelfile = _modelfile;
            // Model and physics setup run first; every step after this reads counts, frames and
            // materials from the loaded modelfile.
            modelfile.InitializeModel();
            modelfile.InitializePhysics(physics);

            //ボーンやモーフ要素の状態を設定
            sequence = new MotionSequence();
            // CurrentSequence starts as the main motion sequence; most editing methods below cast
            // it back to MotionSequence.
            CurrentSequence = sequence;
            ((MotionSequence)sequence).SetModelData(modelfile);
            propSequence = new CharacterPropertySequence(FrameItemType.CharacterProperty);
            // The property track starts with one key, sized by the model's IK count and
            // related-model count, so that its IK switches and related entries line up with the
            // model.
            propSequence.propdatalist.Add(new CharacterPropertyData(modelfile.IKList.Count, modelfile.RelatedList.Count));
            // One effect slot per material. Render indexes MaterialEffects by material number, and
            // a null slot sends that material down the default shader path.
            effects = new MikuMikuEffect[modelfile.Materials.Length];
            MaterialEffects = new EffectObject[modelfile.Materials.Length];

            CurrentSequence.CreateBoneSelect();

            //一時的なキーフレーム
            tempmotions = new List<MotionData>[modelfile.Bones.Length];
            // Each bone gets a temporary motion list holding one identity entry for stage 0;
            // AddStage appends one entry per added stage, and RegistCurrentFrame and RegistFrame
            // read tempmotions[bone][stage].
            for (int i = 0; i < CurrentSequence.BoneCount; i++)
            {
                tempmotions[i] = new List<MotionData>();
                tempmotions[i].Add(new MotionData(Vector3.Zero, Quaternion.Identity, 0));
            }

            //表情
            morphSelected = new bool[modelfile.Morphs.Length];
            // tempmorphs flags each morph that holds an edited but unkeyed weight;
            // SetTemporaryMorph sets a flag and ClearTempMotions clears them all.
            tempmorphs = new bool[modelfile.Morphs.Length];
            for (int i = 0; i < morphSelected.Length; i++)
            {
                morphSelected[i] = false;
                tempmorphs[i] = false;
            }

            //well known bone
            WKBoneControls = new List<WellKnownBoneIKControl>(0);
            WellKnownBoneIKControl wkik;
            if (modelfile.HasRightHandWKBone)
            {
                wkik = new WellKnownBoneIKControl(device, this, modelfile.RightHandWKList,
                    modelfile.FrameDic["右手首"],
                    "右腕操作", "Right Hand Handle", new Vector3(0, 1, 0));
                ScreenControls.Add(wkik);
                WKBoneControls.Add(wkik);
            }
            if (modelfile.HasLeftHandWKBone)
            {
                wkik = new WellKnownBoneIKControl(device, this, modelfile.LeftHandWKList,
                    modelfile.FrameDic["左手首"],
                    "左腕操作", "Left Hand Handle", new Vector3(0, 1, 0));
                ScreenControls.Add(wkik);
                WKBoneControls.Add(wkik);
            }
            if (modelfile.HasBodyWKBone)
            {
                //用于控制（＋調整）
                wkik = new WellKnownBoneIKControl(device, this, modelfile.BodyHandWKList,
                    modelfile.FrameDic["頭"],
                    "胴体操作", "Body Handle", new Vector3(0, 3, 0));
                ScreenControls.Add(wkik);
                WKBoneControls.Add(wkik);
            }

            // One marker per bone, tied to that bone's frame. UpdateControl places marker i at the
            // projected position of FrameList[i], so the array index has to match the bone index.
            bonemarkercontrols = new BoneMarkerControl[modelfile.Bones.Length];
            for (int i = 0; i < modelfile.Bones.Length; i++)
            {
                bonemarkercontrols[i] = new BoneMarkerControl(device, 0, 0, 0, modelfile.FrameList[i]);
                ScreenControls.Add(bonemarkercontrols[i]);
            }

            // HasCenter only records whether a frame is registered under that name in FrameDic.
            HasCenter = modelfile.FrameDic.ContainsKey("センター");
        }
#endregion

        /// <summary>
        /// デバイスがリセットされてテクスチャを再取得する必要があるときに呼ばれます。
        /// </summary>
        /// <param name="device"></param>
        public override void RefreshTextures(Device device, bool updateToonColors)
        {
            // With no model file attached there is nothing to refresh.
            if (modelfile != null)
                modelfile.RefreshTextures(device, updateToonColors);
        }
       

        #region イベント

        /// <summary>
        /// 関連オブジェクトを設定します。
        /// </summary>
        /// <param name="addHandler"></param>
        /// <param name="removeHandler"></param>
        public override void SetFrameEventHandlers(FrameDataHandler addHandler, FrameDataHandler removeHandler)
        {
            // Bone, morph and property keys report through the same pair of handlers, so a
            // listener sees one stream of add and remove events for the whole character.
            sequence.AddFrameData += addHandler;
            sequence.RemoveFrameData += removeHandler;
            propSequence.AddFrameData += addHandler;
            propSequence.RemoveFrameData += removeHandler;
        }

        /// <summary>
        /// 関連オブジェクトを設定します。
        /// </summary>
        /// <param name="addHandler"></param>
        /// <param name="removeHandler"></param>
        /// 
        public void SetClipEventHandlers(MotionClipEventHandler addHandler, MotionClipEventHandler removeHandler, 
            MotionBlendEventHandler addBlendHandler, MotionBlendEventHandler removeBlendHandler,
            MotionClipPropetyEventHandler addMotionClipPropertyHandler, MotionClipPropetyEventHandler removeMotionClipPropertyHandler)
        {
            // The cast relies on the main sequence being the MotionSequence the constructor
            // created; clip, blend and clip-property events are hooked on that sequence alone, not
            // on the property track.
            MotionSequence seq = sequence as MotionSequence;
            seq.AddClipData += addHandler;
            seq.RemoveClipData += removeHandler;
            seq.AddMotionBlend += addBlendHandler;
            seq.RemoveMotionBlend += removeBlendHandler;
            seq.AddProperties += addMotionClipPropertyHandler;
            seq.RemoveProperties += removeMotionClipPropertyHandler;
        }

        #endregion

        /// <summary>
        /// 選択されているフレームデータをフレームに追加します。
        /// </summary>
        public override void AddSelectedToAddFrameData()
        {
            // Raises an add event for every selected key in three groups: bone keys on selected
            // bone stages, morph keys on selected morphs with stage 0, then selected property keys
            // with indices 0 and 0. All of them go through the motion sequence's event, property
            // keys included, and no list is changed.
            MotionSequence seq = CurrentSequence as MotionSequence;

            // A bone key is reported only when its bone stage is selected through GetBoneSelect
            // and the key itself is Selected; a selected key on an unselected stage is skipped.
            for (int i = 0; i < CurrentSequence.BoneCount; i++)
                for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
                    if (CurrentSequence.GetBoneSelect(i, j))
                        for (int k = 0; k < seq.motiondata[i][j].Count; k++)
                            if (seq.motiondata[i][j][k].Selected)
                                seq.OnAddFrameData(seq.motiondata[i][j][k], i, j);

            for (int i = 0; i < morphSelected.Length; i++)
                if (morphSelected[i])
                    for (int j = 0; j < seq.morphdata[i].Count; j++)
                        if (seq.morphdata[i][j].Selected)
                            seq.OnAddFrameData(seq.morphdata[i][j], i, 0);

            for (int i = 0; i < propSequence.propdatalist.Count; i++)
                if (propSequence.propdatalist[i].Selected)
                    seq.OnAddFrameData(propSequence.propdatalist[i], 0, 0);
        }
        /// <summary>
        /// 選択されているフレームデータをフレームから削除します。
        /// </summary>
        public override void AddSelectedToRemoveFrameData()
        {
            // Mirror of AddSelectedToAddFrameData that raises remove events for the same three
            // groups; the keys stay in their lists.
            MotionSequence seq = CurrentSequence as MotionSequence;

            for (int i = 0; i < CurrentSequence.BoneCount; i++)
                for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
                    if (CurrentSequence.GetBoneSelect(i, j))
                        for (int k = 0; k < seq.motiondata[i][j].Count; k++)
                            if (seq.motiondata[i][j][k].Selected)
                                seq.OnRemoveFrameData(seq.motiondata[i][j][k], i, j);

            for (int i = 0; i < morphSelected.Length; i++)
                if (morphSelected[i])
                    for (int j = 0; j < seq.morphdata[i].Count; j++)
                        if (seq.morphdata[i][j].Selected)
                            seq.OnRemoveFrameData(seq.morphdata[i][j], i, 0);

            for (int i = 0; i < propSequence.propdatalist.Count; i++)
                if (propSequence.propdatalist[i].Selected)
                    seq.OnRemoveFrameData(propSequence.propdatalist[i], 0, 0);
        }

        /// <summary>
        /// 指定したフレームをフレームに追加します。
        /// </summary>
        /// <param name="frame"></param>
        public override void AddUndoFrameData(UndoFrameData fdata)
        {
            // Puts a key back into its track during undo. The track is chosen by the key's runtime
            // type: bone keys use BoneIndex and StageIndex, morph keys reuse BoneIndex as the
            // morph index, and property keys go to propSequence. No events are raised here.
            int idx;
            if (fdata.framedata is MotionFrameData)
            {
                MotionSequence seq = CurrentSequence as MotionSequence;
                // idx is the position GetFrameNumber reports for the key's frame number; an empty
                // list takes a plain Add because there is no key at idx to compare against.
                idx = Sequencer.GetFrameNumber(seq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
                if (seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Count == 0)
                {
                    seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Add(fdata.framedata as MotionFrameData);
                }
                else
                {
                    // The key goes before the entry at idx when it is earlier, otherwise after it.
                    // For example, with keys at frames 0, 10 and 20 and idx pointing at 10, a
                    // restored key at frame 15 is inserted at idx + 1, between 10 and 20.
                    if (fdata.framedata.FrameNumber < seq.motiondata[fdata.BoneIndex][fdata.StageIndex][idx].FrameNumber)
                        seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(idx, fdata.framedata as MotionFrameData);
                    else
                        seq.motiondata[fdata.BoneIndex][fdata.StageIndex].Insert(idx + 1, fdata.framedata as MotionFrameData);
                }
            }
            else if (fdata.framedata is MorphFrameData)
            {
                MotionSequence seq = CurrentSequence as MotionSequence;
                // Morph keys follow the same before-or-after rule as bone keys, on the list for
                // morph BoneIndex.
                idx = Sequencer.GetFrameNumber(seq.morphdata[fdata.BoneIndex], fdata.framedata.FrameNumber);
                if (seq.morphdata[fdata.BoneIndex].Count == 0)
                {
                    seq.morphdata[fdata.BoneIndex].Add(fdata.framedata as MorphFrameData);
                }
                else
                {
                    if (fdata.framedata.FrameNumber < seq.morphdata[fdata.BoneIndex][idx].FrameNumber)
                        seq.morphdata[fdata.BoneIndex].Insert(idx, fdata.framedata as MorphFrameData);
                    else
                        seq.morphdata[fdata.BoneIndex].Insert(idx + 1, fdata.framedata as MorphFrameData);
                }
            }
            else if (fdata.framedata is CharacterPropertyData)
            {
                CharacterPropertySequence seq = propSequence;
                // Property keys follow the same rule on propSequence.propdatalist.
                idx = Sequencer.GetFrameNumber(seq.propdatalist, fdata.framedata.FrameNumber);
                if (seq.propdatalist.Count == 0)
                {
                    seq.propdatalist.Add(fdata.framedata as CharacterPropertyData);
                }
                else
                {
                    if (fdata.framedata.FrameNumber < seq.propdatalist[idx].FrameNumber)
                        seq.propdatalist.Insert(idx, fdata.framedata as CharacterPropertyData);
                    else
                        seq.propdatalist.Insert(idx + 1, fdata.framedata as CharacterPropertyData);
                }
            }
        }

        /// <summary>
        /// 指定したフレームをフレームから削除します。
        /// </summary>
        /// <param name="frame"></param>
        public override void RemoveUndoFrameData(UndoFrameData fdata)
        {
            // Takes a key out during undo. The entry found at the key's frame position is removed
            // only when it compares equal with == to the stored key, so another entry at that
            // position is left in place.
            int idx;
            if (fdata.framedata is MotionFrameData)
            {
                MotionSequence seq = CurrentSequence as MotionSequence;
                idx = Sequencer.GetFrameNumber(seq.motiondata[fdata.BoneIndex][fdata.StageIndex], fdata.framedata.FrameNumber);
                // Bone track: BoneIndex and StageIndex pick the list.
                if (seq.motiondata[fdata.BoneIndex][fdata.StageIndex][idx] == fdata.framedata)
                    seq.motiondata[fdata.BoneIndex][fdata.StageIndex].RemoveAt(idx);
            }
            else if (fdata.framedata is MorphFrameData)
            {
                MotionSequence seq = CurrentSequence as MotionSequence;
                idx = Sequencer.GetFrameNumber(seq.morphdata[fdata.BoneIndex], fdata.framedata.FrameNumber);
                if (seq.morphdata[fdata.BoneIndex][idx] == fdata.framedata)
                    seq.morphdata[fdata.BoneIndex].RemoveAt(idx);
            }
            else if (fdata.framedata is CharacterPropertyData)
            {
                CharacterPropertySequence seq = propSequence;
                idx = Sequencer.GetFrameNumber(seq.propdatalist, fdata.framedata.FrameNumber);
                // Property track: the same equality check guards the removal.
                if (seq.propdatalist[idx] == fdata.framedata)
                    seq.propdatalist.RemoveAt(idx);
            }
        }

        /// <summary>
        /// 元に戻す際に、モーションクリップの追加を行います。
        /// </summary>
        /// <param name="?"></param>
        public override void AddUndoClip(MotionSequence seq)
        {
            (CurrentSequence as MotionSequence).AddMotionClip(seq);
        }

        /// <summary>
        /// 元に戻す際に、モーションクリップの削除を行います。
        /// </summary>
        /// <param name="?"></param>
        public override void RemoveUndoClip(MotionSequence seq)
        {
            (CurrentSequence as MotionSequence).RemoveMotionClip(seq);
        }

        /// <summary>
        /// フレームに新しいキーを追加します。
        /// </summary>
        /// <param name="frame"></param>
        public override void InsertColumn(long frame, EditColumnType type)
        {
            // Both tracks shift together so bone, morph and property keys stay aligned in time
            // after a column is inserted.
            CurrentSequence.InsertColumn(frame, type);
            propSequence.InsertColumn(frame, type);
        }

        /// <summary>
        /// キーを削除します。
        /// </summary>
        /// <param name="frame">削除するフレーム</param>
        public override void RemoveColumn(long frame, EditColumnType type)
        {
            // The same paired call keeps both tracks aligned when a column is removed.
            CurrentSequence.RemoveColumn(frame, type);
            propSequence.RemoveColumn(frame, type);
        }

        /// <summary>
        /// 指定したインデックスの表情を指定した重みで実行した時の表情パラメータをセットします。
        /// Apply()が呼ばれるまで影響しない
        /// </summary>
        /// <param name="weight"></param>
        /// <param name="morphIndex"></param>
        /// 
        public override void SetTemporaryMorph(int morphindex, float weight)
        {
            (CurrentSequence as MotionSequence).SetTemporaryMorph(morphindex, weight);
            // The flag marks this morph as holding an unkeyed weight, and listeners hear about it
            // through OnTempMorphChanged with stage 0.
            tempmorphs[morphindex] = true;
            OnTempMorphChanged(morphindex, 0);
        }

        /// <summary>
        /// 指定したモーフデータを設定します。
        /// Apply()が呼ばれるまで影響しない
        /// </summary>
        /// <param name="morphdata">設定したいデータ</param>
        /// 
        public override void SetTemporaryMorph(Dictionary<string, MorphFrameData> morphdata)
        {
            // Applies weights by morph name. Each model morph whose name is a key in morphdata
            // gets that weight written straight into morphvalues and is flagged as temporary;
            // dictionary names the model lacks are ignored, and model morphs missing from the
            // dictionary keep their values.
            if (modelfile == null || modelfile.Morphs == null)
                return;
            for (int i = 0; i < modelfile.Morphs.Length; i++)
            {
                MorphFrameData mdata;
                if (morphdata.TryGetValue(modelfile.Morphs[i].Name, out mdata))
                {
                    CurrentSequence.morphvalues[i] = mdata.weight;
                    tempmorphs[i] = true;
                    OnTempMorphChanged(i, 0);
                }
            }
        }

        /// <summary>
        /// 指定したフレームを削除します。
        /// </summary>
        /// <param name="frame"></param>
        public override void RemoveSelectedKeyFrame(int boneIndex, int stageId)
        {
            // A negative boneIndex skips the bone track but still runs the property pass below.
            if (boneIndex >= 0)
            {
                MotionSequence seq = CurrentSequence as MotionSequence;
                // Walks backward so RemoveAt does not shift keys that have not been visited yet.
                for (int i = seq.motiondata[boneIndex][stageId].Count - 1; i >= 0; i--)
                {
                    if (seq.motiondata[boneIndex][stageId][i].Selected)
                    {
                        if (i > 0)
                        {
                            // Keys past the first are reported through a remove event and then
                            // taken out of the list.
                            seq.OnRemoveFrameData(seq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
                            seq.motiondata[boneIndex][stageId].RemoveAt(i);
                        }
                        else if (i == 0)
                        {
                            // The first key is never removed: it is replaced by a default key at
                            // frame 0 with zero move and identity rotation, and a remove event for
                            // the old key is followed by an add event for the new one, so the
                            // track keeps at least one key.
                            seq.OnRemoveFrameData(seq.motiondata[boneIndex][stageId][i], boneIndex, stageId);
                            seq.motiondata[boneIndex][stageId][0] = new MotionFrameData(
                                seq.motiondata[boneIndex][stageId][0].boneName, seq.motiondata[boneIndex][stageId][0].StageID, 0, Vector3.Zero, Quaternion.Identity, false, true);
                            seq.OnAddFrameData(seq.motiondata[boneIndex][stageId][i], boneIndex, stageId);

                        }
                    }
                }
            }
            // Selected property keys are handled whatever boneIndex is. Slot 0 is replaced by a
            // fresh key sized from the old key's IK and related lists instead of being removed,
            // and its add event carries the given boneIndex and stageId.
            for (int i = propSequence.propdatalist.Count - 1; i >= 0; i--)
            {
                if (propSequence.propdatalist[i].Selected)
                {
                    propSequence.OnRemoveFrameData(propSequence.propdatalist[i], 0, 0);
                    if (i == 0)
                    {
                        propSequence.propdatalist[0] = new CharacterPropertyData(
                            propSequence.propdatalist[0].ikEnableList.Length, propSequence.propdatalist[0].relatedList.Length);
                        propSequence.OnAddFrameData(propSequence.propdatalist[0], boneIndex, stageId);
                    }
                    else
                        propSequence.propdatalist.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 指定したフレームを削除します。
        /// </summary>
        /// <param name="frame"></param>
        public void RemoveSelectedMorphKeyFrame(int morphIndex)
        {
            // A negative morphIndex leaves the morph tracks untouched.
            if (morphIndex >= 0)
            {
                MotionSequence seq = CurrentSequence as MotionSequence;
                // Same rule as for bone keys: a backward walk, later keys removed, and the first
                // key replaced by a new key built from the same name with zero values, reported as
                // a remove followed by an add.
                for (int i = seq.morphdata[morphIndex].Count - 1; i >= 0; i--)
                {
                    if (seq.morphdata[morphIndex][i].Selected)
                    {
                        if (i > 0)
                        {
                            seq.OnRemoveFrameData(seq.morphdata[morphIndex][i], morphIndex, 0);
                            seq.morphdata[morphIndex].RemoveAt(i);
                        }
                        else if (i == 0)
                        {
                            seq.OnRemoveFrameData(seq.morphdata[morphIndex][i], morphIndex, 0);
                            seq.morphdata[morphIndex][0] = new MorphFrameData(
                                seq.morphdata[morphIndex][0].boneName, 0, 0);
                            seq.OnAddFrameData(seq.morphdata[morphIndex][i], morphIndex, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定したフレームを削除します。
        /// </summary>
        /// <param name="frame"></param>
        public override void RemoveKeyFrame(int boneIndex, int stageId, long frame)
        {
            MotionSequence seq = CurrentSequence as MotionSequence;
            // GetSameFrameIndex looks for a key at exactly this frame. Index 0 is reset to a
            // default frame-0 key, as in RemoveSelectedKeyFrame; a positive index is removed; any
            // negative result leaves the track unchanged.
            int idx = Sequencer.GetSameFrameIndex(seq.motiondata[boneIndex][stageId], frame);
            if (idx == 0)
            {
                seq.OnRemoveFrameData(seq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
                seq.motiondata[boneIndex][stageId][0] =
                    new MotionFrameData(seq.motiondata[boneIndex][stageId][0].boneName,
                        seq.motiondata[boneIndex][stageId][0].StageID, 0, Vector3.Zero, Quaternion.Identity, false, true);
                seq.OnAddFrameData(seq.motiondata[boneIndex][stageId][0], boneIndex, stageId);
            }
            else if (idx > 0)
            {
                seq.OnRemoveFrameData(seq.motiondata[boneIndex][stageId][idx], boneIndex, stageId);
                seq.motiondata[boneIndex][stageId].RemoveAt(idx);
            }
        }

        /// <summary>
        /// フレームを全て削除します。
        /// </summary>
        public override void ClearFrames()
        {
            CurrentSequence.ClearFrames();
        }

        public override void ClearFrames(int boneIndex, int stageId)
        {
            CurrentSequence.ClearFrames(boneIndex, stageId);
        }

        /// <summary>
        /// 表情フレームを全て削除します。
        /// </summary>
        public void ClearMorphFrames()
        {
            (CurrentSequence as MotionSequence).ClearMorphFrames();
        }

        /// <summary>
        /// フレームをすべてリセットします。
        /// </summary>
        public override void ClearAllData()
        {
            CurrentSequence.ClearAllData();
        }

        /// <summary>
        /// 選択中のキーフレームをすべて取得します
        /// </summary>
        public override CopiedData GetSelectedKeyFrames(int boneIndex, int stageId, bool force)
        {
            // Bone or stage indices at or past the current counts return null before any list is
            // touched.
            if (boneIndex >= Bones.Length || stageId >= CurrentSequence.StageCount[boneIndex])
            {
                return null;
            }

            FrameData data;

            // The result nests model ID, then item type, then bone name, then stage id, down to
            // the key list; only one path of it is filled here.
            var framedatalist = new Dictionary<int, Dictionary<FrameItemType, Dictionary<String, Dictionary<int, List<FrameData>>>>>();
            var l = new List<FrameData>();
            MotionSequence seq = CurrentSequence as MotionSequence;
            for (int i = 0; i < seq.motiondata[boneIndex][stageId].Count; i++)
            {
                // With force set, every key of the stage is collected; otherwise only keys marked
                // Selected.
                if (force || seq.motiondata[boneIndex][stageId][i].Selected)
                {
                    data = seq.motiondata[boneIndex][stageId][i];
                    // Each collected key is stamped with this model's ID, the bone's name and the
                    // Bone item type before it joins the list.
                    data.ModelID = ID;
                    data.Name = modelfile.Bones[boneIndex].Name;
                    data.Type = FrameItemType.Bone;
                    l.Add(data);
                }
            }

            if (l.Count > 0)
            {
                framedatalist.Add(ID, new Dictionary<FrameItemType, Dictionary<String, Dictionary<int, List<FrameData>>>>());
                framedatalist[ID].Add(FrameItemType.Bone, new Dictionary<string, Dictionary<int, List<FrameData>>>());
                framedatalist[ID][FrameItemType.Bone].Add(modelfile.Bones[boneIndex].Name,
                    new Dictionary<int, List<FrameData>>());
                framedatalist[ID][FrameItemType.Bone][modelfile.Bones[boneIndex].Name].Add(stageId, l);
                // CopiedData also receives the bone frame's current position and the key count;
                // when no key was collected the method returns null.
                return new CopiedData(framedatalist, modelfile.FrameList[boneIndex].Position, l.Count);
            }
            return null;
        }

        /// <summary>
        /// キーフレームを移動させます。
        /// </summary>
        /// <param name="frameSelect">移動するフレーム </param>
        /// <param name="newFrame">移動元のフレーム</param>
        public override void MoveKeyFrame(int boneIndex, int stageId, int frameindex, long dx)
        {
            MotionSequence seq = CurrentSequence as MotionSequence;
            // The key is cloned and the clone, shifted by dx, takes its slot, so other holders of
            // the old object keep its old frame number. For example, a key at frame 30 moved with
            // dx = -5 leaves a new key at frame 25 in the same list index; no re-sorting happens
            // here.
            MotionFrameData target = seq.motiondata[boneIndex][stageId][frameindex].Clone();
            target.frameNumber = target.frameNumber + dx;
            seq.motiondata[boneIndex][stageId][frameindex] = target;
        }

        public override void MultiplyTimeLine(int boneidx, int sidx, long start, long end, float rate)
        {
            // Scales key times between start and end by rate on one bone stage; the property and
            // morph variants below make the same Sequencer call on their own tracks.
            Sequencer.MultiplyTimeline((sequence as MotionSequence).motiondata[boneidx][sidx], start, end, rate);
        }

        public void MultiplyPropTimeLine(long start, long end, float rate)
        {
            Sequencer.MultiplyTimeline(propSequence.propdatalist, start, end, rate);
        }

        public void MultiplyMorphTimeLine(int idx, long start, long end, float rate)
        {
            Sequencer.MultiplyTimeline((sequence as MotionSequence).morphdata[idx], start, end, rate);
        }
        /// <summary>
        /// IK解除時にIKの位置を再計算
        /// </summary>
        public List<int> FixIKPosition(int idx)
        {
            // Acts only when the current property key exists and has this IK switched on. It walks
            // the IK chain from the first linked frame, then adds the end frame, and returns the
            // indices of the bones it rewrote; the list is empty when IK is off or no property key
            // exists.
            var propdata = propSequence.Propdata;
            PmxIKFrameChild ikframe = modelfile.IKList[idx].NextFrame;
            var list = new List<int>();
            if (propdata != null)
            {
                if (propdata.ikEnableList[idx])
                {
                    while (ikframe != null)
                    {
                        //IKリンクのボーンを追加
                        FixIKPosition(ikframe, list);
                        ikframe = ikframe.NextFrame;
                    }

                    //END追加
                    FixIKPosition(modelfile.IKList[idx].EndFrame, list);
                }
            }
            return list;
        }

        protected void FixIKPosition(PmxIKFrameChild ikframe, List<int> list)
        {
            // Each visited bone is appended to the caller's list before its motion is rewritten.
            MotionSequence seq = CurrentSequence as MotionSequence;
            int bidx = ikframe.Frame.Bone.Index;
            list.Add(bidx);
            MotionData motion = seq.motionvalues[bidx];
            // Keeps the current move and interpolation values but takes the rotation stored in the
            // frame's IKQuat.
            motion = new MotionData(motion.Move, ikframe.Frame.IKQuat, motion.VectorA, motion.ValueA, motion.ValueB);
            // Dirty marks the edit as not yet keyed; the same motion goes into the sequence's
            // temporary motion for stage 0 and into tempmotions stage 0, which RegistCurrentFrame
            // reads when this bone stage is selected.
            motion.Dirty = true;
            seq.SetTemporaryMotion(bidx, 0, motion);
            tempmotions[bidx][0] = motion;
        }

        /// <summary>
        /// 全ての剛体の位置情報を初期化します。
        /// </summary>
        public override void InitializeRigids(bool withSoftBody)
        {
            if (modelfile != null)
            {
                // Physics is switched off on the panel while the current pose is pushed to the
                // model and the rigid bodies and soft-body vertices are reset to it, then switched
                // on; the flag ends true even if it was false before the call.
                RenderPanel.EnablePhysics = false;
                modelfile.MotionBeforePhysics(CurrentSequence.motionvalues, CurrentSequence.morphvalues, propSequence.Propdata);
                modelfile.InitializeRigids(withSoftBody);
                modelfile.InitSoftBodyVertexPositions();
                RenderPanel.EnablePhysics = true;
            }
        }

        /// <summary>
        /// 指定したキーフレームまでの空のキーを作ります。
        /// </summary>
        /// <param name="stageId"></param>
        public override void AddStage(int boneindex, int stageid)
        {
            // Adds exactly one stage per call, and only when stageid is at or past the current
            // count: with 2 stages, stageid 2 and stageid 5 both end with 3 stages. The selection
            // table and tempmotions grow together so their indexes stay aligned with the sequence.
            if (stageid >= CurrentSequence.StageCount[boneindex])
            {
                CurrentSequence.AddStage(boneindex);
                CurrentSequence.AddBoneLayerSelect(boneindex);
                tempmotions[boneindex].Add(new MotionData(Vector3.Zero, Quaternion.Identity, 0));
            }
        }

        /// <summary>
        /// Vmdファイルから、モデルで使われているキーフレームを設定します。Applyで実行されます。
        /// </summary>
        public override VmdData ImportVmdFile(VmdData vmddata, long startframe, float rate)
        {
            //変形情報を設定
            CurrentSequence.SetVmdData(vmddata, startframe, rate);
            // The model's IK list is attached to vmddata ahead of the property import and travels
            // back to the caller in the returned data.
            vmddata.IkList = modelfile.IKList;

            //プロパティを設定
            propSequence.SetVmdData(vmddata, startframe, rate);

            // Rigid bodies, soft bodies included, are reset to the pose sampled from the imported
            // keys.
            InitializeRigids(true);

            return vmddata;
        }

        /// <summary>
        /// Baseで定義されている抽象メソッド
        /// vmddataのボーンキーフレームをボーン名ごとにまとめて取得します。
        /// </summary>
        /// <param name="vmddata"></param>
        public override Dictionary<int, Dictionary<FrameItemType, Dictionary<String, Dictionary<int, List<FrameData>>>>>
            SelectFromVmdFile(VmdData vmddata)
        {
            // Gathers bone motions only. Each bone name becomes one entry under this model's ID
            // and the Bone type, with all of its keys copied into a new list on stage 0; with no
            // bone motions the result is an empty dictionary.
            var l = new Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>>();

            List<FrameData> ll;
            foreach (var name in vmddata.MotionData.Keys)
            {
                ll = new List<FrameData>();
                for (int j = 0; j < vmddata.MotionData[name].Count; j++)
                {
                    ll.Add(vmddata.MotionData[name][j]);
                }

                // The ID and Bone levels are created on first use and shared by every later name.
                if (!l.ContainsKey(ID))
                    l.Add(ID, new Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>());

                if (!l[ID].ContainsKey(FrameItemType.Bone))
                    l[ID].Add(FrameItemType.Bone, new Dictionary<string, Dictionary<int, List<FrameData>>>());

                if (!l[ID][FrameItemType.Bone].ContainsKey(name))
                    l[ID][FrameItemType.Bone].Add(name, new Dictionary<int, List<FrameData>>());

                // Dictionary keys are unique, so each name is visited once and this check only
                // guards the Add.
                if (!l[ID][FrameItemType.Bone][name].ContainsKey(0))
                    l[ID][FrameItemType.Bone][name].Add(0, ll);
            }

            return l;
        }

        /// <summary>
        /// すべてのボーンを選択状態にする
        /// </summary>
        public override void SelectAllBones(bool select)
        {
            // Marker selection and every stage's selection are set to the same value, bone by
            // bone.
            for (int boneIndex = 0; boneIndex < CurrentSequence.BoneCount; boneIndex++)
            {
                bonemarkercontrols[boneIndex].Selected = select;
                for (int stageI = 0; stageI < CurrentSequence.StageCount[boneIndex]; stageI++)
                    CurrentSequence.SetBoneSelect(boneIndex, stageI, select);
            }
        }

        /// <summary>
        /// 指定したプロパティデータを設定します。
        /// Apply()が呼ばれるまで影響しない
        /// </summary>
        /// <param name="propdata">設定したいデータ</param>
        /// 
        public override void SetTemporaryProperty(PropertyData propdata)
        {
            // Property data of any other type is ignored.
            if (propdata is CharacterPropertyData)
            {
                propSequence.SetTemporary(propdata as CharacterPropertyData);
            }
        }

        /// <summary>
        /// 現在のプロパティフレームを返します。
        /// </summary>
        /// <returns></returns>
        public override PropertyData GetCurrentProperty()
        {
            // Returns the property track's current Propdata, the same object the update and draw
            // paths read.
            return propSequence.Propdata;
        }

        /// <summary>
        /// 現在の状態をキーフレームとして登録を行います。
        /// </summary>
        /// <param name="position"></param>
        public override void RegistCurrentFrame(long _position, Camera camera, LightInfo light)
        {
            // Keys the temporary pose of every selected bone stage at _position. Dirty is cleared
            // first and written back into tempmotions, so both the registered key and the buffer
            // read as keyed.
            for (int i = 0; i < modelfile.Bones.Length; i++)
                for (int j = 0; j < CurrentSequence.StageCount[i]; j++)
                    if (CurrentSequence.GetBoneSelect(i, j))
                    {
                        var bdata = tempmotions[i][j];
                        bdata.Dirty = false;
                        tempmotions[i][j] = bdata;
                        CurrentSequence.RegistCurrentFrame(i, j, _position, bdata, light).ModelID = ID;
                    }

            // Selected morphs and, when propertySelected is set, the property track are keyed at
            // the same frame; the new property key is left selected.
            for (int i = 0; i < morphSelected.Length; i++)
                if (morphSelected[i])
                    (CurrentSequence as MotionSequence).RegistCurrentMorph(i, _position).ModelID = ID;

            if (propertySelected)
                propSequence.RegistCurrentProperty(_position).Selected = true;
        }

        /// <summary>
        /// 現在の状態をキーフレームとして登録を行います。
        /// フレーム間差があっても登録が行われます。
        /// カレントシーケンスのカレント位置にキーフレームが登録される。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="position"></param>
        public override FrameData RegistFrame(int index, int stage, long position, Camera camera, LightInfo light)
        {
            // Keys one bone stage straight from tempmotions, without checking selection and
            // without clearing Dirty.
            return CurrentSequence.RegistCurrentFrame(index, stage, position, tempmotions[index][stage], light);
        }

        /// <summary>
        /// 現在の状態をキーフレームとして登録を行います。
        /// フレーム間差があっても登録が行われます。
        /// カレントシーケンスのカレント位置にキーフレームが登録される。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="position"></param>
        public override PropertyData RegistPropertyFrame(long position)
        {
            return propSequence.RegistCurrentProperty(position);
        }

        /// <summary>
        /// カーソルの選択状態をリセットします。
        /// LayerPanelの更新を要求しないで更新します。
        /// </summary>
        public override void ClearControlSelections()
        {
            // Uses the main sequence rather than CurrentSequence, clearing the title selection on
            // it and on each of its motion clips, then deselects every bone marker.
            ClearControlSelections(sequence as MotionSequence);
            foreach (var bmc in bonemarkercontrols)
                bmc.Selected = false;
        }

        protected void ClearControlSelections(MotionSequence seq)
        {
            seq.SequencePanel.ClearSelectTitle();
            foreach (MotionSequence s in seq.motionClips)
                s.SequencePanel.ClearSelectTitle();
        }

        public override void UpdateRelatedBoneMatricies(Dictionary<int, ModelObject> modellist)
        {
            // The model file keeps the scene's model list, keyed by model ID.
            modelfile.modellist = modellist;
        }

#region 行列更新

        /// <summary>
        /// 毎フレーム行う処理はここに追加
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);

            // Texture animation runs after the base update, and only when a model file exists.
            if (modelfile != null)
                modelfile.TextureUpdate();
        }

        /// <summary>
        /// 剛体の有無を更新
        /// </summary>
        public override void UpdateEnableRigid(PhysicsContext physics)
        {
            // The model is rescaled only when the keyed scale differs from the one it holds; for
            // example, a key moving from 1.0 to 1.5 triggers SetScale before rigids are toggled.
            if (modelfile.scale != propSequence.Propdata.scale)
                modelfile.SetScale(physics, propSequence.Propdata);
            // Rigids are active only when panel physics, the key's physics flag and its visible
            // flag are all true; when EnableRigids returns true the pose is pushed again through
            // the two-argument UpdateBeforePhysics.
            if (EnableRigids(physics, RenderPanel.EnablePhysics && propSequence.Propdata.physics && propSequence.Propdata.visible))
                UpdateBeforePhysics(physics, true);
        }

        /// <summary>
        /// 剛体の更新を行います。
        /// </summary>
        /// <param name="context"></param>
        public override void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime, 
            bool update)
        {
            // A hidden character skips all of this, so its pose and rigids stay as they were.
            if (propSequence.Propdata.visible)
            {
                // After-physics bones are reset first, so their matrices are rebuilt from the
                // sampled motion values.
                UpdateTransformAfterPhysics();

                if (update)
                {
                    // A negative currentFrame skips the seek and keeps the pose last sampled.
                    if (currentFrame >= 0)
                    {
                        CurrentSequence.Seek(currentFrame);
                        propSequence.Seek(currentFrame);
                    }
                    // Rigid enabling is rechecked only when physics time moves forward.
                    if (physicsElapsedTime > 0)
                        UpdateEnableRigid(physics);
                    modelfile.MotionBeforePhysics(CurrentSequence.motionvalues, CurrentSequence.morphvalues, propSequence.Propdata);
                }
                else
                {
                    if (physicsElapsedTime > 0)
                        UpdateEnableRigid(physics);
                    // Without update, the stored motion and morph values go through
                    // MotionBeforePhysicsWithoutMotion instead of the full path.
                    modelfile.MotionBeforePhysicsWithoutMotion(CurrentSequence.motionvalues, CurrentSequence.morphvalues, propSequence.Propdata);
                }
            }
        }

        /// <summary>
        /// Absoluteモードの剛体の更新を行います。
        /// </summary>
        /// <param name="context"></param>
        public override void UpdateBeforePhysics_Absolute(PhysicsContext physics, double current,
            float motionElapsedTime, float physicsElapsedTime)
        {
            // Seeks to current and rechecks rigids on every call, before the after-physics bones
            // are reset and the pose is pushed.
            CurrentSequence.Seek(current);
            propSequence.Seek(current);
            UpdateEnableRigid(physics);
            UpdateTransformAfterPhysics();
            modelfile.MotionBeforePhysics(CurrentSequence.motionvalues, CurrentSequence.morphvalues, propSequence.Propdata);
        }

        /// <summary>
        /// 剛体に依存するボーンの位置を決定します。
        /// </summary>
        protected void UpdateTransformAfterPhysics()
        {
            // Skips rigid bodies whose related bone index is outside the bone array and bones
            // without the TransformAfterPhysics flag. For the rest, the bone's combined matrix is
            // reset to identity and its user rotation and move are copied from the sampled motion
            // values.
            if (modelfile.RigidBodies != null)
                for (int i = 0; i < modelfile.RigidBodies.Length; i++)
                    if (modelfile.RigidBodies[i].RelatedBoneIndex >= 0 &&
                        modelfile.RigidBodies[i].RelatedBoneIndex < modelfile.Bones.Length &&
                        (modelfile.Bones[modelfile.RigidBodies[i].RelatedBoneIndex].BoneFlags & BoneType.TransformAfterPhysics) > 0)
                    {
                        modelfile.FrameList[modelfile.RigidBodies[i].RelatedBoneIndex].CombinedMatrix = Matrix.Identity;
                        modelfile.FrameList[modelfile.RigidBodies[i].RelatedBoneIndex].UserRotation = CurrentSequence.motionvalues[modelfile.RigidBodies[i].RelatedBoneIndex].Quaternion;
                        modelfile.FrameList[modelfile.RigidBodies[i].RelatedBoneIndex].UserXYZ = CurrentSequence.motionvalues[modelfile.RigidBodies[i].RelatedBoneIndex].Move;
                    }
        }


        public override void MotionBeforePhysics(float motionElapsedTime)
        {
            // Pushes the current sampled pose, morphs and property key into the model file.
            modelfile.MotionBeforePhysics(CurrentSequence.motionvalues, CurrentSequence.morphvalues, propSequence.Propdata);
        }

        public override void UpdatePhysics(PhysicsContext physics, float physicsElapsedTime)
        {
            // Hidden characters take no simulation step.
            if (propSequence.Propdata.visible)
            {
                //剛体とかジョイントとかノードとか頂点モーフ変更。ボーンが変化するので、CurrentMatricesが変更される
                modelfile.UpdatePhysics(physics, physicsElapsedTime);
                // Impulse morphs are applied after the simulation step, using the sampled morph
                // weights.
                modelfile.ImpulseMorphing(CurrentSequence.morphvalues);
            }
        }

        public override void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime)
        {
            //行列を適用し、ソフトボディーの頂点情報と法線、接線を更新する
            if (propSequence.Propdata.visible)
            {
                // Applies the simulated matrices with the key's still-mode setting, only while
                // visible.
                modelfile.MotionAfterPhysics(physics, propSequence.Propdata.physicsStillMode, elapsedTime);
            }
        }

        /// <summary>
        /// モーションの更新を行います。
        /// </summary>
        /// <param name="context"></param>
        public override void UpdateMotion(MotionData[] motionlist, float[] morphvalues)
        {
            // Pushes a caller-supplied pose and morph list rather than the sequence's own values.
            modelfile.MotionBeforePhysics(motionlist, morphvalues, propSequence.Propdata);
        }

        public override void UpdateControl(float elapsedTime, Camera camera, Size windowsize)
        {
            base.UpdateControl(elapsedTime, camera, windowsize);

            // Projection follows Direct3D clip space: x in -1..1 maps to 0..width and y is
            // flipped. For an 800 by 600 window, a projected point at (0.5, 0.5) lands at (600,
            // 150); z is kept as is.
            Matrix wvp = camera.View * camera.Projection;
            Vector3 pos;
            foreach (var ik in WKBoneControls)
            {
                // A handle being dragged is not repositioned here.
                if (ik.Dragging)
                    continue;
                // The handle's offset raises it above its anchor frame before projection.
                pos = Vector3.TransformCoordinate(ik.Frame.Position + ik.Offset, wvp);
                ik.Location = new Vector3(((pos.X + 1) * windowsize.Width) / 2, ((1.0f - pos.Y) * windowsize.Height) / 2, pos.Z);
            }

            // All marker locations are set before the link loop below, which reads other markers'
            // Location for BoneIndex links.
            for (int i = 0; i < modelfile.Bones.Length; i++)
            {
                pos = Vector3.TransformCoordinate(modelfile.FrameList[i].Position, wvp);
                bonemarkercontrols[i].Location = new Vector3(((pos.X + 1) * windowsize.Width) / 2, ((1.0f - pos.Y) * windowsize.Height) / 2, pos.Z);
            }

            //子ボーンまでの線を描く
            for (int i = 0; i < modelfile.Bones.Length; i++)
            {
                // Each bone's link line ends either at an offset from the bone or at another
                // bone's marker, chosen by LinkDisplayType.
                switch (modelfile.Bones[i].LinkDisplayType)
                {
                    case (BoneLinkDisplayType.PositionOffset):
                        if (modelfile.Bones[i].LinkOffset != Vector3.Zero)//描画
                        {
                            // The tip is the bone's Position plus LinkOffset carried through the
                            // marker frame's combined matrix, then projected to the screen like
                            // the markers.
                            pos = Vector3.TransformCoordinate(modelfile.Bones[i].Position + modelfile.Bones[i].LinkOffset, bonemarkercontrols[i].Frame.CombinedMatrix);
                            pos = Vector3.TransformCoordinate(pos, wvp);
                            bonemarkercontrols[i].ChildBoneLocation = new Vector3(((pos.X + 1) * windowsize.Width) / 2, ((1.0f - pos.Y) * windowsize.Height) / 2, pos.Z);
                        }
                        else
                            bonemarkercontrols[i].ChildBoneLocation = Vector3.Zero;
                        break;
                    case (BoneLinkDisplayType.BoneIndex):
                        // A negative link index, like a zero offset above, sets ChildBoneLocation
                        // to Vector3.Zero, the value the code's own notes mark as no line drawn.
                        if (modelfile.Bones[i].LinkBoneIndex < 0)//描画なし
                            bonemarkercontrols[i].ChildBoneLocation = Vector3.Zero;
                        else//描画
                            bonemarkercontrols[i].ChildBoneLocation = bonemarkercontrols[modelfile.Bones[i].LinkBoneIndex].Location;
                        break;
                    // Any other link type leaves ChildBoneLocation at whatever it held before.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// ボーン行列の更新を行います。
        /// </summary>
        /// <param name="context"></param>
        public override void UpdateBoneMatricies()
        {
            // Bone matrices are rebuilt only while the character is visible.
            if (propSequence.Propdata.visible)
                modelfile.UpdateBoneMatricies();
        }

        public override void UpdateMotion()
        {
            base.UpdateMotion();
            // The property track is updated after the base motion update.
            propSequence.UpdateMotion();
        }
#endregion

        /// <summary>
        /// 一時的なモーション情報をクリアします
        /// </summary>
        public override void ClearTempMotions()
        {
            if (tempmotions != null)
            {
                MotionSequence seq = CurrentSequence as MotionSequence;
                // Resets each temporary stage to the sequence's motionlist values for that bone
                // and stage, replacing unkeyed edits; stages past motionlist's count for a bone
                // keep their value.
                for (int i = 0; i < tempmotions.Length; i++)
                    for (int j = 0; j < tempmotions[i].Count; j++)
                        if (j < seq.motionlist[i].Count)
                            tempmotions[i][j] = new MotionData(seq.motionlist[i][j].Move,
                                seq.motionlist[i][j].Quaternion,
                                seq.motionlist[i][j].ValueA, seq.motionlist[i][j].ValueB);

            }
            if (tempmorphs != null)
            {
                // Every morph flag goes back to false, whatever weight is left in morphvalues.
                for (int i = 0; i < tempmorphs.Length; i++)
                    tempmorphs[i] = false;
            }
        }
        public override void Seek(double frame)
        {
            // Both tracks are moved to the same frame so pose and properties agree.
            CurrentSequence.Seek(frame);
            propSequence.Seek(frame);
        }

        public override void RecordPhysics(long currentframe, int frameindex, Dictionary<int, int> selectedBonesList)
        {
            MotionSequence mseq = CurrentSequence as MotionSequence;
            if (selectedBonesList == null || selectedBonesList.Count <= 0)
            {
                for (int i = 0; i < modelfile.Bones.Length; i++)
                    if (modelfile.FrameList[i].PhysicsBone)
                    {
                        // Keys are written one frame back: recording at frame 100 writes frame 99.
                        // With no selection, every physics-driven bone is recorded on stage 0.
                        mseq.RegistKinectFrame(i, 0, currentframe - 1, frameindex);
                    }
            }
            else
            {
                for (int i = 0; i < modelfile.Bones.Length; i++)
                    if (modelfile.FrameList[i].PhysicsBone && selectedBonesList.ContainsKey(i))
                    {
                        // With a selection, only physics bones listed in it are recorded, each on
                        // the stage stored as its value; for example, {5: 2} records bone 5 on
                        // stage 2.
                        mseq.RegistKinectFrame(i, selectedBonesList[i], currentframe - 1, frameindex);
                    }

            }
        }

#region render

        /// <summary>
        /// キャラクタ描画を行います。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="matrix"></param>
        public override MMESurface Render(RenderData renderdata, MMESurface currentSurface)
        {
            if (propSequence.Propdata.visible)
            {
                // Depth bias starts at 0 for the model passes; the ground shadow section raises it
                // to 15.
                renderdata.Device.SetRenderState(RenderState.DepthBias, 0);
                renderdata.Device.SetRenderState(RenderState.AlphaTestEnable, true);
                // The dynamic-projection flag comes from the camera object's current property key.
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_IsDinamicProjection,
                    renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFov);
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldViewProjMatrix,
                    renderdata.Camera.View * renderdata.Camera.Projection);
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldMatrix, Matrix.Identity);
                // Additive mode adds source times alpha onto the target; normal mode blends by
                // source alpha.
                if (propSequence.Propdata.addBlending)
                {
                    renderdata.Device.SetRenderState<Blend>(RenderState.SourceBlend, Blend.SourceAlpha);
                    renderdata.Device.SetRenderState<Blend>(RenderState.DestinationBlend, Blend.One);
                }
                else
                {
                    renderdata.Device.SetRenderState<Blend>(RenderState.SourceBlend, Blend.SourceAlpha);
                    renderdata.Device.SetRenderState<Blend>(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
                }

                for (int i = 0; i < modelfile.Materials.Length; i++)
                {
                    // Per-draw changes, such as the halved alpha below, are made on the value
                    // Clone returns rather than on modelfile.Materials.
                    PmxMaterial disableMat = modelfile.Materials[i].Clone();

                    // Point materials size points as (edgeWidth × EdgeSize + added edge size) ×
                    // multiplied edge size; for example, (1 × 2 + 0) × 1 gives 2.
                    if (disableMat.DrawPointDraw)
                    {
                        renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Point);
                        renderdata.Device.SetRenderState(RenderState.PointSize, (propSequence.Propdata.edgeWidth * disableMat.EdgeSize + disableMat.AddingMorph.EdgeSize) * disableMat.MultipleMorph.EdgeSize);
                        renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                    }
                    else if (disableMat.DrawLineDraw || renderdata.renderpanel.WireFrame)
                    {
                        // Line materials and the panel's wireframe mode both draw wireframe with
                        // culling off.
                        renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Wireframe);
                        renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                    }
                    else
                    {
                        renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Solid);
                        // Solid materials cull counterclockwise faces unless marked double-sided.
                        if (disableMat.DrawBothFace)
                            renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                        else
                            renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                    }

                    // Translucent panel mode halves the diffuse alpha, so 0.8 becomes 0.4.
                    if (renderdata.renderpanel.Translucently)
                        disableMat.Diffuse.Alpha *= 0.5f;

                    if (renderdata.EnableEffect && MaterialEffects[i] != null)
                    {
                        // A NoRenderEffectObject skips the material altogether; an effect whose
                        // own key is hidden falls back to the default shader.
                        if (MaterialEffects[i] is NoRenderEffectObject)
                        {
                            continue;
                        }
                        else if (!MaterialEffects[i].propSequence.Propdata.visible)
                        { 
                            DefaultRender(renderdata, disableMat, i);
                        }
                        else
                        {
                            // Materials whose combined alpha, alpha × morph multiplier + morph
                            // addition, is zero or less skip the effect pass; 1 × 0 + 0 = 0 is
                            // skipped.
                            if (disableMat.Diffuse.Alpha * disableMat.MultipleMorph.Diffuse.Alpha + disableMat.AddingMorph.Diffuse.Alpha <= 0f)
                                continue;
                            MME_MMDPass subset = MME_MMDPass.Object;
                            MaterialEffects[i].EntireEffect.Render(this, i, disableMat, 0, subset, renderdata, currentSurface);
                        }
                    }
                    else
                    {
                        DefaultRender(renderdata, disableMat, i);
                    }
                }

                // Edges are drawn in a second pass over all materials, only with a positive edge
                // width and outside wireframe mode, culling clockwise faces, the opposite of the
                // model pass.
                if (propSequence.Propdata.edgeWidth > 0 && !renderdata.renderpanel.WireFrame)
                {
                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Clockwise);
                    for (int i = 0; i < modelfile.Materials.Length; i++)
                    {
                        PmxMaterial disableMat = modelfile.Materials[i].Clone();
                        if (disableMat.DrawPointDraw || disableMat.DrawLineDraw)
                        {
                            // Point and line materials get DrawEdge cleared on the clone, so
                            // DefaultEdgeRender draws no edge for them.
                            disableMat.DrawEdge = false;
                        }
                        if (renderdata.renderpanel.Translucently)
                            disableMat.Diffuse.Alpha *= 0.5f;
                        if (renderdata.EnableEffect && MaterialEffects[i] != null)
                        {
                            if (MaterialEffects[i] is NoRenderEffectObject)
                            {
                                continue;
                            }
                            else if (!MaterialEffects[i].propSequence.Propdata.visible)
                            {
                                DefaultEdgeRender(renderdata, disableMat, i);
                            }
                            else
                            {
                                // The effect edge pass uses the same combined-alpha test as the
                                // model pass.
                                if (disableMat.Diffuse.Alpha * disableMat.MultipleMorph.Diffuse.Alpha + disableMat.AddingMorph.Diffuse.Alpha > 0f)
                                    MaterialEffects[i].EntireEffect.Render(this, i, disableMat, 0,
                                        MME_MMDPass.Edge, renderdata, currentSurface);
                            }
                        }
                        else
                        {
                            DefaultEdgeRender(renderdata, disableMat, i);
                        }
                    }
                }

                // Ground shadows flatten the model onto a plane per enabled light, using the
                // stencil buffer to keep each light's shadow from being drawn twice on a pixel.
                if (renderdata.renderpanel.GroundShadow)//ここからグラウンドシャドウ
                {
                    renderdata.Device.SetRenderState(RenderState.StencilEnable, true);
                    renderdata.Device.SetRenderState<Compare>(RenderState.StencilFunc, Compare.Greater);
                    renderdata.Device.SetRenderState<StencilOperation>(RenderState.StencilPass, StencilOperation.Replace);
                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                    // Depth bias 15 pushes the flattened shadow in depth against the floor it lies
                    // on.
                    renderdata.Device.SetRenderState(RenderState.DepthBias, 15);
                    
                    // Three lights are checked, each with its own plane and stencil value;
                    // disabled lights are skipped.
                    for (int j = 0; j < 3; j++)
                    {
                        if (renderdata.renderpanel.lightlist[j].propSequence.Propdata.Enable)
                        {
                            // Matrix.Shadow with w = 0 treats the light position as a direction.
                            // The plane y = 0.02 × (j + 1) lifts each light's shadow slightly:
                            // 0.02, 0.04 and 0.06 for lights 0, 1 and 2.
                            ShadowWorldMatrix = Matrix.Shadow(new Vector4(renderdata.renderpanel.lightPosition[j], 0), new Plane(Vector3.UnitY, -0.02f * (j + 1)));
                            // With Greater compare and Replace, a pixel passes only while its
                            // stored stencil value is below j + 1 and then takes j + 1, so
                            // overlapping triangles of one light's shadow darken a pixel once.
                            renderdata.Device.SetRenderState(RenderState.StencilRef, j + 1);
                            renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldViewProjMatrix,
                                ShadowWorldMatrix * renderdata.Camera.View * renderdata.Camera.Projection);
                            renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_IsDinamicProjection, false);
                            for (int i = 0; i < modelfile.Materials.Length; i++)
                            {
                                // Shadow draws read the material directly, without cloning, and
                                // point materials cast none.
                                PmxMaterial disableMat = modelfile.Materials[i];
                                if (disableMat.DrawPointDraw) continue;
                                if (disableMat.DrawLineDraw || renderdata.renderpanel.WireFrame)
                                {
                                    renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Wireframe);
                                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                                }
                                else
                                {
                                    renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Solid);
                                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                                }
                               
                                if (renderdata.EnableEffect && MaterialEffects[i] != null)
                                {
                                    if (MaterialEffects[i] is NoRenderEffectObject)
                                    {
                                        continue;
                                    }
                                    else if (!MaterialEffects[i].propSequence.Propdata.visible)
                                    {
                                        DefaultGroundShadow(renderdata, disableMat, i, j);
                                    }
                                    else
                                    {
                                        MaterialEffects[i].EntireEffect.Render(this, i, disableMat, j,
                                            MME_MMDPass.Shadow, renderdata, currentSurface);
                                    }
                                }
                                else
                                {
                                    DefaultGroundShadow(renderdata, disableMat, i, j);

                                }
                            }
                            // The identity world matrix and plain view-projection are restored
                            // after each light so later draws are not flattened.
                            ShadowWorldMatrix = Matrix.Identity;
                            renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldViewProjMatrix,
                                renderdata.Camera.View * renderdata.Camera.Projection);
                        }
                    }
                    //影の描画ここまで
                }
                // Culling and stencil are reset after the shadow section whether or not it ran,
                // and the default view-projection is set again.
                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                renderdata.Device.SetRenderState(RenderState.StencilEnable, false);
                //ゲームオブジェクトの描画ここまで
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldViewProjMatrix, 
                    renderdata.Camera.View * renderdata.Camera.Projection);
            }
            return currentSurface;
        }

        public override void RenderDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex, bool drawnormal, LightObject light,
            MMESurface currentSurface)
        {
            // Only visible characters with the shadow flag write to the self-shadow depth map;
            // point materials are skipped, and effect objects get the Zplot pass.
            if (propSequence.Propdata.visible && propSequence.Propdata.shadow)
            {
                for (int i = 0; i < modelfile.Materials.Length; i++)
                {
                    PmxMaterial disableMat = modelfile.Materials[i];
                    if (disableMat.DrawPointDraw) continue;
                    {
                        if (renderdata.EnableEffect && MaterialEffects[i] != null)
                        {
                            if (MaterialEffects[i] is NoRenderEffectObject)
                            {
                                continue;
                            }
                            else if (!MaterialEffects[i].propSequence.Propdata.visible)
                            {
                                DefaultDepthBuffer(renderdata, effect, TechniqueIndex, drawnormal, light, disableMat, i);
                            }
                            else
                            {
                                MaterialEffects[i].EntireEffect.Render(this, i, disableMat, 0, 
                                    MME_MMDPass.Zplot, renderdata, currentSurface);
                            }
                        }
                        else
                        {
                            DefaultDepthBuffer(renderdata, effect, TechniqueIndex, drawnormal, light, disableMat, i);
                        }
                    }
                }
            }
        }

        public override void RenderOffscreen(ModelObject parentEffect, int effectID, MikuMikuEffect effect, RenderData renderdata,
            MMESurface surface, Dictionary<int, OffscreenTargetModel> modelEffectList)
        {
            // Draws only materials whose entry in MaterialEffectIndexList equals effectID, through
            // the offscreen effect or the default shaders when effect is null, in the order
            // objects, edges, ground shadows.
            if (propSequence.Propdata.visible)
            {
                if (propSequence.Propdata.addBlending)
                {
                    renderdata.Device.SetRenderState<Blend>(RenderState.SourceBlend, Blend.SourceAlpha);
                    renderdata.Device.SetRenderState<Blend>(RenderState.DestinationBlend, Blend.One);
                }
                else
                {
                    renderdata.Device.SetRenderState<Blend>(RenderState.SourceBlend, Blend.SourceAlpha);
                    renderdata.Device.SetRenderState<Blend>(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
                }

                for (int i = 0; i < modelfile.Materials.Length; i++)
                {
                    // modelEffectList is indexed by this model's ID, so an entry for it has to
                    // exist; a missing key throws KeyNotFoundException.
                    if (modelEffectList[ID].MaterialEffectIndexList[i] == effectID)
                    {
                        PmxMaterial disableMat = modelfile.Materials[i].Clone();
                        if (effect != null)
                        {
                            // Unlike Render, the panel's wireframe mode does not force wireframe
                            // here; only the material's line flag does.
                            if (disableMat.DrawPointDraw)
                            {
                                renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Point);
                                renderdata.Device.SetRenderState(RenderState.PointSize, (propSequence.Propdata.edgeWidth * disableMat.EdgeSize + disableMat.AddingMorph.EdgeSize) * disableMat.MultipleMorph.EdgeSize);
                                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                            }
                            else if (disableMat.DrawLineDraw)
                            {
                                renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Wireframe);
                                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                            }
                            else
                            {
                                renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Solid);
                                if (disableMat.DrawBothFace)
                                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                                else
                                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                            }
                            effect.RenderOffscreen(parentEffect, this, i, disableMat, MME_MMDPass.Object, renderdata, surface);
                        }
                        else
                        {
                            DefaultRender(renderdata, disableMat, i);
                        }
                    }
                }

                // Edge draws here depend only on each material's DrawEdge, not on the key's edge
                // width or the wireframe mode.
                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Clockwise);
                for (int i = 0; i < modelfile.Materials.Length; i++)
                {
                    if (modelEffectList[ID].MaterialEffectIndexList[i] == effectID)
                    {
                        PmxMaterial disableMat = modelfile.Materials[i].Clone();
                        if (disableMat.DrawEdge)
                        {
                            if (effect != null)
                            {
                                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Clockwise);
                                effect.RenderOffscreen(parentEffect, this, i, disableMat, MME_MMDPass.Edge, renderdata, surface);
                            }
                            else
                            {
                                DefaultEdgeRender(renderdata, disableMat, i);
                            }
                        }
                    }
                }

                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                if (renderdata.renderpanel.GroundShadow)//ここからグラウンドシャドウ
                {
                    renderdata.Device.SetRenderState(RenderState.StencilEnable, true);
                    renderdata.Device.SetRenderState<Compare>(RenderState.StencilFunc, Compare.Greater);
                    renderdata.Device.SetRenderState<StencilOperation>(RenderState.StencilPass, StencilOperation.Replace);
                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                    renderdata.Device.SetRenderState(RenderState.DepthBias, 15);
                    // The shadow matrix and stencil value are set for all three lights, but
                    // materials are drawn only for enabled ones.
                    for (int j = 0; j < 3; j++)
                    {
                        ShadowWorldMatrix = Matrix.Shadow(new Vector4(renderdata.renderpanel.lightPosition[j], 0), new Plane(Vector3.UnitY, -0.02f * (j + 1)));
                        renderdata.Device.SetRenderState(RenderState.StencilRef, j + 1);
                        renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldViewProjMatrix,
                            ShadowWorldMatrix * renderdata.Camera.View * renderdata.Camera.Projection);
                        renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_IsDinamicProjection, false);
                        if (renderdata.renderpanel.lightlist[j].propSequence.Propdata.Enable)
                        {
                            renderdata.Device.SetRenderState(RenderState.StencilRef, j + 1);
                            {
                                for (int i = 0; i < modelfile.Materials.Length; i++)
                                {
                                    if (modelEffectList[ID].MaterialEffectIndexList[i] == effectID)
                                    {
                                        PmxMaterial disableMat = modelfile.Materials[i].Clone();
                                        if (disableMat.DrawPointDraw) continue;
                                        if (disableMat.DrawLineDraw || renderdata.renderpanel.WireFrame)
                                        {
                                            renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Wireframe);
                                            renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                                        }
                                        else
                                        {
                                            renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Solid);
                                            renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                                        }
                                        if (effect != null)
                                        {
                                            effect.RenderOffscreen(parentEffect, this, i, disableMat, MME_MMDPass.Shadow,
                                                renderdata, surface);
                                        }
                                        else
                                        {
                                            DefaultGroundShadow(renderdata, disableMat, i, j);
                                        }
                                    }
                                }
                            }
                        }
                        // The world and view-projection matrices are restored after each light,
                        // enabled or not.
                        ShadowWorldMatrix = Matrix.Identity;
                        renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldViewProjMatrix,
                                renderdata.Camera.View * renderdata.Camera.Projection);
                    }
                    //影の描画ここまで
                }
                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                renderdata.Device.SetRenderState(RenderState.StencilEnable, false);
            }
        }

#region DefaultEffect关联
        /// <summary>
        /// モデルの描画を行います。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="camera"></param>
        /// <param name="mat"></param>
        /// <param name="index"></param>
        public override void DefaultRender(RenderData renderdata, PmxMaterial mat, int attid)
        {
            int i;
            ModelRenderEffectData ModelEffect = renderdata.DefaultCharacterEffect;

            // Technique 1 serves soft self-shadowing, technique 0 everything else.
            if (renderdata.renderpanel.SoftSelfShadow)
                ModelEffect.effect.Technique = ModelEffect.effect.GetTechnique(1);
            else
                ModelEffect.effect.Technique = ModelEffect.effect.GetTechnique(0);
            ModelEffect.effect.Begin();
            ModelEffect.effect.SetValue(renderdata.DefaultCharacterEffect.WorldViewProjMatrix,
                renderdata.Camera.View * renderdata.Camera.Projection);
            // The key's scale goes to the shader as model size.
            ModelEffect.effect.SetValue(ModelEffect.MMM_modelsize, propSequence.Propdata.scale);
            // Each material colour is base × morph multiplier + morph addition; for example,
            // diffuse red 0.8 with multiplier 0.5 and addition 0.1 gives 0.5.
            ModelEffect.effect.SetValue(ModelEffect.MaterialDiffuse, mat.Diffuse * mat.MultipleMorph.Diffuse + mat.AddingMorph.Diffuse);
            ModelEffect.effect.SetValue(ModelEffect.MaterialAmbient,
                new Color3(
                mat.Ambient.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                mat.Ambient.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                mat.Ambient.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
            ModelEffect.effect.SetValue(ModelEffect.MaterialEmissive,
                new Color3(
                mat.Emissive.Red * mat.MultipleMorph.Ambient.Red + mat.AddingMorph.Ambient.Red,
                mat.Emissive.Green * mat.MultipleMorph.Ambient.Green + mat.AddingMorph.Ambient.Green,
                mat.Emissive.Blue * mat.MultipleMorph.Ambient.Blue + mat.AddingMorph.Ambient.Blue));
            ModelEffect.effect.SetValue(ModelEffect.MaterialSpecular,
                new Color3(
                mat.Specular.Red * mat.MultipleMorph.Specular.Red + mat.AddingMorph.Specular.Red,
                mat.Specular.Green * mat.MultipleMorph.Specular.Green + mat.AddingMorph.Specular.Green,
                mat.Specular.Blue * mat.MultipleMorph.Specular.Blue + mat.AddingMorph.Specular.Blue));
            ModelEffect.effect.SetValue(ModelEffect.SpecularPower,
                mat.SpecularPower * mat.MultipleMorph.SpecularPower + mat.AddingMorph.SpecularPower);
            ModelEffect.effect.SetValue(ModelEffect.MultipleTextureColor, mat.MultipleMorph.TexturePower);
            ModelEffect.effect.SetValue(ModelEffect.AddingTextureColor, mat.AddingMorph.TexturePower);
            ModelEffect.effect.SetValue(ModelEffect.MultipleSphereColor, mat.MultipleMorph.SphereTexturePower);
            ModelEffect.effect.SetValue(ModelEffect.AddingSphereColor, mat.AddingMorph.SphereTexturePower);
            ModelEffect.effect.SetValue(ModelEffect.TextureAlpha, mat.AddingMorph.TexturePower.Alpha + mat.MultipleMorph.TexturePower.Alpha);
            ModelEffect.effect.SetValue(ModelEffect.SphereAlpha, mat.AddingMorph.SphereTexturePower.Alpha + mat.MultipleMorph.SphereTexturePower.Alpha);
            ModelEffect.effect.SetValue(ModelEffect.MMM_IsDinamicProjection, renderdata.renderpanel.CameraObject.propSequence.Propdata.DynamicFov);
            // Shadow depth: with SelfShadowDeep 1.5 the shader gets 0.75, Plus 0.5 and Minus 1;
            // with 0.6 it gets 0.3, Plus 1 and Minus 0.6.
            ModelEffect.effect.SetValue(ModelEffect.MMM_ShadowDeep, 0.5f * renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep);
            if (renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep > 1f)
            {
                ModelEffect.effect.SetValue(ModelEffect.MMM_ShadowDeepPlus, 2f - renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep);
                ModelEffect.effect.SetValue(ModelEffect.MMM_ShadowDeepMinus, 1f);
            }
            else
            {
                ModelEffect.effect.SetValue(ModelEffect.MMM_ShadowDeepPlus, 1f);
                ModelEffect.effect.SetValue(ModelEffect.MMM_ShadowDeepMinus, renderdata.renderpanel.projectObject.propSequence.Propdata.SelfShadowDeep);
            }

            // Every palette that holds this material's subset draws it once with its own bone
            // matrices; the pass index is a sum of feature values.
            for (int j = 0; j < modelfile.Palettes.Length; j++)
            {
                i = 0;
                // Pass index: 32 for SDEF, 16 for self shadow on a shadow-receiving material, 1
                // for texture, 2 for sub-texture sphere, 4 for sphere map, 8 for toon. An SDEF
                // palette with self shadow, texture and toon uses pass 32 + 16 + 1 + 8 = 57.
                if (modelfile.Palettes[j].SDEF)
                    i = 32;
                if (renderdata.renderpanel.SelfShadow
                     && mat.DrawSelfShadow)
                    i += 0x10;
                if (modelfile.Palettes[j].AttributeList.Contains((uint)attid))
                {
                    ModelEffect.effect.SetValue(ModelEffect.MMM_BoneMatrices, modelfile.Palettes[j].boneMatricies);
                    if (modelfile.Palettes[j].SDEF)
                        ModelEffect.effect.SetValue(ModelEffect.MMM_BoneLocalQuat, modelfile.Palettes[j].boneLocalQuaternions);
                    if (mat.UseTexture)
                    {
                        i += 1;
                        ModelEffect.effect.SetTexture(ModelEffect.ObjectTexture, modelfile.Textures[mat.TextureIndex]);
                    }
                    else
                    {
                        ModelEffect.effect.SetTexture(ModelEffect.ObjectTexture, null);
                    }
                    // A sub-texture sphere is bound only with a non-negative texture index.
                    if (mat.SphereMode == SphereType.SubTexture && mat.SphereTextureIndex >= 0)
                    {
                        i += 2;
                        ModelEffect.effect.SetTexture(ModelEffect.ObjectSubTexture, modelfile.Textures[mat.SphereTextureIndex]);
                    }
                    else
                    {
                        ModelEffect.effect.SetTexture(ModelEffect.ObjectSubTexture, null);
                    }
                    if (mat.UseSphere)
                    {
                        i += 4;
                        ModelEffect.effect.SetTexture(ModelEffect.ObjectSphereMap, modelfile.Textures[mat.SphereTextureIndex]);
                        // spadd is true for additive sphere maps and false for multiplicative
                        // ones; any other sphere mode leaves it as last set.
                        if (mat.SphereMode == SphereType.Adding)
                            ModelEffect.effect.SetValue(ModelEffect.spadd, true);
                        else if (mat.SphereMode == SphereType.Multiple)
                            ModelEffect.effect.SetValue(ModelEffect.spadd, false);
                    }
                    else
                    {
                        ModelEffect.effect.SetTexture(ModelEffect.ObjectSphereMap, null);
                    }
                    if (mat.UseToon)
                    {
                        i += 8;
                        // Shared toon colours come from the panel, scaled and offset by the toon
                        // morph; a model's own toon colour is used as stored.
                        if (mat.CommonToon)
                        {
                            Color4 emm =
                                renderdata.renderpanel.ToonColors[mat.ToonIndex] * mat.MultipleMorph.ToonTexturePower
                                 + mat.AddingMorph.ToonTexturePower;
                            ModelEffect.effect.SetValue(ModelEffect.MaterialToon, emm);
                        }
                        else
                        {
                            ModelEffect.effect.SetValue(ModelEffect.MaterialToon, modelfile.TextureToonColors[mat.ToonIndex]);
                        }
                    }
                    else
                    {
                        // Without toon, white is sent.
                        ModelEffect.effect.SetValue(ModelEffect.MaterialToon, new Color4(1, 1, 1, 1));
                    }
                    ModelEffect.effect.BeginPass(i);
                    modelfile.Palettes[j].Mesh.DrawSubset(attid);
                    ModelEffect.effect.EndPass();
                }
            }
            ModelEffect.effect.End();
        }

        /// <summary>
        /// モデルの輪郭描画を行います。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="camera"></param>
        /// <param name="mat"></param>
        public override void DefaultEdgeRender(RenderData renderdata, PmxMaterial mat, int attid)
        {
            // Materials without DrawEdge draw nothing and leave the effect untouched.
            if (mat.DrawEdge)
            {
                renderdata.DefaultCharacterEffect.effect.Technique = renderdata.DefaultCharacterEffect.effect.GetTechnique(0);
                renderdata.DefaultCharacterEffect.effect.Begin();
                int i;

                // Edge width is divided by the key's scale, further multiplied by the first
                // related model's bone scale when a related model is set and its matrices exist.
                float originalScale = Scaling;
                if (propSequence.Propdata.relatedList.Length > 0
                    && propSequence.Propdata.relatedList[0].RelatedModelID >= 0
                    && modelfile.relatedBonesMatrices.ContainsKey(0))
                {
                    originalScale *= modelfile.relatedBonesMatrices[0].Scale;
                }


                // The material's edge alpha is zeroed so the sum with the key's edge colour takes
                // its alpha from the key.
                mat.EdgeColor.Alpha = 0; //do not mult alpha(tuika)
                // Width is (edgeWidth × EdgeSize × multiplied size + added size) × 0.0015 /
                // (fovAdjust × scale); with all factors 1 and no addition this is 0.0015, and at
                // scale 2 it halves to 0.00075.
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.EdgeWidth,
                    (propSequence.Propdata.edgeWidth * mat.EdgeSize * mat.MultipleMorph.EdgeSize + mat.AddingMorph.EdgeSize) * 0.0015f / (renderdata.Camera.fovAdjust * originalScale));
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.EdgeColor,
                    (propSequence.Propdata.edgeColor + mat.EdgeColor) * mat.MultipleMorph.EdgeColor + mat.AddingMorph.EdgeColor);
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MaterialDiffuse,
                    mat.Diffuse * mat.MultipleMorph.Diffuse + mat.AddingMorph.Diffuse);
                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Clockwise);
                for (int j = 0; j < modelfile.Palettes.Length; j++)
                {
                    if (modelfile.Palettes[j].AttributeList.Contains((uint)attid))
                    {
                        renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_BoneMatrices, modelfile.Palettes[j].boneMatricies);
                        i = 0;
                        if (modelfile.Palettes[j].SDEF)
                        {
                            renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_BoneLocalQuat, modelfile.Palettes[j].boneLocalQuaternions);
                            i = 1;
                        }
                        // Edge passes are 64 for plain palettes and 65 for SDEF palettes.
                        renderdata.DefaultCharacterEffect.effect.BeginPass(64 + i);
                        modelfile.Palettes[j].Mesh.DrawSubset(attid);
                        renderdata.DefaultCharacterEffect.effect.EndPass();
                    }
                }
                renderdata.DefaultCharacterEffect.effect.End();
            }
        }

        /// <summary>
        /// モデルのグラウンドシャドウ描画を行います
        /// </summary>
        /// <param name="context"></param>
        /// <param name="camera"></param>
        /// <param name="mat"></param>
        /// <param name="index"></param>
        /// <param name="stage"></param>
        public override void DefaultGroundShadow(RenderData renderdata, PmxMaterial mat, int attid, int lightindex)
        {
            // Only materials flagged to cast ground shadows draw here.
            if (mat.DrawGroundShadow)//全部描かれ表示
            {
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_IsDinamicProjection, false);
                renderdata.DefaultCharacterEffect.effect.Technique = renderdata.DefaultCharacterEffect.effect.GetTechnique(0);
                renderdata.DefaultCharacterEffect.effect.Begin();
                for (int j = 0; j < modelfile.Palettes.Length; j++)
                {
                    if (modelfile.Palettes[j].AttributeList.Contains((uint)attid))
                    {
                        renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_BoneMatrices, modelfile.Palettes[j].boneMatricies);
                        // The material's combined alpha travels as the colour's alpha, with red,
                        // green and blue fixed at 1.
                        renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MaterialDiffuse, 
                            new Color4(mat.Diffuse.Alpha * mat.MultipleMorph.Diffuse.Alpha + mat.AddingMorph.Diffuse.Alpha,1,1,1));
                        int i = 0;
                        if (modelfile.Palettes[j].SDEF)
                        {
                            renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_BoneLocalQuat, modelfile.Palettes[j].boneLocalQuaternions);
                            i = 1;
                        }
                        if (mat.DrawBothFace)
                            renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                        else
                            renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                        // EdgeColor carries shadow darkness as alpha and the light colour scaled
                        // by 1 minus darkness; with darkness 0.6 and a white light this is alpha
                        // 0.6 and colour 0.4.
                        renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.EdgeColor,
                            new Color4(renderdata.renderpanel.GroundShadowDeep,
                            (1f - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightDiffuse[lightindex].Red,
                            (1f - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightDiffuse[lightindex].Green,
                            (1f - renderdata.renderpanel.GroundShadowDeep) * renderdata.renderpanel.lightDiffuse[lightindex].Blue
                            ));
                        renderdata.DefaultCharacterEffect.effect.BeginPass(64 + i);
                        modelfile.Palettes[j].Mesh.DrawSubset(attid);
                        renderdata.DefaultCharacterEffect.effect.EndPass();
                    }
                }
                renderdata.DefaultCharacterEffect.effect.End();
            }
        }

        /// <summary>
        /// セルフシャドウ矩形描画を行います
        /// </summary>
        /// <param name="context"></param>
        /// <param name="camera"></param>
        public override void DefaultDepthBuffer(RenderData renderdata, DepthRenderEffectData effect, int TechniqueIndex,
            bool drawnormal, LightObject light, PmxMaterial mat, int attid)
        {
            effect.effect.Technique = effect.effect.GetTechnique(TechniqueIndex);
            effect.effect.Begin();

            effect.effect.SetValue(effect.MMM_modelsize, propSequence.Propdata.scale);
            // WorldMatrix is identity for characters, so this is the light's view-projection.
            effect.effect.SetValue(effect.WorldViewProjMatrix, WorldMatrix * light.WorldViewProjMatrix);
            effect.effect.SetValue(effect.MaterialDiffuse, mat.Diffuse * mat.MultipleMorph.Diffuse + mat.AddingMorph.Diffuse);
            // Materials not flagged for the self-shadow map still run Begin and End but draw
            // nothing.
            if (mat.DrawSelfShadowMap)
            {
                if (mat.DrawBothFace)
                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                else
                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);

                for (int i = 0; i < modelfile.Palettes.Length; i++)
                {
                    if (modelfile.Palettes[i].AttributeList.Contains((uint)attid))
                    {
                        effect.effect.SetValue(effect.MMM_BoneMatrices, modelfile.Palettes[i].boneMatricies);

                        int j;
                        if (modelfile.Palettes[i].SDEF)
                        {
                            j = 1;
                            effect.effect.SetValue(effect.MMM_BoneLocalQuat, modelfile.Palettes[i].boneLocalQuaternions);
                        }
                        else
                            j = 0;

                        if (mat.UseTexture)
                        {
                            effect.effect.SetTexture(effect.ObjectTexture, modelfile.Textures[mat.TextureIndex]);
                            j += 3;
                        }

                        if (renderdata.renderpanel.SoftSelfShadow && renderdata.renderpanel.FloatingTextureFormat != Format.A8R8G8B8)
                            j += 6;

                        // Depth pass is 1 plus 1 for SDEF, 3 for texture and 6 for soft shadow
                        // with a non-A8R8G8B8 float format; all three give pass 11.
                        effect.effect.BeginPass(1 + j);
                        modelfile.Palettes[i].Mesh.DrawSubset(attid);
                        effect.effect.EndPass();
                    }
                }
            }

            effect.effect.End();
            // Culling is set back to counterclockwise on every path.
            renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
        }
#endregion
#endregion
#region export2fbx
        public override void InitializeExportFile()
        {
            // Prepares the vertex and face data that ExportFbx reads from the model file.
            modelfile.GetVerticesAndFaces();
        }

        public override FbxLib.Node ExportFbx(FbxLib.Scene scene)
        {
            // Exports only a visible character with vertex and face data present; _faces is set to
            // null on every path out, so a later export returns null unless the face data is
            // filled again first.
            if (propSequence.Propdata.visible && modelfile._vertices != null && modelfile._faces != null)
            {
                try
                {
                    FbxLib.Mesh mesh = new FbxLib.Mesh(scene, EnglishName);
                    mesh.InitControlPoints(modelfile._vertices.Length);
                    PmxAnalyzableVertex vert;
                    Vector4 position, normal;
                    Vector3 position2;
                    FbxLib.LayerElementNormal elementNormal = mesh.CreateElementNormal();
                    elementNormal.SetMappingMode(FbxLib.MappingMode.ByControlPoint);
                    elementNormal.SetReferenceMode(FbxLib.ReferenceMode.Direct);
                    FbxLib.LayerElementUV elementUV = mesh.CreateElementUV("MMM_UV");
                    elementUV.SetMappingMode(FbxLib.MappingMode.ByPolygonVertex);
                    elementUV.SetReferenceMode(FbxLib.ReferenceMode.IndexToDirect);
                    for (int i = 0; i < modelfile._vertices.Length; i++)
                    {
                        vert = modelfile._vertices[i];
                        position = Vector4.Zero;
                        normal = Vector4.Zero;
                        // position2 is the vertex pushed along its normal; skinning it with the
                        // same weights and subtracting the skinned position gives the deformed
                        // normal.
                        position2 = vert.Normal + new Vector3(vert.Position.X, vert.Position.Y, vert.Position.Z);
                        switch (vert.WeightType)
                        {
                            case (WeightType.BDEF1):
                                position = Vector3.Transform(vert.Position, modelfile.FrameList[vert.BoneIndices[0]].CombinedMatrix);
                                normal = Vector3.Transform(position2, modelfile.FrameList[vert.BoneIndices[0]].CombinedMatrix);
                                break;
                            case (WeightType.BDEF2):
                                // BDEF2 blends two bones by w and 1 − w; with w = 0.7 the second
                                // bone gets 0.3.
                                position = Vector3.Transform(vert.Position, modelfile.FrameList[vert.BoneIndices[0]].CombinedMatrix) * vert.BoneWeights[0];
                                position += Vector3.Transform(vert.Position, modelfile.FrameList[vert.BoneIndices[1]].CombinedMatrix) * (1f - vert.BoneWeights[0]);
                                normal = Vector3.Transform(position2, modelfile.FrameList[vert.BoneIndices[0]].CombinedMatrix) * vert.BoneWeights[0];
                                normal += Vector3.Transform(position2, modelfile.FrameList[vert.BoneIndices[1]].CombinedMatrix) * (1f - vert.BoneWeights[0]);
                                break;
                            case (WeightType.BDEF4):
                            case (WeightType.QDEF):
                                // BDEF4 and QDEF use three stored weights and give the fourth bone
                                // the remainder; weights 0.5, 0.3 and 0.1 leave 0.1 for the
                                // fourth.
                                float totalWeight = 0f;
                                for (int j = 0; j < 3; j++)
                                { 
                                    position += Vector3.Transform(vert.Position, modelfile.FrameList[vert.BoneIndices[j]].CombinedMatrix) * vert.BoneWeights[j];
                                    normal += Vector3.Transform(position2, modelfile.FrameList[vert.BoneIndices[j]].CombinedMatrix) * vert.BoneWeights[j];
                                    totalWeight += vert.BoneWeights[j];
                                }
                                position += Vector3.Transform(vert.Position, modelfile.FrameList[vert.BoneIndices[3]].CombinedMatrix) * (1 - totalWeight);
                                normal += Vector3.Transform(position2, modelfile.FrameList[vert.BoneIndices[3]].CombinedMatrix) * (1 - totalWeight);
                                break;
                            case (WeightType.SDEF):
                                float weight0 = vert.BoneWeights[0];
                                float weight1 = vert.BoneWeights[1];
                                // A zero weight is filled from the other: w0 = 0.6 and w1 = 0
                                // become w0 = 0.6 and w1 = 0.4.
                                if (weight1 == 0) weight1 = 1f - weight0;
                                if (weight0 == 0) weight0 = 1f - weight1;

                                Vector3 r0 = Vector3.TransformCoordinate(vert.SDEF_R0, modelfile.FrameList[vert.BoneIndices[0]].CombinedMatrix);
                                Vector3 r1 = Vector3.TransformCoordinate(vert.SDEF_R1, modelfile.FrameList[vert.BoneIndices[1]].CombinedMatrix);
                                Vector3 rw = r0 * weight0 + r1 * weight1; //real new relative position of V0 and V1

                                Vector3 C = Vector3.TransformCoordinate(vert.SDEF_C, modelfile.FrameList[vert.BoneIndices[0]].CombinedMatrix);
                                Vector3 d = (C - vert.SDEF_C) * weight0;
                                C = Vector3.TransformCoordinate(vert.SDEF_C, modelfile.FrameList[vert.BoneIndices[1]].CombinedMatrix);
                                d += (C - vert.SDEF_C) * weight1;

                                // The centre is moved by the weighted displacement of SDEF_C under
                                // both bones, then averaged with the weighted R0 and R1 positions.
                                Vector3 pos = vert.SDEF_C + d;
                                pos = (pos + rw) * 0.5f;
                                Matrix rotMatrix = Matrix.RotationQuaternion(Quaternion.Slerp(
                                    modelfile.FrameList[vert.BoneIndices[0]].LocalQuaternion,
                                    modelfile.FrameList[vert.BoneIndices[1]].LocalQuaternion, weight1));

                                // The vertex offset from the centre is turned by the slerp of both
                                // bones' local rotations at weight w1, scaled by the key's scale
                                // and moved onto the blended centre.
                                position = 
                                    new Vector4(Vector3.TransformCoordinate(vert.Position - vert.SDEF_C, rotMatrix) * propSequence.Propdata.scale + pos, 1f);
                                normal = new Vector4(Vector3.TransformCoordinate(position2 - vert.SDEF_C, rotMatrix) * propSequence.Propdata.scale + pos, 1f);
                                break;
                        }
                        // Negating Z flips handedness; the normal and the reversed face order
                        // below follow the same flip.
                        mesh.ControlPoints[i] = new Vector4(position.X, position.Y, -position.Z, 0);
                        elementNormal.GetDirectArray().Add(Vector4.Normalize(new Vector4(normal.X - position.X, normal.Y - position.Y, -(normal.Z - position.Z), 0)));
                        // V is flipped, so a UV v of 0.25 is exported as 0.75.
                        elementUV.GetDirectArray().Add(new Vector2(vert.UV.X, 1f - vert.UV.Y));
                    }

                    int iF, mI;

                    FbxLib.LayerElementMaterial elementMaterial = mesh.CreateElementMaterial();
                    elementMaterial.SetMappingMode(FbxLib.MappingMode.ByPolygon);
                    elementMaterial.SetReferenceMode(FbxLib.ReferenceMode.IndexToDirect);
                    iF = 0;
                    mI = 0;
                    // The UV index array gets one slot per face index.
                    elementUV.GetIndexArray().SetCount(modelfile._faces.Length);
                    for (int i = 0; i < modelfile._faces.Length; i += 3)
                    {
                        // iF counts indices used in the current material; once it reaches that
                        // material's FaceCount the next material starts. With counts 6 and 9,
                        // triangles at 0 and 3 take material 0 and the one at 6 takes material 1;
                        // zero-count materials are passed over.
                        while (iF >= modelfile.Materials[mI].FaceCount)
                        {
                            mI++;
                            iF = 0;
                        }
                        mesh.BeginPolygon(mI, -1, -1, true);
                        // Corners are added in the order 0, 2, 1 so the winding matches the
                        // negated Z.
                        mesh.AddPolygon(modelfile._faces[i], modelfile._faces[i]);
                        mesh.AddPolygon(modelfile._faces[i + 2], modelfile._faces[i + 2]);
                        mesh.AddPolygon(modelfile._faces[i + 1], modelfile._faces[i + 1]);
                        mesh.EndPolygon();
                        iF += 3;
                    }

                    FbxLib.Node MeshNode = new FbxLib.Node(scene, "Mesh Node");
                    MeshNode.SetNodeAttribute(mesh);
                    MeshNode.SetShadingMode(FbxLib.ShadingMode.TextureShading);

                    FbxLib.Node node = ((FbxLib.NodeAttribute)mesh).GetNode(0);
                    if (node.IsValid)
                        for (int i = 0; i < modelfile.Materials.Length; i++)
                        {
                            // One Phong material per model material, in model order, so material
                            // indices from the polygon loop match.
                            FbxLib.SurfacePhong mat = new FbxLib.SurfacePhong(scene, "MMM_Material" + i);
                            mat.Emissive.Value = modelfile.Materials[i].Emissive;
                            mat.Ambient.Value = modelfile.Materials[i].Ambient;
                            mat.AmbientFactor.Value = 1;
                            mat.Diffuse.Value = new Color3(modelfile.Materials[i].Diffuse.Red, modelfile.Materials[i].Diffuse.Green, modelfile.Materials[i].Diffuse.Blue);
                            mat.DiffuseFactor.Value = 1;
                            mat.TransparencyFactor.Value = modelfile.Materials[i].Diffuse.Alpha;
                            mat.ShadingModel = "phong";
                            // Shininess is SpecularPower divided by 100, so 50 becomes 0.5.
                            mat.Shininess.Value = modelfile.Materials[i].SpecularPower / 100;
                            mat.Specular.Value = modelfile.Materials[i].Specular;
                            mat.SpecularFactor.Value = 1;
                            node.AddMaterial(mat);
                            // A texture is attached only for an index inside TextureFileNames that
                            // names a non-empty file.
                            if (modelfile.Materials[i].TextureIndex >= 0 &&
                                modelfile.Materials[i].TextureIndex < modelfile.TextureFileNames.Length &&
                                !String.IsNullOrEmpty(modelfile.TextureFileNames[modelfile.Materials[i].TextureIndex]))
                            {
                                FbxLib.FileTexture tex = new FbxLib.FileTexture(scene, "MMM_Texture" + i);
                                tex.SetFileName(modelfile.TextureFileNames[modelfile.Materials[i].TextureIndex]);
                                tex.SetTextureUse(FbxLib.TextureUse.Standard);
                                tex.SetMappingType(FbxLib.MappingType.UV);
                                tex.SetMaterialUse(FbxLib.MaterialUse.ModelMaterial);
                                tex.SetSwapUV(false);
                                tex.SetTranslation(0, 0);
                                tex.SetScale(1, 1);
                                tex.SetRotation(0, 0, 0);
                                mat.Diffuse.ConnectSrcObject(tex);
                            }

                            node = ((FbxLib.NodeAttribute)mesh).GetNode(0);
                        }
                    return MeshNode;
                }
                catch (Exception e)
                {
                    // Any failure during export is shown to the user in a warning box and the
                    // method returns null.
                    MessageBox.Show(null, e.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                finally
                {
                    // Face and material index data are released whether export succeeded or
                    // failed.
                    modelfile._faces = null;
                    modelfile._matindices = null;
                    modelfile._matindices = null;
                }
            }
            // A hidden character or missing data releases the same fields and returns null.
            modelfile._faces = null;
            modelfile._matindices = null;
            modelfile._matindices = null;
            return null;
        }
#endregion
#region 诸方法
        public Color4 GetColor(Color4 basecolor, Color4 multiply, Color4 add)
        {
            // Each channel is base × multiplier + addition, alpha included; base alpha 0.8,
            // multiplier 0.5 and addition 0.1 give 0.5.
            return new Color4(basecolor.Alpha * multiply.Alpha + add.Alpha,
                basecolor.Red * multiply.Red + add.Red,
                basecolor.Green * multiply.Green + add.Green,
                basecolor.Blue * multiply.Blue + add.Blue);
        }

        public Color4 GetColorWithoutAlpha(Color4 basecolor, Color4 multiply, Color4 add)
        {
            // Same per-channel rule for red, green and blue, with alpha fixed at 1.
            return new Color4(1f,
                basecolor.Red * multiply.Red + add.Red,
                basecolor.Green * multiply.Green + add.Green,
                basecolor.Blue * multiply.Blue + add.Blue);
        }

        public Color3 GetColor(Color3 basecolor, Color3 multiply, Color3 add)
        {
            return new Color3(basecolor.Red * multiply.Red + add.Red,
                basecolor.Green * multiply.Green + add.Green,
                basecolor.Blue * multiply.Blue + add.Blue);
        }

        public override void OnLostDevice(bool updateEffectTexture)
        {
            base.OnLostDevice(updateEffectTexture);
            // Default-pool textures are released before a device reset; managed-pool textures are
            // left alone.
            if (RenderPanel.TexturePool == Pool.Default && modelfile != null && modelfile.Textures != null)
            {
                for (int i = 0; i < modelfile.Textures.Length; i++)
                    if (modelfile.Textures[i] != null && !modelfile.Textures[i].Disposed)
                        modelfile.Textures[i].Dispose();
            }
        }

        public override void OnResetDevice(Device device, bool updateEffectTexture)
        {
            base.OnResetDevice(device, updateEffectTexture);
            if (RenderPanel.TexturePool == Pool.Default && modelfile != null && modelfile.Textures != null)
            {
                for (int i = 0; i < modelfile.Textures.Length; i++)
                    if (modelfile.TextureFileNames[i] != null && !string.IsNullOrEmpty(modelfile.TextureFileNames[i]))
                        try
                        {
                            // Each texture with a file name is reloaded from disk; a Direct3D9
                            // failure leaves that slot null and the loop goes on to the rest.
                            modelfile.Textures[i] = ModelFile.LoadTextureFromFile(device, modelfile.FileName, modelfile.ModelFileName, modelfile.TextureFileNames[i]);
                        }
                        catch (Direct3D9Exception)
                        {
                            modelfile.Textures[i] = null;
                        }
            }
        }
#endregion

        
        /// <summary>
        /// キャラクタオブジェクトのワールド行列を取得します。
        /// </summary>
        public override Matrix WorldMatrix
        {
            // Identity for characters; DefaultDepthBuffer multiplies it into the light's matrix.
            get { return Matrix.Identity; }
        }

        /// <summary>
        /// キャラクタオブジェクトの位置を取得します
        /// </summary>
        public override Vector3 ObjectPosition
        {
            get
            {
                // The position of the root frame stands for the whole character.
                return modelfile.FrameList[modelfile.RootFrameIndex].Position;
            }
        }

        /// <summary>
        /// カレント位置から得られるカメラからの見た際のスクリーンでの奥行きを０～１の値にして取得します。
        /// </summary>
        /// <param name="camera">カメラインスタンス</param>
        /// <returns></returns>
        public override float GetZPosition(Camera camera)
        {
            Vector4 pos = Vector3.Transform(ObjectPosition,camera.View * camera.Projection);
            if (pos.W == 0) return 0;
            // Projected depth is Z over W, so Z = 5 and W = 10 give 0.5; W = 0 returns 0 instead
            // of dividing by zero.
            return pos.Z / pos.W;
        }

        public override float Scaling
        {
            // Scale, visibility and the keyed state of other settings all come from the current
            // property key.
            get { return propSequence.Propdata.scale; }
        }

        /// <summary>
        /// 表示の設定を行います
        /// </summary>
        public override bool Visible
        {
            get { return propSequence.Propdata.visible; }
        }

        public override BoundingSphere BoundingSphere
        {
            get { return modelfile.BoundingSphere; }
        }

        /// <summary>
        /// ルートフレームに設定されているボーン名を取得します
        /// </summary>
        public int RootBoneIndex
        {
            get
            {
                return modelfile.RootFrameIndex;
            }
        }

        /// <summary>
        /// モーションの設定されている最後のフレームを取得
        /// </summary>
        public override long LastFrame
        {
            get
            {
                // The later of the two tracks sets the end; motion keys to 300 and property keys
                // to 120 give 300.
                return Math.Max(CurrentSequence.LastFrame, propSequence.LastFrame);
            }
        }

#region Dispose処理・デストラクタ
        /// <summary>
        /// キャラクタが保持しているデータのDispose処理を行います。
        /// </summary>
        public override void Dispose(PhysicsContext physics)
        {
            // The base class is disposed first, then the motion sequence; after this both sequence
            // fields are null, so nothing should read them later.
            base.Dispose(physics);
            sequence.Dispose();
            sequence = null;
            propSequence = null;

            if (WKBoneControls != null)
            {
                // Each handle is disposed before the list is cleared and dropped.
                for (int i = 0; i < WKBoneControls.Count; i++)
                    WKBoneControls[i].Dispose();
                WKBoneControls.Clear();
                WKBoneControls = null;
            }

            // The model file goes last, with the physics context it was initialized with.
            modelfile.Dispose(physics);
        }

#endregion
    }
}
