/*
 * Draws the screen rectangle supplied at construction inside the owning technique's effect pass,
 * in both rendering paths, and returns the current surface unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Draw screen rect by this command in a pass
    /// </summary>
    class DrawBufferCommand : MMECommand
    {
        /// <summary>
        /// The same rectangle instance is shared by every draw-buffer command that GetCommands
        /// builds from one script.
        /// </summary>
        ScreenRectangle screenRect;

        public DrawBufferCommand(Device device,ScreenRectangle _screenRect)
            : base(device)
        {
            screenRect = _screenRect;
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
            // A negative Index means there is no pass to begin, so nothing is drawn. BeginPass and
            // EndPass bracket the draw so that the pass's shaders and states apply to it.
            if (technique.Index >= 0)
            {
                technique.Effect.BeginPass(technique.Index);
                screenRect.Draw();
                technique.Effect.EndPass();
            }
            return currentSurface;
        }
    }
}
