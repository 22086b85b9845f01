/*
 * Keeps a timeline's current pose: one MotionData per bone, the morph values, a stage count and
 * name list per bone, and a selection flag for each bone and stage. Subclasses supply keyframe
 * storage, seeking and registration through the abstract members. CreateBoneSelect must run after
 * BoneCount is set, and the flag lists must then follow StageCount through AddBoneLayerSelect and
 * RemoveBoneLayerSelect. The static helpers work on frame lists sorted by FrameNumber: they
 * binary-search keys, insert or replace keys in order, rescale frame numbers in place, and
 * evaluate a Bezier easing curve by bisection. Add and remove notifications go out through events
 * tagged with the current ModelID.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using System.Drawing;

namespace MikuMikuMoving
{
    abstract class Sequencer
    {
        #region メンバ変数 -----------

        /// <summary>
        /// Stop tolerance shared by every RecursiveInterop call. The search returns once the halved
        /// framediff, or the gap between target and curve value, drops below it.
        /// </summary>
        public static float Range = 0.001f;

        public MotionData[] motionvalues;

        /// <summary>
        /// Morph values are reset to 0 by ClearAllData.
        /// </summary>
        public float[] morphvalues;

        protected int _modelid;

        /// <summary>
        /// Number of stages per bone, indexed by bone. SetBoneSelect and GetBoneSelect bound stage
        /// indices by this count, so it must match the lengths of the boneSelected lists.
        /// </summary>
        public int[] StageCount;

        public List<string>[] stageNames;

        /// <summary>
        /// One flag list per bone, with one entry per stage. It stays null until CreateBoneSelect
        /// runs, and the selection getters and setters treat null as "nothing selected".
        /// </summary>
        protected List<bool>[] boneSelected = null;

        public SequencePanel SequencePanel;
        public long MotionStartFrame_tmp;

        #endregion

        #region プロパティ -----------

        public abstract long LastFrame
        {
            get;
        }

        public double Position
        {
            get;
            protected set;
        }

        public virtual int ModelID
        {
            get
            {
                return _modelid;
            }
            set
            {
                this._modelid = value;
            }
        }

        public int BoneCount { get; protected set; }

        #endregion

        #region イベント
        public event FrameDataHandler AddFrameData;

        public event FrameDataHandler RemoveFrameData;

        public event BoneHandler SelectedChanged;

        public void CreateBoneSelect()
        {
            // Rebuilds every flag list. Each bone starts with a single unselected entry for stage
            // 0, so earlier selections are lost.
            boneSelected = new List<bool>[this.BoneCount];
            for (int i = 0; i < this.BoneCount; i++)
            {
                this.boneSelected[i] = new List<bool>();
                this.boneSelected[i].Add(false);
            }
        }

        public void AddBoneLayerSelect(int boneindex)
        {
            // Appends an unselected flag for a newly added stage at the end of the bone's list.
            this.boneSelected[boneindex].Add(false);
        }

        public void RemoveBoneLayerSelect(int boneindex, int sidx)
        {
            // RemoveAt shifts the flags of later stages down by one, matching stages that are
            // renumbered after a removal.
            this.boneSelected[boneindex].RemoveAt(sidx);
        }

        public void SetBoneSelect(int boneindex, int stageindex, bool select)
        {
            // Out-of-range bone or stage indices are ignored silently, as is a call made before
            // CreateBoneSelect.
            if (boneSelected != null && boneindex < BoneCount && stageindex < StageCount[boneindex])
            {
                // SelectedChanged is raised only when the flag actually flips, so setting the same
                // value twice sends one notification.
                if (boneSelected[boneindex][stageindex] != select)
                {
                    boneSelected[boneindex][stageindex] = select;
                    OnSelectedChanged(boneindex, stageindex);
                }
            }
        }

        public bool GetBoneSelect(int boneindex, int stageindex)
        {
            // Returns false for any out-of-range index or when no flags exist, and never throws
            // for those upper bounds.
            return boneSelected != null && boneindex < BoneCount && stageindex < StageCount[boneindex] && boneSelected[boneindex][stageindex];
        }

        #endregion

        #region 抽象メソッド ===========

        public abstract void InsertColumn(long frame, EditColumnType type);

        public abstract void RemoveColumn(long frame, EditColumnType type);

        public abstract void ClearFrames();

        public abstract void ClearFrames(int boneindex, int stageid);

        public abstract FrameData GetDefaultFrame(string name, int stageid, long frame);

        public abstract void Seek(double frame);

        //移動・回転
        public abstract FrameData RegistCurrentFrame(int boneindex, int stage, long position, MotionData mdata, LightInfo light);

        public abstract FrameData RegistSpecifiedFrame(int bidx, int sidx, long position);

        public abstract void RegistFrame(int boneindex, int stage, long frame, FrameData mdata);

        public abstract void SetVmdData(VmdData _vmddata, long startframe, float rate);

        public abstract void SetTemporaryMotion(int boneindex, int stage, MotionData data);

        public abstract FrameData GetMotion(int boneindex, int stageid, long frame);

        public abstract MotionData GetCurrentMotion(int index, int stage);

        public abstract void PasteMotionData(FrameItemType type, Dictionary<string, Dictionary<int, List<FrameData>>> copieddata, bool matchFull);

        #endregion

        #region 仮想メソッド ===========
        public virtual void ClearAllData()
        {
            // Each step checks for null because Dispose nulls these arrays. The boneSelected lists
            // and stageNames are left untouched here.
            if (motionvalues != null)
            {
                for (int i = 0; i < motionvalues.Length; i++)
                {
                    motionvalues[i] = new MotionData();
                }
            }
            if (morphvalues != null)
            {
                for (int i = 0; i < morphvalues.Length; i++)
                {
                    morphvalues[i] = 0;
                }
            }
            if (this.StageCount != null)
            {
                for (int i = 0; i < this.StageCount.Length; i++)
                {
                    // Every bone falls back to a single stage.
                    this.StageCount[i] = 1;
                }
            }
        }

        public virtual void AddStage(int boneindex)
        {

        }

        public virtual void RemoveStage(int boneindex, int stageid)
        {

        }

        public virtual void RenameStage(int boneindex, int stageid, string name)
        { 
        
        }

        public void InitializeMotion(int boneindex, int stage)
        {
            this.SetTemporaryMotion(boneindex, stage, new MotionData( Vector3.Zero, Quaternion.Identity));
        }

        /// <summary>
        /// Needs StageCount and motionvalues to hold at least BoneCount entries.
        /// </summary>
        public virtual void InitializeAllMotion()
        {
            for (int i = 0; i < this.BoneCount; i++)
            {
                for (int j = 0; j < StageCount[i]; j++)
                {
                    // Each stage's temporary motion is reset through the subclass, and then the
                    // bone's combined value is zeroed directly.
                    this.SetTemporaryMotion(i, j, new MotionData(Vector3.Zero, Quaternion.Identity));
                }
                motionvalues[i] = new MotionData(Vector3.Zero, Quaternion.Identity);
            }
        }

        /// <summary>
        /// 移動のキーフレーム移動に伴った、現ポーズの再計算
        /// </summary>
        public virtual void UpdateMotionWithKeyFrameMove()
        { 
        }

        /// <summary>
        /// 編集終了時処理
        /// </summary>
        public virtual void UpdateMotion()
        { 
        }

        #endregion ============================

        #region 補間のスタティック処理 =============

        /// <summary>
        /// Maps a linear progress value interop (0 to 1) to eased progress on a cubic Bezier from
        /// (0,0) to (1,1). The control points _p2 and _p3 are given on a 0 to 127 scale. The out
        /// value t is the curve parameter that was found.
        /// </summary>
        internal static float Interpolate(Point _p2, Point _p3, float interop, float start, double framediff, out float t)
        {
            // Exact ends are returned directly, so the curve is never searched at 0 or 1.
            if (interop == 0)
            {
                t = 0;
                return 0;
            }
            else if (interop == 1)
            {
                t = 1;
                return 1;
            }
            // When both control points lie on the diagonal the curve is the straight line y = x,
            // so progress passes through unchanged. For example, (20,20) and (107,107) return
            // interop as is.
            if (_p2.X == _p2.Y && _p3.X == _p3.Y)
            {
                t = interop;
                return interop;
            }
            // Scales control points to the unit square. For example, (64,0) becomes (0.504, 0).
            PointF pf2 = new PointF((float)_p2.X / 127, (float)_p2.Y / 127);
            PointF pf3 = new PointF((float)_p3.X / 127, (float)_p3.Y / 127);
            
            // Finds the t whose x coordinate equals interop, then evaluates y at that t with the
            // same Bernstein form.
            t = RecursiveInterop(pf2.X, pf3.X, start, 1.0f, interop, framediff);
            return (float)(3 * (Math.Pow(1 - t, 2) * t * pf2.Y + (1 - t) * Math.Pow(t, 2) * pf3.Y) + Math.Pow(t, 3));
        }

        private static float RecursiveInterop(float p2x, float p3x, float min, float max, float interop, double framediff)
        {
            // Bisects [min, max] and evaluates x(t) = 3(1-t)²t·p2x + 3(1-t)t²·p3x + t³. Because
            // the endpoints are fixed at x 0 and 1, their terms reduce to the final t³.
            float t = (max + min) / 2;
            float _interop = (float)(3 * (Math.Pow(1 - t, 2) * t * p2x + (1 - t) * Math.Pow(t, 2) * p3x) + Math.Pow(t, 3));
            if (interop < _interop)
            {
                // There are three stop conditions. framediff halves on every level, so a starting
                // framediff of 10 stops the search after at most 14 halvings (10/2^14 ≈ 0.0006 <
                // Range). The search also stops when x(t) is within Range of the target, or when
                // the interval has collapsed.
                if (framediff < Range || _interop - interop < Range || min == max)
                    return t;
                // x(t) overshot the target, so the lower half is searched.
                return RecursiveInterop(p2x, p3x, min, t, interop, framediff / 2);
            }
            else
            {
                if (framediff < Range || interop - _interop < Range || min == max)
                    return t;
                // x(t) is at or below the target, so the upper half is searched.
                return RecursiveInterop(p2x, p3x, t, max, interop, framediff / 2);
            } 
        }

        /// <summary>
        /// ベジェ補間
        /// </summary>
        internal static float Interpolate(PointF p1, PointF p2, PointF p3, PointF p4, float interop, double framediff)
        {
            if (interop == 0)
            {
                return 0;
            }
            else if (interop == 1)
            {
                return 1;
            }
            // With diagonal control points the result is a linear blend between p1.Y and p4.Y.
            if (p2.X == p2.Y && p3.X == p3.Y)
            {
                return p1.Y + (p4.Y - p1.Y) * interop;
            }
            // The x search uses only p2.X and p3.X, so the curve's x runs from 0 to 1 whatever
            // p1.X and p4.X are.
            float t = RecursiveInterop(p2.X, p3.X, 0, 1.0f, interop, framediff);
            return (float)(Math.Pow(1 - t, 3) * p1.Y + 3 * (Math.Pow(1 - t, 2) * t * p2.Y + (1 - t) * Math.Pow(t, 2) * p3.Y) + Math.Pow(t, 3) * p4.Y);
        }
        #endregion

        #region 拡縮のstaticメソッド
        /// <summary>
        /// 同じキーで、0始まりで最大数値を超えたフレームは値を変更する
        /// </summary>
        public static void MultiplyTimeline<Type>(List<Type> framedata, float rate) where Type : FrameData
        {
            int newframe = 0;
            // writeindex trails the read index and never passes it, so in-place writes only
            // overwrite slots that have already been read.
            int writeindex = newframe - 1;

            long tmpframe = -1;

            for (; newframe < framedata.Count; newframe++)
            {
                Type f = (Type)framedata[newframe].FrameDataClone();
                // Scaled frames use banker's rounding. For example, with rate 0.5 the frames 0, 1,
                // 2, 3 become 0, 0, 1, 2 (0.5 rounds to 0 and 1.5 rounds to 2).
                f.FrameNumber = (int)Math.Round(f.FrameNumber * rate, MidpointRounding.ToEven);

                // A key that lands on the same frame as the key just written overwrites it, so the
                // later key wins. In the example above, the key from frame 1 replaces the one from
                // frame 0, and three keys remain. For the equal frames to stay adjacent, the list
                // must be sorted and rate must not be negative.
                if (tmpframe != f.FrameNumber)//キーフレがかぶらなければインクリメント
                {
                    writeindex++;
                }
                framedata[writeindex] = f;
                tmpframe = f.FrameNumber;       //書いたフレームを記録
            }
            // Trims the slots left over after merging. An empty list gives RemoveRange(0, 0).
            framedata.RemoveRange(writeindex + 1, framedata.Count - (writeindex + 1));//余ったキーフレは削除する
        }

        /// <summary>
        /// 同じキーで、0始まりで最大数値を超えたフレームは値を変更する
        /// </summary>
        public static void MultiplyTimeline<Type>(List<Type> framedata, long start, long end, float rate) where Type : FrameData
        {
            // Starts from the last key at or before start. The list must hold at least one key.
            int newframe = GetFrameNumber<Type>(framedata, start);
            
            // A key before start lies outside the range, so scaling starts at the following key.
            // If there is no following key, there is nothing to scale.
            if (framedata[newframe].FrameNumber < start)
            {
                if (newframe + 1 < framedata.Count)
                {
                    newframe++;
                }
                else
                {//対象フレームより後に始まるデータは無し
                    return;
                }
            }
            int writeindex = newframe - 1;

            long tmpframe = -1;

            Type f;
            for (; newframe < framedata.Count && framedata[newframe].FrameNumber <= end; newframe++)
            {
                f = (Type)framedata[newframe].FrameDataClone();
                // Keys inside [start, end] are scaled relative to start. For example, with start
                // 10 and rate 2, frame 15 becomes 20. Colliding keys merge as in the overload
                // above.
                f.FrameNumber = start + (int)Math.Round((f.FrameNumber - start) * rate, MidpointRounding.ToEven);

                if (tmpframe != f.FrameNumber)//キーフレがかぶらなければインクリメント
                {
                    writeindex++;
                }
                framedata[writeindex] = f;
                tmpframe = f.FrameNumber;       //書いたフレームを記録
            }
            // The new position of end. For example, with start 10, end 20 and rate 2, this gives
            // 30.
            long framestart = start + (int)Math.Round((end - start) * rate, MidpointRounding.ToEven);

            for (; newframe < framedata.Count; newframe++)
            {
                f = (Type)framedata[newframe].FrameDataClone();
                // Keys after end are shifted by (framestart - end) without rescaling. In the
                // example, frame 25 becomes 35. No collision check is done here, so each remaining
                // key is written.
                f.FrameNumber = framestart + f.FrameNumber - end;
                writeindex++;
                framedata[writeindex] = f;
            }

            framedata.RemoveRange(writeindex + 1, framedata.Count - (writeindex + 1));//余ったキーフレは削除する
        }

        /// <summary>
        /// Binary search over a list sorted by FrameNumber for the index of the key equal to
        /// targetFrameNumber or, failing that, the nearest earlier key.
        /// </summary>
        internal static int GetFrameNumber<FType>(List<FType> list, long targetFrameNumber) where FType : FrameData
        {
            return RecursiveGetFrameNumber<FType>(list, targetFrameNumber, 0, list.Count - 1);
        }

        /// <summary>
        /// 目的の番号、もしくはそれより小さい、見つかったKeyフレームのIndexを返す
        /// </summary>
        private static int RecursiveGetFrameNumber<FType>(List<FType> list, long targetFrameNumber, int left, int right) where FType : FrameData
        {
            // Clamps right for an empty list, where Count - 1 is -1.
            if (right < 0)
            {
                right = 0;
            }

            // When the range has shrunk to one index that index is returned, even if its key lies
            // after the target. A target before the first key therefore yields 0.
            if (left == right || list[left].FrameNumber == targetFrameNumber) return left;
            // If the last key is at or before the target, it is the nearest one.
            if (list[right].FrameNumber == targetFrameNumber || list[right].FrameNumber < targetFrameNumber) return right;

            //見つかった位置はターゲットフレームより手前にある
            int mid = (left + right) / 2;
            
            if (list[mid].FrameNumber <= targetFrameNumber)
            {
                // list[right] is already known to be after the target, so the range narrows to
                // right - 1. For example, with frames 0, 10, 20, 30 and target 15, the search goes
                // (0,3), then (1,2), then (1,1), and returns 1 (frame 10).
                return RecursiveGetFrameNumber<FType>(list, targetFrameNumber, mid, right - 1);
            }
            else
            {
                return RecursiveGetFrameNumber<FType>(list, targetFrameNumber, left, mid - 1);
            }
        }

        /// <summary>
        /// 目的の番号のインデックスを獲得する
        /// なければ-1
        /// </summary>
        internal static int GetSameFrameIndex<FType>(List<FType> list, long targetFrameNumber) where FType : FrameData
        {
            // Exact-match binary search on a sorted list. It returns -1 when no key has that
            // frame.
            return RecursiveGetSameFrameIndex<FType>(list, targetFrameNumber, 0, list.Count - 1);
        }

        /// <summary>
        /// 目的の番号と同じフレームのIndexを返す、なければ-1
        /// </summary>
        private static int RecursiveGetSameFrameIndex<FType>(List<FType> list, long targetFrameNumber, int left, int right) where FType : FrameData
        {
            if (right < 0)
            {
                right = 0;
            }

            if (list[left].FrameNumber == targetFrameNumber) return left;
            if (list[right].FrameNumber == targetFrameNumber) return right;
            // Both ends have been checked, and when at most two indices remain there is nothing
            // between them. For example, with frames 0, 10, 20, 30 and target 20, the search goes
            // (0,3), then (1,2), and returns 2.
            if (left >= right - 1) return -1;
            int mid = (left + right) / 2;

            if (list[mid].FrameNumber <= targetFrameNumber)
            {
                return RecursiveGetSameFrameIndex<FType>(list, targetFrameNumber, mid, right - 1);
            }
            else
            {
                return RecursiveGetSameFrameIndex<FType>(list, targetFrameNumber, left, mid - 1);
            }
        }

        /// <summary>
        /// 要素をフレーム順の位置に追加する
        /// すでにある要素は上書きする
        /// </summary>
        internal static void AddSort<FType>(List<FType> list, FType AddItem) where FType : FrameData
        {
            //キーフレの挿入位置は
            int lastIndex = GetSameFrameIndex<FType>(list, AddItem.FrameNumber);
            // An existing key on the same frame is replaced in place, so frame numbers stay
            // unique. The list must not be empty, because the last key is read next.
            if (lastIndex >= 0)// 上書き
            {
                list[lastIndex] = AddItem;
                return;
            }
            else if (AddItem.FrameNumber > list[list.Count - 1].FrameNumber)
            {
                list.Add(AddItem);
                return;
            }
            // Inserts directly after the nearest earlier key. For example, adding 15 to 0, 10, 20
            // finds index 1 and produces 0, 10, 15, 20.
            lastIndex = GetFrameNumber<FType>(list, AddItem.FrameNumber);
            list.Insert(lastIndex + 1, AddItem);
            return;
        }

        #endregion

        #region イベント関連

        /// <summary>
        /// Public entry point that raises AddFrameData with the current ModelID. Subclasses can
        /// override it to change what gets notified.
        /// </summary>
        public virtual void OnAddFrameData(FrameData framedata, int bidx = 0, int sidx = 0)
        {
            if (AddFrameData != null)
            {
                AddFrameData(ModelID, bidx, sidx,framedata);
            }
        }

        public virtual void OnRemoveFrameData(FrameData framedata, int bidx = 0, int sidx = 0)
        {
            if (RemoveFrameData != null)
            {
                RemoveFrameData(ModelID, bidx, sidx,  framedata);
            }
        }

        /// <summary>
        /// The modelid argument is not used, and the event carries this instance's ModelID instead.
        /// </summary>
        protected void OnAddFrameData(int modelid, int bidx, int sidx, FrameData fdata)
        {
            OnAddFrameData(fdata, bidx, sidx);
        }

        protected void OnRemoveFrameData(int modelid, int bidx, int sidx,  FrameData fdata)
        {
            OnRemoveFrameData(fdata, bidx, sidx);
        }

        /// <summary>
        /// Raised only from SetBoneSelect after a flag has actually changed.
        /// </summary>
        protected virtual void OnSelectedChanged(int bidx, int sidx)
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(bidx, sidx);
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Nulls the value arrays, so ClearAllData and InitializeAllMotion must not be used
        /// afterwards. The event subscriptions are left attached.
        /// </summary>
        public virtual void Dispose()
        {
            this.motionvalues = null;
            this.morphvalues = null;
            if (this.SequencePanel != null)
            {
                this.SequencePanel.Dispose();
            }
        }
        #endregion
    }
}
