/*
 * Concrete curve connection that adds nothing to IfcStructuralConnection.
 */
namespace Ifc.Base.IfcClasses {
	public class IfcStructuralCurveConnection : IfcStructuralConnection {
	}
} 
