/*
 * Declares a wall with no members beyond its building element base class.
 */
namespace Ifc.Base.IfcClasses {
    public class IfcWall : IfcBuildingElement {
    }
}
