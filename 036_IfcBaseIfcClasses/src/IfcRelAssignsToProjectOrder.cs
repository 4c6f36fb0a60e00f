 
/*
 * Declares a subtype of IfcRelAssignsToControl that adds no members of its own.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssignsToProjectOrder : IfcRelAssignsToControl
	{
	}
}
