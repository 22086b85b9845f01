/*
 * Shared base for time parameters. It sets the Time semantic and reads a boolean SyncInEditMode
 * annotation, matched case-insensitively after trimming, which subclasses use to pick their time
 * source.
 */
using System;
using SlimDX.Direct3D9;
namespace MikuMikuMoving
{
    abstract class TimeParameter : MMEParameter
    {
        public bool SyncInEditMode { get; protected set; }
        public TimeParameter(Effect effect, EffectHandle handle, ParameterDescription desc)
            : base(effect, handle, desc)
        {
            this.SemanticType = MME_SemanticType.Time;
        }

        protected override void GetParameter(ParameterDescription desc, bool val)
        {
            string nm = desc.Name.ToLower().Trim();
            if (nm.Equals("syncineditmode"))
            {
                SyncInEditMode = val;
            }
        }
    }
}
