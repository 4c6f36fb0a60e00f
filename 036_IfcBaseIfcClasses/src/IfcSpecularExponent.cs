/*
 * Wraps a nullable double that can be passed as IfcSpecularHighlightSelect or ISelectValueType,
 * converting implicitly both ways.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSpecularExponent : IValueStruct, IfcSpecularHighlightSelect, ISelectValueType
	{
		private double? value;

		public IfcSpecularExponent(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSpecularExponent ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Boxing an empty double? yields null, so a default instance returns null here.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSpecularExponent(double? netValue)
		{
			return new IfcSpecularExponent(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
