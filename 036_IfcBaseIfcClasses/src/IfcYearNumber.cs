/*
 * Wraps a nullable int as its own value type, with implicit conversions both ways so that whole
 * numbers can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcYearNumber : IValueStruct
	{
		private int? value;

		public IfcYearNumber(int? value)
		{
			this.value = value;
		}

		public static implicit operator int?(IfcYearNumber ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// An empty int? boxes to null, so this returns null when unset.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcYearNumber(int? netValue)
		{
			return new IfcYearNumber(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
