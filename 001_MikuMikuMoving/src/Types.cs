/*
 * Shared interfaces for localizable and per-frame updated objects, and enumerations for focus,
 * editor actions, filters, Kinect drivers, language and events.
 */
using System.Drawing;
using SlimDX;

namespace MikuMikuMoving
{
    internal interface ILocalization
    {
        void changeCulture();
    }

    /// <summary>
    /// Objects updated each frame in two phases, before and after the physics step; UpdateControl
    /// takes the camera and window size.
    /// </summary>
    internal interface IManagedObject
    {
        void UpdateBeforePhysics(PhysicsContext physics, double currentFrame, float physicsElapsedTime, bool update);

        /// <summary>
        /// The absolute variant takes separate motion and physics elapsed times in place of the
        /// update flag.
        /// </summary>
        void UpdateBeforePhysics_Absolute(PhysicsContext physics, double current, float motionElapsedTime, float physicsElapsedTime);

        void UpdateAfterPhysics(PhysicsContext physics, float elapsedTime);

        void UpdateControl(float elapsedTime, Camera camera, Size windowsize);
    }

    /// <summary>
    /// Adds rendering and a settable position and rotation to the update contract.
    /// </summary>
    internal interface IRenderableObject : IManagedObject
    {
        /// <summary>
        /// Takes the current surface and returns a surface, so the caller can pass the result on to
        /// the next object it renders.
        /// </summary>
        MMESurface Render(RenderData renderdata, MMESurface currentSurface);

        Vector3 Position
        {
            get;
            set;
        }

        Quaternion Rotation
        {
            get;
            set;
        }
    }

    internal enum FocusPanelType
    {
        None,
        RenderPanel,
        Sequence,
        Audio,
        Caption,
    }

    internal enum EditorActionType
    {
        None,
        Rotate,
        Move,
        Zoom,
        LeftButton,
        ShiftMove,
        RangeSelect,
        XRote,
        YRote,
        ZRote,
        XMove,
        YMove,
        ZMove,
    }

    /// <summary>
    /// Powers of two with None as 0, so several filters can be combined into one mask.
    /// </summary>
    public enum FilterType
    {
        None = 0,
        Fade = 1,
        ToneCurve = 2,
        HLS = 4,
        GrayScale = 8,
        Sepia = 16,
        Contrast = 32,
        Posterize = 64,
    }

    internal enum KinectDriverType
    {
        None,
        Microsoft,
        OpenNI,
    }

    /// <summary>
    /// The member names serve as language codes.
    /// </summary>
    public enum Language
    {
        ja,
        en,
    }

    internal enum EventType
    {
        Anote,
        Singer,
    }
}
