/*
 * Declares an empty class whose only member is a parameterless constructor that does nothing.
 */
namespace MikuMikuMoving
{
    class ISequenceObject
    {
        public ISequenceObject()
        {
        }
    }
}
