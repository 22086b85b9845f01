/*
 * Enumerations that classify effects, their assignment target, error level, debug stepping and
 * shader details such as semantics, script class and order, texture kinds and pass kinds. The
 * delegates report effect file changes and carry the full command context for stepping through an
 * effect in a debugger.
 */
using System;

namespace MikuMikuMoving
{
    /// <summary>
    /// Three effect kinds: normal, post effect and shader effect.
    /// </summary>
    internal enum EffectType
    {
        Normal,
        PostEffect,
        ShaderEffect,
    }

    internal enum EffectAssignType
    {
        Character,
        Accessory,
        Material,
    }

    /// <summary>
    /// Severity of an effect problem, from none through warning to error.
    /// </summary>
    public enum EffectErrorType
    {
        None,
        Warning,
        Error,
    }

    /// <summary>
    /// The debugger's answer after a command: no step, the next step, or stepping out.
    /// </summary>
    public enum DebugStep
    {
        None,
        NextStep,
        StepOut,
    }

    internal delegate void EffectFileChangedHandler(EffectObject effect);

    /// <summary>
    /// Receives the effect, technique, command and index, model, attid, material and current
    /// surface, and returns a DebugStep telling the caller how to continue.
    /// </summary>
    internal delegate DebugStep DebugEffectHandler(MikuMikuEffect effect, MMETechnique technique, MMECommand command, int commandIndex, ModelObject model, int attid, PmxMaterial mat, MMESurface currentSurface);

    /// <summary>
    /// Same arguments as DebugEffectHandler but returns nothing.
    /// </summary>
    internal delegate void DebugEffectInvokeHandler(MikuMikuEffect effect, MMETechnique technique, MMECommand command, int commandIndex, ModelObject model, int attid, PmxMaterial mat, MMESurface currentSurface);

    internal enum MME_ColorObject
    {
        None,
        Light,
        Geometry,
    }

    internal enum MME_ColorType
    {
        Diffuse,
        Ambient,
        Emissive,
        Specular,
        SpecularPower,
        ToonColor,
        EdgeColor,
    }

    internal enum MME_GeometoryObject
    {
        None,
        Camera,
        Light,
    }

    /// <summary>
    /// Powers of two with None as 0, so pass kinds can be combined into one mask and tested bit by
    /// bit.
    /// </summary>
    internal enum MME_MMDPass
    {
        None = 0,
        Any = 1,
        Object = 2,
        Zplot = 4,
        Object_ss = 8,
        Shadow = 16,
        Edge = 32,
    }

    internal enum MME_ResourceType
    {
        None,
        Texture2D,
        Texture3D,
        TextureCube,
    }

    internal enum MME_ScriptClass
    {
        None,
        Object,
        Scene,
        SceneOrObject,
    }

    internal enum MME_ScriptOrder
    {
        None,
        Standard,
        Preprocess,
        Postprocess,
    }

    /// <summary>
    /// Entries prefixed MMM_ follow the general entries, which makes them easy to tell apart by
    /// name.
    /// </summary>
    internal enum MME_SemanticType
    {
        None,
        Geometry,
        Color,
        Vector,
        MatTexture,
        SphereMap,
        ViewPort,
        Time,
        MousePosition,
        MouseDown,
        ControlObject,
        StandardGlobal,
        Texture,
        TextureValue,
        EdgeWidth,
        GroundShadowColor,
        BackgroundColor,
        Special,
        MMM_LightEnables,
        MMM_BoneMatrices,
        MMM_BoneLocalQuat,
        MMM_LightWVPTransMatrix,
        MMM_ShadowDeep,
        MMM_ShadowDeepPlus,
        MMM_ShadowDeepMinus,
        MMM_SelfShadowDepthMap1,
        MMM_SelfShadowDepthMap2,
        MMM_SelfShadowDepthMap3,
        MMM_LightPosition,
        MMM_LightDirection,
        MMM_LightZFar,
        MMM_SelfShadowToonTexture,
        MMM_AddingTexture,
        MMM_MultiplyTexture,
        MMM_AddingSphere,
        MMM_MultiplySphere,
        MMM_VertexIndexOffset,
    }

    /// <summary>
    /// Separates texture kinds such as render colour targets, depth-stencil targets, animated and
    /// offscreen targets, and plain textures.
    /// </summary>
    internal enum MME_TextureType
    {
        None,
        RenderColorTarget,
        RenderDepthStencilTarget,
        AnimatedTexture,
        OffscreenRenderTarget,
        TextureValue,
        Texture,
    }

    internal enum MME_VectorObject
    {
        None,
        Camera,
        Light,
    }
}
