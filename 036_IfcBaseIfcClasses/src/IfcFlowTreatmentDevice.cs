namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowTreatmentDevice
	public class IfcFlowTreatmentDevice : IfcDistributionFlowElement
	{
	}
}
