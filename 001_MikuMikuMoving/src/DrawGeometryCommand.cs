/*
 * Draws one attribute subset of a mesh inside the owning pass, but only on the per-object path;
 * the offscreen path returns the surface without drawing. MMEPass adds one of these when a pass
 * script yields no commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Draw mesh by this command in a pass.
    /// </summary>
    class DrawGeometryCommand : MMECommand
    {
        public DrawGeometryCommand(Device device)
            : base(device)
        {
        }

        //モデル別
        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // Drawing is skipped when there is no pass index or no mesh. attid picks the subset,
            // which PassCommand fills with the material index.
            if (technique.Index >= 0 && mesh != null)
            {
                technique.Effect.BeginPass(technique.Index);
                mesh.DrawSubset(attid);
                technique.Effect.EndPass();
            }
            return currentSurface;
        }

        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            return currentSurface;
        }
    }
}
