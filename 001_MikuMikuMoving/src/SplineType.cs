/*
 * Public curve kind: None, the zero default, or Bezier.
 */
namespace MikuMikuMoving
{
    public enum SplineType
    {
        None,
        Bezier
    }
}
