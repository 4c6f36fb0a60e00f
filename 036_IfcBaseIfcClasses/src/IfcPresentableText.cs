/*
 * Wraps a string as its own value type, with implicit conversions both ways so that text can be
 * assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcPresentableText : IValueStruct
	{
		private string value;

		public IfcPresentableText(string value)
		{
			this.value = value;
		}

		public static implicit operator string(IfcPresentableText ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcPresentableText(string netValue)
		{
			return new IfcPresentableText(netValue);
		}

		/// <summary>
		/// A string passes through Convert.ToString unchanged, so null text gives null rather than
		/// "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
