/*
 * Holds one material-morph entry: a target material index plus colour, power and edge values, read
 * from a binary stream by the stream constructor. A morph result is built by starting an instance
 * at Zero or One and then folding weighted entries into it with Add or Multiple. Both fold methods
 * update every property in place, so the starting call must come first. CalcType records which
 * folding rule an entry asks for, but the fold methods never read it. Clone returns a separate
 * instance holding the same values, including the base Index, Position and Value.
 */
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    class PmxMaterialMorphOffset : PmxMorphOffset
    {
        public MaterialMorphType CalcType { get; protected set; }
        public SlimDX.Color4 Diffuse { get; protected set; }
        public SlimDX.Color3 Specular { get; protected set; }
        public float SpecularPower { get; protected set; }
        public SlimDX.Color3 Ambient { get; protected set; }
        public SlimDX.Color4 EdgeColor { get; protected set; }
        public float EdgeSize { get; protected set; }
        public SlimDX.Color4 TexturePower { get; protected set; }
        public SlimDX.Color4 SphereTexturePower { get; protected set; }
        public SlimDX.Color4 ToonTexturePower { get; protected set; }

        public PmxMaterialMorphOffset()
        {
        }

        /// <summary>
        /// Sets every value to 0, the neutral start for Add, because adding weighted offsets to
        /// zero yields just their weighted sum. CalcType and the base fields are left untouched.
        /// </summary>
        public void Zero()
        {
            Diffuse = new Color4(0.0f, 0.0f, 0.0f, 0.0f);
            Specular = new Color3(0.0f, 0.0f, 0.0f);
            SpecularPower = 0.0f;
            Ambient = new Color3(0.0f, 0.0f, 0.0f);
            EdgeColor = new Color4(0.0f, 0.0f, 0.0f, 0.0f);
            EdgeSize = 0.0f;
            TexturePower = new Color4(0.0f, 0.0f, 0.0f, 0.0f);
            SphereTexturePower = new Color4(0.0f, 0.0f, 0.0f, 0.0f);
            ToonTexturePower = new Color4(0.0f, 0.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// Sets every value to 1, the neutral start for Multiple, because a factor of 1 - (1 - 1) *
        /// w is 1 for any weight.
        /// </summary>
        public void One()
        {
            Diffuse = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
            Specular = new Color3(1.0f, 1.0f, 1.0f);
            SpecularPower = 1.0f;
            Ambient = new Color3(1.0f, 1.0f, 1.0f);
            EdgeColor = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
            EdgeSize = 1.0f;
            TexturePower = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
            SphereTexturePower = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
            ToonTexturePower = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
        }

        /// <summary>
        /// Adds materialMorph scaled by weight to each value. For example, a Diffuse red of 0.2, an
        /// offset red of 0.5 and a weight of 0.4 give 0.2 + 0.5 * 0.4 = 0.4. Negative weights
        /// subtract, and nothing is clamped.
        /// </summary>
        public void Add(PmxMaterialMorphOffset materialMorph, float weight)
        {
            Diffuse += Color4Multiply(materialMorph.Diffuse, weight);
            // Color3 is built channel by channel, which does for three channels what
            // Color4Multiply plus += does for the Color4 values.
            Specular = new Color3(Specular.Red + materialMorph.Specular.Red * weight, Specular.Green + materialMorph.Specular.Green * weight, Specular.Blue + materialMorph.Specular.Blue * weight);
            SpecularPower += materialMorph.SpecularPower * weight;
            Ambient = new Color3(Ambient.Red + materialMorph.Ambient.Red * weight, Ambient.Green + materialMorph.Ambient.Green * weight, Ambient.Blue + materialMorph.Ambient.Blue * weight);
            EdgeColor += Color4Multiply(materialMorph.EdgeColor, weight);
            EdgeSize += materialMorph.EdgeSize * weight;
            TexturePower += Color4Multiply(materialMorph.TexturePower, weight);
            SphereTexturePower += Color4Multiply(materialMorph.SphereTexturePower, weight);
            ToonTexturePower += Color4Multiply(materialMorph.ToonTexturePower, weight);
        }

        /// <summary>
        /// Scales each value by 1 - (1 - m) * weight, so the factor moves from 1 at weight 0 to m
        /// at weight 1. For example, a current value of 0.8, an m of 0.5 and a weight of 0.5 give
        /// 0.8 * (1 - 0.5 * 0.5) = 0.6. The Color4 products are component-wise, so each channel
        /// gets its own factor.
        /// </summary>
        public void Multiple(PmxMaterialMorphOffset materialMorph, float weight)
        {
            Diffuse *= new Color4(1, 1, 1, 1) - (new Color4(1, 1, 1, 1) - materialMorph.Diffuse) * new Color4(weight, weight, weight, weight);
            // Only Diffuse alpha is floored at 0, and the colour channels are kept. Color4 takes
            // alpha first. Other values can go negative when the factor falls below 0.
            if ( Diffuse.Alpha < 0.0f ) Diffuse = new Color4(0.0f, Diffuse.Red, Diffuse.Green, Diffuse.Blue);
            Specular = new Color3(Specular.Red * (1.0f - (1.0f - materialMorph.Specular.Red) * weight), Specular.Green * (1.0f - (1.0f - materialMorph.Specular.Green) * weight), Specular.Blue * (1.0f - (1.0f - materialMorph.Specular.Blue) * weight));
            SpecularPower *= (1.0f - (1.0f - materialMorph.SpecularPower) * weight);
            Ambient = new Color3(Ambient.Red * (1.0f - (1.0f - materialMorph.Ambient.Red) * weight), Ambient.Green * (1.0f - (1.0f - materialMorph.Ambient.Green) * weight), Ambient.Blue * (1.0f - (1.0f - materialMorph.Ambient.Blue) * weight));
            EdgeColor *= new Color4(1, 1, 1, 1) - (new Color4(1, 1, 1, 1) - materialMorph.EdgeColor) * new Color4(weight, weight, weight, weight);
            EdgeSize *= (1.0f - (1.0f - materialMorph.EdgeSize) * weight);
            TexturePower *= new Color4(1, 1, 1, 1) - (new Color4(1, 1, 1, 1) - materialMorph.TexturePower) * new Color4(weight, weight, weight, weight);
            SphereTexturePower *= new Color4(1, 1, 1, 1) - (new Color4(1, 1, 1, 1) - materialMorph.SphereTexturePower) * new Color4(weight, weight, weight, weight);
            ToonTexturePower *= new Color4(1, 1, 1, 1) - (new Color4(1, 1, 1, 1) - materialMorph.ToonTexturePower) * new Color4(weight, weight, weight, weight);
        }

        /// <summary>
        /// Reads one entry: a material index of materialidxsize bytes, then a fixed 113-byte
        /// payload. Position and Value are set to zero and identity because this entry carries no
        /// transform.
        /// </summary>
        public PmxMaterialMorphOffset(Stream fs, int materialidxsize)
        {
            // 113 bytes is one calc-type byte followed by 28 four-byte floats: 4 diffuse, 3
            // specular, 1 power, 3 ambient, 4 edge colour, 1 edge size and 4 + 4 + 4 texture
            // powers. The same buffer first holds the index bytes.
            byte[] mem = new byte[113];
            IndexConverter indexconv = PmxFile.GetIndexConverter(materialidxsize);

            // A short read returns early, leaving every later property at its default value.
            if (fs.Read(mem, 0, materialidxsize) < materialidxsize)
            {
                return;
            }
            Index = indexconv(mem, 0);

            Position = Vector3.Zero;
            Value = Quaternion.Identity;

            if (fs.Read(mem, 0, 113) < 113)
            {
                return;
            }

            // 0 selects Multiple and 1 selects Adding; any other byte also falls back to Multiple.
            switch (mem[0])
            {
                case 0:
                    CalcType = MaterialMorphType.Multiple;
                    break;
                case 1:
                    CalcType = MaterialMorphType.Adding;
                    break;
                default:
                    CalcType = MaterialMorphType.Multiple;
                    break;
            }

            // The payload stores colours as red, green, blue, alpha, while Color4 takes alpha
            // first, so the float at offset 13 is passed before those at 1, 5 and 9.
            Diffuse = new Color4(System.BitConverter.ToSingle(mem, 13), System.BitConverter.ToSingle(mem, 1), System.BitConverter.ToSingle(mem, 5), System.BitConverter.ToSingle(mem, 9));
            Specular = new Color3(System.BitConverter.ToSingle(mem, 17), System.BitConverter.ToSingle(mem, 21), System.BitConverter.ToSingle(mem, 25));
            SpecularPower = System.BitConverter.ToSingle(mem, 29);
            Ambient = new Color3(System.BitConverter.ToSingle(mem, 33), System.BitConverter.ToSingle(mem, 37), System.BitConverter.ToSingle(mem, 41));
            // Edge colour and the three texture-power colours follow the same pattern, with their
            // alpha offsets (57, 77, 93, 109) passed first.
            EdgeColor = new Color4(System.BitConverter.ToSingle(mem, 57), System.BitConverter.ToSingle(mem, 45), System.BitConverter.ToSingle(mem, 49), System.BitConverter.ToSingle(mem, 53));
            EdgeSize = System.BitConverter.ToSingle(mem, 61);
            TexturePower = new Color4(System.BitConverter.ToSingle(mem, 77), System.BitConverter.ToSingle(mem, 65), System.BitConverter.ToSingle(mem, 69), System.BitConverter.ToSingle(mem, 73));
            SphereTexturePower = new Color4(System.BitConverter.ToSingle(mem, 93), System.BitConverter.ToSingle(mem, 81), System.BitConverter.ToSingle(mem, 85), System.BitConverter.ToSingle(mem, 89));
            ToonTexturePower = new Color4(System.BitConverter.ToSingle(mem, 109), System.BitConverter.ToSingle(mem, 97), System.BitConverter.ToSingle(mem, 101), System.BitConverter.ToSingle(mem, 105));
        }

        public override PmxMorphOffset Clone()
        {
            var clonemorphmaterialdata = new PmxMaterialMorphOffset()
            {
                Index = this.Index,
                Position = this.Position,
                Value = this.Value,
                CalcType = this.CalcType,
                Diffuse = this.Diffuse,
                Specular = this.Specular,
                SpecularPower = this.SpecularPower,
                Ambient = this.Ambient,
                EdgeColor = this.EdgeColor,
                EdgeSize = this.EdgeSize,
                TexturePower = this.TexturePower,
                SphereTexturePower = this.SphereTexturePower,
                ToonTexturePower = this.ToonTexturePower
            };

            return clonemorphmaterialdata;
        }

        /// <summary>
        /// Scales all four channels, alpha included, by weight, so that Add can sum the scaled
        /// colour with Color4 +=.
        /// </summary>
        private Color4 Color4Multiply(Color4 color, float weight)
        {
            return new Color4(color.Alpha * weight, color.Red * weight, color.Green * weight, color.Blue * weight);
        }
    }
}
