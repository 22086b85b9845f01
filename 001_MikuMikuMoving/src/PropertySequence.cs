/*
 * Generic base for keyframed property tracks, where a single sorted list of PropertyData keys
 * takes the place of the bone and stage lists of motion tracks. Seek picks the key found for a
 * frame and holds it as Propdata without blending. RegistCurrentProperty stores the Clone of
 * Propdata back as a key at a given frame. Column inserts and removals act only when the edit type
 * carries the Property flag, and hooks are called with bone 0 and stage 0. GetProperty returns
 * null here, so RegistSpecifiedFrame and SetVmdData rely on a derived class overriding it.
 */
using System.Collections.Generic;
using System.Linq;

namespace MikuMikuMoving
{
    abstract class PropertySequence<Type> : Sequencer where Type : PropertyData
    {
        /// <summary>
        /// Keys sorted by frame. Seek, LastFrame and the column edits index into this list, so it
        /// needs a key before they run.
        /// </summary>
        public List<Type> propdatalist;
        /// <summary>
        /// Current value, set by Seek from the list or by SetTemporary from outside, and cloned by
        /// RegistCurrentProperty.
        /// </summary>
        public Type Propdata
        {
            get;
            protected set;
        }
        /// <summary>
        /// Selects which paste requests this track accepts in PasteMotionData.
        /// </summary>
        public FrameItemType DataType
        {
            get;
            protected set;
        }

        public PropertySequence(FrameItemType _type)
            : base()
        {
            DataType = _type;

            // The list starts empty. Keys come from RegistProperty, RegistCurrentProperty,
            // RegistSpecifiedFrame, pasting or SetVmdData.
            propdatalist = new List<Type>();

            //プロパティのためステージ数は０
            StageCount = new int[1];
            StageCount[0] = 0;
        }

        /// <summary>
        /// Returns at once unless type includes the Property bit, which makes EditColumnType a bit
        /// set. Otherwise it shifts keys the same way as LightSequence.InsertColumn, on the one
        /// list.
        /// </summary>
        public override void InsertColumn(long frame, EditColumnType type)
        {
            //プロパティ列の場合はインサートする
            if ((type & (EditColumnType.Property)) == 0) return;

            int i = GetFrameNumber(propdatalist, frame);
            if (frame != 0 && propdatalist[i].frameNumber >= frame)
            {
                for (; i < propdatalist.Count; i++)
                {
                    OnRemoveFrameData(propdatalist[i], 0, 0);

                    propdatalist[i] = (Type)propdatalist[i].Clone();
                    propdatalist[i].frameNumber++;

                    OnAddFrameData(propdatalist[i], 0, 0);
                }
            }
            else
            {
                i++;
                for (; i < propdatalist.Count; i++)
                {
                    OnRemoveFrameData(propdatalist[i], 0, 0);

                    propdatalist[i] = (Type)propdatalist[i].Clone();
                    propdatalist[i].frameNumber++;

                    OnAddFrameData(propdatalist[i], 0, 0);
                }
            }
        }

        /// <summary>
        /// Applies the same Property flag test, then the same removal and shift as
        /// LightSequence.RemoveColumn, including a default key kept at frame 0.
        /// </summary>
        public override void RemoveColumn(long frame, EditColumnType type)
        {
            //インポートの場合は削除する
            if ((type & (EditColumnType.Property)) == 0) return;

            //全てのフレームをフレーム番号の昇順に処理し
            int i = GetFrameNumber(propdatalist, frame);
            if (propdatalist[i].frameNumber == frame)
            {
                //対象のフレームを削除
                OnRemoveFrameData(propdatalist[i], 0, 0);
                if (frame > 0)
                {
                    propdatalist.RemoveAt(i);
                }
                else if (frame == 0)
                {
                    propdatalist[i] = (Type)GetDefaultFrame(null, 0, 0);
                    OnAddFrameData(propdatalist[i], 0, 0);
                    i++;
                }
            }
            else
            {
                i++;
            }

            for (; i < propdatalist.Count; )
            {
                OnRemoveFrameData(propdatalist[i], 0, 0);

                // This is the same frame-1 to frame-0 promotion as in LightSequence.RemoveColumn,
                // including registering the promoted key at index 0 after the removal.
                if (frame == 0 && i == 1 && propdatalist[i].frameNumber == 1)
                {
                    propdatalist.RemoveAt(0);
                    propdatalist[0] = (Type)propdatalist[0].Clone();
                    propdatalist[0].frameNumber = 0;
                    OnAddFrameData(propdatalist[0], 0, 0);
                }
                else
                {
                    propdatalist[i] = (Type)propdatalist[i].Clone();
                    propdatalist[i].frameNumber--;
                    OnAddFrameData(propdatalist[i], 0, 0);
                    i++;
                }
            }
        }

        /// <summary>
        /// ポーズセット登録
        /// </summary>
        /// <param name="position"></param>
        public Type RegistCurrentProperty(long position)
        {
            //新規キーフレームデータを生成
            Type newdata = (Type)Propdata.Clone();
            // The clone gets the target frame, selection and this track's ModelID before it is
            // placed.
            newdata.frameNumber = position;
            newdata.Selected = true;
            newdata.ModelID = ModelID;

            //登録場所
            int idx = -1;

            //挿入ポイントを検索
            idx = GetFrameNumber(propdatalist, newdata.frameNumber);

            //上書きの場合
            if (propdatalist[idx].FrameNumber == newdata.FrameNumber)
            {
                // A key already at that frame is unregistered and replaced. Otherwise the new key
                // goes right after the found index, which keeps the order.
                OnRemoveFrameData(propdatalist[idx], 0, 0);

                propdatalist[idx] = newdata;

                OnAddFrameData(newdata, 0, 0);
            }
            else
            {
                propdatalist.Insert(idx + 1, newdata);

                OnAddFrameData(newdata, 0, 0);
            }
            return newdata;
        }

        /// <summary>
        /// Places prop through AddSort, and this method itself calls no hook.
        /// </summary>
        public void RegistProperty(Type prop)
        {
            //新規キーフレームデータを生成
            AddSort(propdatalist, prop);
        }

        public override void UpdateMotion()
        {
            // Re-reads the held value at the current Position.
            Seek(Position);
        }

        /// <summary>
        ///　シーク
        /// </summary>
        /// <param name="frame"></param>
        public override void Seek(double frame)
        {
            //ポーズを見つける
            int i = GetFrameNumber(propdatalist, (long)frame);
            // There is no blending between keys, because Propdata is the found key object itself.
            // A value therefore holds until the next key.
            Propdata = propdatalist[i];
            Position = frame;
        }

        public override FrameData RegistCurrentFrame(int boneindex, int stage, long position, MotionData mdata, LightInfo light)
        {
            // Property tracks do not register keys through this path, and it returns null.
            return null;
        }

        /// <summary>
        /// Uses GetProperty for the value at position and stores it only when no key exists there.
        /// It returns the object either way.
        /// </summary>
        public override FrameData RegistSpecifiedFrame(int bidx, int sidx, long position)
        {
            PropertyData newdata = GetProperty(position);
            newdata.ModelID = ModelID;
            newdata.FrameNumber = position;
            newdata.Selected = true;

            //登録場所
            int idx = -1;

            //挿入ポイントを検索
            idx = GetFrameNumber(propdatalist, newdata.frameNumber);

            //上書きの場合
            if (propdatalist[idx].FrameNumber != newdata.FrameNumber)
            {
                propdatalist.Insert(idx + 1, newdata as Type);

                OnAddFrameData(newdata, bidx, sidx);
            }
            return newdata;
        }

        public override void RegistFrame(int boneindex, int stage, long frame, FrameData mdata)
        {

        }

        /// <summary>
        /// vmd読込後のインスタンスをクラスに移動する
        /// </summary>
        /// <param name="vmddata"></param>
        /// <param name="startframe"></param>
        /// <param name="rate"></param>
        public override void SetVmdData(VmdData vmddata, long startframe, float rate)
        {
            // Only character property tracks take VMD data, and for any other kind nothing is
            // read.
            if (Propdata is CharacterPropertyData)
            {
                if (vmddata.PropertyData.Count > 0)
                {
                    int idx;
                    List<IKProperty> list = vmddata.PropertyData;
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Example: startframe 10, VMD frame 20 and rate 0.5 give 10 + 10 = 20. The
                        // scaled frame is truncated to a whole number.
                        long frame = startframe + (long)(list[i].frameNumber * rate);
                        Type data = GetProperty(frame) as Type;
                        data.frameNumber = frame;

                        if (data is CharacterPropertyData)
                        {
                            //ウインドウ表示フラグ
                            (data as CharacterPropertyData).visible = list[i].display;

                            //IK Enable
                            foreach (string name in list[i].iklist.Keys)
                            {
                                // Each IK name is matched to its index in vmddata.IkList by a
                                // linear search on bone name, and a name with no match is skipped.
                                int ikidx = 0;
                                while (ikidx < vmddata.IkList.Count && vmddata.IkList[ikidx].Frame.Bone.Name != name) ikidx++;

                                if (ikidx < vmddata.IkList.Count)
                                    (data as CharacterPropertyData).ikEnableList[ikidx] = list[i].iklist[name];
                            }
                        }

                        // Each converted key then overwrites an existing key or is inserted, as in
                        // RegistCurrentProperty.
                        idx = GetFrameNumber(propdatalist, data.frameNumber);
                        if (propdatalist[idx].FrameNumber == data.FrameNumber)
                        {
                            OnRemoveFrameData(propdatalist[idx], 0, 0);

                            propdatalist[idx] = data;

                            OnAddFrameData(data, 0, 0);
                        }
                        else
                        {
                            propdatalist.Insert(idx + 1, data);

                            OnAddFrameData(data, 0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定したモーションデータを仮登録
        /// </summary>
        /// <param name="value"></param>
        public override void SetTemporaryMotion(int boneindex, int stage, MotionData data)
        {
        }

        public override FrameData GetMotion(int boneindex, int stageid, long frame)
        {
            return null;
        }

        /// <summary>
        /// 現在フレーム時点のモーションを再生成する
        /// </summary>
        /// <param name="index">DXModel配列対応インデックス</param>
        public override MotionData GetCurrentMotion(int index, int stage)
        {
            // Property tracks carry no motion, so an empty MotionData comes back.
            return new MotionData();
        }

        /// <summary>
        /// The base version gives null, and derived tracks supply the value at a frame.
        /// </summary>
        public virtual PropertyData GetProperty(float frame)
        {
            return null;
        }

        /// <summary>
        /// Sets the held value directly without storing a key, and the next Seek replaces it.
        /// </summary>
        public void SetTemporary(Type propdata)
        {
            Propdata = propdata;
        }

        /// <summary>
        /// Pastes at Position like LightSequence.PasteMotionData, but only when type matches
        /// DataType, with no stage check, and into the one list.
        /// </summary>
        public override void PasteMotionData(FrameItemType type, Dictionary<string, Dictionary<int, List<FrameData>>> copieddata, bool matchFull)
        {
            if (type != DataType || Position < 0)
            {
                return;
            }

            foreach (string key in copieddata.Keys)
            {
                if (Position < 0) continue;

                for (int i = 0; i < copieddata[key][0].Count; i++)
                {
                    FrameData paste = copieddata[key][0][i];
                    paste.ModelID = ModelID;
                    paste.FrameNumber = (long)(Position + paste.FrameNumber);

                    //登録場所
                    int idx = -1;
                    //挿入ポイントを検索
                    idx = GetFrameNumber(propdatalist, paste.FrameNumber);

                    //上書きの場合
                    if (propdatalist[idx].FrameNumber == paste.FrameNumber)
                    {
                        OnRemoveFrameData(propdatalist[idx], 0, 0);

                        propdatalist[idx] = paste as Type;

                        OnAddFrameData(paste, 0, 0);
                    }
                    else
                    {
                        propdatalist.Insert(idx + 1, paste as Type);

                        OnAddFrameData(paste, 0, 0);
                    }
                }
            }
        }

        public override long LastFrame
        {
            // The last element has the largest frame because the list is sorted, and an empty list
            // makes this index -1, which throws.
            get { return propdatalist[propdatalist.Count - 1].FrameNumber; }
        }
    }
}
