/*
 * Wraps a nullable double as its own value type, converting implicitly both ways so that numbers
 * can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSolidAngleMeasure : IValueStruct, IfcMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcSolidAngleMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSolidAngleMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// An empty double? boxes to null, so a default instance returns null.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSolidAngleMeasure(double? netValue)
		{
			return new IfcSolidAngleMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
