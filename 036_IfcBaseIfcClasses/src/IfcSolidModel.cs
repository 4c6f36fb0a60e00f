/*
 * Abstract geometry item also usable as a boolean operand; it declares no members.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public abstract class IfcSolidModel : IfcGeometricRepresentationItem, IfcBooleanOperand, ISelectClass, IInstance
    {
    }
}
