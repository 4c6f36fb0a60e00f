/*
 * Nullable double wrapper with implicit conversions to and from double?, so it can be assigned
 * from a plain number.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTimeMeasure : IValueStruct, IfcMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcTimeMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcTimeMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// A default instance returns null, since an empty double? boxes to null.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTimeMeasure(double? netValue)
		{
			return new IfcTimeMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
