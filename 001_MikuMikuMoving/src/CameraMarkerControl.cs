/*
 * A 16 x 16 image control that shows the built-in camera marker picture at the origin, with no
 * docking and empty mouse enter and leave handlers.
 */
using SlimDX.Direct3D9;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    /// <summary>
    /// カメラのマーカー機能を実装します。
    /// </summary>
    class CameraMarkerControl : ImageScreenControl
    {
        public CameraMarkerControl(Device _device) : base(_device, Resources.CameraMarker_s, 0.0f, 0.0f, 0.0f, 16, 16, ScreenDock.None) { }
        public override void OnMouseEnter(MouseEventArgs e)
        {
        }

        public override void OnMouseLeft(MouseEventArgs e)
        {
        }
    }
}
