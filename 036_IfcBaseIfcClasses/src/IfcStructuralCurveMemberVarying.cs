/*
 * Concrete subtype that adds no members to IfcStructuralCurveMember.
 */
namespace Ifc.Base.IfcClasses {
	public class IfcStructuralCurveMemberVarying : IfcStructuralCurveMember {
	}
} 
