/*
 * Defines a circular profile by one radius, kept as a nullable double in the attribute table.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
  public class IfcCircleProfileDef : IfcParameterizedProfileDef
  {
    public IfcPositiveLengthMeasure Radius
    {
      get => (IfcPositiveLengthMeasure)(double?)Attributes["Radius"];
      set => SetAttribute("Radius", (double?)value);
    }
  }
}
