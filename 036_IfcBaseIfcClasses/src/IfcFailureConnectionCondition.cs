/*
 * Stores six failure forces for a structural connection, tension and compression along X, Y and Z.
 * They are kept as nullable doubles in the Attributes dictionary, converted to IfcForceMeasure on
 * read and back to double? on write.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcFailureConnectionCondition : IfcStructuralConnectionCondition
    {

        public IfcForceMeasure TensionFailureX
        {
            get
            {
                // Unboxing to double? accepts only a boxed double or null. A value stored as any
                // other type throws InvalidCastException here, and the same holds for all six
                // getters.
                return ((IfcForceMeasure)(((System.Nullable<double>)(this.Attributes["TensionFailureX"]))));
            }
            set
            {
                // The setter converts to double? first so that the stored value matches what every
                // getter unboxes.
                this.SetAttribute("TensionFailureX", ((System.Nullable<double>)(value)));
            }
        }

        public IfcForceMeasure TensionFailureY
        {
            get
            {
                return ((IfcForceMeasure)(((System.Nullable<double>)(this.Attributes["TensionFailureY"]))));
            }
            set
            {
                this.SetAttribute("TensionFailureY", ((System.Nullable<double>)(value)));
            }
        }

        public IfcForceMeasure TensionFailureZ
        {
            get
            {
                return ((IfcForceMeasure)(((System.Nullable<double>)(this.Attributes["TensionFailureZ"]))));
            }
            set
            {
                this.SetAttribute("TensionFailureZ", ((System.Nullable<double>)(value)));
            }
        }

        /// <summary>
        /// The compression limits are separate attributes from the tension ones, so setting
        /// TensionFailureX leaves CompressionFailureX unchanged.
        /// </summary>
        public IfcForceMeasure CompressionFailureX
        {
            get
            {
                return ((IfcForceMeasure)(((System.Nullable<double>)(this.Attributes["CompressionFailureX"]))));
            }
            set
            {
                this.SetAttribute("CompressionFailureX", ((System.Nullable<double>)(value)));
            }
        }

        public IfcForceMeasure CompressionFailureY
        {
            get
            {
                return ((IfcForceMeasure)(((System.Nullable<double>)(this.Attributes["CompressionFailureY"]))));
            }
            set
            {
                this.SetAttribute("CompressionFailureY", ((System.Nullable<double>)(value)));
            }
        }

        public IfcForceMeasure CompressionFailureZ
        {
            get
            {
                return ((IfcForceMeasure)(((System.Nullable<double>)(this.Attributes["CompressionFailureZ"]))));
            }
            set
            {
                this.SetAttribute("CompressionFailureZ", ((System.Nullable<double>)(value)));
            }
        }
    }
}
