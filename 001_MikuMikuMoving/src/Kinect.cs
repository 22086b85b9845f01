/*
 * Drives a depth-camera skeleton tracker through a native wrapper library loaded at runtime, and
 * turns the tracked joint positions into bone rotations and foot-IK positions on a character
 * model. The constructor probes for two driver DLLs and loads the matching wrapper. Every native
 * call resolves its export from that one handle by name and invokes it through a delegate. Update
 * fills BP with joint positions; KinectPose runs CalcKinectQuat to turn BP into the BQ rotations,
 * calibrates a scale on first use, then writes into the model frames whose indices SetMode looked
 * up. A joint whose Y is -999 counts as lost, and the expected order is construct, Initialize,
 * SetMode, then Update followed by KinectPose each frame, and Dispose at the end.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Owns the wrapper module handle, the raw joint array BP and the derived rotation array BQ,
    /// plus the cached frame indices of the current model; all state is per instance except the
    /// static constants.
    /// </summary>
    class Kinect
    {
        #region [定数]

        public static int KNSMOOTH = 30;
        public static int KNCAPMIN = 7;
        /// <summary>
        /// Length of BP; it must cover every joint constant below, whose highest value is FACE =
        /// 22.
        /// </summary>
        public static int KNNUMBONE = 23;
        /// <summary>
        /// Length of BQ; it must cover every Q_ constant below, whose highest value is Q_SHOULDER_R
        /// = 16.
        /// </summary>
        public static int MODEL_NUMBONE = 17;
        /// <summary>
        /// Joint indices into BP, also passed unchanged as the id argument of the native
        /// joint-position call, so their values must match the wrapper's numbering.
        /// </summary>
        public const int CENTER = 0; // เซ็นเตอร์
        public const int NECK = 1; // 首
        public const int HEAD = 2; // 頭
        public const int SHOULDER_L = 3; // 左肩
        public const int ELBOW_L = 4; // 左ひじ
        public const int WRIST_L = 5; // 左手首
        public const int SHOULDER_R = 6; // 右肩
        public const int ELBOW_R = 7; // 右ひじ
        public const int WRIST_R = 8; // 右手首
        public const int LEG_L = 9; // 左足
        public const int KNEE_L = 10; // 左ひざ
        public const int ANCLE_L = 11; // 左足首
        public const int LEG_R = 12; // 右足
        public const int KNEE_R = 13; // 右ひざ
        public const int ANCLE_R = 14; // 右足首
        public const int TORSO = 15; // 上半身
        public const int HAND_L = 16; // 左手先
        public const int HAND_R = 17; // 右手先
        public const int FOOT_L = 18; // 左足先
        public const int FOOT_R = 19; // 右足先
        public const int NSLDER_L = 20; // 左鎖骨
        public const int NSLDER_R = 21; // 右鎖骨
        public const int FACE = 22;
        /// <summary>
        /// Rotation slot indices into BQ. CalcKinectQuat fills them and KinectPose reads them;
        /// several side-specific slots are filled from the opposite side's sensor joints.
        /// </summary>
        public const int Q_UBODY = 0;
        public const int Q_NECK = 1;
        public const int Q_ARM_L = 2;
        public const int Q_HAND_L = 3;
        public const int Q_ELBOW_L = 4;
        public const int Q_ARM_R = 5;
        public const int Q_HAND_R = 6;
        public const int Q_ELBOW_R = 7;
        public const int Q_DBODY = 8;
        public const int Q_LEG_L = 9;
        public const int Q_KNEE_L = 10;
        public const int Q_FOOT_L = 11;
        public const int Q_LEG_R = 12;
        public const int Q_KNEE_R = 13;
        public const int Q_FOOT_R = 14;
        public const int Q_SHOULDER_L = 15;
        public const int Q_SHOULDER_R = 16;
        /// <summary>
        /// Sentinel Y for a lost joint; checks compare BP[..].Y to this and, in several places, to
        /// the literal -999, so the two must stay equal.
        /// </summary>
        public static float LOSTBONE_Y = -999;
        /// <summary>
        /// The same lost marker as a whole vector, with X and Z set to zero.
        /// </summary>
        public static Vector3 LOSTBONE_VECTOR = new Vector3(0, -999, 0);

        #endregion


        #region [パブリック変数]
        /// <summary>
        /// Raw joint positions in sensor units, indexed by the joint constants and overwritten
        /// wholesale by each Update.
        /// </summary>
        public Vector3[] BP;
        /// <summary>
        /// Bone rotations derived from BP by CalcKinectQuat and copied into model frames by
        /// KinectPose; a slot keeps its last value when its joints are lost and InitLostBone is
        /// false.
        /// </summary>
        public Quaternion[] BQ;
        /// <summary>
        /// Divisor from sensor units to model units. The starting value 90 also acts as the "not
        /// yet calibrated" marker tested in KinectPose.
        /// </summary>
        public float Kinectdst;
        /// <summary>
        /// Tracked person's leg length (hip to knee plus knee to ankle) in sensor units; -1 means
        /// it is not measured yet, and Initialize resets it to that.
        /// </summary>
        public float KinectManLeg = -1;
        /// <summary>
        /// Vertical offset in model units added to both foot-IK positions; calibration derives it
        /// from the ankle height.
        /// </summary>
        public float KinectUpAncle;
        /// <summary>
        /// Sideways offset in model units that pushes the two foot-IK targets apart in X.
        /// </summary>
        public float KinectSftAncle;
        /// <summary>
        /// Read once from the wrapper in the constructor. Update asks for the three extra joints
        /// only when it is above 1.4.
        /// </summary>
        public float Version { get; protected set; }
        /// <summary>
        /// True only when the constructor loaded a wrapper library and read its version.
        /// </summary>
        public bool Enable { get; protected set; }
        public bool Started { get; set; }
        /// <summary>
        /// Size of the depth texture, read once after a successful Initialize.
        /// </summary>
        public Size TextureSize { get; protected set; }
        public Character Model { get; protected set; }
        /// <summary>
        /// Frame indices into the model's FrameList, filled by SetMode; -1 means the model has no
        /// such bone, and KinectPose then skips it.
        /// </summary>
        public int I_Center { get; protected set; }
        public int I_UBody { get; protected set; }
        public int I_LBody { get; protected set; }
        public int I_Neck { get; protected set; }
        public int I_Shoulder_L { get; protected set; }
        public int I_Shoulder_R { get; protected set; }
        public int I_Arm_L { get; protected set; }
        public int I_Arm_R { get; protected set; }
        public int I_Elbow_L { get; protected set; }
        public int I_Elbow_R { get; protected set; }
        public int I_Wrist_L { get; protected set; }
        public int I_Wrist_R { get; protected set; }
        public int I_LegIK_L { get; protected set; }
        public int I_LegIK_R { get; protected set; }
        public int I_Leg_L { get; protected set; }
        public int I_Leg_R { get; protected set; }
        public int I_Knee_R { get; protected set; }
        public int I_Knee_L { get; protected set; }
        public bool KinectCapturef { get; set; }
        public int KinectCapNum;
        /// <summary>
        /// True maps sensor data directly; false mirrors the pose by swapping left and right slots
        /// and negating the Y and Z components of each rotation.
        /// </summary>
        public bool LR { get; set; }
        /// <summary>
        /// When true, bones whose joints are lost are reset to a default (identity or a fixed arm
        /// angle, IK at the center); when false they keep their previous values.
        /// </summary>
        public bool InitLostBone { get; set; }
        public long StartFrame { get; set; }
        public KinectDriverType KinectDriverType { get; protected set; }
        public bool ExistsMsKinect { get; protected set; }
        public bool ExistsOpenNI { get; protected set; }
        #endregion


        #region [プライベート変数]
        /// <summary>
        /// Module handle of the loaded wrapper. IntPtr.Zero means no driver, and every native call
        /// method then returns a fallback value instead of calling out.
        /// </summary>
        protected IntPtr KinectLibrary;
        #endregion


        #region [外部メソッド]
        /// <summary>
        /// Signatures of the wrapper's exports. They must match the native side exactly, because
        /// each is bound through Marshal.GetDelegateForFunctionPointer.
        /// </summary>
        private delegate bool OpenNIInit(IntPtr hWnd, bool EngFlag, IntPtr D3D_ComPointer, StringBuilder f_path, StringBuilder onifilename);
        private delegate void OpenNIClean();
        private delegate void OpenNIDrawDepthMap(bool waitflag);
        private delegate void OpenNIDepthTexture(out IntPtr D3D_Texture);
        private delegate void OpenNIGetSkeltonJointPosition(int num, out Vector3 vec);
        private delegate void OpenNIIsTracking(out bool lpb);
        private delegate void OpenNIGetVersion(out float ver);

        /// <summary>
        /// Win32 loader functions used to probe for driver DLLs and to load and resolve the wrapper
        /// at runtime.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string lpFileName);
        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool FreeLibrary(IntPtr hModule);
        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        #endregion


        #region [コンストラクタ]
        /// <summary>
        /// Sets the calibration defaults, then detects which driver is installed and loads the
        /// wrapper for it; the Microsoft driver wins when both are present.
        /// </summary>
        public Kinect()
        {
            Enable = false;
            Started = false;
            KinectManLeg = -1;
            Kinectdst = 90;
            KinectUpAncle = 10;
            KinectSftAncle = 1;
            LR = true;
            Model = null;
            // Arrays are sized once here; Update and CalcKinectQuat write into them by index and
            // never reallocate.
            BP = new Vector3[KNNUMBONE];
            BQ = new Quaternion[MODEL_NUMBONE];
            KinectDriverType = KinectDriverType.None;
            KinectLibrary = IntPtr.Zero;

            // Each probe only loads a driver DLL to see whether it exists; the result is kept as a
            // flag before the next probe.
            try
            {
                //マイクロソフト
                IntPtr Lib = LoadLibrary("Kinect10.dll");
                ExistsMsKinect = Lib != IntPtr.Zero;
                FreeLibrary(Lib);

                //オープンNI
                Lib = LoadLibrary("OpenNI.dll");
                ExistsOpenNI = Lib != IntPtr.Zero;
                FreeLibrary(Lib);

                // Microsoft driver present → MsKinect wrapper; otherwise OpenNI present → DxOpenNI
                // wrapper; neither → disabled with no handle.
                if (!ExistsMsKinect)
                {
                    if (!ExistsOpenNI)
                    {
                        Enable = false;
                        return;
                    }
                    else
                    {
                        FreeLibrary(Lib);
                        // Relative path, so LoadLibrary resolves the System subfolder against the
                        // DLL search path; failure leaves the handle zero.
                        KinectLibrary = LoadLibrary(@"System\DxOpenNI.dll");
                        KinectDriverType = KinectDriverType.OpenNI;
                    }
                }
                else
                {
                    FreeLibrary(Lib);
                    KinectLibrary = LoadLibrary(@"System\MsKinect.dll");
                    KinectDriverType = KinectDriverType.Microsoft;
                }
            }
            catch (Exception)
            {
                // Any exception while probing leaves the object disabled with no wrapper handle.
                Enable = false;
                KinectLibrary = IntPtr.Zero;
                return;
            }

            // GetVersion needs a live handle, so the version is read only when a wrapper loaded.
            if (KinectLibrary != IntPtr.Zero)
            {
                Version = GetVersion();
                Enable = true;
            }
            else
            {
                Enable = false;
            }
        }
        #endregion


        /// <summary>
        /// Swaps wrapper libraries when the requested driver was detected at construction and
        /// differs from the current one. The old handle is freed before the new one loads, and
        /// Enable and Version keep their constructor values.
        /// </summary>
        public void ChangeDriver(KinectDriverType drivertype)
        {
            switch (drivertype)
            {
                case KinectDriverType.Microsoft:
                    if (!ExistsMsKinect || KinectDriverType == KinectDriverType.Microsoft)
                    {
                        break;
                    }

                    FreeLibrary(KinectLibrary);
                    KinectLibrary = LoadLibrary(@"System\MsKinect.dll");
                    KinectDriverType = KinectDriverType.Microsoft;

                    break;

                case KinectDriverType.OpenNI:
                    // A failed load here leaves KinectLibrary zero, and the native call methods
                    // then return their fallbacks.
                    if (ExistsOpenNI && KinectDriverType != KinectDriverType.OpenNI)
                    {
                        FreeLibrary(KinectLibrary);
                        KinectLibrary = LoadLibrary(@"System\DxOpenNI.dll");
                        KinectDriverType = KinectDriverType.OpenNI;
                    }

                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Binds to a model and resolves every bone this class drives by its exact name string in
        /// FrameIndexDic. A missing name stores -1, so KinectPose skips that bone. All indices are
        /// reassigned on each call, so switching models leaves none from the previous one.
        /// </summary>
        public void SetMode(Character model)
        {
            Model = model;
            int slot;

            // The names must match the model's bone names exactly, including full-width characters
            // such as those in the two IK names.
            if (Model.modelfile.FrameIndexDic.TryGetValue("センター", out slot))
            {
                I_Center = slot;
            }
            else
            {
                I_Center = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("上半身", out slot))
            {
                I_UBody = slot;
            }
            else
            {
                I_UBody = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("下半身", out slot))
            {
                I_LBody = slot;
            }
            else
            {
                I_LBody = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("首", out slot))
            {
                I_Neck = slot;
            }
            else
            {
                I_Neck = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("左肩", out slot))
            {
                I_Shoulder_L = slot;
            }
            else
            {
                I_Shoulder_L = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("右肩", out slot))
            {
                I_Shoulder_R = slot;
            }
            else
            {
                I_Shoulder_R = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("左腕", out slot))
            {
                I_Arm_L = slot;
            }
            else
            {
                I_Arm_L = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("右腕", out slot))
            {
                I_Arm_R = slot;
            }
            else
            {
                I_Arm_R = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("左ひじ", out slot))
            {
                I_Elbow_L = slot;
            }
            else
            {
                I_Elbow_L = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("右ひじ", out slot))
            {
                I_Elbow_R = slot;
            }
            else
            {
                I_Elbow_R = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("左手首", out slot))
            {
                I_Wrist_L = slot;
            }
            else
            {
                I_Wrist_L = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("右手首", out slot))
            {
                I_Wrist_R = slot;
            }
            else
            {
                I_Wrist_R = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("左足ＩＫ", out slot))
            {
                I_LegIK_L = slot;
            }
            else
            {
                I_LegIK_L = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("右足ＩＫ", out slot))
            {
                I_LegIK_R = slot;
            }
            else
            {
                I_LegIK_R = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("左足", out slot))
            {
                I_Leg_L = slot;
            }
            else
            {
                I_Leg_L = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("右足", out slot))
            {
                I_Leg_R = slot;
            }
            else
            {
                I_Leg_R = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("右ひざ", out slot))
            {
                I_Knee_R = slot;
            }
            else
            {
                I_Knee_R = -1;
            }

            if (Model.modelfile.FrameIndexDic.TryGetValue("左ひざ", out slot))
            {
                I_Knee_L = slot;
            }
            else
            {
                I_Knee_L = -1;
            }
        }


        /// <summary>
        /// Copies the current BQ rotations and the ankle positions onto the model's frames as user
        /// rotation and offset. rotateoffset turns the foot-IK targets about the center bone. It
        /// does nothing until SetMode has set a model.
        /// </summary>
        public void KinectPose(Matrix rotateoffset)
        {
            if (Model == null)
            {
                return;
            }

            bool flagIK_L = false;
            bool flagIK_R = false;

            // Finds whether each leg's IK chain is enabled; ikEnableList is indexed in step with
            // IKList, and a missing IK entry leaves the flag false.
            for (int i = 0; i < Model.modelfile.IKList.Count; i++)
            {
                if (Model.modelfile.IKList[i].Frame.Bone.Name == "左足ＩＫ")
                {
                    flagIK_L = Model.propSequence.Propdata.ikEnableList[i];
                }
                else if (Model.modelfile.IKList[i].Frame.Bone.Name == "右足ＩＫ")
                {
                    flagIK_R = Model.propSequence.Propdata.ikEnableList[i];
                }
            }

            // BQ must be recomputed from the current BP before any frame is written. This call
            // also measures KinectManLeg on first success.
            CalcKinectQuat();

            // Calibrates once the leg is measured. Example: KinectManLeg 800 and model leg Y 10
            // give Kinectdst 80; ankle Y -640 gives KinectUpAncle 8, plus ankle-bone Y / 80;
            // KinectSftAncle = 80 / 80 = 1. If the ratio came out exactly 90, this would run again
            // on the next call.
            if (Kinectdst == 90 && KinectManLeg != -1)//初回
            {
                float fullleg = -1;
                if (I_Leg_L >= 0)
                {
                    // Only the left leg bone's rest height is used as the model's leg length.
                    fullleg = Model.modelfile.FrameList[I_Leg_L].Bone.Position.Y;
                }

                if (fullleg != -1)
                {
                    Kinectdst = KinectManLeg / fullleg;
                    KinectUpAncle = -BP[ANCLE_L].Y / Kinectdst;
                    PmxFrame soleChild;

                    float soleposy = -1;
                    // Looks up the ankle bone by name in FrameDic, which returns the frame itself
                    // rather than its index.
                    if (Model.modelfile.FrameDic.TryGetValue("左足首", out soleChild))
                    {
                        soleposy = soleChild.Bone.Position.Y;
                    }

                    if (soleposy != -1)
                    {
                        KinectUpAncle += soleposy / Kinectdst;
                    }
                    KinectSftAncle = 80 / Kinectdst;
                }
            }


            PmxFrame frame;
            //センター依存実行
            Vector3 vOldCenter = Vector3.Zero;
            Vector3 vNewCenter = Vector3.Zero;

            // The center offset follows the scaled sensor center; a lost center keeps the previous
            // offset.
            if (I_Center >= 0)
            {
                frame = Model.modelfile.FrameList[I_Center];
                if (BP[0].Y != LOSTBONE_Y)
                {
                    frame.UserXYZ = BP[0] / Kinectdst;
                }

                // vNewCenter is the fallback IK position for lost ankles. vOldCenter (rest
                // position plus offset) is the pivot that rotateoffset turns the IK targets
                // around.
                vNewCenter = frame.UserXYZ;
                vOldCenter = frame.Bone.Position + frame.UserXYZ;
            }

            #region [ボーン回転]

            //上半身
            if (I_UBody >= 0)
            {
                // Each body bone below copies one BQ slot into UserRotation; with LR false, Y and
                // Z are negated, which mirrors the rotation across the left-right plane.
                frame = Model.modelfile.FrameList[I_UBody];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_UBODY].X, BQ[Q_UBODY].Y,
                                                    BQ[Q_UBODY].Z, BQ[Q_UBODY].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_UBODY].X, -BQ[Q_UBODY].Y,
                                                    -BQ[Q_UBODY].Z, BQ[Q_UBODY].W);
                }
            }

            //頭1
            if (I_Neck >= 0)
            {
                frame = Model.modelfile.FrameList[I_Neck];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_NECK].X, BQ[Q_NECK].Y,
                                                    BQ[Q_NECK].Z, BQ[Q_NECK].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_NECK].X, -BQ[Q_NECK].Y,
                                                    -BQ[Q_NECK].Z, BQ[Q_NECK].W);
                }
            }

            //左腕1
            if (I_Arm_L >= 0)
            {
                // Side-specific limbs also swap slots when mirrored. With LR true the model's left
                // arm takes Q_ARM_L, which CalcKinectQuat fills from the sensor's right-side
                // joints.
                frame = Model.modelfile.FrameList[I_Arm_L];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ARM_L].X, BQ[Q_ARM_L].Y,
                                                    BQ[Q_ARM_L].Z, BQ[Q_ARM_L].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ARM_R].X, -BQ[Q_ARM_R].Y,
                                                    -BQ[Q_ARM_R].Z, BQ[Q_ARM_R].W);

                }
            }

            //左ひじ1
            if (I_Elbow_L >= 0)
            {
                frame = Model.modelfile.FrameList[I_Elbow_L];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ELBOW_L].X, BQ[Q_ELBOW_L].Y,
                        BQ[Q_ELBOW_L].Z, BQ[Q_ELBOW_L].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ELBOW_R].X, -BQ[Q_ELBOW_R].Y,
                                                    -BQ[Q_ELBOW_R].Z, BQ[Q_ELBOW_R].W);
                }
            }

            //右腕1
            if (I_Arm_R >= 0)
            {
                frame = Model.modelfile.FrameList[I_Arm_R];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ARM_R].X, BQ[Q_ARM_R].Y,
                                                    BQ[Q_ARM_R].Z, BQ[Q_ARM_R].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ARM_L].X, -BQ[Q_ARM_L].Y,
                                                    -BQ[Q_ARM_L].Z, BQ[Q_ARM_L].W);
                }
            }

            //右ひじ1
            if (I_Elbow_R >= 0)
            {
                frame = Model.modelfile.FrameList[I_Elbow_R];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ELBOW_R].X, BQ[Q_ELBOW_R].Y,
                                                    BQ[Q_ELBOW_R].Z, BQ[Q_ELBOW_R].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_ELBOW_L].X, -BQ[Q_ELBOW_L].Y,
                                                    -BQ[Q_ELBOW_L].Z, BQ[Q_ELBOW_L].W);
                }
            }


            //下半身1
            if (I_LBody >= 0)
            {
                frame = Model.modelfile.FrameList[I_LBody];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_DBODY].X, BQ[Q_DBODY].Y,
                                                    BQ[Q_DBODY].Z, BQ[Q_DBODY].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_DBODY].X, -BQ[Q_DBODY].Y,
                                                    -BQ[Q_DBODY].Z, BQ[Q_DBODY].W);
                }
            }

            //左足２
            if (I_Leg_L >= 0)
            {
                // Leg rotations are written whether or not that leg's IK is enabled; only the
                // knees test the IK flag.
                frame = Model.modelfile.FrameList[I_Leg_L];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_LEG_L].X, BQ[Q_LEG_L].Y,
                                                    BQ[Q_LEG_L].Z, BQ[Q_LEG_L].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_LEG_R].X, -BQ[Q_LEG_R].Y,
                                                    -BQ[Q_LEG_R].Z, BQ[Q_LEG_R].W);
                }
            }

            //右足２
            if (I_Leg_R >= 0)
            {
                frame = Model.modelfile.FrameList[I_Leg_R];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_LEG_R].X, BQ[Q_LEG_R].Y,
                                                    BQ[Q_LEG_R].Z, BQ[Q_LEG_R].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_LEG_L].X, -BQ[Q_LEG_L].Y,
                                                    -BQ[Q_LEG_L].Z, BQ[Q_LEG_L].W);
                }
            }

            //左ひざ
            if (I_Knee_L >= 0)
            {
                frame = Model.modelfile.FrameList[I_Knee_L];

                // With the leg's IK enabled, the knee rotation is cleared to identity instead of
                // taking the sensor rotation.
                if (flagIK_L)
                {
                    frame.UserRotation = Quaternion.Identity;
                }
                else
                {
                    if (LR)
                    {
                        frame.UserRotation = new Quaternion(BQ[Q_KNEE_L].X, BQ[Q_KNEE_L].Y,
                                                        BQ[Q_KNEE_L].Z, BQ[Q_KNEE_L].W);
                    }
                    else
                    {
                        frame.UserRotation = new Quaternion(BQ[Q_KNEE_R].X, -BQ[Q_KNEE_R].Y,
                                                        -BQ[Q_KNEE_R].Z, BQ[Q_KNEE_R].W);
                    }
                }
            }

            //右ひざ
            if (I_Knee_R >= 0)
            {
                frame = Model.modelfile.FrameList[I_Knee_R];

                if (flagIK_R)
                {
                    frame.UserRotation = Quaternion.Identity;
                }
                else
                {
                    if (LR)
                    {
                        frame.UserRotation = new Quaternion(BQ[Q_KNEE_R].X, BQ[Q_KNEE_R].Y,
                                                        BQ[Q_KNEE_R].Z, BQ[Q_KNEE_R].W);
                    }
                    else
                    {
                        frame.UserRotation = new Quaternion(BQ[Q_KNEE_L].X, -BQ[Q_KNEE_L].Y,
                                                        -BQ[Q_KNEE_L].Z, BQ[Q_KNEE_L].W);
                    }
                }
            }


            //左足ＩＫ
            if (I_LegIK_L >= 0)
            {
                // The model's left foot IK follows an ankle position. Only the ankle Y decides
                // whether it is used, and a lost ankle leaves the frame untouched unless
                // InitLostBone is set.
                frame = Model.modelfile.FrameList[I_LegIK_L];
                Vector3 pos;

                if (LR)
                {
                    if (BP[ANCLE_R].Y != LOSTBONE_Y)
                    {
                        //位置設定
                        pos = BP[ANCLE_R] / Kinectdst;
                        // Example: ankle (160, -640, 2000) / 80 = (2, -8, 25); subtracting
                        // KinectSftAncle 1 from X and adding KinectUpAncle 8 to Y gives (1, 0,
                        // 25).
                        pos = new Vector3(pos.X - KinectSftAncle, pos.Y + KinectUpAncle, pos.Z);
                        // With SlimDX row vectors, translating by -center, applying rotateoffset
                        // and translating back turns the point about vOldCenter rather than about
                        // the origin.
                        pos = Vector3.TransformCoordinate(pos, Matrix.Translation(-vOldCenter) * rotateoffset * Matrix.Translation(vOldCenter));
                        frame.UserXYZ = pos;
                        //回転
                        frame.UserRotation = new Quaternion(BQ[Q_FOOT_L].X, BQ[Q_FOOT_L].Y,
                                                        BQ[Q_FOOT_L].Z, BQ[Q_FOOT_L].W);
                    }
                    else if (InitLostBone)
                    {
                        // With the ankle lost and InitLostBone set, the IK target falls back to
                        // the center offset; the rotation keeps its last value.
                        frame.UserXYZ = vNewCenter;
                    }
                }
                else
                {
                    if (BP[ANCLE_L].Y != LOSTBONE_Y)
                    {
                        //位置設定
                        pos = BP[ANCLE_L] / Kinectdst;
                        // Mirrored mode negates the sensor X before the side shift, so the
                        // opposite ankle lands on this side.
                        pos = new Vector3(-pos.X - KinectSftAncle, pos.Y + KinectUpAncle, pos.Z);
                        pos = Vector3.TransformCoordinate(pos, Matrix.Translation(-vOldCenter) * rotateoffset * Matrix.Translation(vOldCenter));
                        frame.UserXYZ = pos;
                        //回転
                        frame.UserRotation = new Quaternion(BQ[Q_FOOT_R].X, -BQ[Q_FOOT_R].Y,
                                                        -BQ[Q_FOOT_R].Z, BQ[Q_FOOT_R].W);
                    }
                    else if (InitLostBone)
                    {
                        frame.UserXYZ = vNewCenter;
                    }
                }

            }
            //右足ＩＫ
            if (I_LegIK_R >= 0)
            {
                frame = Model.modelfile.FrameList[I_LegIK_R];
                Vector3 pos;
                if (LR)
                {
                    if (BP[ANCLE_L].Y != LOSTBONE_Y)
                    {
                        //位置設定
                        pos = BP[ANCLE_L] / Kinectdst;
                        // The right foot IK adds KinectSftAncle where the left one subtracts it,
                        // keeping the two targets that far apart in X.
                        pos = new Vector3(pos.X + KinectSftAncle, pos.Y + KinectUpAncle, pos.Z);
                        pos = Vector3.TransformCoordinate(pos, Matrix.Translation(-vOldCenter) * rotateoffset * Matrix.Translation(vOldCenter));
                        frame.UserXYZ = pos;
                        //回転
                        frame.UserRotation = new Quaternion(BQ[Q_FOOT_R].X, BQ[Q_FOOT_R].Y,
                                                        BQ[Q_FOOT_R].Z, BQ[Q_FOOT_R].W);
                    }
                    else if (InitLostBone)
                    {
                        frame.UserXYZ = vNewCenter;
                    }

                }
                else
                {
                    if (BP[ANCLE_R].Y != LOSTBONE_Y)
                    {
                        //位置設定
                        pos = BP[ANCLE_R] / Kinectdst;
                        pos = new Vector3(-pos.X + KinectSftAncle, pos.Y + KinectUpAncle, pos.Z);
                        pos = Vector3.TransformCoordinate(pos, Matrix.Translation(-vOldCenter) * rotateoffset * Matrix.Translation(vOldCenter));
                        frame.UserXYZ = pos;
                        //回転
                        frame.UserRotation = new Quaternion(BQ[Q_FOOT_L].X, -BQ[Q_FOOT_L].Y,
                                                        -BQ[Q_FOOT_L].Z, BQ[Q_FOOT_L].W);
                    }
                    else if (InitLostBone)
                    {
                        frame.UserXYZ = vNewCenter;
                    }

                }

            }

            //左手先
            if (I_Wrist_L >= 0)
            {
                // Wrist frames take the hand slots; with LR false the opposite slot is mirrored in
                // the same way as the bones above.
                frame = Model.modelfile.FrameList[I_Wrist_L];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_HAND_L].X, BQ[Q_HAND_L].Y,
                                                    BQ[Q_HAND_L].Z, BQ[Q_HAND_L].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_HAND_R].X, -BQ[Q_HAND_R].Y,
                                                    -BQ[Q_HAND_R].Z, BQ[Q_HAND_R].W);
                }
            }

            //右手先
            if (I_Wrist_R >= 0)
            {
                frame = Model.modelfile.FrameList[I_Wrist_R];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_HAND_R].X, BQ[Q_HAND_R].Y,
                                                    BQ[Q_HAND_R].Z, BQ[Q_HAND_R].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_HAND_L].X, -BQ[Q_HAND_L].Y,
                                                    -BQ[Q_HAND_L].Z, BQ[Q_HAND_L].W);
                }
            }

            //左肩1
            if (I_Shoulder_L >= 0)
            {
                // Shoulder frames use the slots that CalcKinectQuat fills from the clavicle
                // joints.
                frame = Model.modelfile.FrameList[I_Shoulder_L];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_SHOULDER_L].X, BQ[Q_SHOULDER_L].Y,
                                                    BQ[Q_SHOULDER_L].Z, BQ[Q_SHOULDER_L].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_SHOULDER_R].X, -BQ[Q_SHOULDER_R].Y,
                                                    -BQ[Q_SHOULDER_R].Z, BQ[Q_SHOULDER_R].W);
                }
            }

            //右肩1
            if (I_Shoulder_R >= 0)
            {
                frame = Model.modelfile.FrameList[I_Shoulder_R];

                if (LR)
                {
                    frame.UserRotation = new Quaternion(BQ[Q_SHOULDER_R].X, BQ[Q_SHOULDER_R].Y,
                                                    BQ[Q_SHOULDER_R].Z, BQ[Q_SHOULDER_R].W);
                }
                else
                {
                    frame.UserRotation = new Quaternion(BQ[Q_SHOULDER_L].X, -BQ[Q_SHOULDER_L].Y,
                                                    -BQ[Q_SHOULDER_L].Z, BQ[Q_SHOULDER_L].W);
                }
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds BQ from BP, parent first: upper body, neck, clavicles, arms, elbows, hands,
        /// then lower body, legs, knees, feet. Each child is passed its parents' composed rotation,
        /// so CalcBoneQuat can express it relative to them; changing the order would feed stale
        /// parents. A bone is computed only when all its joints are tracked, otherwise it is reset
        /// or kept according to InitLostBone.
        /// </summary>
        public void CalcKinectQuat()
        {
            Vector3 V1, V2;
            #region [脚長さ計算]
            // Measured only once, while still -1, preferring the left leg. Example: ankle-knee 400
            // and knee-hip 420 give 820.
            if (KinectManLeg == -1)
            {
                if (BP[LEG_L].Y != LOSTBONE_Y && BP[KNEE_L].Y != LOSTBONE_Y && BP[ANCLE_L].Y != -999)
                {
                    V1 = BP[ANCLE_L] - BP[KNEE_L];
                    V2 = BP[KNEE_L] - BP[LEG_L];
                    KinectManLeg = V1.Length() + V2.Length();
                }
                else if (BP[LEG_R].Y != -999 && BP[KNEE_R].Y != -999 && BP[ANCLE_R].Y != -999)
                {
                    V1 = BP[ANCLE_R] - BP[KNEE_R];
                    V2 = BP[KNEE_R] - BP[LEG_R];
                    KinectManLeg = V1.Length() + V2.Length();
                }
            }
            #endregion
            Vector3 V;
            Quaternion Q, Q1;
            float Kakudo;

            #region [上半身]
            // Tilts the world Y axis onto the torso→neck direction. The angle comes from acos of
            // the dot product of the two unit vectors, and the axis is their normalized cross
            // product.
            if (BP[NECK].Y != -999 && BP[TORSO].Y != -999 && BP[SHOULDER_L].Y != -999 && BP[SHOULDER_R].Y != -999)
            {
                V1.X = 0;
                V1.Y = 1;
                V1.Z = 0;
                V2 = Vector3.Normalize(BP[NECK] - BP[TORSO]);
                V = Vector3.Normalize(Vector3.Cross(V1, V2));
                Kakudo = (float)Math.Acos(Vector3.Dot(V1, V2));
                Q = Quaternion.RotationAxis(V, Kakudo);
                // Mode 4 adds only the heading of the shoulder line measured in the tilted frame;
                // it is composed after the tilt.
                BQ[Q_UBODY] = CalcBoneQuat(Q, BP[SHOULDER_R], BP[SHOULDER_L], 4);
                BQ[Q_UBODY] = BQ[Q_UBODY] * Q;
            }
            else if (InitLostBone)
            {
                BQ[Q_UBODY] = Quaternion.Identity;
            }
            #endregion

            #region [頭１]
            // Unlike most bones, a lost neck resets to identity whatever InitLostBone is.
            if (BP[NECK].Y != -999 && BP[CENTER].Y != -999 && BP[HEAD].Y != -999)
            {
                BQ[Q_NECK] = CalcBoneQuat(BQ[Q_UBODY], BP[HEAD], BP[NECK], 1);
                if (BP[FACE].Y != -999)
                {
                    // Mode 5 drops the vertical part of the head→face direction and contributes
                    // only a heading, applied before the neck rotation.
                    Q = CalcBoneQuat(BQ[Q_NECK] * BQ[Q_UBODY], BP[FACE], BP[HEAD], 5);
                    BQ[Q_NECK] = Q * BQ[Q_NECK];
                }
            }
            else
            {
                BQ[Q_NECK] = Quaternion.Identity;
            }
            #endregion
            Quaternion Q_SHL, Q_SH1;
            Vector3 ORG;
            #region[、両鎖骨]
            // Clavicle rotation: the angle from the shoulder midpoint→left shoulder to
            // midpoint→left clavicle joint, stored in Q_SHOULDER_R. Update marks the clavicle
            // joints lost when Version ≤ 1.4, which forces identity here.
            if (BP[SHOULDER_L].Y != LOSTBONE_Y && BP[SHOULDER_R].Y != LOSTBONE_Y && BP[NSLDER_L].Y != LOSTBONE_Y)
            {
                Vector3 Axis = (BP[SHOULDER_L] + BP[SHOULDER_R]) / 2;
                V1 = BP[SHOULDER_L] - Axis;
                V2 = BP[NSLDER_L] - Axis;
                V1 = Vector3.Normalize(V1);
                V2 = Vector3.Normalize(V2);
                V = Vector3.Cross(V1, V2);
                Kakudo = (float)Math.Acos(Vector3.Dot(V1, V2));
                V = Vector3.Normalize(V);
                BQ[Q_SHOULDER_R] = Quaternion.RotationAxis(V, Kakudo);
            }
            else
            {
                BQ[Q_SHOULDER_R] = Quaternion.Identity;
            }
            //左腕、左ひじ
            ORG.X = 0f;
            ORG.Y = 0f;
            ORG.Z = 1f;
            // Q_SHL and Q_SH1 hold the arm and elbow results so the elbow and hand further down
            // the chain can undo them; they start as identity in case the arm is lost.
            Q_SHL = Quaternion.Identity;
            Q_SH1 = Quaternion.Identity;
            if (BP[NECK].Y != LOSTBONE_Y && BP[SHOULDER_L].Y != LOSTBONE_Y && BP[ELBOW_L].Y != LOSTBONE_Y)
            {
                // The arm result is a fixed roll about Z of this unexplained angle composed with
                // CalcBoneQuat; the lost-joint fallback uses the opposite sign of the same value.
                Kakudo = -0.61086524f;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                // When the clavicle joint is tracked, the arm direction is measured from it and
                // relative to the clavicle rotation; otherwise from the shoulder joint, relative
                // to the upper body only.
                if (BP[NSLDER_L].Y != LOSTBONE_Y)
                {
                    Q_SHL = CalcBoneQuat(BQ[Q_SHOULDER_R] * BQ[Q_UBODY], BP[NSLDER_L], BP[ELBOW_L], 0);
                }
                else
                {
                    Q_SHL = CalcBoneQuat(BQ[Q_UBODY], BP[SHOULDER_L], BP[ELBOW_L], 0);
                }
                BQ[Q_ARM_R] = Q * Q_SHL;
            }
            else if (InitLostBone)
            {
                Kakudo = 0.61086524f;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                BQ[Q_ARM_R] = Q;
            }
            if (BP[SHOULDER_L].Y != LOSTBONE_Y && BP[ELBOW_L].Y != LOSTBONE_Y && BP[WRIST_L].Y != LOSTBONE_Y)
            {
                // Rotating by -π/6 about Z, then the bone rotation, then +π/6 re-expresses the
                // elbow rotation in a frame rolled π/6 about Z.
                Kakudo = -(float)Math.PI / 6;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                Q_SH1 = CalcBoneQuat(Q_SHL * BQ[Q_SHOULDER_R] * BQ[Q_UBODY], BP[ELBOW_L], BP[WRIST_L], 0);
                BQ[Q_ELBOW_R] = Q * Q_SH1;
                Kakudo = (float)Math.PI / 6;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                BQ[Q_ELBOW_R] = BQ[Q_ELBOW_R] * Q;
            }
            else if (InitLostBone)
            {
                BQ[Q_ELBOW_R] = Quaternion.Identity;
            }
            //左手首
            if (BP[ELBOW_L].Y != LOSTBONE_Y && BP[WRIST_L].Y != LOSTBONE_Y && BP[HAND_L].Y != LOSTBONE_Y)
            {
                // A wrist coinciding with the hand gives no direction to measure, so the hand
                // rotation is set to identity instead.
                if (BP[WRIST_L] == BP[HAND_L])
                {
                    BQ[Q_HAND_R] = Quaternion.Identity;
                }
                else
                {
                    Kakudo = -(float)Math.PI / 6;
                    Q = Quaternion.RotationAxis(ORG, Kakudo);
                    Q1 = CalcBoneQuat(Q_SH1 * Q_SHL * BQ[Q_SHOULDER_R] * BQ[Q_UBODY], BP[WRIST_L], BP[HAND_L], 0);
                    BQ[Q_HAND_R] = Q * Q1;
                    Kakudo = (float)Math.PI / 6;
                    Q = Quaternion.RotationAxis(ORG, Kakudo);
                    BQ[Q_HAND_R] = BQ[Q_HAND_R] * Q;
                }
            }
            else if (InitLostBone)
            {
                BQ[Q_HAND_R] = Quaternion.Identity;
            }
            //右鎖骨
            if (BP[SHOULDER_L].Y != LOSTBONE_Y && BP[SHOULDER_R].Y != LOSTBONE_Y && BP[NSLDER_R].Y != LOSTBONE_Y)
            {
                // Mirror of the left clavicle, using the right-side joints and stored in
                // Q_SHOULDER_L.
                Vector3 Axis = (BP[SHOULDER_L] + BP[SHOULDER_R]) / 2;
                V1 = BP[SHOULDER_R] - Axis;
                V2 = BP[NSLDER_R] - Axis;
                V1 = Vector3.Normalize(V1);
                V2 = Vector3.Normalize(V2);
                V = Vector3.Cross(V1, V2);
                Kakudo = (float)Math.Acos(Vector3.Dot(V1, V2));
                V = Vector3.Normalize(V);
                BQ[Q_SHOULDER_L] = Quaternion.RotationAxis(V, Kakudo);
            }
            else
            {
                BQ[Q_SHOULDER_L] = Quaternion.Identity;
            }

            //右腕、右ひじ
            ORG.X = 0f;
            ORG.Y = 0f;
            ORG.Z = 1f;
            if (BP[NECK].Y != LOSTBONE_Y && BP[SHOULDER_R].Y != LOSTBONE_Y && BP[ELBOW_R].Y != LOSTBONE_Y)
            {
                // The right side mirrors the left: the angle signs flip and each CalcBoneQuat call
                // gets its two joints in reverse order, pointing from the distal joint back toward
                // the body.
                Kakudo = 0.61086524f;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                if (BP[NSLDER_R].Y != LOSTBONE_Y)
                {
                    Q_SHL = CalcBoneQuat(BQ[Q_SHOULDER_L] * BQ[Q_UBODY], BP[ELBOW_R], BP[NSLDER_R], 0);
                }
                else
                {
                    Q_SHL = CalcBoneQuat(BQ[Q_UBODY], BP[ELBOW_R], BP[SHOULDER_R], 0);
                }
                BQ[Q_ARM_L] = Q * Q_SHL;
            }
            else if (InitLostBone)
            {
                Kakudo = -0.61086524f;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                BQ[Q_ARM_L] = Q;
            }

            if (BP[SHOULDER_R].Y != LOSTBONE_Y && BP[ELBOW_R].Y != LOSTBONE_Y && BP[WRIST_R].Y != LOSTBONE_Y)
            {
                Kakudo = (float)Math.PI / 6;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                // The parent chain here uses the right arm's Q_SHL from just above; if that arm
                // was lost, Q_SHL still holds the left side's value.
                Q_SH1 = CalcBoneQuat(Q_SHL * BQ[Q_SHOULDER_L] * BQ[Q_UBODY], BP[WRIST_R], BP[ELBOW_R], 0);
                BQ[Q_ELBOW_L] = Q * Q_SH1;
                Kakudo = -(float)Math.PI / 6;
                Q = Quaternion.RotationAxis(ORG, Kakudo);
                BQ[Q_ELBOW_L] = BQ[Q_ELBOW_L] * Q;
            }
            else if (InitLostBone)
            {
                BQ[Q_ELBOW_L] = Quaternion.Identity;
            }
            //右手首
            if (BP[ELBOW_R].Y != LOSTBONE_Y && BP[WRIST_R].Y != LOSTBONE_Y && BP[HAND_R].Y != LOSTBONE_Y)
            {

                if (BP[WRIST_R] == BP[HAND_R])
                {
                    BQ[Q_HAND_L] = Quaternion.Identity;
                }
                else
                {
                    Kakudo = (float)Math.PI / 6;
                    Q = Quaternion.RotationAxis(ORG, Kakudo);
                    Q1 = CalcBoneQuat(Q_SH1 * Q_SHL * BQ[Q_SHOULDER_L] * BQ[Q_UBODY], BP[HAND_R], BP[WRIST_R], 0);
                    BQ[Q_HAND_L] = Q * Q1;
                    Kakudo = -(float)Math.PI / 6;
                    Q = Quaternion.RotationAxis(ORG, Kakudo);
                    BQ[Q_HAND_L] = BQ[Q_HAND_L] * Q;
                }
            }
            else if (InitLostBone)
            {
                BQ[Q_HAND_L] = Quaternion.Identity;
            }
            #endregion
            #region[下半身]
            // Hip midpoint. The lower body uses the same tilt-then-heading construction as the
            // upper body, pointing Y from the hips toward the torso.
            Vector3 Up = (BP[LEG_L] + BP[LEG_R]) / 2;
            if (Up.Y != LOSTBONE_Y && BP[TORSO].Y != LOSTBONE_Y && BP[LEG_L].Y != LOSTBONE_Y && BP[LEG_R].Y != LOSTBONE_Y)
            {
                V1.X = 0f;
                V1.Y = 1f;
                V1.Z = 0f;
                V2 = BP[TORSO] - Up;
                V2 = Vector3.Normalize(V2);
                V = Vector3.Cross(V1, V2);
                Kakudo = (float)Math.Acos(Vector3.Dot(V1, V2));
                V = Vector3.Normalize(V);
                Q = Quaternion.RotationAxis(V, Kakudo);
                BQ[Q_DBODY] = CalcBoneQuat(Q, BP[LEG_R], BP[LEG_L], 4);
                BQ[Q_DBODY] = BQ[Q_DBODY] * Q;
            }
            else if (InitLostBone)
            {
                BQ[Q_DBODY] = Quaternion.Identity;
            }

            // Hip→knee direction relative to the lower body; modes 2 and 3 add the yaw correction,
            // and the left-side result goes into Q_LEG_R.
            if (BP[CENTER].Y != LOSTBONE_Y && BP[LEG_L].Y != LOSTBONE_Y && BP[KNEE_L].Y != LOSTBONE_Y)
            {

                BQ[Q_LEG_R] = CalcBoneQuat(BQ[Q_DBODY], BP[LEG_L], BP[KNEE_L], 2);
            }
            else if (InitLostBone)
            {
                BQ[Q_LEG_R] = Quaternion.Identity;
            }
            if (BP[CENTER].Y != LOSTBONE_Y && BP[LEG_R].Y != LOSTBONE_Y && BP[KNEE_R].Y != LOSTBONE_Y)
            {
                BQ[Q_LEG_L] = CalcBoneQuat(BQ[Q_DBODY], BP[LEG_R], BP[KNEE_R], 3);
            }
            else if (InitLostBone)
            {
                BQ[Q_LEG_L] = Quaternion.Identity;
            }

            // Knee→ankle direction relative to the composed leg and lower-body rotations, in mode
            // 1.
            if (BP[CENTER].Y != LOSTBONE_Y && BP[KNEE_L].Y != LOSTBONE_Y && BP[ANCLE_L].Y != LOSTBONE_Y)
            {
                BQ[Q_KNEE_R] = CalcBoneQuat(BQ[Q_LEG_R] * BQ[Q_DBODY], BP[KNEE_L], BP[ANCLE_L], 1);
            }
            else if (InitLostBone)
            {
                BQ[Q_KNEE_R] = Quaternion.Identity;
            }
            if (BP[CENTER].Y != LOSTBONE_Y && BP[KNEE_R].Y != LOSTBONE_Y && BP[ANCLE_R].Y != LOSTBONE_Y)
            {
                BQ[Q_KNEE_L] = CalcBoneQuat(BQ[Q_LEG_L] * BQ[Q_DBODY], BP[KNEE_R], BP[ANCLE_R], 1);
            }
            else if (InitLostBone)
            {
                BQ[Q_KNEE_L] = Quaternion.Identity;
            }
            #endregion
            //足首、足先
            if (BP[ANCLE_L].Y != LOSTBONE_Y && BP[FOOT_L].Y != LOSTBONE_Y)
            {
                // Dot of the shin and foot directions. Below -0.3, or above 0.5 with the foot
                // ahead in Z and within 75 in X, the foot just inherits knee×leg×lower body.
                // Example: dot 0.6, Z difference +30, X difference 20 → inherit.
                V1 = BP[ANCLE_L] - BP[KNEE_L];
                V1 = Vector3.Normalize(V1);
                V2 = BP[FOOT_L] - BP[ANCLE_L];
                V2 = Vector3.Normalize(V2);
                float angle = Vector3.Dot(V1, V2);
                if (angle < -0.3f || ((BP[FOOT_L].Z - BP[ANCLE_L].Z > 0) && Math.Abs(BP[FOOT_L].X - BP[ANCLE_L].X) < 75 && angle > 0.5))
                {
                    BQ[Q_FOOT_R] = BQ[Q_KNEE_R] * BQ[Q_LEG_R] * BQ[Q_DBODY];
                }
                else
                {
                    // Otherwise the foot rotation turns a fixed reference direction (0, -0.7, -1),
                    // normalized, onto the foot direction. It is absolute, not composed with the
                    // leg rotations.
                    ORG.X = 0f;
                    ORG.Y = -0.7f;
                    ORG.Z = -1f;
                    ORG = Vector3.Normalize(ORG);
                    V = Vector3.Cross(ORG, V2);
                    Kakudo = (float)Math.Acos(Vector3.Dot(ORG, V2));
                    V = Vector3.Normalize(V);
                    Q = Quaternion.RotationAxis(V, Kakudo);
                    BQ[Q_FOOT_R] = Q;
                }
            }
            else
            {
                BQ[Q_FOOT_R] = BQ[Q_KNEE_R] * BQ[Q_LEG_R] * BQ[Q_DBODY];
            }
            if (BP[ANCLE_R].Y != LOSTBONE_Y && BP[FOOT_R].Y != LOSTBONE_Y)
            {
                // The same foot test for the right side, stored in Q_FOOT_L; both branches end the
                // method.
                V1 = BP[ANCLE_R] - BP[KNEE_R];
                V1 = Vector3.Normalize(V1);
                V2 = BP[FOOT_R] - BP[ANCLE_R];
                V2 = Vector3.Normalize(V2);
                float angle = Vector3.Dot(V1, V2);
                if (angle < -0.3f || ((BP[FOOT_R].Z - BP[ANCLE_R].Z > 0) && Math.Abs(BP[FOOT_R].X - BP[ANCLE_R].X) < 75 && angle > 0.5))
                {
                    BQ[Q_FOOT_L] = BQ[Q_KNEE_L] * BQ[Q_LEG_L] * BQ[Q_DBODY];
                    return;
                }
                else
                {
                    ORG.X = 0f;
                    ORG.Y = -0.7f;
                    ORG.Z = -1f;
                    ORG = Vector3.Normalize(ORG);
                    V = Vector3.Cross(ORG, V2);
                    Kakudo = (float)Math.Acos(Vector3.Dot(ORG, V2));
                    V = Vector3.Normalize(V);
                    Q = Quaternion.RotationAxis(V, Kakudo);
                    BQ[Q_FOOT_L] = Q;
                    return;
                }
            }
            else
            {
                BQ[Q_FOOT_L] = BQ[Q_KNEE_L] * BQ[Q_LEG_L] * BQ[Q_DBODY];
            }

        }

        /// <summary>
        /// Turns the bone direction B1→B2, seen from inside the parent rotation Q, into a heading
        /// about Y and an elevation about Z. The mode picks which parts combine: 0 heading and
        /// elevation; 1–3 heading, a tilt from vertical and a yaw correction; 4 heading only; 5
        /// heading from the flattened direction. The result's Y component is negated before
        /// returning.
        /// </summary>
        public Quaternion CalcBoneQuat(Quaternion Q, Vector3 B1, Vector3 B2, int mode)
        {
            float Cos, Sin;
            Vector3 V;
            Vector4 V4;
            Quaternion Q_Y;
            Matrix Matrix1, Matrix2, Matrix3;

            // Inverting the parent rotation expresses the direction in the parent's frame. A fixed
            // Y rotation is then applied before measuring angles.
            Matrix2 = Matrix.RotationQuaternion(Quaternion.Invert(Q));
            Matrix3 = Matrix.RotationY(3.1415927f);
            Matrix1 = Matrix2 * Matrix3;
            V = B2 - B1;
            V4 = Vector3.Transform(V, Matrix1);
            V.X = V4.X;
            // Mode 5 flattens the direction to the horizontal plane before normalizing.
            if (mode == 5)
            {
                V.Y = 0;
            }
            else
            {
                V.Y = V4.Y;
            }
            V.Z = V4.Z;
            V = Vector3.Normalize(V);

            // Length of the direction's horizontal part; Cos and Sin below are its X and Z share.
            // Example: V (0.6, 0.8, 0) gives length 0.6, Cos 1, Sin 0.
            float Xylength = (float)Math.Sqrt(V.X * V.X + V.Z * V.Z);
            if (mode == 5)
            {
                // Mode 5 measures the heading with -Z as cosine and X as sine, a quarter turn from
                // the other modes.
                Cos = -V.Z / Xylength;
                Sin = V.X / Xylength;
            }
            else
            {
                Cos = V.X / Xylength;
                Sin = V.Z / Xylength;
            }


            #region [キャリブレーション角調整]
            // The yaw is only consumed for modes 1–3, although mode ≥2 also computes it for 4 and
            // 5.
            float Yaw = 0;
            //キャリブレーション角調整 
            if (mode == 1)
            {
                // Signed heading: acos gives 0..π and the sign of Sin picks the side. Example: Cos
                // 0, Sin 1 give π/2.
                Yaw = (float)Math.Acos(Cos);
                if (Sin < 0)
                {
                    Yaw = -Yaw;
                }
            }
            else if (mode >= 2)
            {
                // Mode 2 and above reduce the heading by a second angle weighted by the horizontal
                // length. Example: Cos -0.6, Sin 0.8, length 0.5: Yaw = acos(-0.6) ≈ 2.214, Angle1
                // = acos(0.8) ≈ 0.644, so Yaw ≈ 2.214 - 0.322 = 1.892.
                Yaw = (float)Math.Acos(Cos);
                if (Sin < 0)
                {
                    float Angle1;
                    if (Cos < 0)
                    {
                        Angle1 = (float)Math.Acos(-Sin);
                    }
                    else
                    {
                        Angle1 = -(float)Math.Acos(-Sin);
                    }
                    Yaw = -Yaw - Angle1 * Xylength;
                }
                else
                {
                    float Angle1;
                    if (Cos < 0)
                    {
                        Angle1 = (float)Math.Acos(Sin);
                    }
                    else
                    {
                        Angle1 = -(float)Math.Acos(Sin);
                    }
                    Yaw = Yaw - Angle1 * Xylength;
                }
            }
            #endregion


            // Matrix2 becomes a rotation about Y built directly from the heading's cosine and
            // sine.
            Matrix2 = Matrix.Identity;
            Matrix2.M11 = Cos; Matrix2.M13 = -Sin;
            Matrix2.M31 = Sin; Matrix2.M33 = Cos;

            // Mode 0 uses elevation above the horizontal; the other modes use the tilt measured
            // from straight down. Example: V (0.6, 0.8, 0) in mode 0 gives Cos 0.6, Sin 0.8.
            if (mode == 0)
            {
                Cos = Xylength; Sin = V.Y;
            }
            else
            {
                Cos = -V.Y; Sin = Xylength;
            }

            // Matrix3 becomes a rotation about Z built from those values. Modes 4 and 5 leave it
            // out, keeping only the heading.
            Matrix3 = Matrix.Identity;
            Matrix3.M11 = Cos; Matrix3.M12 = -Sin;
            Matrix3.M21 = Sin; Matrix3.M22 = Cos;
            if (mode >= 4)
            {
                Matrix1 = Matrix2;
            }
            else
            {
                Matrix1 = Matrix2 * Matrix3;
            }

            #region [行列をかける]
            // Modes 1–3 then turn back by the computed yaw about Y.
            if (mode == 1 || mode == 2 || mode == 3)
            {
                Matrix2 = Matrix.RotationY(-Yaw);
                Matrix1 = Matrix1 * Matrix2;
            }
            #endregion


            Q_Y = Quaternion.RotationMatrix(Matrix1);
            // The Y component is negated before the quaternion is handed back.
            Q_Y.Y = -Q_Y.Y;

            return Q_Y;
        }


        /// <summary>
        /// Refreshes BP from the wrapper: it first passes waitflag to the depth-map update, then
        /// reads each joint by index, one native call per joint. Joints the wrapper does not report
        /// keep whatever value it writes; the three newer joints exist only in wrappers above
        /// version 1.4.
        /// </summary>
        public void Update(bool waitflag)
        {
            DrawDepthMap(waitflag);
            BP[CENTER] = GetSkeltonJointPosition(CENTER);
            BP[NECK] = GetSkeltonJointPosition(NECK);
            BP[HEAD] = GetSkeltonJointPosition(HEAD);
            BP[SHOULDER_L] = GetSkeltonJointPosition(SHOULDER_L);
            BP[ELBOW_L] = GetSkeltonJointPosition(ELBOW_L);
            BP[WRIST_L] = GetSkeltonJointPosition(WRIST_L);
            BP[HAND_L] = GetSkeltonJointPosition(HAND_L);
            BP[SHOULDER_R] = GetSkeltonJointPosition(SHOULDER_R);
            BP[ELBOW_R] = GetSkeltonJointPosition(ELBOW_R);
            BP[WRIST_R] = GetSkeltonJointPosition(WRIST_R);
            BP[HAND_R] = GetSkeltonJointPosition(HAND_R);
            BP[LEG_L] = GetSkeltonJointPosition(LEG_L);
            BP[KNEE_L] = GetSkeltonJointPosition(KNEE_L);
            BP[ANCLE_L] = GetSkeltonJointPosition(ANCLE_L);
            BP[LEG_R] = GetSkeltonJointPosition(LEG_R);
            BP[KNEE_R] = GetSkeltonJointPosition(KNEE_R);
            BP[ANCLE_R] = GetSkeltonJointPosition(ANCLE_R);
            BP[TORSO] = GetSkeltonJointPosition(TORSO);
            BP[FOOT_L] = GetSkeltonJointPosition(FOOT_L);
            BP[FOOT_R] = GetSkeltonJointPosition(FOOT_R);
            // Below that version, the clavicle and face joints are set to the lost marker, so the
            // bones that need them take their fallback path.
            if (Version > 1.4f)
            {
                BP[NSLDER_L] = GetSkeltonJointPosition(NSLDER_L);
                BP[NSLDER_R] = GetSkeltonJointPosition(NSLDER_R);
                BP[FACE] = GetSkeltonJointPosition(FACE);
            }
            else
            {
                BP[NSLDER_L] = new Vector3(0, LOSTBONE_Y, 0);
                BP[NSLDER_R] = new Vector3(0, LOSTBONE_Y, 0);
                BP[FACE] = new Vector3(0, LOSTBONE_Y, 0);
            }
        }


        //初期化処理
        public bool Initialize(Control parent, Device device)
        {
            // Starts the sensor through the wrapper's init export. Each native entry point has
            // separate export names for 64-bit and 32-bit processes, chosen by
            // Environment.Is64BitProcess.
            if (KinectLibrary != IntPtr.Zero)
            {
                IntPtr proc;
                if (Environment.Is64BitProcess)
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIInit@@YA_NPEAUHWND__@@_NPEAUIDirect3DDevice9@@PEA_WPEAD@Z");
                }
                else
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIInit@@YG_NPAUHWND__@@_NPAUIDirect3DDevice9@@PA_WPAD@Z");
                }

                OpenNIInit fc = (OpenNIInit)Marshal.GetDelegateForFunctionPointer(proc, typeof(OpenNIInit));
                IntPtr Parent;

                // A null parent control passes a zero window handle.
                if (parent != null)
                {
                    Parent = parent.Handle;
                }
                else
                {
                    Parent = (IntPtr)0;
                }

                // Passes the English-language flag, the Direct3D device's COM pointer, and null
                // for both string arguments.
                bool flag = fc(Parent, SystemController.Language == Language.en, device.ComPointer, null, null);

                if (flag)
                {
                    // The depth texture is fetched only to record its size; Initialize then
                    // disposes the wrapper.
                    Texture tex = GetDepthTexture();

                    if (tex != null)
                    {
                        Surface surface = tex.GetSurfaceLevel(0);
                        TextureSize = new Size(surface.Description.Width, surface.Description.Height);
                        surface = null;
                        tex.Dispose();
                    }
                }

                // Forces the leg length to be measured again. Kinectdst is not reset, so
                // calibration reruns only if it is still 90.
                KinectManLeg = -1;
                Started = flag;
                return flag;
            }
            else
            {
                return false;
            }
        }


        //クリーン関数
        public void Clean()
        {
            // Shuts the sensor down through the wrapper and clears Started; without a loaded
            // wrapper it does nothing.
            if (KinectLibrary != IntPtr.Zero)
            {
                IntPtr proc;
                if (Environment.Is64BitProcess)
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIClean@@YAXXZ");
                }
                else
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIClean@@YGXXZ");
                }
                OpenNIClean fc = (OpenNIClean)Marshal.GetDelegateForFunctionPointer(proc, typeof(OpenNIClean));

                fc();
                Started = false;
            }
        }


        //DepthMap取得
        public void DrawDepthMap(bool waitflag)
        {
            // Asks the wrapper to process the next depth frame, passing waitflag through; Update
            // calls this before reading joints.
            if (KinectLibrary != IntPtr.Zero)
            {
                IntPtr proc;
                if (Environment.Is64BitProcess)
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIDrawDepthMap@@YAX_N@Z");
                }
                else
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIDrawDepthMap@@YGX_N@Z");
                }
                OpenNIDrawDepthMap fc = (OpenNIDrawDepthMap)Marshal.GetDelegateForFunctionPointer(proc, typeof(OpenNIDrawDepthMap));

                fc(waitflag);
            }
        }


        //DepthMapテクスチャ取得
        public Texture GetDepthTexture()
        {
            // Wraps the native texture pointer in a SlimDX Texture; returns null when no wrapper
            // is loaded.
            if (KinectLibrary != IntPtr.Zero)
            {
                IntPtr proc;
                if (Environment.Is64BitProcess)
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIDepthTexture@@YAXPEAPEAUIDirect3DTexture9@@@Z");
                }
                else
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIDepthTexture@@YGXPAPAUIDirect3DTexture9@@@Z");
                }
                OpenNIDepthTexture fc = (OpenNIDepthTexture)Marshal.GetDelegateForFunctionPointer(proc, typeof(OpenNIDepthTexture));
                IntPtr ip;
                fc(out ip);
                return Texture.FromPointer(ip);
            }
            else
            {
                return null;
            }
        }


        //座標取得
        public Vector3 GetSkeltonJointPosition(int id)
        {
            // Returns one joint position by the wrapper's joint id. The export is resolved again
            // on every call, and without a wrapper the lost marker (0, -999, 0) comes back, so
            // every bone treats the joint as lost.
            if (KinectLibrary != IntPtr.Zero)
            {
                IntPtr proc;
                if (Environment.Is64BitProcess)
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIGetSkeltonJointPosition@@YAXHPEAUD3DXVECTOR3@@@Z");
                }
                else
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIGetSkeltonJointPosition@@YGXHPAUD3DXVECTOR3@@@Z");
                }
                OpenNIGetSkeltonJointPosition fc = (OpenNIGetSkeltonJointPosition)Marshal.GetDelegateForFunctionPointer(proc, typeof(OpenNIGetSkeltonJointPosition));

                Vector3 vec;
                fc(id, out vec);

                return vec;
            }
            else
            {
                return new Vector3(0, -999, 0);
            }
        }

        //トレース中かどうか
        public bool IsTracking()
        {
            // Reports the wrapper's tracking state; false when no wrapper is loaded.
            if (KinectLibrary != IntPtr.Zero)
            {
                IntPtr proc;
                if (Environment.Is64BitProcess)
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIIsTracking@@YAXPEA_N@Z");
                }
                else
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIIsTracking@@YGXPA_N@Z");
                }
                OpenNIIsTracking fc = (OpenNIIsTracking)Marshal.GetDelegateForFunctionPointer(proc, typeof(OpenNIIsTracking));

                bool flag;
                fc(out flag);

                return flag;
            }
            else
            {
                return false;
            }
        }


        //Version
        public float GetVersion()
        {
            // Reads the wrapper's version number; 0 when no wrapper is loaded.
            if (KinectLibrary != IntPtr.Zero)
            {
                IntPtr proc;
                if (Environment.Is64BitProcess)
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIGetVersion@@YAXPEAM@Z");
                }
                else
                {
                    proc = GetProcAddress(KinectLibrary, "?OpenNIGetVersion@@YGXPAM@Z");
                }
                OpenNIGetVersion fc = (OpenNIGetVersion)Marshal.GetDelegateForFunctionPointer(proc, typeof(OpenNIGetVersion));

                float ver;
                fc(out ver);
                return ver;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Clean must run while the handle is still valid. Zeroing the handle afterwards makes
        /// later calls, and a second Dispose, fall back instead of using a freed module.
        /// </summary>
        public void Dispose()
        {
            Clean();
            if (KinectLibrary != IntPtr.Zero)
            {
                FreeLibrary(KinectLibrary);
                KinectLibrary = IntPtr.Zero;
            }
        }
    }
}
