/*
 * Wraps one effect pass. The constructor reads the pass's string annotations and keeps the Script
 * one, split into commands, with a single geometry draw as fallback when no command is produced.
 * Render runs every command in order, passing the surface each returns into the next, then calls
 * End on them from last to first. The pass also serves as the command parent, holding the clear
 * values and the current render-target list that commands read and write during a Render.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Accessor for a "pass" object in a effect
    /// For executing commands and drawing
    /// </summary>
    class MMEPass:IMMECommandParent
    {
        public Effect Effect { get; protected set; }
        public EffectHandle Handle { get; protected set; }
        public MMETechnique Technique { get; protected set; }
        public int Index { get; protected set; }
        public string Name { get; set; }
        /// <summary>
        /// Script entries split on ';'; null when the pass has no Script annotation.
        /// </summary>
        public string[] Script;
        public SlimDX.Color4 ClearColor { get; set; }
        public float ClearDepth { get; set; }

        public int RenderTargetIndex
        {
            get;
            set;
        }
        public bool IsVertexShader { get; protected set; }
        public bool IsPixcelShader { get; protected set; }

        public List<MMECommand> Commands;
        /// <summary>
        /// Emptied at the start of each Render, so target choices do not carry over between
        /// renders.
        /// </summary>
        public List<TextureParameter> CurrentRenderTarget {get;set;}
        public MMESurface ParentSurface
        {
            get;
            set;
        }

        public MMEPass(Effect effect, EffectHandle handle, PassDescription desc, MMETechnique _technique, int index, Dictionary<string, MMEParameter> paramDic, ScreenRectangle screenRect)
        {
            Effect = effect;
            Handle = handle;
            Index = index;
            Technique = _technique;

            CurrentRenderTarget = new List<TextureParameter>();

            Name = desc.Name;
            int iLoop = desc.Annotations;

            for (int j = 0; j < iLoop; j++)
            {
                EffectHandle hAnno = Effect.GetAnnotation(Handle, j);
                ParameterDescription panno = Effect.GetParameterDescription(hAnno);

                ParameterType ptype = panno.Type;

                //アノテーションのタイプが文字列でないと任意注釈でない
                if (ptype == ParameterType.String)
                {
                    GetParameter(panno, Effect.GetString(hAnno));
                }
            }

            // Defaults used by clear commands until a set command changes them: white and depth 1.
            // A set command's value then persists on this pass across renders.
            ClearColor = new SlimDX.Color4(1.0f, 1.0f, 1.0f);
            ClearDepth = 1;

            IsVertexShader = desc.VertexShaderFunction != IntPtr.Zero;
            IsPixcelShader = desc.PixelShaderFunction != IntPtr.Zero;

            // コマンド取得設定
            if (Script != null)
                Commands = MMECommand.GetCommands(Effect.Device, Script, paramDic, null, screenRect);
            else
                Commands = new List<MMECommand>();

            // An empty list, whether from no script or from no recognized entry, gets a default
            // geometry draw so the mesh is still rendered.
            if (Commands.Count == 0)
            {
                Commands.Add(new DrawGeometryCommand(Effect.Device));
            }
        }

        //描画
        public MMESurface Render(MME_MMDPass mmdpass, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // Kept so that a depth-stencil reset can restore the buffer the pass started with.
            ParentSurface = currentSurface;
            CurrentRenderTarget.Clear();
            // Without both a vertex and a pixel shader nothing runs, and the input surface is
            // returned.
            if (IsVertexShader && IsPixcelShader)
            {
                for (int i = 0; i < Commands.Count; ++i)
                {
                    currentSurface = Commands[i].Run(this, mmdpass, model, mesh, attid, mat, currentSurface);
                }
                // End runs last-to-first, so undo steps happen in the reverse order of the runs.
                for (int i = Commands.Count - 1; i >= 0; --i)
                {
                    Commands[i].End(this);
                }
            }
            return currentSurface;
        }


        /// <summary>
        /// Proceed paramater annotation to see Script
        /// </summary>
        /// <param name="pd">Parameter of a annotation</param>
        /// <param name="text">Value of the annotation</param>
        public void GetParameter(ParameterDescription pd, string text)
        {
            // Annotation names compare case-insensitively, so "Script" and "SCRIPT" both match.
            string name = pd.Name.ToLower().Trim();

            if (name == "script")
            {
                GetScript(text);
            }
        }

        /// <summary>
        /// Proceed script annotation, separate script
        /// </summary>
        /// <param name="text">Script</param>
        public void GetScript(string text)
        {
            // A trailing ';' leaves an empty last entry, which GetCommands ignores because it has
            // no '='.
            Script = text.Split(';');
        }
    }
}
