/*
 * Hosts a Direct3D 9 device inside a Windows Forms panel and ties together models, cameras,
 * lights, effects, physics and on-screen controls for the 3D editor view. Initialize builds all of
 * it, and mouse input goes either to the current RenderPanelState or to bone and camera drag
 * handlers. Every drag snapshots motions on press (TempMotionStart, TempCameraStart), converts
 * pixel deltas through the GetModifiers helpers and writes temporary motion via
 * TempMotionActiveBones or TempCamera. Update, Render and device resets share RenderLockObject.
 * Changes to the static pp parameters take effect through OnLostDevice, which releases
 * default-pool resources, resets the device and rebuilds them in OnResetDevice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using BulletSharp;

namespace MikuMikuMoving
{
    /// <summary>
    /// Panel whose window handle becomes the Direct3D device window. The parameterless constructor
    /// does nothing, so Initialize must run before any other member: nearly every field stays null
    /// until then. Dispose checks state for null to tell whether that setup finished.
    /// </summary>
    internal class RenderPanel : Panel
    {
        #region define

        //最大カメラ距離
        internal const float MaxCameraRadius = 50000.0f;
        //線形補間するカメラの距離
        internal const float LinerCameraRadius = 3000.0f;
        //ボーン操作速度
        internal const float BoneOperateSpeed = 40.0f;
        //カメラ操作速度
        internal const float CameraOperateSpeed = 12.0f;
        //ライト数
        internal const int LigthCount = 3;

        #region dll

        /// <summary>
        /// Native block copy between two unmanaged pointers.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] uint Length);

        #endregion

        #endregion

        #region variable

        //デバイス
        private Direct3D direct3D = null;
        /// <summary>
        /// The single Direct3D 9 device. Every texture, effect and control in this panel is created
        /// on it, and OnLostDevice resets it in place rather than recreating it.
        /// </summary>
        private Device device = null;
        /// <summary>
        /// Static, so one set of present parameters is shared by every panel.
        /// ChangeRenderParameters, ChangeTarget, ChangePresentInterval, UpdateSettings and
        /// ChangeScreenSize edit it and then call OnLostDevice, whose device.Reset(pp) applies the
        /// change.
        /// </summary>
        public static PresentParameters pp;
        public static PresentParameters saved_pp;
        /// <summary>
        /// Highest sample count that passed the capability check in Initialize, or None.
        /// </summary>
        internal MultisampleType MultiSample;
        /// <summary>
        /// Quality index paired with MultiSample; Initialize stores the reported level count minus
        /// one.
        /// </summary>
        internal int MultisampleQuality;

        //合成用のテクスチャ / サーフェイス
        public Texture RenderPictureSurface = null;

        //カメラ
        public Texture CameraTexture = null;
        //ワイヤーフレームレンダリングをするか
        public bool WireFrame = false;
        //デプスバッファのフォーマット
        internal Format DepthFormat { get; private set; }

        //デバイスが失われました
        public bool deviceLost = false;

        //クリックされたときのポインタ
        internal Point mouseDownPos { get; set; }
        /// <summary>
        /// Pixel shader version reported by the device caps. PixelShaderVersion starts as a clone
        /// of it and may later be set to something else.
        /// </summary>
        public Version SupportedPixelShaderVersion { get; private set; }
        //使用できる最高のピクセルシェーダー
        public Version pixelShaderVersion { get; private set; }
        //浮動小数点テクスチャ型
        public Format FloatingTextureFormat { get; private set; }

        //セルフシャドウの有無
        public bool SelfShadow { get; protected set; }
        //セルフシャドウマップのサイズ
        public int SelfShadowSize { get; protected set; }

        //色調補正の有無
        public bool ColorCompensation { get; protected set; }

        public bool IsDrawBone { get; set; }
        public bool AntiArias { get; set; }
        public bool NeedUpdateLocus { get; set; }
        public float EdgeWidth { get; set; }
        public Color4 BackgroundColor { get; set; }
        public double StartPlayTime { get; set; }
        /// <summary>
        /// Modifier key remembered during a drag. The GetModifiers helpers compare it with the keys
        /// now held and re-anchor the drag on any change; MouseEnter resets it to 0.
        /// </summary>
        internal ConsoleModifiers modifiers { get; set; }

        //マウスの状態
        internal long previousTime;
        /// <summary>
        /// Stopwatch timestamps of this and the previous Update call.
        /// </summary>
        internal long currentTime;
        internal bool NeedRefreshSequencePanel;
        /// <summary>
        /// Pointer position in the range -1..1 on both axes (Y up) plus play time. MouseData
        /// follows every move; the button-specific ones are taken on the matching press.
        /// </summary>
        public MouseDownData MouseData;
        public MouseDownData LeftMouseData;
        public MouseDownData RightMouseData;
        public MouseDownData MiddleMouseData;

        #region physics

        /// <summary>
        /// Physics world shared by all characters. ChangePhysicsContext swaps it for a soft-body or
        /// plain dynamics context.
        /// </summary>
        internal PhysicsContext physics = null;
        internal PhysicsState PhysicsState = null;

        //CPUSkinning＋SoftBody版
        protected bool EnableSoftBody = false;

        #endregion

        #region kinect

        internal Kinect kinect = null;
        internal KinectDialog kinectDialog = null;

        #endregion

        #region project

        //ロードされたモデルファイルのリスト
        public List<ModelObject> modellist = null;
        //ロードされたモデルファイルの辞書 IDがキー
        public Dictionary<int, ModelObject> modelDic = null;
        //ロードされたモデルファイルの辞書 ファイル名がキー
        public Dictionary<string, ModelObject> modelNameDic = null;
        /// <summary>
        /// Second list of scene objects. The per-frame update paths (Update, UpdateModelBones)
        /// iterate this list, while UpdatePhysics and the device reset paths use modellist; the Add
        /// methods append to both.
        /// </summary>
        public List<ModelObject> exmodellist = null;
        //キャラクタのリスト
        public List<ModelObject> characterlist = null;
        //アクセサリのリスト
        public List<ModelObject> accessorylist = null;
        //エフェクトのリスト
        public List<ModelObject> effectobjlist = null;
        //字幕
        public CaptionManager CaptionManager = null;
        //プラグイン
        public PluginManager PluginManager = null;
        public List<ModelObject> zSortedModelList = null;

        #endregion

        #region global


        //トゥーンテクスチャとその色
        internal Texture[] toonTextures;
        /// <summary>
        /// Colour of the bottom-left pixel of each toon bitmap, one entry per toonTextures slot.
        /// </summary>
        internal Color4[] ToonColors;

        //デフォルトエフェクトファイル
        internal ModelRenderEffectData defaultCharacterEffect = null;
        /// <summary>
        /// Default effects used when a model has no effect of its own; UpdatePixelShaderVersion
        /// replaces both to match PixelShaderVersion.
        /// </summary>
        internal AccRenderEffectData defaultAccessoryEffect = null;

        //カメラ深度情報取得用エフェクトファイル
        internal Effect CameraDepthEffect;

        #endregion

        #region camera

        /// <summary>
        /// Single project and filter objects set by AddProjectObject and AddFilterObject.
        /// ClearProjectData adds them back to the lists after clearing.
        /// </summary>
        internal ProjectObject projectObject;
        internal FilterObject filterObject = null;
        /// <summary>
        /// ClearProjectData never removes entry 0, and the CameraObject property indexes this list
        /// with cameraObjIndex, so the list must stay non-empty.
        /// </summary>
        public List<CameraObject> cameralist = null;
        protected int cameraObjIndex = 0;
        internal SequenceMode sequenceMode = SequenceMode.Edit;

        #endregion

        #region light

        /// <summary>
        /// Light objects in slot order. Entry i decides whether DepthBufferTexture[i] is created.
        /// </summary>
        public List<LightObject> lightlist = null;
        protected int lightObjIndex = 0;

        //ライトの数だけ
        public Vector3[] lightPosition = null;
        /// <summary>
        /// Arrays of length LigthCount filled with defaults in Initialize. GetThmbnail passes
        /// direction, diffuse, ambient and specular to the default character effect.
        /// </summary>
        public Vector3[] lightDirection = null;
        public Color3[] lightDiffuse = null;
        public Color3[] lightAmbient = null;
        public Color3[] lightSpecular = null;
        public Color3[] lightAccessoryDiffuse = null;
        public Color3[] lightAccessoryAmbient = null;
        public bool[] lightEnable = null;

        #endregion

        #region screen

        /// <summary>
        /// Ground grid and axis lines, toggled through ShowGroundAndAxis.
        /// </summary>
        internal GroundLine groundline = null;
        internal XYZControl xyzControl = null;
        internal CameraMarkerControl cameraMarker = null;
        /// <summary>
        /// Screen controls registered with AddControl; ChangeScreenSize and Dispose walk this list.
        /// </summary>
        internal List<ScreenControl> controls = null;
        internal BackgroundImageScreenControl backgroundImageControl = null;
        internal BackgroundMovieScreenControl backgroundMovieControl = null;

        /// <summary>
        /// Model whose bones the handle and axis buttons act on; most edit methods do nothing while
        /// it is null.
        /// </summary>
        internal ModelObject activeModel;
        internal ScreenControl activeControl;
        internal ImageScreenControl zoomControl;
        internal ImageScreenControl moveControl;
        /// <summary>
        /// Its Mode chooses whether drag axes are mapped through xyzControl.LocalTransformMatrix
        /// (local) or used as world axes (global).
        /// </summary>
        internal BoneAxisModeButton boneAxisModeButton;
        internal ScreenLabelControl informationLabelControl;
        /// <summary>
        /// Bone rotate and move buttons. UpdateBoneControl enables them from the flags of the
        /// selected bones, and SetSequenceMode shows them only in edit mode.
        /// </summary>
        private BoneOperationScreenControl xAxisAngleControl;
        private BoneOperationScreenControl yAxisAngleControl;
        private BoneOperationScreenControl zAxisAngleControl;
        private BoneOperationScreenControl xAxisMoveControl;
        private BoneOperationScreenControl yAxisMoveControl;
        private BoneOperationScreenControl zAxisMoveControl;
        /// <summary>
        /// Camera buttons, shown only in camera mode. The target-angle buttons share grid cells
        /// with the bone angle buttons, which SetSequenceMode hides whenever these are shown.
        /// </summary>
        private BoneOperationScreenControl xCameraAngleControl;
        private BoneOperationScreenControl yCameraAngleControl;
        private BoneOperationScreenControl zCameraAngleControl;
        private BoneOperationScreenControl xTargetAngleControl;
        private BoneOperationScreenControl yTargetAngleControl;
        private BoneOperationScreenControl zTargetAngleControl;
        private BoneOperationScreenControl xCameraMoveControl;
        private BoneOperationScreenControl yCameraMoveControl;
        private BoneOperationScreenControl zCameraMoveControl;
        /// <summary>
        /// Handle drawn on the target bone. UpdateSettings can replace it with another handle type,
        /// so every event wiring made in Initialize is repeated there.
        /// </summary>
        internal BoneHandleControl boneHandle;
        public BoneToolTip boneToolTip;
        private BoneHandleType BoneHandleType;
        /// <summary>
        /// Set by zoomControl or moveControl on mouse down and cleared on mouse up; their move
        /// handlers only act while it matches.
        /// </summary>
        internal EditorActionType editorAction;

        #endregion

        #region render

        /// <summary>
        /// While true, Update and Render skip their work; effect reloading sets it around the load.
        /// </summary>
        public bool StopUpdate { get; set; }
        public Camera camera;
        /// <summary>
        /// Current interaction state. Mouse events, Update, Render and device reset are forwarded
        /// to it. Replace it only through ChangeState so that End and Start run.
        /// </summary>
        public RenderPanelState state;
        public SlimDX.Direct3D9.Font DxFont;

        /// <summary>
        /// effectEnable is the flag rendering reads. The EnableEffects setter only writes
        /// NextEffectEnable, and Update copies it across at the start of a frame, inside the lock.
        /// </summary>
        private bool effectEnable;
        private bool NextEffectEnable = false;
        private WaitingDialog waitingDlg;

        //シェーダーエフェクトのリスト
        internal List<EffectObject> shaderEffectList;

        #endregion

        //パフォーマンス表示用
        public Stopwatch watch = new Stopwatch();

        #region effect
        /// <summary>
        /// Created in Initialize while the default effects are still null; UpdatePixelShaderVersion
        /// fills them in right afterwards.
        /// </summary>
        internal RenderData characterRenderData = null;
        //読み込まれているMikuMikuファイルのリスト
        internal List<MikuMikuEffect> effectList = null;
        internal List<EffectObject> postEffectList = null;
        //オフスクリーンレンダリングされたシェーダーのリスト
        internal List<OffscreenRenderTarget> offscreenList = null;
        internal ScreenRectangle screenRectObj;

        /// <summary>
        /// Released on device loss and on disposal.
        /// </summary>
        internal MMESurface currentSurface;
        public Include include;

        //深度リスト
        internal DepthRenderEffectData DepthBufferEffect = null;
        internal DepthRenderEffectData DepthBufferEffect_2_0 = null;
        /// <summary>
        /// Extra render target of shadow size, allocated only when soft self shadow is on and a
        /// floating-point format is available.
        /// </summary>
        internal Texture DepthBufferTmpTexture;
        internal Texture[] DepthBufferTexture = null;
        /// <summary>
        /// Four normalised weights computed in Initialize; stays null when no floating-point render
        /// target format exists.
        /// </summary>
        internal float[] aWeights;
        /// <summary>
        /// Depth stencil sized to SelfShadowSize, used with the shadow depth textures in place of
        /// the back buffer's depth buffer.
        /// </summary>
        internal Surface DepthBufferDepthStencil;

        private bool softSelfShadow = false;
        private bool translucently = false;
        private bool fullscreen = false;
        private bool poseHandle = false;
        /// <summary>
        /// Name of the camera chosen through CameraToScreen, or null.
        /// </summary>
        private string screencamera = null;

        internal Texture WhiteTexture = null;
        internal Texture DepthNormalTexture;
        internal Texture SelfShadowTexture;
        internal Surface DepthNormalDepthStencil;

        /// <summary>
        /// Back-buffer-sized render target for colour correction. EnableColorCompensation keeps it
        /// while filtering is on or more than one camera exists.
        /// </summary>
        internal Texture ColorCompTexture;
        internal Effect ColorCompEffect;

        public cylelorSprite sprite = null;
        public Line line = null;
        public Locus locus = null;

        /// <summary>
        /// Set when TempMotionStart or TempCameraStart snapshots motion; cleared by
        /// ClearTemporaryMotion and ClearCameraTemporaryMotion.
        /// </summary>
        public bool TempMotionStarted = false;

        /// <summary>
        /// Setting it rebuilds DepthBufferTmpTexture inside RenderLockObject, so the swap cannot
        /// interleave with Update or Render, which take the same lock.
        /// </summary>
        public bool SoftSelfShadow
        {
            get { return softSelfShadow; }
            set 
            {
                lock (RenderLockObject)
                {
                    softSelfShadow = value;
                    UpdateSoftShadow();
                }
            }
        }

        #endregion

        #region event

        //ボーン操作にとってリストの選択状態が変更されたイベント
        public event EventHandler UpdateBoneSelected;

        //ボーン操作でModelObjectのGUIの更新を必要とするイベント
        public event EventHandler UpdateBone;

        //カメラ操作でCameraObjectのGUIの更新を必要とするイベント
        public event EventHandler UpdateCamera;

        //プロジェクト操作でGUIの更新を必要とするイベント
        public event EventHandler UpdateProject;

        //色調補正操作でGUIの更新を必要とするイベント
        public event EventHandler UpdateFilter;

        //ライト操作でGUIの更新を必要とするイベント
        public event EventHandler UpdateLight;

        //画面全体でGUIの更新を必要とするイベント
        public event EventHandler ClearControlSelections;

        //画面全体でGUIの更新を必要とするイベント
        public event EventHandler UpdateGUI;

        //Pushundoを実行する必要があるイベント
        public event ControlEventHandler PushUndo;
        /// <summary>
        /// SetCurrentUndo and ClearUndo are raised by OnSetCurrentUndo and OnClearUndo with this
        /// panel as the event's control.
        /// </summary>
        public event ControlEventHandler SetCurrentUndo;
        public event ControlEventHandler ClearUndo;

        public event EventHandler StartKinectCapturing;

        public event EventHandler UpdateEffect;
        public event DebugEffectHandler DebugCommandProcessing;

        //モーションレイヤーが追加されたとき
        public event MotionLayerEventHandler AddMotionLayer;

        //その他更新
        public event EventHandler Changed;

        #endregion

        #endregion

        #region initialize

        /// <summary>
        /// All setup is left to Initialize.
        /// </summary>
        public RenderPanel()
        {
        }

        /// <summary>
        /// Builds the device and everything on it, in dependency order. It probes device
        /// capabilities, fills the present parameters and creates the device. Then come shader
        /// effects, toon textures, drawing helpers, camera and lights, and the default effects via
        /// the PixelShaderVersion setter. A first OnResetDevice pass, physics, model lists and the
        /// screen controls with their mouse wiring follow. If Direct3D or the device cannot be
        /// created it shows a message and returns early, leaving state null.
        /// </summary>
        public void Initialize(string fontfamilyname)
        {
            this.Font = new System.Drawing.Font(fontfamilyname, 20f);

            BackgroundColor = new Color4(Color.White);

            //D3D9オブジェクトの作成 
            this.AllowDrop = true;

            EdgeWidth = 1.0f;
            IsDrawBone = true;
            onResizing = false;
            ShowRigidBody = false;
            StopUpdate = false;
            ShowKinectPlayer = true;

            EnableVertexColor = true;
            EnableNormalMap = true;

            Anisotropic = false;

            try
            {
                // When the DirectX 9 runtime is missing, construction throws
                // Direct3DX9NotFoundException and the method returns with device still null.
                direct3D = new Direct3D();
            }
            catch (Direct3DX9NotFoundException)
            {
                MessageBox.Show(this, Properties.Resources.DirectX9NotFoundMessage, Properties.Resources.ErrorCaption, 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            //アダプタを取得
            AdapterInformation adapterInformation = null;
            // The device type is chosen by trying hardware, then reference, then software, each
            // checked in windowed mode against the current display format. If none passes, a
            // Direct3D9Exception is thrown instead of returning.
            DeviceType devType = DeviceType.Hardware;
            adapterInformation = direct3D.Adapters.DefaultAdapter;

            //ハードウェアTnLか、
            //シェーダ対応のHAL初期化
            if (direct3D.CheckDeviceType(adapterInformation.Adapter, DeviceType.Hardware, adapterInformation.CurrentDisplayMode.Format,
                adapterInformation.CurrentDisplayMode.Format, true))
            {
                devType = DeviceType.Hardware;
            }
            //シェーダ対応のRef初期化
            else if (direct3D.CheckDeviceType(adapterInformation.Adapter, DeviceType.Reference, adapterInformation.CurrentDisplayMode.Format,
                adapterInformation.CurrentDisplayMode.Format, true))
            {
                devType = DeviceType.Reference;
            }
            //ソフトウェア初期化
            else if (direct3D.CheckDeviceType(adapterInformation.Adapter, DeviceType.Software, adapterInformation.CurrentDisplayMode.Format,
                adapterInformation.CurrentDisplayMode.Format, true))
            {
                devType = DeviceType.Software;
            }
            else
            {
                throw new Direct3D9Exception(Properties.Resources.DirectXInitFailedMessage);
            }

            //デバイスの能力取得
            Capabilities devCaps = direct3D.GetDeviceCaps(adapterInformation.Adapter, devType);

            //頂点処理をハードウェアかソフトウェアのどちらで行うか
            //ハードウェアTnL初期化　VertexFog
            CreateFlags Flags;
            // Hardware vertex processing only when the caps report hardware transform and
            // lighting; otherwise vertices are processed on the CPU.
            if ((((int)devCaps.DeviceCaps) & (int)DeviceCaps.HWTransformAndLight) != 0)
            {
                Flags = CreateFlags.HardwareVertexProcessing;
            }
            else
            {
                Flags = CreateFlags.SoftwareVertexProcessing;
            }

            //ピクセルシェーダーのバージョンを取得
            SupportedPixelShaderVersion = devCaps.PixelShaderVersion;

            #region float texture

            // Picks the widest floating-point render-target texture format the device accepts:
            // four 32-bit floats, else four 16-bit floats, else plain 8-bit ARGB. Elsewhere in
            // this class A8R8G8B8 in this field means no floating-point format is available.
            if (direct3D.CheckDeviceFormat(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                Usage.RenderTarget, SlimDX.Direct3D9.ResourceType.Texture, Format.A32B32G32R32F))
            {
                FloatingTextureFormat = Format.A32B32G32R32F;
            }
            else if (direct3D.CheckDeviceFormat(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                Usage.RenderTarget, SlimDX.Direct3D9.ResourceType.Texture, Format.A16B16G16R16F))
            {
                FloatingTextureFormat = Format.A16B16G16R16F;
            }
            else
            {
                FloatingTextureFormat = Format.A8R8G8B8;
            }

            #endregion

            #region anisotropic

            // Anisotropic filtering counts as available if either the minification or the
            // magnification cap is set; without it the maximum level is 1.
            if ((devCaps.TextureFilterCaps & (TextureFilterCaps.MinAnisotropic | TextureFilterCaps.MagAnisotropic)) > 0)
            {
                CanAnisotropic = true;
                AnisotropicMaxLevel = devCaps.MaxAnisotropy;
            }
            else
            {
                CanAnisotropic = false;
                AnisotropicMaxLevel = 1;
            }

            #endregion

            // Builds four weights exp(-k²/50) for k = 0..3 and divides each by twice their sum, so
            // the weights counted twice add up to 1. Raw values are 1, 0.980, 0.923 and 0.835;
            // twice their sum is 7.477; the stored weights are about 0.134, 0.131, 0.123 and
            // 0.112.
            if (FloatingTextureFormat != Format.A8R8G8B8)
            {
                aWeights = new float[4];
                float sum = 0.0f;
                for (int k = 0; k < aWeights.Length; ++k)
                {
                    float fl = (float)k;
                    aWeights[k] = (float)System.Math.Exp(-0.5f * (fl * fl) / 25.0f);
                    sum += 2.0f * aWeights[k];
                }

                for (int k = 0; k < aWeights.Length; ++k)
                {
                    aWeights[k] /= sum;
                }
            }

            #region Z

            //Zバッファのフォーマットを決める
            //深さ+ステンシルに対応
            if (direct3D.CheckDeviceFormat(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                Usage.DepthStencil, SlimDX.Direct3D9.ResourceType.Surface, Format.D24S8))
            {
                // D24S8 (24-bit depth, 8-bit stencil) is used when the device accepts it as a
                // depth-stencil surface, with depth-only D16 as the fallback. EnableSelfShadow and
                // GetThmbnail still create D24S8 surfaces directly.
                DepthFormat = Format.D24S8;
            }
            //深さのみ対応
            else
            {
                DepthFormat = Format.D16;
            }

            #endregion

            #region Multisample

            // アンチエイリアスのサポートチェック
            MultisampleQuality = 1;
            // Tries sample counts from eight down to two and keeps the first the device accepts
            // for a windowed back buffer. Each check overwrites MultisampleQuality with the number
            // of quality levels it reports.
            MultiSample = MultisampleType.None;

            if (direct3D.CheckDeviceMultisampleType(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                true, MultisampleType.EightSamples, out MultisampleQuality))
            {
                MultiSample = MultisampleType.EightSamples;
            }
            else if (direct3D.CheckDeviceMultisampleType(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                true, MultisampleType.SevenSamples, out MultisampleQuality))
            {
                MultiSample = MultisampleType.SevenSamples;
            }
            else if (direct3D.CheckDeviceMultisampleType(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                true, MultisampleType.SixSamples, out MultisampleQuality))
            {
                MultiSample = MultisampleType.SixSamples;
            }
            else if (direct3D.CheckDeviceMultisampleType(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                true, MultisampleType.FiveSamples, out MultisampleQuality))
            {
                MultiSample = MultisampleType.FiveSamples;
            }
            else if (direct3D.CheckDeviceMultisampleType(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                true, MultisampleType.FourSamples, out MultisampleQuality))
            {
                MultiSample = MultisampleType.FourSamples;
            }
            else if (direct3D.CheckDeviceMultisampleType(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                true, MultisampleType.ThreeSamples, out MultisampleQuality))
            {
                MultiSample = MultisampleType.ThreeSamples;
            }
            else if (direct3D.CheckDeviceMultisampleType(adapterInformation.Adapter, devType, adapterInformation.CurrentDisplayMode.Format,
                true, MultisampleType.TwoSamples, out MultisampleQuality))
            {
                MultiSample = MultisampleType.TwoSamples;
            }

            // Quality indices run from 0 to the level count minus one, so this picks the highest:
            // a reported count of 4 becomes quality 3.
            MultisampleQuality--;

            #endregion

            //presentパラメータのセット
            pp = new PresentParameters
            {
                BackBufferFormat = adapterInformation.CurrentDisplayMode.Format,   //バックバッファのフォーマット
                BackBufferCount = 1,             //バックバッファの数
                BackBufferWidth = this.Width,                    //バックバッファの幅
                BackBufferHeight = this.Height,                   //バックバッファの高さ
                Multisample = MultiSample,
                MultisampleQuality = MultisampleQuality,
                SwapEffect = SwapEffect.Discard,               //primary surfaceのスワップ方法を定義する値．Zバッファ構成を変更した場合にはDISCARDDする．               
                EnableAutoDepthStencil = true,//アプリケーションがz バッファを管理するか
                AutoDepthStencilFormat = DepthFormat, //バックバッファの深度フォーマット
                PresentFlags = PresentFlags.DiscardDepthStencil,//depth-stencil バッファを現在のバックバッファで使う
                PresentationInterval = PresentInterval.One,   //バックバッファの表示タイミング，モニタの垂直走査に同期する
                Windowed = true,                    //ウィンドウモードならtrue
                DeviceWindowHandle = this.Handle   //描画するウィンドウのハンドル
            };

            //Deviceを生成する
            try
            {
                // The device is created on adapter 0 with the panel's handle as focus window. On
                // failure it reports and returns before state is assigned, which is what Dispose
                // later tests.
                device = new Device(direct3D, 0, devType, this.Handle, Flags, pp);
            }
            catch (Direct3D9Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.DirectXInitFailedMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Editing is the initial interaction state.
            state = new RenderPanelEditingState();

            cameralist = new List<CameraObject>();
            cameraObjIndex = 0;

            lightlist = new List<LightObject>();
            lightObjIndex = 0;

            // Include handler used when compiling the embedded shadow, depth and default render
            // effects.
            include = new IncludeEffectFxh();
            // Both builds of the shadow depth effect are compiled from embedded resources up
            // front; OnLostDevice and OnResetDevice service both of them.
            DepthBufferEffect = new DepthRenderEffectData(Effect.FromMemory(device, Properties.Resources.DepthShadow, null, include, null, ShaderFlags.None));
            DepthBufferEffect_2_0 = new DepthRenderEffectData(Effect.FromMemory(device, Properties.Resources.DepthShadow_2_0, null, include, null, ShaderFlags.None));

            CameraDepthEffect = Effect.FromMemory(device, Properties.Resources.CamDepthShadow, null, include, null,
                ShaderFlags.None);

            // One shadow depth texture slot per light; EnableSelfShadow creates the textures
            // later.
            DepthBufferTexture = new Texture[LigthCount];
            SelfShadow = false;
            SelfShadowSize = 2048;
            shaderEffectList = new List<EffectObject>();

            #region effect

            effectList = new List<MikuMikuEffect>();
            postEffectList = new List<EffectObject>();
            offscreenList = new List<OffscreenRenderTarget>();
            screenRectObj = new ScreenRectangle(Device);

            #endregion

            #region toon texture

            // Loads the ten embedded toon bitmaps. Each is converted to image-file bytes with
            // ImageConverter so Texture.FromMemory can decode it, and its bottom-left pixel colour
            // is kept in ToonColors.
            toonTextures = new Texture[10];
            ToonColors = new Color4[10];

            System.Drawing.ImageConverter ic = new System.Drawing.ImageConverter();
            for (int i = 0; i < 10; i++)
            {
                //トゥーンテクスチャ作成
                System.Drawing.Bitmap toonbitmap;
                switch (i)
                {
                    case 0:
                        toonbitmap = Properties.Resources.toon01;
                        break;
                    case 1:
                        toonbitmap = Properties.Resources.toon02;
                        break;
                    case 2:
                        toonbitmap = Properties.Resources.toon03;
                        break;
                    case 3:
                        toonbitmap = Properties.Resources.toon04;
                        break;
                    case 4:
                        toonbitmap = Properties.Resources.toon05;
                        break;
                    case 5:
                        toonbitmap = Properties.Resources.toon06;
                        break;
                    case 6:
                        toonbitmap = Properties.Resources.toon07;
                        break;
                    case 7:
                        toonbitmap = Properties.Resources.toon08;
                        break;
                    case 8:
                        toonbitmap = Properties.Resources.toon09;
                        break;
                    case 9:
                        toonbitmap = Properties.Resources.toon10;
                        break;
                    default:
                        toonbitmap = Properties.Resources.toon01;
                        break;
                }
                byte[] btoon = (byte[])ic.ConvertTo(toonbitmap, typeof(byte[]));
                toonTextures[i] = Texture.FromMemory(device, btoon);
                // GetPixel(0, Height - 1) reads the bottom-left pixel of the bitmap.
                Color col = toonbitmap.GetPixel(0, toonbitmap.Height - 1);
                ToonColors[i] = new Color4(col);
            }

            #endregion

            groundline = new GroundLine(device);
            sprite = new cylelorSprite(device, this.Size);
            line = new Line(device);
            DxFont = new SlimDX.Direct3D9.Font(device, new System.Drawing.Font(Properties.Resources.FontFamilyName, 16, FontStyle.Bold));

            locus = new Locus(device);

            // ZNear is fixed at 1 here; UpdateSettings later replaces both clip planes from
            // settings.
            camera = new Camera();
            camera.ZNear = 1f;
            camera.ZFar = Settings.DefaultFarPlane;
            camera.WindowSize = new Size(this.Width, this.Height);

            lightPosition = new Vector3[LigthCount];
            lightDirection = new Vector3[LigthCount];
            lightDiffuse = new Color3[LigthCount];
            lightAmbient = new Color3[LigthCount];
            lightSpecular = new Color3[LigthCount];
            lightEnable = new bool[LigthCount];

            lightAccessoryDiffuse = new Color3[LigthCount];
            lightAccessoryAmbient = new Color3[LigthCount];

            // Fills every light slot with the LightInfo defaults; accessory diffuse starts as full
            // white.
            for (int i = 0; i < LigthCount; i++)
            {
                lightDiffuse[i] = LightInfo.DefaultDiffuse;
                lightAmbient[i] = LightInfo.DefaultAmbient;
                lightSpecular[i] = LightInfo.DefaultSpecular;
                lightAccessoryDiffuse[i] = new Color3(1f, 1f, 1f);
                lightAccessoryAmbient[i] = LightInfo.DefaultAccessoryAmbient;
            }

            // Must exist before the PixelShaderVersion assignment below, because that setter runs
            // UpdatePixelShaderVersion, which stores the newly built default effects into this
            // object.
            characterRenderData = new RenderData(device, this, camera, lightlist, defaultCharacterEffect, defaultAccessoryEffect);

            // Assigning the property, not the field, compiles the default character and accessory
            // effects for this shader version. OnResetDevice a few lines down calls OnResetDevice
            // on those effects, so this line has to come first.
            PixelShaderVersion = (Version)SupportedPixelShaderVersion.Clone();

            System.Drawing.ImageConverter imageConveter = new System.Drawing.ImageConverter();
            byte[] btexture = (byte[])imageConveter.ConvertTo(Properties.Resources.White, typeof(byte[]));
            WhiteTexture = Texture.FromMemory(Device, btexture);

            // First reset pass. modellist and filterObject are still null and their guards skip
            // them. With SelfShadow false, no shadow textures are created yet and lightlist is not
            // indexed.
            OnResetDevice(true);

            //DynamicsWorldを作る
            physics = new DynamicsPhysicsContext();

            //デバッグ描画をセットする
            PhysicsDebugDraw pdd = new PhysicsDebugDraw(device);
            // Debug drawing shows wireframe shapes, constraints and constraint limits;
            // ChangePhysicsContext repeats this for every new world.
            pdd.DebugMode = DebugDrawModes.DrawWireframe | DebugDrawModes.DrawConstraints | DebugDrawModes.DrawConstraintLimits;
            physics.World.DebugDrawer = pdd;

            modellist = new List<ModelObject>();
            modelDic = new Dictionary<int, ModelObject>();
            modelNameDic = new Dictionary<string, ModelObject>();
            exmodellist = new List<ModelObject>();
            zSortedModelList = new List<ModelObject>();
            characterlist = new List<ModelObject>();
            accessorylist = new List<ModelObject>();
            effectobjlist = new List<ModelObject>();

            // Loads the camera mesh shared by all camera objects; Dispose releases it through
            // CameraObject.CameraMesh.
            CameraObject.LoadCameraMesh(device);

            xyzControl = new XYZControl(device);
            cameraMarker = new CameraMarkerControl(device);
            controls = new List<ScreenControl>();

            // Two 32×32 icons docked top-right, with the zoom icon 32 pixels in from the move
            // icon. Both hide while the mouse is not over them.
            zoomControl = new ImageScreenControl(device, Properties.Resources.ModelZoom, 32, 0, 0, 32, 32, ScreenDock.TopRight);
            zoomControl.MouseHide = true;
            AddControl(zoomControl);

            moveControl = new ImageScreenControl(device, Properties.Resources.ScreenMove, 0, 0, 0, 32, 32, ScreenDock.TopRight);
            moveControl.MouseHide = true;
            AddControl(moveControl);

            BoneMarkerControl.Initialize(device);

            backgroundImageControl = new BackgroundImageScreenControl(device, this.Size);
            backgroundMovieControl = new BackgroundMovieScreenControl(device, this.Size);

            // Starts in local-axis mode. Hovering it shows the xyzControl gizmo and hides the bone
            // handle, as hovering the axis buttons does.
            boneAxisModeButton = new BoneAxisModeButton(device, 0, 64, 0, 96, 32, ScreenDock.BottomRight);
            AddControl(boneAxisModeButton);
            boneAxisModeButton.Mode = BoneAxisMode.Local;
            boneAxisModeButton.MouseEnter += new MouseEventHandler(boneMotionControl_MouseEnter);
            boneAxisModeButton.MouseLeft += new MouseEventHandler(boneMotionControl_MouseLeft);

            // The six bone buttons form a grid of 32-pixel cells from the bottom-right corner: X,
            // Y, Z at offsets 64, 32, 0, rotation on the row at 32 and movement on the row at 0.
            // Each MouseMove converts the screen cursor to client coordinates and forwards it to
            // the matching axis method.
            xAxisAngleControl = new BoneOperationScreenControl(device, Properties.Resources.XRote, Properties.Resources.XRote_Disable,
                Properties.Resources.XRote_Over, 64, 32, 0, 32, 32, ScreenDock.BottomRight);
            xAxisAngleControl.MouseHide = true;
            AddControl(xAxisAngleControl);
            xAxisAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.XAxisRote(this.PointToClient(Control.MousePosition)); };
            // Adds the hover and temporary-motion wiring shared by all six bone buttons.
            SetMotionAngleOperationScreenControlEvents(xAxisAngleControl);

            yAxisAngleControl = new BoneOperationScreenControl(device, Properties.Resources.YRote, Properties.Resources.YRote_Disable,
                Properties.Resources.YRote_Over, 32, 32, 0, 32, 32, ScreenDock.BottomRight);
            yAxisAngleControl.MouseHide = true;
            AddControl(yAxisAngleControl);
            yAxisAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.YAxisRote(this.PointToClient(Control.MousePosition)); };
            SetMotionAngleOperationScreenControlEvents(yAxisAngleControl);

            zAxisAngleControl = new BoneOperationScreenControl(device, Properties.Resources.ZRote, Properties.Resources.ZRote_Disable,
                 Properties.Resources.ZRote_Over, 0, 32, 0, 32, 32, ScreenDock.BottomRight);
            zAxisAngleControl.MouseHide = true;
            AddControl(zAxisAngleControl);
            zAxisAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.ZAxisRote(this.PointToClient(Control.MousePosition)); };
            SetMotionAngleOperationScreenControlEvents(zAxisAngleControl);

            xAxisMoveControl = new BoneOperationScreenControl(device, Properties.Resources.XMove, Properties.Resources.XMove_Disable,
                Properties.Resources.XMove_Over, 64, 0, 0, 32, 32, ScreenDock.BottomRight);
            xAxisMoveControl.MouseHide = true;
            AddControl(xAxisMoveControl);
            xAxisMoveControl.MouseMove += delegate(object o, MouseEventArgs e) { this.XAxisMove(this.PointToClient(Control.MousePosition)); };
            SetMotionAngleOperationScreenControlEvents(xAxisMoveControl);

            yAxisMoveControl = new BoneOperationScreenControl(device, Properties.Resources.YMove, Properties.Resources.YMove_Disable,
                Properties.Resources.YMove_Over, 32, 0, 0, 32, 32, ScreenDock.BottomRight);
            yAxisMoveControl.MouseHide = true;
            AddControl(yAxisMoveControl);
            yAxisMoveControl.MouseMove += delegate(object o, MouseEventArgs e) { this.YAxisMove(this.PointToClient(Control.MousePosition)); };
            SetMotionAngleOperationScreenControlEvents(yAxisMoveControl);

            zAxisMoveControl = new BoneOperationScreenControl(device, Properties.Resources.ZMove, Properties.Resources.ZMove_Disable,
                Properties.Resources.ZMove_Over, 0, 0, 0, 32, 32, ScreenDock.BottomRight);
            zAxisMoveControl.MouseHide = true;
            AddControl(zAxisMoveControl);
            zAxisMoveControl.MouseMove += delegate(object o, MouseEventArgs e) { this.ZAxisMove(this.PointToClient(Control.MousePosition)); };
            SetMotionAngleOperationScreenControlEvents(zAxisMoveControl);

            // Camera buttons reuse the grid: the row at 64 calls the Camera...Rote methods, the
            // row at 32 the ...TargetRote methods and the row at 0 the Camera...Move methods. They
            // pass e.Location straight through and snapshot the camera on press.
            xCameraAngleControl = new BoneOperationScreenControl(device, Properties.Resources.XTargetRote, Properties.Resources.XRote_Disable,
                 Properties.Resources.XTargetRote_Over, 64, 64, 0, 32, 32, ScreenDock.BottomRight);
            xCameraAngleControl.MouseHide = true;
            AddControl(xCameraAngleControl);
            xCameraAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.XCameraRote(e.Location); };
            SetCameraOperationScreenControlEvents(xCameraAngleControl);

            yCameraAngleControl = new BoneOperationScreenControl(device, Properties.Resources.YTargetRote, Properties.Resources.YRote_Disable,
                Properties.Resources.YTargetRote_Over, 32, 64, 0, 32, 32, ScreenDock.BottomRight);
            yCameraAngleControl.MouseHide = true;
            AddControl(yCameraAngleControl);
            yCameraAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.YCameraRote(e.Location); };
            SetCameraOperationScreenControlEvents(yCameraAngleControl);

            zCameraAngleControl = new BoneOperationScreenControl(device, Properties.Resources.ZTargetRote, Properties.Resources.ZRote_Disable,
                 Properties.Resources.ZTargetRote_Over, 0, 64, 0, 32, 32, ScreenDock.BottomRight);
            zCameraAngleControl.MouseHide = true;
            AddControl(zCameraAngleControl);
            zCameraAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.ZCameraRote(e.Location); };
            SetCameraOperationScreenControlEvents(zCameraAngleControl);

            xTargetAngleControl = new BoneOperationScreenControl(device, Properties.Resources.XCameraRote, Properties.Resources.XRote_Disable,
                 Properties.Resources.XCameraRote_Over, 64, 32, 0, 32, 32, ScreenDock.BottomRight);
            xTargetAngleControl.MouseHide = true;
            AddControl(xTargetAngleControl);
            xTargetAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.XCameraTargetRote(e.Location); };
            SetCameraOperationScreenControlEvents(xTargetAngleControl);
            yTargetAngleControl = new BoneOperationScreenControl(device, Properties.Resources.YCameraRote, Properties.Resources.YRote_Disable,
                Properties.Resources.YCameraRote_Over, 32, 32, 0, 32, 32, ScreenDock.BottomRight);
            yTargetAngleControl.MouseHide = true;
            AddControl(yTargetAngleControl);
            yTargetAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.YCameraTargetRote(e.Location); };
            SetCameraOperationScreenControlEvents(yTargetAngleControl);

            zTargetAngleControl = new BoneOperationScreenControl(device, Properties.Resources.ZCameraRote, Properties.Resources.ZRote_Disable,
                Properties.Resources.ZCameraRote_Over, 0, 32, 0, 32, 32, ScreenDock.BottomRight);
            zTargetAngleControl.MouseHide = true;
            AddControl(zTargetAngleControl);
            zTargetAngleControl.MouseMove += delegate(object o, MouseEventArgs e) { this.ZCameraTargetRote(e.Location); };
            SetCameraOperationScreenControlEvents(zTargetAngleControl);

            xCameraMoveControl = new BoneOperationScreenControl(device, Properties.Resources.XCameraMove, Properties.Resources.XMove_Disable,
                Properties.Resources.XCameraMove_Over, 64, 0, 0, 32, 32, ScreenDock.BottomRight);
            xCameraMoveControl.MouseHide = true;
            AddControl(xCameraMoveControl);
            xCameraMoveControl.MouseMove += delegate(object o, MouseEventArgs e) { this.XCameraMove(e.Location); };
            SetCameraOperationScreenControlEvents(xCameraMoveControl);

            yCameraMoveControl = new BoneOperationScreenControl(device, Properties.Resources.YCameraMove, Properties.Resources.YMove_Disable,
                Properties.Resources.YCameraMove_Over, 32, 0, 0, 32, 32, ScreenDock.BottomRight);
            yCameraMoveControl.MouseHide = true;
            AddControl(yCameraMoveControl);
            yCameraMoveControl.MouseMove += delegate(object o, MouseEventArgs e) { this.YCameraMove(e.Location); };
            SetCameraOperationScreenControlEvents(yCameraMoveControl);

            zCameraMoveControl = new BoneOperationScreenControl(device, Properties.Resources.ZCameraMove, Properties.Resources.ZMove_Disable,
                Properties.Resources.ZCameraMove_Over, 0, 0, 0, 32, 32, ScreenDock.BottomRight);
            zCameraMoveControl.MouseHide = true;
            AddControl(zCameraMoveControl);
            zCameraMoveControl.MouseMove += delegate(object o, MouseEventArgs e) { this.ZCameraMove(e.Location); };
            SetCameraOperationScreenControlEvents(zCameraMoveControl);

            // Default handle type; UpdateSettings rebuilds the same wiring when the handle type
            // changes.
            boneHandle = new BoneNormalHandleControl(device, 0f, 0f, 0f);
            boneHandle.XEyeAxisRote += new MouseEventHandler(boneControl_XEyeAxisRote);
            boneHandle.YEyeAxisRote += new MouseEventHandler(boneControl_YEyeAxisRote);
            boneHandle.ZEyeAxisRote += new MouseEventHandler(boneControl_ZEyeAxisRote);
            boneHandle.CenterMove += new MouseEventHandler(boneControl_CenterMove);
            boneHandle.MouseDown += new MouseEventHandler(TempMotion_MouseDown);
            boneHandle.MouseUp += new MouseEventHandler(TempMotion_MouseUp);
            boneHandle.MouseClick += new MouseEventHandler(boneControl_MouseClick);

            // Top-left label that UpdateControls fills with the active model name and measured fps
            // while it is enabled.
            informationLabelControl = new ScreenLabelControl(device, 0f, 0f, 0f, 500, 50, ScreenDock.TopLeft);
            AddControl(informationLabelControl);

            boneToolTip = new BoneToolTip(device);
            AddControl(boneToolTip);


            //スクリーン
            zoomControl.MouseDown += delegate(object o, MouseEventArgs e)
            {
                // Pressing the zoom icon records the anchor point and snapshots the camera motion,
                // so each move applies a delta to that snapshot.
                editorAction = EditorActionType.Zoom;
                mouseDownPos = e.Location;
                TempCameraStart();
            };
            zoomControl.MouseMove += delegate(object o, MouseEventArgs e)
            {
                //カメラズーム
                if (editorAction == EditorActionType.Zoom)
                {
                    float radius;
                    // With Ctrl held and a background image or movie shown, vertical drag scales
                    // the background instead of zooming: 50 pixels upward add 0.1. The anchor
                    // moves on every event, so scaling is incremental.
                    if ((Control.ModifierKeys & Keys.Control) > 0 && (backgroundImageControl.Enable || backgroundMovieControl.Enable))
                    {
                        radius = (mouseDownPos.Y - e.Location.Y) / 500f;

                        if (backgroundImageControl.Enable)
                        {
                            backgroundImageControl.AddScaling(radius);
                        }
                        if (backgroundMovieControl.Enable)
                        {
                            backgroundMovieControl.AddScaling(radius);
                        }

                        mouseDownPos = e.Location;
                    }
                    else
                    {
                        // Camera zoom uses 10 units of radius per pixel of vertical drag, then
                        // scaling by the held modifier and AxisControlSpeed.
                        radius = (mouseDownPos.Y - e.Location.Y) * 10;

                        radius = GetModifiersCameraDistance(radius, e.Location);

                        float lr;
                        // Beyond LinerCameraRadius the radius changes linearly. Closer in, the
                        // factor sin(((L - R)/L - 1)·π/2) equals -sin(R·π/6000), so the step
                        // shrinks the radius by radius·sin(R·π/6000). At R = 1500 a step of 100
                        // shrinks it by about 71, at R = 3000 by the full 100, and near 0 by
                        // almost nothing.
                        if (camera.Radius > LinerCameraRadius)
                        {
                            lr = camera.Radius - radius;
                        }
                        else
                        {
                            lr = camera.Radius + radius * (float)Math.Sin(((LinerCameraRadius - camera.Radius) / LinerCameraRadius - 1.0) * Math.PI / 2.0);
                        }

                        // Keeps the radius within 2..MaxCameraRadius.
                        if (lr < 2f)
                        {
                            lr = 2f;
                        }
                        else if (lr > MaxCameraRadius)
                        {
                            lr = MaxCameraRadius;
                        }

                        camera.Radius = lr;

                        // Re-anchoring on every event makes zooming incremental instead of
                        // relative to the press point.
                        mouseDownPos = e.Location;
                    }
                    // Even with zero vectors, TempCamera writes the current radius into the
                    // selected stages and refreshes the view.
                    TempCamera(Vector3.Zero, Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);
                }
            };
            zoomControl.MouseUp += delegate(object o, MouseEventArgs e)
            {
                editorAction = EditorActionType.None;
            };

            moveControl.MouseDown += delegate(object o, MouseEventArgs e)
            {
                editorAction = EditorActionType.Move;
                mouseDownPos = e.Location;
                TempCameraStart();
            };
            moveControl.MouseMove += delegate(object o, MouseEventArgs e)
            {
                //カメラ移動
                if (editorAction == EditorActionType.Move)
                {
                    // Ctrl with a background shown pans the background by the pixel delta instead,
                    // again incrementally.
                    if ((Control.ModifierKeys & Keys.Control) > 0 && (backgroundImageControl.Enable || backgroundMovieControl.Enable))
                    {
                        float mul = 1f;

                        if (backgroundImageControl.Enable)
                        {
                            backgroundImageControl.Move((int)((e.Location.X - mouseDownPos.X) * mul),
                            (int)((e.Location.Y - mouseDownPos.Y) * mul));
                        }
                        if (backgroundMovieControl.Enable)
                        {
                            backgroundMovieControl.Move((int)((e.Location.X - mouseDownPos.X) * mul),
                            (int)((e.Location.Y - mouseDownPos.Y) * mul));
                        }

                        mouseDownPos = e.Location;
                    }
                    else
                    {
                        // Camera pan scales pixels by radius/600 with a floor of 0.01, so at
                        // radius 60 each pixel moves 0.1 units. The delta is measured from the
                        // press point, which only moves when the modifier changes. Screen Y grows
                        // downward, so Y is negated.
                        float mul = Math.Max(camera.Radius / 600, 0.01f);

                        mul = GetModifiersCameraDistance(mul, e.Location);
                        TempCamera(new Vector3((e.Location.X - mouseDownPos.X) * mul,
                            -(e.Location.Y - mouseDownPos.Y) * mul, 0), Vector3.Zero, Vector3.Zero, BoneAxisMode.Local);
                    }
                }
            };
            moveControl.MouseUp += delegate(object o, MouseEventArgs e)
            {
                editorAction = EditorActionType.None;
            };
            this.Resize += new EventHandler(RenderPanel_Resize);

            // Forwards the press to the state first, then stores its position in normalised
            // coordinates x·2/Width − 1 and 1 − y·2/Height. On an 800×600 panel, the point (200,
            // 150) becomes (−0.5, 0.5).
            this.MouseDown += delegate(object o, MouseEventArgs e)
            {
                state.MouseDown(this, e);
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        LeftMouseData = new MouseDownData(new Vector2(e.Location.X * 2f / this.Width - 1f, 1f - e.Location.Y * 2f / this.Height),
                            SystemController.PlayTime);
                        break;
                    case MouseButtons.Right:
                        RightMouseData = new MouseDownData(new Vector2(e.Location.X * 2f / this.Width - 1f, 1f - e.Location.Y * 2f / this.Height),
                            SystemController.PlayTime);
                        break;
                    case MouseButtons.Middle:
                        MiddleMouseData = new MouseDownData(new Vector2(e.Location.X * 2f / this.Width - 1f, 1f - e.Location.Y * 2f / this.Height),
                            SystemController.PlayTime);
                        break;
                }
            };
            this.MouseMove += delegate(object o, MouseEventArgs e)
            {
                state.MouseMove(this, e);

                MouseData = new MouseDownData(new Vector2(e.Location.X * 2f / this.Width - 1f, 1f - e.Location.Y * 2f / this.Height),
                     SystemController.PlayTime);
            };
            this.MouseUp += delegate(object o, MouseEventArgs e)
            {
                state.MouseUp(this, e);
            };
            // Resets the remembered modifier, so the next helper call compares against no modifier
            // at all.
            this.MouseEnter += delegate(object o, EventArgs e)
            {
                state.MouseEnter(this, e);
                this.modifiers = 0;
            };
            this.MouseWheel += delegate(object o, MouseEventArgs e)
            {
                state.MouseWheel(this, e);
            };
            this.MouseDoubleClick += delegate(object o, MouseEventArgs e)
            {
                state.MouseDoubleClick(this, e);
            };
            // Any camera change repositions the bone controls, tooltip and handle (see
            // camera_Update).
            camera.Update += new EventHandler(camera_Update);
        }

        /// <summary>
        /// Recompiles the default character and accessory effects for the current
        /// PixelShaderVersion: the full shaders from major version 3 up, the 2.0 builds below that.
        /// The old effects are disposed first and the new ones pushed into characterRenderData.
        /// ColorCompEffect is only rebuilt on version 3 or higher. The method ends by raising
        /// UpdateGUI.
        /// </summary>
        protected void UpdatePixelShaderVersion()
        {
            #region dispose shaders

            if (defaultCharacterEffect  != null && !defaultCharacterEffect.Disposed)
            {
                defaultCharacterEffect.Dispose();
            }

            if (defaultAccessoryEffect != null && !defaultAccessoryEffect.Disposed)
            {
                defaultAccessoryEffect.Dispose();
            }

            if (ColorCompEffect != null && !ColorCompEffect.Disposed)
            {
                ColorCompEffect.Dispose();
            }

            #endregion

            #region update shaders

            if (PixelShaderVersion.Major >= 3)
            {
                defaultCharacterEffect = new ModelRenderEffectData(Effect.FromMemory(device, Properties.Resources.Render, null, include, null, ShaderFlags.None));
                defaultAccessoryEffect = new AccRenderEffectData(Effect.FromMemory(device, Properties.Resources.AccessoryRender, null, include, null, ShaderFlags.None));
            }
            else
            {
                defaultCharacterEffect = new ModelRenderEffectData(Effect.FromMemory(device, Properties.Resources.Render_2_0, null, include, null, ShaderFlags.None));
                defaultAccessoryEffect = new AccRenderEffectData(Effect.FromMemory(device, Properties.Resources.AccessoryRender_2_0, null, include, null, ShaderFlags.None));
            }

            characterRenderData.DefaultCharacterEffect = defaultCharacterEffect;
            characterRenderData.DefaultAccessoryEffect = defaultAccessoryEffect;

            if (PixelShaderVersion.Major >= 3)
            {
                ColorCompEffect = Effect.FromMemory(device, Properties.Resources.ColorComp, null, null, null, ShaderFlags.None);
            }

            #endregion

            OnUpdateGUI();
        }

        /// <summary>
        /// Swaps the physics world. Rigid bodies and constraints are taken out of the old world
        /// before it is disposed, then a soft-body or plain dynamics context is created according
        /// to EnableSoftBody and debug drawing is reattached. Only when EnablePhysics is set does
        /// every character rebuild its soft-body vertex positions and physics objects in the new
        /// world.
        /// </summary>
        protected void ChangePhysicsContext()
        {
            //モデルの剛体と拘束を解除
            for (int i = 0; i < characterlist.Count; i++)
            {
                characterlist[i].modelfile.ClearRigidAndConstraint(physics);
            }

            //物理Contextを切り替え
            physics.Dispose();
            if (EnableSoftBody)
            {
                physics = new SoftBodyPhysicsContext();
            }
            else
            {
                physics = new DynamicsPhysicsContext();
            }

            PhysicsDebugDraw pdd = new PhysicsDebugDraw(device);
            pdd.DebugMode = DebugDrawModes.DrawWireframe | DebugDrawModes.DrawConstraints | DebugDrawModes.DrawConstraintLimits;
            physics.World.DebugDrawer = pdd;

            //モデルの剛体と拘束を作成
            if (EnablePhysics)
            {
                for (int i = 0; i < characterlist.Count; i++)
                {
                    //ソフトボディの位置を取得
                    characterlist[i].modelfile.InitSoftBodyVertexPositions();
                    characterlist[i].modelfile.InitializePhysics(physics);
                }
            }
        }

        #endregion

        #region project

        //プロジェクトのモーションデータを含めた状態データのクリア
        public void ClearProjectData()
        {
            // Empties every model list and both dictionaries.
            modellist.Clear();
            modelDic.Clear();
            modelNameDic.Clear();
            exmodellist.Clear();
            characterlist.Clear();
            accessorylist.Clear();
            effectobjlist.Clear();
            zSortedModelList.Clear();

            // Removes cameras from the end down to index 1, keeping camera 0 so that the
            // CameraObject property still has an entry to index.
            for (int i = (cameralist.Count - 1); i > 0; i--)
            {
                cameralist.RemoveAt(i);
            }

            // Adds the permanent objects back in a fixed order: project, filter, every light, then
            // camera 0. modelDic and modelNameDic stay empty afterwards.
            modellist.Add(projectObject);
            modellist.Add(filterObject);

            exmodellist.Add(projectObject);
            exmodellist.Add(filterObject);

            for (int i = 0; i < lightlist.Count; i++)
            {
                modellist.Add(lightlist[i]);

                exmodellist.Add(lightlist[i]);
            }

            modellist.Add(cameralist[0]);

            exmodellist.Add(cameralist[0]);
        }

        #endregion

        #region control events

        /// <summary>
        /// Handle events only act while the handle has a target bone; each hands the cursor
        /// position to the matching axis method.
        /// </summary>
        private void boneControl_XEyeAxisRote(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                XEyeAxisRote(e.Location);
            }
        }
        private void boneControl_YEyeAxisRote(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                YEyeAxisRote(e.Location);
            }
        }
        private void boneControl_ZEyeAxisRote(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                ZEyeAxisRote(e.Location);
            }
        }
        /// <summary>
        /// The per-axis rotate and move handlers are wired only when UpdateSettings installs the
        /// advanced handle.
        /// </summary>
        private void boneControl_XAxisRote(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                XAxisRote(e.Location);
            }
        }
        private void boneControl_YAxisRote(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                YAxisRote(e.Location);
            }
        }
        private void boneControl_ZAxisRote(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                ZAxisRote(e.Location);
            }
        }
        /// <summary>
        /// Moves along one axis by casting the cursor ray against a plane that contains the axis.
        /// The matrix includes a translation to the handle position, so the unprojected points are
        /// relative to the handle and the plane can pass through the origin. The signed distance c
        /// of the hit point along the axis becomes the move distance after modifier scaling.
        /// </summary>
        private void boneControl_XAxisMove(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                #region calc

                Vector3 p1, test;
                if (boneAxisModeButton.Mode == BoneAxisMode.Local)
                {
                    // In local mode the axis goes through xyzControl's local matrix; in global
                    // mode it is the world X axis.
                    p1 = Vector3.Normalize(Vector3.TransformCoordinate(Vector3.UnitX, xyzControl.LocalTransformMatrix));
                }
                else
                {
                    p1 = Vector3.UnitX;
                }

                Point ms = e.Location;

                Matrix matc = Matrix.Translation(boneHandle.SelectPosition) * camera.View * camera.Projection;
                // Unprojecting the cursor at the viewport's near and far depth gives two points on
                // the pick ray.
                Vector3 p10 = Vector3.Unproject(new Vector3(ms.X, ms.Y, device.Viewport.MinZ), 0, 0, this.Width, this.Height,
                    device.Viewport.MinZ, device.Viewport.MaxZ, matc), p11 = Vector3.Unproject(
                      new Vector3(ms.X, ms.Y, device.Viewport.MaxZ), 0, 0, this.Width, this.Height,
                    device.Viewport.MinZ, device.Viewport.MaxZ, matc);

                Ray r1 = new Ray(p10, Vector3.Normalize(p11 - p10));

                // test is perpendicular to both the view direction and the axis, so the plane
                // normal cross(test, axis) is perpendicular to the axis and as close to the view
                // direction as it can be. This keeps the plane facing the camera.
                test = Vector3.Cross(Vector3.Normalize(p11 - camera.GlobalPosition), p1);

                float amount;
                Plane p = new Plane(Vector3.Zero, Vector3.Normalize(Vector3.Cross(test, p1)));

                // When the ray runs parallel to the plane there is no hit and nothing moves.
                if (Ray.Intersects(r1, p, out amount))
                {
                    Vector3 i = p10 + Vector3.Normalize(p11 - p10) * amount;
                    float c = Vector3.Dot(p1, i);

                    c = GetModifiersMotionDistance(c, e.Location, 1f);

                    // The unit axis is passed rather than p1; TempMotionActiveBones applies the
                    // local-axis mapping itself because alreadyglobal is false.
                    TempMotionActiveBones(Vector3.UnitX, c, 0f, false);
                }
                #endregion
            }
        }
        /// <summary>
        /// Same as boneControl_XAxisMove with the Y axis; boneControl_ZAxisMove below does the same
        /// with Z.
        /// </summary>
        private void boneControl_YAxisMove(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                #region calc

                Vector3 p1, test;
                if (boneAxisModeButton.Mode == BoneAxisMode.Local)
                {
                    p1 = Vector3.Normalize(Vector3.TransformCoordinate(Vector3.UnitY, xyzControl.LocalTransformMatrix));
                }
                else
                {
                    p1 = Vector3.UnitY;
                }

                Point ms = e.Location;

                Matrix matc = Matrix.Translation(boneHandle.SelectPosition) * camera.View * camera.Projection;
                Vector3 p10 = Vector3.Unproject(new Vector3(ms.X, ms.Y, device.Viewport.MinZ), 0, 0, this.Width, this.Height,
                    device.Viewport.MinZ, device.Viewport.MaxZ, matc), p11 = Vector3.Unproject(
                      new Vector3(ms.X, ms.Y, device.Viewport.MaxZ), 0, 0, this.Width, this.Height,
                    device.Viewport.MinZ, device.Viewport.MaxZ, matc);

                Ray r1 = new Ray(p10, Vector3.Normalize(p11 - p10));

                test = Vector3.Cross(Vector3.Normalize(p11 - camera.GlobalPosition), p1);

                float amount;
                Plane p = new Plane(Vector3.Zero, Vector3.Normalize(Vector3.Cross(test, p1)));

                if (Ray.Intersects(r1, p, out amount))
                {
                    Vector3 i = p10 + Vector3.Normalize(p11 - p10) * amount;
                    float c = Vector3.Dot(p1, i);

                    c = GetModifiersMotionDistance(c, e.Location, 1f);

                    TempMotionActiveBones(Vector3.UnitY, c, 0f, false);
                }
                #endregion
            }
        }
        private void boneControl_ZAxisMove(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                #region calc

                Vector3 p1, test;
                if (boneAxisModeButton.Mode == BoneAxisMode.Local)
                {
                    p1 = Vector3.Normalize(Vector3.TransformCoordinate(Vector3.UnitZ, xyzControl.LocalTransformMatrix));
                }
                else
                {
                    p1 = Vector3.UnitZ;
                }

                Point ms = e.Location;

                Matrix matc = Matrix.Translation(boneHandle.SelectPosition) * camera.View * camera.Projection;
                Vector3 p10 = Vector3.Unproject(new Vector3(ms.X, ms.Y, device.Viewport.MinZ), 0, 0, this.Width, this.Height,
                    device.Viewport.MinZ, device.Viewport.MaxZ, matc), p11 = Vector3.Unproject(
                      new Vector3(ms.X, ms.Y, device.Viewport.MaxZ), 0, 0, this.Width, this.Height,
                    device.Viewport.MinZ, device.Viewport.MaxZ, matc);

                Ray r1 = new Ray(p10, Vector3.Normalize(p11 - p10));

                test = Vector3.Cross(Vector3.Normalize(p11 - camera.GlobalPosition), p1);

                float amount;
                Plane p = new Plane(Vector3.Zero, Vector3.Normalize(Vector3.Cross(test, p1)));

                if (Ray.Intersects(r1, p, out amount))
                {
                    Vector3 i = p10 + Vector3.Normalize(p11 - p10) * amount;
                    float c = Vector3.Dot(p1, i);

                    c = GetModifiersMotionDistance(c, e.Location, 1f);

                    TempMotionActiveBones(Vector3.UnitZ, c, 0f, false);
                }
                #endregion
            }
        }
        /// <summary>
        /// Dragging the handle centre. For a bone with the XYZ flag it translates the bone along
        /// the pick ray from the press anchor. For a rotate-only bone it rotates the nearest
        /// rotatable ancestor about the line toward the camera.
        /// </summary>
        private void boneControl_CenterMove(object sender, MouseEventArgs e)
        {
            if (boneHandle.TargetBoneControl != null)
            {
                if ((boneHandle.TargetBoneControl.BoneFlags & BoneType.XYZ) > 0)
                {
                    // The matrix is anchored at mouseDown3DPos, the bone position captured at
                    // press, so p4 and p5 are relative to that anchor.
                    Matrix matc = Matrix.Translation(mouseDown3DPos) * camera.View * camera.Projection;
                    Vector3 p4 = Vector3.Unproject(
                            new Vector3(e.X, e.Y, device.Viewport.MinZ), 0, 0, this.Width, this.Height,
                            device.Viewport.MinZ, device.Viewport.MaxZ, matc),
                        p5 = Vector3.Unproject(
                            new Vector3(e.X, e.Y, device.Viewport.MaxZ), 0, 0, this.Width, this.Height,
                            device.Viewport.MinZ, device.Viewport.MaxZ, matc);

                    // Stepping from the near point along the ray by the near point's own distance
                    // from the anchor gives p3, which is used directly as the displacement from
                    // the anchor.
                    float distance = p4.Length();

                    Vector3 p3 = p4 + Vector3.Normalize(p5 - p4) * distance;

                    // Shift doubles the displacement and Ctrl divides it by ten. When the held
                    // modifier changes, the anchor is reset to the bone's current position and
                    // TempCameraStart runs, so the new scale starts from there instead of jumping.
                    if ((Control.ModifierKeys & Keys.Shift) > 0)
                    {
                        p3 *= 2f;
                        if (modifiers != ConsoleModifiers.Shift)
                        {
                            modifiers = ConsoleModifiers.Shift;
                            mouseDown3DPos = boneHandle.TargetBoneControl.Frame.Position;
                            TempCameraStart();
                        }
                    }
                    else if ((Control.ModifierKeys & Keys.Control) > 0)
                    {
                        p3 /= 10f;
                        if (modifiers != ConsoleModifiers.Control)
                        {
                            modifiers = ConsoleModifiers.Control;
                            mouseDown3DPos = boneHandle.TargetBoneControl.Frame.Position;
                            TempCameraStart();
                        }
                    }
                    else if (this.modifiers > 0)
                    {
                        this.modifiers = 0;
                        mouseDown3DPos = boneHandle.TargetBoneControl.Frame.Position;
                        TempCameraStart();
                    }

                    Vector3 n = p3;
                    // Passed as a normalised direction plus a length with alreadyglobal true, so
                    // no local-axis mapping is applied.
                    TempMotionActiveBones(Vector3.Normalize(n), n.Length(), 0f, true);
                }
                else if ((boneHandle.TargetBoneControl.BoneFlags & BoneType.Rotate) > 0)
                {
                    // ローカルのY,ZをY,Zに移動させる回転
                    int refindex = ActiveModel.Bones[boneHandle.TargetBoneControl.BoneIndex].Parent;

                    // Walks up the parent chain to the first bone that can rotate, has no fixed
                    // axis and is drawn; reaching index -1 means there is no pivot and nothing
                    // happens.
                    while (refindex >= 0 && ((ActiveModel.Bones[refindex].BoneFlags & BoneType.Rotate) == 0 ||
                        (ActiveModel.Bones[refindex].BoneFlags & BoneType.FixAxis) > 0 ||
                        (ActiveModel.Bones[refindex].BoneFlags & BoneType.Draw) == 0))
                    {
                        refindex = ActiveModel.Bones[refindex].Parent;
                    }

                    if (refindex >= 0)
                    {
                        PmxBone refbone = ActiveModel.Bones[refindex];

                        // Unit vector from the pivot bone to the camera, later used as the
                        // rotation axis.
                        Vector3 campos =
                            Vector3.Normalize(camera.GlobalPosition - ActiveModel.modelfile.FrameList[refbone.Index].Position);

                        //中心点から現在のマウス座標への方向
                        Vector3 p3 =
                           Vector3.Normalize(new Vector3(e.Location.X, e.Location.Y, 0) - ActiveModel.bonemarkercontrols[refbone.Index].Center);

                        //中心点からマウスがクリックされた場所への方向
                        Vector3 p4 = Vector3.Normalize(new Vector3(mouseDownPos.X, mouseDownPos.Y, 0) -
                            ActiveModel.bonemarkercontrols[refbone.Index].Center);

                        //1→2への回転量を求める
                        float amount = (float)Math.Acos(Vector3.Dot(p3, p4));

                        // Acos of the dot product of the two screen directions gives the unsigned
                        // angle between press and cursor around the marker centre; the sign comes
                        // from the cross product's Z. For press direction (1, 0, 0) and cursor
                        // direction (0, 1, 0) the angle is π/2, and cross(p3, p4).Z is −1, so it
                        // stays positive.
                        if (Vector3.Cross(p3, p4).Z > 0f)
                        {
                            amount = -amount;
                        }

                        amount = GetModifiersMotionDistance(amount, e.Location, AxisControlSpeed);

                        // The axis is brought into the parent's rotation space: zeroing M41–M43
                        // drops the translation so that only the rotation is inverted.
                        Matrix mat = ActiveModel.modelfile.FrameList[refbone.Index].ParentMatrix;
                        mat.M41 = 0f;
                        mat.M42 = 0f;
                        mat.M43 = 0f;
                        campos = Vector3.TransformCoordinate(campos, Matrix.Invert(mat));

                        // Acos can give NaN when rounding pushes the dot product past ±1 or when
                        // the cursor sits exactly on the centre; such events are skipped.
                        if (!float.IsNaN(amount))
                        {
                            // The pivot is marked indirectly selected, so the per-bone loop in the
                            // other TempMotionActiveBones overload skips it, and the model is
                            // re-posed at once.
                            TempMotionActiveBones(refbone.Index, 0, Vector3.Zero, Quaternion.RotationAxis(campos, amount), amount, false);
                            ActiveModel.bonemarkercontrols[refbone.Index].IndirectSelected = true;
                            ActiveModel.bonemarkercontrols[refbone.Index].Selected = true;
                            ActiveModel.UpdateBeforePhysics(physics, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales a camera drag amount by the held modifier: Shift ×10, Ctrl ÷10, then by
        /// AxisControlSpeed. On the event where the modifier changes, including its release, the
        /// press point moves to the cursor, the camera snapshot is retaken and 0 is returned, so
        /// switching scale never causes a jump. With speed 1, an amount of 30 with Shift held since
        /// the press returns 300.
        /// </summary>
        protected float GetModifiersCameraDistance(float d, Point mousepos)
        {
            if ((Control.ModifierKeys & Keys.Shift) > 0)
            {
                d *= 10f;
                if (modifiers != ConsoleModifiers.Shift)
                {
                    modifiers = ConsoleModifiers.Shift;
                    mouseDownPos = mousepos;

                    TempCameraStart();

                    d = 0f;
                }
            }
            else if ((Control.ModifierKeys & Keys.Control) > 0)
            {
                d /= 10f;
                if (modifiers != ConsoleModifiers.Control)
                {
                    modifiers = ConsoleModifiers.Control;
                    mouseDownPos = mousepos;

                    TempCameraStart();

                    d = 0f;
                }
            }
            else if (this.modifiers > 0)
            {
                this.modifiers = 0;
                mouseDownPos = mousepos;

                TempCameraStart();

                d = 0f;
            }

            return d * AxisControlSpeed;
        }

        /// <summary>
        /// Same scheme for bone drags with different factors: Shift ×10, Ctrl ÷50, result times the
        /// speed argument. Shift and Ctrl together apply no scaling and only re-anchor if a single
        /// modifier was remembered; that pair also triggers the centre-compensating rotation in
        /// TempMotionActiveBones. On a re-anchor TempMotionStart snapshots the bones and 0 is
        /// returned. With speed 1, an amount of 5 under Ctrl returns 0.1.
        /// </summary>
        protected float GetModifiersMotionDistance(float d, Point mousepos, float speed)
        {
            if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control))
            {
                if (this.modifiers > 0)
                {
                    this.modifiers = 0;
                    mouseDownPos = mousepos;

                    TempMotionStart();

                    d = 0f;
                }
            }
            else if ((Control.ModifierKeys & Keys.Shift) > 0)
            {
                d *= 10f;
                if (modifiers != ConsoleModifiers.Shift)
                {
                    modifiers = ConsoleModifiers.Shift;
                    mouseDownPos = mousepos;

                    TempMotionStart();

                    d = 0f;
                }
            }
            else if ((Control.ModifierKeys & Keys.Control) > 0)
            {
                d /= 50f;
                if (modifiers != ConsoleModifiers.Control)
                {
                    modifiers = ConsoleModifiers.Control;
                    mouseDownPos = mousepos;

                    TempMotionStart();

                    d = 0f;
                }
            }
            else if (this.modifiers > 0)
            {
                this.modifiers = 0;
                mouseDownPos = mousepos;

                TempMotionStart();

                d = 0f;
            }

            return d * speed;
        }

        #region bone

        /// <summary>
        /// Vertical drag rotates the selected bones about X: 40 pixels upward from the press point
        /// give 1.0 radian, as passed to Quaternion.RotationAxis, before modifier scaling.
        /// </summary>
        public void XAxisRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / BoneOperateSpeed;

            amount = GetModifiersMotionDistance(amount, Location, AxisControlSpeed);

            TempMotionActiveBones(Vector3.UnitX, 0f, amount, false);
        }
        public void YAxisRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / BoneOperateSpeed;

            amount = GetModifiersMotionDistance(amount, Location, AxisControlSpeed);
        
            TempMotionActiveBones(Vector3.UnitY, 0f, amount, false);
        }
        public void ZAxisRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / BoneOperateSpeed;

            amount = GetModifiersMotionDistance(amount, Location, AxisControlSpeed);

            TempMotionActiveBones(Vector3.UnitZ, 0f, amount, false);
        }
        /// <summary>
        /// Move speed grows with the distance from the camera to the last selected bone: the pixel
        /// delta is multiplied by max(1, distance/10), then divided by BoneOperateSpeed. With speed
        /// 1, at distance 50 a 40-pixel drag moves 5 units; at any distance under 10 it moves 1.
        /// </summary>
        public void XAxisMove(Point Location)
        {
            float amount = 0f;
            if (ActiveModel != null)
            {
                amount = (mouseDownPos.Y - Location.Y) * 
                    Math.Max(1f, (ActiveModel.modelfile.FrameList[ActiveModel.lastSelectBoneIndex].Position - camera.GlobalPosition).Length() / 10);
            }

            amount = GetModifiersMotionDistance(amount, Location, AxisControlSpeed);

            TempMotionActiveBones(Vector3.UnitX, amount / BoneOperateSpeed, 0f, false);
        }
        public void YAxisMove(Point Location)
        {
            float amount = 0f;
            if (ActiveModel != null)
            {
                amount = (mouseDownPos.Y - Location.Y) *
                    Math.Max(1f, (ActiveModel.modelfile.FrameList[ActiveModel.lastSelectBoneIndex].Position - camera.GlobalPosition).Length() / 10);
            }

            amount = GetModifiersMotionDistance(amount, Location, AxisControlSpeed);

            TempMotionActiveBones(Vector3.UnitY, amount / BoneOperateSpeed, 0f, false);
        }
        /// <summary>
        /// Uses cursor minus press Y, the opposite sign from the X and Y moves, so dragging down
        /// gives a positive Z amount.
        /// </summary>
        public void ZAxisMove(Point Location)
        {
            float amount = 0f;
            if (ActiveModel != null)
            {
                amount = (Location.Y - mouseDownPos.Y) * 
                    Math.Max(1f, (ActiveModel.modelfile.FrameList[ActiveModel.lastSelectBoneIndex].Position - camera.GlobalPosition).Length() / 10);
            }

            amount = GetModifiersMotionDistance(amount, Location, AxisControlSpeed);
            TempMotionActiveBones(Vector3.UnitZ, amount / BoneOperateSpeed, 0f, false);
        }
        /// <summary>
        /// The axis is horizontal and perpendicular to the camera-to-bone line, being their cross
        /// product with world up. The angle comes from vertical drag scaled by the camera modifier
        /// helper, and alreadyglobal true skips the local mapping.
        /// </summary>
        public void XEyeAxisRote(Point Location)
        {
            Vector3 vec = Vector3.Normalize(Vector3.Cross(
                boneHandle.TargetBoneControl.Frame.Position - camera.GlobalPosition, Vector3.UnitY));

            float amount = (Location.Y - mouseDownPos.Y) / BoneOperateSpeed;

            amount = GetModifiersCameraDistance(amount, Location);

            TempMotionActiveBones(vec, 0f, amount, true);
        }
        /// <summary>
        /// cross2 = v × (v × up) equals v(v·up) − up, the negated part of world up that is
        /// perpendicular to the view line, so horizontal drag spins the bone about the screen
        /// vertical. Its length is below 1 unless the view is level; the per-bone loop normalises
        /// the axis it derives.
        /// </summary>
        public void YEyeAxisRote(Point Location)
        {
            Vector3 vec = Vector3.Normalize(camera.GlobalPosition - boneHandle.TargetBoneControl.Frame.Position);
            Vector3 cross = Vector3.Cross(vec, Vector3.UnitY);
            Vector3 cross2 = Vector3.Cross(vec, cross);

            float amount = (Location.X - mouseDownPos.X) / BoneOperateSpeed;

            amount = GetModifiersCameraDistance(amount, Location);
            TempMotionActiveBones(cross2, 0f, amount, true);
        }
        /// <summary>
        /// Rotates about the view line by the screen-space angle between press and cursor around
        /// the handle centre, signed as in boneControl_CenterMove; NaN results are dropped.
        /// </summary>
        public void ZEyeAxisRote(Point Location)
        {
            Vector3 vec = Vector3.Normalize(camera.GlobalPosition - boneHandle.TargetBoneControl.Frame.Position);
            Vector3 p1 = Vector3.Normalize(new Vector3(Location.X, Location.Y, 0) - boneHandle.Center);
            Vector3 p2 = Vector3.Normalize(new Vector3(mouseDownPos.X, mouseDownPos.Y, 0) - boneHandle.Center);

            float amount = (float)Math.Acos(Vector3.Dot(p1, p2));

            if (Vector3.Cross(p1, p2).Z > 0f)
            {
                amount = -amount;
            }

            amount = GetModifiersCameraDistance(amount, Location);

            if (!float.IsNaN(amount))
            {
                TempMotionActiveBones(vec, 0f, amount, true);
            }
        }
        #endregion

        #region camera

        /// <summary>
        /// Camera rotation drags divide the pixel delta by CameraOperateSpeed (12 pixels give 1.0),
        /// apply the camera modifier helper and pass the result in TempCamera's rotate vector with
        /// the current axis mode.
        /// </summary>
        public void XCameraRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / CameraOperateSpeed;
            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(Vector3.Zero, new Vector3(amount, 0f, 0f), Vector3.Zero, boneAxisModeButton.Mode);
        }
        /// <summary>
        /// Unlike the other camera methods, this one takes cursor minus press.
        /// </summary>
        public void YCameraRote(Point Location)
        {
            float amount = (Location.Y - mouseDownPos.Y) / CameraOperateSpeed;
            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(Vector3.Zero, new Vector3(0f, amount, 0f), Vector3.Zero, boneAxisModeButton.Mode);
        }
        public void ZCameraRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / CameraOperateSpeed;

            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(Vector3.Zero, new Vector3(0f, 0f, amount), Vector3.Zero, boneAxisModeButton.Mode);
        }
        /// <summary>
        /// Target rotations go into TempCamera's targetRotate vector, with X feeding its Y
        /// component and Y feeding its X component.
        /// </summary>
        public void XCameraTargetRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / CameraOperateSpeed;
            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(Vector3.Zero, Vector3.Zero, new Vector3(0f, amount, 0f), boneAxisModeButton.Mode);
        }
        public void YCameraTargetRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / CameraOperateSpeed;
            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(Vector3.Zero, Vector3.Zero, new Vector3(amount, 0f, 0f), boneAxisModeButton.Mode);
        }
        public void ZCameraTargetRote(Point Location)
        {
            float amount = (mouseDownPos.Y - Location.Y) / CameraOperateSpeed;

            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(Vector3.Zero, Vector3.Zero, new Vector3(0f, 0f, amount), boneAxisModeButton.Mode);
        }
        /// <summary>
        /// Pan amount is radius × pixels / 360, so at radius 45 an 8-pixel drag moves 1 unit before
        /// modifiers.
        /// </summary>
        public void XCameraMove(Point Location)
        {
            float amount = camera.Radius * (mouseDownPos.Y - Location.Y) / 360;

            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(new Vector3(amount, 0f, 0f), Vector3.Zero, Vector3.Zero, boneAxisModeButton.Mode);
        }
        public void YCameraMove(Point Location)
        {
            float amount = camera.Radius * (mouseDownPos.Y - Location.Y) / 360;
            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(new Vector3(0f, amount, 0f), Vector3.Zero, Vector3.Zero, boneAxisModeButton.Mode);
        }
        public void ZCameraMove(Point Location)
        {
            float amount = camera.Radius * (mouseDownPos.Y - Location.Y) / 360;
            amount = GetModifiersCameraDistance(amount, Location);

            TempCamera(new Vector3(0f, 0f, amount), Vector3.Zero, Vector3.Zero, boneAxisModeButton.Mode);
        }

        #endregion

        #endregion

        #region state

        //現在のステートから次のステートへ
        public void ChangeState(RenderPanelState nextState)
        {
            // The outgoing state gets End before the field changes, and the new one gets Start
            // afterwards, so Start already sees itself as the current state.
            state.End(this);
            state = nextState;
            state.Start(this);
        }
        //現在のステートから次のステートへ
        public void ChangePhysicsState(PhysicsState nextState)
        {
            // Here Start runs on the new state before the field is switched, and the old
            // PhysicsState must not be null.
            this.PhysicsState.End(this);
            nextState.Start(this);
            this.PhysicsState = nextState;
        }

        #endregion

        #region ui_events

        /// <summary>
        /// Hovering an axis button shows the xyzControl gizmo and hides the bone handle and model
        /// controls; leaving the button restores them.
        /// </summary>
        public void boneMotionControl_MouseEnter(object sender, MouseEventArgs e)
        {
            xyzControl.Enable = true;
            boneHandle.Visible = false;
            modelControlVisible = false;
        }
        public void boneMotionControl_MouseLeft(object sender, MouseEventArgs e)
        {
            xyzControl.Enable = false;
            boneHandle.Visible = true;
            modelControlVisible = true;
        }
        /// <summary>
        /// Snapshots bone motions and, when pressed on a bone handle with a target, stores that
        /// bone's position in mouseDown3DPos; other senders leave it at zero.
        /// boneControl_CenterMove anchors its ray maths on this value.
        /// </summary>
        public void TempMotion_MouseDown(object sender, MouseEventArgs e)
        {
            TempMotionStart();

            if (ActiveModel != null)
            {
                mouseDown3DPos = Vector3.Zero;
                if (sender is BoneHandleControl && ((BoneHandleControl)sender).TargetBoneControl != null)
                {
                    mouseDown3DPos = ((BoneHandleControl)sender).TargetBoneControl.Frame.Position;
                }
            }
        }

        /// <summary>
        /// Copies the current motion of every bone marker's stage into tempmotions; the drag
        /// methods then build on these copies.
        /// </summary>
        public void TempMotionStart()
        {
            if (ActiveModel != null)
            {
                for (int i = 0; i < ActiveModel.bonemarkercontrols.Length; i++)
                {
                    MotionData m = ActiveModel.GetCurrentMotion(i, ActiveModel.bonemarkercontrols[i].StageID);

                    ActiveModel.tempmotions[i][ActiveModel.bonemarkercontrols[i].StageID] = m;
                }
                TempMotionStarted = true;
            }
        }

        //カメラ操作の開始
        internal void TempCamera_MouseDown(object sender, MouseEventArgs e)
        {
            TempCameraStart();
        }

        /// <summary>
        /// For every camera bone, copies each stage's current motion into tempmotions, stores the
        /// live camera position in VectorA and marks it dirty. TempCamera uses VectorA when a
        /// target rotation is applied. The stage count of bone 0 is used for every bone.
        /// </summary>
        public void TempCameraStart()
        {
            for (int i = 0; i < CameraObject.BoneCount; i++)
            {
                MotionData m = new MotionData();
                for (int j = 0; j < CameraObject.CurrentSequence.StageCount[0]; j++)
                {
                    m = CameraObject.GetCurrentMotion(i, j);
                    m.VectorA = camera.Position;

                    m.Dirty = true;
                    CameraObject.tempmotions[i][j] = m;
                }
                TempMotionStarted = true;
            }
        }


        private void TempMotion_MouseUp(object sender, MouseEventArgs e)
        {
            modelControlVisible = true;
        }
        /// <summary>
        /// Cycles through bone markers stacked under the cursor. current is the handle target's
        /// place among the hits, or −1 when it is not among them, so the next one is (current + 1)
        /// mod count. With three hits and the target second, the third is chosen; with the target
        /// last, the first. A single hit does nothing here.
        /// </summary>
        private void boneControl_MouseClick(object sender, MouseEventArgs e)
        {
            int current = -1;
            List<ScreenControl> boneControls = new List<ScreenControl>();

            if (activeModel != null)
            {
                for (int i = 0; i < activeModel.ScreenControls.Count; i++)
                {
                    if (activeModel.ScreenControls[i].Contains(e.Location, this))
                    {
                        if (boneHandle.TargetBoneControl == activeModel.ScreenControls[i])
                        {
                            current = boneControls.Count;
                        }

                        boneControls.Add(activeModel.ScreenControls[i]);
                    }
                }
            }

            if (boneControls.Count > 1)
            {
                int next = (current + 1) % boneControls.Count;
                // The hit controls are cast to BoneMarkerControl, so every screen control of the
                // model under the cursor is expected to be a marker.
                BoneMarkerControl bc = (BoneMarkerControl)boneControls[next];
                bc.OnMouseDown(e);

                // Retargets the handle and the tooltip, then refreshes the axis buttons.
                boneHandle.TargetBoneControl = bc;
                boneHandle.Enable = true;
                boneHandle.Visible = true;
                boneHandle.UpdateLocation(this);

                boneToolTip.UpdateImage(bc);
                boneToolTip.UpdateLocation(this.Size);

                UpdateBoneControl();
            }
        }

        #endregion

        #region temporary motion

        /// <summary>
        /// Drops pending bone edits of the active model; nothing happens when there is none.
        /// </summary>
        public void ClearTemporaryMotion()
        {
            if (ActiveModel != null)
            {
                ActiveModel.ClearTempMotions();
                TempMotionStarted = false;
            }
        }

        public void ClearCameraTemporaryMotion()
        {
            if (CameraObject != null)
            {
                CameraObject.ClearTempMotions();
                TempMotionStarted = false;
            }
        }

        /// <summary>
        /// Drops pending camera edits and takes a fresh snapshot.
        /// </summary>
        public void InitCameraTemporaryMotion()
        {
            CameraObject.ClearTempMotions();
            TempCameraStart();
        }

        /// <summary>
        /// Resets the selected bones or stages to their initial values between OnPushUndo and
        /// OnSetCurrentUndo, so the reset is one undo step. Characters, accessories and effect
        /// objects reset each selected bone stage. A camera resets stage 0 to the Camera defaults
        /// and other selected stages to zero and identity. Project and filter objects get fresh
        /// property data.
        /// </summary>
        internal void InitializeSelectedBone()
        {
            if (ActiveModel != null)
            {
                OnPushUndo();

                if (ActiveModel is Character || ActiveModel is Accessory || ActiveModel is EffectObject)
                {
                    for (int i = 0; i < ActiveModel.CurrentSequence.BoneCount; i++)
                    {
                        for (int j = 0; j < ActiveModel.CurrentSequence.StageCount[i]; j++)
                        {
                            if (ActiveModel.CurrentSequence.GetBoneSelect(i, j))
                            {
                                ActiveModel.InitializeMotion(i, j);
                            }
                        }
                    }
                    ActiveModel.UpdateBeforePhysics(physics, true);
                }
                else if (ActiveModel is CameraObject)
                {
                    CameraObject co = ActiveModel as CameraObject;
                    for (int j = 0; j < co.CurrentSequence.StageCount[0]; j++)
                    {
                        if (co.CurrentSequence.GetBoneSelect(0, j))
                        {
                            // Stage 0 carries the full default camera (position, rotation, radius,
                            // field of view); other stages hold offsets, so their neutral value is
                            // zero and identity.
                            if ((j == 0))
                            {
                                CameraObject.tempmotions[0][j] = new MotionData(Camera.DefaultMove, new Quaternion(Camera.DefaultRotate, 1f), 
                                    Vector3.Zero, Camera.DefaultRadius, Camera.DefaultFoV);
                            }
                            else
                            {
                                CameraObject.tempmotions[0][j] = new MotionData(Vector3.Zero, Quaternion.Identity);
                            }

                            if ((j == 0))
                            {
                                TempCameraAbsolute(j, Camera.DefaultMove, Camera.DefaultRotate, Camera.DefaultRadius, Camera.DefaultFoV, false);
                            }
                            else
                            {
                                TempCameraAbsolute(j, Vector3.Zero, Vector3.Zero, 0, 0, false);
                            }
                        }
                    }
                    OnUpdateCamera();
                }
                else if (ActiveModel is ProjectObject)
                {
                    ((ProjectObject)ActiveModel).propSequence.SetTemporary(new ProjectPropertyData());
                    OnUpdateFilter();
                }
                else if (ActiveModel is FilterObject)
                {
                    ((FilterObject)ActiveModel).propSequence.SetTemporary(new FilterPropertyData());
                    OnUpdateFilter();
                }
                OnSetCurrentUndo();
            }
        }

        #endregion

        #region screencontrol event

        /// <summary>
        /// Wires a bone button: hover toggles the gizmo, press snapshots bone motions, release
        /// shows the model controls again.
        /// </summary>
        protected void SetMotionAngleOperationScreenControlEvents(BoneOperationScreenControl ctrl)
        {
            ctrl.MouseEnter += new MouseEventHandler(boneMotionControl_MouseEnter);
            ctrl.MouseLeft += new MouseEventHandler(boneMotionControl_MouseLeft);
            ctrl.MouseDown += new MouseEventHandler(TempMotion_MouseDown);
            ctrl.MouseUp += new MouseEventHandler(TempMotion_MouseUp);
        }
        /// <summary>
        /// Camera buttons are always enabled and only need the camera snapshot on press.
        /// </summary>
        protected void SetCameraOperationScreenControlEvents(BoneOperationScreenControl ctrl)
        {
            ctrl.Enable = true;
            ctrl.MouseDown += new MouseEventHandler(TempCamera_MouseDown);
        }

        #endregion

        #region update temp

        /// <summary>
        /// Applies one drag step to the active model and re-poses it. On a character with a "センター"
        /// frame and no attachment to another model, Shift+Ctrl rotates the nearest rotatable
        /// ancestor, counter-rotates the last selected bone and shifts the centre bone to cancel
        /// the drift. Alt on a character turns that ancestor and the selected bone in opposite
        /// directions. Otherwise each directly selected bone stage moves and rotates in its own
        /// axis frame.
        /// </summary>
        public void TempMotionActiveBones(Vector3 axis, float moveDistance, float rotateAngle, bool alreadyglobal)
        {
            if (ActiveModel != null)
            {
                Vector3 moveDelta = Vector3.Zero;

                Quaternion q = Quaternion.Identity;

                // Callers with alreadyglobal set have built a world axis themselves; the others
                // pass a unit axis, which is mapped through the gizmo's local matrix in local
                // mode.
                if (!alreadyglobal && boneAxisModeButton.Mode == BoneAxisMode.Local)
                {
                    axis = Vector3.Normalize(Vector3.TransformCoordinate(axis, xyzControl.LocalTransformMatrix));
                }
                if (xyzControl != null && xyzControl.Frame != null && xyzControl.Frame.Bone.Parent < 0)
                {
                    moveDelta = Vector3.TransformCoordinate(moveDelta, Matrix.Invert(Matrix.RotationQuaternion(ActiveModel.Rotation)));
                }

                if (ActiveModel is Character && ActiveModel.modelfile.FrameDic.ContainsKey("センター")
                    && moveDelta == Vector3.Zero && (Control.ModifierKeys & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control))
                {
                    if ((ActiveModel as Character).propSequence.Propdata.relatedList[0].RelatedModelID < 0)
                    {
                        // Finds the pivot with the same ancestor walk as boneControl_CenterMove.
                        int refindex = ActiveModel.Bones[ActiveModel.lastSelectBoneIndex].Parent;
                        while (refindex >= 0 && ((ActiveModel.Bones[refindex].BoneFlags & BoneType.Rotate) == 0 ||
                            (ActiveModel.Bones[refindex].BoneFlags & BoneType.FixAxis) > 0 ||
                            (ActiveModel.Bones[refindex].BoneFlags & BoneType.Draw) == 0))
                        {
                            refindex = ActiveModel.Bones[refindex].Parent;
                        }

                        if (refindex >= 0)
                        {
                            ActiveModel.bonemarkercontrols[refindex].IndirectSelected = true;
                            ActiveModel.bonemarkercontrols[refindex].Selected = true;

                            //１回目の回転
                            int stageid = 0;
                            // Uses the first selected stage of the pivot bone, or stage 0 when
                            // none is selected.
                            for (int i = 0; i < ActiveModel.CurrentSequence.StageCount[refindex]; i++)
                            {
                                if (ActiveModel.CurrentSequence.GetBoneSelect(refindex, i))
                                {
                                    stageid = i;
                                    break;
                                }
                            }
                            // The drag axis is mapped into the bone's own axis frame for that
                            // stage before the rotation is built.
                            Matrix mat = xyzControl.GetAxisMatrix(ActiveModel, ActiveModel.modelfile.FrameList[refindex], stageid);
                            q = Quaternion.RotationAxis(Vector3.Normalize(Vector3.TransformCoordinate(axis, mat)), rotateAngle);
                            TempMotionActiveBones(refindex, stageid, moveDelta, q, rotateAngle, false);

                            //２回目の回転
                            stageid = 0;
                            refindex = ActiveModel.lastSelectBoneIndex;
                            // This loop has no break, so the last selected stage of the selected
                            // bone is used.
                            for (int i = 0; i < ActiveModel.CurrentSequence.StageCount[refindex]; i++)
                            {
                                if (ActiveModel.CurrentSequence.GetBoneSelect(refindex, i))
                                {
                                    stageid = i;
                                }
                            }
                            mat = xyzControl.GetAxisMatrix(ActiveModel, ActiveModel.modelfile.FrameList[refindex], stageid);
                            q = Quaternion.RotationAxis(Vector3.Normalize(Vector3.TransformCoordinate(axis, mat)), -rotateAngle);
                            TempMotionActiveBones(refindex, stageid, moveDelta, q, rotateAngle, false);

                            // Re-poses the model so that FrameList positions reflect both
                            // rotations before the drift is measured.
                            ActiveModel.UpdateBeforePhysics(physics, true);

                            //平行移動
                            stageid = 0;
                            refindex = ActiveModel.modelfile.FrameDic["センター"].Bone.Index;
                            for (int i = 0; i < ActiveModel.CurrentSequence.StageCount[refindex]; i++)
                            {
                                if (ActiveModel.CurrentSequence.GetBoneSelect(refindex, i))
                                {
                                    stageid = i;
                                    break;
                                }
                            }
                            ActiveModel.bonemarkercontrols[refindex].IndirectSelected = true;
                            ActiveModel.bonemarkercontrols[refindex].Selected = true;

                            // Drift of the selected bone: the position recorded when it was
                            // selected minus where it is now. It is rotated into model space by
                            // the inverse model rotation and applied as a centre-bone move.
                            Vector3 p = ActiveModel.lastSelectedFramePosition - ActiveModel.modelfile.FrameList[ActiveModel.lastSelectBoneIndex].Position;
                            p = Vector3.TransformCoordinate(p, Matrix.RotationQuaternion(Quaternion.Invert(ActiveModel.Rotation)));

                            TempMotionActiveBones(refindex, stageid, p, Quaternion.Identity, p.Length(), false);

                            MotionData md = ActiveModel.tempmotions[refindex][stageid];
                            md.Move += p;
                            ActiveModel.tempmotions[refindex][stageid] = md;
                        }
                    }
                }
                else if ((ActiveModel is Character) && moveDelta == Vector3.Zero &&
                    (Control.ModifierKeys & Keys.Alt) > 0)
                {
                    // Alt variant: same pivot search, but the pivot turns by −angle and the
                    // selected bone by +angle, and the centre bone is left alone.
                    int refindex = ActiveModel.Bones[ActiveModel.lastSelectBoneIndex].Parent;
                    while (refindex >= 0 && ((ActiveModel.Bones[refindex].BoneFlags & BoneType.Rotate) == 0 ||
                        (ActiveModel.Bones[refindex].BoneFlags & BoneType.FixAxis) > 0 ||
                        (ActiveModel.Bones[refindex].BoneFlags & BoneType.Draw) == 0))
                    {
                        refindex = ActiveModel.Bones[refindex].Parent;
                    }

                    if (refindex >= 0)
                    {
                        ActiveModel.bonemarkercontrols[refindex].IndirectSelected = true;
                        ActiveModel.bonemarkercontrols[refindex].Selected = true;

                        //１回目の回転
                        int stageid = 0;
                        for (int i = 0; i < ActiveModel.CurrentSequence.StageCount[refindex]; i++)
                        {
                            if (ActiveModel.CurrentSequence.GetBoneSelect(refindex, i))
                            {
                                stageid = i;
                                break;
                            }
                        }
                        Matrix mat = xyzControl.GetAxisMatrix(ActiveModel, ActiveModel.modelfile.FrameList[refindex], stageid);
                        q = Quaternion.RotationAxis(Vector3.Normalize(Vector3.TransformCoordinate(axis, mat)), -rotateAngle);
                        TempMotionActiveBones(refindex, stageid, moveDelta, q, rotateAngle, false);

                        //２回目の回転
                        stageid = 0;
                        refindex = ActiveModel.lastSelectBoneIndex;
                        for (int i = 0; i < ActiveModel.CurrentSequence.StageCount[refindex]; i++)
                        {
                            if (ActiveModel.CurrentSequence.GetBoneSelect(refindex, i))
                            {
                                stageid = i;
                            }
                        }
                        mat = xyzControl.GetAxisMatrix(ActiveModel, ActiveModel.modelfile.FrameList[refindex], stageid);
                        q = Quaternion.RotationAxis(Vector3.Normalize(Vector3.TransformCoordinate(axis, mat)), rotateAngle);
                        TempMotionActiveBones(refindex, stageid, moveDelta, q, rotateAngle, false);
                    }
                }
                else
                {
                    //IDが低いボーンから回転させる
                    for (int i = 0; i < ActiveModel.bonemarkercontrols.Length; i++)
                    {
                        for (int j = 0; j < ActiveModel.CurrentSequence.StageCount[i]; j++)
                        {
                            // Indirectly selected bones were set by a pivot operation and are
                            // skipped, so they are not turned twice.
                            if (ActiveModel.CurrentSequence.GetBoneSelect(i, j) == true
                                && ActiveModel.bonemarkercontrols[i].IndirectSelected == false && xyzControl != null)
                            {
                                // Each bone gets the drag axis in its own axis frame, so one drag
                                // turns several bones about their respective local axes.
                                Matrix mat = xyzControl.GetAxisMatrix(ActiveModel, ActiveModel.modelfile.FrameList[i], j);

                                Vector3 dir = Vector3.Normalize(Vector3.TransformCoordinate(axis, mat));

                                moveDelta = dir * moveDistance;

                                q = Quaternion.RotationAxis(dir, rotateAngle);
                                // Bones without the XYZ flag can only rotate, so their move is
                                // cleared.
                                if ((ActiveModel.Bones[i].BoneFlags & BoneType.XYZ) == 0)
                                {
                                    moveDelta = Vector3.Zero;
                                }
                                TempMotionActiveBones(i, j, moveDelta, q, rotateAngle, false);
                            }
                        }
                    }
                }

                // Re-pose order: pose before physics, then matrices of bones attached to other
                // models, then screen positions of the controls, then the UpdateBone event.
                ActiveModel.UpdateBeforePhysics(physics, true);
                ActiveModel.UpdateRelatedBoneMatricies(modelDic);
                ActiveModel.UpdateControl(0f, camera, Size);
                OnUpdateBone();
            }
        }

        /// <summary>
        /// Composes a delta onto one bone stage's temporary motion. move is added to its Move and
        /// the rotation multiplied onto its Quaternion, while ValueA and ValueB are kept. The
        /// result is marked dirty and stored with SetTemporaryMotion. forceDisableMultiXYZBone
        /// skips the multi-bone orbit logic.
        /// </summary>
        public void TempMotionActiveBones(int boneindex, int stageid, Vector3 move, Quaternion quaternion, float angle,
            bool forceDisableMultiXYZBone)
        {
            if (ActiveModel != null)
            {
                Quaternion q;
                // Fixed-axis bones ignore the given axis and turn by angle about their own Axis.
                // With a zero axis or an identity rotation the result is plain identity.
                if ((ActiveModel.Bones[boneindex].BoneFlags & BoneType.FixAxis) > 0)
                {
                    if (ActiveModel.Bones[boneindex].Axis != Vector3.Zero && !quaternion.IsIdentity)
                    {
                        q = ActiveModel.tempmotions[boneindex][stageid].Quaternion
                            * Quaternion.RotationAxis(ActiveModel.Bones[boneindex].Axis, angle);
                    }
                    else
                    {
                        q = Quaternion.Identity;
                    }
                }
                else if (boneHandle.MultiXYZBone && !forceDisableMultiXYZBone)
                {
                    // In a multi-bone selection, other movable bones orbit the pivot at
                    // lastSelectedFramePosition when rotated. When only translated, they stay put
                    // if a selected ancestor already carries them.
                    q = ActiveModel.tempmotions[boneindex][stageid].Quaternion * quaternion;

                    if (boneHandle.TargetBoneControl != null
                        && boneHandle.TargetBoneControl.Frame.Bone.Index != boneindex
                        && (ActiveModel.modelfile.Bones[boneindex].BoneFlags & BoneType.XYZ) > 0)
                    {
                        //リンクボーン修正
                        if (!quaternion.IsIdentity)
                        {
                            int idx;
                            Vector3 parentmove = Vector3.Zero;
                            // Sums the temporary moves of all ancestors to estimate where this
                            // bone currently sits.
                            idx = ActiveModel.modelfile.Bones[boneindex].Parent;
                            while (idx >= 0)
                            {
                                //モーションを順に追加していく
                                for (int i = 0; i < ActiveModel.tempmotions[idx].Count; i++)
                                {
                                    parentmove += ActiveModel.tempmotions[idx][i].Move;
                                }
                                idx = ActiveModel.modelfile.Bones[idx].Parent;
                            }

                            // p is the bone's offset from the pivot, and adding R·p − p to the
                            // move swings it around the pivot. For p = (1, 0, 0) and a quarter
                            // turn about Y this adds (−1, 0, −1), leaving the bone at (0, 0, −1)
                            // from the pivot.
                            Vector3 p = parentmove + ActiveModel.modelfile.Bones[boneindex].Position
                                + ActiveModel.tempmotions[boneindex][stageid].Move - ActiveModel.lastSelectedFramePosition;

                            move += Vector3.TransformCoordinate(p, Matrix.RotationQuaternion(quaternion)) - p;
                        }
                        else
                        {
                            // Pure translation: if any ancestor has a selected stage, this bone
                            // already inherits that move, so its own move is cleared.
                            bool master = false;

                            int idx = ActiveModel.modelfile.Bones[boneindex].Parent;
                            while (idx >= 0 && !master)
                            {
                                for (int i = 0; i < ActiveModel.CurrentSequence.StageCount[idx]; i++)
                                {
                                    if (ActiveModel.CurrentSequence.GetBoneSelect(idx, i))
                                    {
                                        master = true;
                                        break;
                                    }
                                }
                                idx = ActiveModel.modelfile.Bones[idx].Parent;
                            }

                            if (master)
                            {
                                move = Vector3.Zero;
                            }
                        }
                    }
                }
                else
                {
                    q = ActiveModel.tempmotions[boneindex][stageid].Quaternion * quaternion;
                }

                MotionData m = new MotionData(ActiveModel.tempmotions[boneindex][stageid].Move + move,
                    q, ActiveModel.tempmotions[boneindex][stageid].ValueA, ActiveModel.tempmotions[boneindex][stageid].ValueB);
                m.Dirty = true;

                ActiveModel.SetTemporaryMotion(boneindex, stageid, m);

                NeedUpdateLocus = true;
                // LastBonePosition follows the handle target whenever something moved.
                if (move != Vector3.Zero && boneHandle.TargetBoneControl != null)
                {
                    boneHandle.LastBonePosition = boneHandle.TargetBoneControl.Frame.Position;
                }
            }
        }

        /// <summary>
        /// Seeks the active model to a frame while keeping edits that are in progress. It copies
        /// every stage of the motion list, seeks, then re-applies the copies marked Dirty as
        /// temporary motion. Only motion sequences are handled.
        /// </summary>
        public void UpdateTempMotion(long frame)
        {
            ModelObject mo = ActiveModel;
            if (mo != null)
            {
                MotionSequence seq = mo.CurrentSequence as MotionSequence;
                if (seq != null)
                {
                    if (mo != null && mo.modelfile != null)
                    {
                        if (mo.CurrentSequence is MotionSequence)
                        {
                            List<List<MotionData>> motiontemp = new List<List<MotionData>>();

                            for (int i = 0; i < mo.BoneCount; i++)
                            {
                                motiontemp.Add(new List<MotionData>());
                                for (int j = 0; j < mo.CurrentSequence.StageCount[i]; j++)
                                {
                                    motiontemp[i].Add(seq.motionlist[i][j]);

                                }
                            }

                            mo.Seek(frame);

                            for (int i = 0; i < mo.BoneCount; i++)
                            {
                                for (int j = 0; j < mo.CurrentSequence.StageCount[i]; j++)
                                {
                                    if (motiontemp[i][j].Dirty)
                                    {
                                        ActiveModel.SetTemporaryMotion(i, j, motiontemp[i][j]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a camera drag to every selected stage of camera bone 0, or to stage 0 when none
        /// is selected, then refreshes the view and the GUI.
        /// </summary>
        public void TempCamera(Vector3 move, Vector3 rotate, Vector3 targetRotate, BoneAxisMode mode)
        {
            int c = 0;
            for (int i = 0; i < CameraObject.CurrentSequence.StageCount[0]; i++)
            {
                if (CameraObject.CurrentSequence.GetBoneSelect(0, i))
                {
                    TempCamera(i, move, rotate, targetRotate, mode);
                    c++;
                }
            }

            if (c == 0)
            {
                TempCamera(0, move, rotate, targetRotate, mode);
            }

            UpdateCameraMotion(true);
        }
        /// <summary>
        /// Global mode subtracts move from the stage's Move. Local mode builds three axes from the
        /// camera position and up vector: normalise(up × position), normalise(position × that), and
        /// the position direction. X, Y and Z of move are applied along those.
        /// </summary>
        protected void TempCamera(int stageid, Vector3 move, Vector3 rotate, Vector3 targetRotate, BoneAxisMode mode)
        {
            float r;
            float f;

            if (mode == BoneAxisMode.Global)
            {
                move = CameraObject.tempmotions[0][stageid].Move - move;
            }
            else
            {
                Vector3 mov = Vector3.Normalize(Vector3.Cross(camera.UpVector, camera.Position));
                move = CameraObject.tempmotions[0][stageid].Move + mov * move.X - Vector3.Normalize(Vector3.Cross(camera.Position, mov)) * move.Y - Vector3.Normalize(camera.Position) * move.Z;
            }

            // Camera motion keeps its rotation vector in the quaternion's X, Y and Z, with W
            // carried over unchanged (TempCameraAbsolute uses W as a flag). Here (rotate −
            // targetRotate)/10 is added: a rotate of 1.0 adds 0.1.
            rotate.X = CameraObject.tempmotions[0][stageid].Quaternion.X + (rotate.X - targetRotate.X) / 10f;
            rotate.Y = CameraObject.tempmotions[0][stageid].Quaternion.Y + (rotate.Y - targetRotate.Y) / 10f;
            rotate.Z = CameraObject.tempmotions[0][stageid].Quaternion.Z + (rotate.Z - targetRotate.Z) / 10f;

            // The stage's radius and field of view are the camera's current values minus those
            // held by the other stages. With radius 45 and another stage holding 5, this stage
            // stores 40.
            r = camera.Radius;
            f = camera.Fov;
            for (int i = 0; i < CameraObject.CurrentSequence.StageCount[0]; i++)
            {
                if (i != stageid)
                {
                    r -= CameraObject.tempmotions[0][i].ValueA;
                    f -= CameraObject.tempmotions[0][i].ValueB;
                }
            }

            CameraObject.SetTemporaryMotion(0, stageid, new MotionData(move,
                new Quaternion(rotate, CameraObject.tempmotions[0][stageid].Quaternion.W), Vector3.Zero, r, f));

            // For a target rotation the view is recomputed first. The move is then shifted by the
            // difference between the position saved in VectorA at drag start and the new camera
            // position, and the motion is written again.
            if (targetRotate != Vector3.Zero)
            {
                UpdateCameraMotion(true);
                move += CameraObject.tempmotions[0][stageid].VectorA - camera.Position;

                CameraObject.SetTemporaryMotion(0, stageid, new MotionData(move,
                new Quaternion(rotate, CameraObject.tempmotions[0][stageid].Quaternion.W), Vector3.Zero, r, f));
            }
        }

        /// <summary>
        /// Writes absolute values instead of deltas to the selected stages, or stage 0. W of the
        /// rotation quaternion is 0 when spline is true and 1 otherwise.
        /// </summary>
        public void TempCameraAbsolute(Vector3 move, Vector3 rotate, float radius, float fov, bool spline)
        {
            int c = 0;
            for (int i = 0; i < CameraObject.CurrentSequence.StageCount[0]; i++)
            {
                if (CameraObject.CurrentSequence.GetBoneSelect(0, i))
                {
                    TempCameraAbsolute(i, move, rotate, radius, fov, spline);
                    c++;
                }
            }

            if (c == 0)
            {
                TempCameraAbsolute(0, move, rotate, radius, fov, spline);
            }

            UpdateCameraMotion(true);
        }

        protected void TempCameraAbsolute(int stageid, Vector3 move, Vector3 rotate, float radius, float fov, bool spline)
        {
            CameraObject.SetTemporaryMotion(0, stageid, new MotionData(move, new Quaternion(rotate, spline ? 0 : 1),
                Vector3.Zero, radius, fov));
        }

        #endregion

        #region update camera

        /// <summary>
        /// Pushes the blended camera values (motionvalues[0]) into the camera. Outside model
        /// editing, or with CameraFollowView on, a camera attached to a valid model bone is offset
        /// by that bone's position minus Camera.DefaultMove and rotated by its rotation matrix.
        /// Otherwise the values are used as they are.
        /// </summary>
        public void UpdateCameraMotion(bool updategui)
        {
            CameraSequence c = CameraObject.CurrentSequence as CameraSequence;

            if (state.ModelEditing == false || CameraFollowView)
            {
                // The attachment is used only when the model exists, has a model file and the bone
                // index is below its bone count.
                if (CameraObject.propSequence.Propdata.RelatedModelID >= 0
                    && modelDic.ContainsKey(CameraObject.propSequence.Propdata.RelatedModelID)
                    && modelDic[CameraObject.propSequence.Propdata.RelatedModelID].modelfile != null
                    && CameraObject.propSequence.Propdata.RelatedBoneID < modelDic[CameraObject.propSequence.Propdata.RelatedModelID].modelfile.Bones.Length)
                {
                    PmxFrame trgframe = modelDic[CameraObject.propSequence.Propdata.RelatedModelID].modelfile.FrameList[CameraObject.propSequence.Propdata.RelatedBoneID];
                    camera.UpdateView(c.motionvalues[0].Move + trgframe.Position - Camera.DefaultMove, c.motionvalues[0].Quaternion,
                        camera.targetRotate, c.motionvalues[0].ValueA, c.motionvalues[0].ValueB, trgframe.RotationMatrix);
                }
                else
                {
                    camera.UpdateView(c.motionvalues[0].Move, c.motionvalues[0].Quaternion,
                        camera.targetRotate, c.motionvalues[0].ValueA, c.motionvalues[0].ValueB, Matrix.Identity);
                }
            }
            else
            {
                camera.UpdateView(c.motionvalues[0].Move, c.motionvalues[0].Quaternion,
                    camera.targetRotate, c.motionvalues[0].ValueA, c.motionvalues[0].ValueB, Matrix.Identity);
            }

            if (updategui)
            {
                OnUpdateCamera();
            }
        }

        #endregion

        #region control event

        /// <summary>
        /// Hovering a bone marker shows its image and name in the tooltip.
        /// </summary>
        private void SystemController_MouseOver(object sender, MouseEventArgs e)
        {
            BoneMarkerControl b = sender as BoneMarkerControl;
            if (b != null)
            {
                boneToolTip.UpdateImage(b);
                boneToolTip.UpdateLocation(this.Size);
            }
        }

        private void ctrl_MouseOver(object sender, MouseEventArgs e)
        {
            WellKnownBoneIKControl w = sender as WellKnownBoneIKControl;
            if (w != null)
            {
                boneToolTip.UpdateImage(w);
                boneToolTip.UpdateLocation(this.Size);
            }
        }

        /// <summary>
        /// Whenever the camera changes, the screen positions of the active model's controls, the
        /// tooltip and the bone handle are recomputed.
        /// </summary>
        private void camera_Update(object sender, EventArgs e)
        {
            if (activeModel != null)
            {
                activeModel.UpdateControl(0f, camera, Size);
            }
            boneToolTip.UpdateLocation(this.Size);
            boneHandle.UpdateLocation(this);
        }

        #endregion

        #region action

        /// <summary>
        /// Tells the control the current panel size before listing it, so docked positions are
        /// right from the first frame.
        /// </summary>
        private void AddControl(ScreenControl ctrl)
        {
            ctrl.ScreenSizeChanged(this.Size);
            controls.Add(ctrl);
        }

        /// <summary>
        /// Disposes the control as well as unlisting it.
        /// </summary>
        private void RemoveControl(ScreenControl ctrl)
        {
            ctrl.Dispose();
            controls.Remove(ctrl);
        }

        /// <summary>
        /// Chooses a loader by extension: .pmd or .pmx, anything else returns null. For compressed
        /// files the extension of the inner model file name is used instead. The comparison is
        /// case-sensitive.
        /// </summary>
        public ModelFile GetModelFile(string filename, string modelfilename)
        {
            string ext = Path.GetExtension(filename);
            if (SystemController.IsCompressedFile(filename) && !string.IsNullOrEmpty(modelfilename))
            {
                ext = Path.GetExtension(modelfilename);
            }

            if (ext == ".pmd")
            {
                return PmdFile.Open(device, filename, modelfilename);
            }
            else if (ext == ".pmx")
            {
                return PmxFile.Open(device, filename, modelfilename);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps a loaded model file as a character, registers it in the lists and dictionaries and
        /// makes it active. It then hooks marker and morph events, poses the character at frame 0,
        /// renders its thumbnails and recomputes vertex offsets. A null modelfile shows an error
        /// and returns null.
        /// </summary>
        public Character AddPmdFile(ModelFile modelfile, int id)
        {
            if (modelfile != null)
            {
                OnClearControlSelections();
                Character model = new Character(device, physics, modelfile);
                model.ID = id;
                AddModel(model);
                characterlist.Add(model);

                string name = Path.GetFileName(model.modelfile.FileName);
                // modelNameDic keeps the first model loaded under a given file name; later models
                // with the same name are not added.
                if (!string.IsNullOrEmpty(name) && !modelNameDic.ContainsKey(name))
                {
                    modelNameDic.Add(name, model);
                }

                // Texture change notifications are only wired for files that are not inside an
                // archive.
                if (model.modelfile != null && !modelfile.CompressedFile)
                {
                    model.modelfile.TextureChanged += new TextureWatcherHandler(modelfile_TextureChanged);
                }
                activeModel = model;
                //初期化するとイベントが発動してしまうので、先に登録しておく
                for (int i = 0; i < model.bonemarkercontrols.Length; i++)
                {
                    model.bonemarkercontrols[i].MouseOver += new MouseEventHandler(SystemController_MouseOver);
                    model.bonemarkercontrols[i].ChangeSelectState += new BoneMarkerControlEventHandler(BoneControl_ChangeSelectState);
                }

                foreach (WellKnownBoneIKControl ctrl in model.WKBoneControls)
                {
                    ctrl.MouseOver += new MouseEventHandler(ctrl_MouseOver);
                }

                // Morph changes set a per-morph flag; out-of-range indices are ignored.
                model.TempMorphChanged += delegate(int idx, int stage)
                {
                    if (idx < model.tempmorphs.Length)
                    {
                        model.tempmorphs[idx] = true;
                    }
                };

                // Seek(0) poses the model before GetThmbnail renders it.
                model.Seek(0);
                model.Thumbnail = GetThmbnail(model);
                model.Thumbnail_Small = model.Thumbnail.GetThumbnailImage(32, 32, null, IntPtr.Zero);

                // Vertex offsets depend on modellist order, so they are recomputed after every
                // add.
                UpdateVertexIndexOffset();

                return model;
            }
            else
            {
                MessageBox.Show(this, Properties.Resources.LoadModelFileErrorMessage, Properties.Resources.ErrorCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// Appends to both model lists and the ID dictionary; Dictionary.Add throws if the ID is
        /// already used. Offscreen targets get the new list, and effect shared parameters are
        /// rebuilt.
        /// </summary>
        protected void AddModel(ModelObject model)
        {
            modellist.Add(model);
            exmodellist.Add(model);
            modelDic.Add(model.ID, model);

            for (int i = 0; i < offscreenList.Count; i++)
            {
                offscreenList[i].UpdateModelList(modellist);
            }

            RefreshEffectSharedParameters();
        }

        /// <summary>
        /// Reloads one texture after its file changed: the old one is disposed and a failed load
        /// leaves null. If the model tracks toon colours, the texture is loaded a second time and
        /// its bottom-left pixel locked read-only. The four bytes go into TextureToonColors in
        /// blue, green, red, alpha order.
        /// </summary>
        private void modelfile_TextureChanged(ModelFile model, int TextureIndex)
        {
            if (model.Textures[TextureIndex] != null && !model.Textures[TextureIndex].Disposed)
            {
                model.Textures[TextureIndex].Dispose();
            }

            try
            {
                model.Textures[TextureIndex] =
                    ModelFile.LoadTextureFromFile(device, model.FileName, model.ModelFileName, model.TextureFileNames[TextureIndex]);
            }
            catch (Direct3D9Exception)
            {
                model.Textures[TextureIndex] = null;
            }

            if (model.TextureToonColors != null)
            {
                byte[] temp = new byte[4];
                if (model.Textures[TextureIndex] != null && !model.Textures[TextureIndex].Disposed)
                {
                    using (Texture tex = ModelFile.LoadTextureFromFile(device, model.FileName, model.ModelFileName,
                        model.TextureFileNames[TextureIndex]))
                    {
                        SurfaceDescription td = tex.GetLevelDescription(0);
                        // Data.Read returns the number of bytes read; only a full 4-byte read
                        // updates the colour.
                        if (tex.LockRectangle(0, new Rectangle(0, td.Height - 1, 1, 1), LockFlags.ReadOnly).Data.Read(temp, 0, 4) == 4)
                        {
                            model.TextureToonColors[TextureIndex] = new Color4(((float)temp[3]) / 255f, ((float)temp[2]) / 255f,
                                ((float)temp[1]) / 255f, ((float)temp[0]) / 255f);
                        }
                        tex.UnlockRectangle(0);
                    }
                }
            }
        }

        /// <summary>
        /// Same registration as AddPmdFile for an accessory, except that the accessory opens its
        /// own file, joins accessorylist and gets no morph or well-known bone hooks.
        /// </summary>
        public Accessory AddAccessoryFile(string filename, string modelfilename, int id)
        {
            Accessory model = new Accessory(device, filename, modelfilename);

            if (model.modelfile != null)
            {
                model.ID = id;
                OnClearControlSelections();
                AddModel(model);
                accessorylist.Add(model);
                activeModel = model;

                string name = Path.GetFileName(model.modelfile.FileName);
                if (!string.IsNullOrEmpty(name) && !modelNameDic.ContainsKey(name))
                {
                    modelNameDic.Add(name, model);
                }

                if (model.modelfile != null && !model.modelfile.CompressedFile)
                {
                    model.modelfile.TextureChanged += new TextureWatcherHandler(modelfile_TextureChanged);
                }

                for (int i = 0; i < model.bonemarkercontrols.Length; i++)
                {
                    model.bonemarkercontrols[i].MouseOver += new MouseEventHandler(SystemController_MouseOver);
                    model.bonemarkercontrols[i].ChangeSelectState += new BoneMarkerControlEventHandler(BoneControl_ChangeSelectState);
                }

                model.Seek(0);
                model.Thumbnail = GetThmbnail(model);
                model.Thumbnail_Small = model.Thumbnail.GetThumbnailImage(32, 32, null, IntPtr.Zero);

                UpdateVertexIndexOffset();

                return model;
            }
            else
            {
                MessageBox.Show(this, Properties.Resources.LoadModelFileErrorMessage, Properties.Resources.ErrorCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        /// <summary>
        /// Gives each model a running vertex offset in modellist order, skipping objects without a
        /// model file: models of 1000 and 500 vertices get offsets 0 and 1000.
        /// </summary>
        protected void UpdateVertexIndexOffset()
        {
            int offset = 0;
            for (int i = 0; i < modellist.Count; i++)
            {
                if (modellist[i].modelfile != null)
                {
                    modellist[i].modelfile.VertexIndexOffset = offset;
                    offset += modellist[i].modelfile.VertexCount;
                }
            }
        }

        /// <summary>
        /// Runs inside RenderLockObject because it compiles an effect and changes lists read while
        /// rendering. The effect object is registered only at the end, after its effect compiled; a
        /// failed compile disposes it and returns null. If the effect file is missing, the object
        /// is still added, without an effect.
        /// </summary>
        public EffectObject AddEffectFile(string effectfilename, string modelfilename, int id)
        {
            lock (RenderLockObject)
            {
                EffectObject model = new EffectObject(device, modelfilename);

                if (model.modelfile != null)
                {
                    model.ID = id;
                    OnClearControlSelections();
                    string name = Path.GetFileName(model.modelfile.FileName);
                    if (!string.IsNullOrEmpty(name) && !modelNameDic.ContainsKey(name))
                    {
                        modelNameDic.Add(name, model);
                    }

                    //初期化するとイベントが発動してしまうので、先に登録しておく
                    for (int i = 0; i < model.bonemarkercontrols.Length; i++)
                    {
                        model.bonemarkercontrols[i].MouseOver += new MouseEventHandler(SystemController_MouseOver);
                        model.bonemarkercontrols[i].ChangeSelectState += new BoneMarkerControlEventHandler(BoneControl_ChangeSelectState);
                    }

                    //サムネイル作成
                    Bitmap bitmap;
                    // Thumbnail: a 48×48 bitmap with the PNG beside the effect file centred in it
                    // if one exists, and the effect's file name drawn on top.
                    if (File.Exists(Path.GetDirectoryName(effectfilename) + "\\" +
                        Path.GetFileNameWithoutExtension(effectfilename) + ".png"))
                    {
                        bitmap = new Bitmap(48, 48);

                        Bitmap pngimage = new Bitmap(Path.GetDirectoryName(effectfilename) + "\\" +
                        Path.GetFileNameWithoutExtension(effectfilename) + ".png");

                        System.Drawing.Font fnt = new System.Drawing.Font(Properties.Resources.FontFamilyName, 8);
                        Graphics g = Graphics.FromImage(bitmap);
                        g.DrawImage(pngimage, new Point((48 - pngimage.Width) / 2, (48 - pngimage.Height) / 2));

                        string text;
                        text = Path.GetFileNameWithoutExtension(effectfilename);

                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        g.DrawString(text, fnt, Brushes.Black, new Rectangle(0, 0, 48, 48), new StringFormat());
                        g.Dispose();
                    }
                    else
                    {
                        bitmap = new Bitmap(48, 48);

                        System.Drawing.Font fnt = new System.Drawing.Font(Properties.Resources.FontFamilyName, 8);
                        Graphics g = Graphics.FromImage(bitmap);

                        string text;
                        text = Path.GetFileNameWithoutExtension(effectfilename);

                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        g.DrawString(text, fnt, Brushes.Black, new Rectangle(0, 0, 48, 48), new StringFormat());
                        g.Dispose();
                    }

                    model.Thumbnail = bitmap;
                    model.Thumbnail_Small = model.Thumbnail.GetThumbnailImage(32, 32, null, IntPtr.Zero);

                    if (File.Exists(effectfilename))
                    {
                        waitingDlg = new WaitingDialog();
                        waitingDlg.Text = Properties.Resources.LoadingEffectFileMessage;
                        waitingDlg.StartPosition = FormStartPosition.CenterParent;
                        waitingDlg.Show(this);

                        bool disposable;

                        Effect eff = MikuMikuEffect.LoadEffect(this, Device, effectfilename, out disposable);

                        // Null means loading failed; the waiting dialog is closed on every exit
                        // path.
                        if (eff == null)
                        {
                            model.Dispose(physics);

                            waitingDlg.Hide();
                            waitingDlg.Dispose();
                            waitingDlg = null;
                            return null;
                        }

                        MikuMikuEffect mikuEffect = new MikuMikuEffect(Device, effectfilename, eff, disposable, this, model);

                        // A MikuMikuEffect that disposed itself during construction counts as a
                        // load error.
                        if (mikuEffect.Disposed)
                        {
                            MessageBox.Show(this, Properties.Resources.LoadModelFileErrorMessage, Properties.Resources.ErrorCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            model.Dispose(physics);

                            waitingDlg.Hide();
                            waitingDlg.Dispose();
                            waitingDlg = null;
                            return null;
                        }

                        mikuEffect.DebugCommandProcessing += new DebugEffectHandler(OnDebugCommandProcessing);
                        model.SetEffect(mikuEffect);

                        model.EffectChanged += new EffectFileChangedHandler(effobj_EffectChanged);
                        model.StartEffectChange += new EffectFileChangedHandler(effobj_StartEffectChange);
                        model.EndEffectChange += new EffectFileChangedHandler(effobj_EndEffectChange);
                        effectList.Add(mikuEffect);

                        // Shader effects and post effects are also kept in their own lists by
                        // type.
                        if (mikuEffect.EffectType == EffectType.ShaderEffect)
                        {
                            shaderEffectList.Add(model);
                        }

                        if (mikuEffect.EffectType == EffectType.PostEffect)
                        {
                            postEffectList.Add(model);
                        }

                        waitingDlg.Hide();
                        waitingDlg.Dispose();
                        waitingDlg = null;
                    }

                    AddModel(model);
                    effectobjlist.Add(model);
                    activeModel = model;

                    return model;
                }
                else
                {
                    MessageBox.Show(this, Properties.Resources.LoadModelFileErrorMessage, Properties.Resources.ErrorCaption,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
            }
        }

        /// <summary>
        /// StopUpdate pauses Update and Render while the effect is swapped. The dialog is shown
        /// through Invoke on the control's own thread, and ShowWaitingDialog clears StopUpdate
        /// again once it is shown.
        /// </summary>
        private void effobj_StartEffectChange(EffectObject effect)
        {
            StopUpdate = true;
            waitingDlg = new WaitingDialog();
            waitingDlg.Text = Properties.Resources.ReloadingEffectFileMessage;
            waitingDlg.StartPosition = FormStartPosition.CenterParent;
            this.Invoke(new EventHandler(ShowWaitingDialog));
        }

        private void ShowWaitingDialog(object obj, EventArgs e)
        {
            waitingDlg.Show(this);
            StopUpdate = false;
        }

        /// <summary>
        /// Replaces the effect in effectList: the old one is removed once disposed and the new one
        /// added if it is live. Offscreen targets whose source effect was disposed are released,
        /// walking backwards so RemoveAt does not skip entries.
        /// </summary>
        private void effobj_EndEffectChange(EffectObject effect)
        {
            if (effect.OldEffect != null && effect.OldEffect.Disposed)
            {
                effectList.Remove(effect.OldEffect);
            }

            if (effect.EntireEffect != null && !effect.EntireEffect.Disposed)
            {
                effectList.Add(effect.EntireEffect);
            }

            for (int i = offscreenList.Count - 1; i >= 0; i--)
            {
                if (offscreenList[i].OriginalDisposed)
                {
                    offscreenList[i].Dispose();
                    offscreenList.RemoveAt(i);
                }
            }
            OnUpdateEffect();

            if (waitingDlg != null)
            {
                this.Invoke(new EventHandler(HideWaitingDialog));
            }
        }

        private void HideWaitingDialog(object obj, EventArgs e)
        {
            waitingDlg.Hide();
            waitingDlg.Dispose();
            waitingDlg = null;
        }

        /// <summary>
        /// Recompiles an effect object's effect from its file. StopUpdate is held only during the
        /// load, and a failed load leaves the old effect in place. Offscreen targets that disposed
        /// themselves are dropped, and the rest get the current model list.
        /// </summary>
        private void effobj_EffectChanged(EffectObject effobj)
        {
            StopUpdate = true;

            bool disposable;
            Effect eff = MikuMikuEffect.LoadEffect(this, Device, effobj.EntireEffect.EffectFileName, out disposable);

            StopUpdate = false;
            if (eff == null)
            {
                return;
            }

            MikuMikuEffect mikuEffect = new MikuMikuEffect(Device, effobj.EntireEffect.EffectFileName, eff, disposable, this, effobj);

            if (mikuEffect.Disposed)
            {
                MessageBox.Show(this, Properties.Resources.LoadModelFileErrorMessage, Properties.Resources.ErrorCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            mikuEffect.DebugCommandProcessing += new DebugEffectHandler(OnDebugCommandProcessing);
            effobj.SetEffect(mikuEffect);

            for (int i = offscreenList.Count - 1; i >= 0; i--)
            {
                if (offscreenList[i].Disposed)
                {
                    offscreenList.RemoveAt(i);
                }
            }

            for (int i = 0; i < offscreenList.Count; i++)
            {
                offscreenList[i].UpdateModelList(modellist);
            }

            RefreshEffectSharedParameters();
        }

        /// <summary>
        /// Rebuilds the static shared-parameter table from scratch in modellist order, so it has to
        /// run again after any add, removal or reload of an effect object.
        /// </summary>
        public void RefreshEffectSharedParameters()
        {
            //すべてのシェーダーファイルをクリアして登録しなおす
            MikuMikuEffect.SharedParameters.Clear();

            for (int i = 0; i < modellist.Count; i++)
            {
                if (modellist[i] is EffectObject)
                {
                    (modellist[i] as EffectObject).RegistSharedParameters();
                }
            }
        }

        /// <summary>
        /// The new camera's list index is the current count, and its stage 0 starts from the live
        /// camera. Colour compensation is refreshed because with more than one camera
        /// EnableColorCompensation keeps ColorCompTexture.
        /// </summary>
        public CameraObject AddCameraObject(int id)
        {
            int listid = cameralist.Count;
            CameraObject cameraObj = new CameraObject(device, listid);
            cameraObj.SetTemporaryMotion(0, 0, new MotionData(camera, false));

            OnUpdateCamera();

            if (cameraObj != null)
            {
                cameraObj.ID = id;
                OnClearControlSelections();
                modellist.Add(cameraObj);
                exmodellist.Add(cameraObj);

                cameralist.Add(cameraObj);
                modelDic.Add(cameraObj.ID, cameraObj);

                for (int i = 0; i < cameraObj.bonemarkercontrols.Length; i++)
                {
                    cameraObj.bonemarkercontrols[i].MouseOver += new MouseEventHandler(SystemController_MouseOver);
                    cameraObj.bonemarkercontrols[i].ChangeSelectState += new BoneMarkerControlEventHandler(BoneControl_ChangeSelectState);
                }

                EnableColorCompensation(true);

                return cameraObj;
            }

            return null;
        }

        /// <summary>
        /// The light starts from the given LightInfo. lightid selects its slot, while id is its key
        /// in modelDic.
        /// </summary>
        public LightObject AddLightObject(LightInfo light, bool enable, int id, int lightid)
        {
            LightObject lightObj = new LightObject(device, lightid, enable);
            lightObj.SetTemporaryMotion(0, 0, new MotionData(light, false));

            if (lightObj != null)
            {
                lightObj.ID = id;
                OnClearControlSelections();
                modellist.Add(lightObj);
                exmodellist.Add(lightObj);

                lightlist.Add(lightObj);
                modelDic.Add(lightObj.ID, lightObj);

                return lightObj;
            }

            return null;
        }

        public ProjectObject AddProjectObject(int id)
        {
            ProjectObject obj = new ProjectObject();

            if (obj != null)
            {
                obj.ID = id;
                projectObject = obj;
                OnClearControlSelections();
                modellist.Add(obj);
                exmodellist.Add(obj);

                modelDic.Add(obj.ID, obj);

                return obj;
            }

            return null;
        }

        public FilterObject AddFilterObject(int id)
        {
            FilterObject obj = new FilterObject();

            if (obj != null)
            {
                obj.ID = id;
                filterObject = obj;
                OnClearControlSelections();
                modellist.Add(obj);
                exmodellist.Add(obj);

                modelDic.Add(obj.ID, obj);

                return obj;
            }

            return null;
        }

        /// <summary>
        /// Unregisters and disposes a model and clears every reference to it. The name dictionary
        /// is rebuilt from the remaining models. Attachments to a removed character are reset to -1
        /// on all characters, accessories and effect objects. A removed effect object is detached
        /// from any model using it. Disposed offscreen targets are released, then vertex offsets
        /// and shared parameters are recomputed.
        /// </summary>
        public void RemoveModel(ModelObject model)
        {
            OnClearControlSelections();

            modelDic.Remove(model.ID);

            //関係ボーンの修正はキャラクターのみ行う
            #region setrelated

            model.Dispose(physics);

            modellist.Remove(model);
            exmodellist.Remove(model);

            // Rebuilt instead of removing one key, because several models may share a file name
            // and only the first was stored.
            modelNameDic.Clear();
            foreach (ModelObject mo in modellist)
            {
                if (mo.modelfile != null)
                {
                    string name = Path.GetFileName(mo.modelfile.FileName);
                    if (!string.IsNullOrEmpty(name) && !modelNameDic.ContainsKey(name))
                    {
                        modelNameDic.Add(name, mo);
                    }
                }
            }

            if (model.EntireEffect != null)
            {
                effectList.Remove(model.EntireEffect);
            }

            if (model is Character)
            {
                characterlist.Remove(model);

                // Characters check every attachment slot in both the current and the keyed
                // property data; accessories and effect objects only use slot 0.
                foreach (Character c in characterlist)
                {
                    for (int i = 0; i < c.propSequence.Propdata.relatedList.Length; i++)
                    {
                        if (c.propSequence.Propdata.relatedList[i].RelatedModelID == model.ID)
                        {
                            c.propSequence.Propdata.relatedList[i].RelatedModelID = -1;
                            c.propSequence.Propdata.relatedList[i].RelatedBoneID = -1;
                        }
                    }

                    for (int j = 0; j < c.propSequence.propdatalist.Count; j++)
                    {
                        for (int i = 0; i < c.propSequence.propdatalist[j].relatedList.Length; i++)
                        {
                            if (c.propSequence.propdatalist[j].relatedList[i].RelatedModelID == model.ID)
                            {
                                c.propSequence.propdatalist[j].relatedList[i].RelatedModelID = -1;
                                c.propSequence.propdatalist[j].relatedList[i].RelatedBoneID = -1;
                            }
                        }
                    }
                }

                foreach (Accessory a in accessorylist)
                {
                    if (a.propSequence.Propdata.relatedList[0].RelatedModelID == model.ID)
                    {
                        a.propSequence.Propdata.relatedList[0].RelatedModelID = -1;
                        a.propSequence.Propdata.relatedList[0].RelatedBoneID = -1;
                    }

                    for (int i = 0; i < a.propSequence.propdatalist.Count; i++)
                    {
                        if (a.propSequence.propdatalist[i].relatedList[0].RelatedModelID == model.ID)
                        {
                            a.propSequence.propdatalist[i].relatedList[0].RelatedModelID = -1;
                            a.propSequence.propdatalist[i].relatedList[0].RelatedBoneID = -1;
                        }
                    }
                }

                foreach (EffectObject a in effectobjlist)
                {
                    if (a.propSequence.Propdata.relatedList[0].RelatedModelID == model.ID)
                    {
                        a.propSequence.Propdata.relatedList[0].RelatedModelID = -1;
                        a.propSequence.Propdata.relatedList[0].RelatedBoneID = -1;
                    }

                    for (int i = 0; i < a.propSequence.propdatalist.Count; i++)
                    {
                        if (a.propSequence.propdatalist[i].relatedList[0].RelatedModelID == model.ID)
                        {
                            a.propSequence.propdatalist[i].relatedList[0].RelatedModelID = -1;
                            a.propSequence.propdatalist[i].relatedList[0].RelatedBoneID = -1;
                        }
                    }
                }
            }
            else if (model is Accessory)
            {
                accessorylist.Remove(model);
            }
            else if (model is EffectObject)
            {
                effectobjlist.Remove(model);
                postEffectList.Remove(model as EffectObject);
                shaderEffectList.Remove(model as EffectObject);
                foreach (ModelObject obj in modellist)
                {
                    if (obj.EntireEffectObject == model)
                    {
                        obj.EntireEffectObject = null;
                    }

                    if (obj.MaterialEffects != null)
                    {
                        for (int i = 0; i < obj.MaterialEffects.Length; i++)
                        {
                            if (obj.MaterialEffects[i] == model)
                            {
                                obj.MaterialEffects[i] = null;
                            }
                        }
                    }
                }
                OnUpdateEffect();
            }

            //リストから削除しずみのオフスクリーン情報を削除
            for (int i = offscreenList.Count - 1; i >= 0; i--)
            {
                // Walks backwards so RemoveAt does not skip entries.
                if (offscreenList[i].OriginalDisposed)
                {
                    offscreenList[i].Dispose();
                    offscreenList.RemoveAt(i);
                }
            }

            for (int i = 0; i < offscreenList.Count; i++)
            {
                offscreenList[i].UpdateModelList(modellist);
            }

            #endregion

            UpdateVertexIndexOffset();
            RefreshEffectSharedParameters();

            xyzControl.Enable = false;
        }

        /// <summary>
        /// Each list is checked before removing. If this camera was the one rendered to the screen,
        /// that selection is cleared.
        /// </summary>
        public void RemoveCamera(CameraObject camera)
        {
            if (cameralist.Contains(camera))
            {
                cameralist.Remove(camera);
            }

            if (modellist.Contains(camera))
            {
                modellist.Remove(camera);
            }

            if (exmodellist.Contains(camera))
            {
                exmodellist.Remove(camera);
            }

            if (modelDic.ContainsKey(camera.ID))
            {
                modelDic.Remove(camera.ID);
            }

            camera.Dispose(physics);

            if (ScreenCamera == camera)
            {
                screencamera = null;
                ScreenCamera = null;
            }
        }

        /// <summary>
        /// Removes and disposes every loaded model but keeps cameras, lights, project and filter
        /// objects, walking backwards so RemoveAt does not shift unvisited items. ClearProjectData
        /// then trims cameras to the first and rebuilds the lists.
        /// </summary>
        public void ClearAllModel()
        {
            activeModel = null;
            OnClearControlSelections();
            for (int i = modellist.Count - 1; i >= 0; i--)
            {
                if (!(modellist[i] is CameraObject) && !(modellist[i] is LightObject) &&
                    !(modellist[i] is ProjectObject) && !(modellist[i] is FilterObject))
                {
                    modelDic.Remove(modellist[i].ID);
                    modellist[i].Dispose(physics);
                    modellist.RemoveAt(i);
                }
            }

            ClearProjectData();
        }

        #endregion

        #region controller

        /// <summary>
        /// Handles a selection change from a marker. A direct selection records that bone and its
        /// current position as the pivot used by multi-bone rotation and centre compensation. The
        /// sequence's selection flag is only written for a valid bone and stage index, and that
        /// bone's indirect flag is then cleared.
        /// </summary>
        private void BoneControl_ChangeSelectState(BoneMarkerControl ctrl)
        {
            if (modelDic.ContainsKey(ctrl.ModelID))
            {
                ModelObject model = modelDic[ctrl.ModelID];

                if (ctrl.Selected && !ctrl.IndirectSelected)
                {
                    model.lastSelectBoneIndex = ctrl.BoneIndex;
                    model.lastSelectedFramePosition = model.modelfile.FrameList[model.lastSelectBoneIndex].Position;
                }

                if (ctrl.BoneIndex < model.CurrentSequence.BoneCount && ctrl.StageID < model.CurrentSequence.StageCount[ctrl.BoneIndex])
                {
                    model.CurrentSequence.SetBoneSelect(ctrl.BoneIndex, ctrl.StageID, ctrl.Selected);
                    model.bonemarkercontrols[ctrl.BoneIndex].IndirectSelected = false;
                }
                UpdateBoneControl();
            }
        }

        /// <summary>
        /// Recomputes handle, gizmo and axis-button state from the selected markers, and rotation
        /// buttons are enabled only when every selected bone can rotate. With no selection the
        /// handle is hidden. Otherwise the handle targets the last selected bone when its index is
        /// valid, else the last selected marker found. MultiXYZBone is set only when more than one
        /// marker is selected.
        /// </summary>
        public void UpdateBoneControl()
        {
            if (ActiveModel != null)
            {
                BoneMarkerControl bmc = null;
                bool enX = true;
                bool enXYZ = true;
                bool UpdateXYZControl = true;
                int selected = 0;
                if (ActiveModel.bonemarkercontrols != null)
                {
                    for (int i = 0; i < ActiveModel.bonemarkercontrols.Length; i++)
                    {
                        if (ActiveModel.bonemarkercontrols[i].Selected && ActiveModel.bonemarkercontrols[i].Frame != null)
                        {
                            enX &= (ActiveModel.bonemarkercontrols[i].Frame.Bone.BoneFlags & BoneType.Rotate) > 0;
                            enXYZ |= (ActiveModel.bonemarkercontrols[i].Frame.Bone.BoneFlags & BoneType.XYZ) > 0;
                            UpdateXYZControl &= ((ActiveModel.bonemarkercontrols[i].Frame.Bone.BoneFlags & BoneType.XYZ) == 0 &&
                                ((ActiveModel.bonemarkercontrols[i].Frame.Bone.BoneFlags & BoneType.Rotate) > 0));
                            bmc = ActiveModel.bonemarkercontrols[i];
                            selected++;
                        }
                    }
                }
                if (selected == 0)
                {
                    enX = false;
                    enXYZ = false;

                    boneHandle.Enable = false;
                    boneHandle.Visible = false;
                }
                else
                {
                    if (boneHandle.TargetBoneControl == null)
                    {
                        //前回の選択ボーン
                        if (ActiveModel.lastSelectBoneIndex >= 0 && ActiveModel.lastSelectBoneIndex < ActiveModel.bonemarkercontrols.Length)
                        {
                            boneHandle.TargetBoneControl = ActiveModel.bonemarkercontrols[ActiveModel.lastSelectBoneIndex];
                        }
                        else
                        {
                            boneHandle.TargetBoneControl = bmc;
                        }
                    }

                    // The gizmo is fed from the motion list of the last selected bone; the handle
                    // refresh is skipped when that index is past the list.
                    if (ActiveModel.lastSelectBoneIndex < (ActiveModel.CurrentSequence as MotionSequence).motionlist.Length)
                    {
                        xyzControl.SetMotionData((ActiveModel.CurrentSequence as MotionSequence).motionlist[ActiveModel.lastSelectBoneIndex],
                            boneHandle.TargetBoneControl.StageID, ActiveModel, ActiveModel.modelfile.FrameList[ActiveModel.lastSelectBoneIndex]);

                        xyzControl.Visible = true;
                        xyzControl.Frame = ActiveModel.modelfile.FrameList[ActiveModel.lastSelectBoneIndex];

                        if (ActiveModel.lastSelectBoneIndex >= 0 && ActiveModel.lastSelectBoneIndex < ActiveModel.bonemarkercontrols.Length)
                        {
                            boneHandle.TargetBoneControl = ActiveModel.bonemarkercontrols[ActiveModel.lastSelectBoneIndex];
                        }
                        else
                        {
                            boneHandle.TargetBoneControl = bmc;
                        }
                        boneHandle.Enable = true;
                        boneHandle.Visible = true;
                        boneHandle.MultiXYZBone = (selected > 1) && (enXYZ || !UpdateXYZControl);
                        boneHandle.LastBonePosition = boneHandle.TargetBoneControl.Frame.Position;
                        boneHandle.UpdateLocation(this);
                    }
                }

                xAxisAngleControl.Enable = enX;
                yAxisAngleControl.Enable = enX;
                zAxisAngleControl.Enable = enX;
                xAxisMoveControl.Enable = enXYZ;
                yAxisMoveControl.Enable = enXYZ;
                zAxisMoveControl.Enable = enXYZ;
            }
            else
            {
                boneHandle.Enable = false;
                xyzControl.Visible = false;
                xAxisAngleControl.Enable = false;
                yAxisAngleControl.Enable = false;
                zAxisAngleControl.Enable = false;
                xAxisMoveControl.Enable = false;
                yAxisMoveControl.Enable = false;
                zAxisMoveControl.Enable = false;
            }
        }

        /// <summary>
        /// Applies a named pose to stage 0 of the active model's frames; names the model lacks are
        /// skipped.
        /// </summary>
        public void SetPose(Dictionary<string, MotionData> posedata)
        {
            if (ActiveModel != null && ActiveModel.modelfile != null)
            {
                foreach (string name in posedata.Keys)
                {
                    if (ActiveModel.modelfile.FrameIndexDic.ContainsKey(name))
                    {
                        ActiveModel.SetTemporaryMotion(ActiveModel.modelfile.FrameIndexDic[name], 0, posedata[name]);
                    }
                }
            }
        }

        #endregion

        #region parameters

        /// <summary>
        /// Sets aspect, back-buffer size, format and interval, tells the captions and the state
        /// about the new size, and resets the device to apply it.
        /// </summary>
        public void ChangeRenderParameters(int _width, int _height, PresentInterval interval, Format format)
        {
            camera.Aspect = (float)_width / _height;

            this.SuspendLayout();
            Size size = new Size(_width, _height);

            CaptionManager.ScreenSizeChanged(size);
            state.ScreenSizeChanged(this, size);

            this.ResumeLayout();

            pp.BackBufferFormat = format;
            pp.PresentationInterval = interval;
            pp.BackBufferWidth = _width;
            pp.BackBufferHeight = _height;

            OnLostDevice(true);
        }

        //テンポラリ
        public void TempMultiSamplingEnable(bool enable)
        {
            // Toggles only the render state; the back buffer's multisample type stays as it is.
            device.SetRenderState(RenderState.MultisampleAntialias, enable);
        }

        /// <summary>
        /// Applies settings. Axis button layout, bone handle type, speed, antialiasing and clip
        /// planes are always applied. With resetdevice, present interval, aspect, mipmap and
        /// texture pool changes follow, with a device reset or texture reload as needed. Wireframe,
        /// ground shadow and a self-shadow rebuild at the configured size come last.
        /// </summary>
        public void UpdateSettings(Settings settings, bool resetdevice)
        {
            //axis controls
            // x scale / y scale / z scale / x rote / y rote / z rote / x mov / y mov / z mov / mode
            ScreenDock axispos = settings.AxisControlPosition;
            // Offsets are mirrored between corners so the X button stays leftmost in either dock.
            // The mode button sits at 96 in camera mode and 64 in edit mode, above the top button
            // row of that mode.
            if (axispos == ScreenDock.BottomLeft)
            {
                if (sequenceMode == SequenceMode.Camera)
                {
                    boneAxisModeButton.ChangePosition(0, 96, ScreenDock.BottomLeft, this.Size);
                }
                else if (sequenceMode == SequenceMode.Edit)
                {
                    boneAxisModeButton.ChangePosition(0, 64, ScreenDock.BottomLeft, this.Size);
                }

                xAxisAngleControl.ChangePosition(0, 32, ScreenDock.BottomLeft, this.Size);
                yAxisAngleControl.ChangePosition(32, 32, ScreenDock.BottomLeft, this.Size);
                zAxisAngleControl.ChangePosition(64, 32, ScreenDock.BottomLeft, this.Size);
                xAxisMoveControl.ChangePosition(0, 0, ScreenDock.BottomLeft, this.Size);
                yAxisMoveControl.ChangePosition(32, 0, ScreenDock.BottomLeft, this.Size);
                zAxisMoveControl.ChangePosition(64, 0, ScreenDock.BottomLeft, this.Size);

                xCameraAngleControl.ChangePosition(0, 64, ScreenDock.BottomLeft, this.Size);
                yCameraAngleControl.ChangePosition(32, 64, ScreenDock.BottomLeft, this.Size);
                zCameraAngleControl.ChangePosition(64, 64, ScreenDock.BottomLeft, this.Size);
                xCameraMoveControl.ChangePosition(0, 0, ScreenDock.BottomLeft, this.Size);
                yCameraMoveControl.ChangePosition(32, 0, ScreenDock.BottomLeft, this.Size);
                zCameraMoveControl.ChangePosition(64, 0, ScreenDock.BottomLeft, this.Size);
                xTargetAngleControl.ChangePosition(0, 32, ScreenDock.BottomLeft, this.Size);
                yTargetAngleControl.ChangePosition(32, 32, ScreenDock.BottomLeft, this.Size);
                zTargetAngleControl.ChangePosition(64, 32, ScreenDock.BottomLeft, this.Size);
            }
            else
            {
                if (sequenceMode == SequenceMode.Camera)
                {
                    boneAxisModeButton.ChangePosition(0, 96, ScreenDock.BottomRight, this.Size);
                }
                else if (sequenceMode == SequenceMode.Edit)
                {
                    boneAxisModeButton.ChangePosition(0, 64, ScreenDock.BottomRight, this.Size);
                }

                xAxisAngleControl.ChangePosition(64, 32, ScreenDock.BottomRight, this.Size);
                yAxisAngleControl.ChangePosition(32, 32, ScreenDock.BottomRight, this.Size);
                zAxisAngleControl.ChangePosition(0, 32, ScreenDock.BottomRight, this.Size);
                xAxisMoveControl.ChangePosition(64, 0, ScreenDock.BottomRight, this.Size);
                yAxisMoveControl.ChangePosition(32, 0, ScreenDock.BottomRight, this.Size);
                zAxisMoveControl.ChangePosition(0, 0, ScreenDock.BottomRight, this.Size);

                xCameraAngleControl.ChangePosition(64, 64, ScreenDock.BottomRight, this.Size);
                yCameraAngleControl.ChangePosition(32, 64, ScreenDock.BottomRight, this.Size);
                zCameraAngleControl.ChangePosition(0, 64, ScreenDock.BottomRight, this.Size);
                xCameraMoveControl.ChangePosition(64, 0, ScreenDock.BottomRight, this.Size);
                yCameraMoveControl.ChangePosition(32, 0, ScreenDock.BottomRight, this.Size);
                zCameraMoveControl.ChangePosition(0, 0, ScreenDock.BottomRight, this.Size);
                xTargetAngleControl.ChangePosition(64, 32, ScreenDock.BottomRight, this.Size);
                yTargetAngleControl.ChangePosition(32, 32, ScreenDock.BottomRight, this.Size);
                zTargetAngleControl.ChangePosition(0, 32, ScreenDock.BottomRight, this.Size);
            }

            this.BoneHandleType = settings.BoneHandleType;
            // Switching handle type disposes the old handle, keeps its target bone and wires the
            // new handle's events; only the advanced handle raises per-axis events.
            switch (this.BoneHandleType)
            {
                case BoneHandleType.None:
                    if (boneHandle is NoneBoneHandleControl == false)
                    {
                        BoneMarkerControl target = boneHandle.TargetBoneControl;
                        RemoveControl(boneHandle);
                        boneHandle = new NoneBoneHandleControl();
                        AddControl(boneHandle);
                        boneHandle.TargetBoneControl = target;

                        boneHandle.CenterMove += new MouseEventHandler(boneControl_CenterMove);
                        boneHandle.MouseDown += new MouseEventHandler(TempMotion_MouseDown);
                        boneHandle.MouseUp += new MouseEventHandler(TempMotion_MouseUp);
                        boneHandle.MouseClick += new MouseEventHandler(boneControl_MouseClick);
                    }
                    break;
                case BoneHandleType.Normal:
                    if (boneHandle is BoneNormalHandleControl == false)
                    {
                        BoneMarkerControl target = boneHandle.TargetBoneControl;
                        RemoveControl(boneHandle);
                        boneHandle = new BoneNormalHandleControl(device, 0f, 0f, 0f);
                        boneHandle.TargetBoneControl = target;

                        boneHandle.XEyeAxisRote += new MouseEventHandler(boneControl_XEyeAxisRote);
                        boneHandle.YEyeAxisRote += new MouseEventHandler(boneControl_YEyeAxisRote);
                        boneHandle.ZEyeAxisRote += new MouseEventHandler(boneControl_ZEyeAxisRote);
                        boneHandle.CenterMove += new MouseEventHandler(boneControl_CenterMove);
                        boneHandle.MouseDown += new MouseEventHandler(TempMotion_MouseDown);
                        boneHandle.MouseUp += new MouseEventHandler(TempMotion_MouseUp);
                        boneHandle.MouseClick += new MouseEventHandler(boneControl_MouseClick);

                        UpdateBoneControl();
                    }

                    break;
                case BoneHandleType.Advanced:
                    if (boneHandle is ExtendedBoneHandleControl == false)
                    {
                        BoneMarkerControl target = boneHandle.TargetBoneControl;
                        RemoveControl(boneHandle);
                        boneHandle = new ExtendedBoneHandleControl(device);
                        boneHandle.TargetBoneControl = target;

                        boneHandle.XEyeAxisRote += new MouseEventHandler(boneControl_XEyeAxisRote);
                        boneHandle.YEyeAxisRote += new MouseEventHandler(boneControl_YEyeAxisRote);
                        boneHandle.ZEyeAxisRote += new MouseEventHandler(boneControl_ZEyeAxisRote);
                        boneHandle.XAxisRote += new MouseEventHandler(boneControl_XAxisRote);
                        boneHandle.YAxisRote += new MouseEventHandler(boneControl_YAxisRote);
                        boneHandle.ZAxisRote += new MouseEventHandler(boneControl_ZAxisRote);
                        boneHandle.XAxisMove += new MouseEventHandler(boneControl_XAxisMove);
                        boneHandle.YAxisMove += new MouseEventHandler(boneControl_YAxisMove);
                        boneHandle.ZAxisMove += new MouseEventHandler(boneControl_ZAxisMove);
                        boneHandle.CenterMove += new MouseEventHandler(boneControl_CenterMove);
                        boneHandle.MouseDown += new MouseEventHandler(TempMotion_MouseDown);
                        boneHandle.MouseUp += new MouseEventHandler(TempMotion_MouseUp);
                        boneHandle.MouseClick += new MouseEventHandler(boneControl_MouseClick);

                        UpdateBoneControl();
                    }
                    break;
            }

            this.AxisControlSpeed = settings.AxisControlSpeed;

            this.AntiArias = settings.AntiArias;

            if (AntiArias)
            {
                device.SetRenderState(RenderState.MultisampleAntialias, true);
            }
            else
            {
                device.SetRenderState(RenderState.MultisampleAntialias, false);
            }

            camera.ZNear = settings.NearPlane;
            camera.ZFar = settings.FarPlane;

            if (resetdevice)
            {
                bool update = false;
                bool updatetex = false;

                if (settings.presentInterval != pp.PresentationInterval)
                {
                    PresentInterval interval = settings.presentInterval;
                    // Any interval other than Immediate is stored as Default.
                    if (interval == PresentInterval.Immediate)
                    {
                        pp.PresentationInterval = PresentInterval.Immediate;
                    }
                    else
                    {
                        pp.PresentationInterval = PresentInterval.Default;
                    }

                    update = true;
                }

                // Compares ratios as floats, so only a change of aspect ratio, not of size alone,
                // triggers ChangeScreenAspect.
                if (((float)pp.BackBufferWidth / (float)pp.BackBufferHeight) !=
                    ((float)settings.OutputScreenSize.Width / (float)settings.OutputScreenSize.Height))
                {
                    ChangeScreenAspect(settings.OutputScreenSize.Width, settings.OutputScreenSize.Height);
                    update = true;
                }

                // MipMap == 0 stands for mipmaps on.
                if (settings.MipMap != (MipMap == 0))
                {
                    if (settings.MipMap)
                    {
                        MipMap = 0;
                    }
                    else
                    {
                        MipMap = 1;
                    }
                    updatetex = true;
                }

                // The Default pool stands for SaveSystemMemory being on.
                if (settings.SaveSystemMemory != (TexturePool == Pool.Default))
                {
                    if (settings.SaveSystemMemory)
                    {
                        TexturePool = Pool.Default;
                    }
                    else
                    {
                        TexturePool = Pool.Managed;
                    }
                    updatetex = true;
                }

                if (updatetex && modellist != null)
                {
                    // Textures are refreshed now unless a device reset is also pending and the
                    // pool is Default. In that case only the OnLostDevice call below runs, and it
                    // passes true to every model's lost and reset handlers.
                    if (!update || TexturePool != Pool.Default)
                    {
                        foreach (ModelObject mo in modellist)
                        {
                            mo.RefreshTextures(device, false);
                        }
                    }
                }

                if (update)
                {
                    OnLostDevice(true);
                }
            }
            WireFrame = settings.WireFrame;

            GroundShadow = settings.GroundShadow;
            GroundShadowDeep = settings.GroundShadowDeep;

            // Keeps the current on/off state but forces reallocation at the configured size.
            EnableSelfShadow(SelfShadow, settings.SelfShadowSize, true);
        }

        /// <summary>
        /// Retargets presentation to another window handle and size through a device reset.
        /// </summary>
        public void ChangeTarget(IntPtr handle, Size size)
        {
            pp.DeviceWindowHandle = handle;
            pp.BackBufferWidth = size.Width;
            pp.BackBufferHeight = size.Height;

            OnLostDevice(true);
        }

        public void ChangePresentInterval(PresentInterval interval)
        {
            pp.PresentationInterval = interval;
            OnLostDevice(true);
        }

        public void ChangeScreenAspect(int width, int height)
        {
            camera.Aspect = (float)width / height;

            SetScreenSize();
        }

        /// <summary>
        /// Fits the panel inside its parent at camera.Aspect and centres it. With a 1000×600 parent
        /// and aspect 16:9, the height-based width of 1066 is too wide, so the panel becomes
        /// 1000×562 at (0, 19).
        /// </summary>
        protected void SetScreenSize()
        {
            this.SuspendLayout();

            float w = this.Parent.Height * camera.Aspect;
            if (w <= this.Parent.Width)
            {
                this.Size = new Size((int)w, this.Parent.Height);
            }
            else
            {
                this.Size = new Size(this.Parent.Width, (int)(this.Parent.Width / camera.Aspect));
            }
            this.Location = new Point((this.Parent.Width - this.Width) / 2, (this.Parent.Height - this.Height) / 2);

            CaptionManager.ScreenSizeChanged(this.Size);
            state.ScreenSizeChanged(this, this.Size);

            this.ResumeLayout();
        }

        /// <summary>
        /// Colour compensation is on when the filter object's type is above None. The
        /// back-buffer-sized texture is rebuilt on an on/off change, when it is off without a
        /// texture, when update is requested, or whenever more than one camera exists. It is kept
        /// only while filtering is on or more than one camera exists. It lives in the Default pool,
        /// so OnResetDevice calls this again after every reset.
        /// </summary>
        public void EnableColorCompensation(bool update)
        {
            bool enable = (int)filterObject.propSequence.Propdata.FilterType > (int)FilterType.None;

            if (ColorCompensation != enable || !enable && ColorCompTexture == null || update ||
                cameralist.Count > 1)
            {
                ColorCompensation = enable;

                #region カラー補正

                if (ColorCompTexture != null && !ColorCompTexture.Disposed)
                {
                    ColorCompTexture.Dispose();
                    ColorCompTexture = null;
                }

                if (ColorCompensation || cameralist.Count > 1)
                {
                    ColorCompTexture = new Texture(Device, pp.BackBufferWidth, pp.BackBufferHeight, 1,
                        Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
                }

                #endregion
            }
        }

        /// <summary>
        /// Reallocates shadow resources when the flag changes or update is set. Each light slot
        /// gets a square depth texture only if that light is enabled: A8R8G8B8 on pixel shader
        /// exactly 2.0, the floating format otherwise. A D24S8 depth stencil of the same size is
        /// created alongside. Turning the flag off only releases.
        /// </summary>
        public void EnableSelfShadow(bool enable, int texsize, bool update)
        {
            if (SelfShadow != enable || update)
            {
                SelfShadow = enable;
                SelfShadowSize = texsize;

                for (int i = 0; i < DepthBufferTexture.Length; i++)
                {
                    if (DepthBufferTmpTexture != null && !DepthBufferTmpTexture.Disposed)
                    {
                        DepthBufferTmpTexture.Dispose();
                        DepthBufferTmpTexture = null;
                    }

                    if (DepthBufferTexture[i] != null && !DepthBufferTexture[i].Disposed)
                    {
                        DepthBufferTexture[i].Dispose();
                        DepthBufferTexture[i] = null;
                    }

                    if (SelfShadow)
                    {
                        if (SoftSelfShadow && FloatingTextureFormat != Format.A8R8G8B8)
                        {
                            DepthBufferTmpTexture = new Texture(Device, texsize, texsize, 1, Usage.RenderTarget,
                                FloatingTextureFormat, Pool.Default);
                        }

                        // lightlist[i] is indexed for each slot, so all LigthCount lights must
                        // exist while self shadow is on.
                        if (lightlist[i].propSequence.Propdata.Enable)
                        {
                            if (PixelShaderVersion.Major == 2 && PixelShaderVersion.Minor == 0)
                            {
                                DepthBufferTexture[i] = new Texture(Device, texsize, texsize, 1, Usage.RenderTarget,
                                    Format.A8R8G8B8, Pool.Default);
                            }
                            else
                            {
                                DepthBufferTexture[i] = new Texture(Device, texsize, texsize, 1, Usage.RenderTarget,
                                    FloatingTextureFormat, Pool.Default);
                            }
                        }

                        if (DepthBufferDepthStencil != null && !DepthBufferDepthStencil.Disposed)
                        {
                            DepthBufferDepthStencil.Dispose();
                        }

                        DepthBufferDepthStencil = Surface.CreateDepthStencil(Device, texsize, texsize,
                            Format.D24S8, MultisampleType.None, 0, true);
                    }
                }
            }
        }

        /// <summary>
        /// Called on every Update: creates missing depth textures, in the floating format, for
        /// lights that were enabled after EnableSelfShadow ran.
        /// </summary>
        public void UpdateSelfShadow()
        {
            if (SelfShadow)
            {
                for (int i = 0; i < DepthBufferTexture.Length; i++)
                {
                    if (lightlist[i].propSequence.Propdata.Enable && DepthBufferTexture[i] == null)
                    {
                        DepthBufferTexture[i] = new Texture(Device, SelfShadowSize, SelfShadowSize, 1, Usage.RenderTarget,
                            FloatingTextureFormat, Pool.Default);
                    }
                }
            }
        }

        public void UpdateSoftShadow()
        {
            if (DepthBufferTmpTexture != null && !DepthBufferTmpTexture.Disposed)
            {
                DepthBufferTmpTexture.Dispose();
                DepthBufferTmpTexture = null;
            }

            if (SelfShadow && FloatingTextureFormat != Format.A8R8G8B8)
            {
                DepthBufferTmpTexture = new Texture(Device, SelfShadowSize, SelfShadowSize, 1, Usage.RenderTarget,
                    FloatingTextureFormat, Pool.Default);
            }
        }

        /// <summary>
        /// Refits the panel and copies its new size into pp. Sprites, the screen rectangle and all
        /// controls are told the new size, then the device is reset so the back buffer matches. The
        /// Resize event calls this.
        /// </summary>
        public void ChangeScreenSize()
        {
            SetScreenSize();

            pp.BackBufferWidth = this.Width;
            pp.BackBufferHeight = this.Height;

            sprite.OnWindowSizeChanged(this.Size);

            screenRectObj.ChangeScreenSize(this.Width, this.Height);

            foreach (ScreenControl ctrl in controls)
            {
                ctrl.ScreenSizeChanged(this.Size);
            }

            backgroundImageControl.ScreenSizeChanged(this.Size);
            backgroundMovieControl.ScreenSizeChanged(this.Size);

            OnLostDevice(true);

            this.Refresh();
        }
        private void RenderPanel_Resize(object sender, EventArgs e)
        {
            ChangeScreenSize();
        }

        /// <summary>
        /// Renders the model into a 96×96 offscreen target with its own camera, downsamples to
        /// 48×48, copies the pixels into a bitmap and makes the background transparent. Ground
        /// shadow and a character's edge width are switched off for the render and restored at the
        /// end. The original render target and depth surface are put back before the copy.
        /// </summary>
        public unsafe Image GetThmbnail(ModelObject model)
        {
            Bitmap thmb = null;

            bool glnd = GroundShadow;
            GroundShadow = false;

            #region エッジを一時的に非表示

            float edgewidth = 0f;

            if (model is Character)
            {
                edgewidth = (model as Character).propSequence.Propdata.edgeWidth;
                (model as Character).propSequence.Propdata.edgeWidth = 0f;
            }

            #endregion

            #region ソース生成

            BoundingSphere sphere = model.BoundingSphere;

            // A model without a bounding radius is framed as if its radius were 14.
            if (sphere.Radius <= 0f)
            {
                sphere.Radius = 14f;
            }

            Texture renderTex = new Texture(Device, 96, 96, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
            Surface renderTexSurf = renderTex.GetSurfaceLevel(0);

            Surface depthStencil = Surface.CreateDepthStencil(Device, 96, 96,
                    Format.D24S8, renderTexSurf.Description.MultisampleType, renderTexSurf.Description.MultisampleQuality, false);

            // GetRenderTarget and DepthStencilSurface hand back references, which are released
            // with Dispose once the originals are restored.
            Surface backSurf = device.GetRenderTarget(0);
            Surface depthSurf = device.DepthStencilSurface;

            device.SetRenderTarget(0, renderTexSurf);
            device.DepthStencilSurface = depthStencil;
            device.SetRenderState(RenderState.StencilEnable, false);
            // Cleared to white with zero alpha (Color4 takes alpha first), the colour
            // MakeTransparent removes later.
            device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new Color4(0f, 1f, 1f, 1f), 1.0f, 0);

            device.BeginScene();
            Camera thmbCamera = new Camera();
            thmbCamera.CameraSequenceEnable = true;
            thmbCamera.cameramove = sphere.Center;
            // The distance grows linearly with the bounding radius: radius 14 puts the camera
            // about 54.9 units from the centre. Phi and Theta fix the viewing direction.
            thmbCamera.Radius = (float)(sphere.Radius * 1.5 / Math.Sin(0.39269908169872414));

            thmbCamera.Phi = 0.4487989505128276;
            thmbCamera.Theta = 3.665191429188092;

            thmbCamera.ZNear = 0.01f;
            thmbCamera.ZFar = sphere.Radius * 20;
            thmbCamera.Fov = 0.5235988f;
            thmbCamera.Aspect = 1.0f;
            thmbCamera.UpdateProjectionMatrix();
            thmbCamera.UpdateViewMatrix();
            // Pushes the panel's light arrays into the default character effect before rendering.
            defaultCharacterEffect.effect.SetValue(defaultCharacterEffect.LightDirection, lightDirection);
            defaultCharacterEffect.effect.SetValue(defaultCharacterEffect.LightDiffuse, lightDiffuse);
            defaultCharacterEffect.effect.SetValue(defaultCharacterEffect.LightAmbient, lightAmbient);
            defaultCharacterEffect.effect.SetValue(defaultCharacterEffect.LightSpecular, lightSpecular);
            RenderData data = new RenderData(device, this, thmbCamera, lightlist, defaultCharacterEffect, defaultAccessoryEffect);
            model.Render(data, new MMESurface(null, false, null, false, null, null));
            device.EndScene();

            device.SetRenderTarget(0, backSurf);
            device.DepthStencilSurface = depthSurf;
            backSurf.Dispose();
            depthSurf.Dispose();

            // StretchRectangle needs a render target as destination, so the 48×48 result is
            // downsampled there, then copied with GetRenderTargetData into a system-memory surface
            // the CPU can lock.
            Surface renderTexSurf2 = Surface.CreateOffscreenPlain(device, 48, 48, Format.X8R8G8B8, Pool.SystemMemory);
            Surface sysmemRenderTexSurf2 = Surface.CreateRenderTarget(device, 48, 48, Format.X8R8G8B8, MultisampleType.None, 0, false);

            TextureFilter tf = TextureFilter.None;
            // Linear filtering when the device supports it, none otherwise.
            if ((device.Capabilities.TextureFilterCaps & TextureFilterCaps.MinLinear) > 0)
            {
                tf = TextureFilter.Linear;
            }

            device.StretchRectangle(renderTexSurf, sysmemRenderTexSurf2, tf);
            device.GetRenderTargetData(sysmemRenderTexSurf2, renderTexSurf2);

            renderTexSurf.Dispose();
            renderTexSurf = null;
            renderTex.Dispose();
            depthStencil.Dispose();
            #endregion

            #region サムネイル作成

            thmb = new Bitmap(48, 48, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            System.Drawing.Imaging.BitmapData bmpdata = thmb.LockBits(
                new Rectangle(0, 0, 48, 48),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            DataRectangle data2 = renderTexSurf2.LockRectangle(LockFlags.None);

            byte A, R, G, B;
            IntPtr ptr = bmpdata.Scan0;
            byte* pbfr = (byte*)ptr.ToPointer();
            data2.Data.Seek(0, SeekOrigin.Begin);

            // Reads 48 rows of 48 pixels, four bytes each in blue, green, red, alpha order, and
            // writes them into the bitmap at the same offsets.
            for (int i = 0; i < 48; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    B = data2.Data.Read<byte>();
                    G = data2.Data.Read<byte>();
                    R = data2.Data.Read<byte>();
                    A = data2.Data.Read<byte>();

                    // Opaque pure-white model pixels are nudged to 254 so they are not taken for
                    // the cleared background.
                    if ((A > 0) && (R == 255) && (G == 255) && (B == 255))
                    {
                        int tmp = 254;
                        B = (byte)tmp;
                        G = (byte)tmp;
                        R = (byte)tmp;
                    }

                    *(pbfr + (i * 48 + j) * 4 + 0) = B;
                    *(pbfr + (i * 48 + j) * 4 + 1) = G;
                    *(pbfr + (i * 48 + j) * 4 + 2) = R;
                    *(pbfr + (i * 48 + j) * 4 + 3) = A;
                }
            }
            renderTexSurf2.UnlockRectangle();
            thmb.UnlockBits(bmpdata);
            thmb.MakeTransparent(Color.FromArgb(0, 255, 255, 255));
            sysmemRenderTexSurf2.Dispose();
            renderTexSurf2.Dispose();

            #endregion

            #region エッジ設定を元にもどす

            if (model is Character)
            {
                (model as Character).propSequence.Propdata.edgeWidth = edgewidth;
            }

            #endregion

            GroundShadow = glnd;

            return thmb;
        }

        #endregion

        /// <summary>
        /// Seeks every object to the frame and raises the bone and camera update events.
        /// </summary>
        public void Seek(float frame)
        {
            modellist.ForEach(delegate(ModelObject obj) { obj.Seek(frame); });
            OnUpdateBone();
            OnUpdateCamera();
        }

        #region update & render

        /// <summary>
        /// Per-frame update inside RenderLockObject, skipped while StopUpdate is set. A pending
        /// EnableEffects change takes effect here, and timing values are converted from frames to
        /// seconds (at 30 fps one frame is 0.033 s). Attachment matrices are built before each
        /// model's Update, then the state updates and missing shadow textures are created.
        /// </summary>
        public void Update(float motionElapsedTime, float physicsElapsedTime, double current)
        {
            lock (RenderLockObject)
            {
                if (!StopUpdate)
                {
                    if (NextEffectEnable != effectEnable)
                    {
                        effectEnable = NextEffectEnable;
                    }

                    CurrentFrame = current;
                    CurrentElapsedTime = motionElapsedTime / SystemController.FPS;
                    CurrentTime = current / SystemController.FPS;

                    previousTime = currentTime;
                    currentTime = Stopwatch.GetTimestamp();

                    #region UpdateRelatedModelMatrices

                    for (int i = 0; i < exmodellist.Count; i++)
                    {
                        UpdateRelatedModelMatrices(exmodellist[i].ID, (long)CurrentFrame);
                    }

                    exmodellist.ForEach(delegate(ModelObject obj) { obj.Update(motionElapsedTime); });

                    #endregion


                    state.Update(this, motionElapsedTime, physicsElapsedTime, current);

                    UpdateSelfShadow();
                }
            }
        }

        //物理演算を進めて結果をモデルに反映する
        internal void UpdatePhysics(float physicsElapsedTime)
        {
            // Steps the world, then every model in modellist reads back its results.
            physics.Update(physicsElapsedTime);

            modellist.ForEach(delegate(ModelObject obj) { obj.UpdateAfterPhysics(physics, physicsElapsedTime); });
        }

        /// <summary>
        /// Order matters: every model's pose before physics, then plugins, then per-model and state
        /// physics, then final bone matrices. The plugin step receives the physics elapsed time.
        /// </summary>
        internal void UpdateModelBones(double currentFrame, float physicsElapsedTime)
        {
            for (int i = 0; i < exmodellist.Count; i++)
            {
                exmodellist[i].UpdateBeforePhysics(physics, currentFrame, physicsElapsedTime, false);
            }

            PluginManager.Update((float)CurrentFrame, physicsElapsedTime);

            exmodellist.ForEach(delegate(ModelObject obj) { obj.UpdatePhysics(physics, physicsElapsedTime); });
            state.UpdatePhysics(this, physicsElapsedTime);

            for (int i = 0; i < exmodellist.Count; i++)
            {
                exmodellist[i].UpdateBoneMatricies();
            }
        }

        /// <summary>
        /// Like UpdateModelBones, but poses each model at an absolute frame after rebuilding its
        /// attachment matrices, and passes the motion elapsed time to plugins.
        /// </summary>
        internal void UpdateModelBones_Absolute(double current, float motionElapsedTime, float physicsElapsedTime)
        {
            for (int i = 0; i < exmodellist.Count; i++)
            {
                UpdateRelatedModelMatrices(exmodellist[i].ID, (long)current);

                exmodellist[i].UpdateBeforePhysics_Absolute(physics, current, motionElapsedTime, physicsElapsedTime);
            }

            PluginManager.Update((float)current, motionElapsedTime);

            exmodellist.ForEach(delegate(ModelObject obj) { obj.UpdatePhysics(physics, physicsElapsedTime); });
            state.UpdatePhysics(this, physicsElapsedTime);

            exmodellist.ForEach(delegate(ModelObject obj) { obj.UpdateBoneMatricies(); });
        }

        /// <summary>
        /// Repositions every model's controls, the tooltip and the handle, and refreshes the
        /// information label.
        /// </summary>
        internal void UpdateControls(float motionElapsedTime, float physicsElapsedTime)
        {
            modellist.ForEach(delegate(ModelObject obj) { obj.UpdateControl(physicsElapsedTime, camera, this.Size); });

            boneToolTip.UpdateLocation(this.Size);
            boneHandle.UpdateLocation(this);

            if (informationLabelControl.Enable)
            {
                string str = "";

                if (ActiveModel != null)
                {
                    str += ActiveModel.DisplayName + Environment.NewLine;
                }
                // Label example: the model name on one line and "29.9 fps" on the next.
                informationLabelControl.Text = str + SystemController.MeasuredFPS.ToString("0.0") + " fps";
            }
        }

        /// <summary>
        /// Rebuilds, for one frame, the matrices that attach a model's related bones to bones of
        /// other models. The current key and the next key (the same key at the end) are compared
        /// slot by slot. If the attachment changes, motions from both sides are blended; if not and
        /// an attachment exists, the source bone's motion is used directly. An unattached side uses
        /// the model's own bone with scale 1. Only the first entry per bone index is stored.
        /// </summary>
        public void UpdateRelatedModelMatrices(int id, long frame)
        {
            if (modelDic != null && modelDic.ContainsKey(id))
            {
                #region get current&next propdata

                MotionPropertyData propdata = null;
                MotionPropertyData nextpropdata = null;
                if (modelDic[id] is Character)
                {
                    Character cha = modelDic[id] as Character;
                    int cpidx = Sequencer.GetFrameNumber(cha.propSequence.propdatalist, frame);

                    propdata = cha.propSequence.Propdata;
                    if (cpidx + 1 < cha.propSequence.propdatalist.Count)
                    {
                        nextpropdata = cha.propSequence.propdatalist[cpidx + 1];
                    }
                    else
                    {
                        nextpropdata = propdata;
                    }
                }
                else if (modelDic[id] is Accessory)
                {
                    Accessory cha = modelDic[id] as Accessory;
                    int cpidx = Sequencer.GetFrameNumber(cha.propSequence.propdatalist, frame);

                    propdata = cha.propSequence.Propdata;
                    if (cpidx + 1 < cha.propSequence.propdatalist.Count)
                    {
                        nextpropdata = cha.propSequence.propdatalist[cpidx + 1];
                    }
                    else
                    {
                        nextpropdata = propdata;
                    }
                }
                else if (modelDic[id] is EffectObject)
                {
                    EffectObject cha = modelDic[id] as EffectObject;
                    int cpidx = Sequencer.GetFrameNumber(cha.propSequence.propdatalist, frame);

                    propdata = cha.propSequence.Propdata;
                    if (cpidx + 1 < cha.propSequence.propdatalist.Count)
                    {
                        nextpropdata = cha.propSequence.propdatalist[cpidx + 1];
                    }
                    else
                    {
                        nextpropdata = propdata;
                    }
                }
                else
                {
                    return;
                }
                #endregion

                #region update

                ModelObject target = modelDic[id];

                target.modelfile.relatedBonesMatrices.Clear();

                for (int i = 0; i < propdata.relatedList.Length; i++)
                {
                    //ボーン関連付け直し
                    if (propdata.relatedList[i].RelatedModelID != nextpropdata.relatedList[i].RelatedModelID
                        || propdata.relatedList[i].RelatedBoneID != nextpropdata.relatedList[i].RelatedBoneID)
                    {
                        InteropMotionData cm, nm;
                        float s;
                        float m;
                        if (propdata.relatedList[i].RelatedModelID < 0 || propdata.relatedList[i].RelatedBoneID < 0
                            || !modelDic.ContainsKey(propdata.relatedList[i].RelatedModelID)
                            || propdata.relatedList[i].RelatedBoneID >= modelDic[propdata.relatedList[i].RelatedModelID].BoneCount)
                        {
                            cm = GetMotion(id, propdata.FrameNumber)[target.modelfile.RelatedList[i].Index];
                            s = 1.0f;
                        }
                        else
                        {
                            cm = GetMotion(propdata.relatedList[i].RelatedModelID, propdata.FrameNumber)[propdata.relatedList[i].RelatedBoneID];
                            s = modelDic[propdata.relatedList[i].RelatedModelID].Scaling;
                        }
                        if (nextpropdata.relatedList[i].RelatedModelID < 0 || nextpropdata.relatedList[i].RelatedBoneID < 0
                            || !modelDic.ContainsKey(nextpropdata.relatedList[i].RelatedModelID)
                            || nextpropdata.relatedList[i].RelatedBoneID >= modelDic[nextpropdata.relatedList[i].RelatedModelID].BoneCount)
                        {
                            nm = GetMotion(id, nextpropdata.FrameNumber)[target.modelfile.RelatedList[i].Index];
                            m = 1.0f;
                        }
                        else
                        {
                            nm = GetMotion(nextpropdata.relatedList[i].RelatedModelID, nextpropdata.FrameNumber)[nextpropdata.relatedList[i].RelatedBoneID];
                            m = modelDic[nextpropdata.relatedList[i].RelatedModelID].Scaling;
                        }

                        float r;
                        // Interpolation ratio between the two keys: keys at 10 and 20 with frame
                        // 15 give r = 0.5. Without Interpol, r stays 0 and the current key holds
                        // until the switch.
                        if (nextpropdata.relatedList[i].Interpol)
                        {
                            r = (float)(frame - propdata.FrameNumber) / (float)(nextpropdata.FrameNumber - propdata.FrameNumber);
                        }
                        else
                        {
                            r = 0;
                        }

                        // Position is blended linearly, rotation by slerp and scale linearly; the
                        // bone's rest position is subtracted first so the rotation happens about
                        // it.
                        Matrix mov = Matrix.Translation((cm.position) * (1f - r) + (nm.position) * r);
                        Matrix rot = Matrix.RotationQuaternion(Quaternion.Slerp(cm.rotate, nm.rotate, r));
                        float scl = s * (1.0f - r) + m * r;

                        if (!target.modelfile.relatedBonesMatrices.ContainsKey(target.modelfile.RelatedList[i].Index))
                        {
                            target.modelfile.relatedBonesMatrices.Add(target.modelfile.RelatedList[i].Index,
                                new RelatedMatrices(Matrix.Translation(-target.modelfile.Bones[target.modelfile.RelatedList[i].Index].Position)
                                * rot * mov, rot, scl));
                        }
                    }
                    else if (propdata.relatedList[i].RelatedModelID >= 0 && propdata.relatedList[i].RelatedBoneID >= 0
                        && propdata.relatedList[i].RelatedBoneID < modelDic[propdata.relatedList[i].RelatedModelID].BoneCount)
                    {
                        InteropMotionData cm;
                        Vector3 zeroMove;
                        float s;
                        if (propdata.relatedList[i].RelatedModelID < 0 || propdata.relatedList[i].RelatedBoneID < 0
                            || !modelDic.ContainsKey(propdata.relatedList[i].RelatedModelID)
                            || propdata.relatedList[i].RelatedBoneID >= modelDic[propdata.relatedList[i].RelatedModelID].BoneCount)
                        {
                            cm = GetMotion(id, propdata.FrameNumber)[target.modelfile.RelatedList[i].Index];
                            zeroMove = Vector3.Zero;
                            s = 1.0f;
                        }
                        else
                        {
                            cm = GetMotion(propdata.relatedList[i].RelatedModelID, propdata.FrameNumber)[propdata.relatedList[i].RelatedBoneID];
                            zeroMove = -target.modelfile.Bones[target.modelfile.RelatedList[i].Index].Position;
                            s = modelDic[propdata.relatedList[i].RelatedModelID].Scaling;
                        }

                        Matrix rot = Matrix.RotationQuaternion(cm.rotate);

                        if (!target.modelfile.relatedBonesMatrices.ContainsKey(target.modelfile.RelatedList[i].Index))
                        {
                            target.modelfile.relatedBonesMatrices.Add(target.modelfile.RelatedList[i].Index,
                                new RelatedMatrices(Matrix.Translation(zeroMove)
                                * rot * Matrix.Translation(cm.position), rot, s));
                        }
                    }
                }
                #endregion
            }
        }

        /// <param name="id">model ID</param>
        protected InteropMotionData[] GetMotion(int id, long frame)
        {
            // Runs the model's pre-physics motion step, then snapshots every frame's combined
            // matrix, position and rotation. This changes the model's frames as a side effect.
            ModelObject model = modelDic[id];

            model.MotionBeforePhysics(0f);

            InteropMotionData[] data = new InteropMotionData[model.modelfile.FrameList.Length];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = new InteropMotionData()
                {
                    combined = model.modelfile.FrameList[i].CombinedMatrix,
                    position = model.modelfile.FrameList[i].Position,
                    rotate = Quaternion.RotationMatrix(model.modelfile.FrameList[i].RotationMatrix)
                };
            }

            return data;
        }

        public void MarkerMoved()
        {
            xyzControl.UpdateTargetMotionData();
        }

        /// <summary>
        /// Wraps around: with three cameras, index 0's previous is 2 and index 2's next is 0.
        /// </summary>
        public CameraObject GetPrevCamera()
        {
            return (cameraObjIndex <= 0) ? cameralist[cameralist.Count - 1] : cameralist[cameraObjIndex - 1];
        }

        public CameraObject GetNextCamera()
        {
            return (cameraObjIndex >= cameralist.Count - 1) ? cameralist[0] : cameralist[cameraObjIndex + 1];
        }

        /// <summary>
        /// Recreates Default-pool resources and device state after a reset. This covers models, the
        /// screen camera texture, default and user effects, offscreen targets, depth effects and
        /// shadow textures. Colour compensation, blend states, camera window size, the state,
        /// sprite, line and font follow.
        /// </summary>
        private void OnResetDevice(bool updateEffectTexture)
        {
            device.SetRenderState(RenderState.Lighting, false);

            if (modellist != null)
            {
                foreach (ModelObject mo in modellist)
                {
                    mo.OnResetDevice(device, updateEffectTexture);
                }
            }

            if (ScreenCamera != null)
            {
                CameraTexture = new Texture(Device, Device.Viewport.Width, Device.Viewport.Height, 1,
                    Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
            }

            defaultCharacterEffect.OnResetDevice();
            defaultAccessoryEffect.OnResetDevice();
            CameraDepthEffect.OnResetDevice();

            if (ColorCompEffect != null && !ColorCompEffect.Disposed)
            {
                ColorCompEffect.OnResetDevice();
            }

            for (int i = 0; i < effectList.Count; i++)
            {
                effectList[i].OnResetDevice(updateEffectTexture);
            }

            for (int i = 0; i < offscreenList.Count; i++)
            {
                offscreenList[i].OnResetDevice(updateEffectTexture);
            }

            DepthBufferEffect.OnResetDevice();

            DepthBufferEffect_2_0.OnResetDevice();

            EnableSelfShadow(SelfShadow, SelfShadowSize, true);

            if (filterObject != null)
            {
                EnableColorCompensation(true);
            }
            #region Alpha blend

            // Standard alpha blending. The alpha test with reference 0 drops fully transparent
            // pixels so that they write nothing.
            device.SetRenderState(RenderState.AlphaBlendEnable, true);
            device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
            device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
            device.SetRenderState(RenderState.AlphaTestEnable, true);
            device.SetRenderState(RenderState.AlphaFunc, Compare.Greater);
            device.SetRenderState(RenderState.AlphaRef, 0);
            device.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.Linear);

            if (AntiArias)
            {
                device.SetRenderState(RenderState.MultisampleAntialias, true);
            }
            else
            {
                device.SetRenderState(RenderState.MultisampleAntialias, false);
            }

            #endregion

            camera.WindowSize = new Size(this.Width, this.Height);

            state.ResetDevice(this);

            sprite.OnResetDevice();
            line.OnResetDevice();
            DxFont.OnResetDevice();
        }

        /// <summary>
        /// Releases every Default-pool resource, calls device.Reset with pp and rebuilds through
        /// OnResetDevice, all inside RenderLockObject. Skipped when the panel has zero width or
        /// height.
        /// </summary>
        private void OnLostDevice(bool updateEffectTexture)
        {
            deviceLost = true;
            if (this.Width > 0 && this.Height > 0)
            {
                lock (RenderLockObject)
                {
                    if (modellist != null)
                    {
                        foreach (ModelObject mo in modellist)
                        {
                            mo.OnLostDevice(updateEffectTexture);
                        }
                    }

                    defaultCharacterEffect.OnLostDevice();
                    defaultAccessoryEffect.OnLostDevice();
                    CameraDepthEffect.OnLostDevice();

                    if (ColorCompEffect != null && !ColorCompEffect.Disposed)
                    {
                        ColorCompEffect.OnLostDevice();
                    }

                    for (int i = 0; i < effectList.Count; i++)
                    {
                        effectList[i].OnLostDevice(updateEffectTexture);
                    }

                    for (int i = 0; i < offscreenList.Count; i++)
                    {
                        offscreenList[i].OnLostDevice(updateEffectTexture);
                    }

                    DepthBufferEffect.OnLostDevice();
                    DepthBufferEffect_2_0.OnLostDevice();

                    if (DepthBufferTmpTexture != null && !DepthBufferTmpTexture.Disposed)
                    {
                        DepthBufferTmpTexture.Dispose();
                    }

                    for (int i = 0; i < DepthBufferTexture.Length; i++)
                    {
                        if (DepthBufferTexture[i] != null && !DepthBufferTexture[i].Disposed)
                        {
                            DepthBufferTexture[i].Dispose();
                        }
                    }

                    if (DepthBufferDepthStencil != null && !DepthBufferDepthStencil.Disposed)
                    {
                        DepthBufferDepthStencil.Dispose();
                    }

                    if (DepthNormalTexture != null && !DepthNormalTexture.Disposed)
                    {
                        DepthNormalTexture.Dispose();
                    }

                    if (SelfShadowTexture != null && !SelfShadowTexture.Disposed)
                    {
                        SelfShadowTexture.Dispose();
                    }

                    if (DepthNormalDepthStencil != null && !DepthNormalDepthStencil.Disposed)
                    {
                        DepthNormalDepthStencil.Dispose();
                    }

                    if (ColorCompTexture != null && !ColorCompTexture.Disposed)
                    {
                        ColorCompTexture.Dispose();
                    }

                    if (currentSurface != null)
                    {
                        currentSurface.Release(true);
                    }

                    if (CameraTexture != null && !CameraTexture.Disposed)
                    {
                        CameraTexture.Dispose();
                    }

                    sprite.OnLostDevice();
                    line.OnLostDevice();
                    DxFont.OnLostDevice();
                    state.LostDevice(this);
                    device.Reset(pp);

                    OnResetDevice(updateEffectTexture);
                }
            }

            deviceLost = false;
        }

        /// <summary>
        /// If the device was lost, it is reset once TestCooperativeLevel reports DeviceNotReset;
        /// while it is still lost, the call sleeps 100 ms and returns. A DeviceLost error while
        /// drawing only sets the flag for the next call; other Direct3D errors are rethrown.
        /// </summary>
        public void Render(float motionElapsedTime, float physicsElapsedTime, bool forceImmidiate)
        {
            //デバイスの状態確認

            if (deviceLost)
            {
                if (device.TestCooperativeLevel() == ResultCode.DeviceNotReset)
                {
                    OnLostDevice(true);
                    deviceLost = false;
                }
                else
                {
                    System.Threading.Thread.Sleep(100);
                    return;
                }
            }

            #region Render And Present

            try
            {
                lock (RenderLockObject)
                {
                    if (!StopUpdate)
                    {
                        state.Render(this, device);
                        state.Present(this, device, forceImmidiate);
                    }
                }
            }
            catch (Direct3D9Exception ex)
            {
                if (ex.ResultCode == ResultCode.DeviceLost)
                {
                    deviceLost = true;
                }
                else
                {
                    throw;
                }
            }
            #endregion

        }

        /// <summary>
        /// Clears only depth so the debug shapes draw over the frame, with alpha blending off
        /// during the draw and back on afterwards.
        /// </summary>
        internal void PhysicsDebugRender()
        {
            device.Clear(ClearFlags.ZBuffer, BackgroundColor, 1.0f, 0);


            device.SetTransform(TransformState.View, camera.View);
            device.SetTransform(TransformState.Projection, camera.Projection);
            device.SetRenderState(RenderState.AlphaBlendEnable, false);
            ((PhysicsDebugDraw)physics.World.DebugDrawer).DrawDebugWorld(physics.World);


            device.SetRenderState(RenderState.AlphaBlendEnable, true);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only a set BackgroundImage is drawn here; the 3D frame comes from Present.
            if (BackgroundImage != null)
            {
                e.Graphics.DrawImage(BackgroundImage, 0, 0);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        #endregion

        #region state

        /// <summary>
        /// Besides raising the event, hides the handle and gizmo and disables the bone axis
        /// buttons. The active model's last-selected bone is reset to 0 and its pivot to zero.
        /// </summary>
        internal virtual void OnClearControlSelections()
        {
            if (ClearControlSelections != null)
            {
                ClearControlSelections(this, new EventArgs());
            }

            boneHandle.Enable = false;
            xyzControl.Visible = false;
            xAxisAngleControl.Enable = false;
            yAxisAngleControl.Enable = false;
            zAxisAngleControl.Enable = false;
            xAxisMoveControl.Enable = false;
            yAxisMoveControl.Enable = false;
            zAxisMoveControl.Enable = false;

            if (ActiveModel != null)
            {
                ActiveModel.lastSelectBoneIndex = 0;
                ActiveModel.lastSelectedFramePosition = Vector3.Zero;
            }
        }

        internal virtual void OnUpdateGUI()
        {
            if (UpdateGUI != null)
            {
                UpdateGUI(this, new EventArgs());
            }
        }

        internal virtual void OnUpdateBoneSelected()
        {
            if (UpdateBoneSelected != null)
            {
                UpdateBoneSelected(this, new EventArgs());
            }
        }

        protected virtual void OnUpdateBone()
        {
            if (UpdateBone != null)
            {
                UpdateBone(this, new EventArgs());
            }
        }

        internal virtual void OnUpdateLight()
        {
            if (UpdateLight != null)
            {
                UpdateLight(this, new EventArgs());
            }
        }

        internal virtual void OnUpdateCamera()
        {
            if (UpdateCamera != null)
            {
                UpdateCamera(this, new EventArgs());
            }
        }

        internal virtual void OnUpdateProject()
        {
            if (UpdateProject != null)
            {
                UpdateProject(this, new EventArgs());
            }
        }

        internal virtual void OnUpdateFilter()
        {
            if (UpdateFilter != null)
            {
                UpdateFilter(this, new EventArgs());
            }
        }

        public virtual void OnPushUndo()
        {
            if (PushUndo != null)
            {
                PushUndo(this, new ControlEventArgs(this));
            }
        }

        public virtual void OnSetCurrentUndo()
        {
            if (SetCurrentUndo != null)
            {
                SetCurrentUndo(this, new ControlEventArgs(this));
            }
        }

        public virtual void OnClearUndo()
        {
            if (ClearUndo != null)
            {
                ClearUndo(this, new ControlEventArgs(this));
            }
        }

        public virtual void OnStartKinectCapturing()
        {
            if (StartKinectCapturing != null)
            {
                StartKinectCapturing(this, new EventArgs());
            }
        }

        public virtual void OnUpdateEffect()
        {
            if (UpdateEffect != null)
            {
                UpdateEffect(this, new EventArgs());
            }
        }

        public virtual void OnAddMotionLayer(ModelObject model, int boneidx, string name)
        {
            if (AddMotionLayer != null)
            {
                AddMotionLayer(model, boneidx, name);
            }
        }

        public virtual void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        public virtual DebugStep OnDebugCommandProcessing(MikuMikuEffect effect, MMETechnique technique, MMECommand command, int commandIndex,
            ModelObject model, int attid, PmxMaterial mat, MMESurface currentSurface)
        {
            if (DebugCommandProcessing != null)
            {
                return DebugCommandProcessing(effect, technique, command, commandIndex, model, attid, mat, currentSurface);
            }
            return DebugStep.None;

        }

        /// <summary>
        /// Edit shows the bone buttons, Camera shows the camera buttons, and Caption hides both
        /// along with the axis mode button.
        /// </summary>
        internal void SetSequenceMode(SequenceMode mode)
        {
            sequenceMode = mode;

            bool bonemode = true;
            bool cameramode = false;
            switch (sequenceMode)
            {
                case SequenceMode.Edit:
                    bonemode = true;
                    cameramode = false;
                    boneAxisModeButton.Visible = true;
                    break;
                case SequenceMode.Camera:
                    bonemode = false;
                    cameramode = true;
                    boneAxisModeButton.Visible = true;
                    break;
                case SequenceMode.Caption:
                    bonemode = false;
                    cameramode = false;
                    boneAxisModeButton.Visible = false;
                    break;
            }

            xAxisAngleControl.Visible = bonemode;
            yAxisAngleControl.Visible = bonemode;
            zAxisAngleControl.Visible = bonemode;
            xAxisMoveControl.Visible = bonemode;
            yAxisMoveControl.Visible = bonemode;
            zAxisMoveControl.Visible = bonemode;

            xCameraAngleControl.Visible = cameramode;
            yCameraAngleControl.Visible = cameramode;
            zCameraAngleControl.Visible = cameramode;
            xTargetAngleControl.Visible = cameramode;
            yTargetAngleControl.Visible = cameramode;
            zTargetAngleControl.Visible = cameramode;
            xCameraMoveControl.Visible = cameramode;
            yCameraMoveControl.Visible = cameramode;
            zCameraMoveControl.Visible = cameramode;
        }

        /// <summary>
        /// On success, saves each camera's current motion values, the back-buffer size and the
        /// current state into a new state object. It then switches the aspect to the device
        /// resolution and changes to that state, and EndOculusRift restores from those saved
        /// values.
        /// </summary>
        public void StartOculusRift(OculusRiftOptions options)
        {
            oculus.Init();

            if (oculus.Enable)
            {
                this.OculusRiftOptions = options;
                RenderPanelOculusRiftState newstate = new RenderPanelOculusRiftState();
                newstate.oldOculusCamera = new MotionData[cameralist.Count];
                for (int i = 0; i < newstate.oldOculusCamera.Length; i++)
                {
                    newstate.oldOculusCamera[i] = cameralist[i].CurrentSequence.motionvalues[0];
                }
                newstate.oldScreenSize = new Size(pp.BackBufferWidth, pp.BackBufferHeight);

                ChangeScreenAspect((int)oculus.info.HResolution, (int)(oculus.info.VResolution));

                newstate.oldState = state;

                ChangeState(newstate);
            }
            else
            {
                MessageBox.Show(this, Properties.Resources.OculusRiftInitErrorMessage, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Restores every saved camera motion and updates the live camera from the first one. The
        /// temporary state is disposed and the state active before is restored.
        /// </summary>
        public void EndOculusRift()
        {
            oculus.Dispose();
            RenderPanelOculusRiftState newstate = state as RenderPanelOculusRiftState;
            if (newstate != null)
            {
                for (int i = 0; i < newstate.oldOculusCamera.Length; i++)
                {
                    cameralist[i].CurrentSequence.motionvalues[0] = newstate.oldOculusCamera[i];
                }
                camera.UpdateView(newstate.oldOculusCamera[0].Move, newstate.oldOculusCamera[0].Quaternion,
                    newstate.oldOculusCamera[0].VectorA, newstate.oldOculusCamera[0].ValueA, newstate.oldOculusCamera[0].ValueB, Matrix.Identity);

                newstate.Dispose();
                ChangeState(newstate.oldState);
            }
        }

        #endregion

        #region IDisposable の実装

        /// <summary>
        /// If state is null, Initialize stopped early, so only the device and Direct3D objects are
        /// released. Otherwise everything created on the device is disposed first, then the device,
        /// then Direct3D.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (state == null)
            {
                if (device != null)
                {
                    device.Dispose();
                }

                if (direct3D != null)
                {
                    direct3D.Dispose();
                }
                return;
            }

            state.Dispose();
            locus.Dispose();

            DxFont.Dispose();

            groundline.Dispose();
            xyzControl.Dispose();
            oculus.Dispose();

            if (CameraObject.CameraMesh != null)
            {
                CameraObject.CameraMesh.Dispose();
            }

            if (CameraObject.vb != null && !CameraObject.vb.Disposed)
            {
                CameraObject.vb.Dispose();
            }

            BoneMarkerControl.ClassDispose();

            backgroundImageControl.Dispose();
            backgroundMovieControl.Dispose();

            for (int i = 0; i < toonTextures.Length; i++)
            {
                if (toonTextures[i] != null && !toonTextures[i].Disposed)
                {
                    toonTextures[i].Dispose();
                }
            }

            if (CameraTexture != null && !CameraTexture.Disposed)
            {
                CameraTexture.Dispose();
            }

            screenRectObj.Dispose();
            if (currentSurface != null)
            {
                currentSurface.Release(true);
            }

            for (int i = 0; i < offscreenList.Count; i++)
            {
                offscreenList[i].Dispose();
            }

            //深度バッファ
            if (DepthBufferTmpTexture != null && !DepthBufferTmpTexture.Disposed)
            {
                DepthBufferTmpTexture.Dispose();
            }

            for (int i = 0; i < DepthBufferTexture.Length; i++)
            {
                if (DepthBufferTexture[i] != null && !DepthBufferTexture[i].Disposed)
                {
                    DepthBufferTexture[i].Dispose();
                }
            }

            if (DepthBufferDepthStencil != null && !DepthBufferDepthStencil.Disposed)
            {
                DepthBufferDepthStencil.Dispose();
            }

            if (DepthNormalTexture != null && !DepthNormalTexture.Disposed)
            {
                DepthNormalTexture.Dispose();
            }

            if (SelfShadowTexture != null && !SelfShadowTexture.Disposed)
            {
                SelfShadowTexture.Dispose();
            }

            if (DepthNormalDepthStencil != null && !DepthNormalDepthStencil.Disposed)
            {
                DepthNormalDepthStencil.Dispose();
            }

            if (ColorCompTexture != null && !ColorCompTexture.Disposed)
            {
                ColorCompTexture.Dispose();
            }

            if (RenderPictureSurface != null && !RenderPictureSurface.Disposed)
            {
                RenderPictureSurface.Dispose();
            }

            if (DepthBufferEffect != null && !DepthBufferEffect.Disposed)
            {
                DepthBufferEffect.Dispose();
            }

            if (DepthBufferEffect_2_0 != null && !DepthBufferEffect_2_0.Disposed)
            {
                DepthBufferEffect_2_0.Dispose();
            }

            if (WhiteTexture != null && !WhiteTexture.Disposed)
            {
                WhiteTexture.Dispose();
            }

            foreach (ModelObject mo in modellist)
            {
                mo.Dispose(physics);
            }

            foreach (CameraObject camera in cameralist)
            {
                camera.Dispose(physics);
            }

            foreach (ScreenControl ctrl in controls)
            {
                ctrl.Dispose();
            }

            if (boneHandle != null)
            {
                boneHandle.Dispose();
            }

            if (cameraMarker != null)
            {
                cameraMarker.Dispose();
            }

            if (line != null && !line.Disposed)
            {
                line.Dispose();
            }

            if (defaultCharacterEffect != null)
            {
                defaultCharacterEffect.Dispose();
            }

            if (defaultAccessoryEffect != null)
            {
                defaultAccessoryEffect.Dispose();
            }
            if (CameraDepthEffect != null)
            {
                CameraDepthEffect.Dispose();
            }

            if (ColorCompEffect != null)
            {
                ColorCompEffect.Dispose();
            }

            for (int i = 0; i < effectList.Count; i++)
            {
                if (effectList[i] != null)
                {
                    effectList[i].Dispose();
                }
            }

            if (sprite != null)
            {
                sprite.Dispose();
            }

            if (device != null)
            {
                device.Dispose();
            }

            if (direct3D != null)
            {
                direct3D.Dispose();
            }
        }

        #endregion

        #region property

        public bool GroundShadow = true;
        public float GroundShadowDeep = 1.0f;

        public OculusRift oculus = new OculusRift();

        /// <summary>
        /// Serialises Update, Render, device reset and effect loading, which run on different call
        /// paths.
        /// </summary>
        public readonly Object RenderLockObject = new Object();

        /// <summary>
        /// Static flags shared by every panel. EnablePhysics decides whether ChangePhysicsContext
        /// rebuilds physics objects. UpdateSettings sets TexturePool and MipMap, where MipMap 0
        /// stands for mipmaps on.
        /// </summary>
        public static bool EnablePhysics = false;
        public static Pool TexturePool = Pool.Managed;
        public static int MipMap = 1;

        public Device Device { get { return device; } }

        //現在のプレゼンテーションパラメータ
        public PresentParameters PresentParameters
        {
            get { return pp; }
        }

        //使用できる最高のピクセルシェーダー
        public Version PixelShaderVersion
        {
            // Setting it recompiles the default effects inside the render lock.
            get { return pixelShaderVersion; }
            set
            {
                lock (RenderLockObject)
                {
                    pixelShaderVersion = value;
                    UpdatePixelShaderVersion();
                }
            }
        }

        public bool CanUse
        {
            get { return modellist.Count > 0; }
        }

        public SequenceMode SequenceMode { get { return sequenceMode; } }

        //選択したモデルに視点移動
        public bool ModelFollowView
        {
            // Turning it off bakes the followed position into stage 0: cameramove plus FollowMove
            // minus the Move of stages 1 and up, so the stages still add up to the current
            // position. For example, (10, 0, 0) with stage 1 at (2, 0, 0) leaves (8, 0, 0) in
            // stage 0. Turning it on discards pending camera edits and records followPosition.
            get { return modelFollowView; }
            set
            {
                modelFollowView = value;

                if (!modelFollowView)
                {
                    CameraSequence seq = CameraObject.CurrentSequence as CameraSequence;
                    MotionData m = seq.motionlist[0][0];

                    Vector3 vec = (camera.cameramove + camera.FollowMove);
                    for (int i = 1; i < seq.motionlist[0].Count; i++)
                    {
                        vec = vec - seq.motionlist[0][i].Move;
                    }

                    m.Move = vec;
                    seq.motionlist[0][0] = m;

                    seq.motionvalues[0].Move = (camera.cameramove + camera.FollowMove);
                    followPosition = Vector3.Zero;
                    camera.FollowMove = Vector3.Zero;
                    UpdateCameraMotion(true);
                }
                else
                {
                    ClearCameraTemporaryMotion();
                    followPosition = camera.cameramove;
                    UpdateCameraMotion(true);
                }
            }
        }
        protected bool modelFollowView = false;

        //選択したボーンに視点移動
        public bool BoneFollowView
        {
            // Same behaviour as ModelFollowView, applied when following a bone.
            get { return boneFollowView; }
            set
            {
                boneFollowView = value;
                if (!boneFollowView)
                {
                    CameraSequence seq = CameraObject.CurrentSequence as CameraSequence;
                    MotionData m = seq.motionlist[0][0];

                    Vector3 vec = (camera.cameramove + camera.FollowMove);
                    for (int i = 1; i < seq.motionlist[0].Count; i++)
                    {
                        vec = vec - seq.motionlist[0][i].Move;
                    }

                    m.Move = vec;
                    seq.motionlist[0][0] = m;

                    seq.motionvalues[0].Move = (camera.cameramove + camera.FollowMove);
                    followPosition = Vector3.Zero;
                    camera.FollowMove = Vector3.Zero;
                    UpdateCameraMotion(true);
                }
                else
                {
                    ClearCameraTemporaryMotion();
                    followPosition = camera.cameramove;
                    UpdateCameraMotion(true);
                }
            }
        }
        protected bool boneFollowView = false;

        //注視点移動
        public bool CameraFollowView
        {
            get { return cameraFollowView; }
            set { cameraFollowView = value; }
        }
        protected bool cameraFollowView = false;


        public Vector3 followPosition { get; protected set; }  //視点移動の原点
        public bool ShowRigidBody { get; set; }

        //物理演算
        public bool EnableSoftBodyPhysics
        {
            // Changing it swaps the physics world through ChangePhysicsContext; setting the same
            // value does nothing.
            get { return EnableSoftBody; }
            set
            {
                if (EnableSoftBody != value)
                {
                    EnableSoftBody = value;

                    ChangePhysicsContext();
                }
            }
        }

        public bool ShowPhysicsBoneMarker { get; set; }   //物理ボーン表示
        public bool ShowLocus { get; set; }               //軌跡ボーンの表示
        public bool ShowCameraLocus { get; set; }               //カメラ軌跡の表示
        public bool MovieScreen { get; set; }

        public bool CanAnisotropic { get; protected set; }          //異方性フィルタが使用できるか
        public int AnisotropicMaxLevel { get; protected set; }     //異方性フィルタの最高レベルを取得する
        public bool Anisotropic { get; set; }                       //異方性フィルタの使用可否
        public int AnisotropicLevel { get; set; }                      //異方性フィルタのレベル

        public bool ShowGroundAndAxis
        {
            get { return groundline.Enable; }
            set
            {
                groundline.Enable = value;
            }
        }

        public bool ShowInformation
        {
            get { return informationLabelControl.Enable; }
            set
            {
                informationLabelControl.Enable = value;
            }
        }

        public bool onResizing { get; set; }

        //開始マウスのポインタ
        internal Vector3 mouseDown3DPos { get; set; }

        //選択中のモデル
        public ModelObject ActiveModel
        {
            get { return activeModel; }
            set
            {
                activeModel = value;
            }
        }

        internal SlimDX.Vector3 base3DPos { get; set; }

        public TextureParameter ShaderTreeTexture { get; set; }

        public CameraObject CameraObject
        {
            // Indexes cameralist with cameraObjIndex. The setter keeps the index unchanged when
            // the camera is not in the list and takes the last match otherwise.
            get { return cameralist[cameraObjIndex]; }
            set
            {
                int idx = cameraObjIndex;

                for (int i = 0; i < cameralist.Count; i++)
                {
                    if (cameralist[i] == value)
                    {
                        idx = i;
                    }
                }

                cameraObjIndex = idx;
            }
        }

        public LightObject LightObject
        {
            get { return lightlist[lightObjIndex]; }
        }
        public double CurrentTime { get; protected set; }
        public float CurrentElapsedTime { get; protected set; }
        public double CurrentFrame { get; protected set; }

        internal bool modelControlVisible = true;

        public int LocusBoneIndex = -1;

        public bool PoseHandle
        {
            get { return poseHandle; }
            set { poseHandle = value; }
        }

        public int DebugDepthShadow { get; set; }
        public int DebugDepthNormal { get; set; }
        public int DebugOffscreen { get; set; }
        public bool AccessoryToon { get; set; }
        public bool AutoZSort { get; set; }
        public bool EnableVertexColor { get; set; }
        public bool EnableNormalMap { get; set; }

        public bool Translucently
        {
            get { return translucently; }
            set { translucently = value; }
        }

        public bool FullScreen
        {
            get { return fullscreen; }
            set
            {
                if (fullscreen != value)
                {
                    fullscreen = value;
                }
            }
        }

        public string CameraToScreen
        {
            // Setting an existing camera name allocates CameraTexture at viewport size if needed
            // and selects that camera. Any other value, including null or an unknown name,
            // disposes the texture and clears the selection.
            get { return screencamera; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    for (int i = 0; i < cameralist.Count; i++)
                    {
                        if (cameralist[i].Name == value)
                        {
                            screencamera = value;

                            if (CameraTexture == null || CameraTexture.Disposed)
                            {
                                CameraTexture = new Texture(Device, Device.Viewport.Width, Device.Viewport.Height, 1,
                                   Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
                            }

                            ScreenCamera = cameralist[i];
                            return;
                        }
                    }
                }

                if (CameraTexture != null && !CameraTexture.Disposed)
                {
                    CameraTexture.Dispose();
                }

                screencamera = null;
                ScreenCamera = null;
            }
        }
        public CameraObject ScreenCamera { get; protected set; }

        public bool UpdatedCameraFromPlugin { get; set; }
        public bool UpdatedLightFromPlugin { get; set; }

        public bool EnableEffects
        {
            // Reads the active flag; writes are deferred to the next Update.
            get { return effectEnable; }
            set { NextEffectEnable = value; }
        }

        public bool EnableObjectScreen { get; set; }

        /// <summary>
        /// Final multiplier in GetModifiersCameraDistance and the speed most bone drags pass to
        /// GetModifiersMotionDistance. Initialize does not set it, so it reads 0 until
        /// UpdateSettings runs.
        /// </summary>
        public float AxisControlSpeed { get; set; }

        public bool EnableKinect { get; set; }
        public bool ShowKinectPlayer { get; set; }
        public bool CaptureWhenTrack { get; set; }

        public bool OculusRift { get { return oculus.Enable; } }
        public OculusRiftOptions OculusRiftOptions{get; protected set;}

        #endregion
    }
}
