/*
 * Keeps one frame-ordered list of character property keys and turns it into the property state at
 * a given frame. Each key carries an IK enable array and a related-data array whose lengths come
 * from the first key, and clearing and default keys reuse those lengths. Seek and GetProperty take
 * the key at or before the frame, copy it with Clone, and linearly blend edge width and scale
 * toward the next key; other fields stay as in that key. Pasting offsets copied keys by the
 * current position and resizes their arrays to this list's lengths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace MikuMikuMoving
{
    /// <summary>
    /// キャラクター一般の状態を格納したレイヤーです。影設定・エッジ幅・表示設定・キャラクターの移動などを扱います。
    /// </summary>
    class CharacterPropertySequence : PropertySequence<CharacterPropertyData>
    {
        public CharacterPropertySequence(FrameItemType _type)
            : base(_type)
        {
        }

        public override void ClearFrames()
        {
            // The lengths are read from the first key before clearing, so the fresh key keeps the
            // model's IK and related array sizes. The list is left with that one key.
            int l = this.propdatalist[0].ikEnableList.Length;
            int r = this.propdatalist[0].relatedList.Length;
            this.propdatalist.Clear();
            this.propdatalist.Add(new CharacterPropertyData(l, r));
        }

        public override void ClearFrames(int boneindex, int stageid)
        {
            // The bone and layer are ignored; the whole list is cleared because this sequence has
            // a single list.
            ClearFrames();
        }

        public override void ClearAllData()
        {
            base.ClearAllData();

            int l = this.propdatalist[0].ikEnableList.Length;
            int r = this.propdatalist[0].relatedList.Length;
            this.propdatalist.Clear();
            this.propdatalist.Add(new CharacterPropertyData(l, r));
        }

        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            return (FrameData)new CharacterPropertyData(this.propdatalist[0].ikEnableList.Length, this.propdatalist[0].relatedList.Length);
        }

        public override void Seek(double frame)
        {
            int current = GetFrameNumber<CharacterPropertyData>(this.propdatalist, (long)frame);

            // Propdata is the object Clone returns, so the blended values written next go to it
            // and not to the stored key.
            this.Propdata = (CharacterPropertyData)this.propdatalist[current].Clone();
            this.SetValueProperty(this.Propdata, frame, current);
            this.Position = frame;
        }

        public override void PasteMotionData(FrameItemType type, Dictionary<string, Dictionary<int, List<FrameData>>> copieddata, bool matchFull)
        {
            if (type != this.DataType || Position < 0)
            {
                return;
            }

            foreach (string name in copieddata.Keys)
            {
                if (this.Position >= 0)
                {
                    int next;
                    CharacterPropertyData data;
                    // Only the stage 0 list of each copied name is read, and entries of any other
                    // type are skipped.
                    for (int i = 0; i < copieddata[name][0].Count; i++)
                    {
                        if (copieddata[name][0][i] is CharacterPropertyData)
                        {
                            data = copieddata[name][0][i] as CharacterPropertyData;
                            data.ModelID = this.ModelID;
                            // As with camera keys, the copied frame number is an offset from
                            // Position.
                            data.FrameNumber = (long)(this.Position + data.FrameNumber);

                            next = GetFrameNumber<CharacterPropertyData>(this.propdatalist, data.FrameNumber);

                            //IKリストが足りない場合は補間作成
                            if (this.propdatalist[0].ikEnableList.Length != data.ikEnableList.Length)
                            {
                                // Example: with 4 IK entries here and 2 in the copied key, the
                                // result is the two copied values followed by true, true. A longer
                                // copied array is cut down to 4.
                                bool[] _ikEnableList = new bool[this.propdatalist[0].ikEnableList.Length];
                                for (int j = 0; j < _ikEnableList.Length; j++)
                                {
                                    _ikEnableList[j] = true;
                                }
                                for (int j = 0; j < data.ikEnableList.Length && j < _ikEnableList.Length; j++)
                                {
                                    _ikEnableList[j] = data.ikEnableList[j];
                                }
                                data.ikEnableList = _ikEnableList;
                            }

                            if (this.propdatalist[0].relatedList.Length != data.relatedList.Length)
                            {
                                // Missing related entries are filled with RelatedData(-1, -1, -1,
                                // false).
                                RelatedData[] _relatedList = new RelatedData[this.propdatalist[0].relatedList.Length];
                                for (int j = 0; j < _relatedList.Length; j++)
                                {
                                    _relatedList[j] = new RelatedData(-1, -1, -1, false);
                                }
                                for (int j = 0; j < data.relatedList.Length && j < _relatedList.Length; j++)
                                {
                                    _relatedList[j] = data.relatedList[j];
                                }
                                data.relatedList = _relatedList;
                            }

                            // A key already at that frame is replaced; otherwise the key goes
                            // after the found index to keep frame order.
                            if (this.propdatalist[next].FrameNumber == data.FrameNumber)
                            {
                                this.OnRemoveFrameData(this.propdatalist[next], 0, 0);
                                this.propdatalist[next] = data;
                                this.OnAddFrameData(data, 0, 0);
                            }
                            else
                            {
                                this.propdatalist.Insert(next + 1, data as CharacterPropertyData);
                                this.OnAddFrameData(data, 0, 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プロパティ情報を渡された描画エンジンにセットします。
        /// </summary>
        private void SetValueProperty(CharacterPropertyData data, double frame, int idx)
        {
            if (idx + 1 < this.propdatalist.Count)
            {
                // Example: keys at 10 and 20 with edge widths 1.0 and 2.0 give p1 0.5 and a width
                // of 1.5 at frame 15, and scale is blended the same way. After the last key, both
                // values are held.
                float p1 = (float)(frame - this.propdatalist[idx].frameNumber) / (this.propdatalist[idx + 1].frameNumber - this.propdatalist[idx].frameNumber);
                data.edgeWidth = this.propdatalist[idx].edgeWidth + (this.propdatalist[idx + 1].edgeWidth - this.propdatalist[idx].edgeWidth) * p1;
                data.scale = this.propdatalist[idx].scale + (this.propdatalist[idx + 1].scale - this.propdatalist[idx].scale) * p1;
            }
            else
            {
                data.edgeWidth = this.propdatalist[idx].edgeWidth;
                data.scale = this.propdatalist[idx].scale;
            }
        }

        public override PropertyData GetProperty(float frame)
        {
            // Works like Seek but leaves Propdata and Position unchanged.
            int idx = GetFrameNumber<CharacterPropertyData>(this.propdatalist, (long)frame);

            CharacterPropertyData data = (CharacterPropertyData)this.propdatalist[idx].Clone();
            this.SetValueProperty(data, frame, (int)idx);
            return data;
        }
    }
}
