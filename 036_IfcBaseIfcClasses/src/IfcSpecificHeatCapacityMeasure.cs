/*
 * Wraps a nullable double as its own value type, with implicit conversions to and from double? so
 * that plain numbers can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSpecificHeatCapacityMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcSpecificHeatCapacityMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSpecificHeatCapacityMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSpecificHeatCapacityMeasure(double? netValue)
		{
			return new IfcSpecificHeatCapacityMeasure(netValue);
		}

		/// <summary>
		/// Uses the current culture, so 4.5 may show as "4,5"; a null value gives an empty string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
