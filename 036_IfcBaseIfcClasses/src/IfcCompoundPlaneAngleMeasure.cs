/*
 * Aggregate of nullable ints that adds nothing; all its behaviour comes from the base.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcCompoundPlaneAngleMeasure : Aggregate<int?>
	{
	}
}
