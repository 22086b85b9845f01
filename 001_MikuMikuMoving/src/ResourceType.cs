/*
 * Resource storage kinds Normal, Compressed or Crypted, with Normal as zero.
 */
namespace MikuMikuMoving
{
    internal enum ResourceType
    {
        Normal,
        Compressed,
        Crypted
    }
}
