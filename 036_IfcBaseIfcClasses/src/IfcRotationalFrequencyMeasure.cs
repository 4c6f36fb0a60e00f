/*
 * Wraps a nullable double as a distinct value type, with implicit conversions to and from double?
 * so that numbers can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcRotationalFrequencyMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcRotationalFrequencyMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcRotationalFrequencyMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcRotationalFrequencyMeasure(double? netValue)
		{
			return new IfcRotationalFrequencyMeasure(netValue);
		}

		/// <summary>
		/// Convert.ToString follows the current culture and returns an empty string for null.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
