/*
 * Bit flags describing a bone's abilities and inherited transforms; a bone's value can combine
 * several flags with bitwise OR.
 */
using System.Windows.Forms;


namespace MikuMikuMoving
{
    enum BoneType
    {
        NONE = 0,
        LinkTargetByBoneIndex= 0x0001,
        Rotate  = 0x0002,      //回転可能
        XYZ = 0x0004,          //移動可能
        Draw = 0x0008,
        Operatable = 0x0010,

        IK = 0x0020,
        IK_Child = 0x0040,

        /// <summary>
        /// Unvisible and InhereLocalRotate share 0x0080, so a test for either bit also matches the
        /// other.
        /// </summary>
        Unvisible= 0x0080,
        InhereLocalRotate = 0x0080,//PMX: ローカル付与

        InhereRotate  = 0x0100,//回転付与
        InhereXYZ = 0x0200,    //移動付与
        FixAxis = 0x0400,      //軸固定（スカートや髪など）

        LocalAxis = 0x0800,  //ローカル軸（捩り付与や腕系）

        TransformAfterPhysics = 0x1000,//物理演算後に更新
        ParentTransform = 0x2000      //外部親による変形を受けるフラグ
    }
}
