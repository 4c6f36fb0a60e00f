namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowTerminal
	public class IfcFlowTerminal : IfcDistributionFlowElement
	{
	}
}
