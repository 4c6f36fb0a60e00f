/*
 * Wraps a nullable double as a distinct value type, with implicit conversions to and from double?
 * for direct use.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSoundPowerMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcSoundPowerMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSoundPowerMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSoundPowerMeasure(double? netValue)
		{
			return new IfcSoundPowerMeasure(netValue);
		}

		/// <summary>
		/// Convert.ToString formats with the current culture and maps null to "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
