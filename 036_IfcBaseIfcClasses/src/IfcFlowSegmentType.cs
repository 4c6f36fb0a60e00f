namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowSegmentType
	public abstract class IfcFlowSegmentType : IfcDistributionFlowElementType
	{
	}
}
