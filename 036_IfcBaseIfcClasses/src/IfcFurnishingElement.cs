namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFurnishingElement
	public class IfcFurnishingElement : IfcElement
	{
	}
}
