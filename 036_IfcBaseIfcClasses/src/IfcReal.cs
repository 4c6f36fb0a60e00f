/*
 * Wraps a nullable double for use as IfcSimpleValue or ISelectValueType, with implicit conversions
 * both ways.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcReal : IValueStruct, IfcSimpleValue, ISelectValueType
	{
		private double? value;

		public IfcReal(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcReal ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// An unset value boxes to null rather than zero.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcReal(double? netValue)
		{
			return new IfcReal(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
