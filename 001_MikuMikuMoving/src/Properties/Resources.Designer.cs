namespace MikuMikuMoving.Properties {
    /// <summary>
    ///   検索された文字列をローカライズするための、厳密に型指定されたリソース クラスなど。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが
    // ResGen または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MikuMikuMoving64.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap AboutBoxIcon {
            get {
                object obj = ResourceManager.GetObject("AboutBoxIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap About_L {
            get {
                object obj = ResourceManager.GetObject("About_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AccDragIcon {
            get {
                object obj = ResourceManager.GetObject("AccDragIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AccessoryFileFilter {
            get {
                return ResourceManager.GetString("AccessoryFileFilter", resourceCulture);
            }
        }
        
        internal static byte[] AccessoryRender {
            get {
                object obj = ResourceManager.GetObject("AccessoryRender", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] AccessoryRender_2_0 {
            get {
                object obj = ResourceManager.GetObject("AccessoryRender_2_0", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AccessoryTab {
            get {
                object obj = ResourceManager.GetObject("AccessoryTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AddCamera_s {
            get {
                object obj = ResourceManager.GetObject("AddCamera_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AddCaption_s {
            get {
                object obj = ResourceManager.GetObject("AddCaption_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AddMotionClip {
            get {
                object obj = ResourceManager.GetObject("AddMotionClip", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AddPlace_L {
            get {
                object obj = ResourceManager.GetObject("AddPlace_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AddStage_s {
            get {
                object obj = ResourceManager.GetObject("AddStage_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AddTrack {
            get {
                object obj = ResourceManager.GetObject("AddTrack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AdjustAngle {
            get {
                object obj = ResourceManager.GetObject("AdjustAngle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AdjustAngle_L {
            get {
                object obj = ResourceManager.GetObject("AdjustAngle_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AdjustPosition {
            get {
                object obj = ResourceManager.GetObject("AdjustPosition", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AdjustPosition_L {
            get {
                object obj = ResourceManager.GetObject("AdjustPosition_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AllInterop {
            get {
                object obj = ResourceManager.GetObject("AllInterop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AntiArias {
            get {
                object obj = ResourceManager.GetObject("AntiArias", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AntiArias_L {
            get {
                object obj = ResourceManager.GetObject("AntiArias_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ApplicationExitCaption {
            get {
                return ResourceManager.GetString("ApplicationExitCaption", resourceCulture);
            }
        }
        
        internal static string ApplicationExitMessage {
            get {
                return ResourceManager.GetString("ApplicationExitMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Audio {
            get {
                object obj = ResourceManager.GetObject("Audio", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AudioFileFilter {
            get {
                return ResourceManager.GetString("AudioFileFilter", resourceCulture);
            }
        }
        
        internal static string AudioPropertyMenuText {
            get {
                return ResourceManager.GetString("AudioPropertyMenuText", resourceCulture);
            }
        }
        
        internal static string AutoBackupCompletedMessage {
            get {
                return ResourceManager.GetString("AutoBackupCompletedMessage", resourceCulture);
            }
        }
        
        internal static string AutoBackupMessage {
            get {
                return ResourceManager.GetString("AutoBackupMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap AutoZSort {
            get {
                object obj = ResourceManager.GetObject("AutoZSort", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AutoZSort_L {
            get {
                object obj = ResourceManager.GetObject("AutoZSort_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string AviPreset {
            get {
                return ResourceManager.GetString("AviPreset", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_Add {
            get {
                return ResourceManager.GetString("BSContextMenu_Add", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_AddCameraLayer {
            get {
                return ResourceManager.GetString("BSContextMenu_AddCameraLayer", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_Locus {
            get {
                return ResourceManager.GetString("BSContextMenu_Locus", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_Remove {
            get {
                return ResourceManager.GetString("BSContextMenu_Remove", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_RemoveCameraLayer {
            get {
                return ResourceManager.GetString("BSContextMenu_RemoveCameraLayer", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_RemoveMessage {
            get {
                return ResourceManager.GetString("BSContextMenu_RemoveMessage", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_Rename {
            get {
                return ResourceManager.GetString("BSContextMenu_Rename", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_RowSelect {
            get {
                return ResourceManager.GetString("BSContextMenu_RowSelect", resourceCulture);
            }
        }
        
        internal static string BSContextMenu_SmoothMotion {
            get {
                return ResourceManager.GetString("BSContextMenu_SmoothMotion", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BackBlack {
            get {
                object obj = ResourceManager.GetObject("BackBlack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BackBlack_L {
            get {
                object obj = ResourceManager.GetObject("BackBlack_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BackFrame {
            get {
                object obj = ResourceManager.GetObject("BackFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string BackFrameToolTipText {
            get {
                return ResourceManager.GetString("BackFrameToolTipText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BackKeyFrame {
            get {
                object obj = ResourceManager.GetObject("BackKeyFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string BackKeyFrameToolTipText {
            get {
                return ResourceManager.GetString("BackKeyFrameToolTipText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap BackView {
            get {
                object obj = ResourceManager.GetObject("BackView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BackWhite {
            get {
                object obj = ResourceManager.GetObject("BackWhite", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BackWhite_L {
            get {
                object obj = ResourceManager.GetObject("BackWhite_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] BarrelWrap {
            get {
                object obj = ResourceManager.GetObject("BarrelWrap", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bold {
            get {
                object obj = ResourceManager.GetObject("Bold", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BoneFollowView {
            get {
                object obj = ResourceManager.GetObject("BoneFollowView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BoneFollowView_L {
            get {
                object obj = ResourceManager.GetObject("BoneFollowView_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bone_s {
            get {
                object obj = ResourceManager.GetObject("Bone_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bookmark {
            get {
                object obj = ResourceManager.GetObject("Bookmark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BookmarkPlay {
            get {
                object obj = ResourceManager.GetObject("BookmarkPlay", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BookmarkPlay_L {
            get {
                object obj = ResourceManager.GetObject("BookmarkPlay_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BookmarkRemove {
            get {
                object obj = ResourceManager.GetObject("BookmarkRemove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BookmarkRemove_L {
            get {
                object obj = ResourceManager.GetObject("BookmarkRemove_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bookmark_L {
            get {
                object obj = ResourceManager.GetObject("Bookmark_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bookmark_Next {
            get {
                object obj = ResourceManager.GetObject("Bookmark_Next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bookmark_Next_L {
            get {
                object obj = ResourceManager.GetObject("Bookmark_Next_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bookmark_Prev {
            get {
                object obj = ResourceManager.GetObject("Bookmark_Prev", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Bookmark_Prev_L {
            get {
                object obj = ResourceManager.GetObject("Bookmark_Prev_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Border {
            get {
                object obj = ResourceManager.GetObject("Border", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CContextMenu_CameraAdd {
            get {
                return ResourceManager.GetString("CContextMenu_CameraAdd", resourceCulture);
            }
        }
        
        internal static string CContextMenu_CameraRemove {
            get {
                return ResourceManager.GetString("CContextMenu_CameraRemove", resourceCulture);
            }
        }
        
        internal static byte[] CamDepthShadow {
            get {
                object obj = ResourceManager.GetObject("CamDepthShadow", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraFollowView {
            get {
                object obj = ResourceManager.GetObject("CameraFollowView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraFollowView_L {
            get {
                object obj = ResourceManager.GetObject("CameraFollowView_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraLocus {
            get {
                object obj = ResourceManager.GetObject("CameraLocus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraLocus_L {
            get {
                object obj = ResourceManager.GetObject("CameraLocus_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraMarker_s {
            get {
                object obj = ResourceManager.GetObject("CameraMarker_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraProperty {
            get {
                object obj = ResourceManager.GetObject("CameraProperty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraPropertyData {
            get {
                object obj = ResourceManager.GetObject("CameraPropertyData", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraTab {
            get {
                object obj = ResourceManager.GetObject("CameraTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraView {
            get {
                object obj = ResourceManager.GetObject("CameraView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CameraView_L {
            get {
                object obj = ResourceManager.GetObject("CameraView_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CameraVmdCompatibleMessage {
            get {
                return ResourceManager.GetString("CameraVmdCompatibleMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap CaptionAlpha {
            get {
                object obj = ResourceManager.GetObject("CaptionAlpha", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string CaptionContext_Add {
            get {
                return ResourceManager.GetString("CaptionContext_Add", resourceCulture);
            }
        }
        
        internal static string CaptionContext_Edit {
            get {
                return ResourceManager.GetString("CaptionContext_Edit", resourceCulture);
            }
        }
        
        internal static string CaptionContext_Remove {
            get {
                return ResourceManager.GetString("CaptionContext_Remove", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap CaptionRotate {
            get {
                object obj = ResourceManager.GetObject("CaptionRotate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CaptionTab {
            get {
                object obj = ResourceManager.GetObject("CaptionTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CenterBias {
            get {
                object obj = ResourceManager.GetObject("CenterBias", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CenterBias_L {
            get {
                object obj = ResourceManager.GetObject("CenterBias_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] ColorComp {
            get {
                object obj = ResourceManager.GetObject("ColorComp", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string ComfirmCaption {
            get {
                return ResourceManager.GetString("ComfirmCaption", resourceCulture);
            }
        }
        
        internal static string CompleteCaption {
            get {
                return ResourceManager.GetString("CompleteCaption", resourceCulture);
            }
        }
        
        internal static string ConfirmString {
            get {
                return ResourceManager.GetString("ConfirmString", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Copy {
            get {
                object obj = ResourceManager.GetObject("Copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap CopyAll {
            get {
                object obj = ResourceManager.GetObject("CopyAll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Copy_L {
            get {
                object obj = ResourceManager.GetObject("Copy_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Copy_s {
            get {
                object obj = ResourceManager.GetObject("Copy_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cut {
            get {
                object obj = ResourceManager.GetObject("Cut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cut_L {
            get {
                object obj = ResourceManager.GetObject("Cut_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cut_s {
            get {
                object obj = ResourceManager.GetObject("Cut_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DebugEffect {
            get {
                object obj = ResourceManager.GetObject("DebugEffect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DebugEffect_L {
            get {
                object obj = ResourceManager.GetObject("DebugEffect_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Debug_Ambient {
            get {
                return ResourceManager.GetString("Debug_Ambient", resourceCulture);
            }
        }
        
        internal static string Debug_Command {
            get {
                return ResourceManager.GetString("Debug_Command", resourceCulture);
            }
        }
        
        internal static string Debug_CommandIndex {
            get {
                return ResourceManager.GetString("Debug_CommandIndex", resourceCulture);
            }
        }
        
        internal static string Debug_Diffuse {
            get {
                return ResourceManager.GetString("Debug_Diffuse", resourceCulture);
            }
        }
        
        internal static string Debug_EffectName {
            get {
                return ResourceManager.GetString("Debug_EffectName", resourceCulture);
            }
        }
        
        internal static string Debug_Emissive {
            get {
                return ResourceManager.GetString("Debug_Emissive", resourceCulture);
            }
        }
        
        internal static string Debug_MainGroup {
            get {
                return ResourceManager.GetString("Debug_MainGroup", resourceCulture);
            }
        }
        
        internal static string Debug_Material {
            get {
                return ResourceManager.GetString("Debug_Material", resourceCulture);
            }
        }
        
        internal static string Debug_MaterialIndex {
            get {
                return ResourceManager.GetString("Debug_MaterialIndex", resourceCulture);
            }
        }
        
        internal static string Debug_Model {
            get {
                return ResourceManager.GetString("Debug_Model", resourceCulture);
            }
        }
        
        internal static string Debug_ParamsGroup {
            get {
                return ResourceManager.GetString("Debug_ParamsGroup", resourceCulture);
            }
        }
        
        internal static string Debug_Specular {
            get {
                return ResourceManager.GetString("Debug_Specular", resourceCulture);
            }
        }
        
        internal static string Debug_SpecularPower {
            get {
                return ResourceManager.GetString("Debug_SpecularPower", resourceCulture);
            }
        }
        
        internal static string Debug_Technique {
            get {
                return ResourceManager.GetString("Debug_Technique", resourceCulture);
            }
        }
        
        internal static byte[] DefaultBarLayout {
            get {
                object obj = ResourceManager.GetObject("DefaultBarLayout", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string DefaultCaptionFont {
            get {
                return ResourceManager.GetString("DefaultCaptionFont", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Delete_L {
            get {
                object obj = ResourceManager.GetObject("Delete_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] DepthShadow {
            get {
                object obj = ResourceManager.GetObject("DepthShadow", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DepthShadow_2_0 {
            get {
                object obj = ResourceManager.GetObject("DepthShadow_2_0", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DirArrow {
            get {
                object obj = ResourceManager.GetObject("DirArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string DirectShowFatalErrorMessage {
            get {
                return ResourceManager.GetString("DirectShowFatalErrorMessage", resourceCulture);
            }
        }
        
        internal static string DirectX9NotFoundMessage {
            get {
                return ResourceManager.GetString("DirectX9NotFoundMessage", resourceCulture);
            }
        }
        
        internal static string DirectXInitFailedMessage {
            get {
                return ResourceManager.GetString("DirectXInitFailedMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap DispBoneMarker {
            get {
                object obj = ResourceManager.GetObject("DispBoneMarker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DispBoneMarker_L {
            get {
                object obj = ResourceManager.GetObject("DispBoneMarker_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DisplayFrame_Folder_s {
            get {
                object obj = ResourceManager.GetObject("DisplayFrame_Folder_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DownArrow {
            get {
                object obj = ResourceManager.GetObject("DownArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DownTriangle_s {
            get {
                object obj = ResourceManager.GetObject("DownTriangle_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Duration {
            get {
                object obj = ResourceManager.GetObject("Duration", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EditCaption_s {
            get {
                object obj = ResourceManager.GetObject("EditCaption_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string EditingDestroyContinueMessage {
            get {
                return ResourceManager.GetString("EditingDestroyContinueMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Effect {
            get {
                object obj = ResourceManager.GetObject("Effect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EffectAssign {
            get {
                object obj = ResourceManager.GetObject("EffectAssign", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EffectAssign_L {
            get {
                object obj = ResourceManager.GetObject("EffectAssign_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EffectBack {
            get {
                object obj = ResourceManager.GetObject("EffectBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EffectTab {
            get {
                object obj = ResourceManager.GetObject("EffectTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Effect_s {
            get {
                object obj = ResourceManager.GetObject("Effect_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EnableEffect {
            get {
                object obj = ResourceManager.GetObject("EnableEffect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap EnableEffect_L {
            get {
                object obj = ResourceManager.GetObject("EnableEffect_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ExParent {
            get {
                object obj = ResourceManager.GetObject("ExParent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ExParent_L {
            get {
                object obj = ResourceManager.GetObject("ExParent_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Exit {
            get {
                object obj = ResourceManager.GetObject("Exit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ExportFileFilter {
            get {
                return ResourceManager.GetString("ExportFileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ExportPose {
            get {
                object obj = ResourceManager.GetObject("ExportPose", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ExportPose_L {
            get {
                object obj = ResourceManager.GetObject("ExportPose_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ExportVMD {
            get {
                object obj = ResourceManager.GetObject("ExportVMD", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ExportVMD_L {
            get {
                object obj = ResourceManager.GetObject("ExportVMD_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] ExtendHandle {
            get {
                object obj = ResourceManager.GetObject("ExtendHandle", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Eye_s {
            get {
                object obj = ResourceManager.GetObject("Eye_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FadeIn {
            get {
                object obj = ResourceManager.GetObject("FadeIn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FadeOut {
            get {
                object obj = ResourceManager.GetObject("FadeOut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FbxErrorMessage {
            get {
                return ResourceManager.GetString("FbxErrorMessage", resourceCulture);
            }
        }
        
        internal static string FileNotExistsMessage {
            get {
                return ResourceManager.GetString("FileNotExistsMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap FilterProperty {
            get {
                object obj = ResourceManager.GetObject("FilterProperty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FingerHalfHold {
            get {
                object obj = ResourceManager.GetObject("FingerHalfHold", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FingerHold {
            get {
                object obj = ResourceManager.GetObject("FingerHold", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FingerOpen {
            get {
                object obj = ResourceManager.GetObject("FingerOpen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FingersTab {
            get {
                object obj = ResourceManager.GetObject("FingersTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FloatingView {
            get {
                object obj = ResourceManager.GetObject("FloatingView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FloatingView_L {
            get {
                object obj = ResourceManager.GetObject("FloatingView_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Folder_s {
            get {
                object obj = ResourceManager.GetObject("Folder_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FontFamilyName {
            get {
                return ResourceManager.GetString("FontFamilyName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap FontSize {
            get {
                object obj = ResourceManager.GetObject("FontSize", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FrameLabelText {
            get {
                return ResourceManager.GetString("FrameLabelText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap FrameRegist {
            get {
                object obj = ResourceManager.GetObject("FrameRegist", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FrameRegist_L {
            get {
                object obj = ResourceManager.GetObject("FrameRegist_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FrontView {
            get {
                object obj = ResourceManager.GetObject("FrontView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FullScreen {
            get {
                object obj = ResourceManager.GetObject("FullScreen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap FullScreen_L {
            get {
                object obj = ResourceManager.GetObject("FullScreen_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FxFileFilter {
            get {
                return ResourceManager.GetString("FxFileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap FxmDragIcon_L {
            get {
                object obj = ResourceManager.GetObject("FxmDragIcon_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Ground {
            get {
                object obj = ResourceManager.GetObject("Ground", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GroundShadow {
            get {
                object obj = ResourceManager.GetObject("GroundShadow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap GroundShadow_L {
            get {
                object obj = ResourceManager.GetObject("GroundShadow_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string GroundText {
            get {
                return ResourceManager.GetString("GroundText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap HorizontalCenter {
            get {
                object obj = ResourceManager.GetObject("HorizontalCenter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap HorizontalLeft {
            get {
                object obj = ResourceManager.GetObject("HorizontalLeft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap HorizontalRight {
            get {
                object obj = ResourceManager.GetObject("HorizontalRight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ImageFilter {
            get {
                return ResourceManager.GetString("ImageFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ImportMotionClip {
            get {
                object obj = ResourceManager.GetObject("ImportMotionClip", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InfoButton_s {
            get {
                object obj = ResourceManager.GetObject("InfoButton_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InitBone {
            get {
                object obj = ResourceManager.GetObject("InitBone", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InitBone_L {
            get {
                object obj = ResourceManager.GetObject("InitBone_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InitFrame_L {
            get {
                object obj = ResourceManager.GetObject("InitFrame_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InitInterop {
            get {
                object obj = ResourceManager.GetObject("InitInterop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InitLayout_s {
            get {
                object obj = ResourceManager.GetObject("InitLayout_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InitRigidBodyPos {
            get {
                object obj = ResourceManager.GetObject("InitRigidBodyPos", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InitRigidBodyPos_L {
            get {
                object obj = ResourceManager.GetObject("InitRigidBodyPos_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string InitializingKinectMessage {
            get {
                return ResourceManager.GetString("InitializingKinectMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap InsertColumn {
            get {
                object obj = ResourceManager.GetObject("InsertColumn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InsertColumn_L {
            get {
                object obj = ResourceManager.GetObject("InsertColumn_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap InteropSetting {
            get {
                object obj = ResourceManager.GetObject("InteropSetting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string InvalidVmdFileMessage {
            get {
                return ResourceManager.GetString("InvalidVmdFileMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Italic {
            get {
                object obj = ResourceManager.GetObject("Italic", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string KFContextMenu_Copy {
            get {
                return ResourceManager.GetString("KFContextMenu_Copy", resourceCulture);
            }
        }
        
        internal static string KFContextMenu_Cut {
            get {
                return ResourceManager.GetString("KFContextMenu_Cut", resourceCulture);
            }
        }
        
        internal static string KFContextMenu_OtherFramePaste {
            get {
                return ResourceManager.GetString("KFContextMenu_OtherFramePaste", resourceCulture);
            }
        }
        
        internal static string KFContextMenu_Paste {
            get {
                return ResourceManager.GetString("KFContextMenu_Paste", resourceCulture);
            }
        }
        
        internal static string KFContextMenu_Remove {
            get {
                return ResourceManager.GetString("KFContextMenu_Remove", resourceCulture);
            }
        }
        
        internal static string KFContextMenu_ReversePaste {
            get {
                return ResourceManager.GetString("KFContextMenu_ReversePaste", resourceCulture);
            }
        }
        
        internal static string KeyFPSChangedMessage {
            get {
                return ResourceManager.GetString("KeyFPSChangedMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap KinectLostBoneInit {
            get {
                object obj = ResourceManager.GetObject("KinectLostBoneInit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap KinectLostBoneInit_L {
            get {
                object obj = ResourceManager.GetObject("KinectLostBoneInit_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap KinectReverse {
            get {
                object obj = ResourceManager.GetObject("KinectReverse", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap KinectReverse_L {
            get {
                object obj = ResourceManager.GetObject("KinectReverse_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Kinect_Ancle_L {
            get {
                return ResourceManager.GetString("Kinect_Ancle_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Center {
            get {
                return ResourceManager.GetString("Kinect_Center", resourceCulture);
            }
        }
        
        internal static string Kinect_Elbow_L {
            get {
                return ResourceManager.GetString("Kinect_Elbow_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Elbow_R {
            get {
                return ResourceManager.GetString("Kinect_Elbow_R", resourceCulture);
            }
        }
        
        internal static string Kinect_Face {
            get {
                return ResourceManager.GetString("Kinect_Face", resourceCulture);
            }
        }
        
        internal static string Kinect_Foot_L {
            get {
                return ResourceManager.GetString("Kinect_Foot_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Foot_R {
            get {
                return ResourceManager.GetString("Kinect_Foot_R", resourceCulture);
            }
        }
        
        internal static string Kinect_Hand_L {
            get {
                return ResourceManager.GetString("Kinect_Hand_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Hand_R {
            get {
                return ResourceManager.GetString("Kinect_Hand_R", resourceCulture);
            }
        }
        
        internal static string Kinect_Head {
            get {
                return ResourceManager.GetString("Kinect_Head", resourceCulture);
            }
        }
        
        internal static string Kinect_Knee_L {
            get {
                return ResourceManager.GetString("Kinect_Knee_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Knee_R {
            get {
                return ResourceManager.GetString("Kinect_Knee_R", resourceCulture);
            }
        }
        
        internal static string Kinect_Leg_L {
            get {
                return ResourceManager.GetString("Kinect_Leg_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Leg_R {
            get {
                return ResourceManager.GetString("Kinect_Leg_R", resourceCulture);
            }
        }
        
        internal static string Kinect_Neck {
            get {
                return ResourceManager.GetString("Kinect_Neck", resourceCulture);
            }
        }
        
        internal static string Kinect_Q_Shoulder_L {
            get {
                return ResourceManager.GetString("Kinect_Q_Shoulder_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Q_Shoulder_R {
            get {
                return ResourceManager.GetString("Kinect_Q_Shoulder_R", resourceCulture);
            }
        }
        
        internal static string Kinect_Shoulder_L {
            get {
                return ResourceManager.GetString("Kinect_Shoulder_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Shoulder_R {
            get {
                return ResourceManager.GetString("Kinect_Shoulder_R", resourceCulture);
            }
        }
        
        internal static string Kinect_Torso {
            get {
                return ResourceManager.GetString("Kinect_Torso", resourceCulture);
            }
        }
        
        internal static string Kinect_Wrist_L {
            get {
                return ResourceManager.GetString("Kinect_Wrist_L", resourceCulture);
            }
        }
        
        internal static string Kinect_Wrist_R {
            get {
                return ResourceManager.GetString("Kinect_Wrist_R", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Kinect_w {
            get {
                object obj = ResourceManager.GetObject("Kinect_w", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LangEn_L {
            get {
                object obj = ResourceManager.GetObject("LangEn_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LangJa_L {
            get {
                object obj = ResourceManager.GetObject("LangJa_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LastFrameExceptionMessage {
            get {
                return ResourceManager.GetString("LastFrameExceptionMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap LeftView {
            get {
                object obj = ResourceManager.GetObject("LeftView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LetterSpace {
            get {
                object obj = ResourceManager.GetObject("LetterSpace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LightProperty {
            get {
                object obj = ResourceManager.GetObject("LightProperty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LineSpace {
            get {
                object obj = ResourceManager.GetObject("LineSpace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadAccessory {
            get {
                object obj = ResourceManager.GetObject("LoadAccessory", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadAccessory_L {
            get {
                object obj = ResourceManager.GetObject("LoadAccessory_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadAudio {
            get {
                object obj = ResourceManager.GetObject("LoadAudio", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadAudio_L {
            get {
                object obj = ResourceManager.GetObject("LoadAudio_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LoadFileErrorMessage {
            get {
                return ResourceManager.GetString("LoadFileErrorMessage", resourceCulture);
            }
        }
        
        internal static string LoadModelFileErrorMessage {
            get {
                return ResourceManager.GetString("LoadModelFileErrorMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap LoadMotion {
            get {
                object obj = ResourceManager.GetObject("LoadMotion", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadMotion_L {
            get {
                object obj = ResourceManager.GetObject("LoadMotion_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadPose {
            get {
                object obj = ResourceManager.GetObject("LoadPose", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadPose_L {
            get {
                object obj = ResourceManager.GetObject("LoadPose_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadVSQ {
            get {
                object obj = ResourceManager.GetObject("LoadVSQ", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap LoadVSQ_L {
            get {
                object obj = ResourceManager.GetObject("LoadVSQ_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string LoadingEffectFileMessage {
            get {
                return ResourceManager.GetString("LoadingEffectFileMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Locus {
            get {
                object obj = ResourceManager.GetObject("Locus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Locus_L {
            get {
                object obj = ResourceManager.GetObject("Locus_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Locus_s {
            get {
                object obj = ResourceManager.GetObject("Locus_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] MMM_EffectHeader {
            get {
                object obj = ResourceManager.GetObject("MMM_EffectHeader", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Material_s {
            get {
                object obj = ResourceManager.GetObject("Material_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MediaDragIcon {
            get {
                object obj = ResourceManager.GetObject("MediaDragIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MikuMikuMoving_LOGO {
            get {
                object obj = ResourceManager.GetObject("MikuMikuMoving_LOGO", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Model {
            get {
                object obj = ResourceManager.GetObject("Model", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ModelContext_AccRemove {
            get {
                return ResourceManager.GetString("ModelContext_AccRemove", resourceCulture);
            }
        }
        
        internal static string ModelContext_EffectRemove {
            get {
                return ResourceManager.GetString("ModelContext_EffectRemove", resourceCulture);
            }
        }
        
        internal static string ModelContext_Remove {
            get {
                return ResourceManager.GetString("ModelContext_Remove", resourceCulture);
            }
        }
        
        internal static string ModelContext_Rename {
            get {
                return ResourceManager.GetString("ModelContext_Rename", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ModelDragIcon {
            get {
                object obj = ResourceManager.GetObject("ModelDragIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ModelFileFilter {
            get {
                return ResourceManager.GetString("ModelFileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ModelFollowView {
            get {
                object obj = ResourceManager.GetObject("ModelFollowView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ModelFollowView_L {
            get {
                object obj = ResourceManager.GetObject("ModelFollowView_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ModelTab {
            get {
                object obj = ResourceManager.GetObject("ModelTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ModelZoom {
            get {
                object obj = ResourceManager.GetObject("ModelZoom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Model_RemoveMessage {
            get {
                return ResourceManager.GetString("Model_RemoveMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Model_s {
            get {
                object obj = ResourceManager.GetObject("Model_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Morph {
            get {
                object obj = ResourceManager.GetObject("Morph", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Morph_s {
            get {
                object obj = ResourceManager.GetObject("Morph_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Morphs_s {
            get {
                object obj = ResourceManager.GetObject("Morphs_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MotionBlend {
            get {
                object obj = ResourceManager.GetObject("MotionBlend", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MotionBlendConstant {
            get {
                object obj = ResourceManager.GetObject("MotionBlendConstant", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MotionBlendInit {
            get {
                object obj = ResourceManager.GetObject("MotionBlendInit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MotionBlendInvert {
            get {
                object obj = ResourceManager.GetObject("MotionBlendInvert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MotionBlendNormalCurve {
            get {
                object obj = ResourceManager.GetObject("MotionBlendNormalCurve", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MotionFileFilter {
            get {
                return ResourceManager.GetString("MotionFileFilter", resourceCulture);
            }
        }
        
        internal static string MotionFileSaveCompleteMessage {
            get {
                return ResourceManager.GetString("MotionFileSaveCompleteMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap MotionMixer {
            get {
                object obj = ResourceManager.GetObject("MotionMixer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MotionMixer_s {
            get {
                object obj = ResourceManager.GetObject("MotionMixer_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MovieDragIcon_L {
            get {
                object obj = ResourceManager.GetObject("MovieDragIcon_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MovieFileFilter {
            get {
                return ResourceManager.GetString("MovieFileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap MovieScreen {
            get {
                object obj = ResourceManager.GetObject("MovieScreen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MovieScreen_L {
            get {
                object obj = ResourceManager.GetObject("MovieScreen_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MpjDragIcon_L {
            get {
                object obj = ResourceManager.GetObject("MpjDragIcon_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MvdFileFilter {
            get {
                return ResourceManager.GetString("MvdFileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Neuron_L {
            get {
                object obj = ResourceManager.GetObject("Neuron_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap New {
            get {
                object obj = ResourceManager.GetObject("New", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NewProjectName {
            get {
                return ResourceManager.GetString("NewProjectName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap NextBookmark {
            get {
                object obj = ResourceManager.GetObject("NextBookmark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NextFrame {
            get {
                object obj = ResourceManager.GetObject("NextFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NextFrameToolTipText {
            get {
                return ResourceManager.GetString("NextFrameToolTipText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap NextKeyFrame {
            get {
                object obj = ResourceManager.GetObject("NextKeyFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NextKeyFrameToolTipText {
            get {
                return ResourceManager.GetString("NextKeyFrameToolTipText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap NextStep {
            get {
                object obj = ResourceManager.GetObject("NextStep", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NoSelectedBonesMessage {
            get {
                return ResourceManager.GetString("NoSelectedBonesMessage", resourceCulture);
            }
        }
        
        internal static string NoneText {
            get {
                return ResourceManager.GetString("NoneText", resourceCulture);
            }
        }
        
        internal static string NotSavedApplicationExitMessage {
            get {
                return ResourceManager.GetString("NotSavedApplicationExitMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap OculusRift {
            get {
                object obj = ResourceManager.GetObject("OculusRift", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string OculusRiftInitErrorMessage {
            get {
                return ResourceManager.GetString("OculusRiftInitErrorMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap OculusRift_L {
            get {
                object obj = ResourceManager.GetObject("OculusRift_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Offscreen {
            get {
                object obj = ResourceManager.GetObject("Offscreen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Offscreen_L {
            get {
                object obj = ResourceManager.GetObject("Offscreen_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Offscreen_s {
            get {
                object obj = ResourceManager.GetObject("Offscreen_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenBackup {
            get {
                object obj = ResourceManager.GetObject("OpenBackup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenBackup_L {
            get {
                object obj = ResourceManager.GetObject("OpenBackup_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenEffect {
            get {
                object obj = ResourceManager.GetObject("OpenEffect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenEffect_L {
            get {
                object obj = ResourceManager.GetObject("OpenEffect_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenFromComputer_L {
            get {
                object obj = ResourceManager.GetObject("OpenFromComputer_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenModel_L {
            get {
                object obj = ResourceManager.GetObject("OpenModel_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenMotionClip {
            get {
                object obj = ResourceManager.GetObject("OpenMotionClip", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OpenPMD {
            get {
                object obj = ResourceManager.GetObject("OpenPMD", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string OpenReademeFileWarningMessage {
            get {
                return ResourceManager.GetString("OpenReademeFileWarningMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Open_L {
            get {
                object obj = ResourceManager.GetObject("Open_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OtherFrameCopy {
            get {
                object obj = ResourceManager.GetObject("OtherFrameCopy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OtherFrameCopy_L {
            get {
                object obj = ResourceManager.GetObject("OtherFrameCopy_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OtherFrameCopy_s {
            get {
                object obj = ResourceManager.GetObject("OtherFrameCopy_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Paste {
            get {
                object obj = ResourceManager.GetObject("Paste", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PasteOtherBone_CopyMultiBonesMessage {
            get {
                return ResourceManager.GetString("PasteOtherBone_CopyMultiBonesMessage", resourceCulture);
            }
        }
        
        internal static string PasteOtherBone_MultiBonesMessage {
            get {
                return ResourceManager.GetString("PasteOtherBone_MultiBonesMessage", resourceCulture);
            }
        }
        
        internal static string PasteOtherBone_PasteMultiBonesMessage {
            get {
                return ResourceManager.GetString("PasteOtherBone_PasteMultiBonesMessage", resourceCulture);
            }
        }
        
        internal static string PastePositionOnly_CopyMultiBonesMessage {
            get {
                return ResourceManager.GetString("PastePositionOnly_CopyMultiBonesMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Paste_L {
            get {
                object obj = ResourceManager.GetObject("Paste_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Paste_s {
            get {
                object obj = ResourceManager.GetObject("Paste_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Pause {
            get {
                object obj = ResourceManager.GetObject("Pause", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Physics {
            get {
                object obj = ResourceManager.GetObject("Physics", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PhysicsGround {
            get {
                object obj = ResourceManager.GetObject("PhysicsGround", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PhysicsGround_L {
            get {
                object obj = ResourceManager.GetObject("PhysicsGround_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PhysicsSettings {
            get {
                object obj = ResourceManager.GetObject("PhysicsSettings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PhysicsSettings_L {
            get {
                object obj = ResourceManager.GetObject("PhysicsSettings_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Physics_L {
            get {
                object obj = ResourceManager.GetObject("Physics_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Physics_None {
            get {
                object obj = ResourceManager.GetObject("Physics_None", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Physics_None_L {
            get {
                object obj = ResourceManager.GetObject("Physics_None_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Physics_Play {
            get {
                object obj = ResourceManager.GetObject("Physics_Play", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Physics_Play_L {
            get {
                object obj = ResourceManager.GetObject("Physics_Play_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Play {
            get {
                object obj = ResourceManager.GetObject("Play", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Play_L {
            get {
                object obj = ResourceManager.GetObject("Play_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PlugInVersionMessage {
            get {
                return ResourceManager.GetString("PlugInVersionMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PluginIcon {
            get {
                object obj = ResourceManager.GetObject("PluginIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PluginIcon_L {
            get {
                object obj = ResourceManager.GetObject("PluginIcon_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PoseDragIcon {
            get {
                object obj = ResourceManager.GetObject("PoseDragIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string PoseFileFilter {
            get {
                return ResourceManager.GetString("PoseFileFilter", resourceCulture);
            }
        }
        
        internal static string PoseFileSaveCompleteMessage {
            get {
                return ResourceManager.GetString("PoseFileSaveCompleteMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PrevBookmark {
            get {
                object obj = ResourceManager.GetObject("PrevBookmark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ProjectFileFilter {
            get {
                return ResourceManager.GetString("ProjectFileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Property {
            get {
                object obj = ResourceManager.GetObject("Property", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Property_s {
            get {
                object obj = ResourceManager.GetObject("Property_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RecentFolder_L {
            get {
                object obj = ResourceManager.GetObject("RecentFolder_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RecordPhysics {
            get {
                object obj = ResourceManager.GetObject("RecordPhysics", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RecordPhysicsSelectedBoneOnlyWarningMessage {
            get {
                return ResourceManager.GetString("RecordPhysicsSelectedBoneOnlyWarningMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap RecordPhysics_Bookmark {
            get {
                object obj = ResourceManager.GetObject("RecordPhysics_Bookmark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RecordPhysics_BookmarkStop_L {
            get {
                object obj = ResourceManager.GetObject("RecordPhysics_BookmarkStop_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RecordPhysics_Bookmark_L {
            get {
                object obj = ResourceManager.GetObject("RecordPhysics_Bookmark_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RecordPhysics_L {
            get {
                object obj = ResourceManager.GetObject("RecordPhysics_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RecoveryProjectMessage {
            get {
                return ResourceManager.GetString("RecoveryProjectMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Redo {
            get {
                object obj = ResourceManager.GetObject("Redo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Redo_L {
            get {
                object obj = ResourceManager.GetObject("Redo_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RegistFrame_L {
            get {
                object obj = ResourceManager.GetObject("RegistFrame_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RegistFrame_s {
            get {
                object obj = ResourceManager.GetObject("RegistFrame_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RelatedBone {
            get {
                object obj = ResourceManager.GetObject("RelatedBone", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReloadPlugin {
            get {
                object obj = ResourceManager.GetObject("ReloadPlugin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReloadPlugin_L {
            get {
                object obj = ResourceManager.GetObject("ReloadPlugin_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ReloadingEffectFileMessage {
            get {
                return ResourceManager.GetString("ReloadingEffectFileMessage", resourceCulture);
            }
        }
        
        internal static string RemoveAllBookmarksMessage {
            get {
                return ResourceManager.GetString("RemoveAllBookmarksMessage", resourceCulture);
            }
        }
        
        internal static string RemoveAudioMenuText {
            get {
                return ResourceManager.GetString("RemoveAudioMenuText", resourceCulture);
            }
        }
        
        internal static string RemoveAudioTrackMessage {
            get {
                return ResourceManager.GetString("RemoveAudioTrackMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap RemoveCamera_s {
            get {
                object obj = ResourceManager.GetObject("RemoveCamera_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RemoveCaptionTrackMessage {
            get {
                return ResourceManager.GetString("RemoveCaptionTrackMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap RemoveColumn {
            get {
                object obj = ResourceManager.GetObject("RemoveColumn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RemoveColumn_L {
            get {
                object obj = ResourceManager.GetObject("RemoveColumn_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RemoveModel {
            get {
                object obj = ResourceManager.GetObject("RemoveModel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RemoveModel_L {
            get {
                object obj = ResourceManager.GetObject("RemoveModel_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RemoveModel_s {
            get {
                object obj = ResourceManager.GetObject("RemoveModel_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RemoveMotionClipTrackMessage {
            get {
                return ResourceManager.GetString("RemoveMotionClipTrackMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap RemoveStage_s {
            get {
                object obj = ResourceManager.GetObject("RemoveStage_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RemoveTrack {
            get {
                object obj = ResourceManager.GetObject("RemoveTrack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Remove_L {
            get {
                object obj = ResourceManager.GetObject("Remove_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenameCamera_s {
            get {
                object obj = ResourceManager.GetObject("RenameCamera_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenameStage_s {
            get {
                object obj = ResourceManager.GetObject("RenameStage_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Rename_s {
            get {
                object obj = ResourceManager.GetObject("Rename_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] Render {
            get {
                object obj = ResourceManager.GetObject("Render", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenderAviFile {
            get {
                object obj = ResourceManager.GetObject("RenderAviFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenderAviFile_L {
            get {
                object obj = ResourceManager.GetObject("RenderAviFile_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenderOrder {
            get {
                object obj = ResourceManager.GetObject("RenderOrder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenderOrder_L {
            get {
                object obj = ResourceManager.GetObject("RenderOrder_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenderToPicture {
            get {
                object obj = ResourceManager.GetObject("RenderToPicture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RenderToPicture_L {
            get {
                object obj = ResourceManager.GetObject("RenderToPicture_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] Render_2_0 {
            get {
                object obj = ResourceManager.GetObject("Render_2_0", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Repeat {
            get {
                object obj = ResourceManager.GetObject("Repeat", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Repeat_L {
            get {
                object obj = ResourceManager.GetObject("Repeat_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ResultRendering {
            get {
                object obj = ResourceManager.GetObject("ResultRendering", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ResultRendering_s {
            get {
                object obj = ResourceManager.GetObject("ResultRendering_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReversalBoneTemp {
            get {
                object obj = ResourceManager.GetObject("ReversalBoneTemp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReversalBoneTemp_L {
            get {
                object obj = ResourceManager.GetObject("ReversalBoneTemp_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReversalPaste {
            get {
                object obj = ResourceManager.GetObject("ReversalPaste", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReversalPaste_L {
            get {
                object obj = ResourceManager.GetObject("ReversalPaste_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ReversalPaste_s {
            get {
                object obj = ResourceManager.GetObject("ReversalPaste_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap RightView {
            get {
                object obj = ResourceManager.GetObject("RightView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RootRelatedName {
            get {
                return ResourceManager.GetString("RootRelatedName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject("Save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SaveAs_L {
            get {
                object obj = ResourceManager.GetObject("SaveAs_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Save_L {
            get {
                object obj = ResourceManager.GetObject("Save_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ScreenMove {
            get {
                object obj = ResourceManager.GetObject("ScreenMove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectAll {
            get {
                object obj = ResourceManager.GetObject("SelectAll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectAllTitle {
            get {
                object obj = ResourceManager.GetObject("SelectAllTitle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectAllTitle_L {
            get {
                object obj = ResourceManager.GetObject("SelectAllTitle_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectAll_L {
            get {
                object obj = ResourceManager.GetObject("SelectAll_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectColumn {
            get {
                object obj = ResourceManager.GetObject("SelectColumn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectColumn_L {
            get {
                object obj = ResourceManager.GetObject("SelectColumn_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectKeyFrame {
            get {
                object obj = ResourceManager.GetObject("SelectKeyFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectPhysicsBone {
            get {
                object obj = ResourceManager.GetObject("SelectPhysicsBone", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectPhysicsBone_L {
            get {
                object obj = ResourceManager.GetObject("SelectPhysicsBone_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectRowKeyframes {
            get {
                object obj = ResourceManager.GetObject("SelectRowKeyframes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectRowKeyframes_s {
            get {
                object obj = ResourceManager.GetObject("SelectRowKeyframes_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectUnregistered {
            get {
                object obj = ResourceManager.GetObject("SelectUnregistered", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectUnregistered_L {
            get {
                object obj = ResourceManager.GetObject("SelectUnregistered_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelfShadow {
            get {
                object obj = ResourceManager.GetObject("SelfShadow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelfShadow_L {
            get {
                object obj = ResourceManager.GetObject("SelfShadow_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SetAudioStartPoint {
            get {
                object obj = ResourceManager.GetObject("SetAudioStartPoint", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SetAudioStartPointMenuText {
            get {
                return ResourceManager.GetString("SetAudioStartPointMenuText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap SetTimelineLength {
            get {
                object obj = ResourceManager.GetObject("SetTimelineLength", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SetTimelineLength_L {
            get {
                object obj = ResourceManager.GetObject("SetTimelineLength_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Shadow {
            get {
                object obj = ResourceManager.GetObject("Shadow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowAxis {
            get {
                object obj = ResourceManager.GetObject("ShowAxis", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowAxis_L {
            get {
                object obj = ResourceManager.GetObject("ShowAxis_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowBackMovie {
            get {
                object obj = ResourceManager.GetObject("ShowBackMovie", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowBackMovie_L {
            get {
                object obj = ResourceManager.GetObject("ShowBackMovie_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowBackPicture {
            get {
                object obj = ResourceManager.GetObject("ShowBackPicture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowBoneMarker_L {
            get {
                object obj = ResourceManager.GetObject("ShowBoneMarker_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowCamera {
            get {
                object obj = ResourceManager.GetObject("ShowCamera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowCamera_L {
            get {
                object obj = ResourceManager.GetObject("ShowCamera_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowCaption {
            get {
                object obj = ResourceManager.GetObject("ShowCaption", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowCaption_L {
            get {
                object obj = ResourceManager.GetObject("ShowCaption_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowInfo {
            get {
                object obj = ResourceManager.GetObject("ShowInfo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowInfo_L {
            get {
                object obj = ResourceManager.GetObject("ShowInfo_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowInterop_s {
            get {
                object obj = ResourceManager.GetObject("ShowInterop_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowKinectPlayer {
            get {
                object obj = ResourceManager.GetObject("ShowKinectPlayer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowKinectPlayer_L {
            get {
                object obj = ResourceManager.GetObject("ShowKinectPlayer_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowOnlyExpandedBone {
            get {
                object obj = ResourceManager.GetObject("ShowOnlyExpandedBone", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowOnlyExpandedBone_L {
            get {
                object obj = ResourceManager.GetObject("ShowOnlyExpandedBone_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowPhysicsBone {
            get {
                object obj = ResourceManager.GetObject("ShowPhysicsBone", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowPhysicsBone_L {
            get {
                object obj = ResourceManager.GetObject("ShowPhysicsBone_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowPoseHandle {
            get {
                object obj = ResourceManager.GetObject("ShowPoseHandle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowPoseHandle_L {
            get {
                object obj = ResourceManager.GetObject("ShowPoseHandle_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowRigidBody {
            get {
                object obj = ResourceManager.GetObject("ShowRigidBody", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowRigidBody_L {
            get {
                object obj = ResourceManager.GetObject("ShowRigidBody_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShowWavek {
            get {
                object obj = ResourceManager.GetObject("ShowWavek", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SoftBody {
            get {
                object obj = ResourceManager.GetObject("SoftBody", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SoftBody_L {
            get {
                object obj = ResourceManager.GetObject("SoftBody_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SoftShadow_L {
            get {
                object obj = ResourceManager.GetObject("SoftShadow_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SoundWhenMoving {
            get {
                object obj = ResourceManager.GetObject("SoundWhenMoving", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SoundWhenMoving_L {
            get {
                object obj = ResourceManager.GetObject("SoundWhenMoving_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StartFrame {
            get {
                object obj = ResourceManager.GetObject("StartFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StartKinectCapture {
            get {
                object obj = ResourceManager.GetObject("StartKinectCapture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StartKinectCapture_L {
            get {
                object obj = ResourceManager.GetObject("StartKinectCapture_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StepOut {
            get {
                object obj = ResourceManager.GetObject("StepOut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Stop {
            get {
                object obj = ResourceManager.GetObject("Stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StopCapturing {
            get {
                object obj = ResourceManager.GetObject("StopCapturing", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StopCapturing_L {
            get {
                object obj = ResourceManager.GetObject("StopCapturing_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap StopRecordPhysics_L {
            get {
                object obj = ResourceManager.GetObject("StopRecordPhysics_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Strikeout {
            get {
                object obj = ResourceManager.GetObject("Strikeout", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SystemSettings_L {
            get {
                object obj = ResourceManager.GetObject("SystemSettings_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TimeWarp {
            get {
                object obj = ResourceManager.GetObject("TimeWarp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TransparentBack {
            get {
                object obj = ResourceManager.GetObject("TransparentBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TransparentModel {
            get {
                object obj = ResourceManager.GetObject("TransparentModel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TransparentModel_L {
            get {
                object obj = ResourceManager.GetObject("TransparentModel_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Underline {
            get {
                object obj = ResourceManager.GetObject("Underline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Undo {
            get {
                object obj = ResourceManager.GetObject("Undo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Undo_L {
            get {
                object obj = ResourceManager.GetObject("Undo_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap UpArrow {
            get {
                object obj = ResourceManager.GetObject("UpArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap UpTriangle_s {
            get {
                object obj = ResourceManager.GetObject("UpTriangle_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap UpView {
            get {
                object obj = ResourceManager.GetObject("UpView", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string UsingOtherProcessMessage {
            get {
                return ResourceManager.GetString("UsingOtherProcessMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ViewModel {
            get {
                object obj = ResourceManager.GetObject("ViewModel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string VmdCompatibleMessage {
            get {
                return ResourceManager.GetString("VmdCompatibleMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap VmdDragIcon {
            get {
                object obj = ResourceManager.GetObject("VmdDragIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string VmdFileFilter {
            get {
                return ResourceManager.GetString("VmdFileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap VsqDragIcon_L {
            get {
                object obj = ResourceManager.GetObject("VsqDragIcon_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string VsqFileFilter {
            get {
                return ResourceManager.GetString("VsqFileFilter", resourceCulture);
            }
        }
        
        internal static string WarningTitle {
            get {
                return ResourceManager.GetString("WarningTitle", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap White {
            get {
                object obj = ResourceManager.GetObject("White", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap WireFrame {
            get {
                object obj = ResourceManager.GetObject("WireFrame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap WireFrame_L {
            get {
                object obj = ResourceManager.GetObject("WireFrame_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XCameraMove {
            get {
                object obj = ResourceManager.GetObject("XCameraMove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XCameraMove_Over {
            get {
                object obj = ResourceManager.GetObject("XCameraMove_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XCameraRote {
            get {
                object obj = ResourceManager.GetObject("XCameraRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XCameraRote_Over {
            get {
                object obj = ResourceManager.GetObject("XCameraRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XMove {
            get {
                object obj = ResourceManager.GetObject("XMove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XMove_Disable {
            get {
                object obj = ResourceManager.GetObject("XMove_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XMove_Over {
            get {
                object obj = ResourceManager.GetObject("XMove_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XRote {
            get {
                object obj = ResourceManager.GetObject("XRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XRote_Disable {
            get {
                object obj = ResourceManager.GetObject("XRote_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XRote_Over {
            get {
                object obj = ResourceManager.GetObject("XRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XTargetRote {
            get {
                object obj = ResourceManager.GetObject("XTargetRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap XTargetRote_Over {
            get {
                object obj = ResourceManager.GetObject("XTargetRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] XYZ {
            get {
                object obj = ResourceManager.GetObject("XYZ", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YCameraMove {
            get {
                object obj = ResourceManager.GetObject("YCameraMove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YCameraMove_Over {
            get {
                object obj = ResourceManager.GetObject("YCameraMove_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YCameraRote {
            get {
                object obj = ResourceManager.GetObject("YCameraRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YCameraRote_Over {
            get {
                object obj = ResourceManager.GetObject("YCameraRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YMove {
            get {
                object obj = ResourceManager.GetObject("YMove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YMove_Disable {
            get {
                object obj = ResourceManager.GetObject("YMove_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YMove_Over {
            get {
                object obj = ResourceManager.GetObject("YMove_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YRote {
            get {
                object obj = ResourceManager.GetObject("YRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YRote_Disable {
            get {
                object obj = ResourceManager.GetObject("YRote_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YRote_Over {
            get {
                object obj = ResourceManager.GetObject("YRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YTargetRote {
            get {
                object obj = ResourceManager.GetObject("YTargetRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap YTargetRote_Over {
            get {
                object obj = ResourceManager.GetObject("YTargetRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZCameraMove {
            get {
                object obj = ResourceManager.GetObject("ZCameraMove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZCameraMove_Over {
            get {
                object obj = ResourceManager.GetObject("ZCameraMove_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZCameraRote {
            get {
                object obj = ResourceManager.GetObject("ZCameraRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZCameraRote_Over {
            get {
                object obj = ResourceManager.GetObject("ZCameraRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZMove {
            get {
                object obj = ResourceManager.GetObject("ZMove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZMove_Disable {
            get {
                object obj = ResourceManager.GetObject("ZMove_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZMove_Over {
            get {
                object obj = ResourceManager.GetObject("ZMove_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZRote {
            get {
                object obj = ResourceManager.GetObject("ZRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZRote_Disable {
            get {
                object obj = ResourceManager.GetObject("ZRote_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZRote_Over {
            get {
                object obj = ResourceManager.GetObject("ZRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZTargetRote {
            get {
                object obj = ResourceManager.GetObject("ZTargetRote", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZTargetRote_Over {
            get {
                object obj = ResourceManager.GetObject("ZTargetRote_Over", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZeroPlay {
            get {
                object obj = ResourceManager.GetObject("ZeroPlay", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ZeroPlay_L {
            get {
                object obj = ResourceManager.GetObject("ZeroPlay_L", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ZipPasswordMessage {
            get {
                return ResourceManager.GetString("ZipPasswordMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap accessory {
            get {
                object obj = ResourceManager.GetObject("accessory", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap graph_s {
            get {
                object obj = ResourceManager.GetObject("graph_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftArrow {
            get {
                object obj = ResourceManager.GetObject("leftArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap rightArrow {
            get {
                object obj = ResourceManager.GetObject("rightArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap setting_s {
            get {
                object obj = ResourceManager.GetObject("setting_s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon01 {
            get {
                object obj = ResourceManager.GetObject("toon01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon02 {
            get {
                object obj = ResourceManager.GetObject("toon02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon03 {
            get {
                object obj = ResourceManager.GetObject("toon03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon04 {
            get {
                object obj = ResourceManager.GetObject("toon04", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon05 {
            get {
                object obj = ResourceManager.GetObject("toon05", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon06 {
            get {
                object obj = ResourceManager.GetObject("toon06", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon07 {
            get {
                object obj = ResourceManager.GetObject("toon07", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon08 {
            get {
                object obj = ResourceManager.GetObject("toon08", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon09 {
            get {
                object obj = ResourceManager.GetObject("toon09", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toon10 {
            get {
                object obj = ResourceManager.GetObject("toon10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
