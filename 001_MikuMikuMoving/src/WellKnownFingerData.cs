/*
 * Poses sets of bone frames on one side of a model by writing rotations directly into the caller's
 * motion data. The constructor looks up five lists of frames by name in model.FrameDic, using the
 * right-side or left-side prefix. Hold, HalfHold and Open call the protected helpers once per list
 * with fixed angle limits. Each helper builds a MotionData per frame and stores it at
 * motiondata[boneIndex][stageId]. It then marks the bone marker selected if needed, pushes the
 * motion with SetTemporaryMotion, copies the rotation to UserRotation and updates the model
 * matrices.
 */
using System;
using System.Collections.Generic;
using SlimDX;

namespace MikuMikuMoving
{
    class WellKnownFingerData
    {
        public List<PmxFrame> OyaList;
        public List<PmxFrame> HitoList;
        public List<PmxFrame> NakaList;
        public List<PmxFrame> KusuriList;
        public List<PmxFrame> KoList;

        public bool Right { get; protected set; }
        /// <summary>
        /// OyaList gets two frames and each other list gets three, ordered from the
        /// highest-numbered name down to the one ending in １. The helpers rely on this order and
        /// treat the last entry specially.
        /// </summary>
        public WellKnownFingerData(ModelFile model, bool right)
        {
            this.Right = right;
            string pos;
            if(right)pos = "右";
            else pos = "左";

            OyaList = new List<PmxFrame>();
            OyaList.Add(model.FrameDic[pos + "親指２"]);
            OyaList.Add(model.FrameDic[pos + "親指１"]);
            HitoList = new List<PmxFrame>();
            HitoList.Add(model.FrameDic[pos + "人指３"]);
            HitoList.Add(model.FrameDic[pos + "人指２"]);
            HitoList.Add(model.FrameDic[pos + "人指１"]);
            NakaList = new List<PmxFrame>();
            NakaList.Add(model.FrameDic[pos + "中指３"]);
            NakaList.Add(model.FrameDic[pos + "中指２"]);
            NakaList.Add(model.FrameDic[pos + "中指１"]);
            KusuriList = new List<PmxFrame>();
            KusuriList.Add(model.FrameDic[pos + "薬指３"]);
            KusuriList.Add(model.FrameDic[pos + "薬指２"]);
            KusuriList.Add(model.FrameDic[pos + "薬指１"]);
            KoList = new List<PmxFrame>();
            KoList.Add(model.FrameDic[pos + "小指３"]);
            KoList.Add(model.FrameDic[pos + "小指２"]);
            KoList.Add(model.FrameDic[pos + "小指１"]);

          
        }
        /// <summary>
        /// Bends every list up to π/2 at full holdWeight. openWeight is mapped from 0..1 to -1..1
        /// by openWeight*2-1 and scales a sideways spread: π/15 for HitoList and KoList, π/30 for
        /// NakaList and KusuriList. The sign is negated for HitoList and NakaList, and openWeight
        /// 0.5 gives no spread.
        /// </summary>
        public void Hold(Character model, List<MotionData>[] motiondata, float holdWeight,float openWeight)
        {
            OyaHold(model, motiondata, OyaList, holdWeight);
            Hold(model, motiondata, HitoList, Vector3.UnitZ, holdWeight, -(openWeight * 2 - 1), 1.5707963267948966, 0.20943951023931953, true);
            Hold(model, motiondata, NakaList, Vector3.UnitZ, holdWeight, -(openWeight * 2 - 1), 1.5707963267948966, 0.10471975511965977, true);
            Hold(model, motiondata, KusuriList, Vector3.UnitZ, holdWeight, (openWeight * 2 - 1), 1.5707963267948966, 0.10471975511965977, true);
            Hold(model, motiondata, KoList, Vector3.UnitZ, holdWeight, (openWeight * 2 - 1), 1.5707963267948966, 0.20943951023931953, true);
        }
        /// <summary>
        /// Same as Hold except that the bend limit grows from list to list: π/8, π/4, π/3 and π/2.
        /// </summary>
        public void HalfHold(Character model, List<MotionData>[] motiondata, float holdWeight, float openWeight)
        {
            OyaHold(model, motiondata, OyaList, holdWeight);
            Hold(model, motiondata, HitoList, Vector3.UnitZ, holdWeight, -(openWeight * 2 - 1), 0.39269908169872414, 0.20943951023931953, true);
            Hold(model, motiondata, NakaList, Vector3.UnitZ, holdWeight, -(openWeight * 2 - 1), 0.7853981633974483, 0.10471975511965977, true);
            Hold(model, motiondata, KusuriList, Vector3.UnitZ, holdWeight, (openWeight * 2 - 1), 1.0471975511965976, 0.10471975511965977, true);
            Hold(model, motiondata, KoList, Vector3.UnitZ, holdWeight, (openWeight * 2 - 1), 1.5707963267948966, 0.20943951023931953, true);
        }

        /// <summary>
        /// Only the spread is applied, through the Open helper, and only to the last frame of each
        /// three-frame list. OyaList is not touched.
        /// </summary>
        public void Open(Character model, List<MotionData>[] motiondata, float holdWeight, float openWeight)
        {
            Open(model, motiondata, HitoList, holdWeight, -(openWeight * 2 - 1), 0.20943951023931953);
            Open(model, motiondata, NakaList, holdWeight, -(openWeight * 2 - 1), 0.10471975511965977);
            Open(model, motiondata, KusuriList, holdWeight, (openWeight * 2 - 1), 0.10471975511965977);
            Open(model, motiondata, KoList, holdWeight, (openWeight * 2 - 1), 0.20943951023931953);
        }

        /// <summary>
        /// Rotates every frame in FrameList about axis by an angle derived from holdWeight and
        /// maxradian. The last frame also gets a spread of openWeight*maxopradian about a second
        /// axis. FrameList needs at least two entries.
        /// </summary>
        protected void Hold(Character model, List<MotionData>[] motiondata,List<PmxFrame> FrameList,Vector3 axis,float holdWeight,float openWeight, double maxradian, double maxopradian, bool sin)
        {
            // Negating the axis reverses the bend direction when Right is false.
            if (!Right)
                axis = -axis;
            
            for (int i = 0; i < FrameList.Count; i++)
            {
                int boneindex = FrameList[i].Bone.Index;
                int stageid;
                // A selected marker's own stage is edited. Otherwise stage 0 is used, which
                // matches the StageID the marker is given below.
                if (model.bonemarkercontrols[boneindex].Selected)
                    stageid = model.bonemarkercontrols[boneindex].StageID;
                else
                    stageid = 0;
                
                float val;
                if (sin)
                {
                    // With sin set, the frames at index 1 and 2 follow a sine curve: at holdWeight
                    // 1 and maxradian π/2 they reach sin(π/2.1)·π/2 ≈ 1.566 rad. Index 0 gets
                    // 0.98·π/2 ≈ 1.539 rad.
                    if (i == 2)
                    {
                        val = (float)(Math.Sin(holdWeight *Math.PI / 2.1) * maxradian);
                    }
                    else if (i == 1)
                    {
  
                        val = (float)(Math.Sin(holdWeight * Math.PI / 2.1) * maxradian);
                    }
                    else
                    {
                        val = (float)(holdWeight * maxradian*0.98);
                    }
                }
                else
                {
                    val =(float)(holdWeight * maxradian * 0.98);
                }
                if (i == FrameList.Count - 1)
                {
                    // The second axis is perpendicular to Z and to the segment from the previous
                    // frame to this one. It is then turned by the bend so the spread follows the
                    // bent frame, using positions read after the earlier frames' UpdateMatrix
                    // calls.
                    Vector3 axis2 = Vector3.Normalize(Vector3.Cross(FrameList[FrameList.Count - 2].Position - FrameList[FrameList.Count - 1].Position, Vector3.UnitZ));
                    axis2 = Vector3.TransformCoordinate(axis2, Matrix.RotationAxis(axis, val));
                    // The spread rotation is multiplied with the bend, and ValueA and ValueB are
                    // carried over from the entry being replaced.
                    MotionData data = new MotionData(Vector3.Zero, Quaternion.RotationAxis(axis2, (float)(openWeight*maxopradian)) * Quaternion.RotationAxis(axis, val),motiondata[boneindex][stageid].ValueA,motiondata[boneindex][stageid].ValueB);

                    motiondata[boneindex][stageid] = data;
                    // Unselected markers are switched on as indirectly selected at stage 0, which
                    // is the stage just written.
                    if (!model.bonemarkercontrols[boneindex].Selected)
                    {
                        model.bonemarkercontrols[boneindex].IndirectSelected = true;
                        model.bonemarkercontrols[boneindex].StageID = 0;
                        model.bonemarkercontrols[boneindex].Selected = true;
                    }
                    model.SetTemporaryMotion(boneindex, stageid, data);
                    FrameList[i].UserRotation = data.Quaternion;
                        // Matrices are refreshed after each frame, before the next iteration reads
                        // frame positions.
                        model.modelfile.UpdateMatrix(model.propSequence.Propdata);
                }
                else
                {
                    MotionData data = new MotionData(Vector3.Zero, Quaternion.RotationAxis(axis, val),motiondata[boneindex][stageid].ValueA,motiondata[boneindex][stageid].ValueB);

                    motiondata[boneindex][stageid] = data;
                    if (!model.bonemarkercontrols[boneindex].Selected)
                    {
                        model.bonemarkercontrols[boneindex].IndirectSelected = true;
                        model.bonemarkercontrols[boneindex].StageID = 0;
                        model.bonemarkercontrols[boneindex].Selected = true;
                    }
                    model.SetTemporaryMotion(boneindex,stageid, data);
                    FrameList[i].UserRotation = data.Quaternion;
                    model.modelfile.UpdateMatrix(model.propSequence.Propdata);
                }
            }
        }
        /// <summary>
        /// Turns both frames by holdWeight·π/6 (30° at holdWeight 1) about a single axis. The axis
        /// is perpendicular to Z and to the segment between the two frames' bone positions. Unlike
        /// in Hold, the axis is not flipped by Right.
        /// </summary>
        protected void OyaHold(Character model, List<MotionData>[] motiondata, List<PmxFrame> FrameList, float holdWeight)
        {
            for (int i = 0; i < FrameList.Count; i++)
            {
                int boneindex = FrameList[i].Bone.Index;
                Vector3 axis = Vector3.Normalize(Vector3.Cross(FrameList[0].Bone.Position - FrameList[1].Bone.Position, Vector3.UnitZ));

                int stageid;
                if (model.bonemarkercontrols[boneindex].Selected)
                    stageid = model.bonemarkercontrols[boneindex].StageID;
                else
                    stageid = 0;
                float val = (float)(holdWeight * Math.PI / 6d);
                MotionData data = new MotionData(Vector3.Zero, Quaternion.RotationAxis(axis, val), motiondata[boneindex][stageid].ValueA, motiondata[boneindex][stageid].ValueB);

                motiondata[boneindex][stageid] = data;
                if (!model.bonemarkercontrols[boneindex].Selected)
                {
                    model.bonemarkercontrols[boneindex].IndirectSelected = true;
                    model.bonemarkercontrols[boneindex].StageID = 0;
                    model.bonemarkercontrols[boneindex].Selected = true;
                }
                model.SetTemporaryMotion(boneindex, stageid, data);
                FrameList[i].UserRotation = data.Quaternion;
                model.modelfile.UpdateMatrix(model.propSequence.Propdata);
            }
        }
        /// <summary>
        /// Changes only the last frame. It keeps the Z angle that MatrixMath.GetTheta reports for
        /// the frame's current rotation, then follows it with a spread of openWeight·maxradian
        /// about an axis perpendicular to the last segment and Z. Other parts of the old rotation
        /// are not carried over.
        /// </summary>
        protected void Open(Character model, List<MotionData>[] motiondata, List<PmxFrame> FrameList, float holdWeight,float openWeight, double maxradian)
        {
            int i = FrameList.Count - 1;
            int boneindex = FrameList[i].Bone.Index;
            Vector3 axis = Vector3.Normalize(Vector3.Cross(FrameList[FrameList.Count - 2].Position - FrameList[FrameList.Count - 1].Position, Vector3.UnitZ));

            int stageid;
            if (model.bonemarkercontrols[boneindex].Selected)
                stageid = model.bonemarkercontrols[boneindex].StageID;
            else
                stageid = 0;
            float val = (float)(openWeight * maxradian);
            Vector3 theta;
            MatrixMath.GetTheta(Matrix.RotationQuaternion(motiondata[boneindex][stageid].Quaternion), out theta);
            MotionData data = new MotionData(Vector3.Zero, Quaternion.RotationAxis(Vector3.UnitZ, theta.Z) * Quaternion.RotationAxis(axis, val), motiondata[boneindex][stageid].ValueA, motiondata[boneindex][stageid].ValueB);

            motiondata[boneindex][stageid] = data;
            if (!model.bonemarkercontrols[boneindex].Selected)
            {
                model.bonemarkercontrols[boneindex].IndirectSelected = true;
                model.bonemarkercontrols[boneindex].StageID = 0;
                model.bonemarkercontrols[boneindex].Selected = true;
            }
            model.SetTemporaryMotion(boneindex, stageid, data);
            FrameList[i].UserRotation = data.Quaternion;
            model.modelfile.UpdateMatrix(model.propSequence.Propdata);
        }
    }
}
