/*
 * Camera-editing state of a render panel. Start switches the panel to camera sequence mode, adds
 * the camera marker control and turns splines on. Each Update refreshes camera state, optionally
 * rebuilds the camera locus around the current frame, then updates bones, camera follow, the
 * marker position, the controls and the background movie. End removes the marker that Start added.
 */
namespace MikuMikuMoving
{
    /// <summary>
    /// カメラ編集モード
    /// </summary>
    class RenderPanelCameraState : RenderPanelEditingState
    {
        /// <summary>
        /// 更新前処理
        /// </summary>
        public override void Start(RenderPanel renderpanel)
        {
            renderpanel.SetSequenceMode(SequenceMode.Camera);//カメラモードに
            //編集可能モデルマーカー更新
            renderpanel.boneAxisModeButton.ChangePosition(0, 96, renderpanel.Size);
            renderpanel.controls.Add(renderpanel.cameraMarker as ScreenControl);
            MotionSequence.EnableSpline = true;//Spline有効化
        }

        /// <summary>
        /// モーション更新
        /// </summary>
        /// <param name="motionElapsedTime">経過時間（s）</param>
        public override void Update(RenderPanel renderpanel,float motionElapsedTime,float physicsElapsedTime,double current)
        {
            // Camera enabling is refreshed only when the active model is not a CameraObject.
            if (renderpanel.ActiveModel as CameraObject == null) UpdateCameraEnable(renderpanel, current);//カメラ有効無効
            KinectProcess(renderpanel);
            if (renderpanel.ShowCameraLocus && renderpanel.NeedUpdateLocus && renderpanel.CameraObject.CurrentSequence as CameraSequence != null)//カメラ軌跡
            {
                CameraSequence seq = renderpanel.CameraObject.CurrentSequence as CameraSequence;
                renderpanel.locus.ClearPoints();
                // The window spans -MaxCount/2 up to MaxCount/2 - 1 around current, using integer
                // division; for example, MaxCount 100 gives frames current-50 through current+49.
                for (int i = -renderpanel.locus.MaxCount / 2; i < renderpanel.locus.MaxCount / 2; i++)
                {
                    float frame = (float)(current + i);
                    // Negative frames are skipped, as are frames whose camera property has a
                    // RelatedModelID of 0 or more.
                    if (frame >= 0 && (renderpanel.CameraObject.propSequence.GetProperty(frame) as CameraPropertyData).RelatedModelID < 0)
                    {
                        MotionData data = seq.GetMotionData(0, frame);
                        // The point is Move plus a Z-axis vector of length ValueA, rotated about X
                        // and then Y by the negated quaternion X and Y components.
                        SlimDX.Vector3 point = data.Move + SlimDX.Vector3.TransformCoordinate(SlimDX.Vector3.UnitZ * data.ValueA, SlimDX.Matrix.RotationX(-data.Quaternion.X) * SlimDX.Matrix.RotationY(-data.Quaternion.Y));
                        renderpanel.locus.AddPoints(point, false);
                    }
                }
            }
            renderpanel.UpdateModelBones(current, physicsElapsedTime);
            FollowCamera(renderpanel, current);
            // The marker is kept at the panel's centre, offset by 8 pixels on each axis.
            renderpanel.cameraMarker.ChangePosition(renderpanel.Width / 2 - 8, renderpanel.Height / 2 - 8, renderpanel.Size);
            renderpanel.UpdateControls(motionElapsedTime, physicsElapsedTime);
            renderpanel.backgroundMovieControl.Seek(current);//背景動画シーク
        }

        public override void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime)
        {
            renderpanel.PhysicsState.NormalUpdate(renderpanel, physicsElapsedTime);
        }

        /// <summary>
        /// 更新後処理
        /// </summary>
        public override void End(RenderPanel renderpanel)
        {
            base.End(renderpanel);
            // Contains is checked first, so End also works when the marker was not added.
            if (renderpanel.controls.Contains(renderpanel.cameraMarker)) renderpanel.controls.Remove(renderpanel.cameraMarker as ScreenControl);
        }

        /// <summary>
        /// カメラ編集状態か
        /// </summary>
        public override bool CameraEditing { get { return true; } }

        /// <summary>
        /// モデル編集状態か
        /// </summary>
        public override bool ModelEditing { get { return false; } }
    }
}
