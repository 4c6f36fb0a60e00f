using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcDistributionFlowElement
	/// </summary>
	public class IfcDistributionChamberElement : IfcDistributionFlowElement
	{
	}
}
