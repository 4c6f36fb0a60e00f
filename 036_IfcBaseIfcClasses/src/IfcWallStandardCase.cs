/*
 * Declares a specialised wall case that adds nothing to IfcWall itself.
 */
namespace Ifc.Base.IfcClasses {
    public class IfcWallStandardCase : IfcWall {
    }
}
