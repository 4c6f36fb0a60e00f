/*
 * Concrete element component subtype adding no members of its own.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcFastener : IfcElementComponent
    {
    }
}
