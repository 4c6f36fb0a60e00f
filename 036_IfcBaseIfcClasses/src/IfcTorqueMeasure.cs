/*
 * Wraps a nullable double as a distinct value type, converting implicitly both ways for direct
 * assignment.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTorqueMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcTorqueMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcTorqueMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Returns the boxed double?, which is null when nothing was stored.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTorqueMeasure(double? netValue)
		{
			return new IfcTorqueMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
