/*
 * Extends the accessory keyframe with a list of effect parameter values. The full constructor
 * seeds one ParameterValue per UI parameter from that parameter's value type and default value.
 * Clone calls the same constructor with no UI list and then clones each existing parameter, so the
 * copy carries the current values instead of defaults. A key built with the empty constructor, or
 * without UI parameters, keeps parameters as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MikuMikuMoving
{
    [Serializable]
    class EffectPropertyData : AccessoryPropertyData
    {
        public List<ParameterValue> parameters = null;

        public EffectPropertyData()
            : base()
        {
            ModelID = -1;
            relatedList = new RelatedData[1];
            relatedList[0].ExternalParentKey = -1;
            relatedList[0].RelatedBoneID = -1;
            relatedList[0].RelatedModelID = -1;
            relatedList[0].Interpol = false;
        }

        /// <summary>
        /// キーフレーム情報を初期化
        /// </summary>
        /// <param name="_frameNumber"></param>
        /// <param name="_visible"></param>
        public EffectPropertyData(int _modelid, long _frameNumber, bool _visible, bool _addblending, bool _shadow, float _scaling, float _alpha, List<EffectParameterUI> uiparams)
            : base(_modelid, _frameNumber, _visible, _addblending, _shadow, _scaling, _alpha)
        {
            // The base constructor already built a one-entry relatedList; it is replaced here by a
            // new one with the same -1 and false values.
            relatedList = new RelatedData[1];
            relatedList[0].ExternalParentKey = -1;
            relatedList[0].RelatedBoneID = -1;
            relatedList[0].RelatedModelID = -1;
            relatedList[0].Interpol = false;
            // A null list leaves parameters null; an empty list gives an empty one.
            if (uiparams != null){
                parameters = new List<ParameterValue>(uiparams.Count);
                for (int i = 0; i < uiparams.Count; i++)
                {
                    parameters.Add(new ParameterValue(uiparams[i].ValueType, uiparams[i].DefaultValue));
                }
            }
        }

        public override PropertyData Clone()
        {
            // Passing null skips the default-value setup; the current parameter values are copied
            // below instead.
            EffectPropertyData data = new EffectPropertyData(ModelID, frameNumber, visible, addBlending, shadow, scale, alpha, null);
            data.relatedList[0].ExternalParentKey = relatedList[0].ExternalParentKey;
            data.relatedList[0].RelatedBoneID = relatedList[0].RelatedBoneID;
            data.relatedList[0].RelatedModelID = relatedList[0].RelatedModelID;
            data.relatedList[0].Interpol = relatedList[0].Interpol;
            data.Selected = Selected;

            // When parameters is null here, it stays null in the copy.
            if (parameters != null)
            {
                data.parameters = new List<ParameterValue>(parameters.Count);
                foreach (var param in parameters) {
                    data.parameters.Add(param.Clone());
                }
            }

            return data;
        }

        public override FrameData FrameDataClone()
        {
            return Clone();
        }
    }
}
