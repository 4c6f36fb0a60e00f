namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowMovingDeviceType
	public abstract class IfcFlowMovingDeviceType : IfcDistributionFlowElementType
	{
	}
}
