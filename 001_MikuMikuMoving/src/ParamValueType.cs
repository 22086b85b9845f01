/*
 * Value types a parameter can hold, with explicit numbers 0 to 7 and None as zero.
 */
namespace MikuMikuMoving
{
    using System;

    internal enum ParamValueType
    {
        None = 0,
        Boolean = 1,
        Int = 2,
        String = 3,
        Float = 4,
        Float2 = 5,
        Float3 = 6,
        Float4 = 7
    }
}
