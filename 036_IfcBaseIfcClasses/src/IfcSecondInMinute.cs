/*
 * Wraps a nullable double and implements only IValueStruct, with implicit conversions both ways.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSecondInMinute : IValueStruct
	{
		private double? value;

		public IfcSecondInMinute(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSecondInMinute ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Boxes the stored double?, so an unset value is returned as null.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSecondInMinute(double? netValue)
		{
			return new IfcSecondInMinute(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
