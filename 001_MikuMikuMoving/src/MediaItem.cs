using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// メディアにアクセスするためのクラス
    /// </summary>
    class MediaItem
    {
        /// <summary>
        /// Wraps one MediaFile. StartSec is kept separately from the file's own StartTime.
        /// </summary>
        private MediaFile media;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MediaItem()
        {
        }

        /// <summary>
        /// メディアファイルを開く
        /// </summary>
        /// <param name="filename">メディアへのパス</param>
        /// <returns>正常終了したらtrue</returns>
        public bool Open(string filename)
        {
            return false;
        }
        /// <summary>
        /// メディアファイルを開く
        /// </summary>
        /// <param name="filename">メディアへのパス</param>
        /// <param name="movieControl">メディアを表示するコントロール</param>
        /// <returns>正常終了したらtrue</returns>
        public bool Open(string filename, Control movieControl)
        {
            return false;
        }

        /// <summary>
        /// メディアファイルのインスタンス
        /// </summary>
        public MediaFile Media
        {
            get { return media; }
        }

        /// <summary>
        /// メディアファイル名
        /// </summary>
        public string FileName
        {
            // Throws NullReferenceException while media is null.
            get { return media.FilePath; }
        }

        /// <summary>
        /// ビデオの再生開始までの時間
        /// </summary>
        public long StartSec { get; set; }
    }
}
