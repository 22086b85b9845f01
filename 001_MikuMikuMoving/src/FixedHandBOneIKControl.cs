/*
 * Extends the marker IK so that dragging moves one bone directly while a second, fixed bone holds
 * its place. On mouse down the fixed bone's position is stored. Each CalculateIK call then offsets
 * the dragged bone by the target and runs the base chain solve toward that stored position.
 * Finally it gives the fixed bone a rotation built from the chain's rotations before and after the
 * solve. WellKnownBoneData holds one chain entry: its frame, optional angle limits converted to
 * radians, and the basis that the base control fills in for angle limiting.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing.Drawing2D;
using Matrix = SlimDX.Matrix;

namespace MikuMikuMoving
{
    /// <summary>
    /// よく使用する腕、指、足など対象となるボーンの位置をマーカー表示し、ドラッグで動かなせる機能を提供します。
    /// また、移動によるIK演算を行います。すでにIKで定義されているボーンは含みません。
    /// 移動に必要な逆運動学の演算は、シンプルなCCD法を採用しています。
    /// </summary>
    class FixedHandBOneIKControl : WellKnownBoneIKControl
    {
        /// <summary>
        /// The bone whose place is kept while the other bone is dragged.
        /// </summary>
        public PmxFrame FixedFrame { get; protected set; } // 固定ボーンの基本形態を保持しておくためのフレーム
        /// <summary>
        /// Set in OnMouseDown; CalculateIK solves the chain toward it, so it must be set before the
        /// first drag step.
        /// </summary>
        public Vector3 FixedPosition { get; protected set; } // 逆演算させる前の固定ボーンの位置を保持

        public FixedHandBOneIKControl(Device _device, Character _model, List<WellKnownBoneData> framelist, PmxFrame fixedframe,
            PmxFrame moveframe, string _name, string _engname,
            Vector3 _offset)
            : base(_device, _model, framelist, moveframe, _name, _engname, _offset)
        {
            FixedFrame = fixedframe;
        }

        /// <summary>
        /// 指定した移動先に対してボーンが向くように行列演算を行います。
        /// </summary>
        /// <param name="target">移動先の位置です。</param>
        public override List<MotionData>[] CalculateIK(Vector3 target, List<MotionData>[] motiondata)
        {
            // 求める移動に対して単純に加算するだけ
            int nindex = Frame.Bone.Index;
            // The stage is the marker's StageID when it is selected and 0 otherwise; the same rule
            // repeats for each bone below.
            int nstage;
            if (model.bonemarkercontrols[nindex].Selected)
                nstage = model.bonemarkercontrols[nindex].StageID;
            else
                nstage = 0;

            MotionData motion = model.CurrentSequence.GetCurrentMotion(nindex, nstage);
            // Move is the target's offset from the bone's rest position, so the dragged bone is
            // translated rather than rotated.
            motion.Move = target - Frame.Bone.Position;
            model.SetTemporaryMotion(nindex, nstage, motion);
            // Applies the translation before the chain rotations are read and solved.
            model.UpdateBeforePhysics(null, false);

            // A bone edited with stage 0 has its marker selected with StageID 0 and flagged as
            // indirect.
            if (!model.bonemarkercontrols[nindex].Selected)
            {
                model.bonemarkercontrols[nindex].IndirectSelected = true;
                model.bonemarkercontrols[nindex].StageID = 0;
                model.bonemarkercontrols[nindex].Selected = true;
            }

            // この段階でのすべての影響を計算
            Quaternion q1 = Quaternion.Identity;
            // q1 multiplies the current rotations of every chain entry, index 0 included, before
            // the base solver changes any of them.
            for (int i = 0; i < FrameList.Count; i++)
            {
                nindex = FrameList[i].Frame.Bone.Index;
                if (model.bonemarkercontrols[nindex].Selected)
                    nstage = model.bonemarkercontrols[nindex].StageID;
                else
                    nstage = 0;
                q1 = q1 * motiondata[nindex][nstage].Quaternion;
            }

            // 移動前のサブ要素のボーンのクォータニオンに、演算した関節が移動していることを打ち消すためのクォータニオンを掛ける
            List<MotionData>[] newmotiondata = base.CalculateIK(FixedPosition, motiondata);
            Quaternion q2 = Quaternion.Identity;
            // q2 starts at index 1, the joints the base solver rotates, and uses the solved
            // values.
            for (int i = 1; i < FrameList.Count; i++)
            {
                nindex = FrameList[i].Frame.Bone.Index;
                if (model.bonemarkercontrols[nindex].Selected)
                    nstage = model.bonemarkercontrols[nindex].StageID;
                else
                    nstage = 0;
                q2 = q2 * newmotiondata[nindex][nstage].Quaternion;
            }

            // Stage for the fixed bone is chosen before it might be selected below, so an
            // unselected bone uses stage 0, matching the StageID it is given.
            nindex = FixedFrame.Bone.Index;
            if (model.bonemarkercontrols[nindex].Selected)
                nstage = model.bonemarkercontrols[nindex].StageID;
            else
                nstage = 0;
            motion = newmotiondata[nindex][nstage];
            // If the solve leaves every joint from index 1 at identity, q2 is identity and the
            // fixed bone simply takes q1.
            motion.Quaternion = q1 * Quaternion.Invert(q2);
            newmotiondata[nindex][nstage] = motion;

            // コントロール選択状態である場合には選択状態を一時的に更新する
            if (!model.bonemarkercontrols[nindex].Selected)
            {
                model.bonemarkercontrols[nindex].IndirectSelected = true;
                model.bonemarkercontrols[nindex].StageID = 0;
                model.bonemarkercontrols[nindex].Selected = true;
            }

            model.SetTemporaryMotion(nindex, nstage, motion);
            FixedFrame.UserRotation = motion.Quaternion;
            // Rebuilds the matrices so that the fixed bone's new rotation is in place before the
            // next drag step.
            model.modelfile.UpdateMatrix(model.propSequence.Propdata);

            // Reports where the dragged bone actually ended up, replacing the position the base
            // solve stored.
            TargetPosition = Frame.Position;

            return newmotiondata;
        }

        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Captured after the base handler, so every step of this drag solves toward the pose
            // the fixed bone had when the drag began.
            FixedPosition = FixedFrame.Position;
        }
    }

    /// <summary>
    /// 腕、足の識別に必要なボーンのフレーム情報とその角度制限情報のラッパクラスです。
    /// </summary>
    class WellKnownBoneData
    {
        public PmxFrame Frame;
        /// <summary>
        /// When true, the base solver clamps this joint's rotation to Lower and Upper.
        /// </summary>
        public bool RestrictAngle;
        public Vector3 Lower;
        public Vector3 Upper;
        
        // 正距円筒図法で座標を変換する際に使用するローカル座標
        public Matrix BaseAxis;
        /// <summary>
        /// Inverse of BaseAxis, kept so that a rotation can be mapped into that basis and back out
        /// again.
        /// </summary>
        public Matrix BaseAxisInv;

        public WellKnownBoneData(PmxFrame _frame, bool _restrictangle, Vector3 _lower, Vector3 _upper)
        {
            Frame = _frame;
            // Identity until WellKnownBoneIKControl's constructor sets a basis for every entry
            // after the first.
            BaseAxis = Matrix.Identity;
            BaseAxisInv = Matrix.Identity;
            RestrictAngle = _restrictangle;
            // Limits arrive in degrees and are stored in radians: 90 becomes about 1.5708.
            Lower = _lower * (float)Math.PI / 180;
            Upper = _upper * (float)Math.PI / 180;
        }
    }
}
