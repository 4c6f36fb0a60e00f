/*
 * Nullable double wrapper with implicit conversions both ways, so it can be assigned from a
 * double? and read back as one.
 */
using System;

namespace Ifc.Base.IfcClasses
{
	public struct IfcSectionalAreaIntegralMeasure : IValueStruct, IfcDerivedMeasureValue, ISelectBoth
	{
		private double? value;

		public IfcSectionalAreaIntegralMeasure(double? value)
		{
			this.value = value;
		}

		public static implicit operator double?(IfcSectionalAreaIntegralMeasure ifcValue)
		{
			return ifcValue.value;
		}

		/// <summary>
		/// Returns null rather than a boxed zero when no value is stored.
		/// </summary>
		public object GetRawValue()
		{
			return value;
		}

		public static implicit operator IfcSectionalAreaIntegralMeasure(double? netValue)
		{
			return new IfcSectionalAreaIntegralMeasure(netValue);
		}

		public override String ToString()
		{
			return Convert.ToString(value);
		}
	}
}
