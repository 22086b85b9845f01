/*
 * Holds the user-editable application settings as one mutable object: public static defaults,
 * instance fields set from some of those defaults or from literals, lists of recent folders,
 * plugin enable flags and keyboard bindings. The constructor names the project from a resource
 * string, marks it as new and fills KeyAssigns with the default bindings through
 * KeyAssignList.Initialize. Clone builds a fresh instance through that same constructor and then
 * overwrites its fields from the source. The copy gets its own folder lists and plugin dictionary.
 * KeyAssignList is a value type, so assigning it copies its fields.
 */
using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// ユーザが変更可能な設定項目
    /// </summary>
    class Settings
    {
        // カメラ関連
        public static float DefaultNearPlane = 1.0f;
        /// <summary>
        /// The Default statics are public and writable, and instance initialisers read them only
        /// while a Settings is being constructed. Changing one later affects only instances created
        /// afterwards; existing instances, and clones made from them, keep the values they already
        /// hold.
        /// </summary>
        public static float DefaultFarPlane = 100000.0f;
        public static float DefaultKeyFramePerSec = 30f;
        public static int DefaultLocusFrameCount = 30;
        public static float DefaultLocusSize = 2f;
        public static float DefaultGravity = 9.8f;
        public static float DefaultGroundShadowDeep = 1f;
        /// <summary>
        /// Used as the initial SelfShadowSize, giving a 1024 self shadow resolution on a new
        /// instance.
        /// </summary>
        public static int DefaultSelfShadowSize = 1024;
        /// <summary>
        /// Initial value for AutoBackupPerMin, the interval in minutes between automatic backups.
        /// </summary>
        public static int DefaultAutoBackupPerMin = 15;
        public static int DefaultAutoBackupCount = 3;
        /// <summary>
        /// Width and height for the initial OutputScreenSize, so a new instance outputs at 320 by
        /// 240.
        /// </summary>
        public static int DefaultOutputScreenWidth = 320;
        public static int DefaultOutputScreenHeight = 240;
        public static int DefaultEffectCacheSize = 10;
        /// <summary>
        /// Neither plane has an initialiser, so a new Settings holds 0f for both. DefaultNearPlane
        /// (1) and DefaultFarPlane (100000) are not applied to them in this class.
        /// </summary>
        public float NearPlane;
        public float FarPlane;

        /// <summary>
        /// 一秒間のフレーム数
        /// </summary>
        public float KeyFramePerSec = DefaultKeyFramePerSec;
        /// <summary>
        /// 垂直帰線間隔検出。
        /// </summary>
        public PresentInterval presentInterval = PresentInterval.One;
        /// <summary>
        /// 表示サイクル
        /// </summary>
        public float screenFPS = 60f;
        public bool DonotMoveMousePointer = false;
        /// <summary>
        /// 物理演算パーティクルを表示
        /// </summary>
        public bool ShowPhysicsBoneMarker = false;
        public UInt32 PhysicsSeed = 0;
        /// <summary>
        /// sceen.xを割り当てるか
        /// </summary>
        public bool MovieScreen = false;
        /// <summary>
        /// ワイヤーフレームで描画
        /// </summary>
        public bool WireFrame = false;
        /// <summary>
        /// スプリッタの移動幅
        /// </summary>
        public int SplitterWidth = 70;
        /// <summary>
        /// 影を付ける
        /// </summary>
        public bool SelfShadow = true;
        /// <summary>
        /// セルフシャドウの解像度
        /// </summary>
        public int SelfShadowSize = DefaultSelfShadowSize;
        /// <summary>
        /// Has no initialiser, so soft shadows start off (false) on a new instance.
        /// </summary>
        public bool SoftShadow;
        /// <summary>
        /// 出力する解像度
        /// </summary>
        public System.Drawing.Size OutputScreenSize = new System.Drawing.Size(DefaultOutputScreenWidth, DefaultOutputScreenHeight);
        /// <summary>
        /// アンチエイリアスをかける
        /// </summary>
        public bool AntiArias = true;
        /// <summary>
        /// 視点移動コントロールの配置
        /// </summary>
        public ScreenDock AxisControlPosition = ScreenDock.BottomRight;
        public float AxisControlSpeed = 1f;
        /// <summary>
        /// ボーンハンドル種類
        /// </summary>
        public BoneHandleType BoneHandleType = BoneHandleType.Normal;
        public bool DeselectEmptyClick = true;
        /// <summary>
        /// 出力する際のモーションファイルの種類
        /// </summary>
        public OutputMotionFileType OutputMotionFileType = OutputMotionFileType.MVD;
        public bool PhysicsGround = true;
        /// <summary>
        /// 影を地面にも落とす
        /// </summary>
        public bool GroundShadow = true;
        /// <summary>
        /// 地面の影の濃さ
        /// </summary>
        public float GroundShadowDeep = DefaultGroundShadowDeep;
        /// <summary>
        ///ループエフェクトの総フレーム数
        /// </summary>
        public int LocusFrameCount = 30;
        public bool EffectCache = true;
        /// <summary>
        /// Starts at 10 from a literal that matches DefaultEffectCacheSize but is not tied to it,
        /// so editing the static does not change this starting value; LocusFrameCount relates to
        /// DefaultLocusFrameCount the same way.
        /// </summary>
        public int EffectCacheSize = 10;
        /// <summary>
        ///ループエフェクトの点の大きさ
        /// </summary>
        public float LocusPointSize = 0f;
        /// <summary>
        /// Despite the Default prefix this is a per-instance setting, unlike the static Default
        /// values above, and Clone copies it like any other field.
        /// </summary>
        public System.Drawing.Color DefaultBackgroundColor = System.Drawing.Color.White;
        /// <summary>
        /// システムメモリに保存
        /// </summary>
        public bool SaveSystemMemory = false;
        public bool ForcePixelShader2 = false;
        /// <summary>
        /// 異方性フィルタを使うか
        /// </summary>
        public bool Anisotropic = false;
        /// <summary>
        /// AutoBackupPerMin and AutoBackupCount below start from the statics, at 15 and 3 unless
        /// those were changed before construction.
        /// </summary>
        public bool AutoBackup = true;
        /// <summary>
        /// n分毎に自動バックアップ
        /// </summary>
        public int AutoBackupPerMin = DefaultAutoBackupPerMin;
        public int AutoBackupCount = DefaultAutoBackupCount;
        /// <summary>
        /// PMDファイルなどを絶対パスで管理
        /// </summary>
        public bool AbsolutePath = true;
        /// <summary>
        /// ミップマップを使うか
        /// </summary>
        public bool MipMap = false;
        // スキン名
        public string SkinName = "Visual Studio 2013 Light Style";

        // 最近使用したフォルダ
        public List<string> RecentProjectFolders = new List<string>();
        /// <summary>
        /// Every folder list starts empty. Clone copies the items into the clone's own lists, so
        /// adding to or removing from a list on one instance leaves the other's list unchanged.
        /// </summary>
        public List<string> RegistedProjectFolders = new List<string>();
        public List<string> RecentModelFolders = new List<string>();
        public List<string> RecentAccessoryFolders = new List<string>();
        public List<string> RecentMediaFolders = new List<string>();
        public List<string> RecentVpdFolders = new List<string>();
        public List<string> RecentVsqFolders = new List<string>();
        public List<string> RecentVmdFolders = new List<string>();
        public List<string> RecentAudioFolders = new List<string>();
        public List<string> RecentBackImageFolders = new List<string>();
        public List<string> RecentBackMovieFolders = new List<string>();
        public List<string> RecentEffectFolders = new List<string>();
        public List<string> RecentExportFolders = new List<string>();
        /// <summary>
        /// The constructor sets this to the NewProjectName resource, and Clone then overwrites it
        /// with the source's name.
        /// </summary>
        public string SavedFileName;

        public bool NewProject;

        /// <summary>
        /// Has no initialiser, so it is null on a new instance. Clone keeps a null as null and
        /// otherwise copies the entries into a new dictionary.
        /// </summary>
        public Dictionary<Guid, bool> pluginEnableDic;
        /// <summary>
        /// A struct stored in a field, so calls on KeyAssigns act on the stored value. If it were
        /// read into a local or exposed through a property, Initialize would change only that copy.
        /// </summary>
        public KeyAssignList KeyAssigns;

        /// <summary>
        /// None of the ShortcutKey fields is set here or in the constructor, so each starts at its
        /// type's default value. Clone assigns each one across directly.
        /// </summary>
        public ShortcutKey Key_Remove;
        public ShortcutKey Key_ShowBoneMarker;
        public ShortcutKey Key_CenterBias;
        public ShortcutKey Key_ChangeBoneMode;
        public ShortcutKey Key_InsertFrameColumn;
        public ShortcutKey Key_RemoveFrameColumn;
        public ShortcutKey Key_Play;
        public ShortcutKey Key_SelectUnregistBone;
        public ShortcutKey Key_RegistKeyFrame;
        public ShortcutKey Key_MoveNextFrame;
        public ShortcutKey Key_MovePreviousFrame;
        public ShortcutKey Key_InitializeBone;
        public ShortcutKey Key_ReverseBone;
        public ShortcutKey Key_PasteReverseBone;
        public ShortcutKey Key_Bookmark;
        public ShortcutKey Key_NextBookmark;
        public ShortcutKey Key_PreviousBookmark;
        public ShortcutKey Key_UpView;
        public ShortcutKey Key_DownView;
        public ShortcutKey Key_RightView;
        public ShortcutKey Key_LeftView;
        public ShortcutKey Key_FrontView;
        public ShortcutKey Key_BackView;

        /// <summary>
        /// Besides the field initialisers, this names the project, marks it as new and loads the
        /// default key bindings. Clone relies on all of this running before it overwrites the
        /// fields.
        /// </summary>
        public Settings()
        {
            this.SavedFileName = Properties.Resources.NewProjectName;
            this.NewProject = true;
            // Writes the default bindings straight into the KeyAssigns field, because the call is
            // made on the field itself and not on a copy.
            this.KeyAssigns.Initialize();
        }
        /// <summary>
        /// Copies the settings field by field onto a freshly constructed instance. Scalars and
        /// strings are assigned directly; the lists and the plugin dictionary are rebuilt so the
        /// two instances don't share them. Any new instance field must be added here, or clones
        /// keep the constructor or initialiser value.
        /// </summary>
        public Settings Clone()
        {
            // The constructor runs first, so NewProject is true, SavedFileName is the resource
            // name and the key bindings are the defaults until the assignments below replace them.
            Settings s = new Settings();
            s.KeyFramePerSec = this.KeyFramePerSec;
            s.presentInterval = this.presentInterval;
            s.screenFPS = this.screenFPS;
            s.NearPlane = this.NearPlane;
            s.FarPlane = this.FarPlane;
            s.SplitterWidth = this.SplitterWidth;
            s.SelfShadow = this.SelfShadow;
            s.SelfShadowSize = this.SelfShadowSize;
            s.OutputScreenSize = this.OutputScreenSize;
            s.AxisControlPosition = this.AxisControlPosition;
            s.AxisControlSpeed = this.AxisControlSpeed;
            s.BoneHandleType = this.BoneHandleType;
            s.DeselectEmptyClick = this.DeselectEmptyClick;
            s.DonotMoveMousePointer = this.DonotMoveMousePointer;
            s.OutputMotionFileType = this.OutputMotionFileType;
            s.ShowPhysicsBoneMarker = this.ShowPhysicsBoneMarker;
            s.PhysicsSeed = this.PhysicsSeed;
            s.PhysicsGround = this.PhysicsGround;
            s.MovieScreen = this.MovieScreen;
            s.AntiArias = this.AntiArias;
            s.WireFrame = this.WireFrame;
            s.GroundShadow = this.GroundShadow;
            s.GroundShadowDeep = this.GroundShadowDeep;
            s.SoftShadow = this.SoftShadow;
            s.SaveSystemMemory = this.SaveSystemMemory;
            s.ForcePixelShader2 = this.ForcePixelShader2;
            s.Anisotropic = this.Anisotropic;
            s.MipMap = this.MipMap;
            s.EffectCache = this.EffectCache;
            s.EffectCacheSize = this.EffectCacheSize;
            s.DefaultBackgroundColor = this.DefaultBackgroundColor;
            s.AutoBackup = this.AutoBackup;
            s.AutoBackupPerMin = this.AutoBackupPerMin;
            s.AutoBackupCount = this.AutoBackupCount;
            s.AbsolutePath = this.AbsolutePath;
            s.LocusFrameCount = this.LocusFrameCount;
            s.LocusPointSize = this.LocusPointSize;
            s.SavedFileName = this.SavedFileName;
            s.NewProject = this.NewProject;
            s.SkinName = this.SkinName;
            // A null dictionary stays null. Otherwise the copy starts with the same entries, so
            // toggling a plugin on the clone does not change the source.
            s.pluginEnableDic = this.pluginEnableDic == null ? null : new Dictionary<Guid, bool>(this.pluginEnableDic);

            // Each loop adds the source's items, in order, to the empty list the new instance
            // received from its initialiser. For example, a source with 3 recent project folders
            // gives a clone list of those same 3 strings.
            for (int i = 0; i < this.RecentProjectFolders.Count; i++)
            {
                s.RecentProjectFolders.Add(this.RecentProjectFolders[i]);
            }
            for (int i = 0; i < this.RegistedProjectFolders.Count; i++)
            {
                s.RegistedProjectFolders.Add(this.RegistedProjectFolders[i]);
            }
            for (int i = 0; i < this.RecentModelFolders.Count; i++)
            {
                s.RecentModelFolders.Add(this.RecentModelFolders[i]);
            }
            for (int i = 0; i < this.RecentAccessoryFolders.Count; i++)
            {
                s.RecentAccessoryFolders.Add(this.RecentAccessoryFolders[i]);
            }
            for (int i = 0; i < this.RecentMediaFolders.Count; i++)
            {
                s.RecentMediaFolders.Add(this.RecentMediaFolders[i]);
            }
            for (int i = 0; i < this.RecentVpdFolders.Count; i++)
            {
                s.RecentVpdFolders.Add(this.RecentVpdFolders[i]);
            }
            for (int i = 0; i < this.RecentVsqFolders.Count; i++)
            {
                s.RecentVsqFolders.Add(this.RecentVsqFolders[i]);
            }
            for (int i = 0; i < this.RecentVmdFolders.Count; i++)
            {
                s.RecentVmdFolders.Add(this.RecentVmdFolders[i]);
            }
            for (int i = 0; i < this.RecentAudioFolders.Count; i++)
            {
                s.RecentAudioFolders.Add(this.RecentAudioFolders[i]);
            }
            for (int i = 0; i < this.RecentBackImageFolders.Count; i++)
            {
                s.RecentBackImageFolders.Add(this.RecentBackImageFolders[i]);
            }
            for (int i = 0; i < this.RecentBackMovieFolders.Count; i++)
            {
                s.RecentBackMovieFolders.Add(this.RecentBackMovieFolders[i]);
            }
            for (int i = 0; i < this.RecentEffectFolders.Count; i++)
            {
                s.RecentEffectFolders.Add(this.RecentEffectFolders[i]);
            }
            for (int i = 0; i < this.RecentExportFolders.Count; i++)
            {
                s.RecentExportFolders.Add(this.RecentExportFolders[i]);
            }

            // Copies the whole struct by value. After this, assigning a new KeyAssign to a member
            // on one instance does not change the other's binding.
            s.KeyAssigns = this.KeyAssigns;
            // Each ShortcutKey is assigned as it is, with no per-field copy, so whether the clone
            // shares it depends on the ShortcutKey type.
            s.Key_Bookmark = this.Key_Bookmark;
            s.Key_CenterBias = this.Key_CenterBias;
            s.Key_ChangeBoneMode = this.Key_ChangeBoneMode;
            s.Key_InitializeBone = this.Key_InitializeBone;
            s.Key_InsertFrameColumn = this.Key_InsertFrameColumn;
            s.Key_MoveNextFrame = this.Key_MoveNextFrame;
            s.Key_MovePreviousFrame = this.Key_MovePreviousFrame;
            s.Key_NextBookmark = this.Key_NextBookmark;
            s.Key_PasteReverseBone = this.Key_PasteReverseBone;
            s.Key_Play = this.Key_Play;
            s.Key_PreviousBookmark = this.Key_PreviousBookmark;
            s.Key_RegistKeyFrame = this.Key_RegistKeyFrame;
            s.Key_Remove = this.Key_Remove;
            s.Key_RemoveFrameColumn = this.Key_RemoveFrameColumn;
            s.Key_ReverseBone = this.Key_ReverseBone;
            s.Key_SelectUnregistBone = this.Key_SelectUnregistBone;
            s.Key_ShowBoneMarker = this.Key_ShowBoneMarker;

            // The six view keys are copied in the same way as the shortcut keys above.
            s.Key_UpView = this.Key_UpView;
            s.Key_DownView = this.Key_DownView;
            s.Key_RightView = this.Key_RightView;
            s.Key_LeftView = this.Key_LeftView;
            s.Key_FrontView = this.Key_FrontView;
            s.Key_BackView = this.Key_BackView;

            return s;
        }
    }
    /// <summary>
    /// Groups the editor's key bindings as a value type. Until Initialize runs, every member holds
    /// KeyAssign's default value.
    /// </summary>
    internal struct KeyAssignList
    {
        public KeyAssign SelectAll;
        public KeyAssign SelectAllBones;
        public KeyAssign Copy;
        public KeyAssign Cut;
        public KeyAssign Paste;
        public KeyAssign ReversePaste;
        public KeyAssign DelKeyFrame;
        public KeyAssign InitPose;
        public KeyAssign SelectUnregisted;
        public KeyAssign ReversePose;
        public KeyAssign RegistKeyframe;
        public KeyAssign Save;
        public KeyAssign Undo;
        public KeyAssign Redo;
        public KeyAssign BoneMarker;
        public KeyAssign CenterBias;
        public KeyAssign GlobalLocal;
        public KeyAssign Translucence;
        public KeyAssign PoseHandle;
        public KeyAssign InsertColumn;
        public KeyAssign DelColumn;
        public KeyAssign CameraEnable;
        public KeyAssign ZeroFrame;
        public KeyAssign SelectProjProp;
        public KeyAssign NextBookmark;
        public KeyAssign PrevBookmark;
        public KeyAssign RegistBookmark;
        public KeyAssign Play;
        public KeyAssign RightSideView;
        public KeyAssign LeftSideView;
        public KeyAssign TopView;
        public KeyAssign BottomView;
        public KeyAssign FrontalView;
        public KeyAssign RearView;
        public KeyAssign XRote;
        public KeyAssign YRote;
        public KeyAssign ZRote;
        public KeyAssign XMove;
        public KeyAssign YMove;
        public KeyAssign ZMove;

        /// <summary>
        /// Overwrites every binding with the built-in defaults, each given as a key plus a
        /// modifier, where Keys.None means no modifier. Several actions share a key and differ only
        /// by modifier, so any lookup must match both. For example, Control+W is ReversePaste while
        /// W alone is ReversePose, and Control+S is Save while S alone is SelectUnregisted.
        /// </summary>
        public void Initialize()
        {
            this.SelectAll = new KeyAssign(Keys.A, Keys.Control);
            this.SelectAllBones = new KeyAssign(Keys.A, Keys.Shift);
            this.Copy = new KeyAssign(Keys.C, Keys.Control);
            this.Cut = new KeyAssign(Keys.X, Keys.Control);
            this.Paste = new KeyAssign(Keys.V, Keys.Control);
            this.ReversePaste = new KeyAssign(Keys.W, Keys.Control);
            this.DelKeyFrame = new KeyAssign(Keys.Delete, Keys.None);
            this.InitPose = new KeyAssign(Keys.E, Keys.None);
            this.SelectUnregisted = new KeyAssign(Keys.S, Keys.None);
            this.ReversePose = new KeyAssign(Keys.W, Keys.None);
            this.RegistKeyframe = new KeyAssign(Keys.Return, Keys.None);
            this.Save = new KeyAssign(Keys.S, Keys.Control);
            this.Undo = new KeyAssign(Keys.Z, Keys.Control);
            this.Redo = new KeyAssign(Keys.Y, Keys.Control);
            // C and V without a modifier are used here for BoneMarker and Translucence, while
            // Control+C and Control+V above are Copy and Paste.
            this.BoneMarker = new KeyAssign(Keys.C, Keys.None);
            this.CenterBias = new KeyAssign(Keys.D, Keys.None);
            this.GlobalLocal = new KeyAssign(Keys.G, Keys.None);
            this.Translucence = new KeyAssign(Keys.V, Keys.None);
            this.PoseHandle = new KeyAssign(Keys.X, Keys.None);
            this.InsertColumn = new KeyAssign(Keys.I, Keys.None);
            this.DelColumn = new KeyAssign(Keys.K, Keys.None);
            // Z alone is CameraEnable, separate from Control+Z for Undo.
            this.CameraEnable = new KeyAssign(Keys.Z, Keys.None);
            this.ZeroFrame = new KeyAssign(Keys.Home, Keys.None);
            this.SelectProjProp = new KeyAssign(Keys.End, Keys.None);
            // OemPeriod with Control moves to the next bookmark, while the same key alone is XRote
            // further down.
            this.NextBookmark = new KeyAssign(Keys.OemPeriod, Keys.Control);
            this.PrevBookmark = new KeyAssign(Keys.Oemcomma, Keys.Control);
            this.RegistBookmark = new KeyAssign(Keys.M, Keys.Control);
            this.Play = new KeyAssign(Keys.P, Keys.None);
            // Each function key gives a view with no modifier and the opposite view with Shift: F1
            // is right and left, F2 is top and bottom, F3 is front and rear.
            this.RightSideView = new KeyAssign(Keys.F1, Keys.None);
            this.LeftSideView = new KeyAssign(Keys.F1, Keys.Shift);
            this.TopView = new KeyAssign(Keys.F2, Keys.None);
            this.BottomView = new KeyAssign(Keys.F2, Keys.Shift);
            this.FrontalView = new KeyAssign(Keys.F3, Keys.None);
            this.RearView = new KeyAssign(Keys.F3, Keys.Shift);
            // The rotation and move axes use six different OEM punctuation keys, all with no
            // modifier, so they don't clash with the Control bookmark bindings except by sharing
            // OemPeriod.
            this.XRote = new KeyAssign(Keys.OemPeriod, Keys.None);
            this.YRote = new KeyAssign(Keys.OemQuestion, Keys.None);
            this.ZRote = new KeyAssign(Keys.OemBackslash, Keys.None);
            this.XMove = new KeyAssign(Keys.Oemplus, Keys.None);
            this.YMove = new KeyAssign(Keys.OemSemicolon, Keys.None);
            this.ZMove = new KeyAssign(Keys.OemCloseBrackets, Keys.None);
        }
    }
}
