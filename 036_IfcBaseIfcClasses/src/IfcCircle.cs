/*
 * Adds a radius, kept as a nullable double in the attribute table, to the conic base.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCircle : IfcConic
    {
      public IfcPositiveLengthMeasure Radius
      {
        get => (IfcPositiveLengthMeasure)(double?)Attributes["Radius"];
        set => SetAttribute("Radius", (double?)value);
      }
    }

}
