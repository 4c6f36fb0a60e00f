/*
 * Nullable double wrapper with implicit conversions to and from double?, so a plain number can be
 * assigned where this type is expected.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcThermalExpansionCoefficientMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcThermalExpansionCoefficientMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcThermalExpansionCoefficientMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Returns null rather than a boxed zero when the value was never set.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcThermalExpansionCoefficientMeasure(double? netValue)
		{
			return new IfcThermalExpansionCoefficientMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
