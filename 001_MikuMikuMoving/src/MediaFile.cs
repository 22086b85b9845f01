/*
 * Wraps a DirectShow filter graph for one media file placed on the timeline at StartTime, with
 * times counted in units of 1/10,000,000 s and LocalStartTime..LocalEndTime trimming the part of
 * the file used. Open builds the graph, reads the length and builds a display waveform from every
 * 10th sample frame, keeping the loudest channel scaled to about −1..1 and cached per path in the
 * static manager. Sound and GetCurrentPosition convert between timeline and file time. COM fields
 * are not serialized, so deserialized or cloned instances have no graph, and Sound, Stop and
 * SetSoundVolume do nothing.
 */
using System;
using DirectShowLib;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// A volume level at a position; the file-path constructor creates two, at 0 and at Duration,
    /// both 1.0.
    /// </summary>
    [Serializable]
    struct VolumeFrame
    {
        public long position;
        public float volume;
        public VolumeFrame(long _position, float _volume)
        {
            this.position = _position;
            this.volume = _volume;
        }
    }

    /// <summary>
    /// メディアファイル
    /// </summary>
    [Serializable]
    partial class MediaFile : IDisposable
    {
        /// <summary>
        /// ボリューム
        /// </summary>
        public VolumeFrame[] volumeList;
        /// <summary>
        /// 再生開始時間[単位:10e-7秒]
        /// </summary>
        public long StartTime { get; set; }
        /// <summary>
        /// 切り取り開始位置[単位:10e-7秒]
        /// </summary>
        public long LocalStartTime { get; set; }
        /// <summary>
        /// 切り取り終了位置[単位:10e-7秒]
        /// </summary>
        public long LocalEndTime { get; set; }
        /// <summary>
        /// フィルタグラフ
        /// </summary>
        [NonSerialized]
        protected FilterGraph filterGraph;
        /// <summary>
        /// メディアコントロール
        /// </summary>
        [NonSerialized]
        protected IMediaControl mediaControl;
        /// <summary>
        /// メディアシーク
        /// </summary>
        [NonSerialized]
        protected IMediaSeeking mediaSeeking;
        /// <summary>
        /// Waveデータ
        /// </summary>
        [NonSerialized]
        public MediaWave WaveData;
        /// <summary>
        /// Waveデータ間引き率
        /// </summary>
        public const int Reduction = 10;

        /// <summary>
        /// Waveデータ管理
        /// </summary>
        public static MediaWaveManager manager;

        static MediaFile()
        {
            // One manager shared by all instances, so a waveform decoded for a path is reused by
            // every MediaFile that opens that path.
            manager = new MediaWaveManager();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MediaFile()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filename">メディアファイルへのパス</param>
        /// <param name="_starttime">再生開始時間[単位:10e-7秒]</param>
        public MediaFile(string filename, long _starttime)
        {
            // A missing file leaves FilePath null, no graph and volumeList null.
            if (System.IO.File.Exists(filename))
            {
                this.StartTime = _starttime;
                Open(filename);
                this.Volume = 1.0f;

                // The two volume points span the trimmed length, which right after Open is the
                // whole file.
                this.volumeList = new VolumeFrame[2];
                this.volumeList[0] = new VolumeFrame(0, 1.0f);
                this.volumeList[1] = new VolumeFrame(this.Duration, 1.0f);
            }
            else this.FilePath = null;
        }

        public MediaFile Clone()
        {
            // Built with the empty constructor, so the copy has no filter graph and cannot play;
            // WaveData is shared, not decoded again.
            MediaFile newmedia = new MediaFile();

            newmedia.StartTime = this.StartTime;

            newmedia.IsVideo = this.IsVideo;

            newmedia.FilePath = this.FilePath;
            newmedia.FileName = this.FileName;

            newmedia.LocalStartTime = this.LocalStartTime;
            newmedia.LocalEndTime = this.LocalEndTime;
            newmedia.MediaDuration = this.MediaDuration;

            //メディアデータ
            newmedia.WaveData = this.WaveData;

            newmedia.Volume = this.Volume;

            // volumeList must be non-null here; its elements are structs, so the new array is
            // independent of this instance's array.
            newmedia.volumeList = new VolumeFrame[this.volumeList.Length];
            for (int i = 0; i < newmedia.volumeList.Length; i++)
            {
                newmedia.volumeList[i] = this.volumeList[i];
            }

            return newmedia;
        }

        #region property

        /// <summary>
        /// 音声フォーマット
        /// </summary>
        public MediaWaveFormat WaveFormat { get; protected set; }
        /// <summary>
        /// ビデオを保持しているか
        /// </summary>
        public bool IsVideo { get; protected set; }

        /// <summary>
        /// メディアファイルへのパス
        /// </summary>
        public string FilePath { get; protected set; }
        /// <summary>
        /// メディアファイルの名前だけ
        /// </summary>
        public string FileName { get; protected set; }

        /// <summary>
        /// ボリューム
        /// </summary>
        public float Volume { get; set; }
        
        /// <summary>
        /// 切り取られた情報を含めた長さ[単位:10e-7秒]
        /// </summary>
        public long Duration
        {
            get
            {
                return LocalEndTime - LocalStartTime;
            }
        }
        /// <summary>
        /// メディアファイル自体の時間[単位:10e-7秒]
        /// </summary>
        public long MediaDuration { get; private set; }
        
        /// <summary>
        /// 再生開始時間[単位:フレーム]
        /// </summary>
        public double StartFrame
        {
            // Seconds times FPS; e.g. StartTime 20,000,000 (2 s) at 30 fps is frame 60. The setter
            // inverts this and truncates to whole ticks.
            get { return StartTime / 10000000.0 * SystemController.FPS; }
            set { StartTime = (long)(value / SystemController.FPS * 10000000.0); }
        }
        /// <summary>
        /// 切り取りを反映した再生開始時間[単位:フレーム]
        /// </summary>
        public double LocalStartFrame
        {
            get { return LocalStartTime / 10000000.0 * SystemController.FPS; }
        }

        /// <summary>
        /// 再生時間[単位:フレーム]
        /// </summary>
        public double DurationFrame
        {
            // Trimmed length in frames; e.g. Duration 15,000,000 at 30 fps is 45 frames.
            get { return Duration / 10000000.0 * SystemController.FPS; }
        }
        #endregion

        /// <summary>
        /// メディアファイルを開く
        /// </summary>
        /// <param name="filename">メディアファイルへのパス</param>
        /// <returns>終了状態</returns>
        protected bool Open(string filename)
        {
            // Set before the graph is built; on failure Dispose clears FilePath again.
            this.FilePath = filename;
            this.FileName = System.IO.Path.GetFileName(filename);

            try
            {
                //ファイルグラフ設定
                filterGraph = new FilterGraph();

                //メディア操作ツール設定
                mediaSeeking = filterGraph as IMediaSeeking;
                mediaControl = filterGraph as IMediaControl;

                //ファイルを開いてデコード
                mediaControl.RenderFile(FilePath);
            
                //メディア時間の長さを取得
                long dur;
                // A failing HRESULT throws into the catch below; on success the trim window covers
                // the whole file.
                DsError.ThrowExceptionForHR(mediaSeeking.GetDuration(out dur));
                
                LocalStartTime = 0;
                LocalEndTime = dur;
                MediaDuration = dur;
            }
            catch (Exception ex)
            {
                // Releases the partly built graph and clears FilePath before reporting the error
                // and returning false.
                Dispose();
                MessageBox.Show(null, ex.Message, MikuMikuMoving.Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //サウンドデータの解析開始
            try
            {
                // A cache hit skips decoding and takes the format from the cached wave.
                if ((this.WaveData = manager.GetMediaWave(this.FilePath)) == null)
                {
                    MediaWaveFormat mediaFormat;
                    // null is treated as no audio: WaveData then stays null, nothing is cached,
                    // and true is still returned.
                    byte[] filedata = GetAudioBuffer(this.FilePath, out mediaFormat);
                    this.WaveFormat = mediaFormat;

                    //対象ファイルに音声情報がある場合
                    if (filedata != null)
                    {
                        //Waveデータをフレーム数に応じて圧縮
                        int soundstep = filedata.Length / WaveFormat.nBlockAlign / MediaFile.Reduction;
                        //Waveデータ全体
                        float[] gazedata = new float[soundstep];

                        // soundstep is the number of waveform points: e.g. 4,000,000 bytes of
                        // 16-bit stereo (nBlockAlign 4) are 1,000,000 sample frames, giving
                        // 100,000 points.
                        int leftVolume;
                        int maxVolume = 0;
                        float limiter = 1.0f;

                        GetData func = null;
                        // Each reader returns a signed int and limiter is the matching full scale:
                        // 8-bit samples are scaled into the 16-bit range, and 24-bit samples are
                        // shifted into the upper bytes of a 32-bit int.
                        switch (WaveFormat.wBitsPerSample)
                        {
                            case 8:
                                func = GetData8bit;
                                limiter = (float)Math.Pow(2, 16) / 2;
                                break;

                            case 16:
                                func = GetData16bit;
                                limiter = (float)Math.Pow(2, 16) / 2;
                                break;

                            case 24:
                                func = GetData24bit;
                                limiter = (float)Math.Pow(2, 32) / 2;
                                break;

                            case 32:
                                func = GetData32bit;
                                limiter = (float)Math.Pow(2, 32) / 2;
                                break;

                            // Other bit depths return false without caching a waveform.
                            default:
                                return false;
                        }

                        for (int i = 0; i < soundstep; i++)
                        {
                            // Reads channel 0 of sample frame i × 10; each following channel sits
                            // wBitsPerSample / 8 bytes further on.
                            maxVolume = func(filedata, i * WaveFormat.nBlockAlign * Reduction);
                            for (int j = 1; j < WaveFormat.nChannels; j++)
                            {
                                leftVolume = func(filedata, i * WaveFormat.nBlockAlign * Reduction + WaveFormat.wBitsPerSample / 8 * j);
                                // The 0.9 factor is on both sides, so this keeps whichever channel
                                // has the larger absolute value.
                                if (Math.Abs(maxVolume * 0.9) < Math.Abs(leftVolume * 0.9)) //ノルムが大きいものを採用
                                    maxVolume = leftVolume;
                            }

                            // Scales to about −1..1; e.g. a 16-bit sample of −16384 gives −0.5.
                            gazedata[i] = maxVolume / limiter;
                        }
                        // The length is passed in seconds, and the result is cached under the file
                        // path.
                        this.WaveData = new MediaWave(gazedata, Duration / 10000000.0, WaveFormat.nSamplesPerSec, 1, mediaFormat);
                        manager.AddMediaWave(FilePath, this.WaveData);
                    }
                }
                else
                {
                    this.WaveFormat = WaveData.WaveFormat;
                }
                return true;
            }
            catch (Exception ex)
            {
                Dispose();
                MessageBox.Show(null, ex.Message, MikuMikuMoving.Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// サウンドを再生
        /// </summary>
        /// <param name="start">再生開始時間[単位:10e-7秒]</param>
        /// <param name="duration">再生時間[単位:10e-7秒]</param>
        public void Sound(long start, long duration)
        {
            if (filterGraph != null)
            {
                // Negative timeline times start from 0.
                if (start < 0)
                {
                    start = 0;
                }
                // Timeline time maps to file time as start − StartTime + LocalStartTime; e.g.
                // StartTime 5 s, LocalStartTime 1 s, start 7 s and duration 0.5 s play the file
                // from 3.0 s to 3.5 s.
                DsError.ThrowExceptionForHR(mediaSeeking.SetPositions(new DsLong(start - StartTime + LocalStartTime), AMSeekingSeekingFlags.AbsolutePositioning, new DsLong(start - StartTime + LocalStartTime + duration), AMSeekingSeekingFlags.AbsolutePositioning));
                DsError.ThrowExceptionForHR(mediaControl.Run());
            }
        }

        public long GetCurrentPosition()
        {
            if (filterGraph != null)
            {
                long position;
                DsError.ThrowExceptionForHR(mediaSeeking.GetCurrentPosition(out position));
                // Inverse of the mapping in Sound: file position 3 s with StartTime 5 s and
                // LocalStartTime 1 s gives 7 s.
                return StartTime + position - LocalStartTime;
            }
            // Without a graph the position is reported as long.MaxValue.
            return long.MaxValue;
        }

        /// <summary>
        /// サウンドを停止
        /// </summary>
        public void Stop()
        {
            if (filterGraph != null)
            {
                // Pauses the graph rather than stopping it.
                DsError.ThrowExceptionForHR(mediaControl.Pause());
            }
        }
        
        /// <summary>
        /// ボリュームを変更する
        /// </summary>
        /// <param name="volume">ボリューム</param>
        public void SetSoundVolume(int volume)
        {
            if (filterGraph != null)
            {
                // IBasicAudio volume is in hundredths of a decibel, with 0 full volume and −10000
                // silence.
                DsError.ThrowExceptionForHR((filterGraph as IBasicAudio).put_Volume(volume));
            }
        }

        static IPin GetPin(IBaseFilter filter, PinDirection PinDir)
        {
            int hr;
            bool bFound = false;
            IEnumPins epins;
            IPin[] ipins = new IPin[1];
            hr = filter.EnumPins(out epins);
            DsError.ThrowExceptionForHR(hr);
            // Fetches one pin per call and stops at the first whose direction matches; returns
            // null when none does.
            while (epins.Next(1, ipins, IntPtr.Zero) == 0)
            {
                PinDirection pd;
                ipins[0].QueryDirection(out pd);
                DsError.ThrowExceptionForHR(hr);
                if (bFound = (PinDir == pd))
                    break;
            }

            if (!bFound)
                return null;
            return ipins[0];
        }

        delegate int GetData(byte[] buf, int idx);

        private int GetData32bit(byte[] buf, int idx)
        {
            return BitConverter.ToInt32(buf, idx);
        }

        private int GetData24bit(byte[] buf, int idx)
        {
            // The three little-endian sample bytes go into the upper three bytes, so the value is
            // the 24-bit sample times 256 with its sign kept.
            return BitConverter.ToInt32(new byte[4] { 0x00, buf[idx], buf[idx + 1], buf[idx + 2] }, 0);
        }

        private int GetData16bit(byte[] buf, int idx)
        {
            return BitConverter.ToInt16(buf, idx);
        }

        private int GetData8bit(byte[] buf, int idx)
        {
            // Unsigned 8-bit centered on 128, scaled to 16-bit: 0 becomes −32768 and 255 becomes
            // 32512.
            return ((Int32)buf[idx] - 128) * 256;
        }

        public void Dispose()
        {
            this.FilePath = null;

            if (filterGraph != null)
            {
                // The interfaces are cleared along with the graph, so later Sound, Stop and
                // SetSoundVolume calls do nothing and a second Dispose only clears FilePath again.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(filterGraph);
                this.filterGraph = null;
                this.mediaControl = null;
                this.mediaSeeking = null;
            }
        }
    }
}
