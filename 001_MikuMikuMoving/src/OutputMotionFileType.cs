/*
 * Choice between the two motion output formats, VMD and MVD; VMD is zero.
 */
namespace MikuMikuMoving
{
    internal enum OutputMotionFileType
    {
        VMD,
        MVD
    }
}
