/*
 * When ColorObject is Light, sets a shader colour parameter from the second light, entry 1;
 * otherwise it leaves the parameter untouched. Character models receive lightDiffuse[1] and all
 * other models receive lightAmbient[1], as a Color3 for a three-column parameter or a Color4 for a
 * four-column one. While debugging, ValueString records whichever colour was chosen.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class DiffuseColorParameter1 : ColorParameter
    {
        public DiffuseColorParameter1(Effect effect, EffectHandle handle, ParameterDescription desc) : base(effect, handle, desc)
        {
            ColorType = MME_ColorType.Diffuse;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            switch (ColorObject)
            {
                case MME_ColorObject.Light:
                    // The model type picks the array: only Character reads the diffuse light list,
                    // and accessories and other objects get the ambient one.
                    if (model is Character)
                    {
                        if (Desc.Columns == 3)
                        {
                            Effect.SetValue(Handle, renderdata.renderpanel.lightDiffuse[1]);
                        }
                        else if (Desc.Columns == 4)
                        {
                            Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightDiffuse[1]));
                        }
                        if (MikuMikuEffect.Debugging)
                        {
                            ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightDiffuse[1]);
                        }
                    }
                    else
                    {
                        if (Desc.Columns == 3)
                        {
                            Effect.SetValue(Handle, renderdata.renderpanel.lightAmbient[1]);
                        }
                        else if (Desc.Columns == 4)
                        {
                            Effect.SetValue(Handle, new SlimDX.Color4(renderdata.renderpanel.lightAmbient[1]));
                        }
                        if (MikuMikuEffect.Debugging)
                        {
                            ValueString = MikuMikuEffect.GetValueString(renderdata.renderpanel.lightAmbient[1]);
                        }
                    }
                    // SingleValue always reads the diffuse red of entry 1, even when the ambient
                    // colour was the one sent.
                    SingleValue = renderdata.renderpanel.lightDiffuse[1].Red;
                    break;
            }
        }
    }
}
