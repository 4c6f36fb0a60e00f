/*
 * Shape model subtype that adds no attributes or behaviour.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcTopologyRepresentation : IfcShapeModel
	{
	}
} // namespace Ifc.Base.IfcClasses
