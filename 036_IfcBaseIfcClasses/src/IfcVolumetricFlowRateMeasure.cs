/*
 * Wraps a nullable double as a distinct value type, with implicit conversions to and from double?
 * so that numbers can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcVolumetricFlowRateMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcVolumetricFlowRateMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcVolumetricFlowRateMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcVolumetricFlowRateMeasure(double? netValue)
		{
			return new IfcVolumetricFlowRateMeasure(netValue);
		}

		/// <summary>
		/// Formats with the current culture, so 0.5 may show as "0,5"; null yields an empty string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
