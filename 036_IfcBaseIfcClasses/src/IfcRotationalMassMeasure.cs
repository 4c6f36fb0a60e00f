/*
 * Nullable double wrapper with implicit conversions both ways, so a double? can be assigned and
 * read back without an explicit cast.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcRotationalMassMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcRotationalMassMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcRotationalMassMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// A default instance returns null here, since an empty double? boxes to null.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcRotationalMassMeasure(double? netValue)
		{
			return new IfcRotationalMassMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
