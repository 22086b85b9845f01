/*
 * Switches the device's depth-stencil buffer for the rest of a pass, either back to the parent
 * surface's buffer or to the one held by a texture parameter. Both run paths share one private
 * Run. The MMESurface it builds pairs the current color target with the new depth buffer, and that
 * object becomes the current surface for later commands. For a non-texture parameter, the buffer
 * is first rebuilt to match the size and multisampling of the first current color target. End then
 * hands the wrapper it made to Release without forcing it.
 */
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// create and use new DepthStencil rendering target
    /// </summary>
    class DepthStencilTargetCommand : MMECommand
    {
        protected TextureParameter TexParam;
        protected bool IsNormalRenderTarget;
        /// <summary>
        /// Wrapper built by the last Run, or null after a reset to the normal buffer so that End
        /// has nothing to release.
        /// </summary>
        protected MMESurface surface;
        public DepthStencilTargetCommand(Device device, TextureParameter param)
            : base(device)
        {
            TexParam = param;
            // A null parameter comes from an empty script value and means "restore the normal
            // depth buffer".
            IsNormalRenderTarget = TexParam == null;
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
            if (IsNormalRenderTarget)
            {
                // Restores the depth buffer of the surface the pass started with; no wrapper is
                // made and the current surface is returned as is.
                Device.DepthStencilSurface = technique.ParentSurface.DepthStencil;
                surface = null;
                return currentSurface;
            }

            if (TexParam.IsTexture)
            {
                Device.DepthStencilSurface = TexParam.Surface;
                // The wrapper keeps the current color target and its dispose flag but marks the
                // depth buffer as not owned (false), so releasing it leaves the texture
                // parameter's surface alive.
                surface = new MMESurface(currentSurface.RenderTarget, currentSurface.NeedRtDispose, TexParam.Surface, false, currentSurface.RtTexParam, TexParam);
            }
            else
            {
                if (!TexParam.Surface.Disposed)
                {
                    // Resizing needs a reference, so it happens only when a first color target is
                    // set; without one the existing buffer is bound as it is.
                    if (technique.CurrentRenderTarget.Count > 0 && technique.CurrentRenderTarget[0] != null)
                    {
                        //サイズとサンプリング数を変更
                        if (TexParam.Surface.Description.MultisampleType != technique.CurrentRenderTarget[0].Surface.Description.MultisampleType
                        || TexParam.Surface.Description.MultisampleQuality != technique.CurrentRenderTarget[0].Surface.Description.MultisampleQuality
                        || TexParam.Surface.Description.Width != technique.CurrentRenderTarget[0].Surface.Description.Width
                        || TexParam.Surface.Description.Height != technique.CurrentRenderTarget[0].Surface.Description.Height)
                        {
                            // The old format is saved before disposing, so the replacement differs
                            // only in size and multisampling: a 1024x768 buffer under a 1920x1080
                            // target is recreated at 1920x1080 in the same format.
                            Format fmt = TexParam.Surface.Description.Format;
                            TexParam.Surface.Dispose();
                            TexParam.Surface = Surface.CreateDepthStencil(Device,
                                technique.CurrentRenderTarget[0].Surface.Description.Width,
                                technique.CurrentRenderTarget[0].Surface.Description.Height,
                                fmt,
                                technique.CurrentRenderTarget[0].Surface.Description.MultisampleType,
                                technique.CurrentRenderTarget[0].Surface.Description.MultisampleQuality, false);

                        }
                    }

                    Device.DepthStencilSurface = TexParam.Surface;
                    surface = new MMESurface(currentSurface.RenderTarget, currentSurface.NeedRtDispose, TexParam.Surface, false, currentSurface.RtTexParam, TexParam);
                }
            }
            return surface;
        }

        public override void End(IMMECommandParent technique)
        {
            // Release(false) never disposes the depth buffer here, because the wrapper was built
            // with NeedDsDispose false.
            if (surface != null)
                surface.Release(false);
        }
    }
}
