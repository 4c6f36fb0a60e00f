/*
 * Wraps a nullable int as its own value type, with implicit conversions to and from int? so that
 * whole numbers can be assigned directly.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcTimeStamp : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private int? value;

		public IfcTimeStamp(int? value)
		{
			this.value = value;
		}

		public static implicit operator int?(IfcTimeStamp ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcTimeStamp(int? netValue)
		{
			return new IfcTimeStamp(netValue);
		}

		/// <summary>
		/// A null value prints as an empty string.
		/// </summary>
		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
