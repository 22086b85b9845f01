/*
 * Parses one object block of a Metasequoia-style text model into an MqoObject, filling its
 * settings and its vertex and face lists. ReadMqoObject takes a reader already positioned inside
 * the block and reads lines until the block's closing brace. Each line's first token selects a
 * setting. A "vertex" or "face" header starts an inner loop that hands each following line to
 * MqoVertex or MqoFace until that list's own brace. MqoVertex and MqoFace each parse a single line
 * in their constructors and keep default values for anything they cannot read.
 */
using System;
using System.IO;
using System.Collections.Generic;

using SlimDX;

namespace MikuMikuMoving
{
	/// <summary>
	/// Object読み込み用のクラス
	/// </summary>
	class MqoObject
	{
		/// <summary>
		/// Filled in file order by ReadMqoObject, so a face's vertex indices refer to positions in
		/// this list.
		/// </summary>
		public List<MqoVertex> VertexList;
		public List<MqoFace> FaceList;

		public string Name { get; protected set; }

		public int Depth { get; protected set; }

		public bool Folding { get; protected set; }

		public Vector3 Scale { get; protected set; }

		public Vector3 Rotation { get; protected set; }

		public Vector3 Translation { get; protected set; }

		public MqoPathType Patch { get; protected set; }

		public int Segment { get; protected set; }

		public bool Visible { get; protected set; }

		public bool Locking { get; protected set; }

		public MqoObjectShader Shading { get; protected set; }

		public float SmoothingAngle { get; protected set; }

		public Color3 Color { get; protected set; }

		public int ColorType { get; protected set; }

		public int MirrorType { get; protected set; }

		public int MirrorAxis { get; protected set; }

		public float MirrorDistance { get; protected set; }

		public int Lathe { get; protected set; }

		public int LatheAxis { get; protected set; }

		public int LatheSegment { get; protected set; }

		/// <summary>
		/// Only the name is set here; every other property keeps its default until ReadMqoObject
		/// finds the matching key.
		/// </summary>
		public MqoObject(string _name)
		{
			Name = _name;
			VertexList = new List<MqoVertex>();
			FaceList = new List<MqoFace>();
		}

		/// <summary>
		/// Returns false only for a malformed vertex or face header. Unknown keys, short lines and
		/// values that fail to parse are skipped, and those properties keep their earlier values.
		/// Reaching the end of the stream without a closing brace still returns true.
		/// </summary>
		public bool ReadMqoObject(TextReader tr, out string errormessage)
		{
			string srLine;
			while ((srLine = tr.ReadLine()) != null)
			{
				string srLineTrim = srLine.Trim();

				//Objectセクションの終了
				if (srLineTrim == "}") break;

				// The untrimmed line is split on single spaces, so leading tabs stay in the first
				// token and are removed below. Doubled spaces produce empty tokens, which make the
				// exact-length checks fail.
				string[] spLine = srLine.Split(' ');
				// A line with one token, such as a lone key, is ignored here; only a trimmed "}"
				// ends the section, and that is checked above.
				if (spLine.Length < 2) continue;

				int n;
				float f1, f2, f3;

				string svLine = spLine[0].Trim();
				switch (svLine)
				{
					//オブジェクトの階層の深さ
					case "depth":
						if (!int.TryParse(spLine[1], out n)) break;
						Depth = n;
						break;

					//オブジェクトエディタで折り畳み(眼鏡マーク)されているかの属性
					case "folding":
						if (!int.TryParse(spLine[1], out n)) break;
						Folding = (n == 1);
						break;

					//オブジェクトエディタで設定された、オブジェクトStatusのScaleパラメータ
					case "scale":	//3
						// Vector settings need exactly a key and three numbers; any other count
						// leaves the property unchanged.
						if (spLine.Length != 4) break;
						if (!float.TryParse(spLine[1], out f1)) break;
						if (!float.TryParse(spLine[2], out f2)) break;
						if (!float.TryParse(spLine[3], out f3)) break;
						Scale = new Vector3(f1, f2, f3);
						break;

					//オブジェクトエディタで設定された、オブジェクトStatusのRotationパラメータ
					case "rotation":	//3
						if (spLine.Length != 4) break;
						if (!float.TryParse(spLine[1], out f1)) break;
						if (!float.TryParse(spLine[2], out f2)) break;
						if (!float.TryParse(spLine[3], out f3)) break;
						Rotation = new Vector3(f1, f2, f3);
						break;

					//オブジェクトエディタで設定された、オブジェクトTranslationパラメータ
					case "translation":	//3
						if (spLine.Length != 4) break;
						if (!float.TryParse(spLine[1], out f1)) break;
						if (!float.TryParse(spLine[2], out f2)) break;
						if (!float.TryParse(spLine[3], out f3)) break;
						Translation = new Vector3(f1, f2, f3);
						break;

					//オブジェクトエディタの描画設定にあるパス形状の指定
					case "patch":
						if (!int.TryParse(spLine[1], out n)) break;
						// The integer is cast to the enum with no range check, so unlisted values
						// are stored as they are.
						Patch = (MqoPathType)n;
						break;

					//オブジェクトエディタの描画設定にあるセグメント数
					case "segment":
						if (!int.TryParse(spLine[1], out n)) break;
						Segment = n;
						break;

					//オブジェクトの表示状態
					case "visible":
						if (!int.TryParse(spLine[1], out n)) break;
						// Only the value 15 counts as visible; any other number, including 1,
						// gives false.
						Visible = (n == 15);
						break;

					//オブジェクトの編集状態
					case "locking":
						if (!int.TryParse(spLine[1], out n)) break;
						Locking = (n == 1);
						break;

					//オブジェクトエディタの描画設定にある、表示クオリティの数値
					case "shading":
						if (!int.TryParse(spLine[1], out n)) break;
						Shading = (MqoObjectShader)n;
						break;

					//オブジェクトエディタの描画設定にある自動スムージング角度数値
					case "facet":
						if (!float.TryParse(spLine[1], out f1)) break;
						SmoothingAngle = f1;
						break;

					//オブジェクトの色(RGB)
					case "color":
						if (spLine.Length != 4) break;
						if (!float.TryParse(spLine[1], out f1)) break;
						if (!float.TryParse(spLine[2], out f2)) break;
						if (!float.TryParse(spLine[3], out f3)) break;
						Color = new Color3(f1, f2, f3);
						break;

					//オブジェクトエディタの描画設定にある頂点カラーのチェック
					case "color_type":
						if (!int.TryParse(spLine[1], out n)) break;
						ColorType = n;
						break;

					//対称化タイプ
					case "mirror":
						if (!int.TryParse(spLine[1], out n)) break;
						MirrorType = n;
						break;

					//対称軸 X(1), Y(2), Z(4)
					case "mirror_axis":
						if (!int.TryParse(spLine[1], out n)) break;
						MirrorAxis = n;
						break;

					//対称距離
					case "mirror_dis":
						if (!float.TryParse(spLine[1], out f1)) break;
						MirrorDistance = f1;
						break;

					//回転体
					case "lathe":
						if (!int.TryParse(spLine[1], out n)) break;
						Lathe = n;
						break;

					//対称軸 X(1), Y(2), Z(4)
					case "lathe_axis":
						if (!int.TryParse(spLine[1], out n)) break;
						LatheAxis = n;
						break;

					//分割数
					case "lathe_seg":
						if (!int.TryParse(spLine[1], out n)) break;
						LatheSegment = n;
						break;

					//オブジェクトの頂点リスト開始タグ
					case "vertex":
						if (spLine.Length != 3) break;
						// The header must read "vertex N {". A bad N or a missing brace aborts the
						// whole read, but a header with the wrong token count is skipped without
						// error. N itself is never compared with the number of lines read.
						if (!int.TryParse(spLine[1], out n) || spLine[2] != "{")
						{
							errormessage = "Invalid vertex";
							return false;
						}

						//頂点リストの読み込み
						while ((srLine = tr.ReadLine()) != null)
						{
							srLineTrim = srLine.Trim();

							//頂点リスト终了
							if (srLineTrim == "}") break;

							// The inner loop consumes the list's own "}", so the outer loop does
							// not treat it as the end of the object. A line that cannot be parsed
							// still adds a vertex at the origin.
							MqoVertex vertex = new MqoVertex(srLineTrim);
							VertexList.Add(vertex);
						}
						break;

					//面リスト開始タグ
					case "face":
						if (spLine.Length != 3) break;
						if (!int.TryParse(spLine[1], out n) || spLine[2] != "{")
						{
							errormessage = "Invalid face";
							return false;
						}
						//面リストの読み込み
						while ((srLine = tr.ReadLine()) != null)
						{
							srLineTrim = srLine.Trim();

							//面リストの終了
							if (srLineTrim == "}") break;

							// As with vertices, an unparsable face line is still added, with
							// VertexCount 0 and null arrays.
							MqoFace face = new MqoFace(srLineTrim);
							FaceList.Add(face);
						}
						break;

					//オブジェクトのマテリアルリスト
					/*	material	マテリアル番号	{
					 *		name("マテリアル名")	
					 *		col ( R, G, B, Alpha)	
					 *		dif( ? )
					 *		amb( ? )
					 *		emi( ? )
					 *		spc( ? )
					 *		power( Power )
					 *		tex(”土.bmp”)
					 *		aplane(“透明部分.bmp”)
					 *		shader(2)
					 *		shader_type(lambert)
					 *		vcol(0 / 1)
					 *		dbls ( 0 / 1 )
					 *		bump ( " 咬色元素.bmp" )
					 *		bump_v ( 波紋強度 )
					 *		reflect ( 反射率 ) 
					 *		refract (屈折率 )
					 *		ssao(0 / 1 )
					 *		velocity ( "ベクトル.bmp" )
					 *		proj_type (投影種別 )
					 *	}
					 */
					//材質使わないので処理必要なし
					default:
						//他の名称がサポートされていないため、スキップする
						break;
				}
			}
			// Reached either on the object's closing brace or at end of stream.
			errormessage = "";
			return true;
		}
	}

	/// <summary>
	/// Meshfile内の頂点データの単位
	/// </summary>
	class MqoVertex
	{
		/// <summary>
		/// Only Position is ever assigned by this class; Weight and Color keep their defaults.
		/// </summary>
		public Vector3 Position;
		public float Weight;
		public Color4 Color;

		public MqoVertex(string line)
		{
			ReadVertexChunk(line);
		}

		/// <summary>
		/// 頂点リストの 行解析
		/// </summary>
		public void ReadVertexChunk(string line)
		{
			// A null, blank or malformed line leaves Position as the zero vector rather than
			// throwing.
			if (line == null) return;
			line = line.Trim();
			if (String.IsNullOrEmpty(line)) return;

			/*	頂点リスト内のアイテム数
			 *	各アイテム -> Vertex単位
			 *	1) 座標値(4byte*3)
			 *	2) 影響度(4byte) 任意項目
			 *	3) The UV coordinate of the vertex(4byte*3) 任意項目
			 */
			string[] spLine = line.Split(' ');
			// Exactly three space-separated values are required, so a line that also carries a
			// weight or UV values is rejected and left at zero.
			if (spLine.Length != 3) return;

			float x;
			if (!float.TryParse(spLine[0], out x)) return;
			float y;
			if (!float.TryParse(spLine[1], out y)) return;
			float z;
			if (!float.TryParse(spLine[2], out z)) return;

			//左手座標系なので、Z成分は-する
			Position = new Vector3(x, y, -z);
		}
	}

	/// <summary>
	/// Meshfile内の面データの単位
	/// </summary>
	class MqoFace
	{
		/// <summary>
		/// Stays 0 unless the leading count is 3 or 4. The v, uv and col checks compare against it,
		/// so they all fail for a face whose count was rejected.
		/// </summary>
		public int VertexCount;
		public int[] VertexIndexList;
		public int MaterialIndex;
		public Vector2[] UvList;
		public Color4[] ColorList;

		public MqoFace(string line)
		{
			ReadFace(line);
		}

		/// <summary>
		/// Example: "3 V(0 1 2) M(0)" sets VertexCount to 3. ReadParam then consumes "V(0 1 2)",
		/// returns "M(0)", consumes that and returns "", and the next call returns null to end the
		/// loop.
		/// </summary>
		protected void ReadFace(string line)
		{
			if (String.IsNullOrEmpty(line)) return;

			//<属性の数(平面の場合は3まは4)>スペース<属性並び>
			int sp = line.IndexOf(' ');
			if (sp < 0) return;
			int n;
			if (!int.TryParse(line.Substring(0, sp).Trim(), out n)) return;
			if (n < 3 || n > 4) return;
			VertexCount = n;

			//<属性並び(以降の文字列)>
            line = line.Substring(sp + 1, line.Length - sp - 1).Trim();
			while ((line = ReadParam(line)) != null) ;
		}

		/// <summary>
		/// Handles one name(values) group and returns the text after it, or null to stop. A failed
		/// parse stops the remaining groups, but groups already read are kept.
		/// </summary>
		protected string ReadParam(string line)
		{
			if (line == null) return null;
			line = line.Trim();
			if (String.IsNullOrEmpty(line)) return null;

			//<属性名>(<属性値並び, スペース区切り>)
			int st = line.IndexOf('(');
			// When no '(' exists, st is -1 and the search starts at 0. The st < 0 test below still
			// rejects the line.
			int ed = line.IndexOf(')', st + 1);
			if (st < 0 || ed < 0) return null;

			// The name is lower-cased, so "V" and "v" select the same case.
			string vn = line.Substring(0, st).ToLower().Trim();
			string vv = line.Substring(st + 1, ed - st - 1);
			string nx = line.Substring(ed + 1, line.Length - ed - 1).Trim();

			int n;
			string[] spvv;
			switch (vn)
			{
				case "v":	//面を形成する頂点を頂点番号で指定
					spvv = vv.Split(' ');
					if (spvv.Length != VertexCount) return null;
					// The array is allocated before its values are parsed, so a bad index leaves
					// it partly filled with zeros.
					VertexIndexList = new int[VertexCount];
					for (int i = 0; i < VertexIndexList.Length; i++)
					{
						if (!int.TryParse(spvv[i], out n)) return null;
						VertexIndexList[i] = n;
					}
					break;
				case "m":	//面に対応したマテリアルの番号
					if (!int.TryParse(vv, out n)) return null;
					MaterialIndex = n;
					break;
				case "uv":	//1頂点につき2個。面頂点の数の2倍の値が含まれる
					spvv = vv.Split(' ');
					// Two numbers per vertex: with VertexCount 3, six values are needed, and pair
					// i uses tokens 2i and 2i+1.
					if (spvv.Length != VertexCount * 2) return null;
					float f1, f2;
					UvList = new Vector2[VertexCount];
					for (int i = 0; i < UvList.Length; i++)
					{
						if (!float.TryParse(spvv[(i * 2)], out f1)) return null;
						if (!float.TryParse(spvv[(i * 2) + 1], out f2)) return null;
						UvList[i] = new Vector2(f1, f2);
					}
					break;
				case "col":
					spvv = vv.Split(' ');
					if (spvv.Length != VertexCount) return null;
					uint c;
					ColorList = new Color4[VertexCount];
					for (int i = 0; i < ColorList.Length; i++)
					{
						/* RGBA 順
						 * BGRA shift4 順
						 * ARGB Byte順
						 */
						if (!uint.TryParse(spvv[i], out c)) return null;
						// Each value is a decimal uint. The top byte goes to the first argument
						// (alpha in SlimDX's Color4), the lowest byte to red, the next to green
						// and the third to blue, each divided by 255. For example, 4278190335
						// (0xFF0000FF) gives alpha 1, red 1, green 0 and blue 0.
						ColorList[i] = new Color4((float)(c >> 24) / 255.0f, (float)((c & 0x000000ff)) / 255.0f, (float)((c & 0x0000ff00) >> 8) / 255.0f, (float)((c & 0x00ff0000) >> 16) / 255.0f);
					}
					break;

				default:
					//サポート外は無視(set なし) 
					break;
			}
			// Unknown names such as unsupported attributes fall through to here, so parsing
			// continues with the text after their ')'.
			return nx;
		}
	}
}
