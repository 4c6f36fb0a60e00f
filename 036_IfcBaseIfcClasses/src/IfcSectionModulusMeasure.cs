/*
 * Wraps a nullable double as a distinct value type, with implicit conversions to and from double?
 * so that plain numbers can be used.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSectionModulusMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcSectionModulusMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSectionModulusMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSectionModulusMeasure(double? netValue)
		{
			return new IfcSectionModulusMeasure(netValue);
		}

		/// <summary>
		/// Uses the current culture for formatting and returns an empty string when the value is
		/// null.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
