using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcDraughtingCalloutRelationship
	/// </summary>
	public class IfcDimensionCalloutRelationship : IfcDraughtingCalloutRelationship
	{
	}
}
