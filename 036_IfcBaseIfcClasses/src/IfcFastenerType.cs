/*
 * Concrete element component type subtype adding no members of its own.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcFastenerType : IfcElementComponentType
    {
    }
}
