/*
 * Holds one keyframe of a character model's display settings. These are the visibility, blending,
 * shadow and scale fields from MotionPropertyData, plus physics switches, edge width and colour,
 * one on/off flag per IK and a list of RelatedData entries. The two-count constructor builds
 * defaults sized by the IK count and the related-entry count, while the full constructor stores
 * the given arrays as they are. Clone copies both arrays element by element before calling the
 * full constructor, so the copy can be edited without touching the original. Name always reports
 * the static PropertyName.
 */
using System;
using SlimDX;

namespace MikuMikuMoving
{
    [Serializable]
    class CharacterPropertyData : MotionPropertyData
    {
        /// <summary>
        /// Display names for this property row; they are static, so changing one changes it for
        /// every instance.
        /// </summary>
        public static string PropertyName = "表示･IK";
        public static string EnglishPropertyName = "Disp,IK";

        /// <summary>
        /// 物理演算のあり
        /// </summary>
        public bool physics;
        /// <summary>
        /// 物理演算靜止モード
        /// </summary>
        public bool physicsStillMode;
        /// <summary>
        /// エッジ幅
        /// </summary>
        public float edgeWidth;
        /// <summary>
        /// エッジカラー
        /// </summary>
        public Color4 edgeColor;
        /// <summary>
        /// Ｉｋのオン/オフ
        /// </summary>
        public bool[] ikEnableList;

        /// <summary>
        /// Defaults: visible, shadow and physics on, scale and edge width 1, every IK enabled, and
        /// every related entry set to -1 IDs with interpolation off. For example, ikcount 3 gives
        /// {true, true, true}.
        /// </summary>
        public CharacterPropertyData(int ikcount, int relatedcount)
            : base(-1, 0)
        {
            visible = true;
            addBlending = false;
            shadow = true;
            edgeWidth = 1.0f;
            scale = 1.0f;
            physics = true;
            physicsStillMode = false;
            edgeColor = new Color4(1.0f, 0.0f, 0.0f, 0.0f);
            ikEnableList = new bool[ikcount];
            for (int i = 0; i < ikEnableList.Length; i++)
            {
                ikEnableList[i] = true;
            }

            relatedList = new RelatedData[relatedcount];
            for (int i = 0; i < relatedList.Length; i++)
            {
                relatedList[i] = new RelatedData(-1, -1, -1, false);
            }
        }

        /// <summary>
        /// キーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        /// <param name="_visible"></param>
        /// <param name="_physics"></param>
        public CharacterPropertyData(int _modelid, long _frameNumber, bool _visible, bool _addblending, bool _shadow, bool _physics, bool _physicsNoMove, float _edgewidth, Color4 _edgecolor, float _scale, bool[] _ikenablelist, RelatedData[] _relatedlist)
            : base(_modelid, _frameNumber)
        {
            visible = _visible;
            addBlending = _addblending;
            shadow = _shadow;
            physics = _physics;
            physicsStillMode = _physicsNoMove;
            edgeWidth = _edgewidth;
            edgeColor = _edgecolor;
            scale = _scale;
            // The arrays are kept by reference, so later changes the caller makes to them show up
            // in this key.
            ikEnableList = _ikenablelist;
            relatedList = _relatedlist;
        }

        public override PropertyData Clone()
        {
            bool[] ikenablelist = new bool[ikEnableList.Length];
            for (int i = 0; i < ikenablelist.Length; i++)
            {
                ikenablelist[i] = ikEnableList[i];
            }

            RelatedData[] rdlist = new RelatedData[relatedList.Length];
            for (int i = 0; i < rdlist.Length; i++) {
                // RelatedData is a struct, so this assignment copies the entry rather than sharing
                // it.
                rdlist[i] = relatedList[i];
            }

            return new CharacterPropertyData(ModelID, frameNumber, visible, addBlending, shadow, physics, physicsStillMode, edgeWidth, edgeColor, scale, ikenablelist, rdlist){
                Selected = Selected
            };

        }
        public override FrameData FrameDataClone()
        {
            return Clone();
        }

        public override string Name
        {
            get
            {
                return PropertyName;
            }
            // base.Name resolves to PropertyData's setter, which is empty, so an assigned name is
            // dropped.
            set
            {
                base.Name = value;
            }
        }

    }
}
