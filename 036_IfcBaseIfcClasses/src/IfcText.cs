/*
 * Wraps a string usable as IfcMetricValueSelect, IfcSimpleValue and three other interfaces, with
 * implicit conversions to and from string.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcText : IValueStruct, IfcMetricValueSelect, ISelectBoth, IfcSimpleValue, ISelectValueType
	{
		private string value;

		public IfcText(string value)
		{
			this.value = value;
		}

		public static implicit operator string(IfcText ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcText(string netValue)
		{
			return new IfcText(netValue);
		}

		/// <summary>
		/// A string passes through Convert.ToString unchanged, so null comes back as null.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
