/*
 * Delegate for handlers that receive one OffscreenRenderTarget as their only argument.
 */
namespace MikuMikuMoving
{
    using System.Drawing.Imaging;

    internal delegate void OffscreenParameterHandler(OffscreenRenderTarget offscreen);
}
