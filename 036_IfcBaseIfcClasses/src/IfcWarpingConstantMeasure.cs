/*
 * Wraps a nullable double as its own value type, converting implicitly both ways so that double?
 * values can be used directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcWarpingConstantMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcWarpingConstantMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcWarpingConstantMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Returns null, not a boxed zero, for a default instance.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcWarpingConstantMeasure(double? netValue)
		{
			return new IfcWarpingConstantMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
