/*
 * Represents one texture-typed effect parameter and owns the Direct3D resources behind it. The
 * constructor copies the owning effect's script settings, chooses the texture kind from the
 * semantic, and calls Initialize, which creates a render target, depth-stencil, animated or file
 * texture from the sizes, format and names that the GetParameter overloads store. Each frame,
 * Update binds the texture of GetTargetTexParam (a matching shared parameter, or this one) to the
 * effect, first copying a separate render surface into it or writing the current animation frame
 * when needed. OnLostDevice frees the resources flagged NeedReset, OnResetDevice rebuilds them
 * through Initialize, and Dispose frees everything and marks the object disposed.
 */
using System;
using System.IO;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
using MikuMikuMoving.APng;

namespace MikuMikuMoving
{
    ///  <summary>
    ///  MMEのパラメータにテクスチャが設定されたときのクラス
    ///  </summary>
    class TextureParameter : MMEParameter
    {
        // Textureパラメータの場合
        new public MME_TextureType TextureType { get; protected set; } = MME_TextureType.None;
        /// <summary>
        /// Like the other new members, this hides any base member of the same name, so code holding
        /// an MMEParameter reference does not see the value set here.
        /// </summary>
        new public MME_ResourceType ResourceType { get; protected set; }
        /// <summary>
        /// Set by Initialize for color, depth-stencil and offscreen targets, whose Pool.Default
        /// resources OnLostDevice frees and OnResetDevice rebuilds.
        /// </summary>
        new public bool NeedReset { get; protected set; } = false;                              // 再リセットするかどうか
        new public string ResourceName { get; protected set; }
        /// <summary>
        /// Its default comes from the semantic in the constructor (on for RenderColorTarget, off
        /// for OffscreenRenderTarget) unless an AntiAlias annotation was read. For offscreen
        /// targets it selects a multisampled surface; for color targets it only picks the copy call
        /// in Update.
        /// </summary>
        new public bool AntiAlias { get; set; } = false;

        /// <summary>
        /// Subtracted from the animation time in Update, and times below it clamp to 0; Speed then
        /// scales the result.
        /// </summary>
        public float Offset = 0;
        public MMEParameter SeekVariableParam = null;  // Seek変数をMMEクラスから取得してセットしておく（されていたら
        new public string SeekVariable { get; protected set; }

        /// <summary>
        /// Set only for AnimatedTexture when the file is a .gif or .png; Update takes frames from
        /// it.
        /// </summary>
        public AnimatedImage AnimatedImage = null;
        /// <summary>
        /// True once an AntiAlias annotation is read, so the constructor's per-semantic default
        /// does not overwrite it.
        /// </summary>
        private bool setAntiAlias = false;

        // MME標準パラメータ
        public float Speed = 1f;                            // 表示速度
        public Color4 ClearColor = new Color4(1, 1, 1);     // レンダリング時の背景色
        public float ClearDepth = 1.0F;                     // レンダリング時の背景深度
        public string Description { get; protected set; }  // テクスチャの説明
        /// <summary>
        /// Width and Height of -1 mean no size annotation was given; Initialize replaces them from
        /// the viewport or a fallback size.
        /// </summary>
        public int Width = -1, Height = -1, Depth = -1;
        /// <summary>
        /// Multiplies the viewport size while UseViewport is true, e.g. (0.5, 0.5) on a 1920x1080
        /// viewport gives 960x540.
        /// </summary>
        public Vector2 ViewportRatio = new Vector2(1.0f, 1.0f);
        /// <summary>
        /// Turned off by a Width, Height or Dimensions annotation and back on by a ViewportRatio
        /// annotation, so the annotation read last decides.
        /// </summary>
        public bool UseViewport = true;
        /// <summary>
        /// Taken from the effect file name in the constructor and used to resolve relative
        /// AnimatedTexture names; plain file textures use the effectDirectory argument instead.
        /// </summary>
        public string Directory;                // MMEファイルのある場所
        new public string[] DefaultEffect { get; protected set; } = null;
        public bool IsTexture { get; set; } = false;
        /// <summary>
        /// BinaryBuffer marks an unset format: Initialize swaps it for A8R8G8B8 for color, animated
        /// and offscreen textures, and for D24S8 for depth-stencil.
        /// </summary>
        public Format Format = Format.BinaryBuffer;
        /// <summary>
        /// Passed to Texture creation as the level count; 0 is paired with AutoGenerateMipMap for a
        /// full mip chain.
        /// </summary>
        public int Miplevels = 1;

        // ***************************************
        // プロパティ
        // ***************************************
        new public Texture Texture { get; set; } = null;
        /// <summary>
        /// Filled only for file textures whose declared or annotated type is 3D or cube; Update
        /// binds them only when Texture is null or disposed.
        /// </summary>
        public VolumeTexture VolumeTexture { get; set; } = null;
        public CubeTexture CubeTexture { get; set; } = null;
        new public Surface Surface { get; set; } = null;
        new public bool Disposed { get; protected set; } = false;

        new public string ScriptOutput { get; protected set; }
        new public MME_ScriptClass ScriptClass { get; protected set; } = MME_ScriptClass.None;
        new public MME_ScriptOrder ScriptOrder { get; protected set; } = MME_ScriptOrder.Standard;
        new public bool TextureValueTexture { get; set; } = false;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mme"></param>
        /// <param name="effect"></param>
        /// <param name="handle"></param>
        /// <param name="desc"></param>
        /// <param name="effectDirectory"></param>
        public TextureParameter(MikuMikuEffect mme, Effect effect, EffectHandle handle, ParameterDescription desc, string effectDirectory) : base(effect, handle, desc)
        {
            // リソースタイプの識別とリソース名の検索
            this.SemanticType = MME_SemanticType.Texture;
            // Script settings come from the owning effect, not from this parameter's annotations;
            // ScriptOrder later decides whether a render target gets a standalone surface.
            this.ScriptOutput = mme.ScriptOutput;
            this.ScriptClass = mme.ScriptClass;
            this.ScriptOrder = mme.ScriptOrder;
            this.Directory = Path.GetDirectoryName(mme.EffectFileName);
            this.TextureValueTexture = false;

            // Semantics are matched ignoring case and surrounding spaces; any other semantic,
            // including an empty one, makes a plain file texture.
            switch (desc.Semantic.ToLower().Trim())
            {
                case "rendercolortarget":    // Sharedは可能
                    // Color targets default to antialiased unless an AntiAlias annotation already
                    // set the value.
                    if (!setAntiAlias)
                    {
                        this.AntiAlias = true;
                    }
                    this.TextureType = MME_TextureType.RenderColorTarget;
                    break;

                case "renderdepthstenciltarget": // Sharedは可能
                    this.TextureType = MME_TextureType.RenderDepthStencilTarget;
                    break;

                case "animatedtexture": // Sharedは可能
                    this.TextureType = MME_TextureType.AnimatedTexture;
                    break;

                case "offscreenrendertarget": // Sharedは可能
                    if (!setAntiAlias)
                    {
                        this.AntiAlias = false;
                    }
                    this.TextureType = MME_TextureType.OffscreenRenderTarget;
                    break;

                case "texturevalue":    // Shared可能
                    this.TextureType = MME_TextureType.TextureValue;
                    break;

                default:
                    this.TextureType = MME_TextureType.Texture;
                    // This join runs only here, at construction, using whatever ResourceName holds
                    // now; Initialize later loads the file only if File.Exists finds that path.
                    this.ResourceName = effectDirectory + "\\" + this.ResourceName;  // エフェクトファイルからの相対パスを絶対パスにしておく
                    break;
            }

            // Initialize comes last because its branches depend on TextureType and ScriptOrder,
            // both set above.
            this.Initialize();

        }

        /// <summary>
        /// テクスチャ初期化
        /// </summary>
        public void Initialize()
        {
            // Without a live effect there is no device to create resources on, so nothing is
            // released or created.
            if (Effect == null || Effect.Disposed)
            {
                return;
            }

            // Old resources are released first so that re-running Initialize on a device reset
            // does not leave the previous ones allocated.
            if (this.Texture != null && !this.Texture.Disposed)
            {
                this.Texture.Dispose();
            }
            if (this.VolumeTexture != null && !this.VolumeTexture.Disposed)
            {
                this.VolumeTexture.Dispose();
            }
            if (this.CubeTexture != null && !this.CubeTexture.Disposed)
            {
                this.CubeTexture.Dispose();
            }
            if (this.Surface != null && !this.Surface.Disposed)
            {
                this.Surface.Dispose();
            }

            this.Texture = null;

            // Multisampling stays off for every surface except an antialiased offscreen target,
            // which takes its settings from RenderPanel.pp.
            MultisampleType multisampleType = MultisampleType.None;
            int multisampleQuality = 0;
            
            switch (this.TextureType)
            {
                case MME_TextureType.RenderColorTarget:
                    // With viewport sizing, e.g. 1280x720 and ratio (0.5, 1) give 640x720; with
                    // explicit sizing, a dimension still at -1 sends both back to the full
                    // viewport size.
                    if (this.UseViewport)
                    {
                        Width = (int)(Effect.Device.Viewport.Width * ViewportRatio.X);
                        Height = (int)(Effect.Device.Viewport.Height * ViewportRatio.Y);
                    }
                    else
                    {
                        if (Width < 0 || Height < 0)
                        {
                            Width = Effect.Device.Viewport.Width;
                            Height = Effect.Device.Viewport.Height;
                        }
                    }

                    // A zero or negative size creates nothing, so this parameter's own Texture
                    // stays null and NeedReset is not set.
                    if (Width <= 0 || Height <= 0)
                    {
                        return;
                    }

                    if (Format == Format.BinaryBuffer)
                    {
                        Format = Format.A8R8G8B8;
                    }

                    // For Postprocess, rendering goes to a standalone non-multisampled surface
                    // that Update or UpdateRenderTarget copies into Texture; otherwise Surface is
                    // the texture's level 0 and no copy is needed.
                    if (ScriptOrder == MME_ScriptOrder.Postprocess)
                    {
                        Surface = Surface.CreateRenderTarget(Effect.Device, Width, Height, Format, multisampleType, multisampleQuality, false);
                        IsTexture = false;

                        // Miplevels 0 asks for a full chain with AutoGenerateMipMap; a count above
                        // 1 is passed as is, without that flag.
                        if (Miplevels == 0) // 全部
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.AutoGenerateMipMap | Usage.RenderTarget, Format, Pool.Default);
                        }
                        else if (Miplevels == 1) // 階層化なし
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.RenderTarget, Format, Pool.Default);
                        }
                        else // 階層化
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.RenderTarget, Format, Pool.Default); // 暫定
                        }

                        
                    }
                    else
                    {
                        IsTexture = true;
                        if (Miplevels == 0) // 全部
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.AutoGenerateMipMap | Usage.RenderTarget, Format, Pool.Default);
                        }
                        else if (Miplevels == 1) // 階層化なし
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.RenderTarget, Format, Pool.Default);
                        }
                        else // 階層化
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.RenderTarget, Format, Pool.Default); // 暫定
                        }
                        this.Surface = Texture.GetSurfaceLevel(0);
                    }
                    // Marks these Pool.Default resources for release in OnLostDevice and
                    // rebuilding in OnResetDevice.
                    this.NeedReset = true;

                    break;

                case MME_TextureType.RenderDepthStencilTarget:
                    if (this.UseViewport)
                    {
                        Width = (int)(Effect.Device.Viewport.Width * ViewportRatio.X);
                        Height = (int)(Effect.Device.Viewport.Height * ViewportRatio.Y);
                    }
                    else
                    {
                        if (Width < 0 || Height < 0)
                        {
                            Width = Effect.Device.Viewport.Width;
                            Height = Effect.Device.Viewport.Height;
                        }
                    }
                    
                    // Unlike the color target, a nonpositive depth-stencil size is clamped to 8
                    // rather than skipped.
                    if (Width <= 0)
                    {
                        Width = 8;
                    }
                    if (Height <= 0)
                    {
                        Height = 8;
                    }

                    if (Format == Format.BinaryBuffer)
                    {
                        Format = Format.D24S8;
                    }

                    // The standalone depth surface is always created as D24S8, whatever Format
                    // holds, and Texture stays null.
                    if (ScriptOrder == MME_ScriptOrder.Postprocess)
                    {
                        Surface = Surface.CreateDepthStencil(Effect.Device, Width, Height, Format.D24S8, multisampleType, multisampleQuality, false);
                        Texture = null;
                        IsTexture = false;
                    }
                    else
                    {
                        // Otherwise the depth buffer is a texture with Usage.DepthStencil, and its
                        // level 0 serves as the surface.
                        Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.DepthStencil, Format, Pool.Default);
                        Surface = Texture.GetSurfaceLevel(0);
                        IsTexture = true;
                    }
                    this.NeedReset = true;

                    break;

                case MME_TextureType.AnimatedTexture:
                    if (Format == Format.BinaryBuffer)
                    {
                        Format = Format.A8R8G8B8;
                    }

                    string textureFileName;
                    // A rooted ResourceName is used as is; a relative one is joined to Directory,
                    // e.g. "anim.gif" with Directory "fx" gives "fx\anim.gif".
                    if (Path.IsPathRooted(this.ResourceName))
                    {
                        textureFileName = this.ResourceName;
                    }
                    else
                    {
                        textureFileName = Directory + "\\" + this.ResourceName;
                    }

                    if (File.Exists(textureFileName))
                    {
                        // Extensions are compared in lowercase; other file types load nothing
                        // here.
                        string ex = Path.GetExtension(textureFileName).ToLower();
                        switch (ex)
                        {
                            case ".gif":
                                AnimatedImage = new AnimatedGif();                                
                                AnimatedImage.Load(textureFileName);
                                break;

                            case ".png":
                                AnimatedImage = new APNG();
                                AnimatedImage.Load(textureFileName);
                                break;
                        }

                        if (AnimatedImage != null)
                        {
                            Surface = null;
                            // The texture is sized to the image and kept in Pool.Managed; Update
                            // writes the current frame into it.
                            Texture = new Texture(Effect.Device, AnimatedImage.Size.Width, AnimatedImage.Size.Height, Miplevels, Usage.None, Format, Pool.Managed);                            
                        }
                        this.IsTexture = true;
                    }
                    break;

                case MME_TextureType.OffscreenRenderTarget:
                    if (this.UseViewport)
                    {
                        Width = (int)(Effect.Device.Viewport.Width * ViewportRatio.X);
                        Height = (int)(Effect.Device.Viewport.Height * ViewportRatio.Y);
                    }
                    else
                    {
                        if (Width < 0 || Height < 0)
                        {
                            Width = Effect.Device.Viewport.Width;
                            Height = Effect.Device.Viewport.Height;
                        }
                    }
                    if (Format == Format.BinaryBuffer)
                    {
                        Format = Format.A8R8G8B8;
                    }
                    if (Width <= 0)
                    {
                        Width = 8;
                    }
                    if (Height <= 0)
                    {
                        Height = 8;
                    }

                    // An antialiased offscreen target renders to a multisampled surface that
                    // Update copies into the plain Texture with StretchRectangle; otherwise
                    // Surface is null and Texture itself is the target.
                    if (AntiAlias)
                    {
                        Surface = Surface.CreateRenderTarget(Effect.Device, Width, Height, Format, RenderPanel.pp.Multisample, RenderPanel.pp.MultisampleQuality, false);
                        // Here any Miplevels other than 1, including 0, adds AutoGenerateMipMap.
                        if (Miplevels != 1)
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.AutoGenerateMipMap | Usage.RenderTarget, Format, Pool.Default);
                        }
                        else
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.RenderTarget, Format, Pool.Default);
                        }
                        this.IsTexture = false;
                    }
                    else
                    {
                        Surface = null;
                        this.IsTexture = true;
                        if (Miplevels != 1)
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.AutoGenerateMipMap | Usage.RenderTarget, Format, Pool.Default);
                        }
                        else
                        {
                            Texture = new Texture(Effect.Device, Width, Height, Miplevels, Usage.RenderTarget, Format, Pool.Default);
                        }
                    }
                    this.NeedReset = true;

                    break;

                // No resource is created for this kind, so this parameter's own Texture stays
                // null.
                case MME_TextureType.TextureValue:                    
                    // 3D描画はとりあえず軽視
                    // テクスチャヴァリュー配列化もとりあえず軽視
                    // テクスチャセマンティック自体はほとんど使われていない
                    break;

                default:
                    // A file texture whose path does not exist gets no resource at all.
                    if (File.Exists(this.ResourceName))
                    {
                        // When sizing is explicit but a dimension is still -1, both fall back to
                        // 64; nonpositive values are then clamped to 8.
                        if (UseViewport)
                        {
                            Width = (int)(Effect.Device.Viewport.Width * ViewportRatio.X);
                            Height = (int)(Effect.Device.Viewport.Height * ViewportRatio.Y);
                        }
                        else
                        {
                            if (Width < 0 || Height < 0)
                            {
                                Width = 64;
                                Height = 64;
                            }
                        }
                        if (Width <= 0)
                        {
                            Width = 8;
                        }
                        if (Height <= 0)
                        {
                            Height = 8;
                        }
                        // .fxで指定されていた場合
                        if (Desc.Type == ParameterType.TextureCube)
                        {
                            // A cube or 3D type declared in the .fx overrides a ResourceType
                            // annotation; a plain texture declaration keeps the annotated value.
                            this.ResourceType = MME_ResourceType.TextureCube;
                        }
                        else if (Desc.Type == ParameterType.Texture3D)
                        {
                            this.ResourceType = MME_ResourceType.Texture3D;
                        }

                        // None and Texture2D both load a 2D texture from the file into
                        // Pool.Managed, which survives device resets.
                        switch (this.ResourceType)
                        {
                            case MME_ResourceType.None:
                            case MME_ResourceType.Texture2D:
                                Surface = null;
                                Texture = Texture.FromFile(Effect.Device, this.ResourceName, Usage.None, Pool.Managed);
                                this.IsTexture = true;
                                break;
                            case MME_ResourceType.Texture3D:
                                // TextureType is Texture for this branch (the constructor's default
                                // case), so the Texture checks below hold there and 3D and
                                // cube files are loaded.
                                if (this.TextureType == MME_TextureType.Texture)
                                {
                                    Surface = null;
                                    VolumeTexture = VolumeTexture.FromFile(Effect.Device, this.ResourceName, Usage.None, Pool.Managed);
                                    this.IsTexture = true;
                                }
                                break;
                            case MME_ResourceType.TextureCube:
                                if (this.TextureType == MME_TextureType.Texture)
                                {
                                    Surface = null;
                                    CubeTexture = CubeTexture.FromFile(Effect.Device, this.ResourceName, Usage.None, Pool.Managed);
                                    this.IsTexture = true;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 最終的な表示用テクスチャパラメータを取得
        /// </summary>
        /// <returns>共有先のテクスチャパラメータ</returns>
        public TextureParameter GetTargetTexParam()
        {
            // The first shared parameter matching name, semantic, type and element count is the
            // target; when that first match is this object, this is returned, as it is when
            // nothing matches or Shared is false.
            if (this.Shared)
            {
                // Unused parameterは含まれないのが確定しているのでSharedを参照可能
                for (int i = 0; i < MikuMikuEffect.SharedParameters.Count; i++)
                {
                    if (MikuMikuEffect.SharedParameters[i].Name == this.Name && MikuMikuEffect.SharedParameters[i].Semantic == this.Semantic &&
                        MikuMikuEffect.SharedParameters[i].Desc.Type == this.Desc.Type && MikuMikuEffect.SharedParameters[i].Desc.Elements == this.Desc.Elements)
                    {
                        if (MikuMikuEffect.SharedParameters[i] != this)
                        {
                            return MikuMikuEffect.SharedParameters[i] as TextureParameter;
                        }
                        return this;
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// 値を更新する(Override)
        /// </summary>
        /// <param name="parentEffect"></param>
        /// <param name="model"></param>
        /// <param name="renderdata"></param>
        /// <param name="mat"></param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The texture comes from the shared target when there is one, so parameters sharing a
            // render target bind the same texture.
            Texture targetTex = this.GetTargetTexParam().Texture;
            if (targetTex != null && !targetTex.Disposed)
            {
                // Plain file textures are bound directly.
                if (TextureType == MME_TextureType.Texture)
                {
                    Effect.SetTexture(this.Handle, targetTex);
                }
                else if (TextureType == MME_TextureType.RenderColorTarget || TextureType == MME_TextureType.OffscreenRenderTarget)
                {
                    // IsTexture means rendering went straight into the texture; otherwise the
                    // separate Surface is copied into the target's level 0 before binding.
                    if (this.IsTexture)
                    {
                        Effect.SetTexture(this.Handle, targetTex);
                    }
                    else
                    {
                        Surface targetSurface = targetTex.GetSurfaceLevel(0);
                        // AntiAlias selects the device's StretchRectangle, which can copy from a
                        // multisampled surface; otherwise Surface.FromSurface copies with no
                        // filtering.
                        if (this.AntiAlias)
                        {
                            Effect.Device.StretchRectangle(Surface, targetSurface, TextureFilter.None);
                        }
                        else
                        {
                            Surface.FromSurface(targetSurface, Surface, Filter.None, 0);
                        }
                        targetSurface = null;
                        Effect.SetTexture(this.Handle, targetTex);
                    }
                }
                else if (TextureType == MME_TextureType.AnimatedTexture)
                {
                    float t;
                    // A seek variable's value replaces the playback time when one is linked; e.g.
                    // t 5, Offset 2 and Speed 1.5 ask for the frame at 4.5, and t 1 with Offset 2
                    // asks for frame 0.
                    if (SeekVariableParam != null)
                    {
                        t = SeekVariableParam.SingleValue;
                    }
                    else
                    {
                        t = (float)renderdata.renderpanel.CurrentTime;
                    }
                    if (t < Offset) t = 0;
                    else t -= Offset;

                    Bitmap textureBitmap = AnimatedImage.GetFrame(t * this.Speed);
                    // An ArgumentException from LoadTexture clears textureBitmap, so the texture
                    // is not bound for this frame.
                    try
                    {
                        // Direct3D版
                        ScreenControl.LoadTexture(targetTex, textureBitmap);
                    }
                    catch (ArgumentException)
                    {
                        textureBitmap = null;
                    }
                    
                    if (textureBitmap != null)
                    {
                        Effect.SetTexture(this.Handle, targetTex);
                    }
                }

                if (MikuMikuEffect.Debugging)
                {
                    this.ValueString = MikuMikuEffect.GetTextureValueString(targetTex);
                }
            }
            else if (VolumeTexture != null && !VolumeTexture.Disposed)
            {
                // 3D描画はとりあえず軽視
                // テクスチャヴァリュー配列化もとりあえず軽視
                // テクスチャセマンティック自体はほとんど使われていない
                if (TextureType == MME_TextureType.Texture)
                {
                    // Reached only when Texture is null or disposed; volume and cube textures come
                    // from this object rather than a shared target, and only plain file textures
                    // bind them.
                    Effect.SetTexture(this.Handle, VolumeTexture);
                    if (MikuMikuEffect.Debugging)
                    {
                        this.ValueString = MikuMikuEffect.GetTextureValueString(VolumeTexture);
                    }
                }
            }
            else if (CubeTexture != null && !CubeTexture.Disposed)
            {
                if (TextureType == MME_TextureType.Texture)
                {
                    Effect.SetTexture(this.Handle, CubeTexture);
                    if (MikuMikuEffect.Debugging)
                    {
                        this.ValueString = MikuMikuEffect.GetTextureValueString(CubeTexture);
                    }
                }
            }
        }

        /// <summary>
        /// RenderTargetの値を更新する
        /// PMXクラスで描画後のレンダリング前に呼ぶ
        /// </summary>
        public void UpdateRenderTarget()
        {
            // Performs the same binding as Update's render-target branch, except that the copy
            // from a separate Surface always uses StretchRectangle, whatever AntiAlias is.
            if (Effect == null || Effect.Disposed)
            {
                return;
            }
            if (TextureType == MME_TextureType.RenderColorTarget || TextureType == MME_TextureType.OffscreenRenderTarget)
            {
                Texture targetTex = this.GetTargetTexParam().Texture;
                if (targetTex != null && !targetTex.Disposed)
                {
                    if (this.IsTexture)
                    {
                        Effect.SetTexture(this.Handle, targetTex);
                    }
                    else
                    {
                        Surface targetSurface = targetTex.GetSurfaceLevel(0);
                        Effect.Device.StretchRectangle(Surface, targetSurface, TextureFilter.None);

                        targetSurface = null;
                        Effect.SetTexture(this.Handle, targetTex);
                    }
                }
            }
        }

        /// <summary>
        /// サーフェイスから描画してテクスチャを更新する
        /// </summary>
        /// <param name="source"></param>
        /// <remarks>ハロ・シャドウマップ・ハロ用のシャドウマップ描画時に呼ばれる</remarks>
        public void UpdateRenderTargetSurface(Surface source)
        {
            // With no Surface yet, the target's level 0 is adopted; the copy runs only when
            // Surface and targetSurface compare unequal, so a surface that is the target's own
            // level 0 is not copied onto itself.
            if (TextureType == MME_TextureType.RenderColorTarget || TextureType == MME_TextureType.OffscreenRenderTarget)
            {
                Texture targetTex = this.GetTargetTexParam().Texture;
                if (!targetTex.Disposed)
                {
                    Surface targetSurface = targetTex.GetSurfaceLevel(0);
                    if (this.Surface == null)
                    {
                        this.Surface = targetTex.GetSurfaceLevel(0);
                    }
                    if (this.Surface != targetSurface)
                    {
                        Effect.Device.StretchRectangle(Surface, targetSurface, TextureFilter.None);
                    }

                    targetSurface = null;
                    Effect.SetTexture(this.Handle, targetTex);
                }
            }
        }

        /// <summary>
        /// デバイスリセット時の処理(Override)
        /// </summary>
        /// <param name="updateTexture"></param>
        public override void OnResetDevice(bool updateTexture)
        {
            // Viewport-sized textures have to follow the new viewport and NeedReset resources were
            // freed in OnLostDevice, so both are rebuilt; a texture with neither flag keeps its
            // resources.
            if (this.UseViewport || this.NeedReset)
            {
                this.Initialize();
            }
        }

        /// <summary>
        /// デバイスロスト時の処理(Override)
        /// </summary>
        /// <param name="updateTexture"></param>
        public override void OnLostDevice(bool updateTexture)
        {
            // Only NeedReset resources are freed, because Direct3D 9 requires Pool.Default
            // resources to be released before a device reset; managed file and animated textures
            // are kept.
            base.OnLostDevice(updateTexture);
            if (this.NeedReset)
            {
                if (Texture != null && !Texture.Disposed)
                {
                    Texture.Dispose();
                    
                }
                if (VolumeTexture != null && !VolumeTexture.Disposed)
                {
                    VolumeTexture.Dispose();
                }
                if (CubeTexture != null && !CubeTexture.Disposed)
                {
                    CubeTexture.Dispose();

                }
                if (this.Surface != null && !this.Surface.Disposed)
                {
                    Surface.Dispose();
                }
            }
        }

        /// <summary>
        /// 終了処理(Override)
        /// </summary>
        public override void Dispose()
        {
            // The base cleanup runs first, then every resource this object created is released.
            base.Dispose();

            if (this.Texture != null && !this.Texture.Disposed)
            {
                this.Texture.Dispose();
            }

            if (this.VolumeTexture != null && !this.VolumeTexture.Disposed)
            {
                this.VolumeTexture.Dispose();
            }

            if (this.CubeTexture != null && !this.CubeTexture.Disposed)
            {
                this.CubeTexture.Dispose();
            }

            // In every path of this class that sets Surface while IsTexture is true, it is level 0
            // of a texture, so it is dropped; a standalone render or depth surface (IsTexture
            // false) is disposed.
            if (this.Surface != null && !this.Surface.Disposed)
            {
                if (this.IsTexture)
                {
                    this.Surface = null;
                }
                else
                {
                    this.Surface.Dispose();
                }
            }

            this.Disposed = true;
        }
        

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="text"></param>
        protected override void GetParameter(ParameterDescription desc, string text)
        {
            // Names are lowercased and trimmed before matching, and unlisted names are ignored;
            // DefaultEffect splits on ';', e.g. "a.fx;b.fx" gives two entries.
            switch (desc.Name.ToLower().Trim())
            {
                case "description":
                    this.Description = text;
                    break;

                case "resourcetype":
                    this.ResourceType = GetResourceType(text);
                    break;

                case "resourcename":
                    this.ResourceName = text;
                    break;

                case "format":
                    // An annotated format replaces the BinaryBuffer marker, so Initialize keeps it
                    // instead of the per-kind default.
                    this.Format = GetFormat(text);
                    break;

                case "seekvariable":
                    this.SeekVariable = text;
                    break;

                case "defaulteffect":
                    this.DefaultEffect = text.Split(';');
                    break;
            }
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="val"></param>
        protected override void GetParameter(ParameterDescription desc, bool val)
        {
            switch (desc.Name.ToLower().Trim())
            {
                case "antialias":
                    this.AntiAlias = val;
                    // The flag stops the constructor's per-semantic default from overwriting the
                    // annotated value.
                    this.setAntiAlias = true;
                    break;
            }
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="val"></param>
        protected override void GetParameter(ParameterDescription desc, int val)
        {
            switch (desc.Name.ToLower().Trim())
            {
                case "width":
                    this.Width = val;
                    // Explicit sizes switch to fixed sizing; a ViewportRatio annotation read later
                    // switches back.
                    this.UseViewport = false;
                    break;
                case "height":
                    this.Height = val;
                    this.UseViewport = false;
                    break;
                case "depth":
                    this.Depth = val;
                    break;
                case "miplevels":
                // "levels" is accepted as another name for "miplevels".
                case "levels":
                    this.Miplevels = val;
                    break;
            }
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="val"></param>
        protected override void GetParameter(ParameterDescription desc, Int2 val)
        {
            switch (desc.Name.ToLower().Trim())
            {
                // Like Width and Height, Dimensions turns viewport sizing off.
                case "dimensions":
                    this.Width = val.Width;
                    this.Height = val.Height;
                    this.UseViewport = false;
                    break;
            }
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="val"></param>
        protected override void GetParameter(ParameterDescription desc, Int3 val)
        {
            switch (desc.Name.ToLower().Trim())
            {
                case "dimensions":
                    this.Width = val.Width;
                    this.Height = val.Height;
                    this.Depth = val.Depth;
                    this.UseViewport = false;
                    break;
            }
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="val"></param>
        protected override void GetParameter(ParameterDescription desc, float val)
        {
            switch (desc.Name.ToLower().Trim())
            {
                case "offset":
                    this.Offset = val;
                    break;
                case "speed":
                    this.Speed = val;
                    break;
                case "cleardepth":
                    this.ClearDepth = val;
                    break;
            }
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="val"></param>
        protected override void GetParameter(ParameterDescription desc, Vector2 val)
        {
            switch (desc.Name.ToLower().Trim())
            {
                case "viewportratio":
                    // ViewportRatio switches back to viewport sizing, so an earlier Width, Height
                    // or Dimensions annotation no longer sets the size.
                    this.ViewportRatio = val;
                    this.UseViewport = true;
                    break;
            }
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="val"></param>
        protected override void GetParameter(ParameterDescription desc, Vector4 val)
        {
            switch (desc.Name.ToLower().Trim())
            {
                case "clearcolor":
                    this.ClearColor = (Color4)val;
                    break;
            }
        }
    }
}
