/*
 * Wraps a nullable double as a distinct value type, with implicit conversions both ways for direct
 * assignment and reading.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcThermalConductivityMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcThermalConductivityMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcThermalConductivityMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcThermalConductivityMeasure(double? netValue)
		{
			return new IfcThermalConductivityMeasure(netValue);
		}

		/// <summary>
		/// Formatting follows the current culture, so 0.75 may print as "0,75"; null prints as "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
