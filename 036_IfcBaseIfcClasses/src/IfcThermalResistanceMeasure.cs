/*
 * Wraps a nullable double as its own value type, converting implicitly both ways so that double?
 * values can be used directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcThermalResistanceMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcThermalResistanceMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcThermalResistanceMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcThermalResistanceMeasure(double? netValue)
		{
			return new IfcThermalResistanceMeasure(netValue);
		}

		/// <summary>
		/// Uses the current culture, so 1.5 may show as "1,5"; a null value gives an empty string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
