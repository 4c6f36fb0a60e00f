/*
 * Wraps a nullable double as a distinct value type, with implicit conversions to and from double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPowerMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcPowerMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPowerMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Boxing an empty double? yields null, so callers must handle a null result.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPowerMeasure(double? netValue)
		{
			return new IfcPowerMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
