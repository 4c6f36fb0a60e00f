using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcElementType
	/// </summary>
	public class IfcDistributionElementType : IfcElementType
	{
	}
}
