/*
 * Enumerations for the kinds of keyframe data, BVH channels and camera parts, plus delegates that
 * pass a FrameData to handlers.
 */
namespace MikuMikuMoving
{
    internal enum FrameItemType
    {
        None,
        Bone,
        Morph,
        Camera,
        Light,
        CharacterProperty,
        AccessoryProperty,
        CameraProperty,
        LightProperty,
        EffectProperty,
        ProjectProperty,
        FilterProperty,
    }

    internal enum BvhChannelType
    {
        XPosition,
        YPosition,
        ZPosition,
        XRotation,
        YRotation,
        ZRotation,
    }

    internal enum CameraBoneType
    {
        Camera = 1,
        Target = 2,
    }

    internal enum CameraKeyType
    {
        None,
        Camera,
        Property,
    }

    /// <summary>
    /// Bit flags; All is Bone | Morph | Property, which is 7, so columns can be combined or tested
    /// with bitwise AND.
    /// </summary>
    public enum EditColumnType
    {
        None = 0,
        Bone = 1,
        Morph = 2,
        Property = 4,
        All = Bone | Morph | Property,
    }

    internal delegate void FrameDataEventHandler(FrameData framedata);

    /// <summary>
    /// Identifies the frame by model id plus the bidx and sidx indices, alongside the frame data.
    /// </summary>
    internal delegate void FrameDataHandler(int modelid, int bidx, int sidx, FrameData framedata);
}
