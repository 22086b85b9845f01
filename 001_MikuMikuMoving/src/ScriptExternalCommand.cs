/*
 * A no-op for the scriptexternal script entry: both run paths return the current surface without
 * touching the device. GetCommands builds it only when a pass dictionary is supplied and the value
 * is "color", so the entry keeps a slot in the command list but draws nothing.
 */
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// ScriptExternal command; passes the current surface through unchanged.
    /// </summary>
    class ScriptExternalCommand : MMECommand
    {
        public ScriptExternalCommand(Device device)
            : base(device)
        {
        }

        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            return currentSurface;
        }

        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent technique, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            return currentSurface;
        }
    }
}
