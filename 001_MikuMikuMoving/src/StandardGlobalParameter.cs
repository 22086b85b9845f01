/*
 * Global-parameter variant of MMEParameter that records the script annotations ScriptOutput,
 * ScriptClass, ScriptOrder and Script, parsing them through the base helpers GetScriptClass,
 * GetScriptOrder and GetScript. Its Update leaves the effect untouched, so the object only carries
 * these settings.
 */
using System;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// MMEのグローバル設定用のパラメータを扱うクラス
    /// </summary>
    class StandardGlobalParameter : MMEParameter
    {
        /// <summary>
        /// These are declared with new, so code reading them through an MMEParameter reference does
        /// not see the values set here.
        /// </summary>
        new public string ScriptOutput { get; protected set; }       // スクリプトから
        new public MME_ScriptClass ScriptClass { get; protected set; } = MME_ScriptClass.None;  // スクリプトから
        new public MME_ScriptOrder ScriptOrder { get; protected set; } = MME_ScriptOrder.Standard;  // スクリプトから

        // 標準
        public string[] Script { get; protected set; } = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="handle"></param>
        /// <param name="desc"></param>
        public StandardGlobalParameter(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.StandardGlobal;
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
            // 特に操作なし
        }

        /// <summary>
        /// パラメータの値をFXから取得する(Override)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="text"></param>
        protected override void GetParameter(ParameterDescription desc, string text)
        {
            // Names are lowercased and trimmed, so "ScriptOrder" and " scriptorder" both match;
            // other names are ignored, and Script stays null until a Script annotation arrives.
            switch (desc.Name.ToLower().Trim())
            {
                case "scriptoutput":
                    this.ScriptOutput = text;
                    break;

                case "scriptclass":
                    this.ScriptClass = GetScriptClass(text);
                    break;

                case "scriptorder":
                    this.ScriptOrder = GetScriptOrder(text);
                    break;

                case "script":
                    this.Script = GetScript(text);
                    break;
            }
        }
    }
}
