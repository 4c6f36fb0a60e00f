/*
 * Wraps a nullable double as its own value type, converting implicitly to and from double? for
 * direct assignment and reading.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcRotationalStiffnessMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcRotationalStiffnessMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcRotationalStiffnessMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcRotationalStiffnessMeasure(double? netValue)
		{
			return new IfcRotationalStiffnessMeasure(netValue);
		}

		/// <summary>
		/// Formatting depends on the current culture, so 2.5 may show as "2,5"; null shows as "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
