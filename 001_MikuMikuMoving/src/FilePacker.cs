/*
 * Reads and writes a pack file laid out as a 32-byte Unicode header, a 4-byte pointer, each stored
 * stream zlib-compressed back to back, a compressed table of fixed 524-byte records (name,
 * address, compressed size, raw size), and a 20-byte trailer. PackFile builds this layout by
 * compressing each input with Compress while tracking the running byte position. Once the table's
 * end is known, it patches the pointer at byte 32. OpenResourceFile follows that pointer to the
 * trailer, inflates the table through a temporary file and turns each record into a resourceFile
 * with getFileData. extractFile later seeks to a record's address and inflates its bytes with
 * Decompress, while Crypto is a separate XOR transform over a byte array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using ComponentAce.Compression.Libs.zlib;
using System.Text;

namespace MikuMikuMoving
{
    /// <summary>
    /// 名前付きリソースパックファイル .rda のエンコード、デコードの操作を集約したクラス。
    /// </summary>
    class FilePacker
    {
        // 初期値
        private const int init = 12345678;


        // ヘッダー部分の長さ
        private const int HEADER_LENGTH = 32;
        // ヘッダー部分に入れる文字列
        private const string HEADER_STRING = "MMM SaveFile";

        // インデックス部分の1レコードの長さ
        private const int DATA_LENGTH = 524;
        // インデックス部分内の名前表示部分の長さ
        // 横着して512文字以内という制限付きにしているが通常問題なし。
        private const int FILENAME_LENGTH = 512;


        /// <summary>
        /// 名前付きリソースファイルを開き、中に記録された各リソースファイルの情報を返す。
        /// </summary>
        /// <param name="fname">オープンする名前付きリソースファイルのファイルパス</param>
        /// <returns>名前付きリソースファイル内に含まれる各リソースファイルの情報（リストの形式）</returns>
        internal static List<resourceFile> OpenResourceFile(string fname)
        {
            List<resourceFile> ret = new List<resourceFile>();
            int offset;
            byte[] buf = new byte[4];
            //ファイルオープン
            FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read);

            // ヘッダーの確認
            if (!IsResourceFile(fs))
            {
                throw new Exception(fname + " is NOT MMM Save file");
            }
            // headerの次の4byte。インデックス部分の最初の場所を示す整数値を取得する。
            fs.Seek(HEADER_LENGTH, SeekOrigin.Begin);
            fs.Read(buf, 0, buf.Length);
            // The pointer is where the trailer starts, which is also where the compressed table
            // ends.
            offset = BitConverter.ToInt32(buf, 0);


            //--インデックスを展開
            byte[] data = null;
            ResourceType type;
            int fileCount, destSize, srcSize;
            resourceFile rf = new resourceFile();

            // オフセット位置・ファイル総数を取得
            fs.Seek(offset, SeekOrigin.Begin);
            fs.Read(buf, 0, buf.Length);
            // Trailer fields are read in the order PackFile writes them: type flags, file count,
            // compressed table size, raw table size; the fifth field (total length) is not read.
            type = (ResourceType)BitConverter.ToInt32(buf, 0);

            // ファイル数
            fs.Read(buf, 0, buf.Length);
            fileCount = BitConverter.ToInt32(buf, 0);

            // 圧縮ファイルサイズ
            fs.Read(buf, 0, buf.Length);
            srcSize = BitConverter.ToInt32(buf, 0);

            // 生ファイルサイズ
            fs.Read(buf, 0, buf.Length);
            destSize = BitConverter.ToInt32(buf, 0);

            // 圧縮されたインデックスデータの先頭へ移動する
            fs.Seek(offset - srcSize, SeekOrigin.Begin);

            {
                // インデックス読み込み
                string tmpFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\$temp";

                // The table sits directly before the trailer, so the earlier seek to offset -
                // srcSize lands on its start; e.g. pointer 186 with a 50-byte table gives bytes
                // 136 to 185. The temp file beside the executing assembly is truncated by
                // FileMode.Create, filled here, then reopened read-only below.
                using (FileStream tempFs = new FileStream(tmpFilePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    // The table is only inflated when the trailer's type carries the Compressed
                    // flag.
                    if ((type & ResourceType.Compressed) > 0)
                    {
                        // 解凍
                        Decompress(fs, tempFs, srcSize, destSize);
                    }
                }
                using (FileStream tempFs = new FileStream(tmpFilePath, FileMode.Open, FileAccess.Read))
                {
                    if (tempFs != null)
                    {
                        tempFs.Seek(0, SeekOrigin.Begin);
                        data = new byte[tempFs.Length];
                        tempFs.Read(data, 0, data.Length);

                        for (var i = 0; i < fileCount; i++)
                        {
                            // Record i starts at i * 524 bytes in the inflated table.
                            rf = getFileData(data, i * DATA_LENGTH);
                            // The pack path and type are stored per entry so extractFile can later
                            // reopen the pack and decide whether to inflate.
                            rf.SourceRdaFilePath = fs.Name;
                            rf.Type = type;
                            if (rf != null) ret.Add(rf);
                        }
                    }
                }
                if (File.Exists(tmpFilePath))
                {
                    File.Delete(tmpFilePath);
                }
            }
            fs.Close();

            return ret;
        }

        /// <summary>
        /// 名前付きリソースファイル内の指定されたファイルを取り出し、保存する。（Streamを直接渡すバージョン）
        /// </summary>
        /// <param name="inputStream">取り込み先の名前付きリソースファイルのストリーム</param>
        /// <param name="outputStream">出力先のストリーム</param>
        /// <param name="rf">取り出す対象のリソースファイルの情報</param>
        internal static void extractFile_Stream(Stream inputStream, Stream outputStream, resourceFile rf)
        {
            extractFile(inputStream, outputStream, rf);
        }

        /// <summary>
        /// リソースファイル一覧をロードした時にオフセット位置からリソースファイル情報を作る
        /// </summary>
        /// <param name="buf">リソースファイル一覧のバイト列</param>
        /// <param name="offset">リソースファイルの情報を読み取るオフセット位置</param>
        /// <returns>読み取ったリソースファイル情報。バイト列が足りない場合はnull。</returns>
        private static resourceFile getFileData(byte[] buf, int offset)
        {
            // rchar holds a single '\0', used to strip the zero padding from the UTF-16 path area.
            char[] rchar = new char[1];
            resourceFile rf = new resourceFile();
            // A full record needs 524 bytes from offset; a shorter buffer yields null.
            if (buf.Length < (offset + DATA_LENGTH))
            {
                return null;
            }
            // ２行目の番地情報
            rf.Address = BitConverter.ToInt32(buf, offset + FILENAME_LENGTH);
            // 3行目の圧縮サイズ情報
            rf.CompressedSize = BitConverter.ToInt32(buf, offset + FILENAME_LENGTH + 4);
            // 4行目のファイルサイズ情報
            rf.Size = BitConverter.ToInt32(buf, offset + FILENAME_LENGTH + 8);
            // 1行目のファイルパス
            rf.Path = Encoding.Unicode.GetString(buf, offset, FILENAME_LENGTH).TrimEnd(rchar);
            // 1行目のファイルパスからファイル名部分を取り出す
            rf.Name = Path.GetFileName(rf.Path);
            return rf;
        }

        /// <summary>
        /// 名前付きリソースパックファイルの解凍。
        /// </summary>
        /// <param name="inStream">入力ストリーム</param>
        /// <param name="outStream">出力ストリーム</param>
        /// <param name="inputLength">入力ストリームの長さ</param>
        /// <param name="decompedSize">最終的にデコードされたファイルの長さ</param>
        internal static void Decompress(Stream inStream, Stream outStream, int inputLength, int decompedSize)
        {
            // Wrapped this way, compressed bytes written to the ZOutputStream come out inflated
            // into outStream; exactly inputLength bytes are taken from inStream's current
            // position.
            ZOutputStream zlibOutputStream = new ZOutputStream(outStream);
            try
            {
                FilePacker.CopyStream(inStream, zlibOutputStream, inputLength);
            }
            finally
            {
                // Closing in finally finishes the inflate so trailing output reaches outStream
                // even if the copy throws.
                zlibOutputStream.Close();
            }
        }

        /// <summary>
        /// 名前付きリソースファイル内の指定されたファイルを取り出し、保存する。
        /// </summary>
        /// <param name="inputStream">取り込み先の名前付きリソースファイルのストリーム</param>
        /// <param name="outputStream">出力先のファイルストリーム</param>
        /// <param name="rf">関連付く名前付きリソースファイル内のリソースファイルの情報</param>
        internal static void extractFile(Stream inputStream, Stream outputStream, resourceFile rf)
        {
            // Address is an absolute offset into the pack; for types without the Compressed flag
            // nothing is written.
            if ((rf.Type & ResourceType.Compressed) > 0)
            {
                // 対応部分を解凍して指定された名前で保存する
                inputStream.Seek(rf.Address, SeekOrigin.Begin);
                Decompress(inputStream, outputStream, rf.CompressedSize, rf.Size);
            }
        }

        /// <summary>
        /// 名前付き名前付きリソースファイルへ圧縮・格納する。
        /// </summary>
        /// <param name="files">格納するファイルの情報一覧</param>
        /// <param name="outputFileName">名前付きリソースパックファイルのフルパス</param>
        /// <param name="type">名前付きリソースパックファイルの種類</param>
        internal static void PackFile(List<SaveFileInfo> files, string outputFileName, ResourceType type)
        {
            // pos mirrors the number of bytes written to fs so it can be stored as each file's
            // Address; it stays correct only as long as Compress returns exactly what it wrote.
            int pos = 0;
            // ファイルサイズ
            int bufSize;
            // 出力バイトサイズ
            int pout;
            // ストリーム
            FileStream fs;
            // ファイル一覧をあらかじめ作っておいて後で書き出す
            List<resourceFile> resourcelist = new List<resourceFile>();
            resourceFile rf;
            
            // 名前長さ空き領域
            byte[] filename = new byte[FILENAME_LENGTH];
            for (int i=0; i<FILENAME_LENGTH; i++)
            {
                filename[i] = 0;
            }
            int index = 0;
            byte[] indexblock;

                   
            // 格納先のファイルストリームを取得する
            fs = new FileStream(outputFileName, FileMode.Create, FileAccess.Write);
            fs.SetLength(0);

            // 0埋めしては各必要要素を上書きしていく
            #region ヘッダー
            {
                indexblock = new byte[HEADER_LENGTH];
                for (var i = 0; i < (indexblock.Length); i++)
                {
                    indexblock[i] = 0;
                }

                // ユニコード文字列の設定
                var stringBuf = Encoding.Unicode.GetBytes(HEADER_STRING);
                Array.Copy(stringBuf, 0, indexblock, 0, stringBuf.Length);

                // ヘッダーの書き込み
                fs.Write(indexblock, pos, indexblock.Length);
                // Header occupies bytes 0 to 31, the UTF-16 text followed by zero padding.
                pos += HEADER_LENGTH;

                // ２行目インデックス部分最初の場所を表す
                fs.Write(filename, 0, 4);
                // Four zero bytes at 32 to 35 reserve room for the table pointer patched in later,
                // so the first file always starts at 36.
                pos += 4;
            }
            #endregion ヘッダー

            #region 本文
            // すべてのファイルをアーカイブに追加する。一個ずつ。
            foreach (var f in files)
            {
                Stream instream;

                // Each input is rewound, read in full and closed here, so callers can't reuse the
                // stream afterwards.
                instream = f.stream;
                instream.Seek(0, SeekOrigin.Begin);

                // ファイルサイズ処理
                bufSize = (int)instream.Length;

                // Writing Block
                // 圧縮した時点のサイズを把握する
                pout = Compress(instream, fs);

                instream.Close();

                rf = new resourceFile();

                rf.Name = f.filename;
                // Example: a file at 36 that compresses to 100 bytes puts the next file at 136.
                rf.Address = pos;
                rf.Size = bufSize;
                rf.CompressedSize = pout;

                pos += pout;

                resourcelist.Add(rf);
            }

            index = 0;
            // One 524-byte record per stored file.
            indexblock = new byte[DATA_LENGTH * resourcelist.Count];

            for (int i = 0; i < DATA_LENGTH; i++)
            {
                indexblock[i] = 0;
            }

            // 一覧を作る
            foreach (var r in resourcelist)
            {
                // Names are stored as UTF-16, so the 512-byte area holds 256 UTF-16 code units.
                var stringBuf = Encoding.Unicode.GetBytes(r.Name);
                // File name
                Array.Copy(stringBuf, 0, indexblock, index, stringBuf.Length);
                // The index always advances a fixed 512 bytes regardless of name length, keeping
                // every record 524 bytes long.
                index += FILENAME_LENGTH;

                Array.Copy(BitConverter.GetBytes(r.Address), 0, indexblock, index, 4);
                index += 4;

                Array.Copy(BitConverter.GetBytes(r.CompressedSize), 0, indexblock, index, 4);
                index += 4;

                Array.Copy(BitConverter.GetBytes(r.Size), 0, indexblock, index, 4);
                index += 4;
            }
            #endregion

            #region Compress file list blocks and write numbers
            // 作った一覧を圧縮し最初の場所を保存する
            bufSize = indexblock.Length;


            // 1. かきこんで、圧縮する
            pout = Compress(new MemoryStream(indexblock), fs);

            // ドキュメントアドレス記入位置更新
            pos += pout;

            // 2. これを2行目に記録する
            indexblock = BitConverter.GetBytes(pos);
            // After adding the compressed table, pos is the table's end and the trailer's start;
            // writing it at byte 32 lets OpenResourceFile find the trailer.
            fs.Seek(HEADER_LENGTH, SeekOrigin.Begin);
            fs.Write(indexblock, 0, indexblock.Length);

            // ファイルポインタを移動する
            fs.Seek(pos, SeekOrigin.Begin);

            // 各値を記録していく
            // 隙のないように　
            byte[] footer = new byte[20];

            // indexblock now holds the 4-byte pointer, so each following pos += adds 4.
            Array.Copy(BitConverter.GetBytes((int)type), 0, footer, 0, 4);
            pos += indexblock.Length;

            Array.Copy(BitConverter.GetBytes(files.Count), 0, footer, 4, 4);
            pos += indexblock.Length;

            Array.Copy(BitConverter.GetBytes(pout), 0, footer, 8, 4);
            pos += indexblock.Length;

            Array.Copy(BitConverter.GetBytes(bufSize), 0, footer, 12, 4);
            pos += indexblock.Length;

            // After four increments pos is trailer start + 16, so pos + 4 is the total file
            // length; e.g. trailer at 186 stores 206.
            Array.Copy(BitConverter.GetBytes(pos + 4), 0, footer, 16, 4);
            pos += indexblock.Length;

            fs.Write(footer, 0, footer.Length);
            fs.Close();
            #endregion
        }

        /// <summary>
        /// 圧縮処理。zlibを使った方法。
        /// </summary>
        /// <param name="sourcestream">送り元のストリーム。</param>
        /// <param name="outputstream">出力先のストリーム。</param>
        /// <returns>出力バイトサイズ。</returns>
        internal static int Compress(Stream sourcestream, Stream outputstream)
        {
            int totalLength = 0;

            // Deflates the whole source at the default level through a 4096-byte output buffer and
            // returns the number of bytes written to outputstream.
            ZStream cs = new ZStream();

            byte[] buffer = new byte[4096];

            // If initialisation fails, nothing is written and 0 is returned.
            if (cs.deflateInit(zlibConst.Z_DEFAULT_COMPRESSION) != zlibConst.Z_OK)
            {
                return totalLength;
            }

            MemoryStream sourcebuffer = new MemoryStream();
            // Copies sourcestream.Length bytes from the current position, so the source must sit
            // at position 0 to be compressed completely; PackFile rewinds, and a new MemoryStream
            // starts at 0.
            FilePacker.CopyStream(sourcestream, sourcebuffer, (int)sourcestream.Length);
            cs.next_in = sourcebuffer.ToArray();
            cs.avail_in = (int)sourcestream.Length;
            cs.next_in_index = 0;
            cs.next_out = buffer;
            cs.avail_out = buffer.Length;
            cs.next_out_index = 0;

            while (true)
            {
                // With Z_FINISH, Z_OK means more output is pending and Z_STREAM_END means all
                // input is compressed; any other code returns the count written so far.
                int err = cs.deflate(zlibConst.Z_FINISH);
                if (err == zlibConst.Z_STREAM_END)
                {
                    break;
                }
                else if (err != zlibConst.Z_OK)
                {
                    return totalLength;
                }
                else
                {
                    // A full buffer is flushed and reset; e.g. 10000 compressed bytes leave as
                    // 4096 + 4096 here and 1808 below.
                    if (cs.avail_out == 0)
                    {
                        outputstream.Write(buffer, 0, buffer.Length);
                        totalLength += buffer.Length;

                        cs.next_out = buffer;
                        cs.avail_out = buffer.Length;
                        cs.next_out_index = 0;
                    }
                }
            }
            if ((buffer.Length - (cs.avail_out)) != 0)
            {
                outputstream.Write(buffer, 0, buffer.Length - (cs.avail_out));
                totalLength += buffer.Length - (cs.avail_out);
            }

            if (cs.deflateEnd() != zlibConst.Z_OK)
            {
                return totalLength;
            }
            cs.free();
            return totalLength;
        }

        /// <summary>
        /// 疑似乱数列との排他的論理和によるバイト列の変換
        /// </summary>
        /// <param name="buf">入力バイト列</param>
        public static void Crypto(byte[] buf)
        {
            int tmp, rInt;
            int bufsize = buf.Length;
            tmp = init;

            // Bytes are processed in pairs, so the last byte of an odd-length array is left
            // unchanged.
            for (var l = 0; l + 1 < bufsize; l += 2)
            {
                rInt = tmp;
                // Linear congruential step from the fixed seed init; int arithmetic wraps on
                // overflow in the default unchecked context.
                rInt = rInt * 314523 + 6933615;
                tmp = rInt;
                // The mask keeps 15 bits (0 to 32767): the low 8 XOR the first byte and the upper
                // 7 XOR the second, e.g. 0x1234 flips the pair by 0x34 and 0x12. Because the
                // sequence restarts from the same seed, applying Crypto twice restores the input.
                rInt = (rInt >> 16) & 32767;
                buf[l] = (byte)((rInt & 0xFF) ^ buf[l]);
                buf[l + 1] = (byte)((rInt >> 8) ^ buf[l + 1]);
            }
        }

        /// <summary>
        /// Builds the expected 32 bytes ("MMM SaveFile" as UTF-16 is 24 bytes, then 8 zeros) and
        /// compares them byte by byte with the start of fs. A file shorter than 32 bytes leaves
        /// zeros in header, fails the comparison and returns false; the stream is left just past
        /// the bytes read.
        /// </summary>
        internal static bool IsResourceFile(FileStream fs)
        {
            int i = 0;
            byte[] header;
            byte[] headerBuf = new byte[HEADER_LENGTH];
            for (; i < HEADER_LENGTH; i++)
            {
                headerBuf[i] = 0;
            }
            Encoding.Unicode.GetBytes(HEADER_STRING).CopyTo(headerBuf, 0);
            header = new byte[HEADER_LENGTH];
            // Read from the top of the file
            fs.Seek(0, SeekOrigin.Begin);
            fs.Read(header, 0, HEADER_LENGTH);

            for (i = 0; i < HEADER_LENGTH; i++)
            {
                if (header[i] != headerBuf[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 入力ストリームから（指定した長さ分）を読み取って出力ストリームに書き込み。
        /// </summary>
        /// <param name="input">入力ストリーム</param>
        /// <param name="output">出力ストリーム</param>
        /// <param name="inputLength">読み取る長さ</param>
        public static void CopyStream(Stream input, Stream output, int inputLength)
        {
            // Copies up to inputLength bytes in chunks of at most 4096; e.g. 10000 reads as 4096,
            // 4096 and 1808, then length becomes 0.
            byte[] buffer = new byte[4096];

            int length;

            if (inputLength >= 4096)
            {
                length = 4096;
            }
            else
            {
                length = inputLength;
            }

            inputLength = inputLength - length;

            int read;
            // The loop ends when the requested count is used up or input returns 0; an inputLength
            // of 0 or below reads nothing and only flushes.
            while (length > 0 && (read = input.Read(buffer, 0, length)) > 0)
            {
                output.Write(buffer, 0, read);
                if (inputLength >= 4096)
                {
                    length = 4096;
                }
                else
                {
                    length = inputLength;
                }
                inputLength = inputLength - length;
            }
            output.Flush();
        }
    }

    /// <summary>
    /// Mutable record for one stored entry: Address is the absolute offset of its compressed bytes,
    /// Path and Name start as empty strings, and SourceRdaFilePath stays null until
    /// OpenResourceFile sets it.
    /// </summary>
    class resourceFile
    {
        private string _sourceFilePath;
        private int _address;
        private int _size;
        private int _compsize;
        private ResourceType _type;
        private string _path = string.Empty;
        private string _name = string.Empty;
        public resourceFile() { }
        public string SourceRdaFilePath { get { return _sourceFilePath; } set { _sourceFilePath = value; } }
        public int Address { get { return _address; } set { _address = value; } }
        public int Size { get { return _size; } set { _size = value; } }
        public int CompressedSize { get { return _compsize; } set { _compsize = value; } }
        public string Path { get { return _path; } set { _path = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public ResourceType Type { get { return _type; } set { _type = value; } }
    }

}
