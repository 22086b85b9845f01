/*
 * Morph kinds with distinct power-of-two values, so kinds combine by OR: Vertex | Bone is 6.
 */
namespace MikuMikuMoving
{
    internal enum MorphType
    {
        Group = 1,
        Vertex = 2,
        Bone = 4,
        UV = 8,
        UV1 = 0x10,
        UV2 = 0x20,
        UV3 = 0x40,
        UV4 = 0x80,
        Material = 0x100,
        Flip = 0x200,
        Impulse = 0x400
    }
}
