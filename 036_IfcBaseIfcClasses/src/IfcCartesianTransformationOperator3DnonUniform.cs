/*
 * Adds second and third optional scale factors to the 3D operator. Each is a nullable double in
 * the attribute table and reads as null when unset.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCartesianTransformationOperator3DnonUniform : IfcCartesianTransformationOperator3D
    {
      public double? Scale2
      {
        get => (double?)Attributes["Scale2"];
        set => SetAttribute("Scale2", value);
      }

      public double? Scale3
      {
        get => (double?)Attributes["Scale3"];
        set => SetAttribute("Scale3", value);
      }
   }
}
