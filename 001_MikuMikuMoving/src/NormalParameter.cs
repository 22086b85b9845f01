/*
 * A parameter with no special semantic whose value comes from UpdateShared. Update refreshes it on
 * every call. UpdateFrame refreshes it only while FrameUpdated is false and then sets that flag.
 */
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class NormalParameter : MMEParameter
    {
        public NormalParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.None;
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
            UpdateShared();
        }

        public override void UpdateFrame(RenderData renderdata)
        {
            if (!FrameUpdated)
            {
                UpdateShared();
                FrameUpdated = true;
            }
        }
    }
}
