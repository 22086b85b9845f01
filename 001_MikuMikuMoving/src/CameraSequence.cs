/*
 * Holds camera keyframes in layers and samples them into the values the camera uses. motiondata
 * keeps a list of CameraFrameData per bone and per layer, ordered by frame. motionlist holds the
 * value sampled from each layer at the current position, at the same indices, and motionvalues
 * holds their per-bone sum. Layer 0 carries the absolute camera defaults while higher layers start
 * from zero, so summing them puts offsets on top of layer 0. Seek, UpdateMotion and RemoveStage
 * resample every layer through Motion, and the column, register and paste edits report key changes
 * through OnRemoveFrameData and OnAddFrameData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// カメラモーションを管理するレイヤーです。
    /// </summary>
    class CameraSequence : Sequencer
    {
        /// <summary>
        /// 各ボーンのモーション。
        /// </summary>
        public List<List<CameraFrameData>>[] motiondata;

        /// <summary>
        /// カレントのキーフレーム移動量。
        /// </summary>
        public MotionData[] copiedMotionvalues;

        /// <summary>
        /// 表示中のモーション。
        /// </summary>
        public List<MotionData>[] motionlist;

        /// <summary>
        /// Only one bone is created. Its arrays get a single layer 0 with a null name, one key at
        /// frame 0 holding the camera defaults, and a matching sampled entry, so lookups find a key
        /// from the start.
        /// </summary>
        public CameraSequence()
            : base()
        {
            this.BoneCount = 1;

            this.motiondata = new List<List<CameraFrameData>>[this.BoneCount];
            this.motionlist = new List<MotionData>[this.BoneCount];
            this.motionvalues = new MotionData[this.BoneCount];
            this.copiedMotionvalues = new MotionData[this.BoneCount];

            this.StageCount = new int[this.BoneCount];
            this.stageNames = new List<string>[this.BoneCount];

            for (int j = 0; j < this.BoneCount; j++)
            {
                this.motionlist[j] = new List<MotionData>();
                // A W of 1.0 marks the entry as non-spline, the same convention GetMotionData
                // writes into the rotation quaternion.
                this.motionlist[j].Add(new MotionData(Camera.DefaultMove, new Quaternion(Camera.DefaultRotate, 1.0f), Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV));

                this.StageCount[j] = 1;
                this.stageNames[j] = new List<string>();
                this.stageNames[j].Add(null);
                this.motiondata[j] = new List<List<CameraFrameData>>();
                this.motiondata[j].Add(new List<CameraFrameData>());
                this.motiondata[j][0].Add(new CameraFrameData(GetCameraBoneType(j), 0, 0, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV));
            }
        }

        /// <summary>
        /// The name is ignored. Layer 0 gets the absolute camera defaults; any other layer gets all
        /// zeros, so once layers are summed in Motion it adds nothing until edited.
        /// </summary>
        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            if (stageid == 0)
            {
                return (FrameData)new CameraFrameData(CameraBoneType.Camera, stageid, frame, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV);
            }
            else
            {
                return (FrameData)new CameraFrameData(CameraBoneType.Camera, stageid, frame, Vector3.Zero, Vector3.Zero, Vector3.Zero, 0.0f, 0.0f);
            }
        }

        public override void RenameStage(int boneindex, int stageid, string name)
        {
            // Out-of-range indices are ignored rather than raising an error.
            if (boneindex < this.stageNames.Length && stageid < this.stageNames[boneindex].Count)
            {
                this.stageNames[boneindex][stageid] = name;
            }
        }

        /// <summary>
        /// キーフレーム列を挿入します。
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="type"></param>
        public override void InsertColumn(long frame, EditColumnType type)
        {
            // Shifts every key at or after frame one frame later, in every layer. With keys 0, 5,
            // 10: inserting at 5 moves 5 and 10 to 6 and 11, and inserting at 7 moves only 10 to
            // 11. Inserting at 0 skips the index found for 0, so the key at frame 0 stays and the
            // layer keeps its first key.
            int next;
            for (int j = 0; j < this.motiondata.Length; j++)
            {
                for (int i = 0; i < this.motiondata[j].Count; i++)
                {
                    next = GetFrameNumber<CameraFrameData>(this.motiondata[j][i], frame);
                    // The index found is treated as the key at or before frame. That key moves
                    // only if it sits exactly on frame and frame is not 0.
                    if (frame == 0 || this.motiondata[j][i][next].frameNumber < frame) next++;
                    while (next < this.motiondata[j][i].Count)
                    {
                        // Each moved key is reported as removed, then replaced by what Clone
                        // returns and renumbered, then reported as added. Listeners therefore see
                        // the old key leave before the shifted one appears.
                        this.OnRemoveFrameData(this.motiondata[j][i][next], j, i);
                        this.motiondata[j][i][next] = this.motiondata[j][i][next].Clone();
                        this.motiondata[j][i][next].frameNumber++;
                        this.OnAddFrameData(this.motiondata[j][i][next], j, i);
                        next++;
                    }
                }
            }
        }

        /// <summary>
        /// キーフレーム列を切り取ります。
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="type"></param>
        public override void RemoveColumn(long frame, EditColumnType type)
        {
            // Deletes the column at frame and pulls every later key one frame earlier. With keys
            // 0, 5, 10, removing 5 deletes that key and moves 10 to 9. Removing 7 deletes nothing
            // and still moves 10 to 9.
            int next;
            for (int j = 0; j < this.motiondata.Length; j++)
            {
                for (int i = 0; i < this.motiondata[j].Count; i++)
                {
                    next = GetFrameNumber<CameraFrameData>(this.motiondata[j][i], frame);
                    if (this.motiondata[j][i][next].frameNumber == frame)
                    {
                        this.OnRemoveFrameData(this.motiondata[j][i][next], j, i);
                        // A key at frame 0 is not deleted. Instead it is reset to the layer's
                        // default from GetDefaultFrame, so the layer still starts at 0.
                        if (frame > 0)
                        {
                            this.motiondata[j][i].RemoveAt(next);
                        }
                        else if (frame == 0)
                        {
                            this.motiondata[j][i][next] = (CameraFrameData)this.GetDefaultFrame(null, this.motiondata[j][i][next].StageID, 0);
                            this.OnAddFrameData(this.motiondata[j][i][next], j, i);
                            next++;
                        }
                    }
                    else
                    {
                        next++;
                    }
                    while (next < this.motiondata[j][i].Count)
                    {
                        // When column 0 is removed and the next key sits at frame 1, that key
                        // takes over frame 0 in place of the default. With keys 0, 1, 5: the reset
                        // default at index 0 is dropped, the former frame-1 key becomes index 0
                        // and is renumbered to 0, and the key at 5 then moves to 4.
                        if (frame == 0 && next == 1 && this.motiondata[j][i][next].frameNumber == 1)
                        {
                            this.motiondata[j][i].RemoveAt(0);
                            // After RemoveAt(0), index 0 holds the former frame-1 key, so this
                            // removal notice refers to that key before it is renumbered.
                            this.OnRemoveFrameData(this.motiondata[j][i][0], j, i);

                            this.motiondata[j][i][0] = this.motiondata[j][i][0].Clone();
                            this.motiondata[j][i][0].frameNumber = 0;
                            this.OnAddFrameData(this.motiondata[j][i][0], j, i);
                            // next is not advanced, because the list shrank by one and index 1 now
                            // holds the following key.
                            continue;
                        }
                        this.OnRemoveFrameData(this.motiondata[j][i][next], j, i);
                        this.motiondata[j][i][next] = this.motiondata[j][i][next].Clone();
                        this.motiondata[j][i][next].frameNumber--;
                        this.OnAddFrameData(this.motiondata[j][i][next], j, i);
                        next++;
                    }
                }
            }
        }

        /// <summary>
        /// Walks every layer of every bone through the per-layer overload. No add or remove notices
        /// are raised for the dropped keys.
        /// </summary>
        public override void ClearFrames()
        {
            for (int i = 0; i < this.BoneCount; i++)
            {
                for (int j = 0; j < this.StageCount[i]; j++)
                {
                    this.ClearFrames(i, j);
                }
            }
        }

        public override void ClearFrames(int boneindex, int stageid)
        {
            // A cleared layer keeps exactly one key at frame 0. For layers above 0 this key holds
            // the zero offsets used by GetDefaultFrame and AddStage.
            this.motiondata[boneindex][stageid].Clear();
            this.motiondata[boneindex][stageid].Add((CameraFrameData)this.GetDefaultFrame(null, stageid, 0));
        }

        public override void ClearAllData()
        {
            // Unlike ClearFrames, this also drops every layer above 0, resets the stage names and
            // counts, and restores the sampled entry. The result matches what the constructor
            // builds.
            base.ClearAllData();

            for (int j = 0; j < this.BoneCount; j++)
            {
                this.motionlist[j].Clear();
                this.motionlist[j].Add(new MotionData(Camera.DefaultMove, new Quaternion(Camera.DefaultRotate, 1.0f), Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV));

                this.stageNames[j].Clear();
                this.stageNames[j].Add(null);

                this.StageCount[j] = 1;

                // Layers are removed from the end down to index 1, so the indices still to be
                // removed do not shift.
                for (int boneindex = this.motiondata[j].Count - 1; boneindex >= 1; boneindex--)
                {
                    this.motiondata[j].RemoveAt(boneindex);
                }
                this.motiondata[j][0].Clear();
                this.motiondata[j][0].Add(new CameraFrameData(GetCameraBoneType(j), 0, 0, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV));
            }
        }

        /// <summary>
        /// レイヤーを追加します。
        /// </summary>
        /// <param name="boneindex"></param>
        public override void AddStage(int boneindex)
        {
            // Appends a new layer to boneindex whose frame-0 key and sampled entry are all zero,
            // so it leaves the summed camera unchanged until edited. The name is the old count
            // padded to three digits: with one existing layer, the new one is named 001 and gets
            // stage id 1.
            CameraBoneType type = GetCameraBoneType(boneindex);
            this.motionlist[boneindex].Add(new MotionData(Vector3.Zero, new Quaternion(Vector3.Zero, 1.0f), Vector3.Zero, 0, 0));
            this.motiondata[boneindex].Add(new List<CameraFrameData>());

            this.stageNames[boneindex].Add(StageCount[boneindex].ToString("000"));

            this.StageCount[boneindex] += 1;

            int stageid = this.StageCount[boneindex] - 1;
            this.motiondata[boneindex][stageid].Add(new CameraFrameData(type, stageid, 0, Vector3.Zero, Vector3.Zero, Vector3.Zero, 0, 0));
        }

        /// <summary>
        /// ボーンナンバーから背景かカメラ視点かを判別します。（ステージ）
        /// </summary>
        /// <param name="boneindex"></param>
        /// <returns></returns>
        protected CameraBoneType GetCameraBoneType(int boneindex)
        {
            // Index 0 is the camera itself; any other index maps to Target.
            if (boneindex == 0) return CameraBoneType.Camera;
            else return CameraBoneType.Target;
        }

        /// <summary>
        /// レイヤーを削除します。
        /// </summary>
        /// <param name="boneindex"></param>
        /// <param name="stageid"></param>
        public override void RemoveStage(int boneindex, int stageid)
        {
            // The three per-layer lists are removed at the same index, keeping them aligned with
            // StageCount.
            this.motionlist[boneindex].RemoveAt(stageid);
            this.motiondata[boneindex].RemoveAt(stageid);
            this.stageNames[boneindex].RemoveAt(stageid);
            this.StageCount[boneindex]--;

            // Layers after the removed one shift down by one index, so every key's StageID is
            // rewritten to match its list position. Removing layer 1 of three makes old layer 2
            // carry StageID 1. Stage names move with their layers but are not renumbered.
            for (int i = 0; i < this.StageCount[boneindex]; i++)
            {
                for (int j = 0; j < this.motiondata[boneindex][i].Count; j++)
                {
                    this.motiondata[boneindex][i][j].StageID = i;
                }
            }

            // Resampling refreshes motionlist and motionvalues without the removed layer.
            this.UpdateMotion();
        }

        /// <summary>
        /// モーションを一時的に(アップロードせず)再生します。
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="data"></param>
        public override void SetTemporaryMotion(int boneindex, int stage, MotionData data)
        {
            // Only the sampled entry changes and no key is written, so the next Motion call
            // overwrites it.
            this.motionlist[boneindex][stage] = data;

            this.UpdateTemporaryMotion(boneindex);
        }

        /// <summary>
        /// 一時的モーションを更新&反映します。
        /// </summary>
        public void UpdateTemporaryMotion(int boneindex)
        {
            // Sums the sampled entries of every layer into motionvalues. Position, ValueA (radius)
            // and ValueB (field of view) add up. The quaternion's X, Y and Z add up, but W is
            // taken from the last layer, keeping a spline flag rather than a sum. VectorA is set
            // to zero.
            Vector3 move = Vector3.Zero;
            Quaternion quarternion = Quaternion.Identity;
            float valueA = 0;
            float valueB = 0;

            for (int i = 0; i < motiondata[boneindex].Count; i++)
            {
                move += this.motionlist[boneindex][i].Move;
                quarternion += this.motionlist[boneindex][i].Quaternion;
                quarternion.W = this.motionlist[boneindex][i].Quaternion.W;
                valueA += this.motionlist[boneindex][i].ValueA;
                valueB += this.motionlist[boneindex][i].ValueB;
            }

            motionvalues[boneindex] = new MotionData(move, quarternion, Vector3.Zero, valueA, valueB);
        }

        public override FrameData RegistCurrentFrame(int bidx, int sidx, long position, MotionData mdata, LightInfo light)
        {
            // Builds a key from a sampled value. The quaternion's X, Y and Z become the rotation,
            // ValueA becomes the radius and ValueB the field of view. A W of 0 is read back as the
            // spline flag that GetMotionData stores there.
            CameraFrameData data = new CameraFrameData(this.GetCameraBoneType(bidx), sidx, position, mdata.Move, new Vector3(mdata.Quaternion.X, mdata.Quaternion.Y, mdata.Quaternion.Z), Vector3.Zero, mdata.ValueA, mdata.ValueB);

            data.spline = mdata.Quaternion.W == 0;
            data.Selected = true;

            int next = -1;
            next = GetFrameNumber<CameraFrameData>(this.motiondata[bidx][sidx], data.frameNumber);

            // If a key already exists at position it is replaced, but CopyInterpols carries that
            // key's interpolation curves over to the new one. Otherwise the key is inserted after
            // the index found, keeping frame order; with keys 0 and 20, registering at 10 inserts
            // at index 1.
            if (this.motiondata[bidx][sidx][next].FrameNumber == data.frameNumber)
            {
                this.OnRemoveFrameData(this.motiondata[bidx][sidx][next], bidx, sidx);
                data.CopyInterpols(this.motiondata[bidx][sidx][next]);
                this.motiondata[bidx][sidx][next] = data;
                this.OnAddFrameData(data, bidx, sidx);
            }
            else
            {
                this.motiondata[bidx][sidx].Insert(next + 1, data);
                this.OnAddFrameData(data, bidx, sidx);
            }
            return data;
        }

        public override FrameData RegistSpecifiedFrame(int bidx, int sidx, long position)
        {
            // Bakes the interpolated value at position into a key. GetMotion builds it with stage
            // 0, so StageID is corrected to sidx before storing.
            CameraFrameData data = (CameraFrameData)GetMotion(bidx, sidx, position);
            data.StageID = sidx;
            data.ModelID = this.ModelID;
            data.Selected = true;

            int next = -1;
            next = GetFrameNumber<CameraFrameData>(this.motiondata[bidx][sidx], data.frameNumber);

            // If a key already sits at that frame, nothing is stored, and the returned object is
            // the interpolated one, not the stored key.
            if (this.motiondata[bidx][sidx][next].FrameNumber != data.frameNumber)
            {
                this.motiondata[bidx][sidx].Insert(next + 1, data);
                this.OnAddFrameData(data, bidx, sidx);
            }
            return data;
        }

        public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata)
        {
            // Keys of any other FrameData type are ignored. The frame argument is not used here.
            if (mdata is CameraFrameData)
            {
                AddSort(this.motiondata[boneindex][stage], mdata as CameraFrameData);
            }
        }

        public override void SetVmdData(VmdData _vmddata, long startframe, float rate)
        {
            // The VMD data, start frame and rate are not read; the call only seeks to frame 0.
            this.Seek(0);
        }

        public override void PasteMotionData(FrameItemType type, Dictionary<string, Dictionary<int, List<FrameData>>> copieddata, bool matchFull)
        {
            // Pastes only camera items, and only when the current position is not negative.
            if (type != FrameItemType.Camera || Position < 0)
            {
                return;
            }

            foreach (string name in copieddata.Keys)
            {
                // Every copied name is pasted into bone 0; the name itself does not pick a bone.
                int bidx = 0;

                if (bidx >= 0 && Position >= 0)
                {
                    int idx;
                    FrameData mdata;
                    foreach (int sidx in copieddata[name].Keys)
                    {
                        for (int j = 0; j < copieddata[name][sidx].Count; j++)
                        {
                            mdata = copieddata[name][sidx][j];
                            mdata.ModelID = this.ModelID;
                            // Copied frame numbers are offsets from the current position: a key
                            // copied at 3 and pasted at position 100 lands at 103. The copied
                            // objects themselves are changed and stored.
                            mdata.FrameNumber = (long)(this.Position + mdata.FrameNumber);

                            // Keys whose layer does not exist in this sequence are skipped.
                            if (mdata.StageID < this.motiondata[bidx].Count)
                            {
                                idx = GetFrameNumber<CameraFrameData>(this.motiondata[bidx][mdata.StageID], mdata.FrameNumber);

                                // An existing key at the target frame is replaced outright,
                                // interpolation curves included, unlike in RegistCurrentFrame.
                                // Otherwise the key is inserted after the found index.
                                if (this.motiondata[bidx][mdata.StageID][idx].FrameNumber == mdata.FrameNumber)
                                {
                                    this.OnRemoveFrameData(this.motiondata[bidx][mdata.StageID][idx], bidx, mdata.StageID);
                                    this.motiondata[bidx][mdata.StageID][idx] = mdata as CameraFrameData;
                                    this.OnAddFrameData(mdata, bidx, mdata.StageID);
                                }
                                else
                                {
                                    this.motiondata[bidx][mdata.StageID].Insert(idx + 1, mdata as CameraFrameData);
                                    this.OnAddFrameData(mdata, bidx, mdata.StageID);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each layer, the key at or before frame is looked up. Where the following key is
        /// exactly one frame later, frame is truncated to a whole number, so pf lands on 0 instead
        /// of a fraction between adjacent keys. Every layer is then resampled.
        /// </summary>
        public override void Seek(double frame)
        {
            int idx;
            for (int i = 0; i < this.BoneCount; i++)
            {
                if (this.motiondata[i].Count > 0)
                {
                    for (int j = 0; j < this.motiondata[i].Count; j++)
                    {
                        idx = GetFrameNumber<CameraFrameData>(this.motiondata[i][j], (long)frame);
                        if (idx + 1 < this.motiondata[i][j].Count && this.motiondata[i][j][idx + 1].FrameNumber - this.motiondata[i][j][idx].FrameNumber == 1)
                        {
                            frame = (long)frame;
                        }
                    }
                }
            }

            Motion(frame);
        }

        /// <summary>
        /// 現在のMotionDataを取得します。
        /// </summary>
        public override MotionData GetCurrentMotion(int index, int stage)
        {
            // A layer index past the end falls back to layer 0 instead of raising an error.
            if (stage < this.motionlist[index].Count) return this.motionlist[index][stage];
            else return this.motionlist[index][0];
        }

        /// <summary>
        /// Resamples every layer at the current Position, exactly as UpdateMotion does.
        /// </summary>
        public override void UpdateMotionWithKeyFrameMove()
        {
            Motion(this.Position);
        }

        public override void UpdateMotion()
        {
            Motion(this.Position);
        }

        /// <summary>
        /// Receives the frame, bone and layer and returns the index of the key to interpolate from.
        /// The callers in this file pass lambdas that look the index up with GetFrameNumber.
        /// </summary>
        public delegate int GetIndexHandler(double frame, int bidx, int sidx);

        /// <summary>
        /// Samples one layer at frame. The key from the handler is current and the one after it is
        /// next, while pre and post are their outer neighbours, repeated at the list ends. Between
        /// two keys the values are interpolated, past the last key that key's values are held, and
        /// an empty layer yields the camera defaults.
        /// </summary>
        public MotionData GetMotionData(int bidx, int sidx, double frame, GetIndexHandler getindexhandler)
        {
            Vector3 move;
            if (this.motiondata[bidx][sidx].Count > 0)
            {
                long idiff;
                float pf, interolate, diff;

                Quaternion _roll = new Quaternion(Vector3.Zero, 0);

                //最大数値を探す
                int idx = getindexhandler(frame, bidx, sidx);
                CameraFrameData current = this.motiondata[bidx][sidx][idx];
                CameraFrameData pre = (idx - 1 >= 0) ? this.motiondata[bidx][sidx][idx - 1] : current;
                CameraFrameData next = (idx + 1 < this.motiondata[bidx][sidx].Count) ? this.motiondata[bidx][sidx][idx + 1] : current;
                CameraFrameData post = (idx + 2 < this.motiondata[bidx][sidx].Count) ? this.motiondata[bidx][sidx][idx + 2] : next;

                if (idx + 1 < this.motiondata[bidx][sidx].Count)
                {
                    //キーフレーム間隔
                    idiff = next.frameNumber - current.frameNumber;

                    //再生割合
                    pf = (float)((double)(frame - current.frameNumber) / idiff);

                    // If either key is marked spline, rotation and position follow a Catmull-Rom
                    // curve through pre, current, next and post; otherwise they move linearly from
                    // current to next. Each channel maps pf through next's own curve pair for that
                    // channel.
                    if (current.spline || next.spline)
                    {
                        interolate = Sequencer.Interpolate(next.interopRoteA, next.interopRoteB, pf, 0, (double)idiff, out diff);
                        var resultRote = Vector3.CatmullRom(pre.rotate, current.rotate, next.rotate, post.rotate, interolate);
                        _roll = new Quaternion(resultRote.X, resultRote.Y, resultRote.Z, 0.0f);

                        interolate = Sequencer.Interpolate(next.interopMoveA, next.interopMoveB, pf, 0, (double)idiff, out diff);
                        move = Vector3.CatmullRom(pre.position, current.position,next.position,post.position, interolate);
                    }
                    else
                    {
                        interolate = Sequencer.Interpolate(next.interopRoteA, next.interopRoteB, pf, 0, (double)idiff, out diff);
                        _roll.X = current.rotate.X + (next.rotate.X - current.rotate.X) * interolate;
                        _roll.Y = current.rotate.Y + (next.rotate.Y - current.rotate.Y) * interolate;
                        _roll.Z = current.rotate.Z + (next.rotate.Z - current.rotate.Z) * interolate;

                        interolate = Sequencer.Interpolate(next.interopMoveA, next.interopMoveB, pf, 0, (double)idiff, out diff);
                        move = current.position + (next.position - current.position) * interolate;
                    }
                    // W carries current's spline flag, 0 for spline and 1 otherwise, which
                    // RegistCurrentFrame reads back.
                    _roll.W = current.spline ? 0 : 1;

                    interolate = Sequencer.Interpolate(next.interopDistA, next.interopDistB, pf, 0, (double)idiff, out diff);
                    // With radius 10 at current, 30 at next and an interolate of 0.5, the distance
                    // is 20.
                    float distance = current.radius + (next.radius - current.radius) * interolate;

                    interolate = Sequencer.Interpolate(next.interopFovA, next.interopFovB, pf, 0, (double)idiff, out diff);
                    float fov = current.fov + (next.fov - current.fov) * interolate;

                    // VectorA is zero between keys; only the branch that holds the last key
                    // returns targetRote.
                    return new MotionData(move, _roll, Vector3.Zero, distance, fov);
                }
                else
                {
                    // Past the last key, that key's values are held. Because idx+1 is out of range
                    // here, this key is also current.
                    var t = this.motiondata[bidx][sidx][this.motiondata[bidx][sidx].Count - 1];
                    _roll = new Quaternion(t.rotate , (float)(t.spline?0:1));
                    move = t.position;
                    var roteCam = t.targetRote;
                    float distance = t.radius;
                    float fov = t.fov;

                    return new MotionData(move, _roll, roteCam, distance, fov);
                }
            }
            else
            {
                return new MotionData(Camera.DefaultMove, new Quaternion(Camera.DefaultRotate, 1.0f), Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV);
            }
        }

        /// <summary>
        /// Sums the samples of every layer of bidx at frame, without touching motionlist or
        /// motionvalues. The lambda ignores its parameters and uses the captured frame and layer i;
        /// it runs inside the call, before i changes.
        /// </summary>
        public MotionData GetMotionData(int bidx, double frame)
        {
            Vector3 pos = Vector3.Zero;
            Vector3 rotate = Vector3.Zero;
            Quaternion _roll = new Quaternion(Vector3.Zero, 0);
            float targetDistance = 0;
            float fov = 0;

            for (int i = 0; i < this.motiondata[bidx].Count; i++)
            {
                var motion = this.GetMotionData(bidx, i, frame, (double _frame, int _bidx, int _sidx) =>
                {
                    return GetFrameNumber<CameraFrameData>(this.motiondata[bidx][i], (long)frame);
                });
                pos += motion.Move;
                _roll += motion.Quaternion;
                rotate += motion.VectorA;
                targetDistance += motion.ValueA;
                fov += motion.ValueB;
            }

            return new MotionData(pos, _roll, rotate, targetDistance, fov);
        }

        /// <summary>
        /// モーションをセットする
        /// </summary>
        /// <param name="frame"></param>
        private void Motion(double frame)
        {
            // Resamples every layer into motionlist, then sums the layers of each bone into
            // motionvalues and stores frame as Position. Position, all four quaternion components,
            // VectorA, radius and field of view are added component by component.
            Vector3 move;
            Vector3 rotate;
            Quaternion _roll = new Quaternion(Vector3.Zero, 0);

            for (int j = 0; j < this.BoneCount; j++)
            {
                for (int i = 0; i < this.motiondata[j].Count; i++)
                {
                    this.motionlist[j][i] = this.GetMotionData(j, i, frame, (double _frame, int _bidx, int _sidx) =>
                    {
                        return GetFrameNumber<CameraFrameData>(this.motiondata[j][i], (long)frame);
                    });
                }

                move = Vector3.Zero;
                _roll = new Quaternion(Vector3.Zero, 0);
                rotate = Vector3.Zero;
                float targetDistance = 0;
                float fov = 0;

                for (int i = 0; i < this.motiondata[j].Count; i++)
                {
                    move += this.motionlist[j][i].Move;
                    _roll += this.motionlist[j][i].Quaternion;
                    rotate += this.motionlist[j][i].VectorA;
                    targetDistance += this.motionlist[j][i].ValueA;
                    fov += this.motionlist[j][i].ValueB;
                }

                this.motionvalues[j] = new MotionData(move, _roll, rotate, targetDistance, fov);
            }

            this.Position = frame;
        }

        /// <summary>
        /// Uses the same interpolation as GetMotionData but returns a CameraFrameData, labelled
        /// Camera and stage 0 on every path. Here pf is computed in float.
        /// </summary>
        public override FrameData GetMotion(int bidx, int sidx, long frame)
        {
            int idx;
            long idiff;
            float pf, interolate, diff;

            Vector3 roll = Vector3.Zero;
            Vector3 move;
            Vector3 targetRoke;

            if (this.motiondata[bidx][sidx].Count > 0)
            {
                //指定フレーム位置のインデックスを取得
                idx = GetFrameNumber<CameraFrameData>(this.motiondata[bidx][sidx], frame);

                float targetDistance, fov;

                //最大数値を探す
                CameraFrameData current = this.motiondata[bidx][sidx][idx];
                CameraFrameData pre = (idx - 1 >= 0) ? this.motiondata[bidx][sidx][idx - 1] : current;
                CameraFrameData next = (idx + 1 < this.motiondata[bidx][sidx].Count) ? this.motiondata[bidx][sidx][idx + 1] : current;
                CameraFrameData post = (idx + 2 < this.motiondata[bidx][sidx].Count) ? this.motiondata[bidx][sidx][idx + 2] : next;

                if (idx + 1 < this.motiondata[bidx][sidx].Count)
                {
                    //キーフレーム間隔
                    idiff = (this.motiondata[bidx][sidx][idx + 1].frameNumber - this.motiondata[bidx][sidx][idx].frameNumber);

                    //再生割合
                    pf = (float)((float)(frame - this.motiondata[bidx][sidx][idx].frameNumber) / (float)idiff);

                    if (current.spline || next.spline)
                    {
                        interolate = Sequencer.Interpolate(next.interopRoteA, next.interopRoteB, pf, 0, (double)idiff, out diff);
                        roll = Vector3.CatmullRom(pre.rotate, current.rotate, next.rotate, post.rotate, interolate);

                        interolate = Sequencer.Interpolate(next.interopMoveA, next.interopMoveB, pf, 0, (double)idiff, out diff);
                        move = Vector3.CatmullRom(pre.position, current.position, next.position, post.position, interolate);
                    }
                    else
                    {
                        interolate = Sequencer.Interpolate(next.interopRoteA, next.interopRoteB, pf, 0, (double)idiff, out diff);
                        roll.X = current.rotate.X + (next.rotate.X - current.rotate.X) * interolate;
                        roll.Y = current.rotate.Y + (next.rotate.Y - current.rotate.Y) * interolate;
                        roll.Z = current.rotate.Z + (next.rotate.Z - current.rotate.Z) * interolate;

                        interolate = Sequencer.Interpolate(next.interopMoveA, next.interopMoveB, pf, 0, (double)idiff, out diff);
                        move.X = current.position.X + (next.position.X - current.position.X) * interolate;
                        move.Y = current.position.Y + (next.position.Y - current.position.Y) * interolate;
                        move.Z = current.position.Z + (next.position.Z - current.position.Z) * interolate;
                    }

                    interolate = Sequencer.Interpolate(next.interopDistA, next.interopDistB, pf, 0, (double)idiff, out diff);
                    targetDistance = current.radius + (next.radius - current.radius) * interolate;

                    interolate = Sequencer.Interpolate(next.interopFovA, next.interopFovB, pf, 0, (double)idiff, out diff);
                    fov = current.fov + (next.fov - current.fov) * interolate;

                    return (FrameData)new CameraFrameData(CameraBoneType.Camera, 0, frame, move, roll, Vector3.Zero, targetDistance, fov);
                }
                else
                {
                    // Past the last key, that key's rotation, position, target rotation, distance
                    // and field of view are copied, as in GetMotionData.
                    roll = this.motiondata[bidx][sidx][this.motiondata[bidx][sidx].Count - 1].rotate;
                    move = this.motiondata[bidx][sidx][this.motiondata[bidx][sidx].Count - 1].position;
                    targetRoke = this.motiondata[bidx][sidx][this.motiondata[bidx][sidx].Count - 1].targetRote;
                    targetDistance = this.motiondata[bidx][sidx][this.motiondata[bidx][sidx].Count - 1].radius;
                    fov = this.motiondata[bidx][sidx][this.motiondata[bidx][sidx].Count - 1].fov;

                    return (FrameData)new CameraFrameData(CameraBoneType.Camera, 0, frame, move, roll, targetRoke, targetDistance, fov);
                }
            }
            else
            {
                return (FrameData)new CameraFrameData(CameraBoneType.Camera, 0, frame, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV);
            }
        }

        /// <summary>
        /// Returns the largest frame number among the final keys of all layers, or 0 when there are
        /// none. It reads each list's last element, so every layer is expected to be in frame order
        /// and to hold at least one key.
        /// </summary>
        public override long LastFrame
        {
            get
            {
                long lastframe = 0;
                for (int j = 0; j < this.motiondata.Length; j++)
                {
                    for (int i = 0; i < this.motiondata[j].Count; i++)
                    {
                        if (lastframe < this.motiondata[j][i][this.motiondata[j][i].Count - 1].FrameNumber)
                        {
                            lastframe = this.motiondata[j][i][this.motiondata[j][i].Count - 1].FrameNumber;
                        }
                    }
                }
                return lastframe;
            }
        }

    }
}
