
/*
 * Wraps a Direct3D9 effect and caches a handle to each of its named top-level parameters:
 * transform matrices, projection values, light and material colours, textures and three
 * self-shadow depth maps. The constructor looks the handles up once, and callers then write values
 * into the effect through the public handle fields. Around a device reset, OnLostDevice releases
 * the handles before the effect, and OnResetDevice restores the effect before looking the handles
 * up again. Dispose releases the effect and then the handles, and it acts only while the effect is
 * still live.
 */
using SlimDX.Direct3D9;

using Drawing = System.Drawing;

namespace MikuMikuMoving
{
    class AccRenderEffectData
    {
        /// <summary>
        /// Owns every handle in this class. It is set once in the constructor and kept across
        /// device resets, so the same effect object is reused after a reset.
        /// </summary>
        public Effect effect;

        public EffectHandle WorldViewProjMatrix;
        public EffectHandle ViewMatrix;
        public EffectHandle WorldMatrix;
        public EffectHandle ProjMatrix;
		
        public EffectHandle MMM_aspectratio;
        public EffectHandle MMM_startfov;
        public EffectHandle MMM_endfov;
        public EffectHandle MMM_fovcoefficient;
        public EffectHandle MMM_IsDinamicProjection;
        public EffectHandle MMM_cameradist;

        public EffectHandle LightWVPTransMatrix;
        public EffectHandle LightDirection;
        public EffectHandle LightDiffuse;
        public EffectHandle LightAmbient;
        public EffectHandle LightSpecular;
        public EffectHandle CameraPosition;
        public EffectHandle LightZFars;
        public EffectHandle LightPositions;

        public EffectHandle MaterialDiffuse;
        public EffectHandle MaterialAmbient;
        public EffectHandle MaterialEmissive;
        public EffectHandle MaterialSpecular;
        public EffectHandle SpecularPower;

        public EffectHandle spadd;

        public EffectHandle MMM_ShadowDeep;
        public EffectHandle MMM_ShadowDeepPlus;
        public EffectHandle MMM_ShadowDeepMinus;
        public EffectHandle EdgeColor;

        public EffectHandle ObjectTexture;
        public EffectHandle ObjectSphereMap;
        public EffectHandle NormalMap;
        
        /// <summary>
        /// Three handles in a fixed order: index 0 comes from the name ending in 1, index 1 from 2,
        /// and index 2 from 3. SetParameters allocates a new array on each call.
        /// </summary>
        public EffectHandle[] MMM_SelfShadowDepthMap;

        public EffectHandle MMM_LightEnables;

        /// <summary>
        /// The handles are fetched at once, so the effect passed in must already be created and
        /// usable. Disposed starts as false.
        /// </summary>
        public AccRenderEffectData(Effect _effect)
        {
            this.effect = _effect;
            SetParameters();
            this.Disposed = false;
        }

        /// <summary>
        /// Called by the constructor and by OnResetDevice. It overwrites every handle field, so the
        /// handles it replaces need to be released first, which OnLostDevice does before the reset.
        /// </summary>
        protected void SetParameters()
        {
            // The null first argument makes each name lookup start at the top level of the effect,
            // not inside a struct parameter.
            WorldViewProjMatrix = this.effect.GetParameter(null, "WorldViewProjMatrix");
            ViewMatrix = this.effect.GetParameter(null, "ViewMatrix");
            WorldMatrix = this.effect.GetParameter(null, "WorldMatrix");
            ProjMatrix = this.effect.GetParameter(null, "ProjMatrix");

            MMM_aspectratio = this.effect.GetParameter(null, "MMM_aspectratio");
            MMM_startfov = this.effect.GetParameter(null, "MMM_startfov");
            MMM_endfov = this.effect.GetParameter(null, "MMM_endfov");
            MMM_fovcoefficient = this.effect.GetParameter(null, "MMM_fovcoefficient");
            MMM_IsDinamicProjection = this.effect.GetParameter(null, "MMM_IsDinamicProjection");
            MMM_cameradist = this.effect.GetParameter(null, "MMM_cameradist");

            MaterialDiffuse = this.effect.GetParameter(null, "MaterialDiffuse");
            MaterialAmbient = this.effect.GetParameter(null, "MaterialAmbient");
            MaterialEmissive = this.effect.GetParameter(null, "MaterialEmissive");
            MaterialSpecular = this.effect.GetParameter(null, "MaterialSpecular");

            SpecularPower = this.effect.GetParameter(null, "SpecularPower");

            ObjectTexture = this.effect.GetParameter(null, "ObjectTexture");
            NormalMap = this.effect.GetParameter(null, "NormalMap");
            ObjectSphereMap = this.effect.GetParameter(null, "ObjectSphereMap");

            spadd = this.effect.GetParameter(null, "spadd");

            MMM_ShadowDeep = this.effect.GetParameter(null, "MMM_ShadowDeep");
            MMM_ShadowDeepPlus = this.effect.GetParameter(null, "MMM_ShadowDeepPlus");
            MMM_ShadowDeepMinus = this.effect.GetParameter(null, "MMM_ShadowDeepMinus");

            EdgeColor = this.effect.GetParameter(null, "EdgeColor");

            LightDirection = this.effect.GetParameter(null, "LightDirection");
            LightDiffuse = this.effect.GetParameter(null, "LightDiffuse");
            LightAmbient = this.effect.GetParameter(null, "LightAmbient");
            LightSpecular = this.effect.GetParameter(null, "LightSpecular");
            LightZFars = this.effect.GetParameter(null, "LightZFars");
            LightPositions = this.effect.GetParameter(null, "LightPositions");
            LightWVPTransMatrix = this.effect.GetParameter(null, "LightWVPTransMatrix");

            MMM_LightEnables = this.effect.GetParameter(null, "MMM_LightEnables");

            CameraPosition = this.effect.GetParameter(null, "CameraPosition");

            // The array is rebuilt here on every call, so the loop in DisposeParameters always
            // sees exactly three slots.
            MMM_SelfShadowDepthMap = new EffectHandle[3];
            MMM_SelfShadowDepthMap[0] = this.effect.GetParameter(null, "MMM_SelfShadowDepthMap1");
            MMM_SelfShadowDepthMap[1] = this.effect.GetParameter(null, "MMM_SelfShadowDepthMap2");
            MMM_SelfShadowDepthMap[2] = this.effect.GetParameter(null, "MMM_SelfShadowDepthMap3");
        }

        /// <summary>
        /// Used by both OnLostDevice and Dispose to release handles that SetParameters fetched.
        /// </summary>
        protected void DisposeParameters()
        {
            if (WorldViewProjMatrix != null) { WorldViewProjMatrix.Dispose(); }
            if (ViewMatrix != null) { ViewMatrix.Dispose(); }
            if (WorldMatrix != null) { WorldMatrix.Dispose(); }

            if (MaterialDiffuse != null) { MaterialDiffuse.Dispose(); }
            if (MaterialAmbient != null) { MaterialAmbient.Dispose(); }
            if (MaterialEmissive != null) { MaterialEmissive.Dispose(); }
            if (MaterialSpecular != null) { MaterialSpecular.Dispose(); }

            if (SpecularPower != null) { SpecularPower.Dispose(); }

            if (ObjectTexture != null) { ObjectTexture.Dispose(); }
            // Each handle is checked for null before release, so this path tolerates any of them
            // being unset.
            if (NormalMap != null) { NormalMap.Dispose(); }
            if (ObjectSphereMap != null) { ObjectSphereMap.Dispose(); }

            if (spadd != null) { spadd.Dispose(); }

            if (LightDirection != null) { LightDirection.Dispose(); }
            if (LightDiffuse != null) { LightDiffuse.Dispose(); }
            if (LightAmbient != null) { LightAmbient.Dispose(); }
            if (LightSpecular != null) { LightSpecular.Dispose(); }
            if (LightZFars != null) { LightZFars.Dispose(); }
            if (LightPositions != null) { LightPositions.Dispose(); }
            if (LightWVPTransMatrix != null) { LightWVPTransMatrix.Dispose(); }

            if (MMM_LightEnables != null) { MMM_LightEnables.Dispose(); }

            if (CameraPosition != null) { CameraPosition.Dispose(); }
            
            if (this.MMM_ShadowDeep != null) { this.MMM_ShadowDeep.Dispose(); }
            if (EdgeColor != null) { EdgeColor.Dispose(); }
            // The array itself is not null-checked. It is always allocated because the constructor
            // runs SetParameters before any release path can be reached.
            for (int i = 0; i < MMM_SelfShadowDepthMap.Length; i++)
            {
                if (MMM_SelfShadowDepthMap[i] != null) { MMM_SelfShadowDepthMap[i].Dispose(); }
            }
        }

        /// <summary>
        /// This is the second half of the Direct3D9 lost-device cycle. The effect must be restored
        /// first so that the following name lookups run against the reset effect and refill every
        /// handle field.
        /// </summary>
        public void OnResetDevice()
        {
            effect.OnResetDevice();
            SetParameters();
        }

        /// <summary>
        /// This is the first half of the lost-device cycle and must come before the device is
        /// reset. The cached handles are released before the effect is told that the device is
        /// lost.
        /// </summary>
        public void OnLostDevice()
        {
            DisposeParameters();
            effect.OnLostDevice();
        }

        /// <summary>
        /// This becomes true only inside Dispose. If the effect was disposed somewhere else first,
        /// Dispose skips its body and this stays false.
        /// </summary>
        public bool Disposed { get; protected set; }

        /// <summary>
        /// The guard makes a second call do nothing: after the first call the effect reports itself
        /// as disposed, so neither the effect nor the handles are released twice.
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
