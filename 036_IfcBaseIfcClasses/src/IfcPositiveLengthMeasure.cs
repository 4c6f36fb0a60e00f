/*
 * Holds a nullable double as a distinct value type and implements six interfaces, so it can be
 * passed wherever any of them is accepted.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPositiveLengthMeasure : IValueStruct, IfcHatchLineDistanceSelect, ISelectBoth, IfcMeasureValue, IfcSizeSelect, ISelectValueType
	{
		private double? value;

		/// <summary>
		/// The argument is stored as given; the constructor neither checks nor changes it.
		/// </summary>
		public IfcPositiveLengthMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPositiveLengthMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPositiveLengthMeasure(double? netValue)
		{
			return new IfcPositiveLengthMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
