/*
 * Wraps a nullable double as its own value type, with implicit conversions to and from double? so
 * that numbers can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcThermalAdmittanceMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcThermalAdmittanceMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcThermalAdmittanceMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// An empty double? boxes to null, so this can return null.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcThermalAdmittanceMeasure(double? netValue)
		{
			return new IfcThermalAdmittanceMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
