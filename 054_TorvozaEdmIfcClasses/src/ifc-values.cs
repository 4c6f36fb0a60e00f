using System;

namespace Torvoza.Edm.IfcClasses {
    /// <summary>
    /// Type IfcYearNumber represents an integer.
    /// </summary>
    public struct IfcYearNumber  {
        /// <summary>
        /// Null means the attribute is unset. A default instance of this struct also holds null.
        /// </summary>
        private int? value;

        public  IfcYearNumber(int? value)  {
            this.value = value;
        }      

        public static implicit operator int?(IfcYearNumber ifcValue)  {
            return ifcValue.value;
        }      

        public static implicit operator IfcYearNumber(int? netValue)  {
            return new IfcYearNumber(netValue);
        }

        /// <summary>
        /// A null value gives an empty string. A non-null value is formatted in the current
        /// culture.
        /// </summary>
        public override string ToString()  {
            return Convert.ToString(this.value);
        }         
    }
    
    
    /// <summary>
    /// Type IfcBoxAlignment represents a string that is allowed to have zero length.
    /// </summary>
    public struct IfcBoxAlignment  {
        /// <summary>
        /// Null and "" are kept apart, because the zero-length string is a valid value.
        /// </summary>
        private string value;

        public  IfcBoxAlignment(string value)  {
            this.value = value;
        }      

        public static implicit operator string(IfcBoxAlignment ifcValue)  {
            return ifcValue.value;
        }      

        public static implicit operator IfcBoxAlignment(string netValue)  {
            return new IfcBoxAlignment(netValue);
        }

        /// <summary>
        /// Returns null, not "", when the value is unset.
        /// </summary>
        public override string ToString()  {
            return Convert.ToString(this.value);
        }         
    }
    
    
    /// <summary>
    /// Type IfcNormalisedRatioMeasure measures a ratio, i.e., a fraction, which is normalized,  i.e., its numerical measure is a mathematical real number.  NOTE: There is not a single normalized ratio measure with values  between 0 and 1. Usage of ratio measures may require a subtype of  IfcNormalisedRatioMeasure with a constraint on the values between 0.0 and  1.0.
    /// </summary>
    public struct IfcNormalisedRatioMeasure : IfcColourOrFactor, IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType  {
        /// <summary>
        /// The 0..1 range is not checked here, so any decimal or null is accepted.
        /// </summary>
        private decimal? value;

        public  IfcNormalisedRatioMeasure(decimal? value)  {
            this.value = value;
        }      

        public static implicit operator decimal?(IfcNormalisedRatioMeasure ifcValue)  {
            return ifcValue.value;
        }      

        public static implicit operator IfcNormalisedRatioMeasure(decimal? netValue)  {
            return new IfcNormalisedRatioMeasure(netValue);
        }

        /// <summary>
        /// Decimal formatting follows the current culture, so the separator may print as "0.5" or
        /// "0,5".
        /// </summary>
        public override string ToString()  {
            return Convert.ToString(this.value);
        }         
    }
    
    
    /// <summary>
    /// Type IfcPositiveLengthMeasure measures a length, and is subject to constraint rule PositiveLengthMeasure  which restricts the value to be greater than zero.
    /// </summary>
    public struct IfcPositiveLengthMeasure : IfcHatchLineDistanceSelect, IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType  {
        /// <summary>
        /// The rule that the value must be greater than zero is not enforced here, so zero,
        /// negative values and null pass through.
        /// </summary>
        private decimal? value;

        public  IfcPositiveLengthMeasure(decimal? value)  {
            this.value = value;
        }      

        public static implicit operator decimal?(IfcPositiveLengthMeasure ifcValue)  {
            return ifcValue.value;
        }      

        public static implicit operator IfcPositiveLengthMeasure(decimal? netValue)  {
            return new IfcPositiveLengthMeasure(netValue);
        }

        /// <summary>
        /// A null value gives an empty string.
        /// </summary>
        public override string ToString()  {
            return Convert.ToString(this.value);
        }         
    }
    
    
    /// <summary>
    /// Type IfcPositivePlaneAngleMeasure measures a planar angle, and is subject to constraint rule PositivePlaneAngleMeasure which restricts the value to be greater than zero.
    /// </summary>
    public struct IfcPositivePlaneAngleMeasure : IfcMeasureValue, ISelectBoth  {
        /// <summary>
        /// No check keeps this above zero; callers must not assume the rule holds.
        /// </summary>
        private decimal? value;

        public  IfcPositivePlaneAngleMeasure(decimal? value)  {
            this.value = value;
        }      

        public static implicit operator decimal?(IfcPositivePlaneAngleMeasure ifcValue)  {
            return ifcValue.value;
        }      

        public static implicit operator IfcPositivePlaneAngleMeasure(decimal? netValue)  {
            return new IfcPositivePlaneAngleMeasure(netValue);
        }

        public override string ToString()  {
            return Convert.ToString(this.value);
        }         
    }
    
    
    /// <summary>
    /// Type IfcPositiveRatioMeasure measures a ratio, and is subject to constraint rule  PositiveRatioMeasure which restricts the value to be greater than zero.
    /// </summary>
    public struct IfcPositiveRatioMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType  {
        /// <summary>
        /// Any decimal or null is accepted; the positive rule is not checked.
        /// </summary>
        private decimal? value;

        public  IfcPositiveRatioMeasure(decimal? value)  {
            this.value = value;
        }      

        public static implicit operator decimal?(IfcPositiveRatioMeasure ifcValue)  {
            return ifcValue.value;
        }      

        public static implicit operator IfcPositiveRatioMeasure(decimal? netValue)  {
            return new IfcPositiveRatioMeasure(netValue);
        }

        public override string ToString()  {
            return Convert.ToString(this.value);
        }         
    }
}
