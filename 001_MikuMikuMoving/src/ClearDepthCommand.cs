/*
 * Handles the clear-depth script command: the per-object and offscreen entry points both forward
 * to one private Run. That Run fills the bound depth buffer with the technique's stored ClearDepth
 * and hands back the current surface untouched.
 */
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    ///  Fill the rendering target with depth value specified by the clearsetdepth command
    /// </summary>
    class ClearDepthCommand : MMECommand
    {
        public ClearDepthCommand(Device device)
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
            // Only ClearFlags.ZBuffer is set, so the color argument is ignored and the color
            // target keeps its pixels; the stencil value 0 is not written either.
            Device.Clear(ClearFlags.ZBuffer, technique.ClearColor, technique.ClearDepth, 0);
            return currentSurface;
        }
    }
}
