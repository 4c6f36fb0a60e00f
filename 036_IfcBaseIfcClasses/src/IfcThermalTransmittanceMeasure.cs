/*
 * Wraps a nullable double as a distinct value type, with implicit conversions to and from double?
 * for direct assignment.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcThermalTransmittanceMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcThermalTransmittanceMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcThermalTransmittanceMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Boxing the stored double? gives null when no value is set.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcThermalTransmittanceMeasure(double? netValue)
		{
			return new IfcThermalTransmittanceMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
