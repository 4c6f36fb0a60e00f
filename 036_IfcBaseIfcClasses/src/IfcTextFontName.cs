/*
 * Wraps a string as its own value type, with implicit conversions both ways so that a plain string
 * can be assigned.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTextFontName : IValueStruct
	{
		private string value;

		public IfcTextFontName(string value)
		{
			this.value = value;
		}

		public static implicit operator string(IfcTextFontName ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// A default instance holds null, so this returns null.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTextFontName(string netValue)
		{
			return new IfcTextFontName(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
