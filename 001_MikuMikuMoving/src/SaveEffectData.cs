/*
 * Holds a main-screen flag, on by default, and a list of offscreen target data that the
 * constructor creates empty rather than null.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
    class SaveEffectData
    {
        public bool ApplyMainScreen;
        public List<OffscreenTargetData> OffscreenEffectList;

        public SaveEffectData()
        {
            this.ApplyMainScreen = true;
            this.OffscreenEffectList = new List<OffscreenTargetData>();
        }
    }
}
