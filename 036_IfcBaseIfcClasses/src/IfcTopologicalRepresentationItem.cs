/*
 * Abstract representation item subtype with only a protected constructor, so it can be
 * instantiated only through subclasses.
 */
namespace Ifc.Base.IfcClasses
{
	public abstract class IfcTopologicalRepresentationItem : IfcRepresentationItem
	{
		protected IfcTopologicalRepresentationItem()
		{
		}
	}
} // namespace Ifc.Base.IfcClasses
