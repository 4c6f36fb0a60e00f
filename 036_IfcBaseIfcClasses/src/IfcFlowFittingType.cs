namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowFittingType
	public abstract class IfcFlowFittingType : IfcDistributionFlowElementType
	{
	}
}
