/*
 * Concrete element subtype adding no members to IfcElement's attributes or relationships.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcEquipmentElement : IfcElement
    {
    }
}
