namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowStorageDevice
	public class IfcFlowStorageDevice : IfcDistributionFlowElement
	{
	}
}
