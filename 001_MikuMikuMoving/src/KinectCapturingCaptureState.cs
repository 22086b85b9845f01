/*
 * Records live Kinect bone positions into a time-indexed buffer and, when capture ends, turns them
 * into motion keys. Start fills the buffer with lost-bone markers and starts a stopwatch. Each
 * Update then copies the current bone positions into the slot for the elapsed time. End does its
 * work once: it opens a KinectDialog over the buffer. If the user confirms and a model is set, it
 * poses the model from each returned sample and registers keys for the checked bones at successive
 * timeline frames, then sorts every bone's track. Kinect streaming is paused while the dialog is
 * open and set back to its previous value afterwards.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using System.Diagnostics;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal class KinectCapturingCaptureState : KinectCapturingState
    {
        /// <summary>
        /// One row per capture slot, each holding KNNUMBONE positions; slots that no Update reached
        /// keep Kinect.LOSTBONE_VECTOR.
        /// </summary>
        public Vector3[][] Positions = null;
        /// <summary>
        /// Index of the most recently written slot rather than a count; End registers samples 0 to
        /// framecount - 1.
        /// </summary>
        protected int framecount = 0;
        protected Stopwatch sw = null;
        /// <summary>
        /// Slot written last, so that each slot is written at most once; the -1 set by Start lets
        /// slot 0 be written.
        /// </summary>
        protected int oldFrame;
        /// <summary>
        /// Set by End so that a second End call, from ChangeKinectState or the parent state's End,
        /// returns without opening the dialog again.
        /// </summary>
        protected bool captured;

        public KinectCapturingCaptureState(RenderPanelKinectCapturingState _parentState) : base(_parentState) { sw = new Stopwatch(); }

        public override void Start(RenderPanel renderpanel)
        {
            // Capacity is KNCAPMIN * 1800 slots; at the 30 slots per second used by Update that is
            // KNCAPMIN * 60 seconds of capture, after which Update stops writing.
            Positions = new Vector3[Kinect.KNCAPMIN * 60 * 30][];
            for (int i = 0; i < Kinect.KNCAPMIN * 60 * 30; i++)
            {
                Positions[i] = new Vector3[Kinect.KNNUMBONE];
                for(int j=0;j<Positions[i].Length;j++)
                {
                    Positions[i][j] = Kinect.LOSTBONE_VECTOR;
                }
            }

            framecount = 0;
            oldFrame = -1;
            renderpanel.OnStartKinectCapturing();
            captured = false;
            sw.Reset();
            sw.Start();
        }

        public override void End(RenderPanel renderpanel)
        {
            if (captured) return;

            // Slot 0 is overwritten with slot 1's positions, so the first sample repeats the
            // second.
            for (int i = 0; i < Positions[0].Length; i++)
            {
                Positions[0][i] = Positions[1][i];
            }

            captured = true;
            renderpanel.kinectDialog = new KinectDialog();

            renderpanel.kinectDialog.Initialize(renderpanel, renderpanel.kinect, Positions, framecount);
            renderpanel.kinectDialog.infoFrameCountValueLabel.Text = framecount.ToString();
            renderpanel.kinectDialog.startFrameSpinEditor.Value = renderpanel.kinect.StartFrame;
            // Streaming is switched off while the modal dialog runs and restored at the end of End
            // whatever the dialog result.
            bool lastStarted = renderpanel.kinect.Started;
            renderpanel.kinect.Started = false;
            // Keys are written only on OK, with a model selected and framecount above zero, so a
            // capture that ended in its first slot registers nothing.
            if (renderpanel.kinectDialog.ShowDialog(renderpanel) == DialogResult.OK && renderpanel.kinect.Model != null && framecount > 0)
            {
                WaitingDialog wd = new WaitingDialog();
                wd.Show(renderpanel);

                Character target = renderpanel.kinect.Model;
                long startframe = (long)renderpanel.kinectDialog.startFrameSpinEditor.Value;
                long nowframe;

                MotionSequence motionsequence = target.CurrentSequence as MotionSequence;
                // The insert position for each bone is its frame-list index at startframe, plus 1.
                // Each index goes up by one per sample written, which assumes one new entry is
                // appended after startframe per sample.
                // A bone the model lacks (index -1) gets no keys, so its insert position is unused.
                int[] indices = Array.ConvertAll(new int[]
                {
                    renderpanel.kinect.I_Center,
                    renderpanel.kinect.I_UBody,
                    renderpanel.kinect.I_LBody,
                    renderpanel.kinect.I_Neck,
                    renderpanel.kinect.I_Shoulder_L,
                    renderpanel.kinect.I_Shoulder_R,
                    renderpanel.kinect.I_Arm_L,
                    renderpanel.kinect.I_Arm_R,
                    renderpanel.kinect.I_Elbow_L,
                    renderpanel.kinect.I_Elbow_R,
                    renderpanel.kinect.I_Wrist_L,
                    renderpanel.kinect.I_Wrist_R,
                    renderpanel.kinect.I_LegIK_L,
                    renderpanel.kinect.I_LegIK_R,
                    renderpanel.kinect.I_Leg_L,
                    renderpanel.kinect.I_Leg_R,
                    renderpanel.kinect.I_Knee_L,
                    renderpanel.kinect.I_Knee_R,
                }, bone => bone < 0 ? 0 : Sequencer.GetFrameNumber(motionsequence.motiondata[bone][0], startframe) + 1);

                // Stops at the shorter of the captured range and the dialog's ResultData, so a
                // shorter result array ends registration early without an index error.
                for (int i = 0; i < framecount && i < renderpanel.kinectDialog.ResultData.Length; i++)
                {
                    // Order matters within a pass: BP is replaced by sample i, then KinectPose
                    // runs with the dialog's RotateOffset, and only then are this pass's keys
                    // registered.
                    renderpanel.kinect.BP = renderpanel.kinectDialog.ResultData[i];
                    renderpanel.kinect.KinectPose(renderpanel.kinectDialog.RotateOffset);
                    // Sample i lies i/30 s after sample 0; with SystemController.FPS at 60, sample
                    // 5 goes to startframe + 10, and the cast drops fractions, so at 25 sample 5
                    // goes to startframe + 4.
                    nowframe = startframe + (long)(i * SystemController.FPS / 30d);

                    // A bone gets a key only if its checkbox is ticked and the model has it (index
                    // 0 or more); shoulders and knees also need a non-identity UserRotation on the
                    // model frame. Every call writes to track 0.
                    if (renderpanel.kinectDialog.centerRegCheckBox.Checked && renderpanel.kinect.I_Center >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Center, 0, nowframe, indices[0]);
                    if (renderpanel.kinectDialog.ubodyRegCheckBox.Checked && renderpanel.kinect.I_UBody >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_UBody, 0, nowframe, indices[1]);
                    if (renderpanel.kinectDialog.lbodyRegCheckBox.Checked && renderpanel.kinect.I_LBody >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_LBody, 0, nowframe, indices[2]);
                    if (renderpanel.kinectDialog.neckRegCheckBox.Checked && renderpanel.kinect.I_Neck >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Neck, 0, nowframe, indices[3]);
                    // 8/13 KinectPoseで求めたUserRotationがあれば登録する
                    if (renderpanel.kinectDialog.shoulderRegCheckBox.Checked && renderpanel.kinect.I_Shoulder_L >= 0 && !(target.modelfile.FrameList[renderpanel.kinect.I_Shoulder_L].UserRotation.IsIdentity))
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Shoulder_L, 0, nowframe, indices[4]);
                    if (renderpanel.kinectDialog.shoulderRegCheckBox.Checked && renderpanel.kinect.I_Shoulder_R >= 0 && !(target.modelfile.FrameList[renderpanel.kinect.I_Shoulder_R].UserRotation.IsIdentity))
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Shoulder_R, 0, nowframe, indices[5]);
                    if (renderpanel.kinectDialog.armRegCheckBox.Checked && renderpanel.kinect.I_Arm_L >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Arm_L, 0, nowframe, indices[6]);
                    if (renderpanel.kinectDialog.armRegCheckBox.Checked && renderpanel.kinect.I_Arm_R >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Arm_R, 0, nowframe, indices[7]);
                    if (renderpanel.kinectDialog.elbowRegCheckBox.Checked && renderpanel.kinect.I_Elbow_L >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Elbow_L, 0, nowframe, indices[8]);
                    if (renderpanel.kinectDialog.elbowRegCheckBox.Checked && renderpanel.kinect.I_Elbow_R >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Elbow_R, 0, nowframe, indices[9]);
                    if (renderpanel.kinectDialog.wristRegCheckBox.Checked && renderpanel.kinect.I_Wrist_L >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Wrist_L, 0, nowframe, indices[10]);
                    if (renderpanel.kinectDialog.wristRegCheckBox.Checked && renderpanel.kinect.I_Wrist_R >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Wrist_R, 0, nowframe, indices[11]);
                    if (renderpanel.kinectDialog.legIkRegCheckBox.Checked && renderpanel.kinect.I_LegIK_L >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_LegIK_L, 0, nowframe, indices[12]);
                    if (renderpanel.kinectDialog.legIkRegCheckBox.Checked && renderpanel.kinect.I_LegIK_R >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_LegIK_R, 0, nowframe, indices[13]);
                    if (renderpanel.kinectDialog.legRegCheckBox.Checked && renderpanel.kinect.I_Leg_L >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Leg_L, 0, nowframe, indices[14]);
                    if (renderpanel.kinectDialog.legRegCheckBox.Checked && renderpanel.kinect.I_Leg_R >= 0)
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Leg_R, 0, nowframe, indices[15]);
                    if (renderpanel.kinectDialog.kneeRegCheckBox.Checked && renderpanel.kinect.I_Knee_L >= 0 && !(target.modelfile.FrameList[renderpanel.kinect.I_Knee_L].UserRotation.IsIdentity))
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Knee_L, 0, nowframe, indices[16]);
                    if (renderpanel.kinectDialog.kneeRegCheckBox.Checked && renderpanel.kinect.I_Knee_R >= 0 && !(target.modelfile.FrameList[renderpanel.kinect.I_Knee_R].UserRotation.IsIdentity))
                        motionsequence.RegistKinectFrame(renderpanel.kinect.I_Knee_R, 0, nowframe, indices[17]);

                    renderpanel.kinectDialog.Invalidate();
                    for (int j = 0; j < indices.Length; j++) indices[j]++;
                }

                //全部登録しおわったらソートする
                for (int i = 0; i < target.Bones.Length; i++)
                {
                    // Sorting by frame orders the added keys among any existing ones; it runs on
                    // track 0 of every bone, not only the 18 that can be registered.
                    motionsequence.motiondata[i][0].Sort(new SequenceTrack<MotionFrameData>.FrameDataComparer_Frame());
                }

                wd.Hide();
                wd.Dispose();
            }

            renderpanel.kinect.Started = lastStarted;
        }

        public override void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current)
        {

            // Converts elapsed milliseconds to 30 slots per second with integer division: 1234 ms
            // gives 3702 / 100 = 37. When updates come more than about 33 ms apart, the slots in
            // between are skipped and keep the lost-bone marker.
            int f = (int)(sw.ElapsedMilliseconds * 3 / 100);
            // The oldFrame check avoids a second write when two updates fall in the same slot;
            // slots past the buffer end are ignored, leaving framecount at the last slot written.
            if (oldFrame != f && f < Kinect.KNCAPMIN * 60 * 30)
            {
                for (int i = 0; i < Kinect.KNNUMBONE; i++)
                { Positions[f][i] = renderpanel.kinect.BP[i]; }
                framecount = f;
                oldFrame = framecount;
            }
        }

        /// <summary>
        /// Nothing is drawn while recording; the parent state's Render still draws the scene and
        /// overlays.
        /// </summary>
        public override void Render(RenderPanel renderpanel, Device device)
        {
        }
    }
}
