namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowFitting
	public class IfcFlowFitting : IfcDistributionFlowElement
	{
	}
}
