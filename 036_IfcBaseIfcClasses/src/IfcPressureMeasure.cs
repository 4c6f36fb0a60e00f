/*
 * Wraps a nullable double as a separate value type, with implicit conversions both ways for direct
 * assignment.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPressureMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcPressureMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPressureMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPressureMeasure(double? netValue)
		{
			return new IfcPressureMeasure(netValue);
		}

		/// <summary>
		/// Formats with the current culture; null becomes an empty string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
