namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFurnishingElementType
	public class IfcFurnishingElementType : IfcElementType
	{
	}
}
