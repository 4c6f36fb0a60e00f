/*
 * Adds no members; all its state comes from IfcAnnotationCurveOccurrence.
 */
namespace Ifc.Base.IfcClasses
{
	using static IfcConstants;
	
	public class IfcProjectionCurve : IfcAnnotationCurveOccurrence
	{
	}
}
