/*
 * Holds the measured layout of one caption column: its word width, the tallest height when an
 * entry spans two lines, the largest ascent above the baseline, its horizontal alignment, and its
 * start and end positions. The struct only stores these values. Nothing here computes or checks
 * them.
 */
using System.Windows.Forms;

namespace MikuMikuMoving
{
    public struct CaptionColumnData
    {
        /// <summary>
        /// "start"という単語(1単語分)の合計幅
        /// </summary>
        public float width;
        /// <summary>
        /// "start\n出発"みたいに2行になってる場合の最大高さ
        /// </summary>
        public float maxHeight;
        /// <summary>
        /// ベースラインから上の最大行
        /// </summary>
        public float maxAsent;
        /// <summary>
        /// Leftの時はLeft、Rightの時はRightが入ります
        /// </summary>
        public HorizontalAlignment align;
        /// <summary>
        /// 開始
        /// </summary>
        public float start;
        /// <summary>
        /// 終了
        /// </summary>
        public float end;

        public CaptionColumnData(float _width,float _maxHeight,float _maxAsent,HorizontalAlignment _align,float _start,float _end)
        {
            width = _width;
            maxHeight = _maxHeight;
            maxAsent = _maxAsent;
            align = _align;
            start = _start;
            end = _end;
        }
    }
}
