/*
 * Renders a scene panel with Direct3D 9 through SlimDX; concrete states supply lifecycle, update,
 * present and mouse handling, and share the protected rendering helpers here. A frame in
 * RenderBase sets camera transforms and sampler state, can build one self-shadow depth map per
 * light and hand it to the default character and accessory effects, then draws the scene either
 * once per blended camera or once to the main surface, and finally composites or filters the
 * result through ColorCompEffect. RenderToSurface wraps RenderObjects with the post-effect chain,
 * and SaveCurrentSurfaces and RecoveryCurrentSurface form a pair that moves drawing into temporary
 * surfaces and back. FollowCamera and UpdateCameraEnable pick the camera and copy light values
 * before rendering, and the math helpers at the end build light-space matrices. Nearly all state
 * lives on the RenderPanel passed in and on its effects, which the helpers read and write in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释

namespace MikuMikuMoving
{
    /// <summary>
    /// Base class for one mode of the render panel; RenderPanel data is passed into every call
    /// rather than stored here, so a state object holds no per-panel data of its own.
    /// </summary>
    abstract class RenderPanelState
    {
        /// <summary>
        /// Static, so every state instance shares one light camera; it is updated once per light in
        /// the self-shadow loop and its LightView and LightProjection must be read right after that
        /// update, before the next light overwrites them.
        /// </summary>
        static LiSPSMLightCamera lispsm = new LiSPSMLightCamera();
        public abstract void Start(RenderPanel renderpanel);
        /// <summary>
        /// Motion and physics get separate elapsed times, and current is the playback position that
        /// the helpers below use for seeking.
        /// </summary>
        public abstract void Update(RenderPanel renderpanel, float motionElapsedTime, float physicsElapsedTime, double current);
        public abstract void UpdatePhysics(RenderPanel renderpanel, float physicsElapsedTime);
        public abstract void Render(RenderPanel renderpanel, Device device);
        /// <summary>
        /// forceImmidiate lets a caller ask for presentation without whatever deferral a state
        /// might apply.
        /// </summary>
        public abstract void Present(RenderPanel renderpanel, Device device, bool forceImmidiate);
        public abstract void MouseDown(RenderPanel renderpanel, MouseEventArgs e);
        public abstract void MouseMove(RenderPanel renderpanel, MouseEventArgs e);
        public abstract void MouseUp(RenderPanel renderpanel, MouseEventArgs e);
        public abstract void MouseEnter(RenderPanel renderpanel, EventArgs e);
        public abstract void MouseWheel(RenderPanel renderpanel, MouseEventArgs e);
        public abstract void MouseDoubleClick(RenderPanel renderpanel, MouseEventArgs e);
        public abstract void End(RenderPanel renderpanel);
        /// <summary>
        /// Copies the active camera's perspective flag, recomputes the camera, then copies light
        /// values from each light's first motion value into the panel's light arrays that
        /// RenderObjects later uploads to the shaders.
        /// </summary>
        protected void FollowCamera(RenderPanel renderpanel, double current)
        {
            renderpanel.camera.Perspective = renderpanel.CameraObject.propSequence.Propdata.Perspective;
            renderpanel.UpdateCameraMotion(false);
            // The a < 3 bound caps the loop at three lights even if lightlist is longer, and the
            // Count check keeps shorter lists in range.
            for (int a = 0; a < 3 && a < renderpanel.lightlist.Count; a++)
            {
                // The position is copied for every light, enabled or not; the enable flag only
                // decides direction and colour below.
                renderpanel.lightPosition[a] = renderpanel.lightlist[a].CurrentSequence.motionvalues[0].Move;
                if (renderpanel.lightlist[a].propSequence.Propdata.Enable)
                {
                    {
                        // The direction points from the light position back toward the origin; a
                        // light at (0, 10, 0) gives (0, -1, 0).
                        renderpanel.lightDirection[a] = -Vector3.Normalize(renderpanel.lightPosition[a]);
                        // The light's colour travels in the X, Y and Z of its motion value
                        // quaternion, used here as red, green and blue.
                        renderpanel.lightAmbient[a] = new Color3(renderpanel.lightlist[a].CurrentSequence.motionvalues[0].Quaternion.X
                            , renderpanel.lightlist[a].CurrentSequence.motionvalues[0].Quaternion.Y
                            , renderpanel.lightlist[a].CurrentSequence.motionvalues[0].Quaternion.Z);
                        // Accessories get the same ambient scaled by one rate; with ambient (0.6,
                        // 0.6, 0.6) and a rate of 0.5 the accessory ambient is (0.3, 0.3, 0.3).
                        renderpanel.lightAccessoryAmbient[a] = new Color3(renderpanel.lightAmbient[a].Red * LightInfo.AccessoryAmbientRate
                            , renderpanel.lightAmbient[a].Green * LightInfo.AccessoryAmbientRate
                            , renderpanel.lightAmbient[a].Blue * LightInfo.AccessoryAmbientRate);
                    }
                }
                else
                {
                    // A disabled light gets a zero direction and the default diffuse, so its stale
                    // direction does not reach the shaders.
                    renderpanel.lightDirection[a] = Vector3.Zero;
                    renderpanel.lightDiffuse[a] = LightInfo.DefaultDiffuse;
                }
            }
        }
        /// <summary>
        /// Seeks each camera's property sequence to the current frame and makes the first one that
        /// is enabled with alpha above zero the active CameraObject; cameras after it are not
        /// seeked, and if none qualifies CameraObject is left unchanged.
        /// </summary>
        protected void UpdateCameraEnable(RenderPanel renderpanel, double current)
        {
            for (int a = 0; a < renderpanel.cameralist.Count; a++)
            {
                // Seeking happens before the checks so Enable and Alpha reflect the value at this
                // frame, not the previous one.
                renderpanel.cameralist[a].propSequence.Seek((float)current);
                if (renderpanel.cameralist[a].propSequence.Propdata.Enable
                    && renderpanel.cameralist[a].propSequence.Propdata.Alpha > 0)
                {
                    renderpanel.CameraObject = renderpanel.cameralist[a];
                    break;
                }
            }
        }
        /// <summary>
        /// Draws one full frame: shadow depth maps, per-frame effect parameter updates, the scene
        /// for one or several cameras, then compositing or filtering, restoring the active camera
        /// at the end.
        /// </summary>
        protected void RenderBase(RenderPanel renderpanel, Device device)
        {
            
            // View and projection are set first so the depth pass and later fixed-function drawing
            // use the current camera.
            device.SetTransform(TransformState.View, renderpanel.camera.View);
            device.SetTransform(TransformState.Projection, renderpanel.camera.Projection);

            #region 异向过滤
            // Stencil testing is switched off at frame start so no stencil state left from earlier
            // drawing affects this frame.
            device.SetRenderState(RenderState.StencilEnable, false);
            // Anisotropic filtering is used only when it is both requested and supported;
            // otherwise sampler 0 falls back to linear with MaxAnisotropy 1.
            if (renderpanel.Anisotropic && renderpanel.CanAnisotropic)
            {
                device.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Anisotropic);
                device.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Anisotropic);
                device.SetSamplerState(0, SamplerState.MaxAnisotropy, renderpanel.AnisotropicMaxLevel);
            }
            else
            {
                device.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                device.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                device.SetSamplerState(0, SamplerState.MaxAnisotropy, 1);
            }
            #endregion

            #region 灯光相关计算

            // Fills the lightEnable flags for up to three lights; RenderObjects uploads this array
            // as MMM_LightEnables.
            for (int a = 0; a < 3 && a < renderpanel.lightlist.Count; a++)
            {
                renderpanel.lightEnable[a] = renderpanel.lightlist[a].propSequence.Propdata.Enable;
            }

            if (renderpanel.WireFrame)
            {//线框模式
                device.SetRenderState(RenderState.FillMode, FillMode.Wireframe);
            }
            else
            {
                device.SetRenderState(RenderState.FillMode, FillMode.Solid);
            }
            #endregion
            
            #region 灯光深度图
            // Self-shadow maps are built only in solid mode; in wireframe the depth maps and their
            // effect bindings are not refreshed this frame.
            if (renderpanel.SelfShadow && !renderpanel.WireFrame)
            {//阴影设定
                // Blending is off while depth maps are drawn and is switched back on after the
                // shadow block.
                device.SetRenderState(RenderState.AlphaBlendEnable, false);

                DepthRenderEffectData effect;
                #region 深度贴图计算
                // Builds light matrices for every light in the list; the first loop ignores the
                // enable flag, so disabled lights still get matrices.
                for (int a = 0; a < renderpanel.lightlist.Count; a++)
                {
                    // The shadow radius never uses a camera radius below 10; camera radius 5 with
                    // distance 1.0 gives 10, radius 40 with distance 0.5 gives 20.
                    float radius = Math.Max(10, renderpanel.camera.Radius) * renderpanel.projectObject.propSequence.Propdata.SelfShadowDistance;
                    var center = renderpanel.camera.Center;
                    // lightPos puts the light at radius times its object position from the camera
                    // center; with radius 20, center (0, 10, 0) and position (0, 1, 0) it is (0,
                    // 30, 0).
                    var lightPos = renderpanel.lightlist[a].ObjectPosition * radius + center; ;

                    // The far plane grows with the square of the shadow distance setting; radius
                    // 20 and distance 0.5 give 20 * 200 * 0.5 = 2000.
                    renderpanel.lightlist[a].zFar = radius * 200 * renderpanel.projectObject.propSequence.Propdata.SelfShadowDistance;
                    renderpanel.lightlist[a].zNear = 0.1f;
                    renderpanel.lightlist[a].World = Matrix.Identity;
                    // The view eye is placed at ObjectPosition * distance * 10 from the center, a
                    // different scale from lightPos, looking at the center with Y as up.
                    renderpanel.lightlist[a].View = Matrix.LookAtLH(renderpanel.lightlist[a].ObjectPosition * renderpanel.projectObject.propSequence.Propdata.SelfShadowDistance * 10f + center, center, Vector3.UnitY);
                    
                    // The orthographic width scales inversely with the map size: size 4096 gives a
                    // width equal to radius, size 2048 gives twice the radius.
                    renderpanel.lightlist[a].Distance = radius * 4096 / renderpanel.SelfShadowSize;
                    // The default light projection is a square orthographic volume of that width
                    // from 0.1 to zFar.
                    renderpanel.lightlist[a].Projection = Matrix.OrthoLH(renderpanel.lightlist[a].Distance, renderpanel.lightlist[a].Distance,
                            renderpanel.lightlist[a].zNear, renderpanel.lightlist[a].zFar);

                    #region 平行光源位置调整
                    // With hard shadows in LSPSM mode the shared light camera replaces the
                    // orthographic View and Projection just built; soft shadows always keep the
                    // orthographic ones.
                    if (renderpanel.SoftSelfShadow == false 
                        && renderpanel.projectObject.propSequence.Propdata.SelfShadowMode == SelfShadowMode.LSPSM)
                    {
                        float fDist = radius;
                        // The box fed to LiSPSM is a cube of half-size radius around the camera
                        // center.
                        BoundingBox bbox = new BoundingBox(new Vector3(-fDist,-fDist,-fDist) + renderpanel.camera.Center,
                            new Vector3(fDist, fDist, fDist) + renderpanel.camera.Center);
                        // The camera frustum given to LiSPSM reaches only one hundredth of the
                        // camera's far distance.
                        Matrix cameraProj = Matrix.PerspectiveFovLH(renderpanel.camera.Fov, renderpanel.camera.Aspect, 
                            renderpanel.camera.ZNear, renderpanel.camera.ZFar * 0.01f);

                        // The view direction passed is from the camera position toward the origin,
                        // and the light direction is the negated normalized light position, the
                        // same convention FollowCamera uses.
                        lispsm.Update(renderpanel.camera.View, cameraProj, renderpanel.camera.GlobalPosition,
                             Vector3.Normalize(-renderpanel.camera.Position), renderpanel.camera.UpVector,
                             -Vector3.Normalize(renderpanel.lightlist[a].ObjectPosition), bbox);

                        renderpanel.lightlist[a].View = lispsm.LightView;
                        renderpanel.lightlist[a].Projection = lispsm.LightProjection;
                    }
                    #endregion
                    // SlimDX uses row vectors, so World * View * Projection applies world first
                    // and projection last.
                    renderpanel.lightlist[a].WorldViewProjMatrix = renderpanel.lightlist[a].World *
                            renderpanel.lightlist[a].View * renderpanel.lightlist[a].Projection;

                    // Slot a of the render data arrays belongs to lightlist[a]; these arrays are
                    // uploaded to the default effects after the depth maps are drawn.
                    renderpanel.characterRenderData.lightTransMatrices[a] = renderpanel.lightlist[a].WorldViewProjMatrix;
                    renderpanel.characterRenderData.lightZFars[a] = renderpanel.lightlist[a].zFar;
                    renderpanel.characterRenderData.lightPositions[a] = lightPos;
                }
                #endregion

                #region 深度缓冲贴图计算

                // The current target and depth-stencil are kept so they can be rebound after
                // drawing into the depth textures; both references are disposed once rebound.
                Surface s = device.GetRenderTarget(0);
                Surface z = device.DepthStencilSurface;
                // Alpha testing stays on in the depth pass, so cut-out texels can be left out of
                // the depth map.
                device.SetRenderState(RenderState.AlphaTestEnable, true);

                //带模板coding
                MMESurface dsurf = new MMESurface(s, false, z, false, null, null);

                // Exactly shader model 2.0 selects a separate depth effect; every other version
                // uses DepthBufferEffect.
                if (renderpanel.PixelShaderVersion.Major == 2 && renderpanel.PixelShaderVersion.Minor == 0)
                {
                    effect = renderpanel.DepthBufferEffect_2_0;
                }
                else
                {
                    effect = renderpanel.DepthBufferEffect;
                }
                // Depth texture t is paired with lightlist[t] and is drawn only when that light is
                // enabled and the texture exists and is not disposed.
                for (int t = 0; t < renderpanel.DepthBufferTexture.Length; t++)
                {
                    if (renderpanel.lightlist[t].propSequence.Propdata.Enable &&
                    renderpanel.DepthBufferTexture[t] != null && renderpanel.DepthBufferTexture[t].Disposed == false)
                    {
                        Surface depthBufferSurface = null;
                        // The blurred path needs a floating-point texture format, so with A8R8G8B8
                        // the unblurred path runs even when soft shadows are on.
                        if (renderpanel.SoftSelfShadow
                            && renderpanel.FloatingTextureFormat != Format.A8R8G8B8)
                        {
                            // Soft path, step one: every model writes depth for this light into
                            // the light's depth texture.
                            depthBufferSurface = renderpanel.DepthBufferTexture[t].GetSurfaceLevel(0);
                            device.SetRenderTarget(0, depthBufferSurface);
                            device.DepthStencilSurface = renderpanel.DepthBufferDepthStencil;

                            // The blur weights and texture size are set here so the two blur
                            // passes below can sample neighbouring texels.
                            effect.effect.SetValue(effect.aWeight, renderpanel.aWeights);
                            effect.effect.SetValue(effect.fTexWidth, renderpanel.SelfShadowSize);
                            effect.effect.SetValue(effect.fTexHeight, renderpanel.SelfShadowSize);
                            effect.effect.SetValue(effect.vLightPosition, renderpanel.characterRenderData.lightPositions[t]);
                            effect.effect.SetValue(effect.zFar, renderpanel.characterRenderData.lightZFars[t]);

                            // Clearing to white leaves texels no model covers at the value 1.
                            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(1f, 1, 1, 1), 1, 0);
                            renderpanel.modellist.ForEach(obj =>
                            {
                                obj.RenderDepthBuffer(renderpanel.characterRenderData, effect, 0, false, renderpanel.lightlist[t], dsurf);
                            });
                            depthBufferSurface = null;

                            // Step two: technique 1, pass 0 reads the depth texture and writes the
                            // result into the shared temporary texture.
                            depthBufferSurface = renderpanel.DepthBufferTmpTexture.GetSurfaceLevel(0);
                            device.SetRenderTarget(0, depthBufferSurface);

                            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(1f, 1, 1, 1), 1, 0);
                            effect.effect.SetTexture(effect.sceneTexture, renderpanel.DepthBufferTexture[t]);

                            // Begin is called once for both passes and End only after the second
                            // pass, so both passes share one technique scope.
                            effect.effect.Technique = effect.effect.GetTechnique(1);
                            effect.effect.Begin();
                            effect.effect.BeginPass(0);
                            renderpanel.screenRectObj.Draw();
                            effect.effect.EndPass();
                            depthBufferSurface = null;

                            // Step three: pass 1 reads the temporary texture back into the light's
                            // depth texture, so the final blurred map ends where the shaders
                            // sample it.
                            depthBufferSurface = renderpanel.DepthBufferTexture[t].GetSurfaceLevel(0);
                            device.SetRenderTarget(0, depthBufferSurface);

                            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(1f, 1, 1, 1), 1, 0);
                            effect.effect.SetTexture(effect.sceneTexture, renderpanel.DepthBufferTmpTexture);

                            effect.effect.BeginPass(1);
                            renderpanel.screenRectObj.Draw();
                            effect.effect.EndPass();
                            effect.effect.End();
                            depthBufferSurface = null;
                        }
                        else
                        {
                            // Hard path: a single depth render for this light with no blur passes.
                            depthBufferSurface = renderpanel.DepthBufferTexture[t].GetSurfaceLevel(0);
                            device.SetRenderTarget(0, depthBufferSurface);
                            device.DepthStencilSurface = renderpanel.DepthBufferDepthStencil;

                            effect.effect.SetValue(effect.vLightPosition, renderpanel.characterRenderData.lightPositions[t]);
                            effect.effect.SetValue(effect.zFar, renderpanel.characterRenderData.lightZFars[t]);

                            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(1f, 1, 1, 1), 1, 0);
                            renderpanel.modellist.ForEach(obj =>
                            {
                                obj.RenderDepthBuffer(renderpanel.characterRenderData, effect, 0, false, renderpanel.lightlist[t], dsurf);
                            });
                            depthBufferSurface = null;
                        }

                    }
                }
                // Rebinding the saved target and depth-stencil returns later drawing to the
                // surface that was current before the depth pass.
                device.SetRenderTarget(0, s);
                device.DepthStencilSurface = z;
                // dsurf only wrapped the saved surfaces for RenderDepthBuffer and is released once
                // the depth pass is over.
                dsurf.Release(true);

                s.Dispose();
                z.Dispose();
                s = null;
                z = null;

                //深度贴图传输
                device.SetSamplerState(0, SamplerState.BorderColor, Color.Black.ToArgb());
                // The character effect receives the far planes, light positions and light matrices
                // for every light slot computed above.
                renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.LightZFars, renderpanel.characterRenderData.lightZFars);
                renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.LightPositions, renderpanel.characterRenderData.lightPositions);
                renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.LightWVPTransMatrix, renderpanel.characterRenderData.lightTransMatrices);

                // Each light slot gets its depth texture when enabled, and the white texture in
                // its place when disabled.
                for (int a = 0; a < renderpanel.lightlist.Count; a++)
                {
                    if (renderpanel.lightlist[a].propSequence.Propdata.Enable)
                    {
                        renderpanel.defaultCharacterEffect.effect.SetTexture(renderpanel.defaultCharacterEffect.MMM_SelfShadowDepthMap[a], renderpanel.DepthBufferTexture[a]);
                    }
                    else
                    {
                        renderpanel.defaultCharacterEffect.effect.SetTexture(renderpanel.defaultCharacterEffect.MMM_SelfShadowDepthMap[a], renderpanel.WhiteTexture);
                    }
                }

                // The accessory effect gets far planes and positions but, unlike the character
                // effect, not the light matrices.
                renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.LightZFars, renderpanel.characterRenderData.lightZFars);
                renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.LightPositions, renderpanel.characterRenderData.lightPositions);

                for (int a = 0; a < renderpanel.lightlist.Count; a++)
                {
                    if (renderpanel.lightlist[a].propSequence.Propdata.Enable)
                    {
                        renderpanel.defaultAccessoryEffect.effect.SetTexture(renderpanel.defaultAccessoryEffect.MMM_SelfShadowDepthMap[a], renderpanel.DepthBufferTexture[a]);
                    }
                    else
                    {
                        renderpanel.defaultAccessoryEffect.effect.SetTexture(renderpanel.defaultAccessoryEffect.MMM_SelfShadowDepthMap[a], renderpanel.WhiteTexture);
                    }
                }
                #endregion
            }
            #endregion
            // Blending is re-enabled here whether or not the shadow block ran.
            device.SetRenderState(RenderState.AlphaBlendEnable, true);
            #region 场景纹理计算

            // currentSurface wraps the target and depth-stencil bound at this point; oMMESurface
            // below keeps it so it can be restored after drawing into camera surfaces.
            renderpanel.currentSurface = new MMESurface(device.GetRenderTarget(0), false, device.DepthStencilSurface, false, null, null);
            renderpanel.currentSurface.IsDefaultSurface = true;
            // Every parameter of every live effect and offscreen draw effect gets UpdateFrame
            // before drawing; the matching FrameFnished calls run after compositing, and the two
            // loops must stay paired.
            foreach (var effect in renderpanel.effectList)
            {
                if (effect != null && effect.Disposed == false)
                {
                    foreach (var key in effect.ParameterDic.Keys)
                    {
                        effect.ParameterDic[key].UpdateFrame(renderpanel.characterRenderData);
                    }
                }
            }

            foreach (var offscreenrt in renderpanel.offscreenList)
            {
                foreach (var item in offscreenrt.DrawEffectList)
                {
                    if (item != null && item.Effect != null && item.Effect.Disposed == false)
                    {
                        foreach (var key in item.Effect.ParameterDic.Keys)
                        {
                            item.Effect.ParameterDic[key].UpdateFrame(renderpanel.characterRenderData);
                        }
                    }
                }
            }

            // renderender becomes true only when two or more cameras take part in the blend.
            bool renderender = false;

            // The active camera is saved because the per-camera renders switch CameraObject; it is
            // restored at the end of the method.
            CameraObject current = renderpanel.CameraObject;
            List<int> effectCameraIndexes = new List<int>(renderpanel.cameralist.Count);
            bool havescreencamera = renderpanel.ScreenCamera != null;
            bool screencamerarendered = false;
            MMESurface oMMESurface = renderpanel.currentSurface;
            // No camera scan happens while a camera is being edited with a camera object active,
            // or while a model is edited without the camera following the view; the frame then
            // renders once with the current camera.
            bool loop = (CameraEditing && renderpanel.ActiveModel is CameraObject) == false
                && (ModelEditing && renderpanel.CameraFollowView == false) == false;
            // Cameras are scanned in list order: each enabled one with alpha above zero joins, and
            // the first enabled one with alpha of 1 or more ends the scan. With all enabled and
            // alphas 0.5, 0, 1, 0.7 the indexes are [0, 2].
            for (int a = 0; loop && a < renderpanel.cameralist.Count; a++)
            {
                if (renderpanel.cameralist[a].propSequence.Propdata.Enable)
                {
                    if (renderpanel.cameralist[a].propSequence.Propdata.Alpha > 0)
                    {
                        effectCameraIndexes.Add(a);
                    }
                    // This is set when the screen camera joins the blend, also as the opaque
                    // camera that ends the scan. The screen camera is then not drawn again below.
                    if (havescreencamera && effectCameraIndexes.Contains(a)
                        && renderpanel.cameralist[a] == renderpanel.ScreenCamera)
                    {
                        screencamerarendered = true;
                    }
                    if (renderpanel.cameralist[a].propSequence.Propdata.Alpha >= 1)
                    {
                        break;
                    }
                }
            }
            renderender = effectCameraIndexes.Count >= 2;

            if (renderender)
            {//当使用了多相机时
                // Each blended camera draws into its own surface, cleared to transparent black so
                // its alpha can be composited later; effects run only when enabled globally and
                // for that camera.
                for (int a = 0; a < effectCameraIndexes.Count; a++)
                {
                    renderpanel.currentSurface = new MMESurface(renderpanel.cameralist[effectCameraIndexes[a]].Surface, true, device.DepthStencilSurface, false, null, null);
                    MMESurface currentSurface = renderpanel.currentSurface;
                    renderpanel.CameraObject = renderpanel.cameralist[effectCameraIndexes[a]];
                    // The camera is recomputed after switching CameraObject so view and projection
                    // match the camera being drawn.
                    renderpanel.UpdateCameraMotion(false);
                    device.SetRenderTarget(0, currentSurface.RenderTarget);
                    device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(0, 0, 0, 0), 1, 0);
                    RenderToSurface(renderpanel, currentSurface, renderpanel.EnableEffects
                        && renderpanel.cameralist[effectCameraIndexes[a]].propSequence.Propdata.EnableEffect);
                }

                // The screen camera is drawn here with the background colour only if the scan did
                // not already draw it, and its surface is then copied into CameraTexture either
                // way.
                if (havescreencamera)
                {
                    if (screencamerarendered == false)
                    {
                        renderpanel.currentSurface = new MMESurface(renderpanel.ScreenCamera.Surface, true, device.DepthStencilSurface, false, null, null);
                        MMESurface currentSurface = renderpanel.currentSurface;
                        renderpanel.CameraObject = renderpanel.ScreenCamera;
                        renderpanel.UpdateCameraMotion(false);
                        device.SetRenderTarget(0, currentSurface.RenderTarget);
                        device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1, 0);
                        RenderToSurface(renderpanel, currentSurface, renderpanel.EnableEffects
                            && renderpanel.ScreenCamera.propSequence.Propdata.EnableEffect);
                    }
                    device.StretchRectangle(renderpanel.ScreenCamera.Surface, renderpanel.CameraTexture.GetSurfaceLevel(0), TextureFilter.Linear);
                }

                // Later drawing goes back to the surface that was current before the camera
                // renders.
                renderpanel.currentSurface = oMMESurface;
                device.SetRenderTarget(0, renderpanel.currentSurface.RenderTarget);
            }
            else
            {
                // Single-camera path: the screen camera, if any, is drawn to its own surface and
                // copied to CameraTexture, then the saved camera is restored and the main target
                // cleared for the normal render.
                if (havescreencamera)
                {
                    renderpanel.currentSurface = new MMESurface(renderpanel.ScreenCamera.Surface, true, device.DepthStencilSurface, false, null, null);
                    MMESurface currentSurface = renderpanel.currentSurface;
                    renderpanel.CameraObject = renderpanel.ScreenCamera;
                    renderpanel.UpdateCameraMotion(false);
                    device.SetRenderTarget(0, currentSurface.RenderTarget);
                    device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1, 0);
                    RenderToSurface(renderpanel, currentSurface, renderpanel.EnableEffects
                        && renderpanel.ScreenCamera.propSequence.Propdata.EnableEffect);
                    device.StretchRectangle(renderpanel.ScreenCamera.Surface, renderpanel.CameraTexture.GetSurfaceLevel(0), TextureFilter.Linear);

                    renderpanel.currentSurface = oMMESurface;
                    device.SetRenderTarget(0, renderpanel.currentSurface.RenderTarget);
                    renderpanel.CameraObject = current;
                    renderpanel.UpdateCameraMotion(false);
                    device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1, 0);
                }
                {
                    // The main view is drawn here; renderender is false in this branch, so only an
                    // active filter sends drawing through ColorCompTexture.
                    var currentSurface = renderpanel.currentSurface;
                    bool rff = renderpanel.filterObject.propSequence.Propdata.FilterType != FilterType.None;
                    MMESurface s = null;
                    Surface peffectRenderTarget = null, peffectDepthStencil = null, oldRenderTarget = null, oldDepthStencil = null;
                    if (rff || renderender)
                    {
                        // ColorCompTexture is created on demand the first time a filter needs it.
                        if (renderpanel.ColorCompTexture == null || renderpanel.ColorCompTexture.Disposed)
                        {
                            renderpanel.EnableColorCompensation(true);
                        }
                        // SaveCurrentSurfaces sizes the temporary target from the ColorCompTexture
                        // surface, and the scene is drawn into that temporary target instead of
                        // the main one.
                        s = new MMESurface(renderpanel.ColorCompTexture.GetSurfaceLevel(0), true, device.DepthStencilSurface, false, null, null);
                        SaveCurrentSurfaces(device, s, out peffectRenderTarget, out peffectDepthStencil, out oldRenderTarget, out oldDepthStencil);
                        currentSurface = new MMESurface(peffectRenderTarget, false, peffectDepthStencil, false, null, null);
                    }
                    RenderToSurface(renderpanel, currentSurface, renderpanel.EnableEffects
                        && renderpanel.CameraObject.propSequence.Propdata.EnableEffect);
                    if (rff || renderender)
                    {
                        // RecoveryCurrentSurface copies the temporary target into ColorCompTexture
                        // and rebinds the main target, which FliterRender then samples.
                        if (renderpanel.ColorCompTexture != null && renderpanel.ColorCompTexture.Disposed == false)
                        {
                            RecoveryCurrentSurface(device, s, peffectRenderTarget, peffectDepthStencil, oldRenderTarget, oldDepthStencil);
                        }
                    }
                    s = null;
                    peffectRenderTarget = peffectDepthStencil = oldRenderTarget = oldDepthStencil = null;
                }
            }
            // The main target is rebound only when another one is bound, avoiding a redundant
            // state change.
            if (renderpanel.Device.GetRenderTarget(0) != renderpanel.currentSurface.RenderTarget)
            {
                renderpanel.Device.SetRenderTarget(0, renderpanel.currentSurface.RenderTarget);
            }
            // The wrapper's render target reference came from GetRenderTarget and is disposed here
            // once the target is bound on the device.
            if (renderpanel.currentSurface.RenderTarget.Disposed == false)
            {
                renderpanel.currentSurface.RenderTarget.Dispose();
            }

            if (renderpanel.currentSurface.DepthStencil != renderpanel.Device.DepthStencilSurface)
            {
                renderpanel.Device.DepthStencilSurface = renderpanel.currentSurface.DepthStencil;
            }

            // Compositing walks the camera indexes backwards, so the camera that ended the scan is
            // drawn first and earlier ones are blended over it; for indexes [0, 2], camera 2 is
            // drawn, then camera 0 at its alpha.
            if (renderender)
            {//当使用了多相机时
                #region 多相机
                device.SetRenderState(RenderState.AlphaBlendEnable, true);

                // The back buffer is cleared to the background colour first so partly transparent
                // cameras blend over it.
                device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, renderpanel.BackgroundColor, 1, 0);

                //顺序修改
                renderpanel.ColorCompEffect.Technique = renderpanel.ColorCompEffect.GetTechnique(0);
                renderpanel.ColorCompEffect.Begin();
                // screenSize is set once per composite since the viewport does not change between
                // the camera passes.
                renderpanel.ColorCompEffect.SetValue("screenSize", new Vector2(device.Viewport.Width, device.Viewport.Height));
                for (int a = effectCameraIndexes.Count - 1; a >= 0; a--)
                {
                    // Each camera surface is copied into ColorCompTexture and drawn as a
                    // full-screen quad with sceneAlpha set to that camera's alpha.
                    device.StretchRectangle(renderpanel.cameralist[effectCameraIndexes[a]].Surface, renderpanel.ColorCompTexture.GetSurfaceLevel(0), TextureFilter.Linear);
                    renderpanel.ColorCompEffect.SetTexture("sceneTexture", renderpanel.ColorCompTexture);
                    renderpanel.ColorCompEffect.SetValue("sceneAlpha", renderpanel.cameralist[effectCameraIndexes[a]].propSequence.Propdata.Alpha);

                    renderpanel.ColorCompEffect.BeginPass(0);
                    renderpanel.screenRectObj.Draw();
                    renderpanel.ColorCompEffect.EndPass();
                }

                renderpanel.ColorCompEffect.End();
                #endregion
            }
            else
            {//不使用多相机时
                // The filter pass runs only when a filter type is set and the colour effect is
                // still live.
                if (renderpanel.filterObject.propSequence.Propdata.FilterType != FilterType.None && 
                renderpanel.ColorCompEffect != null && renderpanel.ColorCompEffect.Disposed == false)
                {
                    FliterRender(renderpanel);
                }
            }

            // Closes the per-frame parameter cycle opened by UpdateFrame before any drawing.
            foreach (var effect in renderpanel.effectList)
            {
                if (effect != null && effect.Disposed == false)
                {
                    foreach (var key in effect.ParameterDic.Keys)
                    {
                        effect.ParameterDic[key].FrameFnished(renderpanel.characterRenderData);
                    }
                }
            }

            foreach (var offscreenrt in renderpanel.offscreenList)
            {
                foreach (var item in offscreenrt.DrawEffectList)
                {
                    if (item != null && item.Effect != null && item.Effect.Disposed == false)
                    {
                        foreach (var key in item.Effect.ParameterDic.Keys)
                        {
                            item.Effect.ParameterDic[key].FrameFnished(renderpanel.characterRenderData);
                        }
                    }
                }
            }

            // The depth-stencil reference held by the wrapper is disposed before the wrapper
            // itself is released.
            if (renderpanel.currentSurface.DepthStencil.Disposed == false)
            {
                renderpanel.currentSurface.DepthStencil.Dispose();
            }
            if (renderpanel.currentSurface != null)
            {
                renderpanel.currentSurface.Release(true);
            }
            // The camera chosen before the per-camera renders becomes active again for the next
            // frame.
            renderpanel.CameraObject = current;
            #endregion
        }
        /// <summary>
        /// 把模型渲染到指定表面
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="surface"></param>
        public virtual void RenderToSurface(RenderPanel renderpanel, MMESurface surface, bool enableEffect)
        {
            // The flag is written into the shared render data so the models drawn below see
            // whether effects are on for this surface.
            renderpanel.characterRenderData.EnableEffect = enableEffect;
            #region 屏幕后置特效处理
            // These hold the temporary and saved surfaces between the Save and Recovery calls;
            // they stay null when no post effect applies.
            Surface peffectRenderTarget = null, peffectDepthStencil = null, oldRenderTarget = null, oldDepthStencil = null;
            MMESurface mMESurface = null;
            if (enableEffect && renderpanel.postEffectList.Count > 0)
            {
                // StartPostEffect runs from the last post effect to the first, and each one's
                // returned surface becomes the input of the next; with [A, B] both on the main
                // screen, B starts first and A's result is the final target.
                for (int ppIndex = renderpanel.postEffectList.Count - 1; ppIndex >= 0; ppIndex--)
                {
                    if (renderpanel.postEffectList[ppIndex].ApplyMainScreen)
                        surface = renderpanel.postEffectList[ppIndex].StartPostEffect(renderpanel.characterRenderData, surface);
                }
                // Objects are drawn into a temporary copy of the final post-effect surface, which
                // already holds that surface's contents.
                SaveCurrentSurfaces(renderpanel.Device, surface, out peffectRenderTarget, out peffectDepthStencil, out oldRenderTarget, out oldDepthStencil);
                mMESurface = surface;
                surface = new MMESurface(peffectRenderTarget, false, peffectDepthStencil, false, null, null);
            }
            #endregion

            // All models, plugin screen objects and the ground line are drawn to whichever surface
            // the post effects left.
            RenderObjects(renderpanel, renderpanel.Device, surface);

            #region 屏幕后置特效处理
            if (enableEffect && renderpanel.postEffectList.Count > 0)
            {
                // The temporary target is copied into the post-effect surface and the original
                // target rebound before any EndPostEffect runs.
                RecoveryCurrentSurface(renderpanel.Device, mMESurface, peffectRenderTarget, peffectDepthStencil, oldRenderTarget, oldDepthStencil);
                // EndPostEffect runs from first to last, the reverse of the start order, so with
                // [A, B] A ends before B.
                for (int ppIndex = 0; ppIndex < renderpanel.postEffectList.Count; ppIndex++)
                {
                    if (renderpanel.postEffectList[ppIndex].ApplyMainScreen)
                        renderpanel.postEffectList[ppIndex].EndPostEffect(renderpanel.characterRenderData);
                }
            }
            peffectRenderTarget = peffectDepthStencil = oldRenderTarget = oldDepthStencil = null;
            mMESurface = null;
            #endregion
        }
        /// <summary>
        /// 后台色彩调整
        /// </summary>
        /// <param name="renderpanel"></param>
        void FliterRender(RenderPanel renderpanel)
        {
            // Draws the filtered scene: ColorCompTexture, filled by the main render, is sampled by
            // a full-screen quad over a target cleared to white.
            renderpanel.Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(1f, 1, 1, 1), 1, 0);
            renderpanel.ColorCompEffect.Technique = renderpanel.ColorCompEffect.GetTechnique(0);
            renderpanel.ColorCompEffect.Begin();
            renderpanel.ColorCompEffect.SetValue("screenSize", new Vector2(renderpanel.Device.Viewport.Width, renderpanel.Device.Viewport.Height));
            renderpanel.ColorCompEffect.SetTexture("sceneTexture", renderpanel.ColorCompTexture);

            FilterPropertyData prop = renderpanel.filterObject.propSequence.Propdata;
            // The pass index is a bit sum: tone curve 1, contrast 2, posterize 4, fade 8, HLS 16;
            // contrast plus fade selects pass 10, so the technique needs a pass at every
            // combination used, up to 31.
            int pass = 0;
            if ((prop.FilterType & FilterType.ToneCurve) > 0)
            {
                pass += 1;
                // Without tone curve values the effect keeps whatever curve it last held.
                if (renderpanel.filterObject.propSequence.Propdata.ToneCurveValues != null)
                {
                    renderpanel.ColorCompEffect.SetValue("toneCurve", renderpanel.filterObject.propSequence.Propdata.ToneCurveValues);
                }
            }
            if ((prop.FilterType & FilterType.Contrast) > 0)
            {
                pass += 2;
            }
            if ((prop.FilterType & FilterType.Posterize) > 0)
            {
                pass += 4;
            }
            if ((prop.FilterType & FilterType.Fade) > 0)
            {
                pass += 8;
                renderpanel.ColorCompEffect.SetValue("fadeColor", renderpanel.filterObject.propSequence.Propdata.FadeColor);
                renderpanel.ColorCompEffect.SetValue("fadeValue", renderpanel.filterObject.propSequence.Propdata.FadeValue);
            }
            if ((prop.FilterType & FilterType.HLS) > 0)
            {
                pass += 16;
                // Hue, saturation and value are packed into one vector for the shader.
                renderpanel.ColorCompEffect.SetValue("hsvValue", new Vector3(renderpanel.filterObject.propSequence.Propdata.HValue,
                    renderpanel.filterObject.propSequence.Propdata.SValue, renderpanel.filterObject.propSequence.Propdata.VValue));
            }

            // A single pass draws all selected adjustments at once.
            renderpanel.ColorCompEffect.BeginPass(pass);
            renderpanel.screenRectObj.Draw();
            renderpanel.ColorCompEffect.EndPass();
            renderpanel.ColorCompEffect.End();
        }
        /// <summary>
        /// </summary>
        /// <param name="device"></param>
        /// <param name="surface"></param>
        /// <param name="peffectRenderTarget"></param>
        /// <param name="peffectDepthStencil"></param>
        /// <param name="oldRenderTarget"></param>
        /// <param name="oldDepthStencil"></param>
        public static void SaveCurrentSurfaces(Device device, MMESurface surface,
            out Surface peffectRenderTarget, out Surface peffectDepthStencil, out Surface oldRenderTarget, out Surface oldDepthStencil)
        {

            // The current target and depth-stencil are handed back through the out parameters so
            // RecoveryCurrentSurface can rebind them.
            oldRenderTarget = device.GetRenderTarget(0);
            oldDepthStencil = device.DepthStencilSurface;

            // The temporary target takes its size and format from the given surface and the
            // panel's multisample settings, so it can be copied back with StretchRectangle.
            peffectRenderTarget = Surface.CreateRenderTarget(device,
                surface.RenderTarget.Description.Width,
                surface.RenderTarget.Description.Height,
                surface.RenderTarget.Description.Format,
                RenderPanel.pp.Multisample,
                    RenderPanel.pp.MultisampleQuality, false);

            // A matching D24S8 depth-stencil of the same size is created, so depth testing works
            // in the temporary target.
            peffectDepthStencil = Surface.CreateDepthStencil(device,
                    surface.RenderTarget.Description.Width,
                    surface.RenderTarget.Description.Height,
                    Format.D24S8,
                    RenderPanel.pp.Multisample,
                    RenderPanel.pp.MultisampleQuality,
                    false);

            device.SetRenderTarget(0, peffectRenderTarget);
            device.DepthStencilSurface = peffectDepthStencil;
            // Clearing to transparent black before copying resets depth and stencil for the
            // redirected drawing.
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(0, 0, 0, 0), 1, 0);

            // The old target's contents are copied in, so drawing into the temporary target lands
            // on top of what was already there.
            device.StretchRectangle(oldRenderTarget, peffectRenderTarget, TextureFilter.None);
        }
        /// <summary>
        /// Ends a SaveCurrentSurfaces call: moves the redirected result into the given surface,
        /// rebinds the saved surfaces and disposes the temporaries, so each Save needs exactly one
        /// Recovery.
        /// </summary>
        public static void RecoveryCurrentSurface(Device device, MMESurface surface
            , Surface peffectRenderTarget, Surface peffectDepthStencil, Surface oldRenderTarget, Surface oldDepthStencil)
        {
            // The copy is skipped when the temporary target and the surface's target are the same
            // surface.
            if (peffectRenderTarget != surface.RenderTarget)
            {
                device.StretchRectangle(peffectRenderTarget, surface.RenderTarget, TextureFilter.None);
            }
            // A render-target texture parameter bound to the surface is told about the temporary
            // target as well.
            if (surface.RtTexParam != null)
            {
                surface.RtTexParam.UpdateRenderTargetSurface(peffectRenderTarget);
            }

            // Blending on and alpha testing off are the states left for whatever draws next.
            device.SetRenderState(RenderState.AlphaBlendEnable, true);
            device.SetRenderState(RenderState.AlphaTestEnable, false);
            device.SetRenderTarget(0, oldRenderTarget);
            device.DepthStencilSurface = oldDepthStencil;
            // Only the two surfaces created by SaveCurrentSurfaces are disposed; the saved old
            // surfaces are returned to the device unchanged.
            peffectRenderTarget.Dispose();
            peffectDepthStencil.Dispose();
        }
        /// <summary>
        /// 模型渲染指定到的表面
        /// </summary>
        /// <param name="renderpanel"></param>
        /// <param name="device"></param>
        /// <param name="surface"></param>
        private void RenderObjects(RenderPanel renderpanel, Device device, MMESurface surface)
        {
            device.SetRenderState(RenderState.AlphaBlendEnable, true);
            // Alpha test is turned on for model drawing, undoing the state RecoveryCurrentSurface
            // leaves.
            device.SetRenderState(RenderState.AlphaTestEnable, true);

            //像素矫正
            renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.CameraPosition, renderpanel.camera.GlobalPosition);
            // Both default effects receive the camera position in world space.
            renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.CameraPosition, renderpanel.camera.GlobalPosition);

            //灯光数据传送
            renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.LightDirection, renderpanel.lightDirection);
            // Character lights get the shared diffuse and ambient, while accessories get their own
            // diffuse and ambient arrays; specular, direction and enable flags are shared.
            renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.LightDiffuse, renderpanel.lightDiffuse);
            renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.LightAmbient, renderpanel.lightAmbient);
            renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.LightSpecular, renderpanel.lightSpecular);
            renderpanel.defaultCharacterEffect.effect.SetValue(renderpanel.defaultCharacterEffect.MMM_LightEnables, renderpanel.lightEnable);

            renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.LightDirection, renderpanel.lightDirection);
            renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.LightDiffuse, renderpanel.lightAccessoryDiffuse);
            renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.LightAmbient, renderpanel.lightAccessoryAmbient);
            renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.LightSpecular, renderpanel.lightSpecular);
            renderpanel.defaultAccessoryEffect.effect.SetValue(renderpanel.defaultAccessoryEffect.MMM_LightEnables, renderpanel.lightEnable);

            //各项数据更新
            #region 异向过滤
            if (renderpanel.Anisotropic && renderpanel.CanAnisotropic)
            {
                // Sampler state is set again here because post effects and redirected drawing run
                // between RenderBase's setup and this point.
                device.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Anisotropic);
                device.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Anisotropic);
                device.SetSamplerState(0, SamplerState.MaxAnisotropy, renderpanel.AnisotropicMaxLevel);
            }
            else
            {
                device.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                device.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                device.SetSamplerState(0, SamplerState.MaxAnisotropy, 1);
            }
            #endregion

            // Models are drawn first, then plugin screen objects, both onto the same surface.
            RenderObjects(renderpanel, renderpanel.characterRenderData, device, surface);
            renderpanel.PluginManager.ScreenObjects.Render3D(renderpanel, device);

            // The ground line is always drawn solid, with the camera view and projection reapplied
            // just before it.
            device.SetRenderState(RenderState.FillMode, FillMode.Solid);
            device.SetTransform(TransformState.View, renderpanel.camera.View);
            device.SetTransform(TransformState.Projection, renderpanel.camera.Projection);
            renderpanel.groundline.Render(device);
        }
        /// <summary>
        /// 着色器渲染
        /// </summary>
        /// <param name="device"></param>
        /// <param name="renderpanel"></param>
        public void RenderShaderTreeScreen(Device device, RenderPanel renderpanel)
        {
            // Draws the shader tree image centred in the panel, scaled to fit while keeping its
            // aspect ratio; nothing is drawn while the texture is missing or disposed.
            if (renderpanel.ShaderTreeTexture != null && renderpanel.ShaderTreeTexture.Disposed == false)
            {
                device.SetRenderState(RenderState.AlphaBlendEnable, false);
                device.SetRenderState(RenderState.AlphaTestEnable, false);

                // height holds the width the image needs at full panel height; an 800x400 image in
                // a 1000x600 panel needs 1200, too wide, so it is drawn 1000x500 at offset (0,
                // 50).
                var aspectratio = (float)renderpanel.ShaderTreeTexture.Width / (float)renderpanel.ShaderTreeTexture.Height;
                var height = renderpanel.Height * aspectratio;
                Size containt;
                if (height <= renderpanel.Width)
                {
                    containt = new Size((int)height, renderpanel.Height);
                }
                else
                {
                    containt = new Size(renderpanel.Width, (int)(renderpanel.Width / aspectratio));
                }

                renderpanel.sprite.Draw(renderpanel.ShaderTreeTexture.Texture, (renderpanel.Width - containt.Width) / 2
                    , (renderpanel.Height - containt.Height) / 2, containt.Width, containt.Height, new Color4(1, 1, 1, 1), Matrix.Identity);

                // Blending and alpha testing are switched back on after the opaque sprite draw.
                device.SetRenderState(RenderState.AlphaBlendEnable, true);
                device.SetRenderState(RenderState.AlphaTestEnable, true);
            }
        }
        /// <summary>
        /// Uploads camera matrices and dynamic field-of-view values to both default effects, then
        /// draws every model, sorted by depth when AutoZSort is on.
        /// </summary>
        protected void RenderObjects(RenderPanel renderpanel, RenderData renderdata, Device device, MMESurface surface)
        {
            renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.ViewMatrix, renderdata.Camera.View);
            renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.CameraNoFovPosition, renderdata.renderpanel.camera.Position);
            // Dynamic field-of-view values go only to shader model 3 or later; earlier models
            // receive the view matrix and camera position only.
            if (renderpanel.PixelShaderVersion.Major >= 3)
            {//动态FOV着色器传递
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.ProjMatrix, renderdata.Camera.Projection);
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_aspectratio, renderdata.Camera.Aspect);
                // The camera distance is the radius scaled by the active camera's DynamicFovRate,
                // and the start angle is a tenth of the field of view, so a 0.5 field of view
                // starts at 0.05.
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_cameradist, renderdata.Camera.Radius * renderpanel.CameraObject.propSequence.Propdata.DynamicFovRate);
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_startfov, renderdata.Camera.Fov * 0.1f);
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_endfov, renderdata.Camera.Fov);
                renderdata.DefaultCharacterEffect.effect.SetValue(renderdata.DefaultCharacterEffect.MMM_fovcoefficient, renderpanel.CameraObject.propSequence.Propdata.DynamicFovCoefficient);

                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.ProjMatrix, renderdata.Camera.Projection);
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_aspectratio, renderdata.Camera.Aspect);
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_cameradist, renderdata.Camera.Radius * renderpanel.CameraObject.propSequence.Propdata.DynamicFovRate);
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_startfov, renderdata.Camera.Fov * 0.1f);
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_endfov, renderdata.Camera.Fov);
                renderdata.DefaultAccessoryEffect.effect.SetValue(renderdata.DefaultAccessoryEffect.MMM_fovcoefficient, renderpanel.CameraObject.propSequence.Propdata.DynamicFovCoefficient);
            }

            // zSortedModelList is cleared and refilled every call, so it always mirrors modellist
            // before sorting by the comparer's camera.
            if (renderpanel.AutoZSort)
            {
                var comparer = new ModelObjectComparer();
                comparer.camera = renderpanel.camera;
                renderpanel.zSortedModelList.Clear();
                renderpanel.modellist.ForEach(obj =>
                {
                    renderpanel.zSortedModelList.Add(obj);
                });
                renderpanel.zSortedModelList.Sort(comparer);
                renderpanel.zSortedModelList.ForEach(obj =>
                {
                    obj.Render(renderdata, surface);
                });
            }
            else
            {
                renderpanel.modellist.ForEach(obj =>
                {
                    obj.Render(renderdata, surface);
                });
            }
        }
        /// <summary>
        /// While the sensor is running and tracking, the first Character in modellist becomes the
        /// sensor's model, replacing the previous one when it differs, and the tracked pose is
        /// applied with an identity transform.
        /// </summary>
        protected void KinectProcess(RenderPanel renderpanel)
        {
            if (renderpanel.kinect.Started)
            {
                Character model = null;
                renderpanel.kinect.Update(false);

                if (renderpanel.kinect.IsTracking())
                {
                    for (int a = 0; a < renderpanel.modellist.Count; a++)
                    {
                        if (renderpanel.modellist[a] is Character)
                        {
                            model = renderpanel.modellist[a] as Character;
                            break;
                        }
                    }
                    if (model != null)
                    {
                        if (model != renderpanel.kinect.Model)
                        {
                            renderpanel.kinect.SetMode(model);
                        }
                        renderpanel.kinect.KinectPose(Matrix.Identity);
                    }
                }
            }
        }
        /// <summary>
        /// Returns a new array of eight zero vectors.
        /// </summary>
        protected Vector3[] ComputeViewFrustum(RenderPanel renderpanel)
        {
            float distance = renderpanel.projectObject.propSequence.Propdata.SelfShadowDistance;
            Vector3[] rect = new Vector3[8];
            return rect;
        }
        /// <summary>
        /// Reduces a point list to its componentwise minimum and maximum; the list needs at least
        /// one element, since the first point seeds both. Points (1, 5, 2) and (3, 0, 4) give min
        /// (1, 0, 2) and max (3, 5, 4).
        /// </summary>
        protected void ComputeBoundingBox(Vector3[] list, out Vector3 min, out Vector3 max)
        {
            min = max = list[0];
            for (int a = 1; a < list.Length; a++)
            {
                min = Vector3.Minimize(min, list[a]);
                max = Vector3.Maximize(max, list[a]);
            }
        }
        /// <summary>
        /// Builds a bounding box from an eight-point frustum array and returns the matrix mapping
        /// that box to the unit cube.
        /// </summary>
        protected Matrix ComputeMatrix_USM(RenderPanel renderpanel, int lightidx)
        {
            Vector3 Max, Min;
            var frustum = new Vector3[8];
            ComputeBoundingBox(frustum, out Min, out Max);
            return GetUnitCubeClipMatrix(Min, Max);
        }
        /// <summary>
        /// Maps a box to the cube from -1 to 1 on each axis, with the offsets in the fourth column;
        /// X from 2 to 6 gives scale 0.5 and offset -2, so 2 maps to -1 and 6 to 1. A box flat on
        /// any axis divides by zero.
        /// </summary>
        protected Matrix GetUnitCubeClipMatrix(Vector3 min, Vector3 max)
        {
            Matrix result;
            result.M11 = 2.0f / (max.X - min.X);
            result.M12 = 0.0f;
            result.M13 = 0.0f;
            result.M14 = -(max.X + min.X) / (max.X - min.X);

            result.M21 = 0.0f;
            result.M22 = 2.0f / (max.Y - min.Y);
            result.M23 = 0.0f;
            result.M24 = -(max.Y + min.Y) / (max.Y - min.Y);

            result.M31 = 0.0f;
            result.M32 = 0.0f;
            result.M33 = 2.0f / (max.Z - min.Z);
            result.M34 = -(max.Z + min.Z) / (max.Z - min.Z);

            result.M41 = 0.0f;
            result.M42 = 0.0f;
            result.M43 = 0.0f;
            result.M44 = 1.0f;
            return result;
        }
        /// <summary>
        /// (L × V) × L gives a direction perpendicular to the light, lying in the plane spanned by
        /// the light and view directions, then normalized; parallel inputs leave no unique
        /// perpendicular.
        /// </summary>
        protected Vector3 ComputeUpVector(Vector3 viewDirection, Vector3 lightDirection)
        {
            Vector3 result = Vector3.Cross(Vector3.Cross(lightDirection, viewDirection), lightDirection);
            result.Normalize();
            return result;
        }
        /// <summary>
        /// Perspective along the Y axis: w' becomes y and y' becomes M22 * y + M42. With near 1 and
        /// far 3, M22 = 2 and M42 = -3, so y = 1 maps to -1 and y = 3 to 3 / 3 = 1.
        /// </summary>
        protected Matrix GetPerspective(float nearDist, float farDist)
        {
            Matrix result = Matrix.Identity;
            result.M11 = 1.0f;

            result.M22 = (farDist + nearDist) / (farDist - nearDist);
            result.M24 = 1.0f;

            result.M33 = 1.0f;

            result.M42 = -2.0f * farDist * nearDist / (farDist - nearDist);
            result.M44 = 0.0f;
            return result;
        }
        /// <summary>
        /// Same mapping as GetUnitCubeClipMatrix but with the offsets in the fourth row, the
        /// row-vector layout SlimDX uses; the matrix is both written to result and returned.
        /// </summary>
        protected Matrix CreateTransformToUnitCube(ref Vector3 min, ref Vector3 max, out Matrix result)
        {
            result = Matrix.Identity;
            result.M11 = 2 / (max.X - min.X);
            result.M22 = 2 / (max.Y - min.Y);
            result.M33 = 2 / (max.Z - min.Z);
            result.M41 = -(max.X + min.X) / (max.X - min.X);
            result.M42 = -(max.Y + min.Y) / (max.Y - min.Y);
            result.M43 = -(max.Z + min.Z) / (max.Z - min.Z);
            result.M44 = 1;

            return result;
        }

        /// <summary>
        /// Chooses a light view and projection for one light: a perspective warp when view and
        /// light directions differ enough, otherwise an orthographic fit, and stores View,
        /// Projection, zNear and zFar on the light.
        /// </summary>
        public void ComputeMatrix_LSPSM(RenderPanel renderpanel, int lightidx)
        {

            double n = 1.0f;

            Vector3 Max, Min;
            Matrix M;
            Matrix P;
            Vector3 V = Vector3.Normalize(-renderpanel.camera.Position);
            Vector3 L = Vector3.Normalize(-renderpanel.lightlist[lightidx].ObjectPosition);
            // vl is the cosine between the view and light directions; sinGamma follows from it.
            double vl = Vector3.Dot(V, L);
            double sinGamma = Math.Sqrt(1.0 - vl * vl);

            var frustum = ComputeViewFrustum(renderpanel);

            Vector3 ls = Vector3.Cross(L, V);
            Vector3 u = ComputeUpVector(V, L);

            Vector3 USM_Pos = renderpanel.camera.Position + renderpanel.lightlist[lightidx].ObjectPosition * 0.5f;

            // The rows hold ls, u and L component-wise, so transforming a point yields its
            // coordinates along those three axes.
            Matrix M2;
            M2 = Matrix.Identity;
            M2.M11 = ls.X;
            M2.M12 = u.X;
            M2.M13 = L.X;
            M2.M21 = ls.Y;
            M2.M22 = u.Y;
            M2.M23 = L.Y;
            M2.M31 = ls.Z;
            M2.M32 = u.Z;
            M2.M33 = L.Z;

            Vector3 T = Vector3.TransformCoordinate(USM_Pos, M2);

            // The translation is the negated basis coordinates of USM_Pos, putting that point at
            // the light-space origin.
            M2.M41 = -T.X;
            M2.M42 = -T.Y;
            M2.M43 = -T.Z;
            M = M2;

            Vector3 Eye = renderpanel.camera.GlobalPosition;

            var Result = Matrix.Identity;

            var viewFrustum = new Vector3[8];
            for (int i = 0; i < viewFrustum.Length; ++i)
            {
                viewFrustum[i] = Vector3.TransformCoordinate(frustum[i], M);
            }

            //视体空间
            ComputeBoundingBox(viewFrustum, out Min, out Max);

            // The warp is used when |vl| < 0.75, an angle above about 41 degrees between the view
            // and light directions.
            if (Math.Abs(vl) < 0.75)
            {
                //对于USM不能正常计算的情况下，试试LSPSM
                {
                    // With sinGamma 1 and distance 1: fTmp = 1, z_near = 5000, B / A = 5001, z =
                    // 5000 / (70.72 - 1) ≈ 71.7 and z_far ≈ 5071.7; z_near holds the depth span,
                    // and z becomes the light's near plane.
                    double fTmp = 1.0f / sinGamma * n;
                    double z_near = renderpanel.projectObject.propSequence.Propdata.SelfShadowDistance * 5000.0;
                    double A = -fTmp;
                    double B = -(fTmp + z_near * sinGamma);

                    double z = z_near / (System.Math.Sqrt(B / A) - 1);
                    double z_far = z + z_near;
                    renderpanel.lightlist[lightidx].zNear = (float)z;
                    renderpanel.lightlist[lightidx].zFar = (float)z_far;

                    // The light eye is moved back along u by z - n from the camera eye, so the
                    // warp's near plane falls near the camera.
                    USM_Pos = Eye - u * (float)(z - n);

                    M = Matrix.LookAtLH(USM_Pos, USM_Pos + L, u);

                    Result = GetPerspective((float)z, (float)z_far);

                    //重新计算视体空间
                    P = M * Result;
                    for (int i = 0; i < frustum.Length; ++i)
                    {
                        // The frustum points are moved through view and warp so the orthographic
                        // box can fit them in warped space.
                        frustum[i] = Vector3.TransformCoordinate(frustum[i], P);
                    }
                    //视体空间
                    ComputeBoundingBox(frustum, out Min, out Max);

                    P = Matrix.OrthoOffCenterLH(Min.X, Max.X, Min.Y, Max.Y, Min.Z, Max.Z);
                    // Result * P applies the warp first and then the fitted orthographic box.
                    P = Result * P;
                }
            }
            else
            {
                // The orthographic bounds shrink by the zoom rate; camera ZFar 10000 with distance
                // 1 gives 100, so a box from -500 to 500 in X becomes -5 to 5.
                float zoomrate = renderpanel.camera.ZFar / 100 / renderpanel.projectObject.propSequence.Propdata.SelfShadowDistance;
                float zFar = 10000 * renderpanel.projectObject.propSequence.Propdata.SelfShadowDistance;
                P = Matrix.OrthoOffCenterLH(Min.X / zoomrate, Max.X / zoomrate,
                    Min.Y / zoomrate, Max.Y / zoomrate, Min.Z, zFar);

                renderpanel.lightlist[lightidx].zNear = Min.Z;
                renderpanel.lightlist[lightidx].zFar = zFar;
            }
            renderpanel.lightlist[lightidx].View = M;
            renderpanel.lightlist[lightidx].Projection = P;
        }
        /// <summary>
        /// 当渲染器大小改变时
        /// </summary>
        /// <param name="screensize"></param>
        public virtual void ScreenSizeChanged(RenderPanel renderpanel, Size screensize)
        {

        }
        /// <summary>
        /// 设备丢失
        /// </summary>
        public virtual void LostDevice(RenderPanel renderpanel)
        {

        }
        /// <summary>
        /// 设备还原
        /// </summary>
        public virtual void ResetDevice(RenderPanel renderpanel)
        {

        }
        /// <summary>
        /// A state that holds device resources overrides this; the base holds none.
        /// </summary>
        public virtual void Dispose()
        {

        }
        /// <summary>
        /// RenderBase reads this; a state that reports camera editing stops camera blending while a
        /// camera object is active.
        /// </summary>
        public virtual bool CameraEditing { get { return false; } }
        /// <summary>
        /// When true and the camera does not follow the view, RenderBase skips camera blending and
        /// renders with the current camera only.
        /// </summary>
        public virtual bool ModelEditing { get { return false; } }
    }
}
