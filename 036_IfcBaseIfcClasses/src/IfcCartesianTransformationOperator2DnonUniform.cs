/*
 * Adds a second optional scale factor, stored as a nullable double under Scale2.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCartesianTransformationOperator2DnonUniform : IfcCartesianTransformationOperator2D
    {
      public double? Scale2
      {
        get => (double?)Attributes["Scale2"];
        set => SetAttribute("Scale2", value);
      }
   }
}
