/*
 * Wraps a string as a distinct value type, with implicit conversions to and from string for direct
 * assignment.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTextDecoration : IValueStruct
	{
		private string value;

		public IfcTextDecoration(string value)
		{
			this.value = value;
		}

		public static implicit operator string(IfcTextDecoration ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTextDecoration(string netValue)
		{
			return new IfcTextDecoration(netValue);
		}

		/// <summary>
		/// Convert.ToString returns a string argument as it is, null included.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
