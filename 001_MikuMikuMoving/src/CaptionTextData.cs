/*
 * Bundles one caption text run with its color, font and horizontal alignment. At construction it
 * also computes how far the font rises above the baseline.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// キャプションのテキスト情報を一塊に表したクラス
    /// </summary>
    public struct CaptionTextData
    {
        /// <summary>
        /// テキスト
        /// </summary>
        public string text;
        /// <summary>
        /// 色
        /// </summary>
        public Color color;
        /// <summary>
        /// フォント
        /// </summary>
        public Font font;
        /// <summary>
        /// ベースラインから上
        /// </summary>
        public float asent;
        /// <summary>
        /// 横位置
        /// </summary>
        public HorizontalAlignment align;

        public CaptionTextData(string _text, Color _color, Font _font,HorizontalAlignment _alignment)
        {
            text = _text;
            color = _color;
            font = _font;
            align = _alignment;

            FontFamily family = font.FontFamily;
            // The ascent is the font's cell ascent scaled from design units to the units of
            // GetHeight, using the ratio height / line spacing. Example: height 15, line spacing
            // 2000 and cell ascent 1600 give 15 / 2000 * 1600 = 12. A null font throws at the line
            // above.
            asent = _font.GetHeight() / family.GetLineSpacing(_font.Style) * family.GetCellAscent(_font.Style);

        }
    }
}
