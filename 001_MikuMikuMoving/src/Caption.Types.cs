/*
 * Holds the data types for captions and the delegate shapes that caption code uses to raise events
 * and draw text. CaptionData holds timing, position, font, colour, border, rotation and text for
 * one caption.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// Marked Serializable, so every field here, including Rtf and Text, is part of a serialized
    /// caption.
    /// </summary>
    [Serializable]
    public struct CaptionData
    {
        public long StartTime;
        public long Duration;
        public long FadeInTime;
        public long FadeOutTime;

        public Vector3 RelatedLocation;
        
        public string FontFamilyName;
        public FontStyle FontStyle;
        public float RelatedFontSize;
        public bool DrawShadow;
        public float ShadowDistance;
        public float Alpha;
        public float LineSpace;
        public float LetterSpace;

        public Color TextColor;
        public bool DrawTextBorder;
        public float TextBorderWeight;
        public Color TextBorderColor;

        public float Rotate;

        public HorizontalAlignment HorizontalAlignment;

        public string Rtf;
        public string Text;
    }

    /// <summary>
    /// A font family with style switches, kept as separate booleans rather than one FontStyle
    /// value.
    /// </summary>
    internal struct FontData
    {
        public FontFamily Family;
        public bool Bold;
        public bool Italic;
        public bool StrikeOut;
        public bool Underline;
    }

    internal delegate void CaptionEventHandler(Caption caption);

    /// <summary>
    /// withoutUndo tells the handler whether to skip recording an undo step.
    /// </summary>
    internal delegate void CaptionBoolEventHandler(Caption caption, bool withoutUndo);

    /// <summary>
    /// Called to draw one piece of caption text at index idx, with its position and size on g.
    /// </summary>
    internal delegate void CaptionStringHandler(Graphics g, CaptionTextData s, int idx, PointF position, SizeF size);
}
