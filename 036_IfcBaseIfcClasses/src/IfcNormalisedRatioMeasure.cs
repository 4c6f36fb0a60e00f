/*
 * Holds a nullable double as a distinct value type that can stand in for any of the six interfaces
 * it lists, with implicit conversions to and from double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcNormalisedRatioMeasure : IValueStruct, IfcColourOrFactor, ISelectBoth, IfcMeasureValue, IfcSizeSelect, ISelectValueType
	{
		private double? value;

		public IfcNormalisedRatioMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcNormalisedRatioMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// A default instance holds null, and boxing an empty double? gives null rather than a
		/// boxed zero.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcNormalisedRatioMeasure(double? netValue)
		{
			return new IfcNormalisedRatioMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
