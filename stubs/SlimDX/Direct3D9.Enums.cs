// Stand-in for SlimDX (Direct3D9 part): enumerations with the Direct3D 9 numeric values.
using System;

namespace SlimDX.Direct3D9
{
	public enum Format
	{
		Unknown = 0, R8G8B8 = 20, A8R8G8B8 = 21, X8R8G8B8 = 22, R5G6B5 = 23, X1R5G5B5 = 24, A1R5G5B5 = 25, A4R4G4B4 = 26,
		R3G3B2 = 27, A8 = 28, A8R3G3B2 = 29, X4R4G4B4 = 30, A2B10G10R10 = 31, A8B8G8R8 = 32, X8B8G8R8 = 33, G16R16 = 34,
		A2R10G10B10 = 35, A16B16G16R16 = 36, A8P8 = 40, P8 = 41, L8 = 50, A8L8 = 51, A4L4 = 52, V8U8 = 60, L6V5U5 = 61,
		X8L8V8U8 = 62, Q8W8V8U8 = 63, V16U16 = 64, A2W10V10U10 = 67,
		UYVY = 0x59565955, R8G8_B8G8 = 0x47424752, YUY2 = 0x32595559, G8R8_G8B8 = 0x42475247,
		Dxt1 = 0x31545844, Dxt2 = 0x32545844, Dxt3 = 0x33545844, Dxt4 = 0x34545844, Dxt5 = 0x35545844,
		D16Lockable = 70, D32 = 71, D15S1 = 73, D24S8 = 75, D24X8 = 77, D24X4S4 = 79, D16 = 80, L16 = 81,
		D32SingleLockable = 82, D24SingleS8 = 83, D32Lockable = 84, S8Lockable = 85,
		VertexData = 100, Index16 = 101, Index32 = 102, Q16W16V16U16 = 110, Multi2ARGB = 0x3154454d,
		R16F = 111, G16R16F = 112, A16B16G16R16F = 113, R32F = 114, G32R32F = 115, A32B32G32R32F = 116, CxV8U8 = 117,
		A1 = 118, BinaryBuffer = 199
	}

	[Flags] public enum Usage { None = 0, RenderTarget = 1, DepthStencil = 2, WriteOnly = 8, Dynamic = 0x200, AutoGenerateMipMap = 0x400 }
	public enum Pool { Default = 0, Managed = 1, SystemMemory = 2 }
	[Flags] public enum LockFlags { None = 0, ReadOnly = 0x10, NoOverwrite = 0x1000, Discard = 0x2000 }
	public enum ResourceType { Surface = 1, Texture = 3 }
	/// <summary>
	/// RenderState and most enums below list only some members, while SlimDX defines the full
	/// Direct3D 9 sets; the values given match.
	/// </summary>
	public enum RenderState { ZEnable = 7, FillMode = 8, ZWriteEnable = 14, AlphaTestEnable = 15, SourceBlend = 19, DestinationBlend = 20, CullMode = 22, AlphaRef = 24, AlphaFunc = 25, AlphaBlendEnable = 27, StencilEnable = 52, StencilPass = 55, StencilFunc = 56, StencilRef = 57, Lighting = 137, PointSize = 154, MultisampleAntialias = 161, DepthBias = 195, SeparateAlphaBlendEnable = 206, SourceBlendAlpha = 207, DestinationBlendAlpha = 208, BlendOperationAlpha = 209 }
	public enum Blend { One = 2, SourceAlpha = 5, InverseSourceAlpha = 6 }
	public enum BlendOperation { Maximum = 5 }
	public enum Compare { Greater = 5 }
	public enum Cull { None = 1, Clockwise = 2, Counterclockwise = 3 }
	public enum FillMode { Point = 1, Wireframe = 2, Solid = 3 }
	public enum StencilOperation { Replace = 3 }
	[Flags] public enum ClearFlags { None = 0, Target = 1, ZBuffer = 2, Stencil = 4 }
	[Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
	public enum DeviceType { Hardware = 1, Reference = 2, Software = 3 }
	[Flags] public enum DeviceCaps { HWTransformAndLight = 0x10000 }
	[Flags]
	public enum TextureFilterCaps { MinLinear = 0x200, MinAnisotropic = 0x400, MagAnisotropic = 0x4000000 }
	public enum DeclarationMethod { Default = 0 }
	public enum DeclarationType { Float1 = 0, Float2 = 1, Float3 = 2, Float4 = 3, Color = 4, Ubyte4 = 5, Unused = 17 }
	public enum DeclarationUsage { Position = 0, BlendWeight = 1, BlendIndices = 2, Normal = 3, PointSize = 4, TextureCoordinate = 5, Tangent = 6, Binormal = 7, Color = 10 }
	[Flags]
	public enum VertexFormat { None = 0, Position = 2, PositionRhw = 4, Normal = 0x10, Diffuse = 0x40, Texture1 = 0x100 }
	/// <summary>
	/// Filter has only Default and None here; SlimDX adds the point, linear and other filter flags.
	/// </summary>
	[Flags] public enum Filter { Default = -1, None = 1 }
	public enum ImageFileFormat { Bmp = 0, Jpg = 1, Png = 3, Dds = 4 }
	public enum LightType { Directional = 3 }
	[Flags]
	public enum MeshFlags { None = 0, Use32Bit = 1, VertexBufferWriteOnly = 0x40, IndexBufferManaged = 0x200, Managed = 0x220 }
	[Flags] public enum MeshOptimizeFlags { AttributeSort = 0x2000000, VertexCache = 0x4000000 }
	public enum MultisampleType
	{
		None = 0, NonMaskable = 1, TwoSamples = 2, ThreeSamples = 3, FourSamples = 4, FiveSamples = 5, SixSamples = 6,
		SevenSamples = 7, EightSamples = 8, NineSamples = 9, TenSamples = 10, ElevenSamples = 11, TwelveSamples = 12,
		ThirteenSamples = 13, FourteenSamples = 14, FifteenSamples = 15, SixteenSamples = 16
	}

	public enum ParameterType { Void = 0, Bool = 1, Int = 2, Float = 3, String = 4, Texture = 5, Texture1D = 6, Texture2D = 7, Texture3D = 8, TextureCube = 9, PixelShader = 15, VertexShader = 16, Unsupported = 19 }
	[Flags] public enum ParameterFlags { Shared = 1 }
	[Flags] public enum Present { None = 0, DoNotWait = 1 }
	[Flags] public enum PresentFlags { DiscardDepthStencil = 2 }
	[Flags] public enum PresentInterval { Default = 0, One = 1, Immediate = unchecked((int)0x80000000) }
	public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleStrip = 5 }
	public enum SamplerState { BorderColor = 4, MagFilter = 5, MinFilter = 6, MipFilter = 7, MaxAnisotropy = 10 }
	[Flags]
	public enum ShaderFlags { None = 0, EnableBackwardsCompatibility = 0x1000, UseLegacyD3DX9_31Dll = 0x10000 }
	public enum SwapEffect { Discard = 1 }
	public enum TextureFilter { None = 0, Linear = 2, Anisotropic = 3 }
	public enum TransformState { View = 2, Projection = 3, World = 256 }
	public enum TextureStage { ColorOperation = 1, AlphaOperation = 4 }
	public enum TextureOperation { Modulate = 4 }
	public enum IncludeType { Local = 0, System = 1 }
}
