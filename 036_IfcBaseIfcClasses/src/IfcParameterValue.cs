/*
 * Holds a nullable double that can also be passed where IfcTrimmingSelect is accepted, and
 * converts implicitly to and from double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcParameterValue : IValueStruct, IfcMeasureValue, ISelectBoth, IfcTrimmingSelect
	{
		private double? value;

		public IfcParameterValue(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcParameterValue ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Boxes the stored double?, so an unset value comes back as null, not 0.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcParameterValue(double? netValue)
		{
			return new IfcParameterValue(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
