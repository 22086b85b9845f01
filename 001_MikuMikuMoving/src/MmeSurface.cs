/*
 * Pairs a color render target with a depth-stencil surface, the texture parameters they came from,
 * and one ownership flag per surface. Release disposes only what those flags mark as owned, and
 * skips a default surface unless forced.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// Store both standard surface and depth stencil surface at the same time in a object.
    /// </summary>
    class MMESurface
    {
        public Surface RenderTarget;
        public Surface DepthStencil;

        public TextureParameter RtTexParam;
        public TextureParameter DsTexParam;
        public bool NeedRtDispose { get; set; }
        public bool NeedDsDispose { get; protected set; }
        /// <summary>
        /// When true, Release does nothing unless it is called with force true.
        /// </summary>
        public bool IsDefaultSurface;

        public MMESurface(Surface _surface, bool _needdispose, Surface _depthstencil, bool _needDsDispose, TextureParameter _rttexparam, TextureParameter _dstexparam)
        {
            RenderTarget = _surface;
            DepthStencil = _depthstencil;
            NeedRtDispose = _needdispose;
            NeedDsDispose = _needDsDispose;
            RtTexParam = _rttexparam;
            DsTexParam = _dstexparam;
        }

        /// <summary>
        /// 保持している描画対象とDSBの解放
        /// </summary>
        public void Release(bool force)
        {
            if (!IsDefaultSurface || force)
            {
                if (NeedRtDispose)
                {
                    if (RenderTarget != null && !RenderTarget.Disposed)
                    {
                        if (RtTexParam != null)
                        {
                            // A target belonging to a texture is only detached by nulling the
                            // field; the surface object itself is not disposed.
                            if (RtTexParam.IsTexture)
                            {
                                RenderTarget = null;
                            }
                            else
                            {
                                RenderTarget.Dispose();
                            }
                        }
                        else
                        {
                            RenderTarget.Dispose();
                        }
                    }
                }
                if (NeedDsDispose)
                {
                    // Missing or already disposed surfaces are skipped, so a second Release
                    // disposes nothing again.
                    if (DepthStencil != null && !DepthStencil.Disposed)
                        DepthStencil.Dispose();
                }
            }
        }
    }
}
