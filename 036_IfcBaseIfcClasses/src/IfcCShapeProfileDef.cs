/*
 * Holds the six dimensions of a C-shaped profile, each a nullable double stored in the shared
 * attribute table under the property's own name. The getters and setters all work the same way:
 * convert to double? on write and unbox from double? on read.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCShapeProfileDef : IfcParameterizedProfileDef
    {
      public IfcPositiveLengthMeasure Depth
      {
        // The unboxing cast needs the stored object to be a boxed double or null; a boxed int or a
        // string would throw InvalidCastException.
        get => (IfcPositiveLengthMeasure)(double?)Attributes["Depth"];
        // Converting to double? before storing keeps the stored type matching what the getter
        // unboxes.
        set => SetAttribute("Depth", (double?)value);
      }

      public IfcPositiveLengthMeasure Width
      {
        get => (IfcPositiveLengthMeasure)(double?)Attributes["Width"];
        set => SetAttribute("Width", (double?)value);
      }

      public IfcPositiveLengthMeasure WallThickness
      {
        get => (IfcPositiveLengthMeasure)(double?)Attributes["WallThickness"];
        set => SetAttribute("WallThickness", (double?)value);
      }

      public IfcPositiveLengthMeasure Girth
      {
        get => (IfcPositiveLengthMeasure)(double?)Attributes["Girth"];
        set => SetAttribute("Girth", (double?)value);
      }

      public IfcPositiveLengthMeasure InternalFilletRadius
      {
        get => (IfcPositiveLengthMeasure)(double?)Attributes["InternalFilletRadius"];
        set => SetAttribute("InternalFilletRadius", (double?)value);
      }

      public IfcPositiveLengthMeasure CentreOfGravityInX
      {
        get => (IfcPositiveLengthMeasure)(double?)Attributes["CentreOfGravityInX"];
        set => SetAttribute("CentreOfGravityInX", (double?)value);
      }
    }
}
