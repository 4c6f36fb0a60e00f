/*
 * Wraps a nullable double and also serves as IfcAppliedValueSelect and four other interfaces,
 * converting implicitly to and from double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcRatioMeasure : IValueStruct, IfcAppliedValueSelect, ISelectBoth, IfcMeasureValue, IfcSizeSelect, ISelectValueType
	{
        private double? value;

		public IfcRatioMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcRatioMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcRatioMeasure(double? netValue)
		{
			return new IfcRatioMeasure(netValue);
		}

		/// <summary>
		/// Uses the current culture, so 0.25 may print as "0,25"; null prints as "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
