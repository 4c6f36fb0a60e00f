/*
 * Declares an abstract, member-less relationship base deriving from IfcRoot.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    
    public abstract class IfcRelationship : IfcRoot  {
    }
}
