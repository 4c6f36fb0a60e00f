/*
 * Wraps a string as its own value type, with implicit conversions both ways so that text can be
 * assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTextAlignment : IValueStruct
	{
		private string value;

		public IfcTextAlignment(string value)
		{
			this.value = value;
		}

		public static implicit operator string(IfcTextAlignment ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Returns the stored string itself, which may be null.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTextAlignment(string netValue)
		{
			return new IfcTextAlignment(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
