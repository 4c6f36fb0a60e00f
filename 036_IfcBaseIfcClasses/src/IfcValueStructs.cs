/*
 * Defines value types that each wrap one nullable double, int, bool or string, with implicit
 * conversions in both directions. A plain value such as 3.5 can be assigned where a measure is
 * expected and read back unchanged. GetRawValue boxes the wrapped value for code that handles any
 * IValueStruct, and ToString formats it with Convert. The default of each struct holds null. Apart
 * from the extra constructor on IfcCountMeasure, the structs differ only in the wrapped type and
 * the interfaces they implement.
 */
using System;

namespace Ifc.Base.IfcClasses
{
    public struct IfcAbsorbedDoseMeasure : Ifc.Base.IfcClasses.IfcDerivedMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        /// <summary>
        /// GetRawValue on a struct that holds null returns a null reference, because boxing an
        /// empty nullable yields null rather than a boxed empty Nullable.
        /// </summary>
        private double? value;
        
        public IfcAbsorbedDoseMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcAbsorbedDoseMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcAbsorbedDoseMeasure (double? netValue)
        {
            return new IfcAbsorbedDoseMeasure(netValue);
        }
        
        public override string ToString()
        {
            // Convert.ToString receives the boxed value: null gives an empty string, and a number
            // is formatted with the current culture, so 1.5 can print as 1,5.
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// Round trip: double? d = (IfcAccelerationMeasure)9.81 gives back 9.81, and a null double?
    /// gives a struct whose value is null.
    /// </summary>
    public struct IfcAccelerationMeasure : Ifc.Base.IfcClasses.IfcDerivedMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        public IfcAccelerationMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcAccelerationMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcAccelerationMeasure (double? netValue)
        {
            return new IfcAccelerationMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// The conversion takes a nullable double, and a plain double such as 2.0 reaches it through
    /// the built-in conversion from double to double?.
    /// </summary>
    public struct IfcAmountOfSubstanceMeasure : Ifc.Base.IfcClasses.IfcMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        public IfcAmountOfSubstanceMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcAmountOfSubstanceMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcAmountOfSubstanceMeasure (double? netValue)
        {
            return new IfcAmountOfSubstanceMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    public struct IfcAngularVelocityMeasure : Ifc.Base.IfcClasses.IfcDerivedMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        /// <summary>
        /// The constructor stores the value as given without any range or sign check, so a negative
        /// rate is kept.
        /// </summary>
        public IfcAngularVelocityMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcAngularVelocityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcAngularVelocityMeasure (double? netValue)
        {
            return new IfcAngularVelocityMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// GetRawValue for an area of 12.5 returns a boxed double 12.5, which can be unboxed to double
    /// or double?.
    /// </summary>
    public struct IfcAreaMeasure : Ifc.Base.IfcClasses.IfcMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        public IfcAreaMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcAreaMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcAreaMeasure (double? netValue)
        {
            return new IfcAreaMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// Holds three states, true, false or null, for which ToString gives "True", "False" or an
    /// empty string.
    /// </summary>
    public struct IfcBoolean : Ifc.Base.IfcClasses.IfcSimpleValue, Ifc.Base.IfcClasses.ISelectValueType, Ifc.Base.IfcClasses.IValueStruct
    {
        private bool? value;
        
        public IfcBoolean(bool? value)
        {
            this.value = value;
        }
        
        public static implicit operator bool? (IfcBoolean ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcBoolean (bool? netValue)
        {
            return new IfcBoolean(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// default(IfcContextDependentMeasure) converts to a null double?, like every other measure
    /// here.
    /// </summary>
    public struct IfcContextDependentMeasure : Ifc.Base.IfcClasses.IfcMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        public IfcContextDependentMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcContextDependentMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcContextDependentMeasure (double? netValue)
        {
            return new IfcContextDependentMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    public struct IfcCountMeasure : Ifc.Base.IfcClasses.IfcMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        
        /// <summary>
        /// Unlike the other measures in this file, a count wraps an int?, so its implicit
        /// conversions go to and from int?.
        /// </summary>
        private int? value;
        
        public IfcCountMeasure(int? value)
        {
            this.value = value;
        }
        
        public static implicit operator int? (IfcCountMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcCountMeasure (int? netValue)
        {
            return new IfcCountMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
        
        public IfcCountMeasure(double? value)
        {
            // Double is encountered when using IfcCountMeasure on the select.
            this.value = Convert.ToInt32(value);
        }
    }
    
    /// <summary>
    /// A curvature of 0.25 is wrapped and converted back unchanged; no unit conversion happens
    /// here.
    /// </summary>
    public struct IfcCurvatureMeasure : Ifc.Base.IfcClasses.IfcDerivedMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        public IfcCurvatureMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcCurvatureMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcCurvatureMeasure (double? netValue)
        {
            return new IfcCurvatureMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    
    /// <summary>
    /// Implements only IValueStruct, so it takes part in generic raw-value handling but in none of
    /// the measure or select interfaces used above. The int? is not range-checked, so 0 or 40 is
    /// stored as given.
    /// </summary>
    public struct IfcDayInMonthNumber : Ifc.Base.IfcClasses.IValueStruct
    {
        private int? value;
        
        public IfcDayInMonthNumber(int? value)
        {
            this.value = value;
        }
        
        public static implicit operator int? (IfcDayInMonthNumber ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return this.value;
        }

        public static implicit operator IfcDayInMonthNumber (int? netValue)
        {
            return new IfcDayInMonthNumber(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// Wraps an int? without a range check; converting a null int? yields a struct whose ToString
    /// is empty.
    /// </summary>
    public struct IfcDaylightSavingHour : Ifc.Base.IfcClasses.IValueStruct
    {
        private int? value;
        
        public IfcDaylightSavingHour(int? value)
        {
            this.value = value;
        }
        
        public static implicit operator int? (IfcDaylightSavingHour ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcDaylightSavingHour (int? netValue)
        {
            return new IfcDaylightSavingHour(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// The only struct here that wraps a string, and the only one that also implements
    /// IfcSizeSelect.
    /// </summary>
    public struct IfcDescriptiveMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType, IValueStruct
    {
        private string value;
        
        public IfcDescriptiveMeasure(string value)
        {
            this.value = value;
        }
        
        public static implicit operator string (IfcDescriptiveMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcDescriptiveMeasure (string netValue)
        {
            return new IfcDescriptiveMeasure(netValue);
        }
        
        public override string ToString()
        {
            // Convert.ToString(string) returns its argument, so a null value gives null here
            // rather than the empty string the other structs return.
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// Wraps an int? and implements only IValueStruct; a count such as 3 converts in and out
    /// implicitly.
    /// </summary>
    public struct IfcDimensionCount : Ifc.Base.IfcClasses.IValueStruct
    {
        private int? value;
        
        public IfcDimensionCount(int? value)
        {
            this.value = value;
        }
        
        public static implicit operator int? (IfcDimensionCount ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcDimensionCount (int? netValue)
        {
            return new IfcDimensionCount(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// GetRawValue for a value of 0.002 returns a boxed double, so callers comparing raw values see
    /// the number, not the struct.
    /// </summary>
    public struct IfcDoseEquivalentMeasure : Ifc.Base.IfcClasses.IfcDerivedMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        public IfcDoseEquivalentMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcDoseEquivalentMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcDoseEquivalentMeasure (double? netValue)
        {
            return new IfcDoseEquivalentMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
    
    /// <summary>
    /// Converting (double?)null gives a struct holding null, whose ToString is an empty string.
    /// </summary>
    public struct IfcDynamicViscosityMeasure : Ifc.Base.IfcClasses.IfcDerivedMeasureValue, Ifc.Base.IfcClasses.ISelectBoth, Ifc.Base.IfcClasses.IValueStruct
    {
        private double? value;
        
        public IfcDynamicViscosityMeasure(double? value)
        {
            this.value = value;
        }
        
        public static implicit operator double? (IfcDynamicViscosityMeasure ifcValue)
        {
            return ifcValue.value;
        }
        
        public object GetRawValue()
        {
            return value;
        }

        public static implicit operator IfcDynamicViscosityMeasure (double? netValue)
        {
            return new IfcDynamicViscosityMeasure(netValue);
        }
        
        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }
}
