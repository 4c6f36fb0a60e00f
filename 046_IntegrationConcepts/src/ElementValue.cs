/*
 * Wraps one raw value with an optional unit, which defaults to UnitTypes.Undefined, and exposes it
 * as text and as an emptiness check.
 */
namespace Integration.Concepts
{
    using System;
    using System.Diagnostics;

    using Infrastructure.Data;
    using Infrastructure.Units;

    [DebuggerDisplay("ElementValue: {Value}, UnitType: {UnitType}")]
    public sealed class ElementValue
    {
        public ElementValue(object value) : this(value, UnitTypes.Undefined)
        {
        }

        public ElementValue(object value, UnitTypes unitType)
        {
            // Nesting is rejected so Value always holds the raw value, never another wrapper.
            var typeIsInvalid = value is ElementValue;

            if (typeIsInvalid)
                throw new ArgumentException("Invalid type. Cannot set ElementValue.Value to an instance of ElementValue");

            Value = value;
            UnitType = unitType;
        }

        public object Value { get; }

        public UnitTypes UnitType { get; }

        /// <summary>
        /// Convert.ToString gives an empty string for a null Value, as in Empty.
        /// </summary>
        public string StringValue => Convert.ToString(Value);

        public bool IsEmpty => DBUtil.IsValueEmpty(Value);

        public static ElementValue Empty { get; } = new ElementValue(null);
    }
}
