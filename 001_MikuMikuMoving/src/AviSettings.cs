/*
 * Settings object for AVI output: output file, image size, frame rate, start and end frame,
 * transparency, sound and a filter name, all as settable auto-properties. It can be filled
 * property by property after the empty constructor, or all at once through the eight-argument one.
 * No value is checked here, not even a start frame that comes after the end frame.
 */
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// AVI出力の設定状態
    /// </summary>
    public class AviSettings
    {
        /// <summary>
        /// 出力ファイル名
        /// </summary>
        public string OutputFileName { get; set; }
        /// <summary>
        /// 出力画像サイズ
        /// </summary>
        public Size Size { get; set; }
        /// <summary>
        /// 出力フレームレート
        /// </summary>
        public double FrameRate { get; set; }

        /// <summary>
        /// 開始フレーム
        /// </summary>
        public long StartFrame { get; set; }
        /// <summary>
        /// 終了フレーム
        /// </summary>
        public long EndFrame { get; set; }
        /// <summary>
        /// フレームの透過を許すか
        /// </summary>
        public bool Transparent { get; set; }
        /// <summary>
        /// 音声の出力設定
        /// </summary>
        public bool Wave { get; set; }

        public string FilterName { get; set; }

        public AviSettings()
        {
        }

        /// <summary>
        /// Copies each argument into its property in order; _trans goes to Transparent and _wave to
        /// Wave.
        /// </summary>
        public AviSettings(string _outputFileName, Size _size, double _frameRate, long _start, long _end, bool _trans, bool _wave, string _filterName)
        {
            this.OutputFileName = _outputFileName;
            this.Size = _size;
            this.FrameRate = _frameRate;
            this.StartFrame = _start;
            this.EndFrame = _end;
            this.Transparent = _trans;
            this.Wave = _wave;
            this.FilterName = _filterName;
        }

    }

}
