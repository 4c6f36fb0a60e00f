/*
 * Nullable double wrapper with implicit conversions both ways, so a double? can be assigned and
 * read back without a cast.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcVolumeMeasure : IValueStruct, IfcMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcVolumeMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcVolumeMeasure ifcValue)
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

		public static implicit operator IfcVolumeMeasure(double? netValue)
		{
			return new IfcVolumeMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
