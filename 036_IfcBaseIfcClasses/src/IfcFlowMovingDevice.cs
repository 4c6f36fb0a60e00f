namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowMovingDevice
	public class IfcFlowMovingDevice : IfcDistributionFlowElement
	{
	}
}
