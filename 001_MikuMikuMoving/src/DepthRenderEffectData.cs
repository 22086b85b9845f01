/*
 * Wraps a Direct3D9 effect and caches handles to its named top-level parameters: world and
 * world-view-projection matrices, material colour, bone data, model size, texture sizes, light
 * position, far distance and a scene texture. Handles are fetched in the constructor, released and
 * refetched around a device reset, and released after the effect in Dispose.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class DepthRenderEffectData
    {
        /// <summary>
        /// The effect that every handle below belongs to. It stays the same object across resets.
        /// </summary>
        public Effect effect;

	    public EffectHandle WorldViewProjMatrix;
	    public EffectHandle WorldMatrix;
        public EffectHandle MaterialDiffuse;

        public EffectHandle MMM_BoneMatrices;
        public EffectHandle MMM_BoneLocalQuat;

        public EffectHandle MMM_modelsize;

        public EffectHandle ObjectTexture;
        public EffectHandle aWeight;

        public EffectHandle fTexWidth;
        public EffectHandle fTexHeight;

        public EffectHandle vLightPosition;
        public EffectHandle zFar;

        public EffectHandle sceneTexture;

        public DepthRenderEffectData(Effect _effect)
        {
            this.effect = _effect;
            SetParameters();
            this.Disposed = false;
        }

        /// <summary>
        /// Looks up each handle by name at the top level of the effect; the null first argument
        /// means no parent parameter. It runs from the constructor and again after each reset.
        /// </summary>
        protected void SetParameters()
        {
            WorldViewProjMatrix = this.effect.GetParameter(null, "WorldViewProjMatrix");
            WorldMatrix = this.effect.GetParameter(null, "WorldMatrix");
            MaterialDiffuse = this.effect.GetParameter(null, "MaterialDiffuse");
            MMM_BoneMatrices = this.effect.GetParameter(null, "MMM_BoneMatrices");
            MMM_BoneLocalQuat = this.effect.GetParameter(null, "MMM_BoneLocalQuat");
            MMM_modelsize = this.effect.GetParameter(null, "MMM_modelsize");
            ObjectTexture = this.effect.GetParameter(null, "ObjectTexture");

            aWeight = this.effect.GetParameter(null, "aWeight");

            fTexWidth = this.effect.GetParameter(null, "fTexWidth");
            fTexHeight = this.effect.GetParameter(null, "fTexHeight");

            vLightPosition = this.effect.GetParameter(null, "vLightPosition");
            zFar = this.effect.GetParameter(null, "zFar");

            sceneTexture = this.effect.GetParameter(null, "sceneTexture");
        }

        /// <summary>
        /// Every handle is disposed without a null check, so this path expects each of these
        /// parameters to hold a non-null handle. MMM_modelsize is fetched but not released here.
        /// </summary>
        protected void DisposeParameters()
        {
            WorldViewProjMatrix.Dispose();
            WorldMatrix.Dispose();
            MaterialDiffuse.Dispose();
            MMM_BoneMatrices.Dispose();
            MMM_BoneLocalQuat.Dispose();
            ObjectTexture.Dispose();

            aWeight.Dispose();

            fTexWidth.Dispose();
            fTexHeight.Dispose();

            vLightPosition.Dispose();
            zFar.Dispose();

            sceneTexture.Dispose();
        }

        /// <summary>
        /// The effect is restored first, then the handles are fetched again so that the fields
        /// refer to the reset effect.
        /// </summary>
        public void OnResetDevice()
        {
            this.effect.OnResetDevice();
            SetParameters();
        }

        /// <summary>
        /// Handles are released before the effect learns that the device is lost. This must run
        /// before the device is reset, and OnResetDevice must follow.
        /// </summary>
        public void OnLostDevice()
        {
            DisposeParameters();
            this.effect.OnLostDevice();
        }

        public bool Disposed { get; protected set; }

        /// <summary>
        /// Runs only while the effect exists and is not disposed, so repeated calls are harmless
        /// and Disposed is set only once.
        /// </summary>
        public void Dispose()
        {
            if (this.effect != null && !this.effect.Disposed)
            {
                this.effect.Dispose();
                DisposeParameters();
                this.Disposed = true;
            }
        }
    }
}
