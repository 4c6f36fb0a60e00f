using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcElement
	/// </summary>
	public class IfcDistributionElement : IfcElement
	{
	}
}
