/*
 * Adds a thickness, stored as a nullable double, to an open profile defined by a centre line.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCenterLineProfileDef : IfcArbitraryOpenProfileDef
    {
        public IfcPositiveLengthMeasure Thickness
        {
            get => (IfcPositiveLengthMeasure)(double?)Attributes["Thickness"];
            set => SetAttribute("Thickness", (double?)value);
        }
    }
}
