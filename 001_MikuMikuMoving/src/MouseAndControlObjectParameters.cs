/*
 * Supplies per-frame values to shader effect parameters: two classes pass the right or middle
 * mouse button's drag data, and one passes values taken from another loaded object. The
 * control-object class works in two steps. First, annotation text given to GetParameter sets
 * ControlObjectName and ControlObjectItem. Then each Update call resolves the target object from
 * that name, picks a value from the target's concrete type, the item name and the shader
 * variable's type and shape in Desc, and writes it with Effect.SetValue through Handle. Each class
 * also fills SingleValue as a one-number readout, and fills ValueString only while
 * MikuMikuEffect.Debugging is true.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    /// <summary>
    /// 右クリックのドラッグを制御値が入る
    /// </summary>
    class RightMouseDownParameter : MMEParameter
    {
        /// <summary>
        /// Tags the parameter with the MouseDown semantic. The right and middle button classes
        /// differ only in which button's data Update reads from the render panel.
        /// </summary>
        public RightMouseDownParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.MouseDown;
        }

        /// <summary>
        /// パラメーターを更新
        /// </summary>
        /// <param name="parentEffect">親エフェクト(オフスクリーン親)</param>
        /// <param name="model">該当モデル</param>
        /// <param name="renderdata">レンダーターゲットへ渡すデータ</param>
        /// <param name="mat">該当マテリアル</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // The whole vector from RightMouseData.GetVectorData is written to the effect handle
            // on every Update call, not only when the mouse changes.
            this.Effect.SetValue(this.Handle, renderdata.renderpanel.RightMouseData.GetVectorData());

            // SingleValue keeps only the X of the button-down position as a readout. The shader
            // itself receives the full vector written above, not this number.
            this.SingleValue = renderdata.renderpanel.RightMouseData.MouseDownPos.X;
            // ValueString is refreshed only while MikuMikuEffect.Debugging is true, so with
            // debugging off it keeps whatever text it last held.
            if (MikuMikuEffect.Debugging == true)
                this.ValueString = renderdata.renderpanel.RightMouseData.GetVectorData().ToString();
        }
    }

    /// <summary>
    /// 中央クリックのドラッグを制御値が入る
    /// </summary>
    class MiddleMouseDownParameter : MMEParameter
    {
        /// <summary>
        /// コンストラク
        /// </summary>
        /// <param name="effect">エフェクト</param>
        /// <param name="handle">ハンドル</param>
        /// <param name="desc">エフェクトパラメーター情報</param>
        public MiddleMouseDownParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            // SemanticType alone does not tell this class apart from RightMouseDownParameter. Only
            // the MiddleMouseData source read in Update does.
            this.SemanticType = MME_SemanticType.MouseDown;
        }

        /// <summary>
        /// パラメーターを更新
        /// </summary>
        /// <param name="parentEffect">親エフェクト(オフスクリーン親)</param>
        /// <param name="model">該当モデル</param>
        /// <param name="renderdata">レンダーターゲットへ渡すデータ</param>
        /// <param name="mat">該当マテリアル</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Follows the same flow as the right-button Update: the full vector goes to the
            // shader, the X of the down position goes to SingleValue, and the text is built only
            // when debugging.
            this.Effect.SetValue(this.Handle, renderdata.renderpanel.MiddleMouseData.GetVectorData());

            this.SingleValue = renderdata.renderpanel.MiddleMouseData.MouseDownPos.X;
            if (MikuMikuEffect.Debugging == true)
                this.ValueString = renderdata.renderpanel.MiddleMouseData.GetVectorData().ToString();
        }
    }

    /// <summary>
    /// モデルから制御値を渡される物
    /// </summary>
    class ControlObjectParameter : MMEParameter
    {
        /// <summary>
        /// モデル
        /// </summary>
        public ModelObject ModelObj { get; protected set; }

        /// <summary>
        /// コントロールオブジェクト名
        /// </summary>
        public string ControlObjectName { get; protected set; }

        /// <summary>
        /// コントロールオブジェクトアイテム名
        /// </summary>
        public string ControlObjectItem { get; protected set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="handle"></param>
        /// <param name="desc"></param>
        /// <param name="modelobj"></param>
        public ControlObjectParameter(Effect effect, EffectHandle handle, ParameterDescription desc, ModelObject modelobj)
            : base(effect, handle, desc)
        {
            this.ModelObj = modelobj;
            // ControlObjectName and ControlObjectItem are not set here, so they start out null.
            // They are filled later through GetParameter from the parameter's annotations. That
            // must happen before Update runs, because Update lowercases the name straight away.
            this.SemanticType = MME_SemanticType.ControlObject;

        }

        /// <summary>
        /// パラメーターを更新
        /// </summary>
        /// <param name="parentEffect">親エフェクト(オフスクリーン親)</param>
        /// <param name="model">該当モデル</param>
        /// <param name="renderdata">レンダーターゲットへ渡すデータ</param>
        /// <param name="mat">該当マテリアル</param>
        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            // Update first resolves the target object, then branches on its concrete type and on
            // ControlObjectItem, and finally on the shader variable's type and shape in Desc. obj
            // stays null when no target is found, and that sends control to the neutral-value fill
            // at the end.
            ModelObject obj = null;

            //取得したい相手のモデルを求める
            if (ControlObjectName.ToLower() == "(self)")
            {
                //自分を対象にする
                obj = model;
            }
            else if (ControlObjectName.ToLower() == "(offscreenowner)")
            {
                //親から求める
                obj = parentEffect;
            }
            else
            {
                // Besides the two special names, which are matched case-insensitively because the
                // name is lowercased first, any name is treated as a file name. Path.GetFileName
                // strips the directory from each loaded model's file, and the result is compared
                // to the stored name case-sensitively. Example: the name "stage.x" matches a model
                // loaded from "models\stage.x" but not one loaded from "models\Stage.x".
                obj = null;
                // The loop does not stop at a match. If several loaded entries share the same file
                // name, the last one in modellist becomes the target.
                for (int i = 0; i < renderdata.renderpanel.modellist.Count; i++)
                {
                    // Entries without a modelfile cannot be matched by name and are skipped.
                    if (renderdata.renderpanel.modellist[i].modelfile != null)
                    {
                        if (System.IO.Path.GetFileName(renderdata.renderpanel.modellist[i].modelfile.FileName) == this.ControlObjectName)
                        {
                            //モデルもしくはアクセサリを対象にする
                            obj = renderdata.renderpanel.modellist[i];
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }



            // obj may be the model argument, the offscreen owner or a list entry. When it is null,
            // the final else writes neutral values. When it is non-null but is not an Accessory,
            // EffectObject or Character, none of the branches below applies and nothing is written
            // this call.
            if (obj != null)
            {
                //アクセサリをターゲットにした
                if (obj is Accessory)
                {
                    // For an accessory, ControlObjectItem chooses the value. The item comparisons
                    // are exact and case-sensitive, so "x" falls through to the default case and,
                    // being non-empty, gets neutral values.
                    Accessory acc = obj as Accessory;
                    switch (this.ControlObjectItem)
                    {
                        case "X":
                            // Scalar items such as X, Y and Z are written only when the shader
                            // variable is a single float (1 column, 1 row). With any other shape
                            // no SetValue happens, and the effect parameter keeps whatever value
                            // it last received.
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, acc.ObjectPosition.X);

                                // SingleValue mirrors the value sent, as a plain float readout.
                                // For vector values it holds a single component, and the matrix
                                // paths below leave it unchanged.
                                this.SingleValue = acc.ObjectPosition.X;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = acc.ObjectPosition.X.ToString();

                            }
                            break;
                        case "Y":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, acc.ObjectPosition.Y);

                                this.SingleValue = acc.ObjectPosition.Y;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = acc.ObjectPosition.Y.ToString();

                            }
                            break;
                        case "Z":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, acc.ObjectPosition.Z);

                                this.SingleValue = acc.ObjectPosition.Z;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = acc.ObjectPosition.Z.ToString();

                            }
                            break;
                        case "XYZ":
                            // XYZ requires a float3 (3 columns, 1 row) and sends the whole
                            // position. SingleValue still keeps only X.
                            if (this.Desc.Columns == 3 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, acc.ObjectPosition);

                                this.SingleValue = acc.ObjectPosition.X;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = acc.ObjectPosition.ToString();

                            }
                            break;

                        case "Rx":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                SlimDX.Vector3 outVector;

                                // The rotation comes from the first entry of the accessory's
                                // current motion values. Its quaternion is turned into a rotation
                                // matrix, MatrixMath.GetTheta fills a per-axis angle vector from
                                // it, and Rx keeps the X component. Ry and Rz below repeat the
                                // same computation and keep Y and Z.
                                MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(acc.CurrentSequence.motionvalues[0].Quaternion), out outVector);
                                float val = outVector.X;

                                this.Effect.SetValue(this.Handle, val);

                                this.SingleValue = val;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = val.ToString();
                            }
                            break;

                        case "Ry":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                SlimDX.Vector3 outVector;

                                MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(acc.CurrentSequence.motionvalues[0].Quaternion), out outVector);
                                float val = outVector.Y;

                                this.Effect.SetValue(this.Handle, val);

                                this.SingleValue = val;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = val.ToString();
                            }
                            break;

                        case "Rz":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                SlimDX.Vector3 outVector;

                                MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(acc.CurrentSequence.motionvalues[0].Quaternion), out outVector);
                                float val = outVector.Z;

                                this.Effect.SetValue(this.Handle, val);

                                this.SingleValue = val;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = val.ToString();
                            }
                            break;

                        case "Rxyz":
                            if (this.Desc.Columns == 3 && this.Desc.Rows == 1)
                            {
                                SlimDX.Vector3 outVector;

                                // Rxyz sends all three angles from the same GetTheta call as one
                                // float3, and SingleValue keeps the X angle.
                                MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(acc.CurrentSequence.motionvalues[0].Quaternion), out outVector);
                                this.Effect.SetValue(this.Handle, outVector);

                                this.SingleValue = outVector.X;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = outVector.ToString();

                            }
                            break;

                        case "Si":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                // Si sends the stored scale multiplied by 10. Example: a stored
                                // scale of 0.1 reaches the shader as 1.0, and SingleValue shows
                                // 1.0 too.
                                this.Effect.SetValue(this.Handle, acc.propSequence.Propdata.scale * 10f);

                                this.SingleValue = acc.propSequence.Propdata.scale * 10f;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = (acc.propSequence.Propdata.scale * 10f).ToString();

                            }
                            break;

                        case "Tr":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                // Tr passes the stored alpha through unchanged.
                                this.Effect.SetValue(this.Handle, acc.propSequence.Propdata.alpha);

                                this.SingleValue = acc.propSequence.Propdata.alpha;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = acc.propSequence.Propdata.alpha.ToString();
                            }
                            break;


                        default:
                            // A null or empty item reaches this default case and asks for the
                            // object's general state, chosen by the shader variable's type. A
                            // non-empty item that matched none of the cases above goes to the else
                            // branch and gets neutral values.
                            if (string.IsNullOrEmpty(this.ControlObjectItem) == true)
                            {
                                // Only Bool and Float variables are handled here, and any other
                                // parameter type gets no value.
                                switch (this.Desc.Type)
                                {
                                    case ParameterType.Bool:
                                        // A bool variable receives the object's visibility.
                                        // SingleValue and ValueString are not updated on this
                                        // path.
                                        this.Effect.SetValue(this.Handle, obj.Visible);
                                        break;
                                    case ParameterType.Float:
                                        // The 4x4 test comes before the plain Columns == 4 test,
                                        // so a float4x4 gets the matrix and not a position vector.
                                        // The matrix is ShadowWorldMatrix times WorldMatrix in
                                        // that order; with SlimDX's row-vector convention, the
                                        // shadow transform is applied to a point first.
                                        if (this.Desc.Columns == 4 && this.Desc.Rows == 4)
                                        {
                                            this.Effect.SetValue(this.Handle, obj.ShadowWorldMatrix * obj.WorldMatrix);

                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = (obj.ShadowWorldMatrix * obj.WorldMatrix).ToString();
                                        }
                                        else if (this.Desc.Columns == 4)
                                        {
                                            // A float4 gets the position with W set to 1, the
                                            // homogeneous form of a point, and SingleValue takes
                                            // X.
                                            this.Effect.SetValue(this.Handle, new SlimDX.Vector4(obj.ObjectPosition, 1.0f));

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = obj.ObjectPosition.ToString();

                                        }
                                        else if (this.Desc.Columns == 3)
                                        {
                                            this.Effect.SetValue(this.Handle, obj.ObjectPosition);

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = obj.ObjectPosition.ToString();
                                        }
                                        else if (this.Desc.Columns == 1)
                                        {
                                            // A single float gets Scaling times 10. Example:
                                            // Scaling 0.5 gives 5.0 both in the shader and in
                                            // SingleValue.
                                            this.Effect.SetValue(this.Handle, obj.Scaling * 10f);

                                            this.SingleValue = obj.Scaling * 10f;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = (obj.Scaling * 10f).ToString();

                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // An unrecognised item gets neutral values: false for a bool, the
                                // identity matrix for a 4x4, zero vectors for a float4 or float3,
                                // or 0. The float4 here has W = 0, unlike the null-target fill at
                                // the end, which uses W = 1.
                                switch (this.Desc.Type)
                                {
                                    case ParameterType.Bool:
                                        this.Effect.SetValue(this.Handle, false);
                                        break;
                                    case ParameterType.Float:
                                        if (this.Desc.Columns == 4 && this.Desc.Rows == 4)
                                        {
                                            this.Effect.SetValue(this.Handle, SlimDX.Matrix.Identity);

                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = SlimDX.Matrix.Identity.ToString();
                                        }
                                        else if (this.Desc.Columns == 4)
                                        {
                                            this.Effect.SetValue(this.Handle, SlimDX.Vector4.Zero);

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = SlimDX.Vector4.Zero.ToString();

                                        }
                                        else if (this.Desc.Columns == 3)
                                        {
                                            this.Effect.SetValue(this.Handle, SlimDX.Vector3.Zero);

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = SlimDX.Vector3.Zero.ToString();
                                        }
                                        else if (this.Desc.Columns == 1)
                                        {
                                            this.Effect.SetValue(this.Handle, 0f);

                                            this.SingleValue = obj.Scaling * 10f;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = (0).ToString();

                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
                else if (obj is EffectObject)
                {
                    // Effect objects accept the same item names as accessories and produce the
                    // same kinds of values. The exception is the single-axis rotations below,
                    // which are computed by different MatrixMath calls.
                    EffectObject eff = obj as EffectObject;
                    switch (this.ControlObjectItem)
                    {
                        case "X":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, eff.ObjectPosition.X);

                                this.SingleValue = eff.ObjectPosition.X;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = eff.ObjectPosition.X.ToString();

                            }
                            break;
                        case "Y":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, eff.ObjectPosition.Y);

                                this.SingleValue = eff.ObjectPosition.Y;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = eff.ObjectPosition.Y.ToString();
                            }
                            break;
                        case "Z":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, eff.ObjectPosition.Z);

                                this.SingleValue = eff.ObjectPosition.Z;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = eff.ObjectPosition.Z.ToString();
                            }
                            break;
                        case "XYZ":
                            if (this.Desc.Columns == 3 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, eff.ObjectPosition);

                                this.SingleValue = eff.ObjectPosition.X;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = eff.ObjectPosition.ToString();
                            }
                            break;

                        case "Rx":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                // A single-axis rotation here goes through MatrixMath.GetThetaX
                                // (and GetThetaY and GetThetaZ below) on the matrix built from the
                                // first motion value's quaternion. The accessory branch instead
                                // takes one component of GetTheta's vector, while Rxyz uses
                                // GetTheta in both branches.
                                float val = MatrixMath.GetThetaX(SlimDX.Matrix.RotationQuaternion(eff.CurrentSequence.motionvalues[0].Quaternion));

                                this.Effect.SetValue(this.Handle, val);

                                this.SingleValue = val;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = val.ToString();
                            }
                            break;

                        case "Ry":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                float val = MatrixMath.GetThetaY(SlimDX.Matrix.RotationQuaternion(eff.CurrentSequence.motionvalues[0].Quaternion));

                                this.Effect.SetValue(this.Handle, val);

                                this.SingleValue = val;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = val.ToString();
                            }
                            break;

                        case "Rz":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                float val = MatrixMath.GetThetaZ(SlimDX.Matrix.RotationQuaternion(eff.CurrentSequence.motionvalues[0].Quaternion));

                                this.Effect.SetValue(this.Handle, val);

                                this.SingleValue = val;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = val.ToString();
                            }
                            break;

                        case "Rxyz":
                            if (this.Desc.Columns == 3 && this.Desc.Rows == 1)
                            {
                                SlimDX.Vector3 outVector;

                                MatrixMath.GetTheta(SlimDX.Matrix.RotationQuaternion(eff.CurrentSequence.motionvalues[0].Quaternion), out outVector);
                                this.Effect.SetValue(this.Handle, outVector);

                                this.SingleValue = outVector.X;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = outVector.ToString();
                            }
                            break;

                        case "Si":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                // Scale is multiplied by 10 and alpha is passed as is, as for
                                // accessories. Example: a stored scale of 0.2 is sent as 2.0.
                                this.Effect.SetValue(this.Handle, eff.propSequence.Propdata.scale * 10f);

                                this.SingleValue = eff.propSequence.Propdata.scale * 10f;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = (eff.propSequence.Propdata.scale * 10f).ToString();

                            }
                            break;

                        case "Tr":
                            if (this.Desc.Columns == 1 && this.Desc.Rows == 1)
                            {
                                this.Effect.SetValue(this.Handle, eff.propSequence.Propdata.alpha);

                                this.SingleValue = eff.propSequence.Propdata.alpha;
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = eff.propSequence.Propdata.alpha.ToString();
                            }
                            break;

                        default:
                            // Default handling mirrors the accessory branch. An empty item gives
                            // visibility, the combined matrix, the position or scaled size; an
                            // unmatched item gives neutral values.
                            if (string.IsNullOrEmpty(this.ControlObjectItem) == true)
                            {
                                switch (this.Desc.Type)
                                {
                                    case ParameterType.Bool:
                                        this.Effect.SetValue(this.Handle, obj.Visible);
                                        break;
                                    case ParameterType.Float:
                                        if (this.Desc.Columns == 4 && this.Desc.Rows == 4)
                                        {
                                            this.Effect.SetValue(this.Handle, obj.ShadowWorldMatrix * obj.WorldMatrix);

                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = (obj.ShadowWorldMatrix * obj.WorldMatrix).ToString();
                                        }
                                        else if (this.Desc.Columns == 4)
                                        {
                                            this.Effect.SetValue(this.Handle, new SlimDX.Vector4(obj.ObjectPosition, 1.0f));

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = obj.ObjectPosition.ToString();

                                        }
                                        else if (this.Desc.Columns == 3)
                                        {
                                            this.Effect.SetValue(this.Handle, obj.ObjectPosition);

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = obj.ObjectPosition.ToString();
                                        }
                                        else if (this.Desc.Columns == 1)
                                        {
                                            this.Effect.SetValue(this.Handle, obj.Scaling * 10f);

                                            this.SingleValue = obj.Scaling * 10f;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = (obj.Scaling * 10f).ToString();

                                        }
                                        break;
                                }

                            }
                            else
                            {
                                switch (this.Desc.Type)
                                {
                                    case ParameterType.Bool:
                                        this.Effect.SetValue(this.Handle, false);
                                        break;
                                    case ParameterType.Float:
                                        if (this.Desc.Columns == 4 && this.Desc.Rows == 4)
                                        {
                                            this.Effect.SetValue(this.Handle, SlimDX.Matrix.Identity);

                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = SlimDX.Matrix.Identity.ToString();
                                        }
                                        else if (this.Desc.Columns == 4)
                                        {
                                            this.Effect.SetValue(this.Handle, SlimDX.Vector4.Zero);

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = SlimDX.Vector4.Zero.ToString();

                                        }
                                        else if (this.Desc.Columns == 3)
                                        {
                                            this.Effect.SetValue(this.Handle, SlimDX.Vector3.Zero);

                                            this.SingleValue = obj.ObjectPosition.X;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = SlimDX.Vector3.Zero.ToString();
                                        }
                                        else if (this.Desc.Columns == 1)
                                        {
                                            this.Effect.SetValue(this.Handle, 0f);

                                            this.SingleValue = obj.Scaling * 10f;
                                            if (MikuMikuEffect.Debugging == true)
                                                this.ValueString = (0).ToString();

                                        }

                                        break;
                                }
                            }
                            break;
                    }

                    //エフェクトをターゲットにした
                }
                else if (obj is Character)
                {
                    // For characters, ControlObjectItem is looked up as a bone or morph name
                    // instead of being matched against the fixed keywords. A name such as X or Si
                    // has no special meaning here and is looked up like any other name.
                    Character chara = obj as Character;
                    //キャラクタをターゲットにした
                    if (string.IsNullOrEmpty(this.ControlObjectItem) == false)
                    {
                        // Bones are checked first, so when a bone and a morph share a name the
                        // bone wins. A null FrameDic, or a name it lacks, moves on to the morph
                        // lookup.
                        if (chara.modelfile.FrameDic != null && chara.modelfile.FrameDic.ContainsKey(this.ControlObjectItem) == true)
                        {
                            //ボーン
                            switch (this.Desc.Type)
                            {
                                case ParameterType.Float:
                                    // For a bone, a float4x4 gets its CombinedMatrix, a float4
                                    // gets its Position with W = 1, and a float3 gets its
                                    // Position. A single float or a bool variable gets nothing on
                                    // this path.
                                    if (this.Desc.Columns == 4 && this.Desc.Rows == 4)
                                    {
                                        this.Effect.SetValue(this.Handle, chara.modelfile.FrameDic[this.ControlObjectItem].CombinedMatrix);

                                        if (MikuMikuEffect.Debugging == true)
                                            this.ValueString = chara.modelfile.FrameDic[this.ControlObjectItem].CombinedMatrix.ToString();
                                    }
                                    else if (this.Desc.Columns == 4)
                                    {
                                        // The float4 and float3 paths both read the bone's
                                        // Position, and SingleValue takes its X.
                                        this.Effect.SetValue(this.Handle, new SlimDX.Vector4(chara.modelfile.FrameDic[this.ControlObjectItem].Position, 1.0f));

                                        this.SingleValue = chara.modelfile.FrameDic[this.ControlObjectItem].Position.X;
                                        if (MikuMikuEffect.Debugging == true)
                                            this.ValueString = (obj.Scaling * 10f).ToString();
                                    }
                                    else if (this.Desc.Columns == 3)
                                    {
                                        this.Effect.SetValue(this.Handle, chara.modelfile.FrameDic[this.ControlObjectItem].Position);

                                        this.SingleValue = chara.modelfile.FrameDic[this.ControlObjectItem].Position.X;
                                        if (MikuMikuEffect.Debugging == true)
                                            this.ValueString = (obj.Scaling * 10f).ToString();
                                    }
                                    break;

                            }
                        }
                        else if (chara.modelfile.MorphIndexDic != null && chara.modelfile.MorphIndexDic.ContainsKey(this.ControlObjectItem) == true)
                        {
                            // A matching morph sends its current weight from
                            // CurrentSequence.morphvalues, with MorphIndexDic turning the name
                            // into an index. Example: a name mapped to index 3 sends
                            // morphvalues[3]. The shader variable's shape is not checked here. If
                            // the name is neither a bone nor a morph, nothing is written.
                            this.Effect.SetValue(this.Handle, chara.CurrentSequence.morphvalues[chara.modelfile.MorphIndexDic[this.ControlObjectItem]]);

                            this.SingleValue = chara.CurrentSequence.morphvalues[chara.modelfile.MorphIndexDic[this.ControlObjectItem]];
                            if (MikuMikuEffect.Debugging == true)
                                this.ValueString = (obj.Scaling * 10f).ToString();
                        }

                    }
                    else
                    {
                        // With no item, a character supplies its general state as the other types
                        // do. Here the bool path also refreshes ValueString.
                        switch (this.Desc.Type)
                        {
                            case ParameterType.Bool:
                                this.Effect.SetValue(this.Handle, obj.Visible);
                                if (MikuMikuEffect.Debugging == true)
                                    this.ValueString = obj.Visible.ToString();
                                break;

                            case ParameterType.Float:
                                if (this.Desc.Columns == 4 && this.Desc.Rows == 4)
                                {
                                    this.Effect.SetValue(this.Handle, obj.ShadowWorldMatrix * obj.WorldMatrix);

                                    if (MikuMikuEffect.Debugging == true)
                                        this.ValueString = (obj.ShadowWorldMatrix * obj.WorldMatrix).ToString();
                                }
                                else if (this.Desc.Columns == 4)
                                {
                                    this.Effect.SetValue(this.Handle, new SlimDX.Vector4(obj.ObjectPosition, 1.0f));

                                    this.SingleValue = obj.ObjectPosition.X;
                                    if (MikuMikuEffect.Debugging == true)
                                        this.ValueString = obj.ObjectPosition.ToString();

                                }
                                else if (this.Desc.Columns == 3)
                                {
                                    this.Effect.SetValue(this.Handle, obj.ObjectPosition);

                                    this.SingleValue = obj.ObjectPosition.X;
                                    if (MikuMikuEffect.Debugging == true)
                                        this.ValueString = obj.ObjectPosition.ToString();
                                }
                                else if (this.Desc.Columns == 1)
                                {
                                    // A single float gets Scaling as is, not multiplied by 10.
                                    // Example: Scaling 0.5 reaches the shader as 0.5, where an
                                    // accessory with no item would send 5.0.
                                    this.Effect.SetValue(this.Handle, obj.Scaling);

                                    this.SingleValue = obj.Scaling;
                                    if (MikuMikuEffect.Debugging == true)
                                        this.ValueString = obj.Scaling.ToString();

                                }
                                break;

                        }
                    }
                }
            }
            else
            {
                //各項目を空で埋める

                switch (this.Desc.Type)
                {
                    // With no target resolved, a bool gets false, and SingleValue is not touched
                    // anywhere in this fill, so it keeps its previous value.
                    case ParameterType.Bool:
                        this.Effect.SetValue(this.Handle, false);

                        if (MikuMikuEffect.Debugging == true)
                            this.ValueString = false.ToString();

                        break;
                    case ParameterType.Float:
                        if (this.Desc.Columns == 4 && this.Desc.Rows == 4)
                        {
                            // The identity matrix leaves any point it multiplies unchanged.
                            this.Effect.SetValue(this.Handle, SlimDX.Matrix.Identity);

                            if (MikuMikuEffect.Debugging == true)
                                this.ValueString = SlimDX.Matrix.Identity.ToString();
                        }
                        else if (this.Desc.Columns == 4)
                        {
                            // The float4 gets (0, 0, 0, 1), a point at the origin, instead of the
                            // all-zero vector used for unrecognised items.
                            this.Effect.SetValue(this.Handle, new SlimDX.Vector4(0f, 0f, 0f, 1.0f));

                            if (MikuMikuEffect.Debugging == true)
                                this.ValueString = new SlimDX.Vector4(0f, 0f, 0f, 1.0f).ToString();

                        }
                        else if (this.Desc.Columns == 3)
                        {
                            this.Effect.SetValue(this.Handle, SlimDX.Vector3.Zero);

                            if (MikuMikuEffect.Debugging == true)
                                this.ValueString = SlimDX.Vector3.Zero.ToString();
                        }
                        else if (this.Desc.Columns == 1)
                        {
                            this.Effect.SetValue(this.Handle, 0f);
                            if (MikuMikuEffect.Debugging == true)
                                this.ValueString = (0f).ToString();

                        }
                        break;
                }
            }
        }

        /// <summary>
        /// テキスト取得
        /// </summary>
        /// <param name="desc">エフェクトパラメーター情報</param>
        /// <param name="text">テキスト</param>
        protected override void GetParameter(ParameterDescription desc, string text)
        {
            // Annotation names are matched after lowercasing and trimming, so " Name " and "NAME"
            // both set ControlObjectName. The text itself is stored unchanged, which matters
            // because the file-name match in Update is case-sensitive. Annotations with other
            // names are ignored, and a repeated name keeps the last text passed in.
            switch (desc.Name.ToLower().Trim())
            {
                case "name":
                    this.ControlObjectName = text;
                    break;
                case "item":
                    this.ControlObjectItem = text;
                    break;
            }
        }
    }
}
