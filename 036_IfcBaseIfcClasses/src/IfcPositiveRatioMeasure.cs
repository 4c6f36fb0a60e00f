/*
 * Nullable double wrapper that implements five interfaces and converts implicitly both ways, so a
 * plain double? can be assigned to it.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPositiveRatioMeasure : IValueStruct, IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType
	{
		private double? value;

		public IfcPositiveRatioMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPositiveRatioMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPositiveRatioMeasure(double? netValue)
		{
			return new IfcPositiveRatioMeasure(netValue);
		}

		/// <summary>
		/// Output follows the current culture, so 1.25 may appear as "1,25"; a null value gives "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
