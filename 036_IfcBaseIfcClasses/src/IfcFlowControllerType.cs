namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowControllerType
	public abstract class IfcFlowControllerType : IfcDistributionFlowElementType
	{
	}
}
