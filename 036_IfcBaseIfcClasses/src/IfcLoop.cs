/*
 * Topological loop with no attributes of its own beyond IfcTopologicalRepresentationItem.
 */
namespace Ifc.Base.IfcClasses
{
	public class IfcLoop : IfcTopologicalRepresentationItem
	{

		public IfcLoop():base()
		{
				
		}
	} 
}
