/*
 * Abstract property kind that adds no members to IfcProperty.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public abstract class IfcSimpleProperty : IfcProperty
    {
    }
}
