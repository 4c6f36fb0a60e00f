/*
 * Abstract base for connection relationships that adds no members of its own.
 */
namespace Ifc.Base.IfcClasses
{
	public abstract class IfcRelConnects : IfcRelationship
	{
	}
}
