
/*
 * Wraps the Direct3D9 effect used to draw models and caches handles to its named top-level
 * parameters. These cover matrices, projection values, material colours and texture blend factors,
 * shadow depth values, bone matrices and quaternions, textures and a toon map, lights, three
 * self-shadow depth maps, the camera, and edge width and colour. The constructor fetches every
 * handle. OnLostDevice releases the handles and then the effect's device resources, and
 * OnResetDevice restores the effect and then refetches the handles. Unlike the other effect
 * wrappers, both device-event methods do nothing once the effect has been disposed, so they remain
 * safe to call during teardown.
 */
using SlimDX.Direct3D9;

using Drawing = System.Drawing;

namespace MikuMikuMoving
{
    class ModelRenderEffectData
    {
        /// <summary>
        /// The single effect that all the handles come from. It is assigned only in the
        /// constructor.
        /// </summary>
        public Effect effect;
        
        public EffectHandle WorldViewProjMatrix;
        public EffectHandle ViewMatrix;
        public EffectHandle WorldMatrix;
        public EffectHandle ProjMatrix;
		
        public EffectHandle CameraNoFovPosition;

        public EffectHandle MMM_aspectratio;
        public EffectHandle MMM_startfov;
        public EffectHandle MMM_endfov;
        public EffectHandle MMM_fovcoefficient;
        public EffectHandle MMM_IsDinamicProjection;
        public EffectHandle MMM_cameradist;

        public EffectHandle MaterialDiffuse;
        public EffectHandle MaterialAmbient;
        public EffectHandle MaterialEmissive;
        public EffectHandle MaterialSpecular;

        public EffectHandle SpecularPower;
        public EffectHandle MultipleTextureColor;
        public EffectHandle AddingTextureColor;
        public EffectHandle MultipleSphereColor;
        public EffectHandle AddingSphereColor;
        public EffectHandle TextureAlpha;
        public EffectHandle SphereAlpha;

        public EffectHandle MMM_ShadowDeep;
        public EffectHandle MMM_ShadowDeepPlus;
        public EffectHandle MMM_ShadowDeepMinus;

        public EffectHandle MMM_BoneMatrices;
        public EffectHandle MMM_BoneLocalQuat;

        public EffectHandle ObjectTexture;
        public EffectHandle ObjectSubTexture;
        public EffectHandle ObjectSphereMap;

        public EffectHandle spadd;

        public EffectHandle MaterialToon;
        public EffectHandle MMM_usetoon;

        public EffectHandle MMM_modelsize;

        public EffectHandle LightDirection;
        public EffectHandle LightDiffuse;
        public EffectHandle LightAmbient;
        public EffectHandle LightSpecular;
        public EffectHandle LightZFars;
        public EffectHandle LightPositions;
        public EffectHandle LightWVPTransMatrix;

        /// <summary>
        /// Holds three handles; index i is looked up from the name ending in i + 1. It is replaced
        /// by a new array each time SetParameters runs.
        /// </summary>
        public EffectHandle[] MMM_SelfShadowDepthMap;

        public EffectHandle MMM_LightEnables;

        public EffectHandle CameraPosition;
        public EffectHandle EdgeWidth;
        public EffectHandle EdgeColor;

        /// <summary>
        /// All handles are resolved before the constructor returns, so the effect must be live when
        /// passed in.
        /// </summary>
        public ModelRenderEffectData(Effect _effect)
        {
            this.effect = _effect;
            SetParameters();
            this.Disposed = false;
        }

        /// <summary>
        /// Called from the constructor and after every device reset. Each lookup uses a null
        /// parent, so names are matched only at the top level of the effect. Every field is
        /// overwritten, so the handles it replaces must be released first, as OnLostDevice does.
        /// </summary>
        protected void SetParameters()
        {
            WorldViewProjMatrix = this.effect.GetParameter(null, "WorldViewProjMatrix");
            ViewMatrix = this.effect.GetParameter(null, "ViewMatrix");
            WorldMatrix = this.effect.GetParameter(null, "WorldMatrix");
            ProjMatrix = this.effect.GetParameter(null, "ProjMatrix");

            CameraNoFovPosition = this.effect.GetParameter(null, "CameraNoFovPosition");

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
            MultipleTextureColor = this.effect.GetParameter(null, "MultipleTextureColor");
            AddingTextureColor = this.effect.GetParameter(null, "AddingTextureColor");
            MultipleSphereColor = this.effect.GetParameter(null, "MultipleSphereColor");
            AddingSphereColor = this.effect.GetParameter(null, "AddingSphereColor");
            TextureAlpha = this.effect.GetParameter(null, "TextureAlpha");
            SphereAlpha = this.effect.GetParameter(null, "SphereAlpha");

            MMM_ShadowDeep = this.effect.GetParameter(null, "MMM_ShadowDeep");
            MMM_ShadowDeepPlus = this.effect.GetParameter(null, "MMM_ShadowDeepPlus");
            MMM_ShadowDeepMinus = this.effect.GetParameter(null, "MMM_ShadowDeepMinus");

            MMM_BoneMatrices = this.effect.GetParameter(null, "MMM_BoneMatrices");
            MMM_BoneLocalQuat = this.effect.GetParameter(null, "MMM_BoneLocalQuat");

            ObjectTexture = this.effect.GetParameter(null, "ObjectTexture");
            ObjectSubTexture = this.effect.GetParameter(null, "ObjectSubTexture");
            ObjectSphereMap = this.effect.GetParameter(null, "ObjectSphereMap");

            spadd = this.effect.GetParameter(null, "spadd");

            MaterialToon = this.effect.GetParameter(null, "MaterialToon");
            MMM_usetoon = this.effect.GetParameter(null, "MMM_usetoon");

            MMM_modelsize = this.effect.GetParameter(null, "MMM_modelsize");

            LightDirection = this.effect.GetParameter(null, "LightDirection");
            LightDiffuse = this.effect.GetParameter(null, "LightDiffuse");
            LightAmbient = this.effect.GetParameter(null, "LightAmbient");
            LightSpecular = this.effect.GetParameter(null, "LightSpecular");
            LightZFars = this.effect.GetParameter(null, "LightZFars");
            LightPositions = this.effect.GetParameter(null, "LightPositions");
            LightWVPTransMatrix = this.effect.GetParameter(null, "LightWVPTransMatrix");

            MMM_LightEnables = this.effect.GetParameter(null, "MMM_LightEnables");

            CameraPosition = this.effect.GetParameter(null, "CameraPosition");

            // A fresh three-slot array is built on each call, which keeps the fixed
            // three-iteration release loop in DisposeParameters in step with it.
            MMM_SelfShadowDepthMap = new EffectHandle[3];
            MMM_SelfShadowDepthMap[0] = this.effect.GetParameter(null, "MMM_SelfShadowDepthMap1");
            MMM_SelfShadowDepthMap[1] = this.effect.GetParameter(null, "MMM_SelfShadowDepthMap2");
            MMM_SelfShadowDepthMap[2] = this.effect.GetParameter(null, "MMM_SelfShadowDepthMap3");

            EdgeWidth = this.effect.GetParameter(null, "EdgeWidth");
            EdgeColor = this.effect.GetParameter(null, "EdgeColor");
        }

        /// <summary>
        /// Releases handles fetched by SetParameters. Nothing here is null-checked, so every
        /// disposed field must hold a handle. Some fetched handles, such as the projection matrix,
        /// model size and projection factors, are not released here.
        /// </summary>
        protected void DisposeParameters()
        {
            WorldViewProjMatrix.Dispose();
            ViewMatrix.Dispose();
            WorldMatrix.Dispose();

            CameraNoFovPosition.Dispose();

            MaterialDiffuse.Dispose();
            MaterialAmbient.Dispose();
            MaterialEmissive.Dispose();
            MaterialSpecular.Dispose();

            SpecularPower.Dispose();
            MultipleTextureColor.Dispose();
            AddingTextureColor.Dispose();
            MultipleSphereColor.Dispose();
            AddingSphereColor.Dispose();
            TextureAlpha.Dispose();
            SphereAlpha.Dispose();

            this.MMM_ShadowDeep.Dispose();
            this.MMM_ShadowDeepPlus.Dispose();
            this.MMM_ShadowDeepMinus.Dispose();

            MMM_BoneMatrices.Dispose();
            MMM_BoneLocalQuat.Dispose();

            ObjectTexture.Dispose();
            ObjectSubTexture.Dispose();
            ObjectSphereMap.Dispose();

            spadd.Dispose();

            MaterialToon.Dispose();
            MMM_usetoon.Dispose();

            LightDirection.Dispose();
            LightDiffuse.Dispose();
            LightAmbient.Dispose();
            LightSpecular.Dispose();
            LightZFars.Dispose();
            LightPositions.Dispose();
            LightWVPTransMatrix.Dispose();

            MMM_LightEnables.Dispose();

            CameraPosition.Dispose();
            EdgeWidth.Dispose();
            EdgeColor.Dispose();

            // The array always has three slots because SetParameters always allocates three. Each
            // slot is disposed directly.
            for (int i = 0; i < MMM_SelfShadowDepthMap.Length; i++)
            {
                MMM_SelfShadowDepthMap[i].Dispose();
            }
        }

        /// <summary>
        /// Does nothing after Dispose or with a null effect. Otherwise it restores the effect
        /// before refetching the handles, so the fields match the reset effect.
        /// </summary>
        public void OnResetDevice()
        {
            if (this.effect != null && !this.effect.Disposed)
            {
                this.effect.OnResetDevice();
                SetParameters();
            }
        }

        /// <summary>
        /// Does nothing once the effect is gone. Otherwise it releases the cached handles first and
        /// then the effect's device resources, and it must run before the device is reset.
        /// </summary>
        public void OnLostDevice()
        {
            if (this.effect != null && !this.effect.Disposed)
            {
                DisposeParameters();
                this.effect.OnLostDevice();
            }
        }

        /// <summary>
        /// Set to true only when Dispose actually releases the effect.
        /// </summary>
        public bool Disposed { get; protected set; }

        /// <summary>
        /// The effect is released before its handles. Because of the guard, a second call finds the
        /// effect already disposed and returns without touching anything.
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
