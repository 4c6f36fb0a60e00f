/*
 * Wraps a nullable double as its own value type, with implicit conversions both ways so that plain
 * numbers can be assigned and read back directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcThermodynamicTemperatureMeasure : IValueStruct, IfcMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcThermodynamicTemperatureMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcThermodynamicTemperatureMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcThermodynamicTemperatureMeasure(double? netValue)
		{
			return new IfcThermodynamicTemperatureMeasure(netValue);
		}

		/// <summary>
		/// Convert.ToString formats with the current culture and turns null into an empty string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
