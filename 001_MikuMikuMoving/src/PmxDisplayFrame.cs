/*
 * Holds display frames, which are named groups of bone or morph items, together with those items.
 * A PMD frame is read as a 50-byte name with an empty item list. A PMX frame is read as two names,
 * a special flag, an item count and that many items. A frame can also be built directly or copied
 * from another. Each item reads a type byte, then an index whose width depends on whether it
 * refers to a bone or a morph.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace MikuMikuMoving
{
    /// <summary>
    /// Pmx表示枠データを格納します。
    /// </summary>
    class PmxDisplayFrame
    {
        public int Index;
        /// <summary>表示枠の日本語名称</summary>
        public string Name;
        /// <summary>表示枠の英語名称</summary>
        public string EnglishName;
        /// <summary>表示枠が特殊枠かどうか</summary>
        public bool Special;
        /// <summary>表示枠を構成する要素の要素数と対象要素のインデックス</summary>
        public List<PmxDisplayFrameItem> Items;

        /// <summary>
        /// When all 50 bytes are read, the frame gets only a name, Special is set to true and Items
        /// starts empty.
        /// </summary>
        public PmxDisplayFrame(Stream fs, Encoding enc, int index)
        {
            // PMDの場合はダミー
            Index = index;
            byte[] buf=new byte[50];
            if(fs.Read(buf,0,50)<50)return;
            Name = PmdFile.GetString(enc, buf, 0, 50);
            Special = true;
            Items = new List<PmxDisplayFrameItem>();
        }

        /// <summary>カメラ用表示枠をダミーで作る</summary>
        public PmxDisplayFrame(int index, string _name, string _engname, bool _special)
        {
            this.Index = index;
            this.Name = _name;
            this.EnglishName = _engname;
            this.Special = _special;
            this.Items = new List<PmxDisplayFrameItem>();
        }

        public PmxDisplayFrame(Stream fs, Encoding enc, int index, int boneidxsize, int morphidxsize)
        {
            this.Index = index;
            byte[] buf = new byte[4];
            this.Name = PmxFile.GetString(enc, fs);
            this.EnglishName = PmxFile.GetString(enc, fs);
            if (fs.Read(buf, 0, 1) < 1)
                return;
            this.Special = buf[0] == 1;
            if (fs.Read(buf, 0, 4) < 4)
                return;
            int count = BitConverter.ToInt32(buf, 0);
            this.Items = new List<PmxDisplayFrameItem>();
            for (int i = 0; i < count; i++)
            {
                // On a seekable stream the loop stops at the end of the data even if the count
                // promises more items, so a truncated file yields fewer items.
                if (fs.CanSeek && fs.Position >= fs.Length)
                    break;
                this.Items.Add(new PmxDisplayFrameItem(fs, boneidxsize, morphidxsize));
            }
        }

        /// <summary>
        /// The copy gets its own list but shares the item objects with the source frame, so
        /// changing an item affects both frames.
        /// </summary>
        public PmxDisplayFrame(PmxDisplayFrame displayframe)
        {
            this.Index = displayframe.Index;
            this.Name = displayframe.Name;
            this.EnglishName = displayframe.EnglishName;
            this.Special = displayframe.Special;
            this.Items = new List<PmxDisplayFrameItem>(displayframe.Items.Count);
            for (int i = 0; i < displayframe.Items.Count; i++)
            {
                this.Items.Add(displayframe.Items[i]);
            }
        }

        public string DisplayName
        {
            get
            {
                // Unlike the bone's DisplayName, this check does not trim, so an English name made
                // only of spaces is still shown.
                if (SystemController.Language == Language.ja || string.IsNullOrEmpty(EnglishName))
                    return Name;
                else
                    return EnglishName;
            }
        }
    }

    class PmxDisplayFrameItem
    {
        public FrameItemType Type;
        public int Index;
        public string Name;

        public PmxDisplayFrameItem(FrameItemType _type, int _index)
        {
            this.Type = _type;
            this.Index = _index;
        }

        public PmxDisplayFrameItem(Stream fs, int boneidxsize, int morphidxsize)
        {
            byte[] buf = new byte[4];
            if (fs.Read(buf, 0, 1) < 1)
                return;

            int idxsize;
            // Type 0 is a bone and type 1 is a morph. Any other byte returns with Type and Index
            // at their defaults.
            switch (buf[0])
            {
                case 0:
                    Type = FrameItemType.Bone;
                    idxsize = boneidxsize;
                    break;
                case 1:
                    Type = FrameItemType.Morph;
                    idxsize = morphidxsize;
                    break;
                default:
                    return;
            }
            IndexConverter ic = PmxFile.GetIndexConverter(idxsize);
            if (fs.Read(buf, 0, idxsize) < idxsize)
                return;
            Index = ic(buf, 0);
        }
    }


}
