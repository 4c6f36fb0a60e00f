namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowTreatmentDeviceType
	public abstract class IfcFlowTreatmentDeviceType : IfcDistributionFlowElementType
	{
	}
}
