/*
 * Concrete two-dimensional operator that adds nothing to the abstract base.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcCartesianTransformationOperator2D : IfcCartesianTransformationOperator
    {
    }
}
