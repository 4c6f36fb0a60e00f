/*
 * Wraps a nullable double as a distinct value type, with implicit conversions both ways so that
 * plain numbers can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPHMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcPHMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPHMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPHMeasure(double? netValue)
		{
			return new IfcPHMeasure(netValue);
		}

		/// <summary>
		/// Uses the current culture, so 7.5 may print as "7,5"; null prints as an empty string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
