/*
 * Concrete shape model with no members of its own; everything comes from IfcShapeModel.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcShapeRepresentation : IfcShapeModel
    {
    }
}
