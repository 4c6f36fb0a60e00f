/*
 * Keeps an ellipse profile's two semi-axis lengths as nullable doubles in the Attributes
 * dictionary, wrapped as IfcPositiveLengthMeasure when read.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcEllipseProfileDef : IfcParameterizedProfileDef
    {

        public IfcPositiveLengthMeasure SemiAxis1
        {
            get
            {
                return ((IfcPositiveLengthMeasure)(((System.Nullable<double>)(this.Attributes["SemiAxis1"]))));
            }
            set
            {
                // The value is converted to double? before storing so that the getter's unboxing
                // cast succeeds on read-back.
                this.SetAttribute("SemiAxis1", ((System.Nullable<double>)(value)));
            }
        }

        public IfcPositiveLengthMeasure SemiAxis2
        {
            get
            {
                return ((IfcPositiveLengthMeasure)(((System.Nullable<double>)(this.Attributes["SemiAxis2"]))));
            }
            set
            {
                this.SetAttribute("SemiAxis2", ((System.Nullable<double>)(value)));
            }
        }
    }
}
