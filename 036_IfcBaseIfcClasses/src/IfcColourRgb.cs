/*
 * Stores a colour as red, green and blue components, each a nullable double in the attribute
 * table.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcColourRgb : IfcColourSpecification, IfcColourOrFactor, ISelectBoth
    {
      public IfcNormalisedRatioMeasure Red
      {
        // The stored component must be a boxed double or null for this unboxing cast to succeed.
        get => (IfcNormalisedRatioMeasure)(double?)Attributes["Red"];
        set => SetAttribute("Red", (double?)value);
      }

      public IfcNormalisedRatioMeasure Green
      {
        get => (IfcNormalisedRatioMeasure)(double?)Attributes["Green"];
        set => SetAttribute("Green", (double?)value);
      }

      public IfcNormalisedRatioMeasure Blue
      {
        get => (IfcNormalisedRatioMeasure)(double?)Attributes["Blue"];
        set => SetAttribute("Blue", (double?)value);
      }
    }
}
