/*
 * Runs another MMEPass from a technique script. On the per-object path it turns alpha testing on
 * only for object passes, enables alpha blending, renders the pass for the given mesh subset, then
 * refreshes each current render target. On the offscreen path it walks every material of every
 * loaded model and updates all effect parameters for it. For each material that IsProcessTechnique
 * accepts, it renders the pass for every mesh palette using that material, and it refreshes the
 * render targets afterwards. The surface returned by the pass becomes the caller's current
 * surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Render contents in a pass by this command
    /// </summary>
    class PassCommand : MMECommand
    {
        protected MMEPass Pass;
        public PassCommand(Device device, MMEPass pass)
            : base(device)
        {
            Pass = pass;
        }

        public override MMESurface Run(IMMECommandParent technique, MME_MMDPass passtype, ModelObject model, Mesh mesh, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            // Alpha testing is on only for Object passes; every other pass type turns it off.
            if (passtype == MME_MMDPass.Object)
            {
                technique.Effect.Device.SetRenderState(RenderState.AlphaTestEnable, true);
            }
            else
            {
                technique.Effect.Device.SetRenderState(RenderState.AlphaTestEnable, false);
            }

            technique.Effect.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
            MMESurface surface = Pass.Render(passtype, model, mesh, attid, mat, currentSurface);
            // After the pass has drawn, every non-null target on the calling technique's list is
            // refreshed.
            for (int i = 0; i < technique.CurrentRenderTarget.Count; i++)
            {
                if (technique.CurrentRenderTarget[i] != null)
                    technique.CurrentRenderTarget[i].UpdateRenderTarget();
            }
            return surface;
        }

        public override MMESurface RunOffscreen(MikuMikuEffect effect, IMMECommandParent tech, RenderData renderdata, List<ModelObject> modellist, MMESurface currentSurface)
        {
            tech.Effect.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
            // Only a technique parent renders here; any other parent just gets blending enabled
            // and the surface back unchanged.
            if (tech is MMETechnique)
            {
                MMETechnique technique = tech as MMETechnique;
                for (int j = 0; j < modellist.Count; j++)
                {
                    // Models without a loaded file are skipped.
                    if (modellist[j].modelfile != null)
                    {
                        for (int k = 0; k < modellist[j].modelfile.Materials.Length; k++)
                        {
                            PmxMaterial mat = modellist[j].modelfile.Materials[k];
                            // All effect parameters are updated for this model and material before
                            // the technique check decides whether to draw.
                            foreach (string st in effect.ParameterDic.Keys)
                            {
                                effect.ParameterDic[st].Update(null, modellist[j], renderdata, mat);
                            }

                            if (MikuMikuEffect.IsProcessTechnique(technique, modellist[j], MME_MMDPass.Object, mat, k, renderdata.renderpanel.SelfShadow))
                            {
                                // Two-sided materials disable culling; other materials cull
                                // counterclockwise faces.
                                if (mat.DrawBothFace)
                                {
                                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.None);
                                }
                                else
                                {
                                    renderdata.Device.SetRenderState<Cull>(RenderState.CullMode, Cull.Counterclockwise);
                                }
                                
                                for (int i = 0; i < modellist[j].modelfile.Palettes.Length; i++)
                                {
                                    // A palette is drawn only if its attribute list holds material
                                    // index k; for example, material 2 renders in each palette
                                    // listing 2, with palette-specific parameters refreshed first.
                                    if (modellist[j].modelfile.Palettes[i].AttributeList.Contains((uint)k))
                                    {
                                        foreach (string str in effect.ParameterDic.Keys)
                                        {
                                            effect.ParameterDic[str].UpdatePalette(modellist[j], renderdata, i);
                                        }
                                        if (modellist[j].modelfile.Palettes[i].Mesh != null)
                                        {
                                            // Rendered as MME_MMDPass.Any, and each returned
                                            // surface feeds the next draw.
                                            currentSurface = Pass.Render(MME_MMDPass.Any, modellist[j], modellist[j].modelfile.Palettes[i].Mesh, k, mat, currentSurface);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < technique.CurrentRenderTarget.Count; i++)
                {
                    if (technique.CurrentRenderTarget[i] != null)
                        technique.CurrentRenderTarget[i].UpdateRenderTarget();
                }
            }

            return currentSurface;
        }
    }
}
