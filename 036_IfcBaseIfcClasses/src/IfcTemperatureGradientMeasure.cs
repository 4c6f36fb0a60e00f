/*
 * Wraps a nullable double as a distinct value type, with implicit conversions both ways so that
 * plain double? values can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTemperatureGradientMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcTemperatureGradientMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcTemperatureGradientMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// An unset value boxes to null rather than zero.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTemperatureGradientMeasure(double? netValue)
		{
			return new IfcTemperatureGradientMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
