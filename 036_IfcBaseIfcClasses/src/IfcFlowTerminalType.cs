namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFlowTerminalType
	public abstract class IfcFlowTerminalType : IfcDistributionFlowElementType
	{
	}
}
