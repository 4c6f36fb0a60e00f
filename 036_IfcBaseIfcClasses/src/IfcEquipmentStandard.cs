/*
 * Concrete control subtype with no members beyond those of IfcControl.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcEquipmentStandard : IfcControl
    {
    }
}
