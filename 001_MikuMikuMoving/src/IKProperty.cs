using System.Collections.Generic;

namespace MikuMikuMoving
{
    /// <summary>
    /// VMDの表示・IKキーフレーム1つ分 (IK名ごとの有効フラグ)
    /// </summary>
    class IKProperty
    {
        public uint frameNumber;
        public bool display;
        /// <summary>
        /// Keyed by IK name, so each IK has at most one enabled flag per keyframe.
        /// </summary>
        public Dictionary<string, bool> iklist = new Dictionary<string, bool>();
    }
}
