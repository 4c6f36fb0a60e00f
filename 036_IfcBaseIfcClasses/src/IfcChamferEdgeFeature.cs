/*
 * Adds chamfer width and height to the edge feature base, both stored as nullable doubles in the
 * attribute table.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcChamferEdgeFeature : IfcEdgeFeature
    {
        public IfcPositiveLengthMeasure Width
        {
            get => (IfcPositiveLengthMeasure)(double?)Attributes["Width"];
            set => SetAttribute("Width", (double?)value);
        }

        public IfcPositiveLengthMeasure Height
        {
            get => (IfcPositiveLengthMeasure)(double?)Attributes["Height"];
            set => SetAttribute("Height", (double?)value);
        }


    }
}
