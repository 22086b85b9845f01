/*
 * Reads back the texels of another effect texture and exposes them to the shader as a float4
 * array. Setting TexParam records the source texture's size and format and creates a system-memory
 * texture of the same shape. UpdateFrame then copies the render target into that texture once per
 * frame, decodes each texel into Values and uploads the array. Update and UpdatePalette only
 * re-upload the cached Values. Device loss disposes the copy, and reset recreates it from the
 * stored size and format.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
namespace MikuMikuMoving
{
    class TextureValueParameter : MMEParameter
    {
        public string TexParamName { get; protected set; }
        /// <summary>
        /// The source texture whose contents are read back. It is assigned only through TexParam,
        /// and only when Values exists.
        /// </summary>
        public TextureParameter texParam = null;
        public Size TexSize { get; protected set; }
        public int DataLength { get; protected set; }
        /// <summary>
        /// A system-memory texture with the source's size and format, used as the destination for
        /// GetRenderTargetData.
        /// </summary>
        public Texture DataTexture = null;
        public Format Format { get; protected set; }
        /// <summary>
        /// One decoded float4 per texel, sized from the declared array element count.
        /// </summary>
        public Vector4[] Values { get; protected set; }
        public TextureValueParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            texParam = null;
            this.SemanticType = MME_SemanticType.TextureValue;
            // Only a four-column declaration, such as a float4 array, gets a Values buffer;
            // otherwise Values stays null and TexParam assignments are ignored.
            if (desc.Columns == 4)
            {
                this.DataLength = desc.Elements;
                Values = new Vector4[DataLength];
            }
            else
                Values = null;
        }

        protected override void GetParameter(ParameterDescription desc, string text)
        {
            string nm = desc.Name.ToLower().Trim();
            // Stores the name of the texture to read when the annotation is TextureName, compared
            // in lower case after trimming.
            if (nm.Equals("texturename"))
            {
                TexParamName = text;
            }
        }

        public override void UpdateFrame(RenderData renderdata)
        {
            if (!this.FrameUpdated && this.TexParam != null)
            {
                // GetRenderTargetData copies the GPU surface into level 0 of DataTexture, which
                // must match the source in size and format.
                Surface sur = this.TexParam.Texture.GetSurfaceLevel(0);
                Surface dst = this.DataTexture.GetSurfaceLevel(0);
                this.Effect.Device.GetRenderTargetData(sur, dst);
                sur = null;
                dst.Dispose();
                byte[] data;
                int length;
                DataRectangle rec = this.DataTexture.LockRectangle(0, LockFlags.ReadOnly);
                // Bytes per texel are found as pitch over width, so a 64-wide texture with a pitch
                // of 256 gives 4.
                length = rec.Pitch / TexSize.Width;
                data = new byte[length * this.TexSize.Height * this.TexSize.Width];
                int readedByte = rec.Data.Read(data, 0, data.Length);
                this.DataTexture.UnlockRectangle(0);
                int offset;
                int index;
                // If fewer bytes were read than expected, Values keeps the last frame's contents
                // but is still uploaded below.
                if (readedByte == data.Length)
                {
                    if (length == 4)
                    {
                        offset = 0;
                        for (int i = 0; i < TexSize.Height; i++)
                        {
                            for (int j = 0; j < TexSize.Width; j++)
                            {
                                index = i * TexSize.Width + j;
                                // Texels past the array length are skipped, so a 4×4 texture
                                // feeding an 8-element array fills it from the first two rows.
                                if (index < this.Values.Length)
                                {
                                    // Four-byte texels are read in B, G, R, A memory order and
                                    // scaled to 0–1, so a byte of 255 becomes 1.0.
                                    this.Values[index].X = (float)data[offset + 2] / 255f;
                                    this.Values[index].Y = (float)data[offset + 1] / 255f;
                                    this.Values[index].Z = (float)data[offset] / 255f;
                                    this.Values[index].W = (float)data[offset + 3] / 255f;
                                }
                                offset += length;
                            }
                        }
                    }
                    else if (length == 16)
                    {
                        offset = 0;
                        for (int i = 0; i < TexSize.Height; i++)
                        {
                            for (int j = 0; j < TexSize.Width; j++)
                            {
                                index = i * TexSize.Width + j;
                                if (index < this.Values.Length)
                                {
                                    // Sixteen-byte texels are four 32-bit floats, taken in order
                                    // as X, Y, Z and W.
                                    this.Values[index].X = BitConverter.ToSingle(data, offset);
                                    this.Values[index].Y = BitConverter.ToSingle(data, offset + 4);
                                    this.Values[index].Z = BitConverter.ToSingle(data, offset + 8);
                                    this.Values[index].W = BitConverter.ToSingle(data, offset + 12);
                                }
                                offset += length;
                            }
                        }
                    }
                }
                // Any other texel size leaves Values unchanged before this upload.
                Effect.SetValue(Handle, Values);
                this.FrameUpdated = true;
            }
        }

        /// <summary>
        /// Re-sends the cached array without reading the texture again.
        /// </summary>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            Effect.SetValue(Handle, Values);
            if (MikuMikuEffect.Debugging)
                this.ValueString = Values.ToString();
        }

        public override void UpdatePalette(ModelObject model, RenderData renderdata, int paletteIndex)
        {
            Effect.SetValue(Handle, Values);
            if (MikuMikuEffect.Debugging)
                this.ValueString = Values.ToString();
        }


        public override void OnLostDevice(bool updateTexture)
        {
            base.OnLostDevice(updateTexture);
            if (this.DataTexture != null)
                this.DataTexture.Dispose();
        }

        public override void OnResetDevice(bool updateTexture)
        {
            base.OnResetDevice(updateTexture);
            // The copy is rebuilt only when a source was assigned and the effect is still alive.
            if (this.texParam != null && ! this.Effect.Disposed)
            {
                this.DataTexture = new Texture(this.Effect.Device, TexSize.Width, TexSize.Height, 1, Usage.None, this.Format, Pool.SystemMemory);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (this.DataTexture != null && !this.DataTexture.Disposed)
                this.DataTexture.Dispose();
        }

        public TextureParameter TexParam
        {
            get { return texParam; }
            set
            {
                // The new source is ignored when Values is null, so the setter then stores
                // nothing.
                if (Values != null)
                {
                    this.texParam = value;

                    SurfaceDescription sur = this.texParam.Texture.GetLevelDescription(0);
                    this.TexSize = new Size(sur.Width, sur.Height);
                    this.Format = sur.Format;
                    this.DataTexture = new Texture(this.Effect.Device, TexSize.Width, TexSize.Height, 1, Usage.None, this.Format, Pool.SystemMemory);
                }
            }
        }
    }
}
