/*
 * Keeps light keyframes and turns them into the light's current position and colour for the
 * sequencer. motiondata holds, for each bone index and stage, a keyframe list kept sorted by frame
 * number; motionlist holds each stage's last evaluated value; motionvalues holds the sum of all
 * stages of a bone. Editing methods change motiondata and report every removed or added key
 * through OnRemoveFrameData and OnAddFrameData. Seek, UpdateMotion and
 * UpdateMotionWithKeyFrameMove all run Motion, which refills motionlist and motionvalues and sets
 * Position. Only one bone index exists, so every stage belongs to bone 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// Light keyframe sequence with one bone and any number of stages whose results are added
    /// together.
    /// </summary>
    class ProjectSequence : Sequencer
    {
        /// <summary>
        /// Keyframes per bone and stage. Each stage list is created with a key at frame 0, and the
        /// lookups below rely on the keys staying in ascending frame order.
        /// </summary>
        public List<List<LightFrameData>>[] motiondata;
        /// <summary>
        /// Current evaluated value of each stage, written by Motion and SetTemporaryMotion and read
        /// back by GetCurrentMotion. It has one entry per stage, in step with motiondata.
        /// </summary>
        public List<MotionData>[] motionlist;

        /// <summary>
        /// Sets up one bone with one stage. That stage's first current value is built from the
        /// Camera defaults, while its only keyframe uses the LightInfo defaults at frame 0.
        /// </summary>
        public ProjectSequence()
        {
            BoneCount = 1;
            motiondata = new List<List<LightFrameData>>[BoneCount];
            motionlist = new List<MotionData>[BoneCount];
            motionvalues = new MotionData[BoneCount];
            StageCount = new int[BoneCount];
            for (int i = 0; i < BoneCount; i++)
            {
                motionlist[i] = new List<MotionData>();
                motionlist[i].Add(new MotionData(Camera.DefaultMove, new Quaternion(Camera.DefaultRotate, 0), Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV));
                // StageCount must match motiondata[i].Count, because AddStage uses it to compute
                // the new stage's index.
                StageCount[i] = 1;
                motiondata[i] = new List<List<LightFrameData>>();
                motiondata[i].Add(new List<LightFrameData>());
                motiondata[i][0].Add(new LightFrameData(0, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient));
            }
        }

        #region アクセス系
        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            return new LightFrameData(0, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
        }

        #endregion

        #region フレーム編集系
        /// <summary>
        /// Moves every key at or after frame one frame later, in every stage.
        /// </summary>
        public override void InsertColumn(long frame, EditColumnType type)
        {
            for (int i = 0; i < motiondata.Length; i++)
            {
                for (int j = 0; j < motiondata[i].Count; j++)
                {
                    int idx = GetFrameNumber(motiondata[i][j], frame);
                    // Shifting starts at idx only if the key found there is not before frame. When
                    // frame is 0, the key at frame 0 is always skipped and stays put. Example:
                    // keys at 0, 10 and 20 with frame 10; if the lookup lands on the key at 10,
                    // that key is not before 10, so 10 and 20 become 11 and 21.
                    if (frame == 0 || motiondata[i][j][idx].frameNumber < frame)
                    {
                        idx++;
                    }
                    for (; idx < motiondata[i][j].Count; idx++)
                    {
                        //キーフレームの更新
                        OnRemoveFrameData(motiondata[i][j][idx], i, j);
                        // The increment is applied to the object returned by Clone, not to the
                        // object just passed to OnRemoveFrameData.
                        motiondata[i][j][idx] = motiondata[i][j][idx].Clone();
                        motiondata[i][j][idx].frameNumber++;
                        OnAddFrameData(motiondata[i][j][idx], i, j);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the column at frame and moves every later key one frame earlier. Frame 0 is
        /// never left without a key.
        /// </summary>
        public override void RemoveColumn(long frame, EditColumnType type)
        {
            for (int i = 0; i < motiondata.Length; i++)
            {
                for (int j = 0; j < motiondata[i].Count; j++)
                {
                    int idx = GetFrameNumber(motiondata[i][j], frame);
                    if (motiondata[i][j][idx].frameNumber == frame)
                    {
                        OnRemoveFrameData(motiondata[i][j][idx], i, j);
                        //フレーム削除
                        if (frame > 0)
                        {
                            motiondata[i][j].RemoveAt(idx);
                        }
                        else
                        {
                            // At frame 0 the key is replaced by a default key with the same
                            // StageID instead of being removed, and idx steps past it.
                            motiondata[i][j][idx] = new LightFrameData(motiondata[i][j][idx].StageID, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
                            OnAddFrameData(motiondata[i][j][idx], i, j);
                            idx++;
                        }
                    }
                    else
                    {
                        // The key found is before frame, so it stays and shifting starts after it.
                        idx++;
                    }

                    //キーフレームの更新
                    while (idx < motiondata[i][j].Count)
                    {
                        OnRemoveFrameData(motiondata[i][j][idx], i, j);
                        // When column 0 is removed and the next key is at frame 1, that key
                        // becomes the new frame-0 key in place of the default. Example: keys at 0,
                        // 1 and 5 give [default 0, 1, 5], then [0, 5] with idx kept at 1, then 5
                        // shifts to 4, so the result is [0, 4].
                        if (frame == 0 && idx == 1 && motiondata[i][j][idx].frameNumber == 1)
                        {
                            motiondata[i][j].RemoveAt(0);
                            motiondata[i][j][0] = motiondata[i][j][0].Clone();
                            motiondata[i][j][0].frameNumber = 0;
                            OnAddFrameData(motiondata[i][j][0], i, j);
                        }
                        else
                        {
                            motiondata[i][j][idx] = motiondata[i][j][idx].Clone();
                            motiondata[i][j][idx].frameNumber--;
                            OnAddFrameData(motiondata[i][j][idx], i, j);
                            idx++;
                        }
                    }
                }
            }
        }

        public override void ClearFrames()
        {
        }

        public override void ClearFrames(int boneindex, int stageid)
        {
        }

        public override void ClearAllData()
        {
            base.ClearAllData();
        }
        #endregion

        #region ステージ操作系
        /// <summary>
        /// Appends a stage at the end. Its current value holds the default light position, and the
        /// default ambient RGB is packed into the quaternion's X, Y and Z with W set to 0. Its only
        /// key sits at frame 0 and carries the new stage's index as StageID.
        /// </summary>
        public override void AddStage(int boneindex)
        {
            motionlist[boneindex].Add(new MotionData(LightInfo.DefaultPosition, new Quaternion(LightInfo.DefaultAmbient.Red, LightInfo.DefaultAmbient.Green, LightInfo.DefaultAmbient.Blue, 0)));
            motiondata[boneindex].Add(new List<LightFrameData>());
            StageCount[boneindex]++;
            int newidx = StageCount[boneindex] - 1;
            motiondata[boneindex][newidx].Add(new LightFrameData(newidx, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient));
        }


        /// <summary>
        /// Removes a stage and renumbers StageID in every remaining key to match its new list
        /// position. For example, with stages 0, 1 and 2, removing 1 turns the keys of stage 2 into
        /// StageID 1.
        /// </summary>
        public override void RemoveStage(int boneindex, int stageid)
        {
            motionlist[boneindex].RemoveAt(stageid);
            motiondata[boneindex].RemoveAt(stageid);
            StageCount[boneindex]--;
            for (int i = 0; i < StageCount[boneindex]; i++)
            {
                for (int j = 0; j < motiondata[boneindex][i].Count; j++)
                {
                    motiondata[boneindex][i][j].StageID = i;
                }
            }
        }

        #endregion

        #region 補間操作系
        /// <summary>
        /// Stores data as the stage's current value without touching keyframes, then rebuilds the
        /// bone total by adding Move and Quaternion over all stages. The Dirty flag is copied onto
        /// the total.
        /// </summary>
        public override void SetTemporaryMotion(int boneindex, int stage, MotionData data)
        {
            motionlist[boneindex][stage] = data;
            Vector3 pos = Vector3.Zero;
            Quaternion quate = new Quaternion(Vector3.Zero, 0);
            for (int i = 0; i < motiondata[boneindex].Count; i++)
            {
                pos += motionlist[boneindex][i].Move;
                quate += motionlist[boneindex][i].Quaternion;
            }
            motionvalues[boneindex] = new MotionData(pos, quate);
            motionvalues[boneindex].Dirty = data.Dirty;
        }

        /// <summary>
        /// Records a selected key at position from the light's Position and Ambient. A key already
        /// at that frame is replaced; otherwise the new key goes right after the key found by the
        /// lookup, which keeps the list sorted.
        /// </summary>
        public override FrameData RegistCurrentFrame(int boneindex, int stage, long position, MotionData mdata, LightInfo light)
        {
            Quaternion quate = motionlist[boneindex][stage].Quaternion;
            LightFrameData frame = new LightFrameData(stage, position, light.Position, light.Ambient);
            frame.Selected = true;
            int idx = -1;
            idx = GetFrameNumber(motiondata[boneindex][stage], frame.frameNumber);
            if (motiondata[boneindex][stage][idx].FrameNumber == frame.FrameNumber)
            {
                OnRemoveFrameData(motiondata[boneindex][stage][idx], boneindex, stage);
                motiondata[boneindex][stage][idx] = frame;
                OnAddFrameData(frame, boneindex, stage);
            }
            else
            {
                motiondata[boneindex][stage].Insert(idx + 1, frame);
                OnAddFrameData(frame, boneindex, stage);
            }
            return frame;
        }

        /// <summary>
        /// Records a selected key holding the value interpolated at position. The key is only
        /// inserted if no key exists at that frame; otherwise the returned object is not stored.
        /// </summary>
        public override FrameData RegistSpecifiedFrame(int bidx, int sidx, long position)
        {
            LightFrameData frame = (LightFrameData)GetMotion(bidx, sidx, position);
            frame.ModelID = ModelID;
            frame.Selected = true;
            int idx = -1;
            idx = GetFrameNumber(motiondata[bidx][sidx], frame.frameNumber);
            if (motiondata[bidx][sidx][idx].FrameNumber != frame.FrameNumber)
            {
                motiondata[bidx][sidx].Insert(idx + 1, frame);
                OnAddFrameData(frame, bidx, sidx);
            }
            return frame;
        }

        public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata)
        {
        }

        /// <summary>
        /// Re-evaluates every stage at frame 0, which also moves Position to 0.
        /// </summary>
        public override void SetVmdData(VmdData _vmddata, long startframe, float rate)
        {
            Seek(0);
        }
        #endregion

        #region ペースト系
        /// <summary>
        /// Pastes copied light keys at the current Position into bone 0. Each copied key's frame
        /// number is offset by Position, so a key copied at 3 and pasted at Position 100 lands on
        /// 103.
        /// </summary>
        public override void PasteMotionData(FrameItemType type, Dictionary<string, Dictionary<int, List<FrameData>>> copieddata, bool matchFull)
        {
            if (type != FrameItemType.Light)
            {
                return;
            }
            if (Position < 0)
            {
                return;
            }
            foreach (string key in copieddata.Keys)
            {
                int index = 0;
                // index is always 0, so only the first list under each key, motiondata[0], is
                // used.
                if (index >= 0 && Position >= 0)
                {
                    for (int i = 0; i < copieddata[key][0].Count; i++)
                    {
                        FrameData mdata = copieddata[key][0][i];
                        // The objects from copieddata are changed in place and then stored
                        // directly in the keyframe list.
                        mdata.ModelID = ModelID;
                        mdata.FrameNumber = (long)(Position + mdata.FrameNumber);
                        // Keys whose stage does not exist in this sequence are skipped.
                        if (mdata.StageID < motiondata[index].Count)
                        {
                            GetSameFrameIndex(motiondata[index][mdata.StageID], mdata.FrameNumber);

                            int idx = GetFrameNumber(motiondata[index][mdata.StageID], mdata.FrameNumber);
                            if (motiondata[index][mdata.StageID][idx].FrameNumber == mdata.FrameNumber)
                            {
                                OnRemoveFrameData(motiondata[index][mdata.StageID][idx], index, mdata.StageID);
                                motiondata[index][mdata.StageID][idx] = mdata as LightFrameData;
                                OnAddFrameData(mdata, index, mdata.StageID);
                            }
                            else
                            {
                                motiondata[index][mdata.StageID].Insert(idx + 1, mdata as LightFrameData);
                                OnAddFrameData(mdata, index, mdata.StageID);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 値取得系
        /// <summary>
        /// Largest frame number among the last keys of all stage lists, which relies on each list
        /// being sorted and non-empty. The result is 0 if every stage holds only its frame-0 key.
        /// </summary>
        public override long LastFrame
        {
            get
            {
                long max = 0;
                for (int i = 0; i < motiondata.Length; i++)
                {
                    for (int j = 0; j < motiondata[i].Count; j++)
                    {
                        if (max < motiondata[i][j][motiondata[i][j].Count - 1].FrameNumber)
                        {
                            max = motiondata[i][j][motiondata[i][j].Count - 1].FrameNumber;
                        }
                    }
                }
                return max;
            }
        }
        #endregion

        public override void Seek(double frame)
        {
            Motion(frame);
        }

        public override void UpdateMotionWithKeyFrameMove()
        {
            Motion(Position);
        }

        /// <summary>
        /// Returns the value cached by the latest Motion or SetTemporaryMotion call, without
        /// evaluating anything.
        /// </summary>
        public override MotionData GetCurrentMotion(int index, int stage)
        {
            return motionlist[index][stage];
        }

        public override void UpdateMotion()
        {
            Motion(Position);
        }

        /// <summary>
        /// Evaluates every stage at frame and sums the results per bone. The lookup uses the
        /// truncated frame, while the fractional part stays in timerate, so frame 15.5 between keys
        /// at 10 and 20 gives frametime 10 and timerate 0.55.
        /// </summary>
        private void Motion(double frame)
        {
            // Shared by all stages. Each branch below overwrites X, Y and Z, and W is always 0, so
            // the light colour rides in the quaternion's X, Y and Z.
            Quaternion quate = new Quaternion(Vector3.Zero, 0);
            for (int i = 0; i < BoneCount; i++)
            {
                for (int j = 0; j < motiondata[i].Count; j++)
                {
                    if (motiondata[i][j].Count > 0)
                    {
                        int idx = GetFrameNumber(motiondata[i][j], (long)frame);
                        Vector3 pos;
                        if (idx + 1 < motiondata[i][j].Count)
                        {
                            long frametime = motiondata[i][j][idx + 1].frameNumber - motiondata[i][j][idx].frameNumber;
                            float timerate = (float)(frame - motiondata[i][j][idx].frameNumber) / (float)frametime;

                            //位置
                            float glibierate;
                            float outvalue;
                            // The curve for a segment is read from the key that ends it, at idx +
                            // 1. The returned weight blends the two keys: with X values 0 and 4
                            // and a weight of 0.5, pos.X becomes 2.
                            glibierate = Interpolate(motiondata[i][j][idx + 1].interopPosA, motiondata[i][j][idx + 1].interopPosB, timerate, 0, frametime, out outvalue);
                            pos.X = motiondata[i][j][idx].position.X + (motiondata[i][j][idx + 1].position.X - motiondata[i][j][idx].position.X) * glibierate;
                            pos.Y = motiondata[i][j][idx].position.Y + (motiondata[i][j][idx + 1].position.Y - motiondata[i][j][idx].position.Y) * glibierate;
                            pos.Z = motiondata[i][j][idx].position.Z + (motiondata[i][j][idx + 1].position.Z - motiondata[i][j][idx].position.Z) * glibierate;

                            //資質
                            glibierate = Interpolate(motiondata[i][j][idx + 1].interopColorA, motiondata[i][j][idx + 1].interopColorB, timerate, 0, frametime, out outvalue);
                            quate.X = motiondata[i][j][idx].color.Red + (motiondata[i][j][idx + 1].color.Red - motiondata[i][j][idx].color.Red) * glibierate;
                            quate.Y = motiondata[i][j][idx].color.Green + (motiondata[i][j][idx + 1].color.Green - motiondata[i][j][idx].color.Green) * glibierate;
                            quate.Z = motiondata[i][j][idx].color.Blue + (motiondata[i][j][idx + 1].color.Blue - motiondata[i][j][idx].color.Blue) * glibierate;

                            motionlist[i][j] = new MotionData(pos, quate);
                        }
                        else
                        {
                            // Past the last key, the last key's position and colour are held.
                            quate = new Quaternion(motiondata[i][j][motiondata[i][j].Count - 1].color.Red, motiondata[i][j][motiondata[i][j].Count - 1].color.Green, motiondata[i][j][motiondata[i][j].Count - 1].color.Blue, 0);
                            pos = motiondata[i][j][motiondata[i][j].Count - 1].position;
                            motionlist[i][j] = new MotionData(pos, quate);
                        }
                    }
                    else
                    {
                        // A stage with no keys falls back to the default light position and
                        // ambient.
                        motionlist[i][j] = new MotionData(LightInfo.DefaultPosition, new Quaternion(LightInfo.DefaultAmbient.Red, LightInfo.DefaultAmbient.Green, LightInfo.DefaultAmbient.Blue, 0), Vector3.Zero, 0, 0);
                    }
                }
                // The bone total is the sum of every stage's Move and Quaternion, so stages add to
                // one another rather than replacing each other.
                Vector3 dPos = Vector3.Zero;
                Quaternion dQua = new Quaternion(Vector3.Zero, 0);
                for (int j = 0; j < motiondata[i].Count; j++)
                {
                    dPos += motionlist[i][j].Move;
                    dQua += motionlist[i][j].Quaternion;
                }
                motionvalues[i] = new MotionData(dPos, dQua);
            }
            // Position is updated after evaluation so the sequencer reports the frame that was
            // last evaluated.
            Position = frame;
        }

        /// <summary>
        /// Computes the same interpolated light value as Motion for one stage and returns it as a
        /// new LightFrameData at frame. Unlike Motion, it changes neither motionlist nor Position.
        /// </summary>
        public override FrameData GetMotion(int boneindex, int stageid, long frame)
        {
            if (motiondata[boneindex][stageid].Count > 0)
            {
                int idx = GetFrameNumber(motiondata[boneindex][stageid], frame);
                Vector3 pos;
                SlimDX.Color3 color;
                if (idx + 1 < motiondata[boneindex][stageid].Count)
                {
                    long frametime = motiondata[boneindex][stageid][idx + 1].frameNumber - motiondata[boneindex][stageid][idx].frameNumber;
                    float timerate = (float)(frame - motiondata[boneindex][stageid][idx].frameNumber) / (float)frametime;

                    //位置
                    float glibierate;
                    float outvalue;
                    glibierate = Interpolate(motiondata[boneindex][stageid][idx + 1].interopPosA, motiondata[boneindex][stageid][idx + 1].interopPosB, timerate, 0, frametime, out outvalue);
                    pos.X = motiondata[boneindex][stageid][idx].position.X + (motiondata[boneindex][stageid][idx + 1].position.X - motiondata[boneindex][stageid][idx].position.X) * glibierate;
                    pos.Y = motiondata[boneindex][stageid][idx].position.Y + (motiondata[boneindex][stageid][idx + 1].position.Y - motiondata[boneindex][stageid][idx].position.Y) * glibierate;
                    pos.Z = motiondata[boneindex][stageid][idx].position.Z + (motiondata[boneindex][stageid][idx + 1].position.Z - motiondata[boneindex][stageid][idx].position.Z) * glibierate;

                    glibierate = Interpolate(motiondata[boneindex][stageid][idx + 1].interopColorA, motiondata[boneindex][stageid][idx + 1].interopColorB, timerate, 0, frametime, out outvalue);
                    color.Red = motiondata[boneindex][stageid][idx].color.Red + (motiondata[boneindex][stageid][idx + 1].color.Red - motiondata[boneindex][stageid][idx].color.Red) * glibierate;
                    color.Green = motiondata[boneindex][stageid][idx].color.Green + (motiondata[boneindex][stageid][idx + 1].color.Green - motiondata[boneindex][stageid][idx].color.Green) * glibierate;
                    color.Blue = motiondata[boneindex][stageid][idx].color.Blue + (motiondata[boneindex][stageid][idx + 1].color.Blue - motiondata[boneindex][stageid][idx].color.Blue) * glibierate;

                    return new LightFrameData(stageid, frame, pos, color);
                }
                else
                {
                    color = motiondata[boneindex][stageid][motiondata[boneindex][stageid].Count - 1].color;
                    pos = motiondata[boneindex][stageid][motiondata[boneindex][stageid].Count - 1].position;

                    return new LightFrameData(stageid, frame, pos, color);
                }
            }
            else
            {
                // Default light values are returned when the stage has no keys.
                return new LightFrameData(stageid, frame, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
            }
        }
    }
}
