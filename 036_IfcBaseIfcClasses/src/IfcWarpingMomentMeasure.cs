/*
 * Wraps a nullable double as a distinct value type, with implicit conversions to and from double?
 * for direct assignment.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcWarpingMomentMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcWarpingMomentMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcWarpingMomentMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcWarpingMomentMeasure(double? netValue)
		{
			return new IfcWarpingMomentMeasure(netValue);
		}

		/// <summary>
		/// Convert.ToString follows the current culture and maps null to "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
