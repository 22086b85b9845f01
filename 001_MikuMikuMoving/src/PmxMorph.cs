/*
 * Describes one morph and reads it from either of two binary layouts. The first is a fixed 25-byte
 * header followed by vertex offsets. The second is two length-read strings, a panel byte, a kind
 * byte and an offset count, followed by offsets whose class depends on the kind. Each offset
 * constructor consumes its own bytes, so the stream must start at the morph and, on success, ends
 * past its last offset. When a read falls short or the count fails IsValidOffsetCount, the
 * constructor returns early and Offsets and PaletteOffsets stay null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace MikuMikuMoving
{
    class PmxMorph
    {
        public int Index;
        public string Name;
        public string EnglishName;
        public PanelType PanelType;
        public MorphType MorphType;
        public PmxMorphOffset[] Offsets;
        public List<List<PmxMorphOffset>> PaletteOffsets;

        /// <summary>
        /// Returns Name when the language is Language.ja or EnglishName is null or empty; otherwise
        /// it returns EnglishName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if(SystemController.Language == Language.ja ||
                    String.IsNullOrEmpty(this.EnglishName))
                {
                    return this.Name;
                }

                return this.EnglishName;
            }
        }

		/// <summary>
		/// Builds a morph without reading a stream; Offsets and PaletteOffsets are left null.
		/// </summary>
		public PmxMorph(int _index, string _name, string _engname, PanelType _paneltype, MorphType _morphtype) {
			Index = _index;
			Name = _name;
			EnglishName = _engname;
			this.PanelType = _paneltype;
			this.MorphType = _morphtype;
			Offsets = null;
			PaletteOffsets = null;
        }

        /// <summary>
        /// Reads the 25-byte layout: a 20-byte name at 0, a 32-bit offset count at 20 and a panel
        /// byte at 24. Every morph from this layout is a vertex morph with no English name.
        /// </summary>
        public PmxMorph(Stream fs, Encoding enc, int _index)
        {
            Index = _index;

            var mem = new byte[25];

            if (fs.Read(mem, 0, 25) < 25)
            {
                return;
            }

            MorphType = MorphType.Vertex;
            Name = PmdFile.GetString(enc, mem, 0, 20);
            // Here 0 maps to Base, while the layout read with index sizes maps 0 to None. Unknown
            // bytes give None.
            switch (mem[24])
            {
                case 0:
                    PanelType = PanelType.Base;
                    break;
                case 1:
                    PanelType = PanelType.Brow;
                    break;
                case 2:
                    PanelType = PanelType.Eyes;
                    break;
                case 3:
                    PanelType = PanelType.Mouse;
                    break;
                case 4:
                    PanelType = PanelType.Etc;
                    break;
                default:
                    PanelType = PanelType.None;
                    break;
            }

            int offsetCount = BitConverter.ToInt32(mem, 20);
            if (!IsValidOffsetCount(fs, offsetCount))
            {
                return;
            }
            Offsets = new PmxMorphOffset[offsetCount];

            for (int i = 0; i < offsetCount; i++)
            {
                Offsets[i] = new PmxVertexMorphOffset(fs);
            }

            PaletteOffsets = new List<List<PmxMorphOffset>>();
        }

        /// <summary>
        /// Reads the layout with variable index widths. Each idxsize argument is the byte width
        /// passed to the offset class that stores that kind of index.
        /// </summary>
        public PmxMorph(
            Stream fs, Encoding enc,
            int vertexidxsize, int boneidxsize, int morphidxsize, int materialidxsize, int rigididxsize,
            int _index)
        {
            Index = _index;

            byte[] mem = new byte[4];

            Name = PmxFile.GetString(enc, fs);

            EnglishName = PmxFile.GetString(enc, fs);

            if (fs.Read(mem, 0, 2) < 2)
            {
                return;
            }

            // mem[0] is the panel byte; mem[1], stored in paneltype, is the kind byte that picks
            // the offset class and MorphType below.
            switch (mem[0])
            {
                case 0:
                    PanelType = PanelType.None;
                    break;
                case 1:
                    PanelType = PanelType.Brow;
                    break;
                case 2:
                    PanelType = PanelType.Eyes;
                    break;
                case 3:
                    PanelType = PanelType.Mouse;
                    break;
                case 4:
                    PanelType = PanelType.Etc;
                    break;
                default:
                    PanelType = PanelType.None;
                    break;
            }
            int paneltype = mem[1];

            if (fs.Read(mem, 0, 4) < 4)
            {
                return;
            }
            int offsetcount = BitConverter.ToInt32(mem, 0);
            if (!IsValidOffsetCount(fs, offsetcount))
            {
                return;
            }

            // The array is created before the kind is checked. For a kind byte outside 0 to 10 no
            // case runs, so every entry stays null and MorphType keeps its default.
            this.Offsets = new PmxMorphOffset[offsetcount];

            switch (paneltype)
            {
                case 0:
					this.MorphType = MorphType.Group;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxGroupMorphOffset(fs, morphidxsize);
					}
					break;
                case 1:
					this.MorphType = MorphType.Vertex;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxVertexMorphOffset(fs, vertexidxsize);
					}
					break;
                case 2:
					this.MorphType = MorphType.Bone;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxBoneMorphOffset(fs, boneidxsize);
					}
					break;
                case 3:
					// Kinds 3 to 7 all read PmxUvMorphOffset entries and differ only in the
					// MorphType they set.
					this.MorphType = MorphType.UV;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxUvMorphOffset(fs, vertexidxsize);
					}
					break;
                case 4:
					this.MorphType = MorphType.UV1;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxUvMorphOffset(fs, vertexidxsize);
					}
					break;
                case 5:
					this.MorphType = MorphType.UV2;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxUvMorphOffset(fs, vertexidxsize);
					}
					break;
                case 6:
					this.MorphType = MorphType.UV3;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxUvMorphOffset(fs, vertexidxsize);
					}
					break;
                case 7:
					this.MorphType = MorphType.UV4;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxUvMorphOffset(fs, vertexidxsize);
					}
					break;
                case 8:
					this.MorphType = MorphType.Material;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxMaterialMorphOffset(fs, materialidxsize);
					}
					break;
                case 9:
					this.MorphType = MorphType.Flip;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxFlipMorphOffset(fs, morphidxsize);
					}
					break;
                case 10:
					this.MorphType = MorphType.Impulse;
					for (int i = 0; i < offsetcount; i++)
					{
						this.Offsets[i] = new PmxImpulseMorphOffset(fs, rigididxsize);
					}
					break;
            }

            this.PaletteOffsets = new List<List<PmxMorphOffset>>();
        }

        /// <summary>
        /// Rejects negative counts and, on seekable streams, counts larger than the bytes left, so
        /// a corrupt count fails before a huge array is allocated. Non-seekable streams get only
        /// the sign check.
        /// </summary>
        private static bool IsValidOffsetCount(Stream fs, int count)
        {
            if (count < 0)
            {
                return false;
            }
            return !fs.CanSeek || count <= fs.Length - fs.Position;
        }
    }
}
