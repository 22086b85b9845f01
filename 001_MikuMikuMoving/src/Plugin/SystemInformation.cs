/*
 * Gives plugins a read-only view of the controller's settings; each property reads
 * Controller.settings at call time rather than a snapshot taken at construction.
 */
using System.Drawing;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class SystemInformation : ISystemInformation
    {
        internal SystemController Controller;

        internal SystemInformation(SystemController _controller)
        {
            Controller = _controller;
        }

        public float NearPlane
        {
            get { return Controller.settings.NearPlane; }
        }
        public float FarPlane
        {
            get { return Controller.settings.FarPlane; }
        }
        public Size OutputScreenSize
        {
            get { return Controller.settings.OutputScreenSize; }
        }
        public int SelfShadowSize
        {
            get { return Controller.settings.SelfShadowSize; }
        }
        public MikuMikuPlugin.ScreenDock BoneOperationControlDock
        {
            // A direct numeric cast, so each AxisControlPosition value maps to the ScreenDock
            // member with the same underlying number.
            get { return (MikuMikuPlugin.ScreenDock)Controller.settings.AxisControlPosition; }
        }
        public bool SaveSystemMemory
        {
            get { return Controller.settings.SaveSystemMemory; }
        }
        public bool ForcePixelShader2
        {
            get { return Controller.settings.ForcePixelShader2; }
        }
    }
}
