namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowStorageDeviceType
	public abstract class IfcFlowStorageDeviceType : IfcDistributionFlowElementType
	{
	}
}
