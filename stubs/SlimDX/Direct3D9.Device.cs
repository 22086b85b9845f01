// Stand-in for SlimDX (Direct3D9 part): a plain renderer stand-in; draws nothing, keeps the targets and viewport it is given.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SlimDX.Direct3D9
{
	public class Direct3D9Exception : SlimDXException
	{
		public Direct3D9Exception(string message) : base(message) { }
		public Direct3D9Exception(Result result) : base(result) { }
	}
	public class Direct3DX9NotFoundException : DllNotFoundException { }

	public static class ResultCode
	{
		public static Result Success => new Result(0);
		public static Result DeviceLost => new Result(unchecked((int)0x88760868));
		public static Result DeviceNotReset => new Result(unchecked((int)0x88760869));
	}

	public struct DisplayMode
	{
		public Format Format;
	}

	public class AdapterInformation
	{
		internal AdapterInformation(int adapter) { Adapter = adapter; }
		public int Adapter { get; }
		public DisplayMode CurrentDisplayMode => new DisplayMode { Format = Format.X8R8G8B8 };
	}

	public class AdapterCollection : List<AdapterInformation>
	{
		/// <summary>
		/// Exactly one adapter is listed in this stub whatever the machine has, whereas Direct3D
		/// lists one entry per display adapter.
		/// </summary>
		internal AdapterCollection() { Add(new AdapterInformation(0)); }
		public AdapterInformation DefaultAdapter => this[0];
	}

	public class Capabilities
	{
		/// <summary>
		/// These capabilities are fixed in this stub, whereas Direct3D reports those of the actual
		/// adapter and device type.
		/// </summary>
		public DeviceCaps DeviceCaps { get; } = DeviceCaps.HWTransformAndLight;
		public Version PixelShaderVersion { get; } = new Version(3, 0);
		public TextureFilterCaps TextureFilterCaps { get; } = TextureFilterCaps.MinLinear | TextureFilterCaps.MinAnisotropic | TextureFilterCaps.MagAnisotropic;
		public int MaxAnisotropy { get; } = 16;
	}

	// Every device type, format and multisample type is reported as supported.
	public class Direct3D : ComObject
	{
		public AdapterCollection Adapters { get; } = new AdapterCollection();
		public Capabilities GetDeviceCaps(int adapter, DeviceType deviceType) => new Capabilities();
		public bool CheckDeviceType(int adapter, DeviceType deviceType, Format adapterFormat, Format backBufferFormat, bool windowed) => true;
		public bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, Format checkFormat) => true;
		public bool CheckDeviceMultisampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed, MultisampleType multisampleType, out int qualityLevels)
		{
			qualityLevels = 1;
			return true;
		}
	}

	public class PresentParameters
	{
		public int BackBufferWidth { get; set; }
		public int BackBufferHeight { get; set; }
		public Format BackBufferFormat { get; set; } = Format.X8R8G8B8;
		public int BackBufferCount { get; set; } = 1;
		public MultisampleType Multisample { get; set; }
		public int MultisampleQuality { get; set; }
		public SwapEffect SwapEffect { get; set; } = SwapEffect.Discard;
		public IntPtr DeviceWindowHandle { get; set; }
		public bool Windowed { get; set; } = true;
		public bool EnableAutoDepthStencil { get; set; }
		public Format AutoDepthStencilFormat { get; set; }
		public PresentFlags PresentFlags { get; set; }
		public PresentInterval PresentationInterval { get; set; }
		public PresentParameters Clone() => (PresentParameters)MemberwiseClone();
	}

	public struct Light
	{
		public LightType Type;
		public Color4 Diffuse, Ambient;
		public Vector3 Direction;
	}

	public struct Material
	{
		public Color4 Diffuse, Ambient, Specular, Emissive;
		public float Power;
	}

	public class Device : ComObject
	{
		readonly Surface[] renderTargets = new Surface[4];
		IntPtr window;
		static int lastPointer = 0x10000;

		public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, params PresentParameters[] presentParameters)
		{
			// Each device gets a distinct counter value spaced 0x100 apart rather than a real
			// interface pointer, so the value identifies the device but must not reach native
			// code.
			ComPointer = (IntPtr)System.Threading.Interlocked.Add(ref lastPointer, 0x100);
			window = controlHandle;
			Reset(presentParameters);
		}

		public Capabilities Capabilities { get; } = new Capabilities();
		public Viewport Viewport { get; set; }
		public Surface DepthStencilSurface { get; set; }
		public VertexFormat VertexFormat { get; set; }
		public Material Material { get; set; }

		// Makes a new back buffer (and depth buffer when asked); a zero size takes the window's client size.
		public Result Reset(params PresentParameters[] presentParameters)
		{
			PresentParameters pp = presentParameters != null && presentParameters.Length > 0 ? presentParameters[0] : new PresentParameters();
			if (pp.DeviceWindowHandle != IntPtr.Zero) window = pp.DeviceWindowHandle;
			int w = pp.BackBufferWidth, h = pp.BackBufferHeight;
			if (w <= 0 || h <= 0)
			{
				Size s = (window == IntPtr.Zero ? null : System.Windows.Forms.Control.FromHandle(window))?.ClientSize ?? new Size(1, 1);
				if (w <= 0) w = Math.Max(1, s.Width);
				if (h <= 0) h = Math.Max(1, s.Height);
			}
			Format bf = pp.BackBufferFormat == Format.Unknown ? Format.X8R8G8B8 : pp.BackBufferFormat;
			Array.Clear(renderTargets, 0, renderTargets.Length);
			renderTargets[0] = new Surface(this, w, h, bf, Usage.RenderTarget, Pool.Default, pp.Multisample, pp.MultisampleQuality);
			DepthStencilSurface = pp.EnableAutoDepthStencil ? new Surface(this, w, h, pp.AutoDepthStencilFormat, Usage.DepthStencil, Pool.Default, pp.Multisample, pp.MultisampleQuality) : null;
			Viewport = new Viewport(0, 0, w, h);
			return ResultCode.Success;
		}
		/// <summary>
		/// The device is never lost in this stub, whereas Direct3D reports DeviceLost or
		/// DeviceNotReset here after focus or mode changes.
		/// </summary>
		public Result TestCooperativeLevel() => ResultCode.Success;
		public Result BeginScene() => ResultCode.Success;
		public Result EndScene() => ResultCode.Success;
		public Result Present() => ResultCode.Success;
		public Result Present(Present flags) => ResultCode.Success;

		public Result Clear(ClearFlags clearFlags, Color4 color, float zdepth, int stencil)
		{
			// Only render target 0 is filled in this stub, and the depth and stencil values are
			// ignored, whereas Direct3D also clears the depth-stencil surface when the ZBuffer or
			// Stencil flags are set.
			if ((clearFlags & ClearFlags.Target) != 0) renderTargets[0]?.Fill(color);
			return ResultCode.Success;
		}
		public Result SetRenderTarget(int index, Surface target)
		{
			// A null target at index 0 is accepted in this stub, whereas Direct3D rejects it as an
			// invalid call because render target 0 cannot be unset.
			renderTargets[index] = target;
			if (index == 0 && target != null) Viewport = new Viewport(0, 0, target.Description.Width, target.Description.Height);
			return ResultCode.Success;
		}
		public Surface GetRenderTarget(int index) => renderTargets[index];

		public Result SetRenderState(RenderState state, int value) => ResultCode.Success;
		public Result SetRenderState(RenderState state, bool value) => ResultCode.Success;
		public Result SetRenderState(RenderState state, float value) => ResultCode.Success;
		public Result SetRenderState<T>(RenderState state, T value) where T : struct => ResultCode.Success;
		public Result SetTransform(TransformState state, Matrix value) => ResultCode.Success;
		public Result SetSamplerState(int sampler, SamplerState type, int value) => ResultCode.Success;
		public Result SetSamplerState<T>(int sampler, SamplerState type, T value) where T : struct => ResultCode.Success;
		public Result SetTextureStageState<T>(int stage, TextureStage type, T value) where T : struct => ResultCode.Success;
		public Result SetTexture(int sampler, BaseTexture texture) => ResultCode.Success;
		public Result SetLight(int index, Light light) => ResultCode.Success;
		public Result EnableLight(int index, bool enable) => ResultCode.Success;
		public Result SetStreamSource(int stream, VertexBuffer streamData, int offsetInBytes, int stride) => ResultCode.Success;
		public Result DrawPrimitives(PrimitiveType primitiveType, int startIndex, int primitiveCount) => ResultCode.Success;

		/// <summary>
		/// The filter argument is ignored in this stub, whereas Direct3D uses it when scaling the
		/// source onto a destination of a different size.
		/// </summary>
		public Result StretchRectangle(Surface source, Surface destination, TextureFilter filter) { Surface.Copy(source, destination); return ResultCode.Success; }
		public Result GetRenderTargetData(Surface renderTarget, Surface destination) { Surface.Copy(renderTarget, destination); return ResultCode.Success; }
	}
}
