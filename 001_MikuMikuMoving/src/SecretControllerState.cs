/*
 * Plays a fixed keyframe file on the active character in a modal SecretForm, then puts the scene
 * back as it was. Start saves the bone marker, physics ground and render panel state and hides
 * every character except the active one. It swaps that character's motion, morph and property
 * lists for one-frame defaults, loads the file and finds the last keyframe. It then switches the
 * render panel to RenderPanelSecretState and blocks in ShowDialog. Update advances time and ends
 * playback at that frame or when the form sets Break. End reinstalls the saved lists and settings,
 * then restores the render panel state.
 */
using System.Collections.Generic;
using SlimDX;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace MikuMikuMoving
{
    /// <summary>
    /// State shared across Start, Update and End. The old* fields and managed are only valid after
    /// Start has run.
    /// </summary>
    class SecretControllerState : ControllerState
    {
        private RenderPanelState previousRenderPanelState;
        private SecretForm form;
        private double time;
        private long startframe;
        private long lastframe;
        private bool showBoneMarker;
        private bool PhysicsGround;
        /// <summary>
        /// Saved keyframe lists. End puts them back on managed.
        /// </summary>
        private List<List<MotionFrameData>>[] oldMotion;
        private List<MorphFrameData>[] oldMorph;
        private List<CharacterPropertyData> oldProperty;
        private Character managed;

        public SecretControllerState()
        {
            // Playback length used when no character is active, because Start then never
            // recomputes it.
            lastframe = 10;
            time = 0.0;
        }

        public override void Start(SystemController controller)
        {
            // Captured first so End can restore them after the settings are switched off below.
            this.previousRenderPanelState = controller.RenderPanel.state;
            showBoneMarker = controller.RenderPanel.IsDrawBone;
            PhysicsGround = controller.settings.PhysicsGround;
            controller.ShowBoneMarker(false);
            controller.PhysicsGround(false);

            form = new SecretForm(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size);

            // Every character is hidden first, and the active one is shown again further down.
            foreach (var m in controller.RenderPanel.modellist)
            {
                if (m is Character)
                    ((m as Character).propSequence.Propdata as CharacterPropertyData).visible = false;
            }

            controller.RenderPanel.Render(0f, 0f ,true);
            
            if (controller.ActiveObject != null)
            {
                if (controller.ActiveObject is Character)
                {
                    managed = controller.ActiveObject as Character;
                    (managed.propSequence.Propdata as CharacterPropertyData).visible = true;
                    MotionSequence motionSequence = managed.CurrentSequence as MotionSequence;
                    CharacterPropertySequence propertySequence = managed.propSequence as CharacterPropertySequence;

                    #region データ差し替え
                    // The replacements mirror the old shapes. Each motion entry gets one frame per
                    // inner list, built from that list's first bone name with a zero vector and
                    // identity rotation. Each morph gets a frame-0 value of 0, and the property
                    // list gets one entry sized from the first old entry. Every old list must
                    // therefore have at least one element.
                    oldMotion = motionSequence.motiondata;
                    oldMorph = motionSequence.morphdata;
                    oldProperty = propertySequence.propdatalist;

                    //モーション
                    motionSequence.motiondata = new List<List<MotionFrameData>>[oldMotion.Length];
                    for (int i = 0; i < motionSequence.motiondata.Length; i++)
                    {
                        motionSequence.motiondata[i] = new List<List<MotionFrameData>>();
                        for (int j = 0; j < oldMotion[i].Count; j++)
                        {
                            motionSequence.motiondata[i].Add(new List<MotionFrameData>());
                            motionSequence.motiondata[i][j].Add(new MotionFrameData(oldMotion[i][j][0].boneName, j, 0, Vector3.Zero, Quaternion.Identity, false, true));
                        }
                    }
                    //モーフ
                    motionSequence.morphdata = new List<MorphFrameData>[oldMorph.Length];
                    for (int i = 0; i < motionSequence.morphdata.Length; i++)
                    {
                        motionSequence.morphdata[i] = new List<MorphFrameData>();
                        motionSequence.morphdata[i].Add(new MorphFrameData(oldMorph[i][0].boneName, 0, 0f));
                    }

                    //IKと表示
                    propertySequence.propdatalist = new List<CharacterPropertyData>()
                        {
                            new CharacterPropertyData(oldProperty[0].ikEnableList.Length, oldProperty[0].relatedList.Length)
                        };
                    #endregion
                    #region ファイル読み込み（現在は固定）
                    // Secret.mvd in the System folder next to the executable. If it is missing,
                    // the character keeps the default frames set above.
                    string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\System\Secret.mvd";
                    if (File.Exists(path))
                    {
                        using (FileStream file = new FileStream(path, FileMode.Open))
                        {
                            float secmargin;
                            string soundpath;

                            MvdFile.LoadMvdFile(file, managed, 0, false, out soundpath, out secmargin);

                            file.Close();
                        }
                    }
                    #endregion

                    // Becomes the largest final frame among the first inner list of each motion
                    // entry, each morph list and the property list. For example, motion ending at
                    // 300 and morph at 450 give 450.
                    lastframe = 0;

                    for (int i = 0; i < motionSequence.motiondata.Length; i++)
                    {
                        if (lastframe < motionSequence.motiondata[i][0][motionSequence.motiondata[i][0].Count - 1].FrameNumber)
                        {
                            lastframe = motionSequence.motiondata[i][0][motionSequence.motiondata[i][0].Count - 1].FrameNumber;
                        }
                    }
                    for (int i = 0; i < motionSequence.morphdata.Length; i++)
                    {
                        if (lastframe < motionSequence.morphdata[i][motionSequence.morphdata[i].Count - 1].FrameNumber)
                        {
                            lastframe = motionSequence.morphdata[i][motionSequence.morphdata[i].Count - 1].FrameNumber;
                        }
                    }
                    if (lastframe < propertySequence.propdatalist[propertySequence.propdatalist.Count - 1].FrameNumber)
                    {
                        lastframe = propertySequence.propdatalist[propertySequence.propdatalist.Count - 1].FrameNumber;
                    }

                    // Resets the character to frame 0 and reinitialises its rigid bodies, so
                    // physics starts from the new pose.
                    managed.Seek(0);
                    managed.UpdateBeforePhysics_Absolute(controller.RenderPanel.physics, 0.0, 0, 0);
                    managed.InitializeRigids(true);
                    managed.UpdateBeforePhysics(controller.RenderPanel.physics, true);
                }
            }

            RenderPanelSecretState nextState = new RenderPanelSecretState(form);
            controller.RenderPanel.ChangeState(nextState);

            this.startframe = controller.markerPanel.MarkerPosition;
            time = 0;

            // ShowDialog blocks until the form closes, so every step above is in place before the
            // modal loop starts.
            form.ShowDialog();
        }

        public override void Update(SystemController controller, float elapsedTime, double current)
        {
            time += elapsedTime;

            // Frame number derived from accumulated time. This frame, not the current argument,
            // drives the render panel.
            double frame = time * SystemController.FPS;

            controller.RenderPanel.Update(elapsedTime, elapsedTime, frame);
            controller.RenderPanel.Render(elapsedTime, elapsedTime, true);

            // After each render, the camera's motion values are overwritten element by element
            // with its copied values.
            for (int i = 0; i < controller.CameraObject.CurrentSequence.motionvalues.Length; i++)
                controller.CameraObject.CurrentSequence.motionvalues[i] = (controller.CameraObject.CurrentSequence as CameraSequence).copiedMotionvalues[i];

            // The comparison uses >=, so playback ends on reaching the last keyframe or when the
            // form sets Break.
            if (frame >= lastframe || form.Break)
                controller.ChangeState(new NormalControllerState());
        }

        /// <summary>
        /// Undoes Start. The keyframes must be back before physics is reinitialised below, so the
        /// pose comes from the restored data.
        /// </summary>
        public override void End(SystemController controller)
        {
            // The data goes back to the character Start swapped it on (none when no character was
            // active); the rest is restored whatever the active object is now.
            #region データを復元
            if (managed != null)
            {
                (managed.CurrentSequence as MotionSequence).motiondata = oldMotion;
                (managed.CurrentSequence as MotionSequence).morphdata = oldMorph;
                (managed.propSequence as CharacterPropertySequence).propdatalist = oldProperty;
            }

            controller.ShowBoneMarker(showBoneMarker);
            controller.PhysicsGround(PhysicsGround);
            #endregion
            // The camera returns to the marker position, and the render panel gets back the state
            // Start captured.
            controller.CameraObject.Seek(controller.markerPanel.MarkerPosition);
            controller.RenderPanel.ChangeState(previousRenderPanelState);
            controller.UpdateMarker();

            if (managed != null)
            {
                // Rebuilds physics from frame 0 of the restored motion, as Start did for the
                // played one.
                managed.UpdateBeforePhysics_Absolute(controller.RenderPanel.physics, 0.0, 0, 0);
                managed.InitializeRigids(true);
                managed.UpdateBeforePhysics(controller.RenderPanel.physics, true);
            }

            // Closing ends ShowDialog as hiding does; under Mono only closing enables the main window again.
            form.Close();
        }
    }
}
