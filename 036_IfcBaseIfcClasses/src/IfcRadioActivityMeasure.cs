/*
 * Holds a nullable double as a distinct value type that can be passed as either interface it lists
 * beyond IValueStruct, with implicit conversions both ways.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcRadioActivityMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcRadioActivityMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcRadioActivityMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Returns the boxed double?, which is null when no value was set.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcRadioActivityMeasure(double? netValue)
		{
			return new IfcRadioActivityMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
