// Stand-in for SlimDX (Direct3D9 part): effects compile nothing and describe no techniques; the parameters are the
// top-level declarations of the .fx text (type, name, array size, semantic and <annotations>, no initial values).
// Values set through a handle are kept and can be read back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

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
		readonly List<EffectHandle> parameters = new List<EffectHandle>();
		readonly Dictionary<EffectHandle, ParameterDescription> descriptions = new Dictionary<EffectHandle, ParameterDescription>();
		readonly Dictionary<EffectHandle, List<EffectHandle>> annotations = new Dictionary<EffectHandle, List<EffectHandle>>();

		Effect(Device device, string source) { Device = device; if (source != null) Parse(source); }
		public Device Device { get; }
		public EffectHandle Technique { get; set; }
		public EffectDescription Description => new EffectDescription { Parameters = parameters.Count };

		public static Effect FromMemory(Device device, byte[] memory, Macro[] preprocessorDefines, Include includeFile, string skipConstants, ShaderFlags flags) =>
			new Effect(device, memory == null ? null : Encoding.GetEncoding("shift_jis").GetString(memory));
		public static Effect FromFile(Device device, string fileName, Macro[] preprocessorDefines, Include includeFile, string skipConstants, ShaderFlags flags)
		{
			if (!File.Exists(fileName)) throw new Direct3D9Exception(new Result(unchecked((int)0x80070002)));
			return new Effect(device, File.ReadAllText(fileName, Encoding.GetEncoding("shift_jis")));
		}

		const string Str = @"""(?:[^""\\]|\\.)*""";
		static readonly Regex Comment = new Regex("(" + Str + @")|//[^\n]*|/\*[\s\S]*?\*/|^[ \t]*#.*$", RegexOptions.Multiline);
		static readonly Regex Declaration = new Regex(@"^(?<mod>(?:(?:uniform|shared|const|extern|volatile|static)\s+)*)(?<type>\w+)\s+(?<name>\w+)\s*(?:\[\s*(?<n>\d+)\s*\])?\s*(?::\s*(?<sem>\w+))?\s*(?:<(?<ann>(?:" + Str + @"|[^"">])*)>)?\s*(?:=[\s\S]*)?$");
		static readonly Regex Annotation = new Regex(@"^\s*(?<type>\w+)\s+(?<name>\w+)\s*=\s*(?<value>[\s\S]*?)\s*$");
		static readonly Regex Numeric = new Regex(@"^(bool|int|uint|dword|half|float|double)([1-4])?(?:x([1-4]))?$");

		/// <summary>Type, rows and columns of an HLSL type name, as D3DX describes them; false for types that are no parameter here.</summary>
		static bool TypeOf(string type, out ParameterDescription d)
		{
			d = new ParameterDescription { Rows = 1, Columns = 1 };
			string t = type.ToLowerInvariant();
			Match m = Numeric.Match(t == "matrix" ? "float4x4" : t == "vector" ? "float4" : t);
			if (m.Success)
			{
				string s = m.Groups[1].Value;
				d.Type = s == "bool" ? ParameterType.Bool : s == "half" || s == "float" || s == "double" ? ParameterType.Float : ParameterType.Int;
				if (m.Groups[3].Success) { d.Rows = int.Parse(m.Groups[2].Value); d.Columns = int.Parse(m.Groups[3].Value); }
				else if (m.Groups[2].Success) d.Columns = int.Parse(m.Groups[2].Value);
				return true;
			}
			d.Rows = d.Columns = 0;
			switch (t)
			{
				case "string": d.Type = ParameterType.String; return true;
				case "texture": d.Type = ParameterType.Texture; return true;
				case "texture1d": d.Type = ParameterType.Texture1D; return true;
				case "texture2d": d.Type = ParameterType.Texture2D; return true;
				case "texture3d": d.Type = ParameterType.Texture3D; return true;
				case "texturecube": d.Type = ParameterType.TextureCube; return true;
			}
			// Samplers, structs and other types end here and are left out of the parameter list,
			// whereas D3DX lists them as parameters.
			return false;
		}

		/// <summary>Splits text at the separator where it is outside strings, brackets and (top level only) annotations; a body in braces also ends a statement.</summary>
		static List<string> Split(string text, char separator, bool topLevel)
		{
			var parts = new List<string>();
			int depth = 0, angle = 0, start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '"') { for (i++; i < text.Length && text[i] != '"'; i++) if (text[i] == '\\') i++; continue; }
				if (c == '{' || c == '(') depth++;
				else if (c == ')') depth--;
				else if (c == '}') { if (--depth == 0 && topLevel && angle == 0) { parts.Add(text.Substring(start, i + 1 - start)); start = i + 1; } }
				else if (topLevel && depth == 0 && c == '<') angle++;
				else if (topLevel && depth == 0 && c == '>' && angle > 0) angle--;
				else if (c == separator && depth == 0 && angle == 0) { parts.Add(text.Substring(start, i - start)); start = i + 1; }
			}
			parts.Add(text.Substring(start));
			return parts;
		}

		void Parse(string source)
		{
			string text = Comment.Replace(source, m => m.Groups[1].Value);
			foreach (string statement in Split(text, ';', true))
			{
				Match m = Declaration.Match(statement.Trim());
				if (!m.Success || m.Groups["mod"].Value.Contains("static") || !TypeOf(m.Groups["type"].Value, out ParameterDescription d)) continue;
				var handle = new EffectHandle(null, m.Groups["name"].Value);
				if (descriptions.ContainsKey(handle)) continue;
				d.Name = m.Groups["name"].Value;
				d.Semantic = m.Groups["sem"].Value;
				d.Elements = m.Groups["n"].Success ? int.Parse(m.Groups["n"].Value) : 0;
				if (m.Groups["mod"].Value.Contains("shared")) d.Flags = ParameterFlags.Shared;
				var list = new List<EffectHandle>();
				foreach (string item in Split(m.Groups["ann"].Value, ';', false))
				{
					Match a = Annotation.Match(item);
					if (!a.Success || !TypeOf(a.Groups["type"].Value, out ParameterDescription ad)) continue;
					ad.Name = a.Groups["name"].Value;
					ad.Semantic = "";
					var ah = new EffectHandle(handle, "@" + ad.Name);
					string v = a.Groups["value"].Value;
					if (ad.Type == ParameterType.String)
					{
						var sb = new StringBuilder();
						foreach (Match s in Regex.Matches(v, Str)) sb.Append(Regex.Replace(s.Value.Substring(1, s.Value.Length - 2), @"\\(.)", "$1"));
						values[ah] = sb.ToString();
					}
					else if (ad.Type == ParameterType.Bool) values[ah] = v.Trim().ToLowerInvariant() == "true";
					else
					{
						var nums = new List<double>();
						foreach (Match n in Regex.Matches(v.Substring(v.IndexOfAny(new[] { '(', '{' }) + 1), @"[-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?"))
							nums.Add(double.Parse(n.Value, CultureInfo.InvariantCulture));
						if (ad.Type == ParameterType.Float) values[ah] = nums.ConvertAll(x => (float)x).ToArray();
						else values[ah] = nums.ConvertAll(x => (int)x).ToArray();
					}
					descriptions[ah] = ad;
					list.Add(ah);
				}
				d.Annotations = list.Count;
				annotations[handle] = list;
				descriptions[handle] = d;
				parameters.Add(handle);
			}
		}

		/// <summary>
		/// Gives a handle for any name, declared or not, unlike D3DX, which gives no handle for an
		/// unknown parameter name.
		/// </summary>
		public EffectHandle GetParameter(EffectHandle parameter, string name) => new EffectHandle(parameter, name);
		public EffectHandle GetParameter(EffectHandle parameter, int index) =>
			parameter == null && index >= 0 && index < parameters.Count ? parameters[index] : new EffectHandle(parameter, "#" + index);
		public EffectHandle GetAnnotation(EffectHandle handle, int index) =>
			handle != null && annotations.TryGetValue(handle, out var list) && index >= 0 && index < list.Count ? list[index] : new EffectHandle(handle, "annotation#" + index);
		/// <summary>
		/// Any index yields a handle, though no technique exists here; D3DX gives none past the
		/// technique count.
		/// </summary>
		public EffectHandle GetTechnique(int index) => new EffectHandle(null, "technique#" + index);
		public EffectHandle GetPass(EffectHandle technique, int index) => new EffectHandle(technique, "pass#" + index);
		public ParameterDescription GetParameterDescription(EffectHandle parameter) =>
			parameter != null && descriptions.TryGetValue(parameter, out var d) ? d : new ParameterDescription { Name = "", Semantic = "" };
		public TechniqueDescription GetTechniqueDescription(EffectHandle technique) => new TechniqueDescription { Name = "" };
		public PassDescription GetPassDescription(EffectHandle pass) => new PassDescription { Name = "" };

		/// <summary>
		/// Always reports one pass, whatever the technique, where D3DX returns the pass count of
		/// the active technique.
		/// </summary>
		public int Begin() => 1;
		public Result BeginPass(int pass) => ResultCode.Success;
		public Result EndPass() => ResultCode.Success;
		public Result End() => ResultCode.Success;
		public Result CommitChanges() => ResultCode.Success;
		public Result OnLostDevice() => ResultCode.Success;
		public Result OnResetDevice() => ResultCode.Success;

		/// <summary>
		/// Values under undeclared names are kept and reported as success, while D3DX fails a set
		/// on an invalid handle.
		/// </summary>
		Result Keep(EffectHandle h, object v) { if (h != null) values[h] = v; return ResultCode.Success; }
		public Result SetValue<T>(EffectHandle parameter, T value) where T : struct => Keep(parameter, value);
		public Result SetValue<T>(EffectHandle parameter, T[] values) where T : struct => Keep(parameter, values == null ? null : (T[])values.Clone());
		public Result SetString(EffectHandle parameter, string value) => Keep(parameter, value);
		public Result SetTexture(EffectHandle parameter, BaseTexture texture) => Keep(parameter, texture);

		/// <summary>A value set or declared as numbers is read as the bytes of T, as D3DX does (e.g. an int2 annotation as Int2).</summary>
		public T GetValue<T>(EffectHandle parameter) where T : struct
		{
			if (parameter == null || !values.TryGetValue(parameter, out object v)) return default(T);
			if (v is T t) return t;
			if (!(v is int[] || v is float[])) return default(T);
			byte[] b = new byte[Marshal.SizeOf(typeof(T))];
			Buffer.BlockCopy((Array)v, 0, b, 0, Math.Min(b.Length, Buffer.ByteLength((Array)v)));
			GCHandle pin = GCHandle.Alloc(b, GCHandleType.Pinned);
			try { return (T)Marshal.PtrToStructure(pin.AddrOfPinnedObject(), typeof(T)); } finally { pin.Free(); }
		}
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

	/// <summary>Compiles nothing: the "compiled" effect is the source text, so an effect cached and read back by Effect.FromFile keeps its parameters.</summary>
	public class EffectCompiler : ComObject
	{
		byte[] source;
		public static EffectCompiler FromMemory(byte[] data, Macro[] defines, Include includeFile, ShaderFlags flags) => new EffectCompiler { source = data };
		public DataStream CompileEffect(ShaderFlags flags) => new DataStream(source ?? new byte[0], true, false);
	}
}
