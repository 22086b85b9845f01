/*
 * Copies a float4 effect parameter into the owning technique's ClearColor on each run, in either
 * rendering path, without drawing or changing surfaces. A later clear-color command on the same
 * technique uses that value.
 */
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Set the color that will be filled by clear color command
    /// </summary>
    class ClearSetColorCommand : MMECommand
    {
        protected MMEParameter Param; 
        public ClearSetColorCommand(Device device, MMEParameter param)
            : base(device)
        {
            Param = param;
        }

        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // The value is re-read from the effect on every run, so changes to the parameter
            // between frames apply; Color4 matches the four-column float check made when the
            // command is built.
            technique.ClearColor = Param.Effect.GetValue<SlimDX.Color4>(Param.Handle);
            return currentSurface;
        }
        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            technique.ClearColor = Param.Effect.GetValue<SlimDX.Color4>(Param.Handle);
            return currentSurface;
        }
    }
}
