/*
 * Wraps a nullable double as a separate value type, so that values of different measures cannot be
 * mixed without a conversion through double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPlanarForceMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcPlanarForceMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPlanarForceMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPlanarForceMeasure(double? netValue)
		{
			return new IfcPlanarForceMeasure(netValue);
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
