/*
 * Converts animation data between the application's internal frame types and the plugin library's
 * types, in both directions, so that plugins can read and write keyframes. The internal-to-plugin
 * overloads build the plugin object and then copy Selected after construction. The
 * plugin-to-internal overloads copy Selected inside the object initializer, and the caller
 * supplies any context the plugin type lacks, such as the bone name, stage, model ID or array
 * sizes. Vector, quaternion, colour, matrix, interpolation point and bookmark overloads at the end
 * are plain member-by-member copies, and the frame converters build on them. Only the caption
 * conversion from the plugin side depends on the current render panel size.
 */
using System;
using System.Drawing;

using MikuMikuMoving;
using MikuMikuPlugin;

using SlimDX;

using DxMath;
using MikuMikuMoving.Plugin;


namespace MikuMikuMoving
{
    public class CommonAPI
    {
        /// <summary>
        /// Set once by the constructor; the static ConvertTo overloads never read it, and the
        /// caption overload that needs a panel size takes the controller as a parameter instead.
        /// </summary>
        internal SystemController Controller;

        internal CommonAPI(SystemController controller) { Controller = controller; }

		#region ConvertTo

		/// <summary>
		/// Each interpolation handle is a Point inside the application and an InterpolatePoint for
		/// plugins, so each handle goes through the point overloads below.
		/// </summary>
		internal static MikuMikuPlugin.MotionFrameData ConvertTo(MotionFrameData fdata)
		{
			var ifdata = new MikuMikuPlugin.MotionFrameData(fdata.frameNumber, ConvertTo(fdata.position), ConvertTo(fdata.quaternion))
			{
				InterpolXA = ConvertTo(fdata.interpolXA),
				InterpolXB = ConvertTo(fdata.interpolXB),
				InterpolYA = ConvertTo(fdata.interpolYA),
				InterpolYB = ConvertTo(fdata.interpolYB),
				InterpolZA = ConvertTo(fdata.interpolZA),
				InterpolZB = ConvertTo(fdata.interpolZB),
				InterpolRA = ConvertTo(fdata.interpolRA),
				InterpolRB = ConvertTo(fdata.interpolRB),
			};
			ifdata.Selected = fdata.Selected;
			return ifdata;
		}
		/// <summary>
		/// The plugin frame carries no bone name or stage, so the caller passes them in; the two
		/// trailing booleans are passed as the constants false and true.
		/// </summary>
		internal static MotionFrameData ConvertTo(MikuMikuPlugin.MotionFrameData fdata, string bonename, int stage)
		{
			return new MotionFrameData(bonename, stage, fdata.FrameNumber, ConvertTo(fdata.Position), ConvertTo(fdata.Quaternion), false, true)
			{
				interpolXA = ConvertTo(fdata.InterpolXA),
				interpolXB = ConvertTo(fdata.InterpolXB),
				interpolYA = ConvertTo(fdata.InterpolYA),
				interpolYB = ConvertTo(fdata.InterpolYB),
				interpolZA = ConvertTo(fdata.InterpolZA),
				interpolZB = ConvertTo(fdata.InterpolZB),
				interpolRA = ConvertTo(fdata.InterpolRA),
				interpolRB = ConvertTo(fdata.InterpolRB),
				Selected = fdata.Selected,
			};
		}

		/// <summary>
		/// Morph frames carry only a frame number, a weight and one pair of interpolation handles.
		/// </summary>
		internal static MikuMikuPlugin.MorphFrameData ConvertTo(MorphFrameData fdata)
		{
			var ifdata = new MikuMikuPlugin.MorphFrameData(fdata.frameNumber, fdata.weight)
			{
				InterpolA = ConvertTo(fdata.interpolA),
				InterpolB = ConvertTo(fdata.interpolB),
			};
			ifdata.Selected = fdata.Selected;
			return ifdata;
		}
		/// <summary>
		/// The morph name comes from the caller, because the plugin frame does not store it.
		/// </summary>
		internal static MorphFrameData ConvertTo(MikuMikuPlugin.MorphFrameData fdata, string morphname)
		{
			return new MorphFrameData(morphname, fdata.FrameNumber, fdata.Weight)
			{
				interpolA = ConvertTo(fdata.InterpolA),
				interpolB = ConvertTo(fdata.InterpolB),
				Selected = fdata.Selected,
			};
		}

		/// <summary>
		/// Edge colour goes through ConvertToColor, because the two sides use different colour
		/// types.
		/// </summary>
		internal static MikuMikuPlugin.ModelPropertyFrameData ConvertTo(CharacterPropertyData fdata)
		{
			var ifdata = new MikuMikuPlugin.ModelPropertyFrameData(
				fdata.frameNumber,
				fdata.visible,
				fdata.addBlending,
				fdata.shadow,
				fdata.physics,
				fdata.physicsStillMode,
				fdata.edgeWidth,
				ConvertToColor(fdata.edgeColor),
				fdata.scale);
			ifdata.Selected = fdata.Selected;
			return ifdata;
		}
		/// <summary>
		/// The plugin frame has no IK or related-object data, so arrays of the caller's sizes are
		/// built: every IK entry is true, and every related entry is RelatedData(-1, -1, -1,
		/// false). For ikcount 3 that gives {true, true, true}. A constant 1f is passed after the
		/// edge colour, and the plugin frame's scale is not read.
		/// </summary>
		internal static CharacterPropertyData ConvertTo(MikuMikuPlugin.ModelPropertyFrameData fdata, int modelID, int ikcount, int relatedcount)
		{
			var iks = new bool[ikcount];
			for (var i = 0; i < ikcount; i++) iks[i] = true;
			var related = new RelatedData[relatedcount];
			for (var i = 0; i < relatedcount; i++)
				related[i] = new RelatedData(-1, -1, -1, false);

			return new CharacterPropertyData(modelID, fdata.FrameNumber, fdata.Visible, fdata.AddBlending, fdata.Shadow, fdata.Physics, fdata.PhysicsStillMode, fdata.EdgeWidth, ConvertToColor(fdata.EdgeColor), 1f,
				iks, related) { Selected = fdata.Selected, };
		}

		internal static CameraFrameData ConvertTo(MikuMikuPlugin.CameraFrameData fdata)
		{
			// Always produces a frame of bone type Camera at index 0, with Vector3.Zero for the
			// third vector argument; angle maps to rotate.
			return new CameraFrameData(CameraBoneType.Camera, 0, fdata.FrameNumber, ConvertTo(fdata.Position), ConvertTo(fdata.Angle), SlimDX.Vector3.Zero, fdata.Radius, fdata.Fov)
			{
				interopMoveA = ConvertTo(fdata.InterpolMoveA),
				interopMoveB = ConvertTo(fdata.InterpolMoveB),
				interopRoteA = ConvertTo(fdata.InterpolRoteA),
				interopRoteB = ConvertTo(fdata.InterpolRoteB),
				interopDistA = ConvertTo(fdata.InterpolDistA),
				interopDistB = ConvertTo(fdata.InterpolDistB),
				interopFovA = ConvertTo(fdata.InterpolFovA),
				interopFovB = ConvertTo(fdata.InterpolFovB),
				Selected = fdata.Selected,
			};
		}
		internal static MikuMikuPlugin.CameraFrameData ConvertTo(CameraFrameData fdata)
		{
			var ifdata = new MikuMikuPlugin.CameraFrameData(fdata.frameNumber, ConvertTo(fdata.position), ConvertTo(fdata.rotate), fdata.radius, fdata.fov)
			{
				InterpolMoveA = ConvertTo(fdata.interopMoveA),
				InterpolMoveB = ConvertTo(fdata.interopMoveB),
				InterpolRoteA = ConvertTo(fdata.interopRoteA),
				InterpolRoteB = ConvertTo(fdata.interopRoteB),
				InterpolDistA = ConvertTo(fdata.interopDistA),
				InterpolDistB = ConvertTo(fdata.interopDistB),
				InterpolFovA = ConvertTo(fdata.interopFovA),
				InterpolFovB = ConvertTo(fdata.interopFovB),
			};
			ifdata.Selected = fdata.Selected;
			return ifdata;
		}

		/// <summary>
		/// The light index is always 0, and the colour goes through the Color3 overload.
		/// </summary>
		internal static LightFrameData ConvertTo(MikuMikuPlugin.LightFrameData fdata)
		{
			return new LightFrameData(0, fdata.FrameNumber, ConvertTo(fdata.Position), ConvertToColor(fdata.Color))
			{
				interopPosA = ConvertTo(fdata.InterpolPosA),
				interopPosB = ConvertTo(fdata.InterpolPosB),
				interopColorA = ConvertTo(fdata.InterpolColorA),
				interopColorB = ConvertTo(fdata.InterpolColorB),
				Selected = fdata.Selected,
			};
		}
		internal static MikuMikuPlugin.LightFrameData ConvertTo(LightFrameData fdata)
		{
			var ifdata = new MikuMikuPlugin.LightFrameData(fdata.frameNumber, ConvertTo(fdata.position), ConvertToColor(fdata.color))
			{
				InterpolPosA = ConvertTo(fdata.interopPosA),
				InterpolPosB = ConvertTo(fdata.interopPosB),
				InterpolColorA = ConvertTo(fdata.interopColorA),
				InterpolColorB = ConvertTo(fdata.interopColorB),
			};
			ifdata.Selected = fdata.Selected;
			return ifdata;
		}

		/// <summary>
		/// The caption index is not stored on the internal Caption, so the caller provides it as
		/// id.
		/// </summary>
		internal static MikuMikuPlugin.Caption ConvertTo(int id, Caption caption)
		{
			return new MikuMikuPlugin.Caption(caption.Text)
			{
				Index = id,
				StartFrame = caption.StartFrame,
				DurationFrame = caption.DurationFrame,
				FadeInFrame = caption.FadeInFrame,
				FadeOutFrame = caption.FadeOutFrame,
				Location = ConvertTo(caption.Location),
				FontFamily = caption.FontFamily,
				FontStyle = caption.FontStyle,
				FontSize = caption.FontSize,
				DrawShadow = caption.DrawShadow,
				ShadowDistance = caption.ShadowDistance,
				Alpha = caption.Alpha,
				LineSpace = caption.LineSpace,
				LetterSpace = caption.LetterSpace,
				TextColor = caption.TextColor,
				DrawTextBorder = caption.DrawTextBorder,
				TextBorderWeight = caption.TextBorderWeight,
				TextBorderColor = caption.TextBorderColor,
				Rotate = caption.Rotate,
				HorizontalAlignment = caption.HorizontalAlignment,
			};
		}
		/// <summary>
		/// Turns pixel values into values relative to the current render panel. Positions are
		/// measured from the panel centre and divided by panel height. On a 1280x720 panel,
		/// location (960, 360) becomes ((960 - 640) / 720, (360 - 360) / 720), about (0.444, 0).
		/// The half sizes use integer division, so an odd width of 1281 halves to 640.
		/// </summary>
		internal static CaptionData ConvertTo(SystemController Controller, MikuMikuPlugin.Caption caption)
		{
			var relatedLocation = ConvertTo(caption.Location);
			relatedLocation.X = (relatedLocation.X - Controller.RenderPanel.Size.Width / 2) / Controller.RenderPanel.Size.Height;
			relatedLocation.Y = (relatedLocation.Y - Controller.RenderPanel.Size.Height / 2) / Controller.RenderPanel.Size.Height;

			return new CaptionData
			{
				Text = caption.Text,
				Rtf = null,
				StartTime = (long)(caption.StartFrame / SystemController.FPS * 10000000),
				Duration = (long)(caption.DurationFrame / SystemController.FPS * 10000000),
				FadeInTime = (long)(caption.FadeInFrame / SystemController.FPS * 10000000),
				FadeOutTime = (long)(caption.FadeOutFrame / SystemController.FPS * 10000000),
				RelatedLocation = relatedLocation,
				FontFamilyName = caption.FontFamily.Name,
				FontStyle = caption.FontStyle,
				RelatedFontSize = caption.FontSize / Controller.RenderPanel.Size.Height,
				DrawShadow = caption.DrawShadow,
				ShadowDistance = caption.ShadowDistance,
				Alpha = caption.Alpha,
				LineSpace = caption.LineSpace,
				LetterSpace = caption.LetterSpace,
				TextColor = caption.TextColor,
				DrawTextBorder = caption.DrawTextBorder,
				TextBorderWeight = caption.TextBorderWeight,
				TextBorderColor = caption.TextBorderColor,
				Rotate = caption.Rotate,
				HorizontalAlignment = caption.HorizontalAlignment,
			};
		}

		internal static MikuMikuPlugin.SceneFrameData ConvertTo(ProjectPropertyData fdata)
		{
			var ifdata = new MikuMikuPlugin.SceneFrameData(
				fdata.frameNumber,
				fdata.SelfShadowDistance, 
				fdata.SelfShadowDeep, 
				ConvertTo(fdata.GravityVector), 
				fdata.Gravity, 
				fdata.Noise);
			ifdata.Selected = fdata.Selected;
			return ifdata;
		}
		internal static ProjectPropertyData ConvertTo(MikuMikuPlugin.SceneFrameData fdata)
		{
			// The internal frame gets index 0 and SelfShadowMode.Default, because the plugin scene
			// frame has no shadow mode.
			return new ProjectPropertyData(0, fdata.FrameNumber, SelfShadowMode.Default,
				fdata.SelfShadowDistance,
				fdata.SelfShadowDeep,
				ConvertTo(fdata.GravityDirection),
				fdata.Gravity,
				fdata.Noise)
			{
				Selected = fdata.Selected
			};
		}

		/// <summary>
		/// Each of these overloads copies components one by one between SlimDX and DxMath types of
		/// the same shape.
		/// </summary>
		internal static SlimDX.Vector2 ConvertTo(DxMath.Vector2 vector) { return new SlimDX.Vector2(vector.X, vector.Y); }
		internal static DxMath.Vector2 ConvertTo(SlimDX.Vector2 vector) { return new DxMath.Vector2(vector.X, vector.Y); }
		internal static SlimDX.Vector3 ConvertTo(DxMath.Vector3 vector) { return new SlimDX.Vector3(vector.X, vector.Y, vector.Z); }
		internal static DxMath.Vector3 ConvertTo(SlimDX.Vector3 vector) { return new DxMath.Vector3(vector.X, vector.Y, vector.Z); }
		internal static SlimDX.Quaternion ConvertTo(DxMath.Quaternion quat) { return new SlimDX.Quaternion(quat.X, quat.Y, quat.Z, quat.W); }
		internal static DxMath.Quaternion ConvertTo(SlimDX.Quaternion quat) { return new DxMath.Quaternion(quat.X, quat.Y, quat.Z, quat.W); }

		/// <summary>
		/// A colour on the DxMath side is a plain vector, with X, Y, Z read as red, green, blue.
		/// </summary>
		internal static SlimDX.Color3 ConvertToColor(DxMath.Vector3 vector) { return new SlimDX.Color3(vector.X, vector.Y, vector.Z); }
		internal static DxMath.Vector3 ConvertToColor(SlimDX.Color3 vector) { return new DxMath.Vector3(vector.Red, vector.Green, vector.Blue); }
		/// <summary>
		/// SlimDX's Color4 constructor takes alpha first, so W is passed as alpha and X, Y, Z as
		/// red, green, blue. The reverse overload writes alpha back into W, so a round trip keeps
		/// every channel in place.
		/// </summary>
		internal static SlimDX.Color4 ConvertToColor(DxMath.Vector4 vector) { return new SlimDX.Color4(vector.W, vector.X, vector.Y, vector.Z); }
		internal static DxMath.Vector4 ConvertToColor(SlimDX.Color4 vector) { return new DxMath.Vector4(vector.Red, vector.Green, vector.Blue, vector.Alpha); }

		internal static MikuMikuPlugin.InterpolatePoint ConvertTo(System.Drawing.Point point) { return new MikuMikuPlugin.InterpolatePoint(point.X, point.Y); }
		internal static System.Drawing.Point ConvertTo(MikuMikuPlugin.InterpolatePoint point) { return new System.Drawing.Point(point.X, point.Y); }

		/// <summary>
		/// The plugin bookmark's FrameNumber maps to the internal bookmark's position, and the memo
		/// is copied as is.
		/// </summary>
		internal static Bookmark ConvertTo(MikuMikuPlugin.Bookmark bookmark) { return new Bookmark(bookmark.FrameNumber, bookmark.Memo); }
		internal static MikuMikuPlugin.Bookmark ConvertTo(Bookmark bookmark) { return new MikuMikuPlugin.Bookmark(bookmark.position, bookmark.Memo); }

        /// <summary>
        /// All sixteen elements are copied by row and column name, so the layout is kept exactly
        /// and nothing is transposed.
        /// </summary>
        internal static DxMath.Matrix ConvertTo(SlimDX.Matrix matrix)
        {
            return new DxMath.Matrix()
            {
                M11 = matrix.M11,
                M12 = matrix.M12,
                M13 = matrix.M13,
                M14 = matrix.M14,
                M21 = matrix.M21,
                M22 = matrix.M22,
                M23 = matrix.M23,
                M24 = matrix.M24,
                M31 = matrix.M31,
                M32 = matrix.M32,
                M33 = matrix.M33,
                M34 = matrix.M34,
                M41 = matrix.M41,
                M42 = matrix.M42,
                M43 = matrix.M43,
                M44 = matrix.M44,
            };
        }
        internal static SlimDX.Matrix ConvertTo(DxMath.Matrix matrix)
        {
            return new SlimDX.Matrix()
            {
                M11 = matrix.M11,
                M12 = matrix.M12,
                M13 = matrix.M13,
                M14 = matrix.M14,
                M21 = matrix.M21,
                M22 = matrix.M22,
                M23 = matrix.M23,
                M24 = matrix.M24,
                M31 = matrix.M31,
                M32 = matrix.M32,
                M33 = matrix.M33,
                M34 = matrix.M34,
                M41 = matrix.M41,
                M42 = matrix.M42,
                M43 = matrix.M43,
                M44 = matrix.M44,
            };
        }
		#endregion
	}
}
