/*
 * Nullable double wrapper with implicit conversions both ways, so a double? can be assigned and
 * read back without a cast.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSoundPressureMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcSoundPressureMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSoundPressureMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Returns the boxed value, which is null when nothing was set.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSoundPressureMeasure(double? netValue)
		{
			return new IfcSoundPressureMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
