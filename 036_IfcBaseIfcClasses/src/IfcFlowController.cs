namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowController
	public class IfcFlowController : IfcDistributionFlowElement
	{
	}
}
