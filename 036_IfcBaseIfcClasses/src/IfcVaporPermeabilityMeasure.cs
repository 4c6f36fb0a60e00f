/*
 * Wraps a nullable double as its own value type, with implicit conversions to and from double? so
 * that plain numbers can be used.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcVaporPermeabilityMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcVaporPermeabilityMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcVaporPermeabilityMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcVaporPermeabilityMeasure(double? netValue)
		{
			return new IfcVaporPermeabilityMeasure(netValue);
		}

		/// <summary>
		/// Uses the current culture, so 2.25 may print as "2,25"; null prints as "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
