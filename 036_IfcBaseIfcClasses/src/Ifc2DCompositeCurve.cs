/*
 * Subclass of IfcCompositeCurve that adds no members and inherits all its behaviour.
 */
namespace Ifc.Base.IfcClasses
{
	public class Ifc2DCompositeCurve : IfcCompositeCurve
	{
	}
}
