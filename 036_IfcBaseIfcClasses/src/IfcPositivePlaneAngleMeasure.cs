/*
 * Wraps a nullable double as its own value type, with implicit conversions to and from double? for
 * direct assignment.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPositivePlaneAngleMeasure : IValueStruct, IfcMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcPositivePlaneAngleMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcPositivePlaneAngleMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// An instance that was never set holds null, so this returns null rather than a boxed
		/// zero.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPositivePlaneAngleMeasure(double? netValue)
		{
			return new IfcPositivePlaneAngleMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
