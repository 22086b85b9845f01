/*
 * Keeps a list of effect property keys and produces the state at any time position. Seek finds a
 * key index for the frame and clones that key into Propdata. SetValueProperty then overwrites
 * scale, alpha and each parameter with values blended toward the next key. The reset methods
 * rebuild the list as a single default key, and both they and GetDefaultFrame use whatever
 * UIParameters holds at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;

namespace MikuMikuMoving
{
    class EffectPropertySequence : PropertySequence<EffectPropertyData>
    {
        /// <summary>
        /// Read each time a default or reset key is built, so keys built before an assignment
        /// received the earlier value.
        /// </summary>
        public List<EffectParameterUI> UIParameters;

        public EffectPropertySequence() : base(FrameItemType.EffectProperty)
        { }

        public override FrameData GetDefaultFrame(string name, int stageid, long frame)
        {
            // The first argument is -1 here, while the reset methods pass the model id of the
            // current first key in that position; name, stageid and frame are not used.
            return new EffectPropertyData(-1, 0, true, false, false, 1, 1, UIParameters);
        }
        public void SetUIParameters(List<EffectParameterUI> uiparams)
        {
            UIParameters = uiparams;
        }
        public override void ClearFrames()
        {
            // Read before clearing so the first key's model id survives the reset; the list must
            // hold at least one key on entry.
            int id = propdatalist[0].ModelID;
            propdatalist.Clear();
            // Same arguments as GetDefaultFrame except the carried-over id, leaving exactly one
            // key in the list.
            propdatalist.Add(new EffectPropertyData(id, 0, true, false, false, 1, 1, UIParameters));
        }
        public override void ClearFrames(int boneindex, int stageid)
        {
            // Both arguments are ignored and the whole sequence is reset as in ClearFrames().
            ClearFrames();
        }
        public override void ClearAllData()
        {
            // Captured before base.ClearAllData runs, so the id comes from the list as it was on
            // entry.
            int id = propdatalist[0].ModelID;
            base.ClearAllData();
            propdatalist.Clear();
            propdatalist.Add(new EffectPropertyData(id, 0, true, false, false, 1, 1, UIParameters));
        }
        public override void Seek(double frame)
        {
            // The key index is found with the frame truncated to long, while the fractional frame
            // is kept for the blend factor.
            int idx = Sequencer.GetFrameNumber(propdatalist, (long)frame);
            // Propdata starts as a clone of that key, so any field SetValueProperty does not write
            // keeps the key's value.
            Propdata = (EffectPropertyData)propdatalist[idx].Clone();
            SetValueProperty(frame, idx);
            Position = frame;
        }
        /// <summary>
        /// Blends key idx toward key idx+1 when a next key exists, otherwise copies key idx. The
        /// parameter lists of both keys and of Propdata are walked by the same index, so they must
        /// match in length and order.
        /// </summary>
        private void SetValueProperty(double frame, int idx)
        {
            float factor;
            if (idx + 1 < propdatalist.Count)
            {
                // Fraction of the way from key idx to key idx+1. For example, keys at frames 10
                // and 20 with frame 15 give 0.5.
                factor = (float)(frame - propdatalist[idx].frameNumber) / (propdatalist[idx + 1].frameNumber - propdatalist[idx].frameNumber);

                Propdata.scale = propdatalist[idx].scale + (propdatalist[idx + 1].scale - propdatalist[idx].scale) * factor;
                Propdata.alpha = propdatalist[idx].alpha + (propdatalist[idx + 1].alpha - propdatalist[idx].alpha) * factor;

                for (int i = 0; i < propdatalist[idx].parameters.Count; i++)
                {
                    ParamValueType type = propdatalist[idx].parameters[i].ValueType;
                    switch (type)
                    {
                        case ParamValueType.Int:
                            int a = propdatalist[idx].parameters[i].GetValue<int>();
                            int b = propdatalist[idx + 1].parameters[i].GetValue<int>();
                            // The product is cast to int, which truncates toward zero: a=0, b=3,
                            // factor 0.5 gives 1, and a=3, b=0 gives 3 + (-1) = 2.
                            Propdata.parameters[i].SetValue<int>(a + (int)((b - a) * factor));
                            break;
                        case ParamValueType.Float:
                            float c = propdatalist[idx].parameters[i].GetValue<float>();
                            float d = propdatalist[idx + 1].parameters[i].GetValue<float>();
                            Propdata.parameters[i].SetValue<float>(c + (d - c) * factor);
                            break;
                        case ParamValueType.Float2:
                            Vector2 e = propdatalist[idx].parameters[i].GetValue<Vector2>();
                            Vector2 f = propdatalist[idx + 1].parameters[i].GetValue<Vector2>();
                            Propdata.parameters[i].SetValue<Vector2>(e + (f - e) * factor);
                            break;
                        case ParamValueType.Float3:
                            Vector3 g = propdatalist[idx].parameters[i].GetValue<Vector3>();
                            Vector3 h = propdatalist[idx + 1].parameters[i].GetValue<Vector3>();
                            Propdata.parameters[i].SetValue<Vector3>(g + (h - g) * factor);
                            break;
                        case ParamValueType.Float4:
                            Vector4 j = propdatalist[idx].parameters[i].GetValue<Vector4>();
                            Vector4 k = propdatalist[idx + 1].parameters[i].GetValue<Vector4>();
                            Propdata.parameters[i].SetValue<Vector4>(j + (k - j) * factor);
                            break;
                        // Booleans and strings do not blend; they hold key idx's value until the
                        // next key is reached.
                        case ParamValueType.Boolean:
                            Propdata.parameters[i].SetValue<bool>(propdatalist[idx].parameters[i].GetValue<bool>());
                            break;
                        case ParamValueType.String:
                            Propdata.parameters[i].SetValue<string>(propdatalist[idx].parameters[i].GetValue<string>());
                            break;
                        // Other value types are not written here.
                        default:
                            break;
                    }
                }
            }
            else
            {
                // There is no next key to blend toward, so each value is copied from key idx.
                Propdata.scale = propdatalist[idx].scale;
                Propdata.alpha = propdatalist[idx].alpha;
                for (int i = 0; i < propdatalist[idx].parameters.Count; i++)
                {
                    ParamValueType type = propdatalist[idx].parameters[i].ValueType;
                    switch (type)
                    {
                        case ParamValueType.Int:
                            Propdata.parameters[i].SetValue<int>(propdatalist[idx].parameters[i].GetValue<int>());
                            break;
                        case ParamValueType.Float:
                            Propdata.parameters[i].SetValue<float>(propdatalist[idx].parameters[i].GetValue<float>());
                            break;
                        case ParamValueType.Float2:
                           Propdata.parameters[i].SetValue<Vector2>(propdatalist[idx].parameters[i].GetValue<Vector2>());
                            break;
                        case ParamValueType.Float3:
                            Propdata.parameters[i].SetValue<Vector3>(propdatalist[idx].parameters[i].GetValue<Vector3>());
                            break;
                        case ParamValueType.Float4:
                            Propdata.parameters[i].SetValue<Vector4>(propdatalist[idx].parameters[i].GetValue<Vector4>());
                            break;
                        
                        case ParamValueType.Boolean:
                            Propdata.parameters[i].SetValue<bool>(propdatalist[idx].parameters[i].GetValue<bool>());
                            break;
                        case ParamValueType.String:
                           Propdata.parameters[i].SetValue<string>(propdatalist[idx].parameters[i].GetValue<string>());
                            break;
                        default:
                            break;
                    }
                }
                
            }
        }
        
    }
}
