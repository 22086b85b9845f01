// Plugin API value classes: copies of host data that plugins read, create and hand back.
using System;
using System.Drawing;
using System.Windows.Forms;
using DxMath;

namespace MikuMikuPlugin
{
	public class CommandArgs : EventArgs
	{
		/// <summary>
		/// Cancel starts false, as any bool auto-property does, so a Run that never sets it leaves
		/// Cancel false.
		/// </summary>
		public bool Cancel { get; set; }
	}

	// A Bezier control point of a key frame curve, 0..127 on both axes.
	public class InterpolatePoint
	{
		/// <summary>
		/// The setters take any int; nothing here clamps X or Y to 0..127, so a value such as 200
		/// is stored as given.
		/// </summary>
		public int X { get; set; }
		public int Y { get; set; }
		public InterpolatePoint(int x, int y) { X = x; Y = y; }
	}

	/// <summary>
	/// Vector3 and Quaternion are structs, so a getter returns a copy: `data.Move.X = 1` does not
	/// compile (CS1612). Build a new Vector3 and assign the whole Move instead.
	/// </summary>
	public class MotionData
	{
		public Vector3 Move { get; set; }
		public Quaternion Rotation { get; set; }
		/// <summary>
		/// Rotation is stored as passed; nothing here normalises the quaternion.
		/// </summary>
		public MotionData(Vector3 move, Quaternion rotation) { Move = move; Rotation = rotation; }
	}

	public class CameraMotionData
	{
		public Vector3 Position { get; set; }
		public Vector3 Angle { get; set; }
		public float Radius { get; set; }
		public float Fov { get; set; }
		public CameraMotionData(Vector3 position, Vector3 angle, float radius, float fov) { Position = position; Angle = angle; Radius = radius; Fov = fov; }
	}

	public class LightMotionData
	{
		public Vector3 Position { get; set; }
		public Vector3 Color { get; set; }
		public LightMotionData(Vector3 position, Vector3 color) { Position = position; Color = color; }
	}

	// Key frames start with the linear curve (20,20)-(107,107).
	public class MotionFrameData
	{
		/// <summary>
		/// FrameNumber is a long with no range check, so a negative number is stored as given.
		/// </summary>
		public long FrameNumber { get; set; }
		public bool Selected { get; set; }
		public Vector3 Position { get; set; }
		public Quaternion Quaternion { get; set; }
		/// <summary>
		/// Initializers run once per construction, so every frame object gets its own
		/// InterpolatePoint instances. InterpolatePoint is a class: assigning one instance to two
		/// frames or two curves links them, and editing X on one changes both.
		/// </summary>
		public InterpolatePoint InterpolXA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolXB { get; set; } = new InterpolatePoint(107, 107);
		public InterpolatePoint InterpolYA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolYB { get; set; } = new InterpolatePoint(107, 107);
		public InterpolatePoint InterpolZA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolZB { get; set; } = new InterpolatePoint(107, 107);
		public InterpolatePoint InterpolRA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolRB { get; set; } = new InterpolatePoint(107, 107);
		/// <summary>
		/// Field initializers run before this body, so the curves already hold their defaults when
		/// FrameNumber, Position and Quaternion are set. Selected stays false.
		/// </summary>
		public MotionFrameData(long frameNumber, Vector3 position, Quaternion quaternion) { FrameNumber = frameNumber; Position = position; Quaternion = quaternion; }
	}

	public class MorphFrameData
	{
		public long FrameNumber { get; set; }
		public bool Selected { get; set; }
		public float Weight { get; set; }
		/// <summary>
		/// A morph frame has a single curve pair, A and B, for its Weight.
		/// </summary>
		public InterpolatePoint InterpolA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolB { get; set; } = new InterpolatePoint(107, 107);
		public MorphFrameData(long frameNumber, float weight) { FrameNumber = frameNumber; Weight = weight; }
	}

	public class CameraFrameData
	{
		public long FrameNumber { get; set; }
		public bool Selected { get; set; }
		public Vector3 Position { get; set; }
		public Vector3 Angle { get; set; }
		public float Radius { get; set; }
		public float Fov { get; set; }
		/// <summary>
		/// The camera has four independent curves (move, rotate, distance, fov). Each has its own A
		/// and B point pair, all starting at the same defaults.
		/// </summary>
		public InterpolatePoint InterpolMoveA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolMoveB { get; set; } = new InterpolatePoint(107, 107);
		public InterpolatePoint InterpolRoteA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolRoteB { get; set; } = new InterpolatePoint(107, 107);
		public InterpolatePoint InterpolDistA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolDistB { get; set; } = new InterpolatePoint(107, 107);
		public InterpolatePoint InterpolFovA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolFovB { get; set; } = new InterpolatePoint(107, 107);
		public CameraFrameData(long frameNumber, Vector3 position, Vector3 angle, float radius, float fov) { FrameNumber = frameNumber; Position = position; Angle = angle; Radius = radius; Fov = fov; }
	}

	public class LightFrameData
	{
		public long FrameNumber { get; set; }
		public bool Selected { get; set; }
		public Vector3 Position { get; set; }
		public Vector3 Color { get; set; }
		/// <summary>
		/// Position and colour each have their own curve pair.
		/// </summary>
		public InterpolatePoint InterpolPosA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolPosB { get; set; } = new InterpolatePoint(107, 107);
		public InterpolatePoint InterpolColorA { get; set; } = new InterpolatePoint(20, 20);
		public InterpolatePoint InterpolColorB { get; set; } = new InterpolatePoint(107, 107);
		public LightFrameData(long frameNumber, Vector3 position, Vector3 color) { FrameNumber = frameNumber; Position = position; Color = color; }
	}

	/// <summary>
	/// This copy class has no interpolation points and no IkEnableList, unlike
	/// IModelPropertyFrameData. A key frame copied out and back through it carries only the fields
	/// below.
	/// </summary>
	public class ModelPropertyFrameData
	{
		public long FrameNumber { get; set; }
		public bool Selected { get; set; }
		public bool Visible { get; set; }
		public bool AddBlending { get; set; }
		public bool Shadow { get; set; }
		public bool Physics { get; set; }
		public bool PhysicsStillMode { get; set; }
		public float EdgeWidth { get; set; }
		public Vector4 EdgeColor { get; set; }
		public float Scale { get; set; }
		/// <summary>
		/// Every field but Selected comes from the constructor, so Selected starts false.
		/// </summary>
		public ModelPropertyFrameData(long frameNumber, bool visible, bool addBlending, bool shadow, bool physics, bool physicsStillMode, float edgeWidth, Vector4 edgeColor, float scale)
		{
			FrameNumber = frameNumber; Visible = visible; AddBlending = addBlending; Shadow = shadow; Physics = physics;
			PhysicsStillMode = physicsStillMode; EdgeWidth = edgeWidth; EdgeColor = edgeColor; Scale = scale;
		}
	}

	public class SceneFrameData
	{
		public long FrameNumber { get; set; }
		public bool Selected { get; set; }
		public float SelfShadowDistance { get; set; }
		public float SelfShadowDeep { get; set; }
		public Vector3 GravityDirection { get; set; }
		public float Gravity { get; set; }
		public bool Noise { get; set; }
		public SceneFrameData(long frameNumber, float selfShadowDistance, float selfShadowDeep, Vector3 gravityDirection, float gravity, bool noise)
		{
			FrameNumber = frameNumber; SelfShadowDistance = selfShadowDistance; SelfShadowDeep = selfShadowDeep;
			GravityDirection = gravityDirection; Gravity = gravity; Noise = noise;
		}
	}

	/// <summary>
	/// FrameNumber is a long like the key frame classes, so a value such as Scene.MarkerPosition
	/// can be passed without a cast.
	/// </summary>
	public class Bookmark
	{
		public long FrameNumber { get; set; }
		public string Memo { get; set; }
		public Bookmark(long frameNumber, string memo) { FrameNumber = frameNumber; Memo = memo; }
	}

	// Index is the caption's place in the scene list when read from the host.
	public class Caption
	{
		/// <summary>
		/// Caption(string) does not set Index, so a caption built by a plugin has Index 0 until it
		/// is assigned.
		/// </summary>
		public int Index { get; set; }
		public string Text { get; set; }
		/// <summary>
		/// Frame values here are doubles, unlike the long FrameNumber of key frames, so a caption
		/// can start or last a fractional frame, for example 12.5.
		/// </summary>
		public double StartFrame { get; set; }
		public double DurationFrame { get; set; }
		public double FadeInFrame { get; set; }
		public double FadeOutFrame { get; set; }
		public Vector3 Location { get; set; }
		/// <summary>
		/// FontFamily is a reference type and stays null until set. FontStyle and
		/// HorizontalAlignment default to their zero members, Regular and Left.
		/// </summary>
		public FontFamily FontFamily { get; set; }
		public FontStyle FontStyle { get; set; }
		public float FontSize { get; set; }
		public bool DrawShadow { get; set; }
		public float ShadowDistance { get; set; }
		public float Alpha { get; set; }
		public float LineSpace { get; set; }
		public float LetterSpace { get; set; }
		public Color TextColor { get; set; }
		public bool DrawTextBorder { get; set; }
		public float TextBorderWeight { get; set; }
		public Color TextBorderColor { get; set; }
		public float Rotate { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		/// <summary>
		/// Only Text is set here. FontSize, Alpha and the spacing values start at 0, FontFamily at
		/// null, and TextColor and TextBorderColor at Color.Empty, so a caller must fill these in.
		/// </summary>
		public Caption(string text) { Text = text; }
	}
}
