/*
 * Declares a subtype of IfcRelDecomposes that adds no members of its own.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAggregates : IfcRelDecomposes
	{
	}
}
