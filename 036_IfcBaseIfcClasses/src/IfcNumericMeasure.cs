/*
 * Wraps a nullable int, with implicit conversions to and from int?, and also takes a double?
 * through a second constructor.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcNumericMeasure : IValueStruct, IfcMeasureValue, ISelectBoth
	{
		private int? value;

		public IfcNumericMeasure(int? value)
		{
			this.value = value;
		}

		public static implicit operator int?(IfcNumericMeasure ifcValue)
		{
			return ifcValue.value;
		}

		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcNumericMeasure(int? netValue)
		{
			return new IfcNumericMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}

        /// <summary>
        /// Convert.ToInt32 maps null to 0 and rounds half to even, so 2.5 gives 2 and 3.5 gives 4;
        /// a value outside the int range throws OverflowException.
        /// </summary>
        public IfcNumericMeasure(double? value)
        {
            this.value = Convert.ToInt32(value);
        }
    }
}
