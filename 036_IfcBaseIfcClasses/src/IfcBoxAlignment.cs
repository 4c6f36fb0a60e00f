/*
 * Wraps a string as its own value type, with implicit conversions both ways so that a plain string
 * can be assigned directly where this type is expected.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcBoxAlignment : IValueStruct
	{
		private string value;

		public IfcBoxAlignment(string value)
		{
			this.value = value;
		}

		public static implicit operator string(IfcBoxAlignment ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcBoxAlignment(string netValue)
		{
			return new IfcBoxAlignment(netValue);
		}

		/// <summary>
		/// Convert.ToString returns a string argument unchanged, so a null value comes back as
		/// null.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
