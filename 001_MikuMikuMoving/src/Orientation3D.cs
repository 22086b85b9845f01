/*
 * Public enum of None, Center, and X, Y and Z members for each of the Rrote, Arote and Move
 * groups.
 */
namespace MikuMikuMoving
{
    public enum Orientation3D
    {
        None,
        Rrote_X,
        Rrote_Y,
        Rrote_Z,
        Center,
        Arote_X,
        Arote_Y,
        Arote_Z,
        Move_X,
        Move_Y,
        Move_Z
    }
}
