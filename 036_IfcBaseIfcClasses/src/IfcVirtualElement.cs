/*
 * Declares a virtual element with no members beyond its element base class.
 */
namespace Ifc.Base.IfcClasses {
    public class IfcVirtualElement : IfcElement {
    }
}
