/*
 * Nullable double wrapper that can also be used as an IfcOrientationSelect; the implicit
 * conversions let a double? be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPlaneAngleMeasure : IValueStruct, IfcMeasureValue, ISelectBoth, IfcOrientationSelect
	{
		private double? value;

		public IfcPlaneAngleMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPlaneAngleMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		/// <summary>
		/// A round trip through this operator and back returns the same double?, null included.
		/// </summary>
		public static implicit operator IfcPlaneAngleMeasure(double? netValue)
		{
			return new IfcPlaneAngleMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
