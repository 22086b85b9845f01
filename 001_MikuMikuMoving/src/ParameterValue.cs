/*
 * Serializable holder pairing a ParamValueType with a boxed value. Clone passes the same object
 * reference to the copy. Both SetValue overloads ignore null, so a value can be replaced but never
 * cleared, and GetValue<T> throws InvalidCastException when the boxed type differs, e.g. an int
 * read as float.
 */
using System;

namespace MikuMikuMoving
{
    /// <summary>
    /// パラメータの値を管理するクラス
    /// </summary>
    [Serializable]
    class ParameterValue
    {
        public ParamValueType ValueType { get; protected set; }
        private object Value;

        public ParameterValue(ParamValueType _type, object _value)
        {
            ValueType = _type;
            Value = _value;
        }

        public ParameterValue Clone()
        {
            return new ParameterValue(ValueType, Value);
        }

        public void SetValue<Type>(Type value)
        {
            if (value == null) return;
            Value = value;
        }

        public void SetValue(object value)
        {
            if (value == null) return;
            Value = value;
        }

        public Type GetValue<Type>()
        {
            return (Type)Value;
        }

        public object GetValue()
        {
            return Value;
        }
    }
}
