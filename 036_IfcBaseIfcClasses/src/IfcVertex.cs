/*
 * Declares a vertex with no members beyond its topological base class.
 */
namespace Ifc.Base.IfcClasses {
    public class IfcVertex : IfcTopologicalRepresentationItem {
    }
}
