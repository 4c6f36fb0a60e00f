using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <remarks>
    /// Underlying WR type: NUMBER
    /// Underlying SdaiModelCs type: Double
    /// </remarks>
    /// <remarks> 
    /// ifc documentation:
    /// Measure to measure the integral across a part of a section.
    /// </remarks>
    public struct IfcSectionalAreaIntegralMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Holds a nullable decimal, with null meaning unset. Both implicit conversions pass the
        /// value through unchanged, including null.
        /// </summary>
        private decimal? value;
        public IfcSectionalAreaIntegralMeasure(decimal? value)
        {
            this.value = value;
        }
        public static implicit operator decimal?(IfcSectionalAreaIntegralMeasure ifcValue)
        {
            return ifcValue.value;
        }
        public static implicit operator IfcSectionalAreaIntegralMeasure(decimal? netValue)
        {
            return new IfcSectionalAreaIntegralMeasure(netValue);
        }
        /// <summary>
        /// A null value returns an empty string. A set value is printed in the current culture's
        /// format.
        /// </summary>
        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
