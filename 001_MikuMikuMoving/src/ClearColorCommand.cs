/*
 * Handles the clear-color script command: the per-object and offscreen entry points both forward
 * to one private Run. That Run clears the current render target to the technique's stored
 * ClearColor and returns the incoming surface unchanged, so this command never switches targets.
 */
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Fill the rendering target with color value specified by the clearsetcolor command
    /// </summary>
    class ClearColorCommand:MMECommand
    {
        public ClearColorCommand(Device device)
            : base(device)
        {
        }

        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            return Run(technique, currentSurface);
        }
        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            return Run(technique, currentSurface);
        }

        private MMESurface Run(IMMECommandParent technique, MMESurface currentSurface)
        {
            // Only ClearFlags.Target is set, so the depth and stencil arguments are ignored and
            // the depth buffer keeps its contents.
            Device.Clear(ClearFlags.Target, technique.ClearColor, technique.ClearDepth, 0);
            return currentSurface;
        }
    }
}
