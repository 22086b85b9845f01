/*
 * Soft body shapes, TriMesh or Rope, and flags with distinct bits 1, 2 and 4.
 */
namespace MikuMikuMoving
{
    internal enum SoftBodyFigureType
    {
        TriMesh,
        Rope
    }

    internal enum SoftBodyFlag
    {
        BLink = 1,
        Cluster = 2,
        Linked = 4
    }
}
