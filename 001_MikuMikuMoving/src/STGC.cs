/*
 * Bit flags combined by OR; Default is zero, Overwrite | Consolidate is 9.
 */
namespace MikuMikuMoving
{
    using System;

    [Flags]
    internal enum STGC
    {
        Default = 0,
        Overwrite = 1,
        OnlyIfCurrent = 2,
        DangerouslyCommitMerelyToDiskCache = 4,
        Consolidate = 8
    }
}
