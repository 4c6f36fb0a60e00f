/*
 * Wraps a string as a distinct value type, converting implicitly to and from string so that text
 * can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTextTransformation : IValueStruct
	{
		private string value;

		public IfcTextTransformation(string value)
		{
			this.value = value;
		}

		public static implicit operator string(IfcTextTransformation ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTextTransformation(string netValue)
		{
			return new IfcTextTransformation(netValue);
		}

		/// <summary>
		/// Returns the string unchanged through Convert.ToString, so a null value gives null rather
		/// than "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
