/*
 * Base class for every binding between an effect parameter and a program value, plus the factory
 * that picks which binding a parameter gets. GetParameterClass reads a parameter's semantic, or
 * its variable name when the semantic is unknown, and returns a subclass. The constructor stores
 * the effect, handle and description, then walks the parameter's annotations and hands each typed
 * value to a virtual GetParameter overload that subclasses override. Update is the abstract
 * per-draw step; UpdateFrame, FrameFnished and the device hooks give subclasses per-frame and
 * per-device steps. UpdateShared copies values from a matching entry in
 * MikuMikuEffect.SharedParameters, and the string helpers turn annotation text into enums, texture
 * formats and technique lists.
 */
using System;
using System.Text;
using SlimDX.Direct3D9;
using SlimDX;

namespace MikuMikuMoving
{
	/// <summary>
	/// Subclasses must implement Update and may override the annotation, frame and device hooks;
	/// GetParameterClass maps a parameter description to one of them.
	/// </summary>
	abstract class MMEParameter
	{
		/// <summary>
		/// Effect that owns Handle; UpdateShared reads Effect.Disposed on other entries to skip any
		/// whose effect has been released.
		/// </summary>
		public Effect Effect { get; protected set; }
		/// <summary>
		/// Handle of this parameter inside Effect; every read and write in this class goes through
		/// the pair.
		/// </summary>
		public EffectHandle Handle { get; protected set; }

		/// <summary>
		/// 基本はパラメータ名
		/// </summary>
		public string Name { get; protected set; }
		/// <summary>
		/// セマンティック
		/// </summary>
		public ParameterDescription Desc { get; protected set; }

		/// <summary>
		/// MMM向けの単項の値
		/// </summary>
		public float SingleValue { get; protected set; }
		/// <summary>
		/// 共有するのか
		/// </summary>
		public bool Shared { get; protected set; }

		/// <summary>
		/// Compared in UpdateShared together with Name and the type shape. This class never assigns
		/// it, so it stays null unless a subclass sets it.
		/// </summary>
		public string Semantic { get; protected set; }

		/// <summary>
		/// 型決定済みのセマンティック列挙体を上が得るためのもの
		/// </summary>
		public MME_SemanticType SemanticType { get; protected set; }

		/// <summary>
		/// Public flag that FrameFnished clears at the end of each frame.
		/// </summary>
		public bool FrameUpdated { get; set; }
		/// <summary>
		/// デバッグ
		/// </summary>
		public string ValueString { get; set; }


		/// <summary>
		/// エフェクトのパラメータクラスの親クラス
		/// </summary>
		/// <param name="effect">エフェクト</param>
		/// <param name="handle">エフェクトハンドル</param>
		/// <param name="desc">エフェクトパラメーターの記述</param>
		public MMEParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
		{
			// Effect and Handle must be assigned before GetAnnotation runs, because it reads the
			// annotations through them.
			Effect = effect;

			Handle = handle;
			SingleValue = 0.0f;
			Name = desc.Name;
			Desc = desc;

			// GetAnnotation runs inside the base constructor, so an overridden GetParameter
			// executes before the derived constructor body. Anything a subclass sets there, such
			// as SemanticType, is not yet assigned, and Shared still reads false because it is set
			// on the next line.
			GetAnnotation(desc);

			// Tests the Shared bit in the description flags, which Direct3D sets for parameters
			// declared shared in the effect source.
			Shared = (desc.Flags & ParameterFlags.Shared) > 0;
		}

		#region---------- デバイスデータ、リソース処理 ----------

		/// <summary>
		/// No-op defaults; subclasses that own device resources override these hooks.
		/// </summary>
		public virtual void OnResetDevice(bool updateTexture) { }
		public virtual void OnLostDevice(bool updateTexture) { }
		public virtual void Dispose() { }

		#endregion
		//>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>

		/// <summary>
		/// 値を共有するパラメータがないか探し、
		/// 見つけたらその値を適用する
		/// </summary>
		protected void UpdateShared()
		{
			// Does nothing for parameters without the Shared flag.
			if (Shared)
			{
				// Entries match on a live effect, Name, Semantic, parameter type, Columns and
				// Rows. Each matching entry before this instance is copied in turn, so the last
				// one copied wins, and reaching this instance ends the scan. Example: with
				// matching entries [A, B, this, C], B's value is left set and C is never read. If
				// this instance is absent from the list, every match is copied.
				for (int i = 0; i < MikuMikuEffect.SharedParameters.Count; i++)
				{
					//==========================
					// 自身と同じ、共通パラメータ
					if (MikuMikuEffect.SharedParameters[i].Effect != null &&
						MikuMikuEffect.SharedParameters[i].Effect.Disposed == false &&
						MikuMikuEffect.SharedParameters[i].Name == Name &&
						MikuMikuEffect.SharedParameters[i].Semantic == Semantic &&
						MikuMikuEffect.SharedParameters[i].Desc.Type == Desc.Type &&
						MikuMikuEffect.SharedParameters[i].Desc.Columns == Desc.Columns &&
						MikuMikuEffect.SharedParameters[i].Desc.Rows == Desc.Rows)
					{
						// 見つかったら処理
						if (MikuMikuEffect.SharedParameters[i] != this)
						{
							// Copies by type. Void, string, shader and unsupported parameters can
							// match, but nothing is copied for them.
							switch (Desc.Type)
							{
								case ParameterType.Unsupported:
									break;
								case ParameterType.Void:
									break;
								case ParameterType.Bool:
									// A bool is read and written as a single value, whatever
									// Columns and Rows hold.
									bool bl = MikuMikuEffect.SharedParameters[i].Effect.GetValue<bool>(MikuMikuEffect.SharedParameters[i].Handle);
									Effect.SetValue<bool>(Handle, bl);

									if (MikuMikuEffect.Debugging)
									{
										ValueString = bl.ToString();
									}
									break;
								case ParameterType.Int:
									// Reads Columns × Rows elements, for example 4 for an int4,
									// and writes the whole array to this handle.
									int[] it = MikuMikuEffect.SharedParameters[i].Effect.GetValue<int>(MikuMikuEffect.SharedParameters[i].Handle, Desc.Columns * Desc.Rows);
									Effect.SetValue<int>(Handle, it);

									if (MikuMikuEffect.Debugging)
									{
										ValueString = it.ToString();
									}
									break;
								case ParameterType.Float:
									// Same element count rule as for ints: a float4x4 copies 16
									// floats.
									float[] fl = MikuMikuEffect.SharedParameters[i].Effect.GetValue<float>(MikuMikuEffect.SharedParameters[i].Handle, Desc.Columns * Desc.Rows);
									Effect.SetValue<float>(Handle, fl);

									if (MikuMikuEffect.Debugging)
									{
										ValueString = fl.ToString();
									}
									break;
								case ParameterType.String:
									break;
								case ParameterType.Texture:
								case ParameterType.Texture1D:
								case ParameterType.Texture2D:
								case ParameterType.Texture3D:
								case ParameterType.TextureCube:
									// A texture is copied only when the matching entry is a
									// TextureParameter; a matching entry of any other class is
									// skipped without error.
									if (MikuMikuEffect.SharedParameters[i] is TextureParameter)
									{
										// Binds the other parameter's texture object itself to
										// this handle; no texture data is copied.
										Effect.SetTexture(Handle, ((MikuMikuEffect.SharedParameters[i] as TextureParameter).Texture as BaseTexture));

										if (MikuMikuEffect.Debugging)
										{
											ValueString = MikuMikuEffect.GetTextureValueString((MikuMikuEffect.SharedParameters[i] as TextureParameter).Texture);
										}
									}
									break;
								case ParameterType.PixelShader:
									break;
								case ParameterType.VertexShader:
									break;
								default:
									break;
							}
						}
						else
						{
							// Stops at this instance's own entry, so entries listed after it are
							// never copied from.
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// エフェクト(.fx)に記述されている、アノテーションを受け取る
		/// </summary>
		/// <param name="desc"></param>
		protected virtual void GetAnnotation(ParameterDescription desc)
		{
			// The description gives the annotation count. Each annotation is fetched by index, and
			// its own description decides how its value is read.
			int aa = desc.Annotations;
			for (int a = 0; a < aa; a++)
			{
				EffectHandle ann = Effect.GetAnnotation(Handle, a);
				ParameterDescription annotation = Effect.GetParameterDescription(ann);
				// The C# overload chosen for GetParameter follows the type read here, so a
				// subclass must override the overload that matches the annotation's declared type
				// and width.
				switch (annotation.Type)
				{
					// String annotations, such as the text parsed by the helpers further down,
					// arrive through the string overload.
					case ParameterType.String:
						GetParameter(annotation, Effect.GetString(ann));
						break;
					case ParameterType.Int:
						// Int annotations are read only with 1, 2 or 3 columns, as int, Int2 or
						// Int3; other widths are skipped silently.
						switch (annotation.Columns)
						{
							case 1:
								GetParameter(annotation, Effect.GetValue<int>(ann));
								break;
							case 2:
								GetParameter(annotation, Effect.GetValue<Int2>(ann));
								break;
							case 3:
								GetParameter(annotation, Effect.GetValue<Int3>(ann));
								break;
							default:
								break;
						}
						break;
					case ParameterType.Float:
						// Float annotations with 1 to 4 columns map to float, Vector2, Vector3 or
						// Vector4; any other column count is skipped.
						switch (annotation.Columns)
						{
							case 1:
								GetParameter(annotation, Effect.GetValue<float>(ann));
								break;
							case 2:
								GetParameter(annotation, Effect.GetValue<Vector2>(ann));
								break;
							case 3:
								GetParameter(annotation, Effect.GetValue<Vector3>(ann));
								break;
							case 4:
								GetParameter(annotation, Effect.GetValue<Vector4>(ann));
								break;
							default:
								break;
						}
						break;
					// Bool annotations are read as one value.
					case ParameterType.Bool:
						GetParameter(annotation, Effect.GetValue<bool>(ann));
						break;
					// Annotations of any other type are ignored.
					default:
						break;
				}
			}
		}

		/// <summary>
		/// エフェクトパラメータの記載から、値を改めて求める
		/// </summary>
		/// <param name="desc"></param>
		/// <param name="text"></param>
		protected virtual void GetParameter(ParameterDescription desc, string text) { }
		/// <summary>
		/// Every overload discards its value by default; a subclass overrides only the types its
		/// annotations use.
		/// </summary>
		protected virtual void GetParameter(ParameterDescription desc, bool val) { }
		protected virtual void GetParameter(ParameterDescription desc, int val) { }
		protected virtual void GetParameter(ParameterDescription desc, Int2 val) { }
		protected virtual void GetParameter(ParameterDescription desc, Int3 val) { }
		protected virtual void GetParameter(ParameterDescription desc, float val) { }
		protected virtual void GetParameter(ParameterDescription desc, Vector2 val) { }
		protected virtual void GetParameter(ParameterDescription desc, Vector3 val) { }
		protected virtual void GetParameter(ParameterDescription desc, Vector4 val) { }

		/// <summary>
		/// エフェクトのパラメータを種類で分ける
		/// </summary>
		/// <param name="effect"></param>
		/// <param name="handle"></param>
		/// <param name="desc"></param>
		/// <returns></returns>
		public static MMEParameter GetParameterClass(MikuMikuEffect mme, Effect effect, EffectHandle handle, ParameterDescription desc, string effectDirectory, ModelObject modelobj)
        {
            // The semantic is lower-cased and trimmed, so "WorldViewProjection " and
            // "WORLDVIEWPROJECTION" select the same class. The variable name is consulted only
            // when a numeric parameter's semantic is not recognised.
            string header = desc.Semantic.ToLower().Trim();
            switch (desc.Type)
			{
			    // Void, Unsupported, String and shader types break out of the switch and receive a
			    // NormalParameter at the end.
			    case ParameterType.Unsupported:	break;
			    case ParameterType.Void:		break;
			    case ParameterType.Bool:
			    case ParameterType.Int:
			    case ParameterType.Float:
                    // For numeric types, an unnumbered semantic and its "0" form share one class;
                    // for example, "view" and "view0" both give ViewGeometryParameter. The "1" and
                    // "2" suffixes select separate classes.
                    switch(header)
                    {
						case "world":						return new WorldGeometryParameter(effect, handle, desc);
						case "worldinverse":				return new WorldGeometryParameter_Invert(effect, handle, desc);
						case "worldtranspose":				return new WorldGeometryParameter_Transpose(effect, handle, desc);
						case "worldinversetranspose":		return new WorldGeometryParameter_InverseTranspose(effect, handle, desc);
						case "view":
						case "view0":						return new ViewGeometryParameter(effect, handle, desc);
						case "viewinverse":
						case "view0inverse":				return new ViewGeometryParameter_Invert(effect, handle, desc);
						case "viewtranspose":
						case "view0transpose":				return new ViewGeometryParameter_Transpose(effect, handle, desc);
						case "viewinversetranspose":
						case "view0inversetranspose":		return new ViewGeometryParameter_InverseTranspose(effect, handle, desc);
						case "view1":						return new ViewGeometryParameter1(effect, handle, desc);
						case "view1inverse":				return new ViewGeometryParameter1_Invert(effect, handle, desc);
						case "view1transpose":				return new ViewGeometryParameter1_Transpose(effect, handle, desc);
						case "view1inversetranspose":		return new ViewGeometryParameter1_InverseTranspose(effect, handle, desc);
						case "view2":						return new ViewGeometryParameter2(effect, handle, desc);
						case "view2inverse":				return new ViewGeometryParameter2_Invert(effect, handle, desc);
						case "view2transpose":				return new ViewGeometryParameter2_Transpose(effect, handle, desc);
						case "view2inversetranspose":		return new ViewGeometryParameter2_InverseTranspose(effect, handle, desc);
						case "projection":
						case "projection0":					return new ProjectionGeometryParameter(effect, handle, desc);
						case "projectioninverse":
						case "projection0inverse":			return new ProjectionGeometryParameter_Invert(effect, handle, desc);
						case "projectiontranspose":
						case "projection0transpose":		return new ProjectionGeometryParameter_Transpose(effect, handle, desc);
						case "projectioninversetranspose":
						case "projection0inversetranspose":	return new ProjectionGeometryParameter_InverseTranspose(effect, handle, desc);
						case "projection1":					return new ProjectionGeometryParameter1(effect, handle, desc);
						case "projection1inverse":			return new ProjectionGeometryParameter1_Invert(effect, handle, desc);
						case "projection1transpose":		return new ProjectionGeometryParameter1_Transpose(effect, handle, desc);
						case "projection1inversetranspose":	return new ProjectionGeometryParameter1_InverseTranspose(effect, handle, desc);
						case "projection2":					return new ProjectionGeometryParameter2(effect, handle, desc);
						case "projection2inverse":			return new ProjectionGeometryParameter2_Invert(effect, handle, desc);
						case "projection2transpose":		return new ProjectionGeometryParameter2_Transpose(effect, handle, desc);
						case "projection2inversetranspose":	return new ProjectionGeometryParameter2_InverseTranspose(effect, handle, desc);
						case "worldview":
						case "worldview0":					return new WorldViewGeometryParameter(effect, handle, desc);
						case "worldviewinverse":
						case "worldview0inverse":			return new WorldViewGeometryParameter_Invert(effect, handle, desc);
						case "worldviewtranspose":
						case "worldview0transpose":			return new WorldViewGeometryParameter_Transpose(effect, handle, desc);
						case "worldviewinversetranspose":
						case "worldview0inversetranspose":	return new WorldViewGeometryParameter_InverseTranspose(effect, handle, desc);
						case "worldview1":					return new WorldViewGeometryParameter1(effect, handle, desc);
						case "worldview1inverse":			return new WorldViewGeometryParameter1_Invert(effect, handle, desc);
						case "worldview1transpose":			return new WorldViewGeometryParameter1_Transpose(effect, handle, desc);
						case "worldview1inversetranspose":	return new WorldViewGeometryParameter1_InverseTranspose(effect, handle, desc);
						case "worldview2":					return new WorldViewGeometryParameter2(effect, handle, desc);
						case "worldview2inverse":			return new WorldViewGeometryParameter2_Invert(effect, handle, desc);
						case "worldview2transpose":			return new WorldViewGeometryParameter2_Transpose(effect, handle, desc);
						case "worldview2inversetranspose":	return new WorldViewGeometryParameter2_InverseTranspose(effect, handle, desc);
						case "viewprojection":
						case "viewprojection0":				return new ViewProjectionGeometryParameter(effect, handle, desc);
						case "viewprojectioninverse":
						case "viewprojection0inverse":		return new ViewProjectionGeometryParameter_Invert(effect, handle, desc);
						case "viewprojectiontranspose":
						case "viewprojection0transpose":	return new ViewProjectionGeometryParameter_Transpose(effect, handle, desc);
						case "viewprojectioninversetranspose":
						case "viewprojection0inversetranspose":	return new ViewProjectionGeometryParameter_InverseTranspose(effect, handle, desc);
						case "viewprojection1":				return new ViewProjectionGeometryParameter1(effect, handle, desc);
						// "invers" without the final "e" is accepted as an alias, but only for the
						// 1 and 2 view-projection inverses.
						case "viewprojection1invers":
						case "viewprojection1inverse":		return new ViewProjectionGeometryParameter1_Invert(effect, handle, desc);
						case "viewprojection1transpose":	return new ViewProjectionGeometryParameter1_Transpose(effect, handle, desc);
						case "viewprojection1inversetranspose":	return new ViewProjectionGeometryParameter1_InverseTranspose(effect, handle, desc);
						case "viewprojection2":				return new ViewProjectionGeometryParameter2(effect, handle, desc);
						case "viewprojection2invers":
						case "viewprojection2inverse":		return new ViewProjectionGeometryParameter2_Invert(effect, handle, desc);
						case "viewprojection2transpose":	return new ViewProjectionGeometryParameter2_Transpose(effect, handle, desc);
						case "viewprojection2inversetranspose":	return new ViewProjectionGeometryParameter2_InverseTranspose(effect, handle, desc);
						case "worldviewprojection":
						case "worldviewprojection0":		return new WorldViewProjectionGeometryParameter(effect, handle, desc);
						case "worldviewprojectioninverse":
						case "worldviewprojection0inverse":	return new WorldViewProjectionGeometryParameter_Invert(effect, handle, desc);
						case "worldviewprojectiontranspose":
						case "worldviewprojection0transpose":	return new WorldViewProjectionGeometryParameter_Transpose(effect, handle, desc);
						case "worldviewprojectioninversetranspose":
						case "worldviewprojection0inversetranspose":	return new WorldViewProjectionGeometryParameter_InverseTranspose(effect, handle, desc);
						case "worldviewprojection1":		return new WorldViewProjectionGeometryParameter1(effect, handle, desc);
						case "worldviewprojection1inverse":	return new WorldViewProjectionGeometryParameter1_Invert(effect, handle, desc);
						case "worldviewprojection1transpose":	return new WorldViewProjectionGeometryParameter1_Transpose(effect, handle, desc);
						case "worldviewprojection1inversetranspose":	return new WorldViewProjectionGeometryParameter1_InverseTranspose(effect, handle, desc);
						case "worldviewprojection2":		return new WorldViewProjectionGeometryParameter2(effect, handle, desc);
						case "worldviewprojection2inverse":	return new WorldViewProjectionGeometryParameter2_Invert(effect, handle, desc);
						case "worldviewprojection2transpose":	return new WorldViewProjectionGeometryParameter2_Transpose(effect, handle, desc);
						case "worldviewprojection2inversetranspose":	return new WorldViewProjectionGeometryParameter2_InverseTranspose(effect, handle, desc);
						// These "light…s" semantics have their own classes, separate from the
						// numbered diffuse, ambient and specular ones below.
						case "lightenables":				return new LightEnableParameter(effect, handle, desc);
						case "lightzfars":					return new LightZFarsParameter(effect, handle, desc);
						case "lightzoffsets":				return new LightZOffsetsParameter(effect, handle, desc);
						case "diffuse":
						case "diffuse0":					return new DiffuseColorParameter(effect, handle, desc);
						case "diffuse1":					return new DiffuseColorParameter1(effect, handle, desc);
						case "diffuse2":					return new DiffuseColorParameter2(effect, handle, desc);
						case "lightdiffusecolors":			return new LightDiffuseColorsParameter(effect, handle, desc);
						case "ambient":
						case "ambient0":					return new AmbientColorParameter(effect, handle, desc);
						case "ambient1":					return new AmbientColorParameter1(effect, handle, desc);
						case "ambient2":					return new AmbientColorParameter2(effect, handle, desc);
						case "lightambientcolors":			return new LightAmbientColorsParameter(effect, handle, desc);
						case "emissive":					return new EmissiveColorParameter(effect, handle, desc);
						case "specular":
						case "specular0":					return new SpecularColorParameter(effect, handle, desc);
						case "specular1":					return new SpecularColorParameter1(effect, handle, desc);
						case "specular2":					return new SpecularColorParameter2(effect, handle, desc);
						case "lightspecularcolors":			return new LightSpecularColorsParameter(effect, handle, desc);
						case "specularpower":				return new SpecularPowerParameter(effect, handle, desc);
						case "tooncolor":					return new ToonColorParameter(effect, handle, desc);
						case "edgecolor":					return new EdgeColorParameter(effect, handle, desc);
						// Positions 0, 1 and 2 all create the same class, as do directions 0, 1
						// and 2 below; any difference between them has to come from what that
						// class reads itself.
						case "position":
						case "position0":					return new PositionParameter(effect, handle, desc);
						case "position1":					return new PositionParameter(effect, handle, desc);
						case "position2":					return new PositionParameter(effect, handle, desc);
						case "direction":
						case "direction0":					return new DirectionParameter(effect, handle, desc);
						case "direction1":					return new DirectionParameter(effect, handle, desc);
						case "direction2":					return new DirectionParameter(effect, handle, desc);
						case "viewportpixelsize":			return new ViewportParameter(effect, handle, desc);
						case "time":						return new CurrentTimeParameter(effect, handle, desc);
						case "elapsedtime":					return new ElapsedTimeParameter(effect, handle, desc);
						case "mouseposition":				return new MousePositionParameter(effect, handle, desc);
						case "leftmousedown":				return new LeftMouseDownParameter(effect, handle, desc);
						case "middlemousedown":				return new MiddleMouseDownParameter(effect, handle, desc);
						case "rightmousedown":				return new RightMouseDownParameter(effect, handle, desc);
						// ControlObjectParameter is the only class here that receives the model
						// object passed in.
						case "controlobject":				return new ControlObjectParameter(effect, handle, desc, modelobj);
						case "standardsglobal":				return new StandardGlobalParameter(effect, handle, desc);
						case "texturevalue":				return new TextureValueParameter(effect, handle, desc);
						case "mmm_bonematrices":			return new MMM_BoneMatricesParameter(effect, handle, desc);
						case "mmm_bonelocalquaternion":		return new MMM_BoneLocalQuatParameter(effect, handle, desc);
						case "lightwvpmatrices":			return new MMM_LightWVPTransMatrix(effect, handle, desc);
						case "shadowdeep":					return new MMM_ShadowDeep(effect, handle, desc);
						case "shadowdeep_positive":			return new MMM_ShadowDeepPlus(effect, handle, desc);
						case "shadowdeep_negative":			return new MMM_ShadowDeepMinus(effect, handle, desc);
						case "lightdirections":				return new MMM_LightDirection(effect, handle, desc);
						case "lightpositions":				return new MMM_LightPosition(effect, handle, desc);
						case "addingtexture":				return new AddingTextureParameter(effect, handle, desc);
						case "multiplyingtexture":			return new MultiplyingTextureParameter(effect, handle, desc);
						case "addingsphere":				return new AddingSphereParameter(effect, handle, desc);
						case "multiplyingsphere":			return new MultiplyingSphereParameter(effect, handle, desc);
						case "vertexindexoffset":			return new VertexIndexOffsetParameter(effect, handle, desc);
						case "edgewidth":					return new EdgeWidthParameter(effect, handle, desc);
						case "groundshadowcolor":			return new GroundShadowColorParameter(effect, handle, desc);
						case "backgroundcolor":				return new BackgroundColorParameter(effect, handle, desc);
						// The "mmm_usetoon" semantic and the "use_toon" variable name further down
						// create the same class.
						case "mmm_usetoon":					return new use_toonParameter(effect, handle, desc);
						case "mmm_modelsize":				return new ModelSizeParameter(effect, handle, desc);
						case "mmm_aspectratio":				return new AspectRatioParameter(effect, handle, desc);
						case "mmm_cameradist":				return new CameraDistParameter(effect, handle, desc);
						case "znear":						return new ZNearParameter(effect, handle, desc);
						case "zfar":						return new ZFarParameter(effect, handle, desc);
						case "mmm_startfov":				return new StartFovtParameter(effect, handle, desc);
						case "mmm_endfov":					return new EndFovParameter(effect, handle, desc);
						case "mmm_fovcoefficient":			return new FovCoEfficientParameter(effect, handle, desc);
						case "mmm_isdynamicfov":			return new IsDynamicFovParameter(effect, handle, desc);
						case "frustumcorner":				return new FrustumCornerParameter(effect, handle, desc);
                        default:
                            // With no known semantic, falls back to the lower-cased, trimmed
                            // variable name, so a parameter such as "float4 SpAdd;" still gets its
                            // own binding. "vertexindexoffset" works as either a semantic or a
                            // name.
                            switch (desc.Name.ToLower().Trim())
                            {
										case "parthf":		return new parthfParameter(effect, handle, desc);
										case "spadd":		return new spaddParameter(effect, handle, desc);
										case "transp":		return new transpParameter(effect, handle, desc);
										case "use_texture": return new use_textureParameter(effect, handle, desc);
										case "use_spheremap":		return new use_spheremapParameter(effect, handle, desc);
										case "use_toon":	return new use_toonParameter(effect, handle, desc);
										case "usetoontexturemap":	return new use_toontexturemapParameter(effect, handle, desc);
										case "opadd":		return new opaddParameter(effect, handle, desc);
										case "vertexcount": return new VertexCountParameter(effect, handle, desc);
										case "subsetcount": return new SubsetCountParameter(effect, handle, desc);
										case "vertexindexoffset":   return new VertexIndexOffsetParameter(effect, handle, desc);
							}
							// A numeric parameter with neither a known semantic nor a known name.
							return new NormalParameter(effect, handle, desc);
					}
			    case ParameterType.String:		break;
				case ParameterType.Texture:
				case ParameterType.Texture1D:
				case ParameterType.Texture2D:
				case ParameterType.Texture3D:
			    case ParameterType.TextureCube:
					// Material and shadow-map texture semantics have dedicated classes. Every
					// other texture parameter becomes a TextureParameter, the only class that
					// receives the MikuMikuEffect instance and the effect's directory.
					switch (header)
					{
						case "materialtexture":     return new MaterialTextureParameter(effect, handle, desc);
						case "materialspheremap":   return new MaterialSphereMapParameter(effect, handle, desc);
						case "mmm_selfshadowdepthmap1":     return new MMM_SelfShadowDepthMap1(effect, handle, desc);
						case "mmm_selfshadowdepthmap2":     return new MMM_SelfShadowDepthMap2(effect, handle, desc);
						case "mmm_selfshadowdepthmap3":     return new MMM_SelfShadowDepthMap3(effect, handle, desc);
						case "mmm_toontexture":     return new MMM_SelfShadowToonTexture(effect, handle, desc);
					}
					return new TextureParameter(mme, effect, handle, desc, effectDirectory);
				case ParameterType.PixelShader:	break;
				case ParameterType.VertexShader: break;
			    default: break;
			}
			// Reached only by the types that broke out of the outer switch.
			return new NormalParameter(effect, handle, desc);
		}

		/// <summary>
		/// パラメータが持つ、ファイルやアドレスなどを参照する
		/// </summary>
		public virtual void UpdateFrame(RenderData renderdata) { }
		/// <summary>
		/// Empty default for a per-palette step keyed by paletteIndex.
		/// </summary>
		public virtual void UpdatePalette(ModelObject model, RenderData renderdata, int paletteIndex) { }
		/// <summary>
		/// Per-draw step that every subclass must implement. A subclass may ignore any of the
		/// arguments, as LightEnableParameter uses only renderdata.
		/// </summary>
		public abstract void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat);
		/// <summary>
		/// Empty default for subclasses that react to a render target change on the device.
		/// </summary>
		public virtual void UpdateOnRenderTargetChanged(Device device) { }
		public virtual void FrameFnished(RenderData renderdata)
		{
			// An override that does not call the base must clear FrameUpdated itself, or the flag
			// stays set into the next frame.
			FrameUpdated = false;
		}

		#region---------- 文字列→列挙体 ----------
		/// <summary>
		/// Each parser below lower-cases and trims its input and returns the enum's None member for
		/// unrecognised text, so "Camera " gives Camera and "cameras" gives None.
		/// </summary>
		public MME_GeometoryObject GetGeometoryObject(string text)
		{
			text = text.ToLower().Trim();
			switch (text)
			{
				case "camera":
					return MME_GeometoryObject.Camera;
				case "light":
					return MME_GeometoryObject.Light;
			}
			return MME_GeometoryObject.None;
		}
		/// <summary>
		/// Accepts "light" and "geometry"; "camera" is not a color object and gives None.
		/// </summary>
		public MME_ColorObject GetColorObject(string text)
		{
			text = text.ToLower().Trim();
			switch (text)
			{
				case "light":
					return MME_ColorObject.Light;
				case "geometry":
					return MME_ColorObject.Geometry;
			}
			return MME_ColorObject.None;
		}
		/// <summary>
		/// Same two words as GetGeometoryObject, but returns the vector enum.
		/// </summary>
		public MME_VectorObject GetVectorObject(string text)
		{
			text = text.ToLower().Trim();
			switch (text)
			{
				case "camera":
					return MME_VectorObject.Camera;
				case "light":
					return MME_VectorObject.Light;
			}
			return MME_VectorObject.None;
		}

		/// <summary>
		/// "sceneorobject" is its own value, not a mix of the other two.
		/// </summary>
		public MME_ScriptClass GetScriptClass(string text)
		{
			text = text.ToLower().Trim().Trim();
			switch (text)
			{
				case "object":
					return MME_ScriptClass.Object;
				case "scene":
					return MME_ScriptClass.Scene;
				case "sceneorobject":
					return MME_ScriptClass.SceneOrObject;
			}
			return MME_ScriptClass.None;
		}
		/// <summary>
		/// Only the three orders listed are recognised.
		/// </summary>
		public MME_ScriptOrder GetScriptOrder(string text)
		{
			text = text.ToLower().Trim();
			switch (text)
			{
				case "standard":
					return MME_ScriptOrder.Standard;
				case "preprocess":
					return MME_ScriptOrder.Preprocess;
				case "postprocess":
					return MME_ScriptOrder.Postprocess;
			}
			return MME_ScriptOrder.None;
		}

		/// <summary>
		/// Texture kinds are given as "2d", "3d" or "cube"; "1d" and other text give None.
		/// </summary>
		public MME_ResourceType GetResourceType(string text)
		{
			text = text.ToLower().Trim();
			switch (text)
			{
				case "2d":
					return MME_ResourceType.Texture2D;
				case "3d":
					return MME_ResourceType.Texture3D;
				case "cube":
					return MME_ResourceType.TextureCube;
			}
			return MME_ResourceType.None;
		}

		/// <summary>
		/// Turns a format name from annotation text into a Direct3D9 Format, accepting the name
		/// with or without a prefix.
		/// </summary>
		public Format GetFormat(string text)
		{
			// Upper-casing makes the match case-insensitive for all of the case labels that are
			// written fully in upper case.
			text = text.ToUpper().Trim();
			// Normalises the prefix: "fmt_a8r8g8b8" becomes "D3DFMT_A8R8G8B8", "A16B16G16R16F"
			// becomes "D3DFMT_A16B16G16R16F", and a name already starting with "D3DFMT_" is kept.
			// A bare "FMT_" has length 4, fails the first test and becomes "D3DFMT_FMT_", which
			// matches no case.
			if (text.Length > 4 && text.Substring(0, 4) == "FMT_") text = "D3DFMT_" + text.Substring(4, text.Length - 4);
			else if (!(text.Length >= 7 && text.Substring(0, 7) == "D3DFMT_")) text = "D3DFMT_" + text;
			switch (text)
			{
				case "D3DFMT_A2R10G10B10":			return Format.A2R10G10B10;
				case "D3DFMT_A8R8G8B8":				return Format.A8R8G8B8;
				case "D3DFMT_X8R8G8B8":				return Format.X8R8G8B8;
				case "D3DFMT_A1R5G5B5":				return Format.A1R5G5B5;
				case "D3DFMT_X1R5G5B5":				return Format.X1R5G5B5;
				case "D3DFMT_R5G6B5":				return Format.R5G6B5;
                case "D3DFMT_D16_LOCKABLE":			return Format.D16Lockable;
				case "D3DFMT_D32":					return Format.D32;
				case "D3DFMT_D15S1":				return Format.D15S1;
				case "D3DFMT_D24S8":				return Format.D24S8;
				case "D3DFMT_D24X8":				return Format.D24X8;
				case "D3DFMT_D24X4S4":				return Format.D24X4S4;
				case "D3DFMT_D32F_LOCKABLE":		return Format.D32SingleLockable;
				case "D3DFMT_D24FS8":				return Format.D24SingleS8;
				case "D3DFMT_D32_LOCKABLE":			return Format.D32Lockable;
				case "D3DFMT_S8_LOCKABLE":			return Format.S8Lockable;
				case "D3DFMT_D16":					return Format.D16;
				case "D3DFMT_VERTEXDATA":			return Format.VertexData;
				case "D3DFMT_INDEX16":				return Format.Index16;
				case "D3DFMT_INDEX32":				return Format.Index32;
				case "D3DFMT_DXT1":					return Format.Dxt1;
				case "D3DFMT_DXT2":					return Format.Dxt2;
				case "D3DFMT_DXT3":					return Format.Dxt3;
				case "D3DFMT_DXT4":					return Format.Dxt4;
				case "D3DFMT_DXT5":					return Format.Dxt5;
				case "D3DFMT_R16F":					return Format.R16F;
				case "D3DFMT_G16R16F":				return Format.G16R16F;
				case "D3DFMT_A16B16G16R16F":		return Format.A16B16G16R16F;
				case "D3DFMT_MULTI2_ARGB8":			return Format.Multi2ARGB;
				case "D3DFMT_G8R8_G8B8":			return Format.G8R8_G8B8;
				case "D3DFMT_R8G8_B8G8":			return Format.R8G8_B8G8;
				case "D3DFMT_UYVY":					return Format.UYVY;
				case "D3DFMT_YUY2":					return Format.YUY2;
				case "D3DFMT_R32F":					return Format.R32F;
				case "D3DFMT_G32R32F":				return Format.G32R32F;
				case "D3DFMT_A32B32G32R32F":		return Format.A32B32G32R32F;
				case "D3DFMT_L6V5U5":				return Format.L6V5U5;
				case "D3DFMT_X8L8V8U8":				return Format.X8L8V8U8;
				case "D3DFMT_A2W10V10U10":			return Format.A2W10V10U10;
				case "D3DFMT_V8U8":					return Format.V8U8;
				case "D3DFMT_Q8W8V8U8":				return Format.Q8W8V8U8;
				case "D3DFMT_V16U16":				return Format.V16U16;
				case "D3DFMT_Q16W16V16U16":			return Format.Q16W16V16U16;
				case "D3DFMT_CxV8U8":				return Format.CxV8U8;
				case "D3DFMT_R8G8B8":				return Format.R8G8B8;
				case "D3DFMT_A4R4G4B4":				return Format.A4R4G4B4;
				case "D3DFMT_R3G3B2":				return Format.R3G3B2;
				case "D3DFMT_A8":					return Format.A8;
				case "D3DFMT_A8R3G3B2":				return Format.A8R3G3B2;
				case "D3DFMT_X4R4G4B4":				return Format.X4R4G4B4;
				case "D3DFMT_A2B10G10R10":			return Format.A2B10G10R10;
				case "D3DFMT_A8B8G8R8":				return Format.A8B8G8R8;
				case "D3DFMT_X8B8G8R8":				return Format.X8B8G8R8;
				case "D3DFMT_G16R16":				return Format.G16R16;
				case "D3DFMT_A16B16G16R16":			return Format.A16B16G16R16;
				case "D3DFMT_A8P8":					return Format.A8P8;
				case "D3DFMT_P8":					return Format.P8;
				case "D3DFMT_L8":					return Format.L8;
				case "D3DFMT_L16":					return Format.L16;
				case "D3DFMT_A8L8":					return Format.A8L8;
				case "D3DFMT_A4L4":					return Format.A4L4;
				case "D3DFMT_A1":					return Format.A1;
				// BINARYBUFFER has no mapping of its own and yields A8R8G8B8.
				case "D3DFMT_BINARYBUFFER":			return Format.A8R8G8B8;
			}
			// Any unrecognised name falls back to A8R8G8B8 rather than failing.
			return Format.A8R8G8B8;
		}

		/// <summary>
		/// Parses a "Technique=" script entry into technique names.
		/// "Technique=Technique?TechA:TechB;" has length 32; Substring(20, 11) gives "TechA:TechB",
		/// which splits into {"TechA", "TechB"}.
		/// </summary>
		public string[] GetScript(string text)
		{
			string[] row = null;
			// The prefix check ignores case; text shorter than 10 characters returns null.
			if (text.Length >= 10 && text.Substring(0, 10).ToLower().Trim() == "technique=")
			{
				// Needs the "technique?" marker right after the prefix and a trailing ";" before
				// taking the colon-separated list.
				if (text.Length >= 20 && text.Substring(10, 10).ToLower() == "technique?" && text.Substring(text.Length - 1, 1) == ";")
				{
					row = text.Substring(20, text.Length - 21).Split(':');
				}
				else if (text.Length >= 19 && text.Substring(10, 9).ToLower() == "maintech;")
				{
					// "Technique=MainTech;" returns one empty string, which is distinct from null;
					// any characters after "maintech;" are not checked.
					row = new string[] { "" };
				}
			}
			// A null result means the text is not a recognised technique assignment, including a
			// "?" list that lacks its closing ";".
			return row;
		}
        #endregion
    }
}
