/*
 * Bundles the state a render pass needs: the Direct3D device, render panel, camera, light list,
 * default model and accessory effects, and per-light shadow data. The constructor gives each of
 * the four per-light arrays three slots, which callers fill. currentLightIndex and shadowbias are
 * public fields that callers set.
 */
using System.Collections.Generic;
using SlimDX;

using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class RenderData
    {
        private Device device;
        public RenderPanel renderpanel;
        private Camera camera;

        public bool EnableEffect { get; set; }

        public List<LightObject> light;
        public Matrix[] lightTransMatrices;
        public Vector3[] lightPositions;
        public float[] lightZFars;
        public float[] lightZOffsets;
        public float shadowbias;

        private ModelRenderEffectData defaultCharacterEffect;
        private AccRenderEffectData defaultAccessoryEffect;
        public int currentLightIndex;

        internal RenderData(Device _device, RenderPanel _renderpanel, Camera _camera, List<LightObject> _light, ModelRenderEffectData _chareffect, AccRenderEffectData _acceffect)
        {
            device = _device;
            renderpanel = _renderpanel;
            camera = _camera;
            light = _light;
            this.defaultCharacterEffect = _chareffect;
            this.defaultAccessoryEffect = _acceffect;
            lightTransMatrices = new Matrix[3];
            lightPositions = new Vector3[3];

            lightZFars = new float[3];
            lightZOffsets = new float[3];

            // Copies the panel's setting once, so later changes on the panel are not seen unless
            // EnableEffect is set again. The panel must be non-null here.
            EnableEffect = renderpanel.EnableEffects;
        }

        /// <summary>
        /// The setters are internal, so code outside this assembly can only read the device, camera
        /// and default effects.
        /// </summary>
        public Device Device
        {
            get { return this.device; }
            internal set { this.device = value; }
        }

        public Camera Camera
        {
            get { return this.camera; }
            internal set { this.camera = value; }
        }

        public ModelRenderEffectData DefaultCharacterEffect
        {
            get { return this.defaultCharacterEffect; }
            internal set { this.defaultCharacterEffect = value; }
        }
        public AccRenderEffectData DefaultAccessoryEffect
        {
            get { return this.defaultAccessoryEffect; }
            internal set { this.defaultAccessoryEffect = value; }
        }

    }
}
