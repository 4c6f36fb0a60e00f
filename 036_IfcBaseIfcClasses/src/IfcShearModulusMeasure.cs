/*
 * Wraps a nullable double as a separate value type, with implicit conversions to and from double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcShearModulusMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcShearModulusMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcShearModulusMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcShearModulusMeasure(double? netValue)
		{
			return new IfcShearModulusMeasure(netValue);
		}

		/// <summary>
		/// Output follows the current culture, so 3.5 may print as "3,5"; null prints as an empty
		/// string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
