/*
 * Copies a single float effect parameter into the owning technique's ClearDepth on each run. It
 * does not draw or change surfaces, and a later clear-depth command fills the depth buffer with
 * that value.
 */
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Set the depth value that will be filled by clear depth command
    /// </summary>
    class ClearSetDepthCommand : MMECommand
    {
        protected MMEParameter Param;
        public ClearSetDepthCommand(Device device, MMEParameter param)
            : base(device)
        {
            Param = param;
        }

        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // The value stays on the technique until another set-depth command replaces it. A pass
            // starts with a depth of 1 until then.
            technique.ClearDepth = Param.Effect.GetValue<float>(Param.Handle);
            return currentSurface;
        }
        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            technique.ClearDepth = Param.Effect.GetValue<float>(Param.Handle);
            return currentSurface;
        }
    }
}
