using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcElementComponentType
	/// </summary>
	public class IfcDiscreteAccessoryType : IfcElementComponentType
	{
	}
}
