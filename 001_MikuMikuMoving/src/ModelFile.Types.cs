/*
 * Enumerations for model and accessory file kinds, object kinds, text encodings, material morph
 * modes and rigid-body physics settings, plus delegates for index reading and model object events.
 */
using System.Windows.Forms;

namespace MikuMikuMoving
{
    public enum AccessoryFileType
    {
        XFile,
        MQO,
        FBX,
        Pmd,
    }

    internal enum ModelObjectType
    {
        Character,
        Accessory,
        Camera,
        Light,
        Effect,
        Project,
        Dummy,
        Media,
        BgPicture,
        BgMovie,
    }

    internal enum EncodeType
    {
        UTF16,
        UTF8,
    }

    internal enum MaterialMorphType
    {
        Multiple,
        Adding,
    }

    internal enum JointType
    {
        Spring6DOF,
        SixDOF,
        P2P,
        ConeTwist,
        Slider,
        Hinge,
    }

    /// <summary>
    /// Three physics modes: static, dynamic, and a combined static-dynamic mode.
    /// </summary>
    internal enum DynamicsType
    {
        Static,
        Dynamic,
        StaticDynamic,
    }

    internal enum AeroModel
    {
        V_Point,
        V_TwoSided,
        V_OneSided,
        F_TwoSided,
        F_OneSided,
    }

    /// <summary>
    /// Reads one index from data starting at byte offset start, so callers can pick a reader that
    /// matches the index size the file uses.
    /// </summary>
    internal delegate int IndexConverter(byte[] data, int start);

    internal delegate void ModelObjectEventHandler(ModelObject obj);

    /// <summary>
    /// Has the same signature as ModelObjectEventHandler but is a separate delegate type, so the
    /// two cannot be assigned to each other.
    /// </summary>
    internal delegate void ModelObjectControlEventHandler(ModelObject obj);
}
