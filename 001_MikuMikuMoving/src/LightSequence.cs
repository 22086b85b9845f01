/*
 * Keeps the keyframes of a light track and evaluates them into a current light state. Keys live in
 * motiondata as one sorted list per stage under a single bone slot, and each stage starts with a
 * key at frame 0. motionlist caches the evaluated value of each stage, and motionvalues holds the
 * sum of all stages of the bone. Seek, UpdateMotion and UpdateMotionWithKeyFrameMove all run
 * Motion, which interpolates every stage at a frame, refreshes both caches and stores the frame in
 * Position. Editing methods find a slot with GetFrameNumber, then bracket each list change with
 * OnRemoveFrameData on the outgoing key and OnAddFrameData on the incoming one.
 */
using System.Collections.Generic;
using System.Linq;
using SlimDX;

namespace MikuMikuMoving{
    class LightSequence : Sequencer
    {
        /// <summary>
        /// Indexed as [bone][stage][key]. Each stage list is kept in ascending frame order, which
        /// the index lookups and the last-element reads in Motion, GetMotion and LastFrame rely on.
        /// </summary>
        public List<List<LightFrameData>>[] motiondata;
        /// <summary>
        /// Evaluated value per stage, kept parallel to motiondata[bone]. Entry s is overwritten by
        /// Motion or SetTemporaryMotion and read back by GetCurrentMotion. Light position goes in
        /// Move, and the red, green and blue of the color go in the quaternion's X, Y and Z.
        /// </summary>
        public List<MotionData>[] motionlist;

        public LightSequence() : base()
        {
            // A light has just one bone slot, so every per-bone array below has length 1.
            BoneCount = 1;

            motiondata = new List<List<LightFrameData>>[BoneCount];
            motionlist = new List<MotionData>[BoneCount];
            motionvalues = new MotionData[BoneCount];
            StageCount = new int[BoneCount];

            for (int b = 0; b < BoneCount; b++)
            {
                motionlist[b] = new List<MotionData>();
                motionlist[b].Add(new MotionData(Camera.DefaultMove, new Quaternion(Camera.DefaultRotate, 0), Camera.DefaultTargetRote, Camera.DefaultRadius, Camera.DefaultFoV));
                StageCount[b] = 1;

                motiondata[b] = new List<List<LightFrameData>>();
                motiondata[b].Add(new List<LightFrameData>());
                // Each stage begins with a key at frame 0 holding the light defaults, so a fresh
                // stage is never empty.
                motiondata[b][0].Add(new LightFrameData(0, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient));
            }
        }

        /// <summary>
        /// Builds a default light key for the given stage and frame; name is not read. RemoveColumn
        /// uses it to refill frame 0.
        /// </summary>
        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            return new LightFrameData(stageid, frame, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
        }

        /// <summary>
        /// Opens a one-frame gap at frame in every stage by moving each key at or after it one
        /// frame later, while a key at frame 0 stays put. Example: keys 0, 5, 10 with frame 5
        /// become 0, 6, 11, and with frame 7 they become 0, 5, 11.
        /// </summary>
        public override void InsertColumn(long frame, EditColumnType type)
        {
            for (int b = 0; b < motiondata.Length; b++)
            {
                for (int s = 0; s < motiondata[b].Count; s++)
                {
                    int i = GetFrameNumber(motiondata[b][s], frame);
                    // When the found key already sits at or past frame, it is shifted too. For
                    // frame 0 this branch is skipped, so the frame-0 key keeps its number.
                    if (frame != 0 && motiondata[b][s][i].frameNumber >= frame)
                    {
                        for (; i < motiondata[b][s].Count; i++)
                        {
                            OnRemoveFrameData(motiondata[b][s][i], b, s);

                            // The shifted key is stored as the Clone result, and only that is
                            // renumbered, after OnRemoveFrameData has been given the key with its
                            // old number.
                            motiondata[b][s][i] = motiondata[b][s][i].Clone();
                            motiondata[b][s][i].frameNumber++;

                            OnAddFrameData(motiondata[b][s][i], b, s);
                        }
                    }
                    else
                    {
                        // The found key lies before frame or is the frame-0 key, so shifting
                        // starts at the next key.
                        i++;
                        for (; i < motiondata[b][s].Count; i++)
                        {
                            OnRemoveFrameData(motiondata[b][s][i], b, s);

                            motiondata[b][s][i] = motiondata[b][s][i].Clone();
                            motiondata[b][s][i].frameNumber++;

                            OnAddFrameData(motiondata[b][s][i], b, s);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the column at frame in every stage: a key exactly there is removed, or reset to
        /// the default at frame 0, and each later key moves one frame earlier. Example: keys 0, 3,
        /// 7 with frame 3 become 0, 6, and with frame 5 they become 0, 3, 6.
        /// </summary>
        public override void RemoveColumn(long frame, EditColumnType type)
        {
            for (int b = 0; b < motiondata.Length; b++)
            {
                for (int s = 0; s < motiondata[b].Count; s++)
                {
                    //全てのフレームをフレーム番号の昇順に処理し
                    int i = GetFrameNumber(motiondata[b][s], frame);
                    // An exact hit deletes that key. At frame 0 the key is replaced with a default
                    // rather than removed, so the stage keeps a frame-0 key.
                    if (motiondata[b][s][i].frameNumber == frame)
                    {
                        //対象のフレームを削除
                        OnRemoveFrameData(motiondata[b][s][i], b, s);
                        if (frame > 0)
                        {
                            // There is no increment after RemoveAt, because the next key slides
                            // into index i and is the first one the shift loop handles.
                            motiondata[b][s].RemoveAt(i);
                        }
                        else if (frame == 0)
                        {
                            motiondata[b][s][i] = (LightFrameData)GetDefaultFrame(null, motiondata[b][s][i].StageID, 0);
                            OnAddFrameData(motiondata[b][s][i], b, s);
                            // Steps past the new default so the loop starts at the key after it.
                            i++;
                        }
                    }
                    else
                    {
                        // The found key lies before frame and keeps its number, so shifting starts
                        // after it.
                        i++;
                    }

                    // There is no increment in the header, because each branch below decides
                    // whether i advances.
                    for (; i < motiondata[b][s].Count; )
                    {
                        OnRemoveFrameData(motiondata[b][s][i], b, s);

                        // When column 0 is removed and the next key is at frame 1, that key takes
                        // over frame 0. The default put in at index 0 is dropped and the key is
                        // renumbered, so i stays at 1 and points at the following key. That next
                        // pass then unregisters and shifts the following key as usual.
                        if (frame == 0 && i == 1 && motiondata[b][s][i].frameNumber == 1)
                        {
                            motiondata[b][s].RemoveAt(0);
                            motiondata[b][s][0] = motiondata[b][s][0].Clone();
                            motiondata[b][s][0].frameNumber = 0;
                            // This registers the key that was renumbered into index 0.
                            OnAddFrameData(motiondata[b][s][0], b, s);
                        }
                        else
                        {
                            // In the ordinary case the key moves one frame earlier and i advances
                            // to the next key.
                            motiondata[b][s][i] = motiondata[b][s][i].Clone();
                            motiondata[b][s][i].frameNumber--;
                            OnAddFrameData(motiondata[b][s][i], b, s);
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets stage 0 of every bone through the two-argument overload.
        /// </summary>
        public override void ClearFrames()
        {
            for (int b = 0; b < BoneCount; b++)
            {
                ClearFrames(b, 0);
            }
        }
        /// <summary>
        /// Empties stage list 0 of boneindex and puts back a single default key at frame 0. No
        /// OnRemoveFrameData or OnAddFrameData calls are made for the dropped keys.
        /// </summary>
        public override void ClearFrames(int boneindex, int stageid)
        {
            //追加した順にインスタンスを残してデフォルト値を初期化
            motiondata[boneindex][0].Clear();
            motiondata[boneindex][0].Add(new LightFrameData(0, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient));
        }
        public override void ClearAllData()
        {
            // The base reset runs first. Then each bone is brought back to one stage with a single
            // default key and a fresh cached value.
            base.ClearAllData();
            //全体初期化の場合は追加したモデルで初期化するのではなく、新規作成状態に戻す
            //motiondataの先頭のリストに戻して、ベースを再構築
            for (int b = 0; b < BoneCount; b++)
            {
                motionlist[b].Clear();
                // The cached value stores the default ambient color in the quaternion's X, Y and Z
                // with W at 0, the same layout Motion writes.
                motionlist[b].Add(new MotionData(LightInfo.DefaultPosition, new Quaternion(LightInfo.DefaultAmbient.Red, LightInfo.DefaultAmbient.Green, LightInfo.DefaultAmbient.Blue, 0)));
                StageCount[b] = 1;

                //１ステージのみにして、それ以外は削除
                for (int s = motiondata[b].Count - 1; s >= 1; s--)
                {
                    // Removing from the last index down keeps the lower indices valid while stage
                    // 0 stays.
                    motiondata[b].RemoveAt(s);
                }

                //追加した順にインスタンスを残してデフォルト値を初期化
                motiondata[b][0].Clear();
                motiondata[b][0].Add(new LightFrameData(0, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient));
            }
        }

        /// <summary>
        /// Appends a stage to boneindex: a cached value in motionlist, a key list in motiondata and
        /// a higher StageCount, which must stay in step. Example: with StageCount 1 the new stage
        /// gets id 1, and its first key is a default at frame 0 tagged with stage 1.
        /// </summary>
        public override void AddStage(int boneindex)
        {
            motionlist[boneindex].Add(new MotionData(LightInfo.DefaultPosition, new Quaternion(LightInfo.DefaultAmbient.Red, LightInfo.DefaultAmbient.Green, LightInfo.DefaultAmbient.Blue, 0)));
            motiondata[boneindex].Add(new List<LightFrameData>());
            StageCount[boneindex]++;

            int stageid = StageCount[boneindex] - 1;

            motiondata[boneindex][stageid].Add(new LightFrameData(stageid, 0, LightInfo.DefaultPosition, LightInfo.DefaultAmbient));
        }

        /// <summary>
        /// Removes the stage at stageid from both lists and lowers StageCount, then rewrites
        /// StageID on every remaining key to its list index. Example: with stages 0, 1 and 2,
        /// removing 1 leaves the keys of the former stage 2 tagged 1.
        /// </summary>
        public override void RemoveStage(int boneindex, int stageid)
        {
            motionlist[boneindex].RemoveAt(stageid);
            motiondata[boneindex].RemoveAt(stageid);
            StageCount[boneindex]--;

            //ステージ番号を再設定
            //スレテージを削除した時点でステージ番号を抜かしたフレームが存在してしまうことが問題である
            for (int s = 0; s < StageCount[boneindex]; s++)
            {
                for (int i = 0; i < motiondata[boneindex][s].Count; i++ )
                {
                    motiondata[boneindex][s][i].StageID = s;
                }
            }
        }

        #region moving

        /// <summary>
        /// 仮モーションをセット
        /// </summary>
        /// <param name="boneindex"></param>
        /// <param name="stage"></param>
        /// <param name="data"></param>
        public override void SetTemporaryMotion(int boneindex, int stage, MotionData data)
        {
            // The given value replaces the stage cache without touching any key. The bone total is
            // then summed again from every stage cache.
            motionlist[boneindex][stage] = data;

            //ボーンのポジションとクォータニオンを全てのステージのリストから取得して合計する
            Vector3 move = Vector3.Zero;
            Quaternion rote = new Quaternion(Vector3.Zero, 0);
            for (int i = 0; i < motiondata[boneindex].Count; i++)
            {
                move += motionlist[boneindex][i].Move;
                rote += motionlist[boneindex][i].Quaternion;
            }
            // The sum has no Dirty flag of its own, so the flag of the new stage value is copied
            // onto it.
            motionvalues[boneindex] = new MotionData(move, rote);
            motionvalues[boneindex].Dirty = data.Dirty;
        }

        /// <summary>
        /// キーフレーム登録処理
        /// </summary>
        /// <param name="boneindex">選択ボーン</param>
        /// <param name="stage">ステージ</param>
        /// <param name="position">現在のフレーム</param>
        /// <param name="mdata">位置・回転情報</param>
        /// <param name="light">ライト情報</param>
        public override FrameData RegistCurrentFrame(int boneindex, int stage, long position, MotionData mdata, LightInfo light)
        {
            //新規キーフレームデータを生成
            LightFrameData newdata = new LightFrameData(stage, position, light.Position, light.Ambient);
            // The key takes its position and ambient color from light, and mdata is not read. It
            // is marked Selected before being stored.
            newdata.Selected = true;

            //登録場所
            int idx = -1;

            //挿入ポイントを検索
            idx = GetFrameNumber(motiondata[boneindex][stage], newdata.frameNumber);

            //上書きの場合
            if (motiondata[boneindex][stage][idx].FrameNumber == newdata.FrameNumber)
            {
                // When the found index already holds a key at the same frame, the old key is
                // unregistered and replaced in place, so this path leaves one key per frame.
                OnRemoveFrameData(motiondata[boneindex][stage][idx], boneindex, stage);

                motiondata[boneindex][stage][idx] = newdata;

                OnAddFrameData(newdata, boneindex, stage);
            }
            else
            {
                // Otherwise the found key is the one just before the new frame, so inserting at
                // idx + 1 keeps the list sorted.
                motiondata[boneindex][stage].Insert(idx + 1, newdata);

                OnAddFrameData(newdata, boneindex, stage);
            }
            return newdata;
        }

        /// <summary>
        /// Makes a key at position from the stage's interpolated pose through GetMotion. It is
        /// stored only if no key exists at that frame yet. Otherwise the list is untouched and the
        /// returned object is not in it.
        /// </summary>
        public override FrameData RegistSpecifiedFrame(int bidx, int sidx, long position)
        {
            LightFrameData newdata = (LightFrameData)GetMotion(bidx, sidx, position);
            newdata.ModelID = ModelID;
            newdata.Selected = true;

            //登録場所
            int idx = -1;

            //挿入ポイントを検索
            idx = GetFrameNumber(motiondata[bidx][sidx], newdata.frameNumber);

            //上書きの場合
            if (motiondata[bidx][sidx][idx].FrameNumber != newdata.FrameNumber)
            {
                motiondata[bidx][sidx].Insert(idx + 1, newdata);

                OnAddFrameData(newdata, bidx, sidx);
            }
            return newdata;
        }

        /// <summary>
        /// Keys of any type other than LightFrameData are ignored. Accepted ones are placed by
        /// AddSort, and this method itself calls no hook.
        /// </summary>
        public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata)
        {
            if (mdata is LightFrameData)
                AddSort(motiondata[boneindex][stage], mdata as LightFrameData);
        }

        /// <summary>
        /// vmd読込後のインスタンスをクラスに移動する
        /// </summary>
        /// <param name="_vmddata"></param>
        /// <param name="startframe"></param>
        /// <param name="rate"></param>
        public override void SetVmdData(VmdData _vmddata, long startframe, float rate)
        {
            // No VMD content is read here. The sequence is only evaluated at frame 0, which also
            // sets Position to 0.
            Seek(0);
        }

        /// <summary>
        /// Pastes copied light keys at the current Position, shifting each copied frame by it.
        /// Example: with Position 100, a copied key at frame 5 lands at 105. Only group 0 of each
        /// copied entry is read, everything goes to bone 0, and keys whose StageID has no matching
        /// stage are skipped.
        /// </summary>
        public override void PasteMotionData(FrameItemType type, Dictionary<string, Dictionary<int, List<FrameData>>> copieddata, bool matchFull)
        {
            if (type != FrameItemType.Light || Position < 0)
            {
                return;
            }

            foreach (string key in copieddata.Keys)
            {
                int bone = 0;
                if (bone < 0 || Position < 0) continue;

                for (int i = 0; i < copieddata[key][0].Count; i++)
                {
                    FrameData paste = copieddata[key][0][i];
                    paste.ModelID = ModelID;
                    // The copied object itself is changed here and then stored in the list.
                    paste.FrameNumber = (long)(Position + paste.FrameNumber);
                    if (paste.StageID >= motiondata[bone].Count)
                    {
                        continue;
                    }

                    //登録場所
                    int idx = -1;
                    //挿入ポイントを検索
                    idx = GetFrameNumber(motiondata[bone][paste.StageID], paste.FrameNumber);

                    //上書きの場合
                    if (motiondata[bone][paste.StageID][idx].FrameNumber == paste.FrameNumber)
                    {
                        // Overwrite and insert follow the same rules as RegistCurrentFrame.
                        OnRemoveFrameData(motiondata[bone][paste.StageID][idx], bone, paste.StageID);

                        motiondata[bone][paste.StageID][idx] = paste as LightFrameData;

                        OnAddFrameData(paste, bone, paste.StageID);
                    }
                    else
                    {
                        motiondata[bone][paste.StageID].Insert(idx + 1, paste as LightFrameData);

                        OnAddFrameData(paste, bone, paste.StageID);
                    }
                }
            }
        }

        /// <summary>
        /// モーションをシーク
        /// </summary>
        /// <param name="frame"></param>
        public override void Seek(double frame)
        {
            // Seeking and both update methods evaluate through Motion, and Seek is the one that
            // moves to a new frame.
            Motion(frame);
        }

        public override void UpdateMotionWithKeyFrameMove()
        {
            Motion(Position);
        }

        /// <summary>
        /// 現在フレーム時点のモーションを再生成する
        /// </summary>
        /// <param name="index"></param>
        /// <param name="stage"></param>
        /// <returns></returns>
        public override MotionData GetCurrentMotion(int index, int stage)
        {
            // Returns the cached value from the last Motion or SetTemporaryMotion call without
            // evaluating again.
            return motionlist[index][stage];
        }

        public override void UpdateMotion()
        {
            Motion(Position);
        }
        /// <summary>
        /// Evaluates every stage of each bone at frame into motionlist, then sums the stages into
        /// motionvalues and records frame in Position.
        /// </summary>
        private void Motion(double frame)
        {
            int i;
            Vector3 pos;
            // q is shared across stages. Its W is 0 here and in every value assigned to it below,
            // and the interpolation branch writes only X, Y and Z, so W stays 0.
            Quaternion q = new Quaternion(Vector3.Zero, 0);

            for (int b = 0; b < BoneCount; b++)
            {
                for (int s = 0; s < motiondata[b].Count; s++)
                {
                    if (motiondata[b][s].Count > 0)
                    {
                        i = GetFrameNumber(motiondata[b][s], (long)frame);

                        // Between two keys, the value blends from key i to key i + 1 using the
                        // curve parameters stored on the later key. Example: keys at 10 and 30
                        // with frame 15 give diff 20 and time 0.25, which Interpolate turns into
                        // rate.
                        if (i + 1 < motiondata[b][s].Count)
                        {
                            long diff = motiondata[b][s][i + 1].frameNumber - motiondata[b][s][i].frameNumber;
                            float time = (float)(frame - motiondata[b][s][i].frameNumber) / diff;
                            float rate, d;

                            //ポジションを補間
                            rate = Interpolate(motiondata[b][s][i + 1].interopPosA, motiondata[b][s][i + 1].interopPosB, time, 0, diff, out d);
                            pos.X = motiondata[b][s][i].position.X + (motiondata[b][s][i + 1].position.X - motiondata[b][s][i].position.X) * rate;
                            pos.Y = motiondata[b][s][i].position.Y + (motiondata[b][s][i + 1].position.Y - motiondata[b][s][i].position.Y) * rate;
                            pos.Z = motiondata[b][s][i].position.Z + (motiondata[b][s][i + 1].position.Z - motiondata[b][s][i].position.Z) * rate;

                            //クォータニオンを補間
                            rate = Interpolate(motiondata[b][s][i + 1].interopColorA, motiondata[b][s][i + 1].interopColorB, time, 0, diff, out d);
                            // Interpolate is called a second time with the color curve, so
                            // position and color can follow different easing between the same two
                            // keys.
                            q.X = motiondata[b][s][i].color.Red + (motiondata[b][s][i + 1].color.Red - motiondata[b][s][i].color.Red) * rate;
                            q.Y = motiondata[b][s][i].color.Green + (motiondata[b][s][i + 1].color.Green - motiondata[b][s][i].color.Green) * rate;
                            q.Z = motiondata[b][s][i].color.Blue + (motiondata[b][s][i + 1].color.Blue - motiondata[b][s][i].color.Blue) * rate;

                            motionlist[b][s] = new MotionData(pos, q);
                        }
                        else
                        {
                            // At or past the last key, that key's position and color are held.
                            q = new Quaternion(motiondata[b][s][motiondata[b][s].Count - 1].color.Red, motiondata[b][s][motiondata[b][s].Count - 1].color.Green, motiondata[b][s][motiondata[b][s].Count - 1].color.Blue, 0);
                            pos = motiondata[b][s][motiondata[b][s].Count - 1].position;
                            motionlist[b][s] = new MotionData(pos, q);
                        }
                    }
                    else
                    {
                        // An empty stage falls back to the light defaults.
                        motionlist[b][s] = new MotionData(LightInfo.DefaultPosition, new Quaternion(LightInfo.DefaultAmbient.Red, LightInfo.DefaultAmbient.Green, LightInfo.DefaultAmbient.Blue, 0), Vector3.Zero, 0, 0);
                    }
                }

                //ステージの合計値を取得する
                pos = Vector3.Zero;
                // Stages add up, so each bone's value is the plain sum of all stage positions and
                // all stage color quaternions.
                q = new Quaternion(Vector3.Zero, 0);
                for (int s = 0; s < motiondata[b].Count; s++)
                {
                    pos += motionlist[b][s].Move;
                    q += motionlist[b][s].Quaternion;
                }
                motionvalues[b] = new MotionData(pos, q);
            }

            // Position is updated only after all bones have been evaluated.
            Position = frame;
        }

        /// <summary>
        /// 該当ステージ該当フレームのポーズを返す
        /// miscなし
        /// </summary>
        /// <param name="boneindex"></param>
        /// <param name="stageid"></param>
        /// <param name="frame"></param>
        /// <returns></returns>
        public override FrameData GetMotion(int boneindex, int stageid, long frame)
        {
            // Uses the same interpolation as Motion, but for one stage, and returns a new key
            // object. No cache and no Position are changed.
            if (motiondata[boneindex][stageid].Count > 0)
            {
                int i = GetFrameNumber(motiondata[boneindex][stageid], frame);

                if (i + 1 < motiondata[boneindex][stageid].Count)
                {
                    long diff = motiondata[boneindex][stageid][i + 1].frameNumber - motiondata[boneindex][stageid][i].frameNumber;
                    float time = (float)(frame - motiondata[boneindex][stageid][i].frameNumber) / (float)diff;
                    Vector3 pos;
                    Color3 color;

                    float rate, d; //結果

                    //ポジションを補間
                    rate = Interpolate(motiondata[boneindex][stageid][i + 1].interopPosA, motiondata[boneindex][stageid][i + 1].interopPosB, time, 0, diff, out d);
                    pos.X = motiondata[boneindex][stageid][i].position.X + (motiondata[boneindex][stageid][i + 1].position.X - motiondata[boneindex][stageid][i].position.X) * rate;
                    pos.Y = motiondata[boneindex][stageid][i].position.Y + (motiondata[boneindex][stageid][i + 1].position.Y - motiondata[boneindex][stageid][i].position.Y) * rate;
                    pos.Z = motiondata[boneindex][stageid][i].position.Z + (motiondata[boneindex][stageid][i + 1].position.Z - motiondata[boneindex][stageid][i].position.Z) * rate;

                    //クォータニオンを補間
                    rate = Interpolate(motiondata[boneindex][stageid][i + 1].interopColorA, motiondata[boneindex][stageid][i + 1].interopColorB, time, 0, diff, out d);
                    color.Red = motiondata[boneindex][stageid][i].color.Red + (motiondata[boneindex][stageid][i + 1].color.Red - motiondata[boneindex][stageid][i].color.Red) * rate;
                    color.Green = motiondata[boneindex][stageid][i].color.Green + (motiondata[boneindex][stageid][i + 1].color.Green - motiondata[boneindex][stageid][i].color.Green) * rate;
                    color.Blue = motiondata[boneindex][stageid][i].color.Blue + (motiondata[boneindex][stageid][i + 1].color.Blue - motiondata[boneindex][stageid][i].color.Blue) * rate;

                    return new LightFrameData(stageid, frame, pos, color);
                }
                else
                {
                    Color3 color = motiondata[boneindex][stageid][motiondata[boneindex][stageid].Count - 1].color;
                    Vector3 pos = motiondata[boneindex][stageid][motiondata[boneindex][stageid].Count - 1].position;

                    return new LightFrameData(stageid, frame, pos, color);
                }
            }
            // An empty stage yields a default key at the requested frame.
            return new LightFrameData(stageid, frame, LightInfo.DefaultPosition, LightInfo.DefaultAmbient);
        }

        public override long LastFrame
        {
            get
            {
                // Takes the largest frame among the last keys of every stage, starting from 0. It
                // reads the last element of each stage, so each stage list must hold at least one
                // key and be sorted.
                long value = 0;
                for (int b = 0; b < motiondata.Length; b++)
                {
                    for (int s = 0; s < motiondata[b].Count; s++)
                    {
                        if (value < motiondata[b][s][motiondata[b][s].Count - 1].FrameNumber)
                        {
                            value = motiondata[b][s][motiondata[b][s].Count - 1].FrameNumber;
                        }
                    }
                }

                return value;
            }
        }
        #endregion
    }
}
