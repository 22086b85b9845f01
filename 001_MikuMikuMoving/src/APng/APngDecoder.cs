/*
 * Enums for how an animated PNG frame is blended and disposed; implicit values start at zero.
 */
namespace MikuMikuMoving.APng
{
    internal enum ApngBlendOperation
    {
        Source,
        Over
    }

    internal enum ApngDisposeOperation
    {
        None,
        Background,
        Previous
    }
}
