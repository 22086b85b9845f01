/*
 * Builds one technique of a Direct3D9 effect and runs its script. The constructor reads the
 * technique's annotations (script text, subset ranges, pass kind and use flags) and wraps each
 * pass in an MMEPass under a unique name. If no script annotation is given, it builds a script
 * that runs every pass in order. CreateCommands must then turn the script into Commands before any
 * render call. Render runs the whole command list between Effect.Begin and End. StartPostEffect
 * and EndPostEffect split the same list at the ScriptExternal command and hand CurrentPostSurface
 * from one to the other, so they must be called in that order.
 */
using System;
using System.Collections.Generic;

using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class MMETechnique : IMMECommandParent
    {
        public Effect Effect { get; protected set; }
        public EffectHandle Handle { get; protected set; }

        public int Index { get; protected set; }
        public string Name { get; protected set; }

        /// <summary>
        /// Script steps come from splitting on ';'. They are set from the "Script" annotation, or,
        /// when that is absent or empty, there is one "Pass=name" step per pass.
        /// </summary>
        public string[] Script;
        public List<MMECommand> Commands;
        public List<MMEPass> PassList;
        public Dictionary<string, MMEPass> PassDic;

        /// <summary>
        /// Material subset numbers from the "Subset" annotation; this stays null when the technique
        /// has no such annotation.
        /// </summary>
        public List<int> SubsetList { get; protected set; }
        /// <summary>
        /// Set to Object in the constructor and changed only if an "MMDPass" annotation names
        /// another known kind.
        /// </summary>
        public MME_MMDPass MMDPass { get; protected set; }

        /// <summary>
        /// The four use flags have three states: 0 when the annotation is absent, 1 when it is true
        /// and -1 when it is false.
        /// </summary>
        public int UseTexture { get; protected set; }
        public int UseSphereMap { get; protected set; }
        public int UseToon { get; protected set; }
        public int UseSelfShadow { get; protected set; }

        public Color4 ClearColor { get; set; }
        public float ClearDepth { get; set; }
        /// <summary>
        /// Reset to 0 at the start of Render; after the command loop, slots 1 through this value
        /// are unbound.
        /// </summary>
        public int RenderTargetIndex { get; set; }

        public bool IsEmpty { get; protected set; }

        public List<TextureParameter> CurrentRenderTarget { get; set; }

        protected MMESurface CurrentSurface;
        public MMESurface ParentSurface { get; set; }

        /// <summary>
        /// Position of the ScriptExternal command in Commands, or -1 when the script has none. It
        /// marks where the list splits between StartPostEffect and EndPostEffect.
        /// </summary>
        public int ScriptExternalCommandIndex = -1;
        /// <summary>
        /// Surface left by StartPostEffect; EndPostEffect picks it up as its starting surface.
        /// </summary>
        protected MMESurface CurrentPostSurface;

        public MMETechnique(Effect effect, EffectHandle handle, TechniqueDescription desc, Dictionary<string, MMEParameter> paramDic, ScreenRectangle screenRect)
        {
            this.Effect = effect;
            this.Handle = handle;

            this.Index = -1;

            this.UseToon = 0;
            this.UseTexture = 0;
            this.UseSphereMap = 0;
            this.UseSelfShadow = 0;

            this.CurrentRenderTarget = new List<TextureParameter>();

            #region Annotations
            this.Name = desc.Name;
            this.MMDPass = MME_MMDPass.Object;

            EffectHandle paramHandle;
            ParameterDescription paramDesc;

            int count = desc.Annotations;

            for (int i = 0; i < count; i++)
            {
                paramHandle = Effect.GetAnnotation(Handle, i);
                paramDesc = Effect.GetParameterDescription(paramHandle);

                // Only string and bool annotations are read; annotations of any other type are
                // skipped.
                switch (paramDesc.Type)
                {
                    case ParameterType.String:
                        GetParameter(paramDesc, Effect.GetString(paramHandle));
                        break;
                    case ParameterType.Bool:
                        GetParameter(paramDesc, Effect.GetValue<bool>(paramHandle));
                        break;
                }
            }
            #endregion

            #region Passes
            PassList = new List<MMEPass>();
            PassDic = new Dictionary<string, MMEPass>();

            count = desc.Passes;

            if (count > 0)
            {
                IsEmpty = false;

                EffectHandle passHandle;
                PassDescription passDesc;
                MMEPass passes;

                for (int i = 0; i < count; i++)
                {
                    passHandle = Effect.GetPass(Handle, i);
                    passDesc = Effect.GetPassDescription(passHandle);

                    passes = new MMEPass(Effect, passHandle, passDesc, this, i, paramDic, screenRect);

                    // A duplicate pass name gets the smallest free numeric suffix, so every
                    // PassDic key is unique. Three passes named P become the keys P, P1 and P2:
                    // for the third, P and P1 are taken, so j stops at 2.
                    if (PassDic.ContainsKey(passDesc.Name))
                    {
                        int j = 1;
                        for (; PassDic.ContainsKey(passDesc.Name + j.ToString()); j++) { }

                        passDesc.Name += j.ToString();

                        PassList.Add(passes);
                        PassDic.Add(passDesc.Name, passes);
                    }
                    else
                    {
                        PassList.Add(passes);
                        PassDic.Add(passDesc.Name, passes);
                    }
                }
            }
            else
            {
                IsEmpty = true;
            }
            #endregion

            // The annotation loop runs before this, so a Script annotation wins. Otherwise count
            // still holds the pass count, and each step runs one pass in list order. With no
            // passes, the result is an empty script.
            if (Script == null || Script.Length == 0)
            {
                Script = new string[count];
                for (int i = 0; i < count; i++)
                    Script[i] = "Pass=" + PassList[i].Name;
            }

            // Default clear values are white and a depth of 1.
            ClearColor = new Color4(1, 1, 1);
            ClearDepth = 1;
        }

        public void CreateCommands(SlimDX.Direct3D9.Device device, Dictionary<string, MMEParameter> paramDic, ScreenRectangle screenRect)
        {
            // Must run after the constructor, because it resolves Script against PassDic, which
            // the constructor fills.
            Commands = MMECommand.GetCommands(device, Script, paramDic, PassDic, screenRect);

            List<TextureParameter> paramList = new List<TextureParameter>();

            for (int i = 0; i < Commands.Count; i++)
            {
                // If the script holds more than one ScriptExternal command, the index of the last
                // one is kept.
                if (Commands[i] is ScriptExternalCommand)
                    ScriptExternalCommandIndex = i;

                if (Commands[i] is RenderTargetCommand)
                {
                    RenderTargetCommand command = Commands[i] as RenderTargetCommand;

                    // Render target commands are grouped into runs that each start at slot 0. When
                    // a run binds more than one target at once, every texture in it is re-created
                    // without anti-aliasing. For targets at slots 0, 1, 0, the first two textures
                    // lose anti-aliasing and the third is left as it was.
                    if (command.TargetIndex == 0)
                    {
                        if (paramList.Count > 1)
                        {
                            foreach (TextureParameter param in paramList)
                            {
                                param.AntiAlias = false;
                                param.Initialize();
                            }
                        }

                        paramList.Clear();
                    }

                    paramList.Add(command.TexParam);
                }
            }

            // The last run is not closed by a later slot-0 command, so it is checked here after
            // the loop.
            if (paramList.Count > 1)
            {
                foreach (TextureParameter param in paramList)
                {
                    param.AntiAlias = false;
                    param.Initialize();
                }
            }
            paramList.Clear();
        }

        public MMESurface Render(MikuMikuEffect parent, ModelObject model, SlimDX.Direct3D9.Mesh mesh,
            int attid, PmxMaterial mat, MMESurface currentSurface, MMESurface parentSurface)
        {
            // Reset here so that the unbinding loop after the commands only clears slots set
            // during this call.
            this.RenderTargetIndex = 0;

            this.CurrentSurface = currentSurface;
            this.ParentSurface = parentSurface;

            // When the technique is empty or the effect is disposed, nothing is drawn and the
            // passed-in surface is returned.
            if (!IsEmpty && !Effect.Disposed)
            {
                this.Effect.Technique = Handle;
                this.Effect.Begin();
                CurrentRenderTarget.Clear();

                for (int i = 0; i < Commands.Count; i++)
                {
                    // The debug hook fires on every visit to a command, including repeated visits
                    // inside loops.
                    parent.OnDebugCommandProcessing(this, Commands[i], i, model, attid, mat, this.CurrentSurface);

                    // A loop end with iterations left jumps back. i becomes LoopParentIndex - 1,
                    // so the for increment lands on the loop's start command, which runs again.
                    // Loop end commands are never Run themselves.
                    if (Commands[i] is LoopEndCommand)
                    {
                        if ((Commands[i] as LoopEndCommand).LoopCount > 0)
                        {
                            i = (Commands[i] as LoopEndCommand).LoopParentIndex - 1;
                            continue;
                        }
                    }
                    else
                    {
                        // Each command receives the surface left by the one before it and returns
                        // the surface the next one works on.
                        this.CurrentSurface = Commands[i].Run(this, MMDPass, model, mesh, attid, mat, this.CurrentSurface);
                    }

                    // もしこのコマンドの後にレンダリングターゲットが変わるならば
                    if (Commands[i] is RenderTargetCommand)
                    {
                        // Every parameter of the parent effect is refreshed right after a command
                        // that changes the render target.
                        foreach (string param in parent.ParameterDic.Keys)
                            parent.ParameterDic[param].UpdateOnRenderTargetChanged(Effect.Device);
                    }

                    // A count loop with no iterations skips its body. i moves to the matching end
                    // command's index, and the increment then steps past that end command.
                    if (Commands[i] is LoopByCountCommand && (Commands[i] as LoopByCountCommand).LoopCount <= 0)
                    {
                        i = (Commands[i] as LoopByCountCommand).LoopEndCommand.Index;
                    }
                }

                // Slot 0 stays bound; only the extra slots up to RenderTargetIndex are released.
                for (int i = 1; i <= RenderTargetIndex; i++)
                    Effect.Device.SetRenderTarget(i, null);

                // Commands are ended in reverse order, so later commands are closed before earlier
                // ones.
                for (int i = Commands.Count - 1; i >= 0; i--)
                    Commands[i].End(this);

                this.Effect.End();
            }

            return this.CurrentSurface;
        }

        public MMESurface StartPostEffect(MikuMikuEffect parent, ModelObject model, SlimDX.Direct3D9.Mesh mesh,
            int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // The incoming surface serves as both the working surface and the parent surface for
            // this first half of the script.
            this.CurrentPostSurface = currentSurface;
            this.ParentSurface = currentSurface;

            if (!IsEmpty)
            {
                this.Effect.Technique = Handle;
                this.Effect.Begin();
                CurrentRenderTarget.Clear();

                // Only commands before ScriptExternal run here. With no such command (index -1),
                // no command runs, and the incoming surface is returned. Commands are not ended
                // here; EndPostEffect does that.
                for (int i = 0; i < ScriptExternalCommandIndex; i++)
                {
                    parent.OnDebugCommandProcessing(this, Commands[i], i, model, attid, mat, ParentSurface);

                    if (Commands[i] is LoopEndCommand)
                    {
                        // Unlike Render, no continue follows this jump, so the render target and
                        // count-loop checks below look at the command at the new index before the
                        // increment.
                        if ((Commands[i] as LoopEndCommand).LoopCount > 0)
                            i = (Commands[i] as LoopEndCommand).LoopParentIndex - 1;
                    }
                    else
                    {
                        this.CurrentPostSurface = Commands[i].Run(this, MMDPass, model, mesh, attid, mat, CurrentPostSurface);
                    }

                    // もしこのコマンドの後にレンダリングターゲットが変わるならば
                    if (Commands[i] is RenderTargetCommand)
                    {
                        foreach (string param in parent.ParameterDic.Keys)
                            parent.ParameterDic[param].UpdateOnRenderTargetChanged(Effect.Device);
                    }

                    if (Commands[i] is LoopByCountCommand && (Commands[i] as LoopByCountCommand).LoopCount <= 0)
                    {
                        i = (Commands[i] as LoopByCountCommand).LoopEndCommand.Index;
                    }
                }

                this.Effect.End();
            }

            return CurrentPostSurface;
        }

        public void EndPostEffect(MikuMikuEffect parent, ModelObject model, SlimDX.Direct3D9.Mesh mesh,
            int attid, PmxMaterial mat)
        {
            if (!IsEmpty)
            {
                this.Effect.Technique = Handle;
                this.Effect.Begin();
                CurrentRenderTarget.Clear();

                // Resumes just after the ScriptExternal command and starts from the surface
                // StartPostEffect left. With an index of -1 it starts at 0 and runs the whole
                // list.
                for (int i = ScriptExternalCommandIndex + 1; i < Commands.Count; i++)
                {
                    parent.OnDebugCommandProcessing(this, Commands[i], i, model, attid, mat, CurrentPostSurface);

                    if (Commands[i] is LoopEndCommand)
                    {
                        if ((Commands[i] as LoopEndCommand).LoopCount > 0)
                            i = (Commands[i] as LoopEndCommand).LoopParentIndex - 1;
                    }
                    else
                    {
                        // The returned surface becomes CurrentPostSurface for the next command.
                        this.CurrentPostSurface = Commands[i].Run(this, MMDPass, model, mesh, attid, mat, this.CurrentPostSurface);

                        // もしこのコマンドの後にレンダリングターゲットが変わるならば
                        if (Commands[i] is RenderTargetCommand)
                        {
                            foreach (string param in parent.ParameterDic.Keys)
                                parent.ParameterDic[param].UpdateOnRenderTargetChanged(Effect.Device);
                        }

                        if (Commands[i] is LoopByCountCommand && (Commands[i] as LoopByCountCommand).LoopCount <= 0)
                        {
                            i = (Commands[i] as LoopByCountCommand).LoopEndCommand.Index;
                        }
                    }
                }

                // End is called on every command, including those run in StartPostEffect, which
                // closes both halves at once.
                for (int i = Commands.Count - 1; i >= 0; i--)
                    Commands[i].End(this);

                this.Effect.End();
            }
        }

        public void OnResetDevice(bool updateTexture)
        {
        }

        public void OnLostDevice(bool updateTexture)
        {
            Dispose();
        }

        public void Dispose()
        {
        }


        #region Parameters
        // Parameters
        #region Annotations
        public void GetParameter(ParameterDescription pd, string text)
        {
            // Annotation names are matched without regard to case after trimming; unknown names
            // are ignored.
            switch (pd.Name.ToLower().Trim())
            {
                case "subset":
                    GetSubset(text);
                    break;
                case "mmdpass":
                    GetMMDPass(text);
                    break;
                case "script":
                    GetScript(text);
                    break;
            }
        }
        public void GetParameter(ParameterDescription pd, bool val)
        {
            switch (pd.Name.ToLower().Trim())
            {
                case "usetexture":
                    if (val)
                        UseTexture = 1;
                    else
                        UseTexture = -1;
                    break;
                case "usespheremap":
                    if (val)
                        UseSphereMap = 1;
                    else
                        UseSphereMap = -1;
                    break;
                case "usetoon":
                    if (val)
                        UseToon = 1;
                    else
                        UseToon = -1;
                    break;
                case "useselfshadow":
                    if (val)
                        UseSelfShadow = 1;
                    else
                        UseSelfShadow = -1;
                    break;
            }
        }
        /// <summary>
        /// Each call replaces SubsetList. Entries are separated by commas and are either numbers or
        /// dash ranges: "0-2,5" gives 0, 1, 2 and 5.
        /// </summary>
        public void GetSubset(string text)
        {
            SubsetList = new List<int>();

            AddSubset1(text.Split(','));
        }
        public void AddSubset1(string[] text)
        {
            for (int i = 0; i < text.Length; i++)
                AddSubset2(text[i].Split('-'));
        }
        public void AddSubset2(string[] text)
        {
            // A single number is added only if it parses; anything else is dropped silently.
            if (text.Length == 1)
            {
                int id;
                if (int.TryParse(text[0], out id))
                    SubsetList.Add(id);
            }
            else if (text.Length == 2)
            {
                // A range with a missing or unreadable end runs to 1000, so "4-" adds 4 through
                // 1000. If the start exceeds the end, nothing is added. Entries with more than one
                // dash split into three or more parts and are ignored.
                int start;
                if (int.TryParse(text[0], out start))
                {
                    int end;
                    if (!int.TryParse(text[1], out end))
                        end = 1000;

                    for (; start <= end; start++)
                        SubsetList.Add(start);
                }
            }
        }
        public void GetMMDPass(string text)
        {
            // Unrecognised names leave MMDPass as it was, which is Object unless an earlier
            // annotation changed it.
            switch (text.ToLower().Trim())
            {
                case "object":
                    MMDPass = MME_MMDPass.Object;
                    break;
                case "zplot":
                    MMDPass = MME_MMDPass.Zplot;
                    break;
                case "object_ss":
                    MMDPass = MME_MMDPass.Object_ss;
                    break;
                case "shadow":
                    MMDPass = MME_MMDPass.Shadow;
                    break;
                case "edge":
                    MMDPass = MME_MMDPass.Edge;
                    break;
            }
        }
        public void GetScript(string text)
        {
            // Steps are split on ';' without trimming, so a trailing ';' leaves an empty last
            // step.
            Script = text.Split(';');
        }
        #endregion
        #endregion
    }
}
