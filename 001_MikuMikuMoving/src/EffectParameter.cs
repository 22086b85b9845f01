/*
 * Holds a parameter's name and value type; both are set by the two-argument constructor or by
 * subclasses, and the parameterless one leaves Name null and ValueType None.
 */
using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// エフェクトのアノテーションに対応したパラメータクラス
    /// </summary>
    class EffectParameter
    {
        public string Name { get; protected set; }

        public ParamValueType ValueType { get; protected set; } = ParamValueType.None;

        public EffectParameter() { }

        public EffectParameter(string _name, ParamValueType _type)
        {
            this.Name = _name;
            this.ValueType = _type;
        }
    }
}
