/*
 * Keeps an orbit camera's state (yaw theta, pitch phi, roll zangle, a signed radius and a pan
 * offset) and turns it into a SlimDX left-handed view matrix and a perspective or orthographic
 * projection. The property setters, Move and SetMove store a value and then rebuild the matching
 * matrix through the Update…Matrix methods, which raise the Update event. The WithoutEvent
 * variants, UpdateView and the Perspective setter rebuild without raising it. UpdateView loads a
 * whole pose, including an extra relation transform applied after the orbit rotation.
 * UpdateViewFromOculusRift layers a quaternion turn onto the stored eye offset and either builds
 * the view or returns the turn as frame data.
 */
using System;
using System.Drawing;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// カメラの行列を保存するクラス
    /// </summary>
    class Camera
    {
        //デフォルト値
        public static Vector3 DefaultMove = new Vector3(0, 10, 0);
        /// <summary>
        /// Theta starts at π: UnitZ * 50 turned by RotationY(-π) puts the default eye at (0, 0,
        /// -50) from the center.
        /// </summary>
        public static Vector3 DefaultRotate = new Vector3(0, (float)Math.PI, 0);
        public static Vector3 DefaultTargetRote = Vector3.Zero;
        public static float DefaultRadius = 50;
        public static float DefaultFoV = (float)(Math.PI / 6);

        public event EventHandler Update;

        public bool CameraSequenceEnable { get; set; }

        /// <summary>
        /// Pan offset expressed in the frame before the phi and theta turn; UpdateView derives it
        /// by undoing that rotation on cameramove.
        /// </summary>
        public Vector3 move = Vector3.Zero;
        /// <summary>
        /// 実際のカメラの回転移動
        /// </summary>
        public Vector3 cameramove = Vector3.Zero;
        /// <summary>
        /// Look-at point, rebuilt on every view update as cameramove + targetRotate + FollowMove.
        /// </summary>
        public Vector3 Center = Vector3.Zero;
        /// <summary>
        /// 追尾先モデルをロールで回転させるの時に追尾先が回転するので
        /// その回転をカメラがみないように相殺するために保存するVector3
        /// </summary>
        public Vector3 FollowMove = Vector3.Zero;
        public Vector3 targetRotate = Vector3.Zero;
        public Vector3 UpVector = Vector3.UnitY;
        /// <summary>
        /// Extra transform set only by UpdateView and applied after the orbit rotation to both the
        /// eye offset and the up vector; it stays identity otherwise.
        /// </summary>
        Matrix relationMatrix = Matrix.Identity;

        /// <summary>
        /// 保存されたプロジェクション行列（いわゆるカメラ行列）
        /// </summary>
        public Matrix Projection { get; private set; }
        /// <summary>
        /// 保存されたビュー行列（いわゆるカメラ行列）
        /// </summary>
        public Matrix View { get; private set; }

        bool perspective;

        /// <summary>
        /// シーン表示の縦横比
        /// </summary>
        float aspect;
        /// <summary>
        /// カメラの画角
        /// </summary>
        float fov;
        /// <summary>
        /// 描画の最短距離
        /// </summary>
        float znear;
        /// <summary>
        /// 描画の最長距離
        /// </summary>
        float zfar;
        Size windowsize;

        float radius;

        /// <summary>
        /// Equals tan(π/8) / tan(fov/2), which is 1 at a 45-degree field of view and about 1.55 at
        /// the default π/6 (0.4142 / 0.2679).
        /// </summary>
        public float fovAdjust;

        Vector3 position;

        /// <summary>
        /// fovの値を考えないで計算された位置
        /// </summary>
        Vector3 nofovPosition;
        /// <summary>
        /// 視体積の角の位置
        /// </summary>
        protected Vector3 frustumCorner;

        /// <summary>
        /// Orbit angles in radians: theta turns about Y, phi about X, and zangle rolls only the up
        /// vector about Z.
        /// </summary>
        double theta;
        double phi;
        double zangle;

        /// <summary>
        /// Theta and Fov are assigned through their setters, so the matrices are rebuilt here while
        /// ZNear, ZFar and Aspect are still zero; those three stay zero until their own setters
        /// run, and each setter rebuilds the projection.
        /// </summary>
        public Camera()
        {
            perspective = true;
            radius = DefaultRadius;
            phi = DefaultRotate.X;
            Theta = DefaultRotate.Y;
            zangle = DefaultRotate.Z;
            Fov = DefaultFoV;
            move = DefaultMove;
            cameramove = DefaultMove;
            
            UpdateProjectionMatrix();
            UpdateViewMatrix();
        }

        public Camera Clone()
        {
            // The object initializer runs the constructor first and then overwrites fields,
            // copying Projection and View as they are instead of recomputing them. Center,
            // FollowMove, relationMatrix, nofovPosition, frustumCorner and the Update subscribers
            // are not copied, so the clone keeps the values the constructor left for them.
            return new Camera
            {
                perspective = this.perspective,
                theta = this.theta,
                phi = this.phi,
                zangle = this.zangle,
                Projection = this.Projection,
                View = this.View,
                aspect = this.aspect,
                fov = this.fov,
                znear = this.znear,
                zfar = this.zfar,
                windowsize = this.windowsize,
                move = this.move,
                cameramove = this.cameramove,
                targetRotate = this.targetRotate,
                radius = this.radius,
                fovAdjust = fovAdjust,
                position = this.position,
                UpVector = this.UpVector,
                CameraSequenceEnable = this.CameraSequenceEnable
            };
        }
        public void UpdateViewMatrix()
        {
            UpdateViewMatrixWithoutEvent();
            OnUpdate();
        }

        /// <summary>
        /// Row-vector SlimDX transforms apply left to right: pitch about X, then yaw about Y, then
        /// relationMatrix. For radius 50, phi 0 and theta π/2, the offset is (-50, 0, 0) and the
        /// eye sits at Center plus that.
        /// </summary>
        public void UpdateViewMatrixWithoutEvent()
        {
            // position
            position = Vector3.TransformCoordinate(Vector3.UnitZ * Radius, Matrix.RotationX((float)(-phi)) * Matrix.RotationY((float)(-theta)) * relationMatrix);
            // The same orbit offset without relationMatrix and without the sign flip below,
            // exposed as NoFovPosition.
            nofovPosition = Vector3.TransformCoordinate(Vector3.UnitZ * Radius, Matrix.RotationX((float)(-phi)) * Matrix.RotationY((float)(-theta)));
            Center = cameramove + targetRotate + FollowMove;

            // With an identity relationMatrix, the negation undoes the sign carried in by UnitZ *
            // Radius, so a radius of -50 places the eye where 50 would.
            if (radius < 0)
                position = -position;

            // Up is rolled by zangle before the same pitch, yaw and relation turns, so roll
            // changes only the up vector and not the eye position.
            UpVector = Vector3.TransformCoordinate(
                Vector3.UnitY, Matrix.RotationZ((float)zangle) * Matrix.RotationX((float)(-phi)) * Matrix.RotationY((float)(-theta)) * relationMatrix);
            View = Matrix.LookAtLH(position + Center, Center, UpVector);
        }

        /// <summary>
        /// The orthographic volume scales with window size and radius: a 1000 × 500 window at
        /// radius 50 gives 100 × 50 units. FrustumCorner is built from fov and Aspect in both
        /// modes.
        /// </summary>
        public void UpdateProjectionMatrixWithoutEvent()
        {
            // perspective matrix
            if (Perspective)
                Projection = Matrix.PerspectiveFovLH(fov, aspect, znear, zfar);
            else
                Projection = Matrix.OrthoLH(windowsize.Width * radius / 500, windowsize.Height * radius / 500, znear, zfar);

            // フラクタムカリング用に視体積の角の位置を計算しておく
            frustumCorner.Z = zfar;
            // For fov π/6 and zfar 1000, Y is about 268 (tan(π/12) ≈ 0.268) and X is that times
            // Aspect.
            frustumCorner.Y = (float)(Math.Tan(fov / 2) * zfar);
            frustumCorner.X = (float)(Math.Tan(fov / 2) * zfar * Aspect);
        }
        public void UpdateProjectionMatrix()
        {
            UpdateProjectionMatrixWithoutEvent();
            OnUpdate();
        }

        //カメラ平行移動
        public void Move(int x, int y)
        {
            // Each input unit pans 0.1 along the screen axes, and the delta is turned by -zangle
            // so a drag follows the rolled view. With zangle 0, x = 10 moves cameramove 1 unit
            // along the right vector.
            var move = Vector3.UnitX * x * 0.1f + Vector3.UnitY * y * 0.1f;
            move = Vector3.TransformCoordinate(move, Matrix.RotationZ((float)(-zangle)));

            // Right is perpendicular to up and to the eye offset, and screen-up is rebuilt from
            // the offset and right, so the pan stays in the plane perpendicular to the eye offset.
            var right = Vector3.Normalize(Vector3.Cross(UpVector, position));

            cameramove += right * move.X + Vector3.Normalize(Vector3.Cross(position, right)) * move.Y;
            UpdateViewMatrix();
        }
        //カメラ平行移動
        public void SetMove(Vector3 _move)
        {
            cameramove = _move;
            UpdateViewMatrix();
        }
        //カメラ座標の更新
        public void UpdateView(Vector3 _position, Quaternion _rotate, Vector3 _targetRote, float _radius, float _fov, Matrix _relationMatrix)
        {
            // The quaternion's X, Y and Z are read directly as phi, theta and zangle, and W is not
            // used; phi passes through UpdatePhi before it is kept.
            cameramove = _position;

            phi = _rotate.X;
            UpdatePhi();
            theta = _rotate.Y;
            zangle = _rotate.Z;

            targetRotate = _targetRote;

            relationMatrix = _relationMatrix;
            // Radius magnitudes below 0.01 are pushed out to ±0.01 with their sign kept, and an
            // exact 0 becomes 0.01, the same rule the Radius setter uses.
            if (_radius < 0.01 && _radius >= 0.0)
                radius = 0.01f;
            else if (_radius > -0.01 && _radius < 0.0)
                radius = -0.01f;
            else
                radius = _radius;

            // The projection is rebuilt only when fov changes, and without raising Update.
            if (fov != _fov)
            {
                //fovによって綺麗に角度を保存する処理
                fov = _fov;
                fovAdjust = (float)(Math.Tan(Math.PI / 8) / Math.Tan(fov / 2));
                UpdateProjectionMatrixWithoutEvent();
            }
            // move holds cameramove expressed back in the frame before the phi and theta turn.
            move = Vector3.TransformCoordinate(cameramove,
                            Matrix.Invert(Matrix.RotationX((float)(-phi)) * Matrix.RotationY((float)(-theta))));
            // UpdateView raises no Update event for either matrix.
            UpdateViewMatrixWithoutEvent();
        }

        //カメラ座標の更新
        public CameraFrameData UpdateViewFromOculusRift(Quaternion rote,Vector3 prote, Vector3 _position, Matrix _adjust, bool record)
        {
            // Overwrites the pan offset; the rotation axis is then read with its Y mirrored in
            // both branches.
            cameramove = _position;

            // Flips the position left by the previous view update; the record branch then replaces
            // it.
            if (radius < 0)
                position = -position;

            var axis = rote.Axis;
            // In record mode View is left untouched. The mirrored-axis rotation becomes XYZ Euler
            // angles through MatrixMath.GetThetaXYZ, and the eye offset is rebuilt from the prote
            // angles. The returned frame carries the negated shift of the look point plus those
            // angles.
            if (record)
            {
                axis.Y = -axis.Y;
                Vector3 rotate;
                MatrixMath.GetThetaXYZ(Matrix.RotationAxis(axis, rote.Angle), out rotate);
                //記録の場合
                Matrix adjust = Matrix.RotationZ(prote.Z) * Matrix.RotationX(prote.X) * Matrix.RotationY(prote.Y);
                position = Vector3.TransformCoordinate(Vector3.UnitZ * Radius, adjust);

                axis=Vector3.Normalize(Vector3.TransformCoordinate(axis, Matrix.RotationZ(prote.Z) * Matrix.RotationX(-prote.X) * Matrix.RotationY(-prote.Y)));
                Matrix m1 = Matrix.RotationAxis(axis, rote.Angle);

                // Turns the eye-to-center vector about the eye by m1 and adds the offset back; a
                // zero angle makes m1 the identity and result the zero vector.
                Vector3 result = Vector3.TransformCoordinate(-position, m1) + (position);
                return new CameraFrameData(CameraBoneType.Camera, 0, 0, -result, rotate, Vector3.Zero, 0, 0);
            }
            //録画以外
            axis.Y = -axis.Y;
            // Outside record mode, the mirrored axis is turned by the camera's own roll, pitch and
            // yaw, so the rotation applies relative to the current view.
            axis = Vector3.TransformCoordinate(axis, Matrix.RotationZ((float)zangle) * Matrix.RotationX((float)(-phi)) * Matrix.RotationY((float)(-theta)));

            Matrix m = Matrix.RotationAxis(axis, rote.Angle);

            // With a zero angle dir is zero and Center equals cameramove.
            var dir = Vector3.TransformCoordinate(-position, m) + position;
            Center = (cameramove + dir);
            UpVector = Vector3.TransformCoordinate(
              Vector3.UnitY, Matrix.RotationZ((float)zangle) * Matrix.RotationX((float)(-phi)) * Matrix.RotationY((float)(-theta)) * m); 
            // This eye and look point leave out targetRotate and FollowMove, which
            // UpdateViewMatrixWithoutEvent adds, and the returned frame is a default value.
            View = Matrix.LookAtLH(position + cameramove, Center, UpVector);
            return new CameraFrameData();
        }

        /// <summary>
        /// SetProjection and SetView replace the stored matrix directly without raising Update; the
        /// next Update…Matrix call recomputes it from the camera state.
        /// </summary>
        public void SetProjection(Matrix proj)
        {
            Projection = proj;
        }

        public void SetView(Matrix view)
        {
            View = view;
        }

        /// <summary>
        /// When phi lies at or within 1e-7 past a multiple of π/2 (on the side away from zero,
        /// since % keeps the sign), it is set 1e-5 below that multiple: π/2 becomes π/2 - 1e-5, 0
        /// becomes -1e-5 and -π/2 becomes -π/2 - 1e-5.
        /// </summary>
        protected void UpdatePhi()
        {
            const double DeltaPhi = 1e-5;

            if (Math.Abs(phi % (Math.PI / 2)) < 1e-7)
                phi = (int)(phi / (Math.PI / 2)) * (Math.PI / 2) - DeltaPhi;
        }
        /// <summary>
        /// Raises Update with the camera as sender; every Update…Matrix call without the
        /// WithoutEvent suffix ends here.
        /// </summary>
        protected virtual void OnUpdate()
        {
            if (Update != null)
                Update(this, EventArgs.Empty);
        }

        #region プロパティ

        /// <summary>
        /// 描画の最短距離
        /// </summary>
        public float ZNear
        {
            get { return znear; }
            // ZNear, ZFar and Aspect each rebuild only the projection and raise Update.
            set
            {
                znear = value;
                UpdateProjectionMatrix();
            }
        }
        /// <summary>
        /// 描画の最長距離
        /// </summary>
        public float ZFar
        {
            get { return zfar; }
            set
            {
                zfar = value;
                UpdateProjectionMatrix();
            }
        }

        /// <summary>
        /// Storing a size rebuilds nothing; the orthographic width and height pick it up on the
        /// next projection update.
        /// </summary>
        public Size WindowSize
        {
            get { return windowsize; }
            set { windowsize = value; }
        }
        /// <summary>
        /// カメラの画角
        /// </summary>
        public float Fov
        {
            get { return fov; }
            // Recomputes fovAdjust as described on the field and raises Update twice, once for
            // each matrix rebuild.
            set
            {
                fov = value;
                fovAdjust = (float)(Math.Tan(Math.PI / 8) / Math.Tan(fov / 2));
                UpdateProjectionMatrix();
                UpdateViewMatrix();
            }
        }

        public float Aspect
        {
            get { return aspect; }
            set
            {
                aspect = value;
                UpdateProjectionMatrix();
            }
        }
        /// <summary>
        /// 視体積の角の位置
        /// </summary>
        public Vector3 FrustumCorner
        {
            get { return frustumCorner; }
        }

        public double Theta
        {
            get { return theta; }
            set
            {
                theta = value;
                UpdateViewMatrix();
            }
        }
        public double Phi
        {
            get { return phi; }
            // The value passes through UpdatePhi, so a multiple of π/2 is stored slightly offset
            // and Phi may not read back what was set.
            set
            {
                phi = value;
                UpdatePhi();
                UpdateViewMatrix();
            }
        }
        public double ZAngle
        {
            get { return zangle; }
            set
            {
                zangle = value;
                UpdateViewMatrix();
            }
        }
        public float Radius
        {
            get
            {
                return radius;
            }

            // The same clamp as in UpdateView: 0.005 becomes 0.01 and -0.005 becomes -0.01.
            set
            {
                if (value < 0.01 && value >= 0.0)
                    radius = 0.01f;
                else if (value > -0.01 && value < 0.0)
                    radius = -0.01f;
                else
                    radius = value;
                UpdateViewMatrix();
            }
        }
        public Vector3 Position
        {
            get { return position; }
        }
        public Vector3 NoFovPosition
        {
            get { return nofovPosition; }
        }
        /// <summary>
        /// World-space eye as the view uses it: the orbit offset plus the three parts of Center.
        /// </summary>
        public Vector3 GlobalPosition
        {
            get { return position + cameramove + targetRotate + FollowMove; }
        }

        public bool Perspective
        {
            get { return perspective; }
            // Rebuilds the projection without raising Update, so listeners hear of the switch only
            // through a later event.
            set
            {
                perspective = value;
                UpdateProjectionMatrixWithoutEvent();
            }
        }
        public string InformationText
        {
            // Angles are shown in degrees. The Japanese text subtracts 180 from theta and the
            // English one does not, so the default theta π reads 0.0 and 180.0 respectively.
            get
            {
                if (SystemController.Language == Language.ja)
                    return "中心 X:" + cameramove.X.ToString("0.000") + " Y:" + cameramove.Y.ToString("0.000") + " Z:" + cameramove.Z.ToString("0.000") +
                        Environment.NewLine + "角度 X:" + (phi * 180 / System.Math.PI).ToString("0.0") +
                        " Y:" + ((theta * 180 / System.Math.PI) - 180).ToString("0.0") + " Z:" + (zangle * 180 / System.Math.PI).ToString("0.0") +
                        " 距離 " + radius.ToString("0.0");
                else
                    return "Center X:" + cameramove.X.ToString("0.000") + " Y:" + cameramove.Y.ToString("0.000") + " Z:" + cameramove.Z.ToString("0.000") +
                        Environment.NewLine + "Angle X:" + (phi * 180 / System.Math.PI).ToString("0.0") +
                        " Y:" + (theta * 180 / System.Math.PI).ToString("0.0") + " Z:" + (zangle * 180 / System.Math.PI).ToString("0.0") +
                        " Distance " + radius.ToString("0.0");
            }
        }
        #endregion
    }
}
