// Stand-in for SlimDX (Direct3D9 part): effects compile nothing and describe no techniques or parameters;
// values set through a handle are kept and can be read back.
using System;
using System.Collections.Generic;
using System.IO;

namespace SlimDX.Direct3D9
{
	public interface Include
	{
		void Open(IncludeType type, string fileName, Stream parentStream, out Stream stream);
		void Close(Stream stream);
	}

	public struct Macro
	{
		public string Name, Definition;
	}

	public class EffectHandle : IDisposable
	{
		internal readonly string Key;
		public EffectHandle(string name) { Key = "/" + name; }
		internal EffectHandle(EffectHandle parent, string part) { Key = (parent == null ? "" : parent.Key) + "/" + part; }
		public static implicit operator EffectHandle(string name) => name == null ? null : new EffectHandle(name);
		public void Dispose() { }
		public override bool Equals(object o) => o is EffectHandle h && h.Key == Key;
		public override int GetHashCode() => Key.GetHashCode();
	}

	public struct EffectDescription
	{
		public int Parameters, Techniques;
	}
	public struct ParameterDescription
	{
		public string Name, Semantic;
		public ParameterType Type;
		public int Rows, Columns, Elements, Annotations;
		public ParameterFlags Flags;
	}
	public struct TechniqueDescription
	{
		public string Name;
		public int Passes, Annotations;
	}
	public struct PassDescription
	{
		public string Name;
		public int Annotations;
		public IntPtr VertexShaderFunction, PixelShaderFunction;
	}

	public class Effect : ComObject
	{
		readonly Dictionary<EffectHandle, object> values = new Dictionary<EffectHandle, object>();

		Effect(Device device) { Device = device; }
		public Device Device { get; }
		public EffectHandle Technique { get; set; }
		public EffectDescription Description => new EffectDescription();

		public static Effect FromMemory(Device device, byte[] memory, Macro[] preprocessorDefines, Include includeFile, string skipConstants, ShaderFlags flags) => new Effect(device);
		public static Effect FromFile(Device device, string fileName, Macro[] preprocessorDefines, Include includeFile, string skipConstants, ShaderFlags flags)
		{
			if (!File.Exists(fileName)) throw new Direct3D9Exception(new Result(unchecked((int)0x80070002)));
			return new Effect(device);
		}

		public EffectHandle GetParameter(EffectHandle parameter, string name) => new EffectHandle(parameter, name);
		public EffectHandle GetParameter(EffectHandle parameter, int index) => new EffectHandle(parameter, "#" + index);
		public EffectHandle GetAnnotation(EffectHandle handle, int index) => new EffectHandle(handle, "annotation#" + index);
		public EffectHandle GetTechnique(int index) => new EffectHandle(null, "technique#" + index);
		public EffectHandle GetPass(EffectHandle technique, int index) => new EffectHandle(technique, "pass#" + index);
		public ParameterDescription GetParameterDescription(EffectHandle parameter) => new ParameterDescription { Name = "", Semantic = "" };
		public TechniqueDescription GetTechniqueDescription(EffectHandle technique) => new TechniqueDescription { Name = "" };
		public PassDescription GetPassDescription(EffectHandle pass) => new PassDescription { Name = "" };

		public int Begin() => 1;
		public Result BeginPass(int pass) => ResultCode.Success;
		public Result EndPass() => ResultCode.Success;
		public Result End() => ResultCode.Success;
		public Result CommitChanges() => ResultCode.Success;
		public Result OnLostDevice() => ResultCode.Success;
		public Result OnResetDevice() => ResultCode.Success;

		Result Keep(EffectHandle h, object v) { if (h != null) values[h] = v; return ResultCode.Success; }
		public Result SetValue<T>(EffectHandle parameter, T value) where T : struct => Keep(parameter, value);
		public Result SetValue<T>(EffectHandle parameter, T[] values) where T : struct => Keep(parameter, values == null ? null : (T[])values.Clone());
		public Result SetString(EffectHandle parameter, string value) => Keep(parameter, value);
		public Result SetTexture(EffectHandle parameter, BaseTexture texture) => Keep(parameter, texture);

		public T GetValue<T>(EffectHandle parameter) where T : struct =>
			parameter != null && values.TryGetValue(parameter, out object v) && v is T t ? t : default(T);
		public T[] GetValue<T>(EffectHandle parameter, int count) where T : struct
		{
			T[] r = new T[Math.Max(0, count)];
			if (parameter != null && values.TryGetValue(parameter, out object v))
			{
				if (v is T[] a) Array.Copy(a, r, Math.Min(a.Length, r.Length));
				else if (v is T one && r.Length > 0) r[0] = one;
			}
			return r;
		}
		public string GetString(EffectHandle parameter) => parameter != null && values.TryGetValue(parameter, out object v) && v is string s ? s : "";
	}

	public class EffectCompiler : ComObject
	{
		public static EffectCompiler FromMemory(byte[] data, Macro[] defines, Include includeFile, ShaderFlags flags) => new EffectCompiler();
		public DataStream CompileEffect(ShaderFlags flags) => new DataStream(new byte[0], true, false);
	}
}
