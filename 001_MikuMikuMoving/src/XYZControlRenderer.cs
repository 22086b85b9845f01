/*
 * Delegate given a Direct3D 9 device, a RenderPanel, the window size and a BoneAxisMode.
 */
namespace MikuMikuMoving
{
    using SlimDX.Direct3D9;

    internal delegate void XYZControlRenderHandler(Device device, RenderPanel renderpanel, System.Drawing.Size windowsize, BoneAxisMode mode);
}
