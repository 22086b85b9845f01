namespace MikuMikuMoving
{
    using Ionic.Zip;
    using SlimDX;
    using SlimDX.Direct3D9;
    using System.Drawing.Imaging;

    /// <summary>
    /// Callback that receives the offscreen render target involved.
    /// </summary>
    internal delegate void OffscreenParameterHandler(OffscreenRenderTarget offscreen);
}
