namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowSegment
	public class IfcFlowSegment : IfcDistributionFlowElement
	{
	}
}
