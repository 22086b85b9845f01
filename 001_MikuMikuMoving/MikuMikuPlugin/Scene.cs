// Plugin API: the scene object model the host hands to plugins. Objects read and write the
// live project; collections are views that are read again on every access.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DxMath;

namespace MikuMikuPlugin
{
	/// <summary>
	/// Plugins reach this through IHaveScenePlugin.Scene; every model, camera, light, caption and
	/// audio object below is found from here.
	/// </summary>
	public interface Scene
	{
		string ApplicationVersion { get; }
		float KeyFramePerSec { get; }
		string Language { get; }
		/// <summary>
		/// MarkerPosition is a long, the same type as key frame numbers, so it can go straight to
		/// GetFrame, RemoveKeyFrame or InsertColumn.
		/// </summary>
		long MarkerPosition { get; set; }
		ISystemInformation SystemInformation { get; }
		/// <summary>
		/// State and Mode have getters only, so a plugin can read the host's play and edit state
		/// but cannot switch it through this interface.
		/// </summary>
		SceneState State { get; }
		EditMode Mode { get; }
		int Volume { get; set; }
		ScreenObjectCollection ScreenObjects { get; }
		/// <summary>
		/// The Active* properties have setters, so a plugin can change which object is active.
		/// </summary>
		Model ActiveModel { get; set; }
		Accessory ActiveAccessory { get; set; }
		Effect ActiveEffect { get; set; }
		Camera ActiveCamera { get; set; }
		Light ActiveLight { get; set; }
		/// <summary>
		/// Scene-level key frames, separate from each Model.PropertyFrames.
		/// </summary>
		SceneFrameCollection PropertyFrames { get; }
		SelectedSceneFrameCollection SelectedPropertyFrames { get; }
		CameraCollection Cameras { get; }
		LightCollection Lights { get; }
		ModelCollection Models { get; }
		AccessoryCollection Accessories { get; }
		EffectCollection Effects { get; }
		CaptionCollection Captions { get; }
		SelectedCaptionCollection SelectedCaptions { get; }
		AudioTrackCollection AudioTracks { get; }
		BookmarkCollection Bookmarks { get; }
		Size ScreenSize { get; }
	}

	public interface ISystemInformation
	{
		float NearPlane { get; }
		float FarPlane { get; }
		Size OutputScreenSize { get; }
		int SelfShadowSize { get; }
		ScreenDock BoneOperationControlDock { get; }
		bool SaveSystemMemory { get; }
		bool ForcePixelShader2 { get; }
	}

	// Models, bones, morphs, materials and display frames
	public interface ModelCollection : IEnumerable<Model> { int Count { get; } Model this[int index] { get; } }

	/// <summary>
	/// A model has both a Guid and an int ID. Its bone and morph key frames are reached through
	/// Bones and Morphs, not directly from the model.
	/// </summary>
	public interface Model
	{
		Guid GUID { get; }
		int ID { get; }
		string Name { get; }
		string EnglishName { get; }
		string DisplayName { get; }
		BoneCollection Bones { get; }
		MorphCollection Morphs { get; }
		ModelPropertyFrameCollection PropertyFrames { get; }
		SelectedModelPropertyFrameCollection SelectedPropertyFrames { get; }
		MaterialCollection Materials { get; }
		DisplayFrameCollection DisplayFrame { get; }
		/// <summary>
		/// EditColumnType is a [Flags] enum, so one call may pass Bone | Morph (1 | 2 = 3), or add
		/// Property for 7.
		/// </summary>
		void InsertColumn(long frameposition, EditColumnType columnType);
		void RemoveColumn(long frameposition, EditColumnType columnType);
	}

	public interface BoneCollection : IEnumerable<Bone>
	{
		int Count { get; }
		Bone this[int index] { get; }
		/// <summary>
		/// Bones can be looked up by position or by name.
		/// </summary>
		Bone this[string name] { get; }
		Bone RootBone { get; }
	}

	public interface Bone
	{
		int BoneID { get; }
		string Name { get; }
		string EnglishName { get; }
		string DisplayName { get; }
		Vector3 InitialPosition { get; }
		/// <summary>
		/// ParentBoneID, InhereBoneID and LinkBoneID hold bone IDs, the same kind of value as
		/// BoneID, not Bone objects.
		/// </summary>
		int ParentBoneID { get; }
		Vector3 Axis { get; }
		int InhereBoneID { get; }
		float InheraRate { get; }
		int LinkBoneID { get; }
		int ExternalParentKey { get; }
		/// <summary>
		/// BoneType is [Flags]; test a single bit with (BoneFlags &amp; BoneType.IK) != 0 rather
		/// than with ==.
		/// </summary>
		BoneType BoneFlags { get; }
		Vector3 LocalAxisX { get; }
		Vector3 LocalAxisY { get; }
		Vector3 LocalAxisZ { get; }
		/// <summary>
		/// MotionData is a class. Write by assigning a whole MotionData; the interface promises
		/// only the setter.
		/// </summary>
		MotionData CurrentLocalMotion { get; set; }
		MotionLayerCollection Layers { get; }
		SelectedMotionLayerCollection SelectedLayers { get; }
		/// <summary>
		/// Bone key frames live per layer: AddLayer returns the new layer, whose Frames collection
		/// takes the key frames.
		/// </summary>
		MotionLayer AddLayer(string name);
		void RemoveLayer(int layerID);
		void RemoveLayer(MotionLayer layer);
	}

	public interface MotionLayerCollection : IEnumerable<MotionLayer> { int Count { get; } MotionLayer this[int index] { get; } }
	public interface SelectedMotionLayerCollection : IEnumerable<MotionLayer> { }

	public interface MotionLayer
	{
		int LayerID { get; }
		bool Selected { get; set; }
		string Name { get; set; }
		MotionData CurrentLocalMotion { get; set; }
		/// <summary>
		/// Each layer has its own frame collection.
		/// </summary>
		MotionFrameCollection Frames { get; }
		SelectedMotionFrameCollection SelectedFrames { get; }
	}

	public interface MorphCollection : IEnumerable<Morph>
	{
		int Count { get; }
		Morph this[int index] { get; }
		Morph this[string name] { get; }
	}
	public interface ISelectedMorphCollection : IEnumerable<Morph> { }

	public interface Morph
	{
		int MorphID { get; }
		bool Selected { get; set; }
		string Name { get; }
		string EnglishName { get; }
		string DisplayName { get; }
		/// <summary>
		/// Both MorphType and PanelType are [Flags] enums, so test bits with &amp; rather than ==.
		/// </summary>
		MorphType MorphType { get; }
		PanelType PanelType { get; }
		float CurrentWeight { get; set; }
		MorphFrameCollection Frames { get; }
		SelectedMorphFrameCollection SelectedFrames { get; }
	}

	public interface MaterialCollection : IEnumerable<Material> { int Count { get; } Material this[int index] { get; } }

	public interface Material
	{
		string Name { get; }
		string EnglishName { get; }
		string DisplayName { get; }
		Vector4 Diffuse { get; set; }
		Vector3 Specular { get; set; }
		float SpecularPower { get; set; }
		Vector3 Ambient { get; set; }
		Vector3 Emissive { get; set; }
		bool DrawBothFace { get; set; }
		bool DrawGroundShadow { get; set; }
		bool DrawSelfShadowMap { get; set; }
		bool DrawSelfShadow { get; set; }
		bool DrawEdge { get; set; }
		bool IsScreen { get; set; }
		Vector4 EdgeColor { get; set; }
		float EdgeSize { get; set; }
		string Memo { get; set; }
		/// <summary>
		/// Original has the same member names and types as this interface, read-only. To reset a
		/// material, copy each Original value back into the matching setter here.
		/// </summary>
		OriginalMaterial Original { get; }
	}

	// The material as loaded from the model file.
	public interface OriginalMaterial
	{
		Vector4 Diffuse { get; }
		Vector3 Specular { get; }
		float SpecularPower { get; }
		Vector3 Ambient { get; }
		Vector3 Emissive { get; }
		bool DrawBothFace { get; }
		bool DrawGroundShadow { get; }
		bool DrawSelfShadowMap { get; }
		bool DrawSelfShadow { get; }
		bool DrawEdge { get; }
		bool IsScreen { get; }
		Vector4 EdgeColor { get; }
		float EdgeSize { get; }
		string Memo { get; }
	}

	public interface DisplayFrameCollection : IEnumerable<DisplayFrame> { int Count { get; } DisplayFrame this[int index] { get; } }
	public interface DisplayFrameBoneCollection : IEnumerable<Bone> { }
	/// <summary>
	/// Display frame bone and morph lists are enumerable only.
	/// </summary>
	public interface DisplayFrameMorphCollection : IEnumerable<Morph> { }

	public interface DisplayFrame
	{
		string Name { get; }
		string EnglishName { get; }
		string DisplayName { get; }
		DisplayFrameBoneCollection Bones { get; }
		DisplayFrameMorphCollection Morphs { get; }
	}

	// Accessories and effects
	public interface AccessoryCollection : IEnumerable<Accessory> { int Count { get; } Accessory this[int index] { get; } }

	/// <summary>
	/// Accessories use layers like bones, plus the column insert and remove calls.
	/// </summary>
	public interface Accessory
	{
		Guid GUID { get; }
		int ID { get; }
		MotionData CurrentLocalMotion { get; set; }
		MotionLayerCollection Layers { get; }
		SelectedMotionLayerCollection SelectedLayers { get; }
		MotionLayer AddLayer(string name);
		void RemoveLayer(int layerID);
		void RemoveLayer(MotionLayer layer);
		void InsertColumn(long frameposition, EditColumnType columnType);
		void RemoveColumn(long frameposition, EditColumnType columnType);
	}

	public interface EffectCollection : IEnumerable<Effect> { int Count { get; } Effect this[int index] { get; } }

	public interface Effect
	{
		Guid GUID { get; }
		int ID { get; }
		/// <summary>
		/// An effect has both CurrentMotion and CurrentLocalMotion, and a single Frames collection
		/// with no layers.
		/// </summary>
		MotionData CurrentMotion { get; set; }
		MotionData CurrentLocalMotion { get; set; }
		MotionFrameCollection Frames { get; }
		SelectedMotionFrameCollection SelectedFrames { get; }
		void InsertColumn(long frameposition, EditColumnType columnType);
		void RemoveColumn(long frameposition, EditColumnType columnType);
	}

	// Cameras and lights
	public interface CameraCollection : IEnumerable<Camera> { int Count { get; } Camera this[int index] { get; } }

	public interface Camera
	{
		int ID { get; }
		CameraMotionData CurrentMotion { get; set; }
		/// <summary>
		/// Both matrices use the DxMath row-vector layout, so a point goes v * ViewMatrix *
		/// ProjectionMatrix, in that order.
		/// </summary>
		Matrix ProjectionMatrix { get; }
		Matrix ViewMatrix { get; }
		CameraLayerCollection Layers { get; }
		CameraLayer AddLayer(string name);
		void RemoveLayer(int layerID);
		void RemoveLayer(CameraLayer layer);
		void InsertColumn(long frameposition, EditColumnType columnType);
		void RemoveColumn(long frameposition, EditColumnType columnType);
	}

	public interface CameraLayerCollection : IEnumerable<CameraLayer> { int Count { get; } CameraLayer this[int index] { get; } }

	/// <summary>
	/// Unlike MotionLayer, a camera layer has no Selected property.
	/// </summary>
	public interface CameraLayer
	{
		int LayerID { get; }
		string Name { get; set; }
		CameraMotionData CurrentLocalMotion { get; set; }
		CameraFrameCollection Frames { get; }
		CameraSelectedFrameCollection SelectedFrames { get; }
	}

	public interface LightCollection : IEnumerable<Light> { int Count { get; } Light this[int index] { get; } }

	/// <summary>
	/// Lights have no layers; key frames sit directly in Frames.
	/// </summary>
	public interface Light
	{
		int ID { get; }
		LightMotionData CurrentMotion { get; set; }
		LightFrameCollection Frames { get; }
		SelectedLightFrameCollection SelectedFrames { get; }
		void InsertColumn(long frameposition, EditColumnType columnType);
		void RemoveColumn(long frameposition, EditColumnType columnType);
	}

	// Captions, audio and bookmarks
	public interface CaptionCollection : IEnumerable<ICaption>
	{
		int Count { get; }
		/// <summary>
		/// The live ICaption has no Index, so use the position in this collection, or Caption.Index
		/// from GetCaptions.
		/// </summary>
		ICaption this[int index] { get; }
		List<Caption> GetCaptions();
		List<Caption> GetSelectedCaptions();
		/// <summary>
		/// Takes a Caption copy.
		/// </summary>
		int AddCaption(Caption caption);
		void RemoveCaption(int index);
		/// <summary>
		/// Takes the same list type GetCaptions returns, so captions can be read, edited and
		/// written back as a set.
		/// </summary>
		void ReplaceAllCaptions(List<Caption> captionlist);
	}
	public interface SelectedCaptionCollection : IEnumerable<ICaption> { }

	public interface ICaption
	{
		string Text { get; set; }
		double StartFrame { get; set; }
		double DurationFrame { get; set; }
		double FadeInFrame { get; set; }
		double FadeOutFrame { get; set; }
		Vector3 Location { get; set; }
		FontFamily FontFamily { get; set; }
		FontStyle FontStyle { get; set; }
		float FontSize { get; set; }
		bool DrawShadow { get; set; }
		float ShadowDistance { get; set; }
		float Alpha { get; set; }
		float LineSpace { get; set; }
		float LetterSpace { get; set; }
		Color TextColor { get; set; }
		bool DrawTextBorder { get; set; }
		float TextBorderWeight { get; set; }
		Color TextBorderColor { get; set; }
		float Rotate { get; set; }
		HorizontalAlignment HorizontalAlignment { get; set; }
	}

	public interface AudioTrackCollection : IEnumerable<AudioTrack>
	{
		int Count { get; }
		AudioTrack this[int index] { get; }
		AudioTrack AddTrack();
		/// <summary>
		/// RemoveTrack takes no argument, so the caller cannot choose which track is removed.
		/// </summary>
		void RemoveTrack();
	}

	public interface AudioTrack
	{
		int TrackID { get; }
		AudioCollection Audios { get; }
		/// <summary>
		/// The bool result reports success; check it before assuming the audio is in Audios.
		/// </summary>
		bool AddAudio(string filename, double startFrame);
		void RemoveAudio(Audio audio);
		void RemoveAudio(int audioID);
	}

	public interface AudioCollection : IEnumerable<Audio> { int Count { get; } Audio this[int index] { get; } }

	public interface Audio
	{
		int AudioID { get; }
		double StartFrame { get; set; }
		double DurationFrame { get; }
		string FileName { get; }
		/// <summary>
		/// These names follow the Windows WAVEFORMATEX fields. For 16-bit stereo at 44100 Hz,
		/// nBlockAlign is 2*16/8 = 4 and nAvgBytesPerSec is 44100*4 = 176400. A GetAudioBuffer
		/// length divided by nAvgBytesPerSec gives seconds.
		/// </summary>
		short wFormatTag { get; }
		short nChannels { get; }
		int nSamplesPerSec { get; }
		int nAvgBytesPerSec { get; }
		int nBlockAlign { get; }
		int wBitsPerSample { get; }
		short cbSize { get; }
		/// <summary>
		/// Three overloads: within the current track, to a track object, or to a track ID. Each
		/// returns a bool for success.
		/// </summary>
		bool Move(double destFrame);
		bool Move(AudioTrack destTrack, double destFrame);
		bool Move(int destTrackID, double destFrame);
		byte[] GetAudioBuffer();
	}

	public interface BookmarkCollection : IEnumerable<IBookmark>
	{
		int Count { get; }
		IBookmark this[int index] { get; }
		/// <summary>
		/// Takes the Bookmark copy class, while removal goes by frame number.
		/// </summary>
		void AddBookmark(Bookmark bookmark);
		void RemoveBookmark(long framenumber);
	}

	public interface IBookmark
	{
		long FrameNumber { get; set; }
		string Memo { get; set; }
	}

	// Screen objects: images a plugin puts over the render view
	public interface ScreenObjectCollection : IEnumerable<ScreenObject>
	{
		int Count { get; }
		ScreenObject this[int index] { get; }
		/// <summary>
		/// The plugin creates the ScreenObject and hands it over with Add; ScreenObject is
		/// IDisposable.
		/// </summary>
		void Add(ScreenObject screenobj);
		void Remove(ScreenObject screenobj);
		void RemoveAt(int index);
		/// <summary>
		/// Mouse events are raised on the collection as a whole, and each object also has its own
		/// OnMouse* methods.
		/// </summary>
		event MouseEventHandler MouseDown;
		event MouseEventHandler MouseUp;
		event MouseEventHandler MouseMove;
	}

	public interface ScreenObject : IDisposable
	{
		void OnMouseDown(MouseEventArgs e);
		void OnMouseUp(MouseEventArgs e);
		void OnMouseMove(MouseEventArgs e);
		void OnMouseEnter(MouseEventArgs e);
	}

	// Drawn in screen pixels; Transform is applied around the image centre.
	public interface ScreenImage_2D : ScreenObject
	{
		/// <summary>
		/// A plugin implements this; the members are getters only, so the implementation supplies
		/// every value.
		/// </summary>
		Bitmap Image { get; }
		Point Position { get; }
		Size Size { get; }
		Matrix Transform { get; }
		bool Visible { get; }
		bool VisibleWhenPlaying { get; }
		/// <summary>
		/// Hit test in screen pixels, with the same Point type as Position.
		/// </summary>
		bool Contains(Point point);
	}

	// Drawn as a quad of Size (world units) at Position, turned by Rotation.
	public interface ScreenImage_3D : ScreenObject
	{
		Bitmap Image { get; }
		/// <summary>
		/// ImageSize is the bitmap's pixel size, while Size is a Vector2 for the quad.
		/// </summary>
		Size ImageSize { get; }
		Vector2 Size { get; }
		Vector3 Position { get; }
		Quaternion Rotation { get; }
		bool Visible { get; }
		/// <summary>
		/// An implementation raises these events to announce a new Image or a new Size.
		/// </summary>
		event EventHandler ImageChanged;
		event EventHandler SizeChanged;
	}
}
