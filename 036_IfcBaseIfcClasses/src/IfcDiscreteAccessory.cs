using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcElementComponent
	/// </summary>
	public class IfcDiscreteAccessory : IfcElementComponent
	{
	}
}
