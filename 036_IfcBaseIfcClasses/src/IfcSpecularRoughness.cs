/*
 * Wraps a nullable double usable as IfcSpecularHighlightSelect or ISelectValueType, with implicit
 * conversions to and from double?.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSpecularRoughness : IValueStruct, IfcSpecularHighlightSelect, ISelectValueType
	{
		private double? value;

		public IfcSpecularRoughness(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSpecularRoughness ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSpecularRoughness(double? netValue)
		{
			return new IfcSpecularRoughness(netValue);
		}

		/// <summary>
		/// Formats with the current culture, so 0.5 may print as "0,5"; null prints as "".
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
