/*
 * Publishes a per-frame time step to the effect from UpdateFrame, once per frame, with Update left
 * empty. With SyncInEditMode it uses the render panel's CurrentElapsedTime; otherwise it computes
 * the step from two tick counts.
 */
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    class ElapsedTimeParameter : TimeParameter
    {
        public ElapsedTimeParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
        }

        public override void Update(ModelObject parentEffect, ModelObject model, RenderData renderdata, PmxMaterial mat)
        {
        }

        public override void UpdateFrame(RenderData renderdata)
        {
            if (!FrameUpdated)
            {
                if (this.SyncInEditMode)
                {
                    this.Effect.SetValue(Handle, (float)renderdata.renderpanel.CurrentElapsedTime);
                    if (MikuMikuEffect.Debugging)
                        this.ValueString = renderdata.renderpanel.CurrentElapsedTime.ToString();
                }
                else
                {
                    // The tick difference divided by Stopwatch.Frequency gives seconds: with a
                    // Frequency of 10,000,000 and a gap of 166,667 ticks, dif is about 0.0167.
                    float dif = (float)(renderdata.renderpanel.currentTime - renderdata.renderpanel.previousTime) / (float)System.Diagnostics.Stopwatch.Frequency;
                    this.Effect.SetValue(Handle, dif);
                    this.SingleValue = dif;
                    if (MikuMikuEffect.Debugging)
                        this.ValueString = dif.ToString();
                }
                // Set after either branch, so a second call in the same frame returns at once.
                this.FrameUpdated = true;
            }
        }
    }
}
