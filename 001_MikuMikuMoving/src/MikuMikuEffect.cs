/*
 * Loads an effect file as Shift_JIS text, prepends a built-in header, compiles it with up to three
 * sets of shader flags, and shows a dialog of parsed compiler errors when all of them fail. The
 * constructor then wraps the compiled Effect. It turns each effect parameter into an MMEParameter
 * indexed by name and by lowercased semantic, links parameters that refer to one another, builds
 * techniques and their commands, reorders them by the global Script list and classifies the
 * effect. For each draw call, Render, RenderOffscreen and the post-effect pair update the
 * parameters, pick the first technique that IsProcessTechnique accepts, and render it palette by
 * palette. Device loss, reset and disposal go to techniques, then parameters, then the Effect,
 * while shared parameters live in a static list filled by RegistSharedParameters and emptied by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

using Color3 = SlimDX.Color3;

namespace MikuMikuMoving
{
    /// <summary>
    /// Owns one compiled Effect together with the parameter and technique objects built from it;
    /// the static members (macro list, include handler, shared parameter list) are common to every
    /// instance.
    /// </summary>
    class MikuMikuEffect : IDisposable
    {
        #region メンバ変数
        /// <summary>
        /// Kept from construction and handed to offscreen targets and to technique command
        /// creation.
        /// </summary>
        protected Device device;
        // もとのエフェクト
        public Effect Effect = null;
        /// <summary>
        /// Set once, at the end of the constructor, from ScriptClass and ScriptOrder.
        /// </summary>
        public EffectType EffectType;
        /// <summary>
        /// Technique by name; when two techniques share a name only the first is stored, so Script
        /// reordering always resolves to that one.
        /// </summary>
        public Dictionary<string, MMETechnique> TechniqueDic = null;
        /// <summary>
        /// Techniques in the order they are tried while rendering: declaration order, or Script
        /// order when the global script names techniques; the first one IsProcessTechnique accepts
        /// is used.
        /// </summary>
        public List<MMETechnique> TechniqueList = null;
        /// <summary>
        /// Offscreen targets created by this effect; the same objects are also added to the render
        /// panel's offscreenList.
        /// </summary>
        public List<OffscreenRenderTarget> OffscreenList = null;

        /// <summary>
        /// Parameter by its effect name; walked on every update, device event and disposal.
        /// </summary>
        public Dictionary<string, MMEParameter> ParameterDic = null;
        /// <summary>
        /// Parameters grouped by lowercased semantic; a semantic is added as a key even when its
        /// parameter produced no MMEParameter, leaving that list empty.
        /// </summary>
        public Dictionary<string, List<MMEParameter>> SemanticDic = null;

        /// <summary>
        /// One list for all instances; RegistSharedParameters adds to it and Dispose removes this
        /// instance's entries.
        /// </summary>
        public static List<MMEParameter> SharedParameters = null;

        /// <summary>
        /// These four start from the constructor defaults and are overwritten by the last
        /// StandardGlobalParameter found.
        /// </summary>
        public string ScriptOutput { get; protected set; }
        public MME_ScriptClass ScriptClass { get; protected set; }
        public MME_ScriptOrder ScriptOrder { get; protected set; }
        public string[] Script { get; protected set; }
        public bool IsMMMEffect { get; protected set; }

        /// <summary>
        /// Include handler used by every compile; LoadEffect repoints its Path at the directory of
        /// the file being loaded, so it reflects the most recent load.
        /// </summary>
        static public IncludeFxh IncludeFile = null;
        /// <summary>
        /// Macro list passed to every Effect.FromMemory call in LoadEffect.
        /// </summary>
        static public Macro[] Definitions = null;
        /// <summary>
        /// While true, EndPostEffect does nothing.
        /// </summary>
        public bool Updating { get; set; }

        public bool Disposed { get; protected set; }

        /// <summary>
        /// Raised through OnDebugCommandProcessing, and only while Debugging is true.
        /// </summary>
        public event DebugEffectHandler DebugCommandProcessing = null;
        public static bool Debugging { get; set; }

        public string EffectFileName { get; private set; }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// Runs once before the type is first used: builds the single-entry macro list, turns
        /// debugging off and creates the shared include handler and shared parameter list.
        /// </summary>
        static MikuMikuEffect()
        {
            Definitions = new Macro[1];
            Definitions[0] = new Macro();
            Definitions[0].Name = "_INDEX";
            Definitions[0].Definition = "PSIZE15";

            Debugging = false;

            IncludeFile = new IncludeFxh();
            SharedParameters = new List<MMEParameter>();
        }

        /// <summary>
        /// Builds the wrapper around an effect returned by LoadEffect. Parameters are analysed
        /// first, then cross-referenced, and only then are techniques built from the finished
        /// ParameterDic, so this order must be kept.
        /// </summary>
        public MikuMikuEffect(Device _device, string filename, Effect loadedeffect, bool _isMMMeffect,
             RenderPanel renderpanel, ModelObject modelobj)
        {
            Disposed = false;
            device = _device;
            EffectFileName = filename;
            IsMMMEffect = _isMMMeffect;

            ParameterDic = new Dictionary<string, MMEParameter>();
            SemanticDic = new Dictionary<string, List<MMEParameter>>();
            OffscreenList = new List<OffscreenRenderTarget>();
            TechniqueDic = new Dictionary<string, MMETechnique>();
            TechniqueList = new List<MMETechnique>();

            Effect = loadedeffect;

            // Defaults for an effect with no StandardGlobalParameter; with them EffectType ends up
            // ShaderEffect.
            ScriptOutput = "color";
            ScriptClass = MME_ScriptClass.Object;
            ScriptOrder = MME_ScriptOrder.Standard;

            //パラメータのアノテーションを解析(解析だけで初期値はまだ代入しない)
            EffectHandle paramhandle;
            int paramcount = Effect.Description.Parameters;
            for (int i = 0; i < paramcount; i++)
            {
                // Passing a null parent fetches top-level parameters by index, so only the
                // effect's global parameters are visited here.
                paramhandle = Effect.GetParameter(null, i);
                ParameterDescription pdesc = Effect.GetParameterDescription(paramhandle);
                MMEParameter param = MMEParameter.GetParameterClass(this, Effect, paramhandle, pdesc, System.IO.Path.GetDirectoryName(EffectFileName), modelobj);

                // A global parameter copies its script settings onto this object; if several
                // exist, the last one in parameter order wins.
                if (param is StandardGlobalParameter)
                {
                    StandardGlobalParameter global = param as StandardGlobalParameter;
                    ScriptOutput = global.ScriptOutput;
                    ScriptClass = global.ScriptClass;
                    ScriptOrder = global.ScriptOrder;
                    Script = global.Script;
                }
                else if (param is TextureParameter)
                {
                    // Only offscreen targets that declare a default effect get an
                    // OffscreenRenderTarget; each is registered with the panel and kept in
                    // OffscreenList so RegistSharedParameters can reach it.
                    if ((param as TextureParameter).TextureType == MME_TextureType.OffscreenRenderTarget)
                    {
                        //オフスクリーンの解析
                        if ((param as TextureParameter).DefaultEffect != null)
                        {
                            OffscreenRenderTarget offscreen =
                                new OffscreenRenderTarget(device, modelobj, this, param as TextureParameter, renderpanel);
                            renderpanel.offscreenList.Add(offscreen);
                            OffscreenList.Add(offscreen);
                        }

                    }
                }

                // Keys are lowercased so that lookups such as "standardsglobal" below match
                // whatever case the effect file used.
                if (!SemanticDic.ContainsKey(pdesc.Semantic.ToLower()))
                {
                    SemanticDic.Add(pdesc.Semantic.ToLower(), new List<MMEParameter>());
                }

                // A null result from GetParameterClass is stored in neither dictionary;
                // Dictionary.Add throws if two parameters share a name.
                if (param != null)
                {
                    SemanticDic[pdesc.Semantic.ToLower()].Add(param);
                    ParameterDic.Add(pdesc.Name, param);
                }
            }

            //パラメータの参照チェック
            foreach (MMEParameter param in ParameterDic.Values)
            {
                // References are resolved in a second pass because a parameter may name one
                // declared after it. A texture-value parameter is linked only when the named
                // parameter exists and is a TextureParameter, which is then flagged; otherwise
                // TexParam is left untouched.
                if (param is TextureValueParameter)
                {
                    TextureValueParameter texvalparam = param as TextureValueParameter;

                    if (ParameterDic.ContainsKey(texvalparam.TexParamName) && 
                        ParameterDic[texvalparam.TexParamName] is TextureParameter)
                    {
                        texvalparam.TexParam = ParameterDic[texvalparam.TexParamName] as TextureParameter;
                        texvalparam.TexParam.TextureValueTexture = true;
                    }
                }
                else if (param is TextureParameter)
                {
                    TextureParameter texparam = param as TextureParameter;

                    switch (texparam.TextureType)
                    {
                        // An animated texture gets its seek parameter by name, or null when no
                        // name is given or no parameter has that name.
                        case MME_TextureType.AnimatedTexture:
                            if (!string.IsNullOrEmpty(texparam.SeekVariable)
                                && ParameterDic.ContainsKey(texparam.SeekVariable))
                            {
                                texparam.SeekVariableParam = ParameterDic[texparam.SeekVariable];
                            }
                            else
                            {
                                texparam.SeekVariableParam = null;
                            }
                            break;
                    }
                }
            }

            //テクニック,パスの解析
            paramcount = Effect.Description.Techniques;
            // Each technique is wrapped with the complete ParameterDic and the panel's screen
            // rectangle object.
            for (int i = 0; i < paramcount; i++)
            {
                paramhandle = Effect.GetTechnique(i);
                TechniqueDescription tdesc = Effect.GetTechniqueDescription(paramhandle);
                MMETechnique tech = new MMETechnique(Effect, paramhandle, tdesc, ParameterDic, renderpanel.screenRectObj);

                // With duplicate technique names the dictionary keeps the first, but every
                // technique still goes into TechniqueList.
                if (!TechniqueDic.ContainsKey(tdesc.Name))
                {
                    TechniqueDic.Add(tdesc.Name, tech);
                }
                TechniqueList.Add(tech);
            }
            foreach (MMETechnique tech in TechniqueList)
            {
			    // Commands are created only after all techniques exist, and for every declared
			    // technique, including ones the Script reordering below may drop from the list.
			    tech.CreateCommands(device, ParameterDic, renderpanel.screenRectObj);
            }

            //Scriptが存在したら、その順に並び替える
            if (SemanticDic.ContainsKey("standardsglobal") &&
                (SemanticDic["standardsglobal"][0] as StandardGlobalParameter).Script != null &&
                (SemanticDic["standardsglobal"][0] as StandardGlobalParameter).Script.Length > 0)
            {
                // Uses the Script of the first STANDARDSGLOBAL parameter. TechniqueList is rebuilt
                // from those names alone: names are trimmed, unknown names are skipped, unnamed
                // techniques no longer render, and a name listed twice is tried twice. For
                // example, Script {"Main", " Edge "} with techniques Edge, Main and Extra yields
                // Main then Edge.
                StandardGlobalParameter global = SemanticDic["standardsglobal"][0] as StandardGlobalParameter;
                TechniqueList.Clear();
                for (int i = 0; i < global.Script.Length; i++)
                {
                    if (TechniqueDic.ContainsKey(global.Script[i].Trim()))
                    {
                        TechniqueList.Add(TechniqueDic[global.Script[i].Trim()]);
                    }
                }
            }

            // Scene class with Postprocess order makes a post effect, Object class with Standard
            // order a shader effect, and anything else Normal. The class is tested with a bitwise
            // AND, so any value carrying the Scene bit counts as Scene.
            if (((ScriptClass & MME_ScriptClass.Scene) > 0) && ScriptOrder == MME_ScriptOrder.Postprocess)
            {
                EffectType = EffectType.PostEffect;
            }
            else if (((ScriptClass & MME_ScriptClass.Object) > 0) && ScriptOrder == MME_ScriptOrder.Standard)
            {
                EffectType = EffectType.ShaderEffect;
            }
            else 
            {
                EffectType = EffectType.Normal;
            }
        }

        /// <summary>
        /// 簡単・手続きに必要な共有パラメータを登録する
        /// </summary>
        public void RegistSharedParameters()
        {
            // Adds every parameter marked Shared to the static list, then lets each offscreen
            // target do the same. Calling it twice adds the same parameters twice; Dispose removes
            // every copy.
            foreach (string key in ParameterDic.Keys)
            {
                if (ParameterDic[key].Shared)
                {
                    SharedParameters.Add(ParameterDic[key]);
                }
            }

            foreach (OffscreenRenderTarget offscreen in OffscreenList)
            {
                offscreen.RegistSharedParameters();
            }
        }

        /// <summary>
        /// Reads, prepares and compiles an effect file, returning null after showing a message or
        /// error dialog on failure. IsMMMEffect turns true once the header has been prepended, even
        /// if compilation later fails.
        /// </summary>
        public static Effect LoadEffect(IWin32Window owner, Device device, string filename, out bool IsMMMEffect)
        {
            IsMMMEffect = false;
            Effect loadedeffect = null;

            string txt = null;
            string ftxt = null;
            byte[] data = null;
            int headerLentgh = 0;

            string ioerror = "";
            int i;
            try
            {
                #region ファイル読み込み
                // A read that throws IOException is retried up to 10 times, 200 ms apart, so about
                // two seconds in all; other exceptions fall to the outer catch. Only the last IO
                // message is kept for the dialog.
                for (i = 0; i < 10; i++)
                {
                    try
                    {
                        // Decoding as Shift_JIS and encoding back gives data as the text's
                        // Shift_JIS bytes.
                        txt = System.IO.File.ReadAllText(filename, Encoding.GetEncoding("shift_jis"));
                        data = Encoding.GetEncoding("Shift_JIS").GetBytes(txt);
                        break;
                    }
                    catch (System.IO.IOException ex)
                    {
                        ioerror = ex.Message;
                        System.Threading.Thread.Sleep(200);
                    }
                }
                // Null data means every attempt failed; this message box is shown without an owner
                // window.
                if (data == null)
                {
                    MessageBox.Show(null, ioerror, Properties.Resources.ErrorCaption,
                       MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }
                // Points the shared include handler at the effect file's folder, with a trailing
                // backslash.
                IncludeFile.Path = System.IO.Path.GetDirectoryName(filename) + "\\";
                #endregion

                #region MMMで追加するヘッダテキストを加える
                data = Encoding.GetEncoding("Shift_JIS").GetBytes(txt);
                // ftxt keeps the user's text without the header; the error dialog shows it, so
                // error line numbers are shifted to match it below.
                ftxt = Encoding.GetEncoding("Shift_JIS").GetString(data);

                // The header bytes are placed before the file bytes, and txt is then rebuilt from
                // the combined bytes.
                byte[] header = Properties.Resources.MMM_EffectHeader;
                byte[] data2 = new byte[data.Length + header.Length];
                Array.Copy(header, data2, header.Length);
                Array.Copy(data, 0, data2, header.Length, data.Length);
                data = data2;

                txt = Encoding.GetEncoding("Shift_JIS").GetString(data);

                //追加したヘッダテキストの行数を計算しておく
                string headerString = Encoding.GetEncoding("Shift_JIS").GetString(header);
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("\r\n");
                headerLentgh = r.Matches(headerString).Count;

                IsMMMEffect = true;
                #endregion

            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, ex.Message, Properties.Resources.ErrorCaption,
                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }

            //ここからではtxtは不正確になっている(ファイルからの読み込みとは異なっている）ので使わないこと

            loadedeffect = EffectCache.GetCacheEffect(device, txt);

            // The combined text is the cache key; the effect is compiled only on a miss.
            if (loadedeffect == null)
            {
                #region エフェクトの読み込み.
                // Default flags are tried first, then the legacy D3DX9_31 compiler, then backwards
                // compatibility, each only after the previous one throws CompilationException. The
                // flags that succeed are recorded against the text in EffectCache. Exceptions of
                // other types are not caught here and leave LoadEffect.
                try
                {
                    //まずデフォルトのコンパイルを行う
                    loadedeffect = Effect.FromMemory(device, data, Definitions, IncludeFile, null, ShaderFlags.None);
                    EffectCache.CacheEffect(txt, ShaderFlags.None);
                }
                catch (CompilationException)
                {
                    try
                    {
                        //旧バージョンのD3DX9_31のコンパイラでコンパイルを行う
                        loadedeffect = Effect.FromMemory(device, data, Definitions, IncludeFile, null, ShaderFlags.UseLegacyD3DX9_31Dll);
                        EffectCache.CacheEffect(txt, ShaderFlags.UseLegacyD3DX9_31Dll);
                    }
                    catch (CompilationException)
                    {
                        try
                        {
                            //後方互換モードでコンパイルを行う
                            loadedeffect = Effect.FromMemory(device, data, Definitions, IncludeFile, null, ShaderFlags.EnableBackwardsCompatibility);
                            EffectCache.CacheEffect(txt, ShaderFlags.EnableBackwardsCompatibility);
                        }
                        catch (CompilationException e)
                        {
                            // エフェクトのコンパイルに失敗したらエラーダイアログを表示する
                            List<EffectErrorMessage> errors = new List<EffectErrorMessage>();

                            // Only the last CompilationException is parsed. Each message line is
                            // scanned for a "\memory(line,col): type …" location, and lines
                            // without one are skipped.
                            int pos1 = 0;
                            int pos2 = 0;
                            System.IO.StringReader mes = new System.IO.StringReader(e.Message);
                            while (mes.Peek() > -1)
                            {
                                string txtline = mes.ReadLine();
                                // The + 8 skips the eight characters of "\memory(". For
                                // "x\memory(12,5): error X3004: undeclared", the line is 12, the
                                // column 5, the message "error X3004: undeclared" and the type
                                // Error.
                                pos1 = txtline.IndexOf("\\memory(");
                                pos2 = txtline.IndexOf(",", pos1 + 1);
                                int linenumber;
                                if (pos1 >= 0 && pos2 >= 0 && int.TryParse(txtline.Substring(pos1 + 8, pos2 - (pos1 + 8)), out linenumber))
                                {
                                    pos1 = pos2 + 1;
                                    // The closing parenthesis is searched for from just past the
                                    // comma; the column is the text in between.
                                    pos2 = txtline.IndexOf(")", pos2 + 2);
                                    int charnumber;
                                    if (pos1 >= 0 && pos2 >= 0 && int.TryParse(txtline.Substring(pos1, pos2 - pos1), out charnumber))
                                    {
                                        // The message starts two characters after the colon,
                                        // skipping ": ".
                                        pos1 = txtline.IndexOf(":", pos2 + 1);
                                        string messageString;
                                        if (pos1 >= 0 && pos2 >= 0)
                                        {
                                            messageString = txtline.Substring(pos1 + 2, txtline.Length - (pos1 + 2));
                                        }
                                        else
                                        {
                                            messageString = "";
                                        }

                                        EffectErrorType errortype;
                                        // The first word of the message sets the type, compared
                                        // case-insensitively; any word other than warning or error
                                        // gives None.
                                        pos2 = messageString.IndexOf(" ", 0);
                                        if (pos1 >= 0 && pos2 >= 0)
                                        {
                                            switch (messageString.Substring(0, pos2).ToLower())
                                            {
                                                case "warning":
                                                    errortype = EffectErrorType.Warning;
                                                    break;
                                                case "error":
                                                    errortype = EffectErrorType.Error;
                                                    break;
                                                default:
                                                    errortype = EffectErrorType.None;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            errortype = EffectErrorType.None;
                                        }
                                        // Locations inside the prepended header map to negative
                                        // line numbers and are dropped.
                                        if (linenumber - headerLentgh >= 0)
                                        {
                                            errors.Add(new EffectErrorMessage(linenumber - headerLentgh, charnumber, messageString, errortype));
                                        }
                                    }
                                }

                            }
                            mes.Close();
                            // The dialog shows the header-free text, the raw compiler message and
                            // the parsed list; the load then returns null.
                            EffectErrorDialog dlg = new EffectErrorDialog(ftxt, e.Message, errors);
                            dlg.ShowDialog(owner);
                            return null;

                        }
                    }
                }
                #endregion
            }

            // Either the cached effect or the freshly compiled one.
            return loadedeffect;
        }

        /// <summary>
        /// モデルオブジェクトの描画を担う
        /// </summary>
        public MMESurface Render(ModelObject model, int attid, PmxMaterial mat, int lightIndex, MME_MMDPass passtype,
                RenderData renderdata, MMESurface currentSurface)
        {
            // Stored first, so the renderdata passed to every parameter update and technique below
            // carries this light index.
            renderdata.currentLightIndex = lightIndex;
            ModelFile g = model.modelfile;
            // The surface on entry is passed to every technique call as the parent, while
            // currentSurface advances to each call's result.
            MMESurface parentSurface = currentSurface;

            // With no parameters, no techniques or a disposed Effect, nothing is drawn (not even
            // the default render) and the given surface is returned.
            if (ParameterDic != null && TechniqueList != null && !Effect.Disposed)
            {
                //全体に対してのアップデートを行う
                foreach (string key in ParameterDic.Keys)
                {
                    // Every parameter gets Update, with the model as both owner and target, and
                    // then UpdateFrame; both loops finish before any technique is chosen.
                    ParameterDic[key].Update(model, model, renderdata, mat);
                }

                //フレームごとの全体への更新を行う
                foreach (string key in ParameterDic.Keys)
                {
                    ParameterDic[key].UpdateFrame(renderdata);
                }

                bool executed = false;
                // Only the first technique IsProcessTechnique accepts is used. The loop breaks
                // even if none of the model's palettes holds this attribute, in which case
                // executed stays false and the default render runs.
                for (int i = 0; i < TechniqueList.Count; i++)
                {
                    if (IsProcessTechnique(TechniqueList[i], model, passtype, mat, attid,
                            renderdata.renderpanel.SelfShadow))
                    {
                        //処理可能エフェクトが見つかったら、パレットごとにレンダー
                        for (int j = 0; j < g.Palettes.Length; j++)
                        {
                            // A palette is drawn only if its attribute list contains attid, and
                            // palette-level parameters are refreshed just before each such draw.
                            if (g.Palettes[j].AttributeList.Contains((uint)attid))
                            {
                                foreach (string key in ParameterDic.Keys)
                                {
                                    ParameterDic[key].UpdatePalette(model, renderdata, j);
                                }
                                currentSurface = TechniqueList[i].Render(this, model, g.Palettes[j].Mesh, attid, mat, currentSurface, parentSurface);
                                executed = true;
                            }
                        }
                        break;
                    }
                }

                //何も実行されなかった=シェーダ・エフェクトがないときはデフォルトのレンダリングを行う
                if (!executed)
                {
                    // Fallback chosen by pass: Object and Object_ss share the default render,
                    // while Any and other pass types draw nothing here.
                    switch (passtype)
                    {
                        case MME_MMDPass.Object:
                            model.DefaultRender(renderdata, mat, attid);
                            break;
                        case MME_MMDPass.Object_ss:
                            model.DefaultRender(renderdata, mat, attid);
                            break;
                        case MME_MMDPass.Edge:
                            model.DefaultEdgeRender(renderdata, mat, attid);
                            break;
                        case MME_MMDPass.Shadow:
                            model.DefaultGroundShadow(renderdata, mat, attid, lightIndex);
                            break;
                        case MME_MMDPass.Zplot:
                            // Pixel shader version exactly 2.0 selects the 2.0 depth effect, and
                            // any other version, such as 3.0, uses the regular one; the light at
                            // lightIndex drives the depth render.
                            if (renderdata.renderpanel.PixelShaderVersion.Major == 2 && renderdata.renderpanel.PixelShaderVersion.Minor == 0)
                            {
                                model.DefaultDepthBuffer(renderdata, renderdata.renderpanel.DepthBufferEffect_2_0, 0, false, renderdata.renderpanel.lightlist[lightIndex], mat, attid);
                            }
                            else
                            {
                                model.DefaultDepthBuffer(renderdata, renderdata.renderpanel.DepthBufferEffect, 0, false, renderdata.renderpanel.lightlist[lightIndex], mat, attid);
                            }
                            break;
                    }
                }
            }

            return currentSurface;
        }

        /// <summary>
        /// Decides whether a technique applies to this subset, pass and material. Checks run in
        /// order: subset filter, pass match, then toon, texture and sphere flags. Any, Edge, Shadow
        /// and Zplot return from the pass switch, so only Object and Object_ss reach the flag
        /// checks.
        /// </summary>
        public static bool IsProcessTechnique(MMETechnique tech, ModelObject model, MME_MMDPass passtype, PmxMaterial mat, int attid, bool selfShadow)
        {
            #region MMDパスの確認
            // A null SubsetList accepts every attribute.
            if (tech.SubsetList != null && !tech.SubsetList.Contains(attid))
            {
                return false;
            }

            switch (passtype)
            {
                case MME_MMDPass.Any:
                    return true;
                case MME_MMDPass.Object:
                    // ss stays true only if self-shadow is on and the model's own shadow switch
                    // allows it; a Character also needs a toon material that draws self-shadow.
                    // Other model types keep selfShadow as is.
                    bool ss = selfShadow;

                    bool ismodel = model is Character;
                    bool iseffect = model is EffectObject;
                    if (ismodel)
                    {
                        ss &= (mat.UseToon && mat.DrawSelfShadow && (model as Character).propSequence.Propdata.shadow);
                    }
                    else if (iseffect)
                    {
                        ss &= (model as EffectObject).propSequence.Propdata.shadow;
                    }
                    else if (model is Accessory)
                    {
                        ss &= (model as Accessory).propSequence.Propdata.shadow;
                    }

                    // With ss, an Object_ss technique, or an Object technique with UseSelfShadow
                    // above zero, matches. Without ss, only an Object technique with UseSelfShadow
                    // of zero or below matches. For example, a Character with self-shadow on but a
                    // non-toon material gets ss false, so an Object technique with UseSelfShadow 1
                    // is rejected.
                    if ((ss && ((tech.MMDPass == MME_MMDPass.Object_ss) ||
                        (tech.MMDPass == MME_MMDPass.Object && tech.UseSelfShadow > 0)))
                        || (!ss && tech.MMDPass == MME_MMDPass.Object && tech.UseSelfShadow <= 0))
                    {
                        break;
                    }
                    return false;
                case MME_MMDPass.Object_ss:
                    // Accepts an Object_ss technique whenever self-shadow is on, or an Object
                    // technique with UseSelfShadow not negative when self-shadow is on and the
                    // material draws it; the model's own shadow switch is not consulted here.
                    if (!((tech.MMDPass == MME_MMDPass.Object_ss) && selfShadow ||
                        (tech.MMDPass == MME_MMDPass.Object && (tech.UseSelfShadow >= 0) && selfShadow && mat.DrawSelfShadow)))
                    {
                        return false;
                    }
                    break;
                case MME_MMDPass.Edge:
                    // Needs an edge technique and a material that draws edges.
                    return tech.MMDPass == MME_MMDPass.Edge && mat.DrawEdge;
                case MME_MMDPass.Shadow:
                    return tech.MMDPass == MME_MMDPass.Shadow;
                case MME_MMDPass.Zplot:
                    return tech.MMDPass == MME_MMDPass.Zplot;
                default:
                    return false;
            }
            #endregion

            #region モデルOBJかアクセ・エフェクトか
            // Tri-state flags: positive requires the feature, negative forbids it, and zero
            // ignores it. UseToon here separates Character models from every other model type
            // rather than testing the material.
            if (tech.UseToon != 0)
            {
                if (tech.UseToon > 0 && !(model is Character))
                {
                    return false;
                }
                if (tech.UseToon < 0 && model is Character)
                {
                    return false;
                }
            }

            #endregion

            #region トゥーンやテクスチャ・スフィアマップの確認
            // UseTexture 1 passes only textured materials, and -1 passes only untextured ones.
            if (tech.UseTexture != 0)
            {
                if (tech.UseTexture > 0 && !mat.UseTexture)
                {
                    return false;
                }
                if (tech.UseTexture < 0 && mat.UseTexture)
                {
                    return false;
                }
            }

            // The same tri-state rule, applied to the material's sphere map.
            if (tech.UseSphereMap != 0)
            {
                if (tech.UseSphereMap > 0 && !mat.UseSphere)
                {
                    return false;
                }
                if (tech.UseSphereMap < 0 && mat.UseSphere)
                {
                    return false;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// オフスクリーンの描画を担う
        /// </summary>
        public MMESurface RenderOffscreen(ModelObject parentEffect, ModelObject model, int attid, PmxMaterial mat, MME_MMDPass passtype,
            RenderData renderdata, MMESurface currentSurface)
        {
            // Parameters get parentEffect as owner and model as target. There is no UpdateFrame
            // call, no check that the Effect is disposed, and no default render when no technique
            // applies.
            ModelFile g = model.modelfile;
            MMESurface parentSurface = currentSurface;
            if (ParameterDic != null && TechniqueList != null)
            {
                //全体に対してのアップデートを行う
                foreach (string key in ParameterDic.Keys)
                {
                    ParameterDic[key].Update(parentEffect, model, renderdata, mat);
                }

                for (int i = 0; i < TechniqueList.Count; i++)
                {
                    if (IsProcessTechnique(TechniqueList[i], model, passtype, mat, attid,
                            renderdata.renderpanel.SelfShadow))
                    {
                        //処理可能エフェクトが見つかったら、パレットごとにレンダー
                        for (int j = 0; j < g.Palettes.Length; j++)
                        {
                            if (g.Palettes[j].AttributeList.Contains((uint)attid))
                            {
                                foreach (string key in ParameterDic.Keys)
                                {
                                    ParameterDic[key].UpdatePalette(model, renderdata, j);
                                }
                                // The surface returned by the technique is not kept, and the
                                // method returns currentSurface as passed in.
                                TechniqueList[i].Render(this, model, g.Palettes[j].Mesh, attid, mat, currentSurface, parentSurface);
                            }
                        }
                        break;
                    }
                }
            }

            return currentSurface;
        }

        /// <summary>
        /// ポストエフェクトの開始を担う
        /// </summary>
        public MMESurface StartPostEffect(ModelObject model, int attid, PmxMaterial mat, RenderData renderdata,
                                                MMESurface currentSurface, MMESurface parentSurface)
        {
            // Returns the surface from the last technique call, or parentSurface if nothing ran.
            ModelFile g = model.modelfile;
            MMESurface surface = parentSurface;
            if (ParameterDic != null && TechniqueList != null && !Effect.Disposed)
            {
                //全体に対してのアップデートを行う
                foreach (string key in ParameterDic.Keys)
                {
                    ParameterDic[key].Update(model, model, renderdata, mat);
                }

                for (int i = 0; i < TechniqueList.Count; i++)
                {
                    // Pass Any leaves only the subset filter, so the first technique whose
                    // SubsetList is null or contains attid is chosen.
                    if (IsProcessTechnique(TechniqueList[i], model, MME_MMDPass.Any, mat, attid, renderdata.renderpanel.SelfShadow))
                    {
                        // Every palette is processed whatever attributes it holds, and surface
                        // ends as the last palette's result.
                        for (int j = 0; j < g.Palettes.Length; j++)
                        {
                            //基本一つのオブジェクトの一つの面に対して、パレットは一つになるが、
                            //ここではあえて複数回ループを回す
                            foreach (string key in ParameterDic.Keys)
                            {
                                ParameterDic[key].UpdatePalette(model, renderdata, j);
                            }

                            surface = TechniqueList[i].StartPostEffect(this, model, g.Palettes[j].Mesh, attid, mat, currentSurface);
                        }
                        break;
                    }
                }
            }
            return surface;
        }

        /// <summary>
        /// ポストエフェクトの終了処理を担う
        /// </summary>
        public void EndPostEffect(ModelObject model, int attid, PmxMaterial mat, RenderData renderdata)
        {
            // Skipped entirely while Updating is true or the Effect is disposed. Technique
            // selection matches StartPostEffect, so for unchanged inputs the technique ended here
            // is the one started there.
            ModelFile g = model.modelfile;

            if (TechniqueList != null && !Effect.Disposed && !Updating)
            {
                for (int i = 0; i < TechniqueList.Count; i++)
                {
                    if (IsProcessTechnique(TechniqueList[i], model, MME_MMDPass.Any, mat, attid, renderdata.renderpanel.SelfShadow))
                    {
                        for (int j = 0; j < g.Palettes.Length; j++)
                        {
                            foreach (string key in ParameterDic.Keys)
                            {
                                ParameterDic[key].UpdatePalette(model, renderdata, j);
                            }
                            TechniqueList[i].EndPostEffect(this, model, g.Palettes[0].Mesh, attid, mat);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Passes a command that is about to run to the debug handler, with this effect as sender;
        /// returns DebugStep.None when debugging is off or no handler is attached.
        /// </summary>
        public virtual DebugStep OnDebugCommandProcessing(MMETechnique technique, MMECommand command,
                                                        int commandIndex, ModelObject model, int attid,
                                                    PmxMaterial mat, MMESurface currentSurface)
        {
            if (Debugging && DebugCommandProcessing != null)
            {
                return DebugCommandProcessing.Invoke(this, technique, command, commandIndex,
                                        model, attid, mat, currentSurface);
            }
            else
            {
                return DebugStep.None;
            }
        }
        /// <summary>
        /// Same as the overload above, but reports the given effect as sender instead of this one.
        /// </summary>
        public virtual DebugStep OnDebugCommandProcessing(MikuMikuEffect effect, MMETechnique technique, MMECommand command,
                                                int commandIndex, ModelObject model, int attid,
                                                PmxMaterial mat, MMESurface currentSurface)
        {
            if (Debugging && DebugCommandProcessing != null)
            {
                return DebugCommandProcessing.Invoke(effect, technique, command, commandIndex,
                                        model, attid, mat, currentSurface);
            }
            else
            {
                return DebugStep.None;
            }
        }

        /// <summary>
        /// Summarises mip level 0, for example "W:256 H:256 Format:A8R8G8B8"; a null or disposed
        /// texture gives "null".
        /// </summary>
        public static string GetTextureValueString(Texture tex)
        {
            if (tex != null && !tex.Disposed)
            {
                SurfaceDescription desc = tex.GetLevelDescription(0);
                return "W:" + desc.Width + " H:" + desc.Height + " Format:" + desc.Format.ToString();
            }
            else
            {
                return "null";
            }
        }
        /// <summary>
        /// Cube texture variant, also reading level 0.
        /// </summary>
        public static string GetTextureValueString(CubeTexture tex)
        {
            if (tex != null && !tex.Disposed)
            {
                SurfaceDescription desc = tex.GetLevelDescription(0);
                return "W:" + desc.Width + " H:" + desc.Height + " Format:" + desc.Format.ToString();
            }
            else
            {
                return "null";
            }
        }
        /// <summary>
        /// Volume texture variant; it appends the depth of level 0.
        /// </summary>
        public static string GetTextureValueString(VolumeTexture tex)
        {
            if (tex != null && !tex.Disposed)
            {
                VolumeDescription desc = tex.GetLevelDescription(0);
                return "W:" + desc.Width + " H:" + desc.Height + " Format:" + desc.Format.ToString() + " Depth:" + desc.Depth;
            }
            else
            {
                return "null";
            }
        }
        /// <summary>
        /// Gives text such as "R:1 G:0.5 B:0"; numbers are formatted with the current culture.
        /// </summary>
        public static string GetValueString(Color3 color)
        {
            return "R:" + color.Red + " G:" + color.Green + " B:" + color.Blue;
        }
        /// <summary>
        /// Each element becomes a braced group, with a space between groups; two colors give "{R:1
        /// G:0 B:0} {R:0 G:1 B:0}". Element 0 is read unconditionally, so the array must be
        /// non-empty or IndexOutOfRangeException is thrown.
        /// </summary>
        public static string GetValueString(Color3[] colors)
        {
            string value = "{R:" + colors[0].Red + " G:" + colors[0].Green + " B:" + colors[0].Blue + "}";
            for (int i = 1; i < colors.Length; i++)
            {
                value += " {R:" + colors[i].Red + " G:" + colors[i].Green + " B:" + colors[i].Blue + "}";
            }
            return value;
        }
        /// <summary>
        /// Same bracing scheme using Matrix.ToString for each element, with the same non-empty
        /// requirement.
        /// </summary>
        public static string GetValueString(Matrix[] matrices)
        {
            string value = "{" + matrices[0].ToString() + "}";
            for (int i = 1; i < matrices.Length; i++)
            {
                value += " {" + matrices[i].ToString() + "}";
            }
            return value;
        }
        /// <summary>
        /// Same scheme, printing the four Vector4 components.
        /// </summary>
        public static string GetValueString(Vector4[] values)
        {
            string value = "{X:" + values[0].X + " Y:" + values[0].Y + " Z:" + values[0].Z + " W:" + values[0].W + "}";
            for (int i = 1; i < values.Length; i++)
            {
                value += " {X:" + values[i].X + " Y:" + values[i].Y + " Z:" + values[i].Z + " W:" + values[i].W + "}";
            }
            return value;
        }
        /// <summary>
        /// Same scheme for booleans, giving "{True} {False}".
        /// </summary>
        public static string GetValueString(bool[] values)
        {
            string value = "{" + values[0].ToString() + "}";
            for (int i = 1; i < values.Length; i++)
            {
                value += " {" + values[i].ToString() + "}";
            }
            return value;
        }
        /// <summary>
        /// Same scheme for floats, formatted with the current culture.
        /// </summary>
        public static string GetValueString(float[] values)
        {
            string value = "{" + values[0].ToString() + "}";
            for (int i = 1; i < values.Length; i++)
            {
                value += " {" + values[i].ToString() + "}";
            }
            return value;
        }
        /// <summary>
        /// Same scheme using Vector3.ToString.
        /// </summary>
        public static string GetValueString(Vector3[] values)
        {
            string value = "{" + values[0].ToString() + "}";
            for (int i = 1; i < values.Length; i++)
            {
                value += " {" + values[i].ToString() + "}";
            }
            return value;
        }

        /// <summary>
        /// Forwards a device reset to techniques, then parameters, then the Effect itself, skipping
        /// any that is null or disposed.
        /// </summary>
        public void OnResetDevice(bool updateTexture)
        {
            if (TechniqueList != null)
            {
                foreach (MMETechnique tech in TechniqueList)
                {
                    tech.OnResetDevice(updateTexture);
                }
            }
            if (ParameterDic != null)
            {
                foreach (string key in ParameterDic.Keys)
                {
                    ParameterDic[key].OnResetDevice(updateTexture);
                }
            }
            if (Effect != null && !Effect.Disposed)
            {
                Effect.OnResetDevice();
            }
        }
        /// <summary>
        /// Counterpart of OnResetDevice for device loss, in the same order: techniques, parameters,
        /// Effect.
        /// </summary>
        public void OnLostDevice(bool updateTexture)
        {
            if (TechniqueList != null)
            {
                foreach (MMETechnique tech in TechniqueList)
                {
                    tech.OnLostDevice(updateTexture);
                }
            }
            if (ParameterDic != null)
            {
                foreach (string key in ParameterDic.Keys)
                {
                    ParameterDic[key].OnLostDevice(updateTexture);
                }
            }
            if (Effect != null && !Effect.Disposed)
            {
                Effect.OnLostDevice();
            }

        }

        /// <summary>
        /// Releases techniques, then parameters, then the Effect. Shared parameters are removed
        /// from the static list first; the while loop strips every copy, since
        /// RegistSharedParameters may have added one more than once.
        /// </summary>
        public void Dispose()
        {
            if (TechniqueList != null)
            {
                foreach (MMETechnique tech in TechniqueList)
                {
                    tech.Dispose();
                }
            }

            if (ParameterDic != null)
            {
                foreach (string key in ParameterDic.Keys)
                {
                    if (ParameterDic[key].Shared)
                    {
                        while (SharedParameters.Contains(ParameterDic[key]))
                        {
                            SharedParameters.Remove(ParameterDic[key]);
                        }
                    }
                    ParameterDic[key].Dispose();
                }
            }

            if (Effect != null && !Effect.Disposed)
            {
                Effect.Dispose();
            }
            // Set even when some members were already null or disposed.
            Disposed = true;
        }
        #endregion
    }
}
