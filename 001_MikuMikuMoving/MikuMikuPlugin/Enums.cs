// Plugin API enums. EditColumnType, MorphType, PanelType, BoneType and ScreenDock carry the
// same values as the host's own enums, so the host converts them with a cast.
using System;

namespace MikuMikuPlugin
{
	public enum SceneState { Normal, Playing, RenderPhysics, RenderingFile }

	public enum EditMode { None, Camera, Caption, Model, Accessory, Effect }

	[Flags]
	public enum EditColumnType { None = 0, Bone = 1, Morph = 2, Property = 4 }

	[Flags]
	public enum MorphType { Group = 1, Vertex = 2, Bone = 4, UV = 8, UV1 = 0x10, UV2 = 0x20, UV3 = 0x40, UV4 = 0x80, Material = 0x100, Flip = 0x200, Impulse = 0x400 }

	[Flags]
	public enum PanelType { None = 0, Base = 1, Brow = 2, Eyes = 4, Mouse = 8, Etc = 0x10, Bone = 0x20 }

	[Flags]
	public enum BoneType
	{
		LinkTargetByBoneIndex = 0x0001, Rotate = 0x0002, XYZ = 0x0004, Draw = 0x0008, Operatable = 0x0010,
		IK = 0x0020, IK_Child = 0x0040, Unvisible = 0x0080, InhereRotate = 0x0100, InhereXYZ = 0x0200,
		FixAxis = 0x0400, LocalAxis = 0x0800, TransformAfterPhysics = 0x1000, ParentTransform = 0x2000,
	}

	public enum ScreenDock { None, TopLeft, TopRight, BottomLeft, BottomRight, MiddleLeft, MiddleRight, TopMiddle, BottomMiddle }
}
