/*
 * Renders scene models into an off-screen texture or surface declared by an effect parameter,
 * drawing each model with the effect that its pattern or saved assignment selects. The constructor
 * turns the parameter's default-effect lines (pattern=file, hide or none) into an ordered list of
 * OffscreenItem entries. It loads effect files relative to the parent effect and creates a
 * matching depth-stencil buffer. UpdateModelList keeps that list and the per-model assignments
 * (OffscreenTargetModel) in step with the scene, and SetModelEffectList replaces the assignments
 * from saved OffscreenTargetData. Render redirects the device to the target, optionally wraps
 * drawing in post effects, offers each model every usable entry, and then restores the previous
 * target. OnLostDevice frees the depth buffer and OnResetDevice rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// オフスクリーンレンダリング(MMEのRenderColorTargetやRenderDepthStencilTargetに相当する機能)
    /// </summary>
    class OffscreenRenderTarget
    {
        protected Device Device;
        /// <summary>
        /// The owning effect. Its file's folder resolves relative effect paths, and its Updating
        /// flag suspends Render.
        /// </summary>
        protected MikuMikuEffect ParentEffect;
        /// <summary>
        /// The object whose visibility gates Render. Its model file name replaces the pattern self.
        /// </summary>
        public ModelObject ParentEffectObject { get; protected set; }

        /// <summary>
        /// レンダリングターゲットに使用するテクスチャ情報
        /// </summary>
        public TextureParameter TexParam;
        /// <summary>
        /// レンダリングターゲットに使用する奥行き・ステンシルバッファ
        /// </summary>
        public Surface depthstencil;
        /// <summary>
        /// この描画ターゲットで使用するエフェクトのリスト
        /// </summary>
        public List<OffscreenItem> DrawEffectList;
        /// <summary>
        /// この描画ターゲットで使用するエフェクトのファイル絶対パスのリスト
        /// </summary>
        public List<string> EffectPathList;
        /// <summary>
        /// 各モデルの描画に使用するエフェクトのリスト
        /// </summary>
        public Dictionary<int, OffscreenTargetModel> modelEffectList;

        /// <summary>
        /// 各エフェクトで描画するモデルのリスト(事前にまとめておく)
        /// </summary>
        protected List<ModelObject>[] effmodellist;

        /// <summary>
        /// エフェクト適用対象
        /// </summary>
        public List<PostEffectItem> PostEffectList;
        /// <summary>
        /// テクスチャ名
        /// </summary>
        public string Name { get { return TexParam.Name; } }
        /// <summary>
        /// テクスチャの説明
        /// </summary>
        public string Description { get { return TexParam.Description; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OffscreenRenderTarget(Device device, ModelObject parentModel, MikuMikuEffect _parenteffect, TextureParameter param, RenderPanel renderpanel)
        {
            // Disposed starts false, and Render checks it before doing any work.
            Device = device;
            Disposed = false;
            ParentEffectObject = parentModel;
            ParentEffect = _parenteffect;
            TexParam = param;
            DrawEffectList = new List<OffscreenItem>();
            EffectPathList = new List<string>();
            PostEffectList = new List<PostEffectItem>();
            modelEffectList = new Dictionary<int, OffscreenTargetModel>();

            // Each DefaultEffect line has the form pattern = target. The target hide adds an entry
            // that draws nothing for matching models, and none adds a default entry that draws
            // them without an effect. Any other target is treated as an effect file in the parent
            // effect's folder.
            if (TexParam.DefaultEffect != null)
            {
                foreach (string text in TexParam.DefaultEffect)
                {
                    // kakomi[0] is the model-name pattern and kakomi[1] is the action or file
                    // name. A line with no '=' or with more than one '=' does not split into
                    // exactly two parts and is skipped.
                    string[] kakomi = text.Split(new char[] { '=' });
                    if (kakomi.Length == 2)
                    {
                        // The path is built before the switch, but only the default branch uses
                        // it. For example, a parent effect in folder fx and the value glow.fx give
                        // fx\glow.fx.
                        string fileName = Path.GetDirectoryName(ParentEffect.EffectFileName) + "\\" + kakomi[1].Trim();
                        // Action names are matched lower-cased and trimmed.
                        switch (kakomi[1].Trim().ToLower())
                        {
                            case "hide":  // 非表示
                                {
                                    // self stands for the parent object's own model. It is
                                    // replaced by that model's file name without its folder, so
                                    // the pattern matches exactly that file.
                                    if (kakomi[0].Trim().ToLower() == "self")
                                    {
                                        kakomi[0] = Path.GetFileName(parentModel.modelfile.FileName);
                                    }
                                    // With no effect and Default set to false, the entry still
                                    // wins the pattern match but draws nothing, which hides the
                                    // model.
                                    DrawEffectList.Add(new OffscreenItem(kakomi[0].Trim(), null, "", false, false));
                                }
                                break;
                            case "none":  // そのまま描画(エフェクトなし)
                                {
                                    if (kakomi[0].Trim().ToLower() == "self")
                                    {
                                        kakomi[0] = Path.GetFileName(parentModel.modelfile.FileName);
                                    }
                                    // Default set to true with no effect means matching models are
                                    // drawn with the plain default shading.
                                    DrawEffectList.Add(new OffscreenItem(kakomi[0].Trim(), null, "", false, true));
                                }
                                break;
                            default:  // エフェクトファイル
                                {
                                    // A file that does not exist adds nothing, neither an entry
                                    // nor a path.
                                    if (File.Exists(fileName))
                                    {
                                        bool loaded;
                                        // loaded receives LoadEffect's second result and is passed
                                        // on to the new MikuMikuEffect.
                                        SlimDX.Direct3D9.Effect effect = MikuMikuEffect.LoadEffect(null, device, fileName, out loaded);
                                        if (effect != null)
                                        {
                                            MikuMikuEffect tempEffect = new MikuMikuEffect(device, fileName, effect, loaded, renderpanel, ParentEffectObject);
                                            // Debug commands from the child effect are forwarded
                                            // to the parent effect's handler.
                                            tempEffect.DebugCommandProcessing += new DebugEffectHandler(ParentEffect.OnDebugCommandProcessing);

                                            if (kakomi[0].Trim().ToLower() == "self")
                                            {
                                                kakomi[0] = Path.GetFileName(parentModel.modelfile.FileName);
                                            }
                                            DrawEffectList.Add(new OffscreenItem(kakomi[0].Trim(), tempEffect));
                                        }
                                        // The path is recorded whenever the file exists, even if
                                        // LoadEffect returned null and no entry was added.
                                        EffectPathList.Add(fileName);
                                    }
                                }
                                break;
                        }
                    }
                }

                // A catch-all default entry closes the list. Its empty pattern matches any file
                // name, and because OffscreenTargetModel takes the first match, it applies only to
                // models that no earlier line matched. It is added only when DefaultEffect is
                // present.
                DrawEffectList.Add(new OffscreenItem("", null, "(Default)", false, true));
            }

            // レンダリングターゲットに使用する深度バッファ
            if (TexParam.Surface != null)
            {
                // The depth buffer uses D24S8 and copies the target surface's multisample type and
                // quality so the two can be bound together. A texture-backed target gets no
                // multisampling.
                depthstencil = Surface.CreateDepthStencil(device, TexParam.Width, TexParam.Height, Format.D24S8, TexParam.Surface.Description.MultisampleType, TexParam.Surface.Description.MultisampleQuality, false);
            }
            else
            {
                depthstencil = Surface.CreateDepthStencil(device, TexParam.Width, TexParam.Height, Format.D24S8, MultisampleType.None, 0, false);
            }

            // 各エフェクトに対応するモデルのリストの初期化
            effmodellist = new List<ModelObject>[DrawEffectList.Count];
            // effmodellist has one list per entry that exists at this point. Entries added later
            // by UpdateModelList get no slot.
            for (int i = 0; i < DrawEffectList.Count; i++)
            {
                effmodellist[i] = new List<ModelObject>();
            }
        }

        /// <summary>
        /// モデル情報を更新し、描画を清掃する
        /// </summary>
        /// <param name="modellist">読み込んだモデルのデータへのポインタ</param>
        public void UpdateModelList(List<ModelObject> modellist)
        {
            // モデルに設定されたエフェクト変更を認識する
            foreach (ModelObject model in modellist)
            {
                // The EntireEffect of a shader-type EffectObject, unless it is the parent effect,
                // becomes an extra entry with an empty pattern. The two-argument OffscreenItem
                // constructor marks such an entry OtherEffect.
                if (model is EffectObject && (model as EffectObject).EffectType == EffectType.ShaderEffect && model.EntireEffect != ParentEffect)
                {
                    bool exist = false;
                    // Effects are compared by reference, so each effect instance is added only
                    // once however many objects share it.
                    for (int i = 0; i < this.DrawEffectList.Count; i++)
                    {
                        if (DrawEffectList[i].Effect == model.EntireEffect)
                        {
                            exist = true;
                        }
                    }
                    if (!exist)
                    {
                        this.DrawEffectList.Add(new OffscreenItem("", model.EntireEffect));
                    }
                }
            }
            // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
            // Only OtherEffect entries are dropped, once no model still uses their effect. Entries
            // from DefaultEffect lines always stay.
            for (int i = this.DrawEffectList.Count - 1; i >= 0; i--)
            {
                if (DrawEffectList[i].OtherEffect)
                {
                    bool use = false;
                    for (int j = 0; j < modellist.Count; j++)
                    {
                        if (modellist[j].EntireEffect == DrawEffectList[i].Effect)
                        {
                            use = true;
                        }
                    }
                    if (!use)
                    {
                        DrawEffectList.RemoveAt(i);
                    }
                }
            }


            // 追加
            foreach (ModelObject model in modellist)
            {
                // New model IDs get the pattern-based mapping over the current entry list. IDs
                // already present keep their existing assignments untouched.
                if (!modelEffectList.ContainsKey(model.ID))
                {
                    modelEffectList.Add(model.ID, new OffscreenTargetModel(model, DrawEffectList));
                }
            }

            // 削除
            List<int> delid = new List<int>();
            // IDs that are no longer in the scene are collected first and removed afterwards,
            // because removing from a Dictionary while enumerating its keys throws.
            foreach (int key in modelEffectList.Keys)
            {
                bool exist = false;
                for (int i = 0; i < modellist.Count; i++)
                {
                    if (modellist[i].ID == key)
                    {
                        exist = true;
                    }
                }
                if (!exist)
                {
                    delid.Add(key);
                }
            }
            foreach (int id in delid)
            {
                modelEffectList.Remove(id);
            }
        }

        /// <summary>
        /// MMEでサポートされている情報を、オフスクリーンレンダリングにタイミングを合わせて設定する
        /// </summary>
        /// <param name="renderdata">描画に必要な情報(カメラ情報や光源情報)</param>
        /// <param name="modellist">読み込んだモデルのデータへのポインタ</param>
        /// <param name="currentSurface">現在描画ターゲットに使用されているサーフェイス</param>
        /// <returns>描画で使用したサーフェイス</returns>
        public MMESurface Render(RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            // Does nothing unless the object is not disposed, the parent object exists and is
            // visible, and the parent effect is not updating. currentSurface is returned unchanged
            // in every case.
            if (!Disposed && ParentEffectObject != null && ParentEffectObject.Visible && !ParentEffect.Updating)
            {
                // The parameter actually drawn to comes from TexParam.GetTargetTexParam, so
                // texParam, not TexParam, supplies the surface or texture below.
                TextureParameter texParam = this.GetTargetTexParam();

                MikuMikuEffect effect = null;
                MMESurface targetSurface;
                Surface pSurface = null;
                // Saved so the main pass's depth buffer can be put back after drawing.
                Surface pOldZBuffer = renderdata.Device.DepthStencilSurface;

                // 使用可能なサーフェイスまたはテクスチャのセット
                if (texParam.Surface != null)
                {
                    // A parameter with its own Surface is drawn into directly. Otherwise level 0
                    // of its texture is fetched. The second MMESurface argument is false for the
                    // first case and true for the surface fetched here.
                    renderdata.Device.SetRenderTarget(0, texParam.Surface);
                    targetSurface = new MMESurface(texParam.Surface, false, this.depthstencil, false, texParam, null);
                }
                else
                {
                    pSurface = texParam.Texture.GetSurfaceLevel(0);
                    renderdata.Device.SetRenderTarget(0, pSurface);
                    targetSurface = new MMESurface(pSurface, true, this.depthstencil, false, texParam, null);
                }
                // The shared depthstencil is bound here, which is why it was created with the
                // target's size and multisampling.
                renderdata.Device.DepthStencilSurface = this.depthstencil;

                // とりあえずオフスクリーンターゲットをクリア
                renderdata.Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, texParam.ClearColor, texParam.ClearDepth, 0);

                // オフスクリーンターゲットへの描画
                renderdata.Device.SetRenderState(RenderState.AlphaBlendEnable, true);

                Surface beforesurface = null;
                Surface beforezbuffer = null;
                Surface presurface = null;
                Surface prezbuffer = null;

                MMESurface preSurface = null;
                // When post effects are set, each enabled PostEffectItem whose ID matches a panel
                // post effect is started. Each start returns the surface the next one chains onto.
                // The final surface is then saved, and models draw into beforesurface and
                // beforezbuffer instead.
                if (this.PostEffectList.Count > 0)
                {
                    // 適用するポストエフェクトを列挙
                    for (int i = 0; i < PostEffectList.Count; i++)
                    {
                        // The panel list is scanned backwards here but forwards when the post
                        // effects are ended.
                        for (int j = renderdata.renderpanel.postEffectList.Count - 1; j >= 0; j--)
                        {
                            if (PostEffectList[i].Enable && PostEffectList[i].ID == renderdata.renderpanel.postEffectList[j].ID)
                            {
                                targetSurface = renderdata.renderpanel.postEffectList[j].StartPostEffect(renderdata.renderpanel.characterRenderData, targetSurface);
                            }
                        }
                    }
                    // The out values feed RecoveryCurrentSurface after drawing, and preSurface
                    // keeps the chained target for that call.
                    RenderPanelState.SaveCurrentSurfaces(this.Device, targetSurface, out beforesurface, out beforezbuffer, out presurface, out prezbuffer);
                    preSurface = targetSurface;
                    targetSurface = new MMESurface(beforesurface, false, beforezbuffer, false, null, null);
                }
                // tempSurface is the surface handed to every RenderOffscreen call.
                MMESurface tempSurface = targetSurface;

                // オフスクリーンターゲットへの描画
                renderdata.Device.SetRenderState(RenderState.ZEnable, true);
                renderdata.Device.SetRenderState(RenderState.ZWriteEnable, true);

                // Counter-clockwise culling and solid fill are forced for the off-screen pass,
                // whatever the main pass used.
                renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                renderdata.Device.SetRenderState<FillMode>(RenderState.FillMode, FillMode.Solid);

                // Each model is called once per drawable entry, with the entry's index and
                // modelEffectList passed along.
                foreach (ModelObject model in modellist)
                {
                    // モデル毎に対応したシェーダーを割り当て
                    for (int i = 0; i < DrawEffectList.Count; i++)
                    {
                        effect = DrawEffectList[i].Effect;
                        if ((effect != null))
                        {
                            // An effect entry is used only while its D3D effect is not disposed
                            // and both its parameters and its techniques exist. Otherwise it is
                            // skipped for this frame.
                            if (!effect.Effect.Disposed && effect.ParameterDic != null && effect.TechniqueList != null)
                            {
                                model.RenderOffscreen(ParentEffectObject, i, effect, renderdata, tempSurface, this.modelEffectList);
                            }
                        }
                        else if (DrawEffectList[i].Default)
                        {
                            // Default entries draw with a null effect. Entries with neither an
                            // effect nor Default, which are the hide entries, make no call.
                            model.RenderOffscreen(ParentEffectObject, i, null, renderdata, tempSurface, this.modelEffectList);
                        }
                    }
                }

                // 後描画のポストエフェクト適用
                if (this.PostEffectList.Count > 0)
                {
                    // Restores the surfaces saved before drawing, then ends each started post
                    // effect in PostEffectList order.
                    RenderPanelState.RecoveryCurrentSurface(this.Device, preSurface, beforesurface, beforezbuffer, presurface, prezbuffer);
                    for (int i = 0; i < PostEffectList.Count; i++)
                    {
                        for (int j = 0; j < renderdata.renderpanel.postEffectList.Count; j++)
                        {
                            if (PostEffectList[i].Enable && PostEffectList[i].ID == renderdata.renderpanel.postEffectList[j].ID)
                            {
                                renderdata.renderpanel.postEffectList[j].EndPostEffect(renderdata.renderpanel.characterRenderData);
                            }
                        }
                    }
                }

                // オフスクリーンレンダリング終了
                renderdata.Device.SetRenderTarget(0, currentSurface.RenderTarget);
                // Puts back the main render target and the depth buffer saved at the start.
                renderdata.Device.DepthStencilSurface = pOldZBuffer;

                // リソースの破棄
                targetSurface.Release(true);
                // Only local references are cleared here. Beyond targetSurface.Release, nothing is
                // disposed.
                pSurface = null;
                pOldZBuffer = null;
                beforesurface = null;
                beforezbuffer = null;
                presurface = null;
                prezbuffer = null;
            }
            return currentSurface;
        }

        /// <summary>
        /// モデルに設定するエフェクトを指定
        /// </summary>
        /// <param name="targetData">モデルに設定するエフェクト情報</param>
        /// <param name="ObjectList">モデルのリスト</param>
        public void SetModelEffectList(OffscreenTargetData targetData, Dictionary<int, ModelObject> ObjectList)
        {
            int effid;

            // A fresh dictionary replaces modelEffectList at the end. Models absent from
            // targetData therefore lose their entry, and IDs missing from ObjectList or lacking a
            // model file are skipped.
            Dictionary<int, OffscreenTargetModel> templist = new Dictionary<int, OffscreenTargetModel>();
            foreach (int modelid in targetData.ModelEffect.Keys)
            {
                if (targetData.ModelEffect.ContainsKey(modelid) && ObjectList.ContainsKey(modelid) && ObjectList[modelid].modelfile != null)
                {
                    // Starts from the pattern-based mapping, then overwrites the model and
                    // material choices with the saved ones.
                    OffscreenTargetModel tempmodel = new OffscreenTargetModel(ObjectList[modelid], this.DrawEffectList);

                    // 割り当てるエフェクトを探索
                    // モデルに対して
                    if (targetData.ModelEffect[modelid] == "(Default)")
                    {
                        // (Default) maps to the first Default entry, or to index 0 when none
                        // exists. For example, entries [glow.fx, hide, (Default)] give index 2.
                        effid = 0;
                        for (int i = 0; i < DrawEffectList.Count; i++)
                        {
                            if (DrawEffectList[i].Default)
                            {
                                effid = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Any other saved value is an effect path, compared as a full path against
                        // the loaded entries. When nothing matches, the result is -1.
                        effid = DrawEffectList.FindIndex((item) => { return item.Effect != null && !string.IsNullOrEmpty(item.Effect.EffectFileName) && !string.IsNullOrEmpty(targetData.ModelEffect[modelid]) && Path.GetFullPath(item.Effect.EffectFileName) == Path.GetFullPath(targetData.ModelEffect[modelid]); });
                    }
                    tempmodel.ModelEffectIndex = effid;
                    // ModelEffect names the chosen entry as the constructor and the assign dialog do:
                    // its path, "(Default)" for a built-in entry, null for -1 (not the pattern's pick).
                    tempmodel.ModelEffect = effid >= 0 && effid < DrawEffectList.Count && DrawEffectList[effid].Default ? "(Default)" : null;
                    if (effid >= 0 && effid < DrawEffectList.Count && DrawEffectList[effid].Effect != null)
                    {
                        tempmodel.ModelEffect = Path.GetFullPath(DrawEffectList[effid].Effect.EffectFileName);
                    }

                    // Both arrays span every material and start at -1 and null before the loop
                    // fills them.
                    int[] tempIndex = new int[ObjectList[modelid].modelfile.Materials.Length];
                    string[] tempmat = new string[ObjectList[modelid].modelfile.Materials.Length];
                    for (int i = 0; i < tempIndex.Length; i++)
                    {
                        tempIndex[i] = -1;
                        tempmat[i] = null;
                    }

                    // マテリアルに対して
                    if (tempmodel.MaterialEffectList != null)
                    {
                        // The loop is bounded by both the model's material count and the length of
                        // the default mapping's array.
                        for (int midx = 0; midx < ObjectList[modelid].modelfile.Materials.Length && midx < tempmodel.MaterialEffectList.Length; midx++)
                        {
                            // A material past the end of the saved list, or one saved as
                            // (Default), takes the first Default entry (or index 0), just as the
                            // model does.
                            if (midx >= targetData.MaterialEffectList[modelid].Count || targetData.MaterialEffectList[modelid][midx] == "(Default)")
                            {
                                effid = 0;
                                for (int i = 0; i < DrawEffectList.Count; i++)
                                {
                                    if (DrawEffectList[i].Default)
                                    {
                                        effid = i;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise the saved path for this material is matched by full
                                // path, giving -1 when no loaded entry has it.
                                effid = DrawEffectList.FindIndex((item) => { return item.Effect != null && midx < targetData.MaterialEffectList[modelid].Count && !string.IsNullOrEmpty(item.Effect.EffectFileName) && !string.IsNullOrEmpty(targetData.MaterialEffectList[modelid][midx]) && Path.GetFullPath(item.Effect.EffectFileName) == Path.GetFullPath(targetData.MaterialEffectList[modelid][midx]); });
                            }

                            tempIndex[midx] = effid;
                            // The label follows the same rule as ModelEffect: (Default) for a
                            // default entry, the effect's full path for an effect entry, and null
                            // otherwise.
                            if (effid >= 0 && effid < DrawEffectList.Count && DrawEffectList[effid].Default) tempmat[midx] = "(Default)";
                            if (effid >= 0 && effid < DrawEffectList.Count && DrawEffectList[effid].Effect != null)
                            {
                                tempmat[midx] = Path.GetFullPath(DrawEffectList[effid].Effect.EffectFileName);
                            }
                        }
                        // The arrays are stored only when the default mapping created them, which
                        // happens for models with a model file that are not EffectObjects.
                        tempmodel.MaterialEffectIndexList = tempIndex;
                        tempmodel.MaterialEffectList = tempmat;
                    }

                    // tempmodel is a struct, so it is added only after all edits have been made to
                    // the local copy.
                    templist.Add(modelid, tempmodel);
                }
            }

            this.modelEffectList = templist;
        }

        /// <summary>
        /// 適用しているエフェクトに対して共有パラメータを適用する
        /// </summary>
        public void RegistSharedParameters()
        {
            // Shared parameters are registered only for entries this target loaded itself (not
            // OtherEffect) whose effect is not disposed.
            for (int i = 0; i < this.DrawEffectList.Count; i++)
            {
                if (!DrawEffectList[i].OtherEffect && DrawEffectList[i].Effect != null)
                {
                    if (!DrawEffectList[i].Effect.Disposed)
                    {
                        DrawEffectList[i].Effect.RegistSharedParameters();
                    }
                }
            }
        }

        /// <summary>
        /// 描画に使用するテクスチャの情報を取得する
        /// </summary>
        /// <returns>描画に使用するテクスチャの情報</returns>
        public TextureParameter GetTargetTexParam()
        {
            // Delegates to the texture parameter, which decides the actual target.
            return this.TexParam.GetTargetTexParam();
        }

        /// <summary>
        /// DirectX9デバイスの検知メソッド
        /// </summary>
        public void OnResetDevice(bool updateTexture)
        {
            // Forwards the reset to every entry's effect, including OtherEffect ones, with the
            // same updateTexture flag.
            if (DrawEffectList != null)
            {
                foreach (OffscreenItem item in this.DrawEffectList)
                {
                    if (item.Effect != null)
                    {
                        item.Effect.OnResetDevice(updateTexture);
                    }
                }
            }

            // Rebuilds the depth buffer freed by OnLostDevice so it matches the target's
            // multisampling. For a texture target, the level-0 surface is fetched only to read its
            // description and is then disposed. The final flag is true here, whereas the
            // constructor passes false.
            if (this.TexParam.Surface != null)
            {
                depthstencil = Surface.CreateDepthStencil(Device, TexParam.Width, TexParam.Height, Format.D24S8, this.TexParam.Surface.Description.MultisampleType,this.TexParam.Surface.Description.MultisampleQuality, true);
            }
            else
            {
                Surface temp = this.TexParam.Texture.GetSurfaceLevel(0);
                depthstencil = Surface.CreateDepthStencil(Device, TexParam.Width, TexParam.Height, Format.D24S8, temp.Description.MultisampleType, temp.Description.MultisampleQuality, true);
                temp.Dispose();
            }
        }

        /// <summary>
        /// DirectX9デバイスの解放メソッド
        /// </summary>
        public void OnLostDevice(bool updateTexture)
        {
            if (DrawEffectList != null)
            {
                foreach (OffscreenItem item in this.DrawEffectList)
                {
                    if (item.Effect != null)
                    {
                        item.Effect.OnLostDevice(updateTexture);
                    }
                }
            }
            // The depth buffer is freed here, and OnResetDevice creates a new one.
            if (this.depthstencil != null && !this.depthstencil.Disposed)
            {
                this.depthstencil.Dispose();
            }
        }

        /// <summary>
        /// リソースの破棄メソッド
        /// </summary>
        public void Dispose()
        {
            if (DrawEffectList != null)
            {
                foreach (OffscreenItem item in this.DrawEffectList)
                {
                    // Only effects this target loaded are disposed. OtherEffect entries wrap the
                    // EntireEffect of scene objects.
                    if (item.Effect != null && !item.OtherEffect)
                    {
                        item.Effect.Dispose();
                    }
                    DrawEffectList = null;
                    Disposed = true;
                }
            }
            // Each per-entry model list is emptied before the array is dropped.
            if (this.effmodellist != null)
            {
                for (int i = 0; i < this.effmodellist.Length; i++)
                {
                    this.effmodellist[i].Clear();
                }
                effmodellist = null;
            }
            if (this.depthstencil != null && !this.depthstencil.Disposed)
            {
                this.depthstencil.Dispose();
            }
        }

        #region プロパティ定義

        /// <summary>
        /// リソースが破棄されているかどうか
        /// </summary>
        public bool Disposed { get; protected set; }

        /// <summary>
        /// 設定リストに該当するオフスクリーンレンダリングターゲットが解放されているかどうか
        /// </summary>
        public bool OriginalDisposed { get { return this.TexParam.Disposed; } }

        #endregion

    }

    /// <summary>
    /// オフスクリーンレンダリングターゲットで使用するエフェクト情報
    /// </summary>
    class OffscreenItem
    {
        /// <summary>
        /// 使用するエフェクト
        /// </summary>
        public MikuMikuEffect Effect;

        /// <summary>
        /// 適用するモデルを示す正規表現
        /// </summary>
        public Regex Regex;

        /// <summary>
        /// The display name: either the effect file name without its extension or a label given by
        /// the caller, such as (Default).
        /// </summary>
        public string Name;

        /// <summary>
        /// True for entries that wrap another scene object's effect. These are removed when no
        /// model uses them and are never disposed by this target.
        /// </summary>
        public bool OtherEffect;
        /// <summary>
        /// True for entries that draw models without an effect. SetModelEffectList maps (Default)
        /// to the first such entry.
        /// </summary>
        public bool Default;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pattern">パターン文字列</param>
        /// <param name="effect">使用するエフェクトインスタンス</param>
        public OffscreenItem(string pattern, MikuMikuEffect effect)
        {
            // Turns a wildcard pattern into a regex: the text is escaped, then * becomes .* and ?
            // becomes a single-character dot. For example, *.pmx becomes .*\.pmx. The regex is
            // unanchored, so it also matches any name that contains the pattern, and an empty
            // pattern matches every name.
            pattern = pattern.Trim();
            pattern = Regex.Escape(pattern);
            pattern = pattern.Replace("\\*", ".*");
            pattern = pattern.Replace("\\?", ".");
            Regex = new Regex(pattern);
            Effect = effect;
            if (Effect != null)
            {
                this.Name = Path.GetFileNameWithoutExtension(Effect.EffectFileName);
            }
            else
            {
                this.Name = "";
            }
            // Trimming and escaping keep an empty pattern empty, so only blank-pattern entries
            // that carry an effect count as OtherEffect.
            if (string.IsNullOrEmpty(pattern) && Effect != null)
            {
                this.OtherEffect = true;
            }
        }
        /// <summary>
        /// Uses the same pattern conversion, but the name and both flags come from the caller.
        /// </summary>
        public OffscreenItem(string pattern, MikuMikuEffect effect, string name, bool othereffect, bool defaultshader)
        {
            pattern = pattern.Trim();
            pattern = Regex.Escape(pattern);
            pattern = pattern.Replace("\\*", ".*");
            pattern = pattern.Replace("\\?", ".");
            Regex = new Regex(pattern);
            Effect = effect;
            this.Name = name;
            this.Default = defaultshader;
            this.OtherEffect = othereffect;
        }
    }

    /// <summary>
    /// オフスクリーンエフェクトの対象に設定するモデル情報
    /// </summary>
    struct OffscreenTargetModel
    {
        /// <summary>
        /// 描画に使用するモデル
        /// </summary>
        public ModelObject model;

        /// <summary>
        /// 描画に使用するエフェクト
        /// </summary>
        public string ModelEffect;
        /// <summary>
        /// 描画リストでの使用エフェクトインデックス
        /// </summary>
        public int ModelEffectIndex;
        /// <summary>
        /// 各材質で描画する際に使用するエフェクト
        /// </summary>
        public string[] MaterialEffectList;
        /// <summary>
        /// 各材質で描画する際に使用するエフェクトの描画リストでのインデックス
        /// </summary>
        public int[] MaterialEffectIndexList;
        /// <summary>
        /// エフェクトを使用して問題ないかどうか
        /// </summary>
        public bool EffectEnable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OffscreenTargetModel(ModelObject obj, List<OffscreenItem> DrawEffectList)
        {
            this.model = obj;
            // EffectEnable needs a model file and excludes EffectObjects, and only then are the
            // per-material arrays built. As a struct, any copy read from modelEffectList must be
            // stored back after it is changed.
            this.EffectEnable = model.modelfile != null && !(model is EffectObject);
            this.ModelEffect = null;
            // -1 means no entry has been assigned.
            this.ModelEffectIndex = -1;
            if (EffectEnable)
            {
                this.MaterialEffectList = new string[obj.modelfile.Materials.Length];
                this.MaterialEffectIndexList = new int[obj.modelfile.Materials.Length];
                for (int i = 0; i < MaterialEffectList.Length; i++)
                {
                    MaterialEffectList[i] = null;
                    MaterialEffectIndexList[i] = -1;
                }
                // Only the first entry whose regex matches the model's file name counts. An effect
                // entry assigns its file to the model and to all materials, and a Default entry
                // assigns (Default). A matching entry with neither stops the search and leaves
                // everything at -1 and null.
                for (int i = 0; i < DrawEffectList.Count; i++)
                {
                    if (DrawEffectList[i].Regex.IsMatch(Path.GetFileName(model.modelfile.FileName)))
                    {
                        if(DrawEffectList[i].Effect!=null)
                        {
                            // Stores EffectFileName as the effect holds it, without converting it
                            // to a full path.
                            this.ModelEffect = DrawEffectList[i].Effect.EffectFileName;
                            this.ModelEffectIndex = i;
                            for (int j = 0; j < model.modelfile.Materials.Length; j++)
                            {
                                MaterialEffectList[j] = DrawEffectList[i].Effect.EffectFileName;
                                MaterialEffectIndexList[j] = i;
                            }
                            break;
                        }
                        else if(DrawEffectList[i].Default)
                        {
                            this.ModelEffect = "(Default)";
                            this.ModelEffectIndex = i;
                            for (int j = 0; j < model.modelfile.Materials.Length; j++)
                            {
                                MaterialEffectList[j] = "(Default)";
                                MaterialEffectIndexList[j] = i;
                            }
                            break;
                        }
                        break;
                    }
                }
            }
            else
            {
                // Without a usable model file no material arrays exist, and SetModelEffectList
                // then leaves them null.
                MaterialEffectList = null;
                MaterialEffectIndexList = null;
            }
        }
    }

    /// <summary>
    /// オフスクリーンエフェクトでの割り当て情報
    /// </summary>
    class OffscreenTargetData
    {
        /// <summary>
        /// 設定名
        /// </summary>
        public string Name;
        /// <summary>
        /// モデルに割り当てられているエフェクトのリスト(キー:モデルID)
        /// </summary>
        public Dictionary<int, string> ModelEffect;
        /// <summary>
        /// モデル毎に割り当てられているマテリアルに対するエフェクトのリスト(キー:モデルID(値リストのインデックスに対応))
        /// </summary>
        public Dictionary<int, List<string>> MaterialEffectList;
        /// <summary>
        /// 適用するポストエフェクトリスト
        /// </summary>
        public List<PostEffectItem> PostEffectList;

        /// <summary>
        /// Starts with empty collections and no name. Both dictionaries are keyed by model ID.
        /// </summary>
        public OffscreenTargetData()
        {
            Name = null;
            ModelEffect = new Dictionary<int, string>();
            MaterialEffectList = new Dictionary<int, List<string>>();
            PostEffectList = new List<PostEffectItem>();
        }
    }

    /// <summary>
    /// 適用するポストエフェクトの設定項目
    /// </summary>
    class PostEffectItem
    {
        /// <summary>
        /// ポストエフェクトID
        /// </summary>
        public int ID;
        /// <summary>
        /// 適用しているかどうか
        /// </summary>
        public bool Enable;

        /// <summary>
        /// Items start disabled. Render starts a post effect only for enabled items whose ID
        /// matches one in the panel's post-effect list.
        /// </summary>
        public PostEffectItem(int _id)
        {
            ID = _id;
            Enable = false;
        }
    }
}
