/*
 * Panel kinds as power-of-two bits, so sets combine by OR: Base | Eyes is 5.
 */
namespace MikuMikuMoving
{
    internal enum PanelType
    {
        None = 0,
        Base = 1,
        Brow = 2,
        Eyes = 4,
        Mouse = 8,
        Etc = 0x10,
        Bone = 0x20
    }
}
