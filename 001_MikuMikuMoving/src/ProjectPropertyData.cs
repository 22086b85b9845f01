/*
 * Holds one keyframe of project-wide settings: self-shadow mode, distance and depth, a gravity
 * vector and strength, and a noise flag. The empty constructor gives the starting values, and the
 * full one stores its arguments. Clone passes every field back through the full constructor and
 * copies the selection state. Name always reports the static PropertyName.
 */
using System;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// プロジェクトプロパティ情報
    /// </summary>
    [Serializable]
    class ProjectPropertyData : PropertyData
    {
        /// <summary>
        /// Static display names, shared by every instance.
        /// </summary>
        public static string PropertyName = "全体";
        public static string PropertyEnglishName = "Project";

        public SelfShadowMode SelfShadowMode;
        public float SelfShadowDistance;
        public float SelfShadowDeep;
        public Vector3 GravityVector;
        public float Gravity;
        public bool Noise;

        public ProjectPropertyData()
            : base(-1, 0)
        {
            SelfShadowMode = SelfShadowMode.Default;
            SelfShadowDistance = 1.0f;
            SelfShadowDeep = 1.0f;
            GravityVector = -Vector3.UnitY;
            Gravity = 9.8f;
            Noise = false;
        }

        /// <summary>
        /// キーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        public ProjectPropertyData(int _modelid, long _frameNumber, SelfShadowMode _selfshadowMode, float _selfshadowDist, float _selfshadowDeep, Vector3 _gravityvector, float _gravity, bool _noise)
            : base(_modelid, _frameNumber)
        {
            SelfShadowMode = _selfshadowMode;
            SelfShadowDistance = _selfshadowDist;
            SelfShadowDeep = _selfshadowDeep ;
            GravityVector = _gravityvector;
            Gravity = _gravity;
            Noise = _noise;
        }

        public override PropertyData Clone()
        {
            return new ProjectPropertyData(ModelID, frameNumber, SelfShadowMode, SelfShadowDistance, SelfShadowDeep, GravityVector, Gravity, Noise)
            {
                Selected = Selected
            };

        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }

        public override string Name {
            get
            {
                return PropertyName;
            }
            // base.Name resolves to PropertyData's empty setter, so an assigned name is dropped.
            set
            {
                base.Name = value;
            }
        }

    }
}
