/*
 * Aggregate of nullable doubles that adds nothing; all its behaviour comes from the base.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcComplexNumber : Aggregate<double?>
	{
	}
}
