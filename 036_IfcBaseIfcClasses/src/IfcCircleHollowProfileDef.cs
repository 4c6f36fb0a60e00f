/*
 * Extends the circle profile with a wall thickness that is stored as a nullable double.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCircleHollowProfileDef : IfcCircleProfileDef
    {
      public IfcPositiveLengthMeasure WallThickness
      {
        get => (IfcPositiveLengthMeasure)(double?)Attributes["WallThickness"];
        set => SetAttribute("WallThickness", (double?)value);
      }
    }
}
