/*
 * Stores an ellipse's two semi-axis lengths as nullable doubles in the Attributes dictionary,
 * converting them to and from IfcPositiveLengthMeasure on each access.
 */
namespace Ifc.Base.IfcClasses
{
    using System;
    public class IfcEllipse : IfcConic
    {

        public IfcPositiveLengthMeasure SemiAxis1
        {
            get
            {
                // Unboxing to double? accepts only a boxed double or null; any other boxed type,
                // even int, throws InvalidCastException.
                return ((IfcPositiveLengthMeasure)(((System.Nullable<double>)(this.Attributes["SemiAxis1"]))));
            }
            set
            {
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
