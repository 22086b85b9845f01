/*
 * Publishes a time value to the effect once per frame through UpdateFrame, while the per-object
 * Update is left empty, so drawing each model adds no work. SyncInEditMode picks the source: the
 * render panel's CurrentTime, or SystemController.PlayTime.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class CurrentTimeParameter : TimeParameter
    {
        public CurrentTimeParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
        }

        public override void UpdateFrame(RenderData renderdata)
        {
            // Once FrameUpdated is true, later calls in the same frame do nothing.
            if (!FrameUpdated)
            {
                if (this.SyncInEditMode)
                {
                    this.Effect.SetValue(Handle, (float)renderdata.renderpanel.CurrentTime);
                    // SingleValue mirrors the float that was just uploaded.
                    this.SingleValue = (float)renderdata.renderpanel.CurrentTime;
                    if (MikuMikuEffect.Debugging)
                        this.ValueString = renderdata.renderpanel.CurrentTime.ToString();
                }
                else
                {
                    this.Effect.SetValue(Handle, SystemController.PlayTime);
                    this.SingleValue = SystemController.PlayTime;
                    if (MikuMikuEffect.Debugging)
                        this.ValueString = SystemController.PlayTime.ToString();
                }
                this.FrameUpdated = true;
            }
        }
    }
}
