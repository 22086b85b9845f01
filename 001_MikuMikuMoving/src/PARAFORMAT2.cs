/*
 * Managed mirror of the native paragraph-format structure. With sequential layout, the field order
 * and widths must match the native struct exactly, and rgxTabs must be an array of exactly 32 ints
 * when the struct is marshalled.
 */
using System.Runtime.InteropServices;

namespace MikuMikuMoving
{
    /// <summary>
    /// Win32 PARAFORMAT2 for EM_SETPARAFORMAT (188 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PARAFORMAT2
    {
        /// <summary>
        /// cbSize carries the structure's byte size, which the control reads to tell which version
        /// of the structure it was given.
        /// </summary>
        public uint cbSize;
        public uint dwMask;
        public short wNumbering;
        public short wEffects;
        public int dxStartIndent;
        public int dxRightIndent;
        public int dxOffset;
        public short wAlignment;
        public short cTabCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] rgxTabs;
        public int dySpaceBefore;
        public int dySpaceAfter;
        public int dyLineSpacing;
        public short sStyle;
        public byte bLineSpacingRule;
        public byte bOutlineLevel;
        public short wShadingWeight;
        public short wShadingStyle;
        public short wNumberingStart;
        public short wNumberingStyle;
        public short wNumberingTab;
        public short wBorderSpace;
        public short wBorderWidth;
        public short wBorders;
    }
}
