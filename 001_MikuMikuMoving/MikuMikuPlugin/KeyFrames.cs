// Plugin API: key frame collections (copies through Get*/Add*/Replace*, live views through the
// indexer and enumerator) and the live key frame views.
using System.Collections.Generic;
using DxMath;

namespace MikuMikuPlugin
{
	public interface MotionFrameCollection : IEnumerable<IMotionFrameData>
	{
		int Count { get; }
		/// <summary>
		/// The indexer takes a position in the collection, while GetFrame and RemoveKeyFrame take a
		/// frame number; the two are not interchangeable.
		/// </summary>
		IMotionFrameData this[int index] { get; }
		/// <summary>
		/// Both lists hold MotionFrameData objects, which carry no link back to the collection.
		/// Edit them and pass them to AddKeyFrame or ReplaceAllKeyFrames to write.
		/// </summary>
		List<MotionFrameData> GetKeyFrames();
		List<MotionFrameData> GetSelectedKeyFrames();
		MotionFrameData GetFrame(long frameNumber);
		void AddKeyFrame(MotionFrameData fdata);
		/// <summary>
		/// The list overload takes several frames in one call, with the same frame type as the
		/// single overload.
		/// </summary>
		void AddKeyFrame(List<MotionFrameData> framelist);
		void RemoveKeyFrame(long frameNumber);
		/// <summary>
		/// Takes the same List&lt;MotionFrameData&gt; type that GetKeyFrames returns, so a plugin
		/// can read, edit and write back the whole set.
		/// </summary>
		void ReplaceAllKeyFrames(List<MotionFrameData> framelist);
	}
	/// <summary>
	/// Selected collections offer only enumeration, with no Count or indexer. To count them,
	/// enumerate, or use GetSelectedKeyFrames().Count on the parent collection.
	/// </summary>
	public interface SelectedMotionFrameCollection : IEnumerable<IMotionFrameData> { }

	public interface MorphFrameCollection : IEnumerable<IMorphFrameData>
	{
		int Count { get; }
		IMorphFrameData this[int index] { get; }
		/// <summary>
		/// Same pattern as the motion collection: copies come out as MorphFrameData and go back
		/// through the Add and Replace methods.
		/// </summary>
		List<MorphFrameData> GetKeyFrames();
		List<MorphFrameData> GetSelectedKeyFrames();
		MorphFrameData GetFrame(long frameNumber);
		void AddKeyFrame(MorphFrameData fdata);
		void AddKeyFrame(List<MorphFrameData> framelist);
		void RemoveKeyFrame(long frameNumber);
		void ReplaceAllKeyFrames(List<MorphFrameData> framelist);
	}
	/// <summary>
	/// Enumeration only, like the other selected collections.
	/// </summary>
	public interface SelectedMorphFrameCollection : IEnumerable<IMorphFrameData> { }

	public interface CameraFrameCollection : IEnumerable<ICameraFrameData>
	{
		int Count { get; }
		ICameraFrameData this[int index] { get; }
		/// <summary>
		/// Copies are CameraFrameData, which has no Perspective member, so that value is not
		/// carried through GetKeyFrames and ReplaceAllKeyFrames.
		/// </summary>
		List<CameraFrameData> GetKeyFrames();
		List<CameraFrameData> GetSelectedKeyFrames();
		CameraFrameData GetFrame(long frameNumber);
		void AddKeyFrame(CameraFrameData fdata);
		void AddKeyFrame(List<CameraFrameData> framelist);
		void RemoveKeyFrame(long frameNumber);
		void ReplaceAllKeyFrames(List<CameraFrameData> framelist);
	}
	public interface CameraSelectedFrameCollection : IEnumerable<ICameraFrameData> { }

	public interface LightFrameCollection : IEnumerable<ILightFrameData>
	{
		int Count { get; }
		ILightFrameData this[int index] { get; }
		/// <summary>
		/// Same read, edit and write-back pattern with LightFrameData copies.
		/// </summary>
		List<LightFrameData> GetKeyFrames();
		List<LightFrameData> GetSelectedKeyFrames();
		LightFrameData GetFrame(long frameNumber);
		void AddKeyFrame(LightFrameData fdata);
		void AddKeyFrame(List<LightFrameData> framelist);
		void RemoveKeyFrame(long frameNumber);
		void ReplaceAllKeyFrames(List<LightFrameData> framelist);
	}
	public interface SelectedLightFrameCollection : IEnumerable<ILightFrameData> { }

	public interface ModelPropertyFrameCollection : IEnumerable<IModelPropertyFrameData>
	{
		int Count { get; }
		IModelPropertyFrameData this[int index] { get; }
		/// <summary>
		/// ModelPropertyFrameData copies do not carry IkEnableList.
		/// </summary>
		List<ModelPropertyFrameData> GetKeyFrames();
		List<ModelPropertyFrameData> GetSelectedKeyFrames();
		ModelPropertyFrameData GetFrame(long frameNumber);
		void AddKeyFrame(ModelPropertyFrameData fdata);
		void AddKeyFrame(List<ModelPropertyFrameData> framelist);
		void RemoveKeyFrame(long frameNumber);
		void ReplaceAllKeyFrames(List<ModelPropertyFrameData> framelist);
	}
	public interface SelectedModelPropertyFrameCollection : IEnumerable<IModelPropertyFrameData> { }

	public interface SceneFrameCollection : IEnumerable<ISceneFrameData>
	{
		int Count { get; }
		ISceneFrameData this[int index] { get; }
		/// <summary>
		/// Scene-wide frames; reached through Scene.PropertyFrames rather than through a model.
		/// </summary>
		List<SceneFrameData> GetKeyFrames();
		List<SceneFrameData> GetSelectedKeyFrames();
		SceneFrameData GetFrame(long frameNumber);
		void AddKeyFrame(SceneFrameData framedata);
		void AddKeyFrame(List<SceneFrameData> framelist);
		void RemoveKeyFrame(long frameNumber);
		void ReplaceAllKeyFrames(List<SceneFrameData> framelist);
	}
	public interface SelectedSceneFrameCollection : IEnumerable<ISceneFrameData> { }

	/// <summary>
	/// The members match MotionFrameData one for one, so a live frame's values can be copied into a
	/// new MotionFrameData field by field.
	/// </summary>
	public interface IMotionFrameData
	{
		/// <summary>
		/// Setters write the frame directly, with no Add or Replace call needed.
		/// </summary>
		long FrameNumber { get; set; }
		bool Selected { get; set; }
		Vector3 Position { get; set; }
		Quaternion Quaternion { get; set; }
		InterpolatePoint InterpolXA { get; set; }
		InterpolatePoint InterpolXB { get; set; }
		InterpolatePoint InterpolYA { get; set; }
		InterpolatePoint InterpolYB { get; set; }
		InterpolatePoint InterpolZA { get; set; }
		InterpolatePoint InterpolZB { get; set; }
		InterpolatePoint InterpolRA { get; set; }
		InterpolatePoint InterpolRB { get; set; }
	}

	public interface IMorphFrameData
	{
		long FrameNumber { get; set; }
		bool Selected { get; set; }
		float Weight { get; set; }
		InterpolatePoint InterpolA { get; set; }
		InterpolatePoint InterpolB { get; set; }
	}

	public interface ICameraFrameData
	{
		long FrameNumber { get; set; }
		bool Selected { get; set; }
		Vector3 Position { get; set; }
		Vector3 Angle { get; set; }
		float Radius { get; set; }
		float Fov { get; set; }
		/// <summary>
		/// Perspective exists only on this live view; CameraFrameData has no such field.
		/// </summary>
		bool Perspective { get; set; }
		InterpolatePoint InterpolMoveA { get; set; }
		InterpolatePoint InterpolMoveB { get; set; }
		InterpolatePoint InterpolRoteA { get; set; }
		InterpolatePoint InterpolRoteB { get; set; }
		InterpolatePoint InterpolDistA { get; set; }
		InterpolatePoint InterpolDistB { get; set; }
		InterpolatePoint InterpolFovA { get; set; }
		InterpolatePoint InterpolFovB { get; set; }
	}

	public interface ILightFrameData
	{
		long FrameNumber { get; set; }
		bool Selected { get; set; }
		Vector3 Position { get; set; }
		Vector3 Color { get; set; }
		InterpolatePoint InterpolPosA { get; set; }
		InterpolatePoint InterpolPosB { get; set; }
		InterpolatePoint InterpolColorA { get; set; }
		InterpolatePoint InterpolColorB { get; set; }
	}

	public interface IModelPropertyFrameData
	{
		long FrameNumber { get; set; }
		bool Selected { get; set; }
		bool Visible { get; set; }
		bool AddBlending { get; set; }
		bool Shadow { get; set; }
		bool Physics { get; set; }
		bool PhysicsStillMode { get; set; }
		float EdgeWidth { get; set; }
		Vector4 EdgeColor { get; set; }
		float Scale { get; set; }
		/// <summary>
		/// Getter only, so the array reference cannot be swapped; the copy class has no counterpart
		/// to it.
		/// </summary>
		bool[] IkEnableList { get; }
	}

	/// <summary>
	/// The members match SceneFrameData one for one.
	/// </summary>
	public interface ISceneFrameData
	{
		long FrameNumber { get; set; }
		bool Selected { get; set; }
		float SelfShadowDistance { get; set; }
		float SelfShadowDeep { get; set; }
		Vector3 GravityDirection { get; set; }
		float Gravity { get; set; }
		bool Noise { get; set; }
	}
}
