// Stand-in for SlimDX (Direct3D9 part): reads text .x mesh files (meshes, normals, texture coordinates,
// materials, frame transforms) into one Mesh. Binary and compressed .x files give an empty mesh.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SlimDX.Direct3D9
{
	internal static class XFile
	{
		class Node
		{
			public string Type, Name, Ref;
			public readonly List<string> Values = new List<string>();
			public readonly List<Node> Children = new List<Node>();
		}

		static List<string> Tokens(string text)
		{
			var t = new List<string>();
			for (int i = 0; i < text.Length;)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c) || c == ';' || c == ',') { i++; continue; }
				if (c == '#' || (c == '/' && i + 1 < text.Length && text[i + 1] == '/')) { while (i < text.Length && text[i] != '\n') i++; continue; }
				if (c == '{' || c == '}') { t.Add(c.ToString()); i++; continue; }
				if (c == '"')
				{
					int e = text.IndexOf('"', i + 1);
					if (e < 0) e = text.Length;
					t.Add("\"" + text.Substring(i + 1, e - i - 1));
					i = e + 1;
					continue;
				}
				int s = i;
				while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != ';' && text[i] != ',' && text[i] != '{' && text[i] != '}' && text[i] != '"') i++;
				t.Add(text.Substring(s, i - s));
			}
			return t;
		}

		static bool IsWord(string s) => s.Length > 0 && s[0] != '{' && s[0] != '}' && s[0] != '"';

		// Reads the contents of an object whose '{' has been consumed, up to and including its '}'.
		static void Body(List<string> t, ref int i, Node n)
		{
			while (i < t.Count && t[i] != "}")
			{
				if (t[i] == "{")
				{
					if (i + 2 < t.Count && IsWord(t[i + 1]) && t[i + 2] == "}") { n.Children.Add(new Node { Ref = t[i + 1] }); i += 3; continue; }
					i++;
					var anon = new Node { Type = "" };
					Body(t, ref i, anon);
					n.Children.Add(anon);
					continue;
				}
				if (IsWord(t[i]) && !IsNumber(t[i]) && i + 1 < t.Count && (t[i + 1] == "{" || (i + 2 < t.Count && IsWord(t[i + 1]) && t[i + 2] == "{")))
				{
					var c = new Node { Type = t[i] };
					i++;
					if (t[i] != "{") c.Name = t[i++];
					i++;
					Body(t, ref i, c);
					n.Children.Add(c);
					continue;
				}
				n.Values.Add(t[i++]);
			}
			i++;
		}

		static bool IsNumber(string s) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
		static float F(List<string> v, ref int k) => float.Parse(v[k++], NumberStyles.Float, CultureInfo.InvariantCulture);
		static int I(List<string> v, ref int k) => (int)double.Parse(v[k++], NumberStyles.Float, CultureInfo.InvariantCulture);

		public static Mesh Load(Device device, byte[] data, MeshFlags flags)
		{
			VertexFormat fvf = VertexFormat.Position | VertexFormat.Normal | VertexFormat.Texture1;
			if (data == null || data.Length < 16 || Encoding.ASCII.GetString(data, 0, 4) != "xof " || Encoding.ASCII.GetString(data, 8, 4) != "txt ")
				return new Mesh(device, 0, 0, flags, fvf);
			Encoding enc;
			try { enc = Encoding.GetEncoding(932); } catch (Exception) { enc = Encoding.Default; }
			List<string> t = Tokens(enc.GetString(data, 16, data.Length - 16));
			var root = new Node { Type = "" };
			t.Add("}");
			int i = 0;
			Body(t, ref i, root);
			var named = new Dictionary<string, Node>();
			foreach (Node n in root.Children) if (n.Name != null) named[n.Name] = n;

			var b = new Builder();
			Walk(root, Matrix.Identity, named, b);
			return b.Build(device, flags);
		}

		static void Walk(Node n, Matrix parent, Dictionary<string, Node> named, Builder b)
		{
			Matrix world = parent;
			foreach (Node c in n.Children)
				if (c.Type == "FrameTransformMatrix" && c.Values.Count >= 16)
				{
					float[] m = new float[16];
					int k = 0;
					for (int j = 0; j < 16; j++) m[j] = F(c.Values, ref k);
					world = new Matrix { M11 = m[0], M12 = m[1], M13 = m[2], M14 = m[3], M21 = m[4], M22 = m[5], M23 = m[6], M24 = m[7], M31 = m[8], M32 = m[9], M33 = m[10], M34 = m[11], M41 = m[12], M42 = m[13], M43 = m[14], M44 = m[15] } * parent;
				}
			foreach (Node c in n.Children)
			{
				if (c.Type == "Mesh") b.Add(c, world, named);
				else if (c.Type == "Frame") Walk(c, world, named, b);
			}
		}

		class Builder
		{
			readonly List<Vector3> pos = new List<Vector3>(), nrm = new List<Vector3>();
			readonly List<Vector2> uv = new List<Vector2>();
			readonly List<int> idx = new List<int>(), attr = new List<int>();
			readonly List<ExtendedMaterial> mats = new List<ExtendedMaterial>();
			bool hasNormals, hasUV;

			public void Add(Node mesh, Matrix world, Dictionary<string, Node> named)
			{
				List<string> v = mesh.Values;
				int k = 0, nv = I(v, ref k);
				var p = new Vector3[nv];
				for (int j = 0; j < nv; j++) p[j] = Vector3.TransformCoordinate(new Vector3(F(v, ref k), F(v, ref k), F(v, ref k)), world);
				int nf = I(v, ref k);
				var faces = new int[nf][];
				for (int f = 0; f < nf; f++)
				{
					faces[f] = new int[I(v, ref k)];
					for (int j = 0; j < faces[f].Length; j++) faces[f][j] = I(v, ref k);
				}
				Vector3[] normals = null; int[][] nfaces = null; Vector2[] tex = null; int[] faceMat = null;
				int matBase = mats.Count;
				foreach (Node c in mesh.Children)
				{
					List<string> cv = c.Values;
					int q = 0;
					if (c.Type == "MeshNormals")
					{
						normals = new Vector3[I(cv, ref q)];
						for (int j = 0; j < normals.Length; j++) normals[j] = Vector3.Normalize(Vector3.TransformNormal(new Vector3(F(cv, ref q), F(cv, ref q), F(cv, ref q)), world));
						nfaces = new int[I(cv, ref q)][];
						for (int f = 0; f < nfaces.Length; f++)
						{
							nfaces[f] = new int[I(cv, ref q)];
							for (int j = 0; j < nfaces[f].Length; j++) nfaces[f][j] = I(cv, ref q);
						}
					}
					else if (c.Type == "MeshTextureCoords")
					{
						tex = new Vector2[I(cv, ref q)];
						for (int j = 0; j < tex.Length; j++) tex[j] = new Vector2(F(cv, ref q), F(cv, ref q));
					}
					else if (c.Type == "MeshMaterialList")
					{
						int nm = I(cv, ref q), ni = I(cv, ref q);
						faceMat = new int[ni];
						for (int j = 0; j < ni; j++) faceMat[j] = I(cv, ref q);
						foreach (Node m in c.Children)
						{
							Node mn = m.Ref != null ? (named.TryGetValue(m.Ref, out Node r) ? r : null) : m;
							if (mn != null && mn.Type == "Material") mats.Add(ReadMaterial(mn));
						}
						while (mats.Count - matBase < nm) mats.Add(Default());
					}
				}
				if (mats.Count == matBase) mats.Add(Default());
				hasNormals |= normals != null; hasUV |= tex != null;
				var map = new Dictionary<long, int>();
				for (int f = 0; f < nf; f++)
				{
					int[] face = faces[f];
					int Vertex(int corner)
					{
						int pi = face[corner], ni = nfaces != null && f < nfaces.Length && corner < nfaces[f].Length ? nfaces[f][corner] : -1;
						long key = ((long)pi << 32) | (uint)ni;
						if (map.TryGetValue(key, out int at)) return at;
						at = pos.Count;
						pos.Add(p[pi]);
						nrm.Add(normals != null && ni >= 0 && ni < normals.Length ? normals[ni] : Vector3.Zero);
						uv.Add(tex != null && pi < tex.Length ? tex[pi] : new Vector2());
						map[key] = at;
						return at;
					}
					int a = faceMat == null ? 0 : faceMat[Math.Min(f, faceMat.Length - 1)];
					for (int j = 1; j + 1 < face.Length; j++)
					{
						idx.Add(Vertex(0)); idx.Add(Vertex(j)); idx.Add(Vertex(j + 1));
						attr.Add(matBase + a);
					}
				}
			}

			static ExtendedMaterial Default() => new ExtendedMaterial { MaterialD3D = new Material { Diffuse = new Color4(1, 0.5f, 0.5f, 0.5f) } };

			static ExtendedMaterial ReadMaterial(Node m)
			{
				List<string> v = m.Values;
				int k = 0;
				var e = new ExtendedMaterial();
				float r = F(v, ref k), g = F(v, ref k), bl = F(v, ref k), a = F(v, ref k);
				e.MaterialD3D.Diffuse = new Color4(a, r, g, bl);
				e.MaterialD3D.Power = F(v, ref k);
				e.MaterialD3D.Specular = new Color4(1, F(v, ref k), F(v, ref k), F(v, ref k));
				e.MaterialD3D.Emissive = new Color4(1, F(v, ref k), F(v, ref k), F(v, ref k));
				foreach (Node c in m.Children)
					if (c.Type == "TextureFilename" || c.Type == "TextureFileName")
						foreach (string s in c.Values)
							if (s.StartsWith("\"")) { e.TextureFileName = s.Substring(1).Replace("\\\\", "\\"); break; }
				return e;
			}

			public unsafe Mesh Build(Device device, MeshFlags flags)
			{
				VertexFormat fvf = VertexFormat.Position | (hasNormals ? VertexFormat.Normal : 0) | (hasUV ? VertexFormat.Texture1 : 0);
				if (pos.Count > 65535) flags |= MeshFlags.Use32Bit;
				var mesh = new Mesh(device, idx.Count / 3, pos.Count, flags, fvf);
				mesh.SetMaterials(mats.ToArray());
				using (DataStream s = mesh.LockVertexBuffer(LockFlags.None))
					for (int j = 0; j < pos.Count; j++)
					{
						s.Write(pos[j]);
						if (hasNormals) s.Write(nrm[j]);
						if (hasUV) s.Write(uv[j]);
					}
				using (DataStream s = mesh.LockIndexBuffer(LockFlags.None))
					foreach (int j in idx) if ((flags & MeshFlags.Use32Bit) != 0) s.Write(j); else s.Write((ushort)j);
				using (DataStream s = mesh.LockAttributeBuffer(LockFlags.None)) s.WriteRange(attr.ToArray());
				return mesh;
			}
		}
	}
}
