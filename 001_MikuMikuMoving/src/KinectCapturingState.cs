/*
 * Defines the lifecycle each Kinect sub-state follows under RenderPanelKinectCapturingState: Start
 * on entry, Update and Render each frame, End on leaving. The device and dispose hooks do nothing
 * by default.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    internal abstract class KinectCapturingState
    {
        /// <summary>
        /// Lets a sub-state replace itself through ChangeKinectState.
        /// </summary>
        protected RenderPanelKinectCapturingState ParentState;

        public KinectCapturingState(RenderPanelKinectCapturingState _parentState) { ParentState = _parentState; }

        public abstract void Start(RenderPanel renderpanel);

        public abstract void End(RenderPanel renderpanel);

        public abstract void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current);

        public abstract void Render(RenderPanel renderpanel, Device device);

        public virtual void ResetDevice(RenderPanel renderpanel)
        {
        }

        public virtual void LostDevice(RenderPanel renderpanel)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
