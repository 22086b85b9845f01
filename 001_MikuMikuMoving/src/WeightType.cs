/*
 * Weight kinds BDEF1 through QDEF, numbered 0 to 4 by member order.
 */
namespace MikuMikuMoving
{
    internal enum WeightType
    {
        BDEF1,
        BDEF2,
        BDEF4,
        SDEF,
        QDEF
    }
}
